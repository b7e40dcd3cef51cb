namespace Game.Data
{
	/// <summary>
	/// 动作关键帧类型
	/// </summary>
	public enum KEY_EVENT_TYPE
	{
		FX				= 1,	//角色自身特效事件
		SFX				= 2,	//武器特效
		SKILL			= 3,	//技能事件
		CAMERA_SHAKING	= 4,	//抖屏
		/// <summary>
		/// Value 5 has no member; BOSS_GROUND is 6.
		/// </summary>
		BOSS_GROUND		= 6,	// Boss地面集结事件
		BOSS_CALLOUT	= 7,	// Boss召唤事件
		BOSS_WIDE		= 8,	// Boss地图广播集结
	}
}
