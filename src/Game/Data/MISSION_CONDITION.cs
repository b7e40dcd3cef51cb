namespace Game.Data
{
	/// <summary>
	/// 任务条件
	/// </summary>
	public enum MISSION_CONDITION
	{
		/// <summary>
		/// No member is 0, so a zeroed condition matches nothing; MAX at 16 sits one past the last.
		/// </summary>
		FRIEND_POINT		= 1,	// 赠送好友点数
		STRENGTHEN			= 2,	// 强化
		SYNTHESIS			= 3,	// 合成
		GAINHERO			= 4,	// 英雄获得
		ENTER_DUNGEON		= 5,	// 进入征伐
		END_DUNGEON			= 6,	// 结束征伐
		ENTER_PVP_NEW		= 7,	// 进入新手竞技场（目前暂时废弃）
		END_PVP_NEW			= 8,	// 结束新手竞技场
		ENTER_PVP_MASTER	= 9,	// 进入宗师竞技场
		END_PVP_MASTER		= 10,	// 结束宗师竞技场
		ENTER_ENDLESS		= 11,	// 进入末日余生
		END_ENDLESS			= 12,	// 结束末日余生
		ENTER_BOSS			= 13,	// 进入世界BOSS
		END_BOSS			= 14,	// 结束世界BOSS
		INVITE_FRIEND_TO_DUNGEON=15,// 邀请好友进入征伐
		MAX					= 16,	// 类型上限
	}
}
