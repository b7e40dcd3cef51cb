/// <summary>
/// 物体发送命令类型
/// </summary>
public enum OBJECT_COMMAND
{
	/// <summary>
	/// CMD_GET_HIT is 0, which a zero-initialised command also reads as.
	/// </summary>
	CMD_GET_HIT				= 0,	// 角色被库德攻击
	CMD_GET_GIMMICK_HIT		= 1,	// 角色被库德杀伤
	CMD_MOVE_TO				= 2,	// 怪物移动（data:Vector3,目的坐标）
	CMD_HIT_TARGET			= 3,	// 命中判定
}
