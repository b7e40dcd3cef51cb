/// <summary>
/// IDLE is 0, so an unset state reads as idle.
/// </summary>
public enum AI_STATE_ID
{
    IDLE,            //待机
    CONTROL,           //控制
    DEAD,           //死亡
    ATTACK,           //战斗
    PATROL,           //巡逻
    DAMAGE,           //受击
}
