namespace Game.Data
{
	public struct CardData
	{
		public	int			starLevel;		// 星级
		public	int			roleLevel;		// 角色等级
		/// <summary>
		/// type defaults to LOW (0) in a zeroed record.
		/// </summary>
		public	CARD_TYPE	type;			// 卡牌类型
		public	int			needNum; 		// 合成所需总数量
	}
}
