using System;

namespace Game.Extension
{
    /// <summary>
    /// Holds one callback and its argument for the background task loop.
    /// </summary>
    public struct ThreadTask
    {
        public Func<object, bool> threadCallback;
        public object param;
		
		public void Release()
		{
			param = null;
			threadCallback = null;
		}
    }
}
