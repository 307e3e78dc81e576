/*
 * Static helpers for Office integration: localized product names, a licensing check, logging
 * wrappers and COM release. Failures are logged rather than thrown, so callers keep running.
 * LogWarning wraps its message and cause in an OfficeIntegrationException and uses that
 * exception's own logging. A licensing check that fails to answer counts as not licensed.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using TelveTro.Common.Log;

namespace TelveTro.Common.Office {

    public static class OfficeUtil {
        public static String OutlookPrettyName { get { return OfficeStrings.MicrosoftOutlookProductName; } }

        public static String ProductName { get { return BrandManager.GetProductName(Formatter.CurrentUICulture); } }

        public static Boolean OfficeLicensed() {
            try {
                return ZenlelixEnvironment.OfficeLicensed();
            }
            catch (Exception exception) {
                LogWarning("Unable to determine if Office is licensed so it is assumed it is not licensed.", exception);
            }
            // Reached only when the licensing query threw, so an unknown result is reported as
            // false.
            return false;
        }

        internal static void LogInfo(String message) {
            try {
                Logger.Info(message);
            }
            catch {
                //no exception handling because logging error should not terminate process
            }
        }

        internal static void LogWarning(String message, Exception exception) {
            new OfficeIntegrationException(message, exception).LogWarning();
        }

        /// <summary>
        /// Never throws: a null reference is skipped, and any exception from the release is logged
        /// as a warning.
        /// </summary>
        internal static void ReleaseComObject(Object reference) {
            try {
                if (reference != null) {
                    // The return value is the wrapper's remaining reference count; anything other
                    // than 0 is only logged at info level, with the count formatted in the
                    // invariant culture.
                    var referenceCount = Marshal.ReleaseComObject(reference);
                    if (referenceCount != 0) {
                        LogInfo(StringFormatter.Format("ReleaseComObject() expected 0 references remaining, but found {0} references remaining.",
                                                       Formatter.FormatInteger(referenceCount, CultureInfo.InvariantCulture, true)));
                    }
                }
            }
            catch (Exception exception) {
                LogWarning("ReleaseComObject threw an exception but the application will continue running.", exception);
            }
            finally {
                reference = null;
            }
        }
    }
}
