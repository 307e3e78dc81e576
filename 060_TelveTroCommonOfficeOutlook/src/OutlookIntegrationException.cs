using System;

namespace TelveTro.Common.Office.Outlook
{
    /// <summary>
    /// Internal exception type; the parameterless form carries a stock "features unavailable"
    /// message.
    /// </summary>
    class OutlookIntegrationException : ApplicationException
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OutlookIntegrationException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        /// <param name="innerException">The inner exception.</param>
        public OutlookIntegrationException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OutlookIntegrationException"/> class.
        /// </summary>
        /// <param name="message">The message.</param>
        public OutlookIntegrationException(string message)
            : base(message)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="OutlookIntegrationException"/> class.
        /// </summary>
        public OutlookIntegrationException()
            : base(OfficeStrings.OutlookIntegrationException_FeaturesUnavailableError)
        {
        }

        /// <summary>
        /// Logs the warning.
        /// </summary>
        public void LogWarning()
        {
            // Logging must never let a failure escape from the error path, so any exception from
            // the logger is swallowed.
            try
            {
                Log.Logger.Warning(this);
            }
            catch
            {
            }
        }
    }
}
