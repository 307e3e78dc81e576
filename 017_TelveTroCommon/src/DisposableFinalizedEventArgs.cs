using System;
using System.Diagnostics;

namespace TelveTro.Common {
    /// <summary>
    /// Event arguments which contain information about undisposed objects deriving from <see cref="Disposable"/>.
    /// </summary>
    public class DisposableFinalizedEventArgs : EventArgs {
        /// <summary>
        /// Called when a object deriving from <see cref="Disposable"/> is finalized without being disposed.
        /// </summary>
        /// <param name="stackTrace"><see cref="StackTrace"/> from the constructor which instantiated the object that wasn't disposed.</param>
        public DisposableFinalizedEventArgs(StackTrace stackTrace) {
            // Null unless construction tracing was on when the object was built, because the
            // finalizer passes its stored trace through as is.
            StackTrace = stackTrace;
        }

        /// <summary>
        /// <see cref="StackTrace"/> from the constructor which instantiated the object that wasn't disposed.
        /// </summary>
        public StackTrace StackTrace { get; private set; }
    }
}
