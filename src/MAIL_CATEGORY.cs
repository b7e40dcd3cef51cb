/// <summary>
/// 邮件类型
/// </summary>
public enum MAIL_CATEGORY
{
	KEY					= 0,		// 扫荡券变更
	FRIEND_POINT		= 1,		// 友情点变更
	ACTOR_REWARD		= 2,		// 英雄奖励(注：英雄奖励一定是存在邮箱里的，否则会被覆盖，B服改邮箱一次186个英雄)
	REWARD				= 3,		// 活动奖励
	/// <summary>
	/// MAX is 4, one past REWARD, and is not itself a category.
	/// </summary>
	MAX					= 4,		// 邮件类型上限
}
