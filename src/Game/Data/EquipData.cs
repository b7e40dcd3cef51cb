using System;

namespace Game.Data
{
	// 装备配置数据
	public struct EquipData
	{
		public	uint			id;			// 装备ID
		public	string			name;		// 名字
		public	int				quality;	// 品阶
		/// <summary>
		/// EQUIP_SLOT_TYPE starts at 1, so a zeroed slotType names no slot.
		/// </summary>
		public	EQUIP_SLOT_TYPE	slotType;	// 槽位
		public	int				maxStatus;
		public	Int32			statusType1;	// 固定属性1
		public	Int32			statusType2;	// 固定属性2
		public	string			sellPrizeId;	// 出售奖励表Id
		public	string			atlasName;		// 图集
		public	string			spriteName;		// 精灵名
		public	bool			isActivity;		// 是否处于活动期间
		public	uint			suiteID;		// 所属套装ID
	}
}
