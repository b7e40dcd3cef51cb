/// <summary>
/// 命令接口
/// </summary>
public interface ICommand
{
    /// <summary>
    /// Passed by ref, so a reassignment is visible to the caller.
    /// </summary>
    void DoCommand(ref HashParameters param);
}
