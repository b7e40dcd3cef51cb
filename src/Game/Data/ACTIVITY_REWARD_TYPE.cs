namespace Game.Data
{
	/// <summary>
	/// Values match LAND_REWARD_TYPE one for one, COIN 0 through FRIEND_POINT 10.
	/// </summary>
	public enum ACTIVITY_REWARD_TYPE
	{
		COIN,				//金币
		DIAMOND,			//钻石
		RAIDSKEY,			//扫荡券
		SPECIFIED_HERO,		//指定英雄
		SPECIFIED_EQUIPMENT,//指定装备
		RANDOM_HERO,		//随机英雄
		RANDOM_EQUIPMENT,	//随机装备
		LOW_LVCARD,			//低级英雄碎片
		MEDIUM_LVCARD,		//中级英雄碎片
		HIGH_LVCARD,		//高级英雄碎片
		FRIEND_POINT,		//友情点
	}
}
