/*
 * Describes a fragment item with its name, quality, UI sprite, type, cId and num.
 */
namespace Game.Data
{
	public struct FragmentItemData
	{
		public int id;//见配置表注释

		public string name;

		public int quality;

		public int isActive;

		public string uiAtlas;

		public string uiSprite;

		public int type;//对应表注释 1为装备，2为英雄碎片

		public int cId;

		public int num;//见配置说明(高1优先)
	}
}
