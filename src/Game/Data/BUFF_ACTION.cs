/*
 * Says whether a buff raises a value, lowers it, or does neither.
 */
namespace Game.Data
{
	public enum BUFF_ACTION
	{
		NONE,
		INCREASE,
		DECREASE
	}
}
