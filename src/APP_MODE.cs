/// <summary>
/// DEBUG_INTERNAL is 0, so an unset mode reads as internal debug.
/// </summary>
public enum APP_MODE
{
    DEBUG_INTERNAL,         // 内部测试用 
    DEBUG,                  // 调试模式
    RELEASE_INTERNAL,       // 内部发行测试
    RELEASE                 // 最终发行
}
