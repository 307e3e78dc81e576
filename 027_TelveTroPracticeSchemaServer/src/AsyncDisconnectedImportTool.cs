using System;
using TelveTro.PracticeSchema.License;

namespace TelveTro.PracticeSchema.Server
{
    /// <summary>
    /// Implementation of <see cref="IDisconnectedImportTool"/> that performs import operations asynchronously, 
    /// so that long-running image transfers don't block the UI.
    /// </summary>
    public class AsyncDisconnectedImportTool : DisconnectedImportTool
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="license">
        /// The license to use for operations. Never <c>null</c>.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// If any argument is <c>null</c>.</exception>
        public AsyncDisconnectedImportTool(PracticeLicenseData license)
            : base(license, MyConnectionManager.Instance)
        {
            // Hands the base tool the background executor so its import work runs off the calling
            // thread while the caller waits.
            AsyncExecutor = DataServiceOperationBase.ExecuteAsynchronously;
        }
    }
}
