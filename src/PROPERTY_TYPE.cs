/// <summary>
/// 角色属性类型
/// </summary>
public enum PROPERTY_TYPE
{
	ATTACK			= 0,	// 攻击力
	DEFENCE			= 1,	// 防御力
	HP				= 2,	// 生命值
	MAX				= 3,	// 上限
	/// <summary>
	/// These two lie past MAX (3), outside any 0-to-MAX range.
	/// </summary>
	ATTACK_SPEED	= 4,	// 攻击速度
	ATTACK_CRITICAL	= 5,	// 暴击率
}
