/*
 * Describes a one-shot item: ID, description, integer prize, atlas and sprite.
 */
namespace Game.Data
{
	public struct OneShotItem
	{
		public uint				id;

		public string			description;

		public int				prize;

		public string			atlas;

		public string			sprite;
	}
}
