/*
 * Exception for Office integration failures that can log itself as a warning; the parameterless
 * constructor uses a localized default message.
 */
using System;

using TelveTro.Common.Log;

namespace TelveTro.Common.Office {
    internal class OfficeIntegrationException : ApplicationException {

        public OfficeIntegrationException(String message, Exception innerException) : base(message, innerException) {
        }

        public OfficeIntegrationException(String message) : base(message) {
        }

        public OfficeIntegrationException() : base(OfficeStrings.OfficeIntegrationException_OfficeIntegrationError) {
        }

        /// <summary>
        /// Any exception thrown while writing the warning is caught here, so logging never
        /// propagates a failure to the caller.
        /// </summary>
        public virtual void LogWarning() {
            try {
                Logger.Warning(this);
            }
            catch {
                //no exception handling because logging error should not terminate process
            }
        }
    }
}
