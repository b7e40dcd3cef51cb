/*
 * Lists the targets an area effect can apply to, with NONE as 0.
 */
namespace Game.Data
{
	public enum AOE_TARGET_TYPE
	{
		NONE,
		SELF,
		ENEMY,
	}
}
