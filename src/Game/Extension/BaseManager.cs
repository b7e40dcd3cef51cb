namespace Game.Extension
{
    /// <summary>
    /// A singleton manager that is set up by Init. Init(false) keeps a manager that is already set
    /// up (the data tables load once); Init(true) releases it through OnDelete and sets it up again
    /// (the per-account managers start fresh on every login).
    /// </summary>
    public abstract class BaseManager<T> : TSingleton<T> where T : class
    {
        private bool initialized;

        public bool Init(bool reinitialize)
        {
            if (initialized) {
                if (!reinitialize) {
                    return true;
                }

                OnDelete();
                initialized = false;
            }

            initialized = OnInit();
            return initialized;
        }

        protected virtual bool OnInit()
        {
            return true;
        }
    }
}
