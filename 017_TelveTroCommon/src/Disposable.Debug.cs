using System;
using System.ComponentModel;
using System.Diagnostics;

namespace TelveTro.Common {
    public partial class Disposable {
        /// <summary>
        /// Read once per process. Any non-null debug value turns on capturing construction stack
        /// traces; the value itself is ignored.
        /// </summary>
        private static readonly bool ShouldLog = ZenlelixEnvironment.GetDebugValue("LogUndisposedDisposable") != null;
        public static event EventHandler<DisposableFinalizedEventArgs> Finalized;
        /// <summary>
        /// Optional property to allow a SynchronizeInvoke to be set for the background finalization thread.  Usually, this can just be set to
        /// the main Form instance in WinForm applications, and not at all for console apps or services.
        /// </summary>
        public static ISynchronizeInvoke Synchronizer { get; set; }
        static Disposable() {
            // The default logs through Log.Logger. Setting Notifier to null silences reporting but
            // leaves the Finalized event working.
            Notifier = DefaultNotifier;
        }

        /// <summary>
        /// Optional property to allow the inserted logging behavior to be changed.
        /// </summary>
        public static Action<Type, StackTrace> Notifier { get; set; }

        public Disposable() {
            if (ShouldLog) {
                // Skipping one frame drops this base constructor. Frame 0 is then the constructor
                // that chained to it. File and line capture is costly, so it only happens when
                // ShouldLog is set.
                _constructionStackTrace = new StackTrace(1, true);
            }
        }

        // Use C# destructor syntax for finalization code.
        // This destructor will run only if the Dispose method
        // does not get called.
        // It gives your base class the opportunity to finalize.
        // Do not provide destructors in types derived from this class.
        ~Disposable() {
            // Do not re-create Dispose clean-up code here.
            // Calling Dispose(false) is optimal in terms of
            // readability and maintainability.
            Dispose(false);
            var stackTrace = _constructionStackTrace;
            // With a trace, this is the type whose constructor called the base constructor.
            // Without one, it is the runtime type.
            var finalizedType = stackTrace != null ? stackTrace.GetFrame(0).GetMethod().DeclaringType : GetType();
            // Copied to a local so an unsubscribe between the null test and the call cannot leave
            // a null handler. Handlers run on the finalizer thread, and the sender is a Type, not
            // the instance.
            var finalizedHandler = Finalized;
            if (finalizedHandler != null) {
                finalizedHandler(finalizedType, new DisposableFinalizedEventArgs(stackTrace));
            }

            var notifier = Notifier;
            // The notifier runs only when a construction trace exists, that is, only when logging
            // is switched on.
            if (!(stackTrace == null || notifier == null)) {
                var synchronizer = Synchronizer;
                // Marshalled with BeginInvoke so the finalizer thread never blocks waiting for the
                // UI thread.
                if (synchronizer != null && synchronizer.InvokeRequired) {
                    synchronizer.BeginInvoke(new Action<Type, StackTrace>(notifier), new object[] { finalizedType, stackTrace });
                }
                else {
                    notifier(finalizedType, stackTrace);
                }
            }
        }

        private static string MessageSummary(Type finalizedType) {
            return finalizedType.FullName + " was not disposed.";
        }
        #region Exception Notifiers

        /// <summary>
        /// Default stack tracing notifier, which logs the intercepted undisposed instance using <see cref="Log.Logger"/>.
        /// </summary>
        /// <param name="stackTrace">The <see cref="System.Diagnostics.StackTrace"/> for the constructor which created the instance that wasn't disposed.</param>
        private static void DefaultNotifier(Type finalizedType, StackTrace stackTrace) {
            Log.Logger.Warning(MessageSummary(finalizedType) + "\r\n" + stackTrace);
        }

        #endregion
    }
}
