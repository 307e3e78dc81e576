using System;
using System.Diagnostics;

namespace TelveTro.Common {
    /// <summary>
    /// Base class for Service Provider classes to simplify disposal of objects that hold references to unmanaged resources.
    /// See: http://msdn.microsoft.com/en-us/library/fs2xkftw.aspx
    /// </summary>
    public partial class Disposable : IDisposable {

        /// <summary>
        /// Performs tasks associated with freeing, releasing, or resetting memory
        /// </summary>
        public void Dispose() {
            // Dispose(true) comes first. SuppressFinalize then keeps the finalizer, and its
            // undisposed report, from running for a disposed object.
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Performs tasks associated with freeing, releasing, or resetting memory
        /// </summary>
        /// <param name="disposing">
        /// True if being called from the IDisposable interface; False if being called from the Destructor.
        /// <para/>
        /// Note: should should be False EVERY place that this is inherited except for the IDisposable interface's Dispose()
        /// </param>
        protected virtual void Dispose(bool disposing) {
            // Repeated calls do nothing, so Disposed is raised at most once.
            if (isDisposed) {
                return;
            }

            // Disposed is raised only on explicit disposal, never from the finalizer.
            if (disposing) {
                // Free resources held by this object.
                EventHandler temp = Disposed;
                if (temp != null) {
                    temp(this, EventArgs.Empty);
                }
            }

            // Mark this object as disposed.
            isDisposed = true;
        }

        public event EventHandler Disposed;
        bool isDisposed;
        //These fields are used only when checking for undisposed items in debug.
        private readonly StackTrace _constructionStackTrace;
	}
}
