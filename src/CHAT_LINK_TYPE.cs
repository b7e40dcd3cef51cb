//聊天链接类型
public enum CHAT_LINK_TYPE
{
    /// <summary>
    /// PLAYER is 0, so an unset link reads as a player.
    /// </summary>
    PLAYER,      //玩家
    ACTOR,       //角色
    EQUIPMENT,   //装备
}
