/*
 * Pairs a sell ID and type with an integer prize.
 */
namespace Game.Data
{
	public struct EquipSellData
	{
		public string	id;
		
		public string	type;
		
		public int	prize;
	}
}
