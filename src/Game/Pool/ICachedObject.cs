/*
 * Pooled-object contract: Create takes variadic setup arguments, Release ends its use.
 */
namespace Game.Pool
{
	public interface ICachedObject
	{
		void Create(params object[] param);
		void Release();
	}
}
