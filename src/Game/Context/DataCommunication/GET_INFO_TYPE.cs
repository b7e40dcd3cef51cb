namespace Game.Context.DataCommunication
{
	public enum GET_INFO_TYPE
	{
		// proto里定义的宏
		WORLDBOSS			= 0,	// 获取世界BOSS

		RANK_MYPOS			= 1,	// 获取我的排行
		RANK_ENDLESS		= 2,	// 获取末日余生排行榜
		RANK_ENDLESS_FRIEND	= 3,	// 获取末日朋友余生排行榜
		RANK_WORLDBOSS		= 4,	// 获取世界Boss世界排行榜
		RANK_WORLDBOSS_FRIEND=5,	// 获取世界Boss朋友排行榜
		RANK_PVPNEW			= 6,	// 获取新手场世界排行榜
		RANK_PVPNEW_FRIEND	= 7,	// 获取新手场朋友排行榜
		RANK_PVPMASTER		= 8,	// 获取大师场世界排行榜
		RANK_PVPMASTER_FRIEND=9,	// 获取大师场朋友排行榜
		TASK_LIST			= 10,	// 任务List
		FRIEND_LIST			= 11,	// 好友List
		FRIENDINVITE_LIST	= 12,	// 好友邀请List
		MAIL_LIST			= 13,	// 邮件List
		RECOMMEND_FRIEND	= 14,	// 推荐好友
		SCENE_FASTRANK		= 15,	// 获取末日/BOSS的快速排行
		/// <summary>
		/// MAX follows implicitly as 17; add new members above it so it stays one past the last.
		/// </summary>
		ITEM_PIECE			= 16,	// 拥有碎片

		// 在这里添加要使用的其他获取数据行为
		MAX,
	}
}
