/// <summary>
/// 技能结算结果
/// </summary>
public struct SkillResult
{
	public Game.Data.HitData	hitData;	// 命中数据
	/// <summary>
	/// isCritical defaults to false in a zeroed result.
	/// </summary>
	public bool				isCritical;	// 是否暴击
}
