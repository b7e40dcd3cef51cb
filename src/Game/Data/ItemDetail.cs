/*
 * Pairs an item ID with its chance value.
 */
namespace Game.Data
{
	public struct ItemDetail
	{
		public string	id;

		public int		chance;
	}

}
