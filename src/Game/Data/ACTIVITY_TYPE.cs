namespace Game.Data
{
	/// <summary>
	/// Numbering is implicit from 0, so NEWPLAYER_PRESENT is 14 and MAX is 15; an insertion
	/// renumbers every later member.
	/// </summary>
	public enum ACTIVITY_TYPE
	{
		DUNGEON_DOUBLE_COIN = 0,		//征伐关卡双倍金币活动
		DUNGEON_DOUBLE_EXP,				//征伐关卡双倍经验活动
		DUNGEON_HERO_DROP_PROP,			//征伐英雄掉落概率活动
		DUNGEON_EQUIP_DROP_PROP,		//征伐装备掉落概率活动
		ENHANCE_PROP,					//强化成功概率活动
		REWARD_COIN_ONLINE,				//在线领取金币活动
		REWARD_DIAMOND_ONLINE,			//在线领取钻石活动
		REWARD_HERO_ONLINE,				//在线领取英雄活动
		REWARD_EQUIPMENT_ONLINE,		//在线领取装备活动
		CHARGE_REWARD,					//充值返利
		CONSUME_REWARD,					//消费返利
		WEEKLY,							//周礼
		BLESSING,						//天降祥运活动
		PRECHARGE,						//充值有奖
		NEWPLAYER_PRESENT,				//新手有奖
		MAX
	}
}
