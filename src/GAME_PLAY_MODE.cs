/// <summary>
/// 游戏模式
/// </summary>
public enum GAME_PLAY_MODE
{
    /// <summary>
    /// OFFLINE is 0, so an unset mode reads as offline.
    /// </summary>
    OFFLINE,   //单机模式
    TUTORIAL,  //新手教程模式
    ONLINE,    //联网模式
}
