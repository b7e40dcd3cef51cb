/// <summary>
/// 物件组件接口
/// </summary>
interface IComponent
{
    /// <summary>
    /// Receives the owning object. Without a modifier, the interface is internal.
    /// </summary>
    void Init(ObjectInstance obj);
    void Reset();
}
