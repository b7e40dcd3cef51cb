using System;

namespace Game.Extension
{
    /// <summary>
    /// Disposable base of the data objects. Dispose releases the managed references and then the
    /// unmanaged ones, once; a second Dispose does nothing.
    /// </summary>
    public abstract class Base : IDisposable
    {
        private bool disposed;

        public void Dispose()
        {
            if (disposed) {
                return;
            }

            disposed = true;
            DisposeManaged();
            DisposeUnmanaged();
            GC.SuppressFinalize(this);
        }

        protected virtual void DisposeManaged()
        {
        }

        protected virtual void DisposeUnmanaged()
        {
        }
    }
}
