using System;

namespace Game.Extension
{
    /// <summary>
    /// Plain (non-MonoBehaviour) singleton. The instance is made on the first _Get, through the
    /// type's parameterless constructor even when that constructor is private.
    /// </summary>
    public abstract class TSingleton<T> where T : class
    {
        private static T singleton;

        public static T _Get
        {
            get
            {
                if (null == singleton) {
                    singleton = (T)Activator.CreateInstance(typeof(T), true);
                }

                return singleton;
            }
        }

        /// <summary>
        /// Releases what the singleton holds; the subclass decides what that is.
        /// </summary>
        protected virtual void OnDelete()
        {
        }
    }
}
