// Stand-in for the host's disposable base class (torneTec.PlatformManagement.Foundation.Utils).
using System;

namespace torneTec.PlatformManagement.Foundation.Utils
{
    public abstract class DisposableClass : IDisposable
    {
        public bool Disposed { get; private set; }

        public event EventHandler Disposing;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected void OnDisposing()
        {
            Disposing?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void Dispose(bool disposing)
        {
            Disposed = true;
        }
    }
}
