/*
 * Maps Outlook and COM failures to localized cause and resolution texts plus two flags: one saying
 * the failure should disable Outlook use, and one saying the operation may be retried. The DataSet
 * property builds a fresh one-table DataSet on every read, formatting each message with the
 * product name and the current UI culture. GetExceptionData, IsRetryable and IsFatalException
 * reduce an exception to an error code and a full type name, then query that table with a Select
 * expression on both columns. IsCancelled instead compares the COM error code found along the
 * inner-exception chain with one fixed code. Rows with code 0 are keyed by type name alone,
 * serving exceptions that carry no COM error code.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using TelveTro.Common.Log;
using JetBrains.Annotations;

namespace TelveTro.Common.Office.Outlook
{
    internal class ExceptionDataSet
    {
        public const string DataSetName = "OutlookExceptionDataSet";
        public const string TableName = "OutlookExceptionDataTable";

        public const string ColumnNameErrorNo = "error_no";
        public const string ColumnNameExceptionFullName = "exception_fullname";
        public const string ColumnNameCauseMessage = "cause_message";
        public const string ColumnNameResolutionMessage = "resolution_message";
        /// <summary>
        /// The two flag columns are read by different methods: IsRetryable reads retry, and
        /// IsFatalException reads the disable column; the string values are what Select expressions
        /// and row indexers use, so they must stay in step with these constants.
        /// </summary>
        public const string ColumnNameRetry = "retry";
        public const string ColumnNameDisableOutlook = "diable_outlook";

        [NotNull]
        public static DataSet DataSet
        {
            // Nothing is cached: every read of this property builds and formats the whole table
            // again, so one GetExceptionData call that falls back to the second query builds it
            // twice, each time with the UI culture current at that moment.
            get
            {
                DataSet result = new DataSet(DataSetName) { Locale = CultureInfo.InvariantCulture };
                result.Tables.Add(TableName);
                result.Tables[TableName].Columns.Add(ColumnNameErrorNo, typeof(int));
                result.Tables[TableName].Columns.Add(ColumnNameExceptionFullName, typeof(string));
                result.Tables[TableName].Columns.Add(ColumnNameCauseMessage, typeof(string));
                result.Tables[TableName].Columns.Add(ColumnNameResolutionMessage, typeof(string));
                result.Tables[TableName].Columns.Add(ColumnNameDisableOutlook, typeof(bool));
                // The disable column is added before retry, so in every rows.Add below the fifth
                // argument is the disable flag and the sixth is the retry flag; for example, the
                // row for the busy message, ending false, true, is retryable but not fatal.
                result.Tables[TableName].Columns.Add(ColumnNameRetry, typeof(bool));
                
                DataRowCollection rows = result.Tables[TableName].Rows;
                // The product name and OfficeUtil.OutlookPrettyName are the placeholder values
                // inserted into most messages, so the texts already read in the user's language
                // when a caller shows them.
                string prodName = BrandManager.GetProductName(Formatter.CurrentUICulture);
                // Cause and resolution texts are formatted once into locals and then shared by
                // many rows; lookups never use the texts, only the code and type name.
                string causeThirdPartyNotAvailable = StringFormatter.Format(OfficeStrings.OutlookMessage_UnexpectedCloseThirdParty, new[] { OfficeUtil.OutlookPrettyName });
                string resolutionRestartPrac = StringFormatter.Format(OfficeStrings.OutlookResolution_RestartPractice, new[] { OfficeUtil.OutlookPrettyName, prodName });
                // Each row holds error code, exception full type name, cause, resolution, disable
                // flag and retry flag, in the column order created above.
                rows.Add(-2147467260, "System.Runtime.InteropServices.COMException", causeThirdPartyNotAvailable, resolutionRestartPrac, false, false);

                string causeBlockingDialogBox = StringFormatter.Format(OfficeStrings.OutlookMessage_DialogBoxOpen, new[] { OfficeUtil.OutlookPrettyName });
                string resolutionCloseOutlookDialog = StringFormatter.Format(OfficeStrings.OutlookResolution_CloseOutlookDialog, new[] { OfficeUtil.OutlookPrettyName });
                rows.Add(-2147467259, "System.Runtime.InteropServices.COMException", causeBlockingDialogBox, resolutionCloseOutlookDialog, false, false);

                string causeOutlookOperationFailed = StringFormatter.Format(OfficeStrings.OutlookMessage_OperationFailed, new[] { OfficeUtil.OutlookPrettyName, prodName });
                string resolutionOutlookUnavailable = StringFormatter.Format(OfficeStrings.OutlookResolution_OutlookUnavailable, new[] { OfficeUtil.OutlookPrettyName, prodName });
                rows.Add(-2147418113, "System.Runtime.InteropServices.COMException", causeOutlookOperationFailed, resolutionOutlookUnavailable, false, false);
                // Rows can share both texts and differ only in code and flags, as here, where the
                // second code also disables Outlook.
                rows.Add(-2147417856, "System.Runtime.InteropServices.COMException", causeOutlookOperationFailed, resolutionOutlookUnavailable, true, false);

                string causeUnhandledException = StringFormatter.Format(OfficeStrings.OutlookMessage_UnhandledException, new[] { OfficeUtil.OutlookPrettyName });
                string resolutionRestartPracAndCloseOutlook = StringFormatter.Format(OfficeStrings.OutlookResolution_RestartPracticeAndCloseOutlook, new[] { OfficeUtil.OutlookPrettyName, prodName });
                rows.Add(-2147417851, "System.Runtime.InteropServices.COMException", causeUnhandledException, resolutionRestartPracAndCloseOutlook, false, false);

                string causeNotConnected = StringFormatter.Format(OfficeStrings.OutlookMessage_NotConnected, new[] { OfficeUtil.OutlookPrettyName });
                rows.Add(-2147417848, "System.Runtime.InteropServices.COMException", causeNotConnected, resolutionRestartPracAndCloseOutlook, true, false);

                string resolutionTryAgain = StringFormatter.Format(OfficeStrings.OutlookResolution_TryAgain, new[] { prodName });
                rows.Add(-2147417846, "System.Runtime.InteropServices.COMException", StringFormatter.Format(OfficeStrings.OutlookMessage_OutlookBusy, new[] { OfficeUtil.OutlookPrettyName }), resolutionTryAgain, false, true);

                string causeOutlookFeatureNotAvailable = StringFormatter.Format(OfficeStrings.OutlookMessage_OutlookFeatureNotAvailableinPractice, new[] { OfficeUtil.OutlookPrettyName, prodName });
                string resolutionFeatureNotAvailable = StringFormatter.Format(OfficeStrings.OutlookResolution_FeatureNotAvailable, new[] { OfficeUtil.OutlookPrettyName });
                rows.Add(-2147352570, "System.Runtime.InteropServices.COMException", causeOutlookFeatureNotAvailable, resolutionFeatureNotAvailable, false, false);
                // This code and type appear again further down with retry false; Select returns
                // both rows, so IsRetryable reports true for it, while GetExceptionData returns
                // two rows in table order.
                rows.Add(-2147352567, "System.Runtime.InteropServices.COMException", causeNotConnected, resolutionTryAgain, false, true);

                string causePOFFailure = StringFormatter.Format(OfficeStrings.OutlookMessage_PSTFailure, new[] { OfficeUtil.OutlookPrettyName });
                string resolutionSeeMessageFromOutlook = StringFormatter.Format(OfficeStrings.OutlookResolution_SeeMessageFromOutlook, new[] { OfficeUtil.OutlookPrettyName });
                rows.Add(-2147221231, "System.Runtime.InteropServices.COMException", causePOFFailure, resolutionSeeMessageFromOutlook, false, true);

                rows.Add(-2147221229, "System.Runtime.InteropServices.COMException", StringFormatter.Format(OfficeStrings.OutlookMessage_OperationCanceled, new[] { OfficeUtil.OutlookPrettyName }), resolutionTryAgain, false, false);

                string causeNetworkConnectionLost = StringFormatter.Format(OfficeStrings.OutlookMessage_NetworkConnectionFailure, new[] { OfficeUtil.OutlookPrettyName });
                string resolutionCheckNetworkConnection = StringFormatter.Format(OfficeStrings.OutlookResolution_CheckNetworkConnection, new[] { OfficeUtil.OutlookPrettyName, prodName });
                rows.Add(-2147221227, "System.Runtime.InteropServices.COMException", causeNetworkConnectionLost, resolutionCheckNetworkConnection, false, true);
                rows.Add(-2147221223, "System.Runtime.InteropServices.COMException", causeThirdPartyNotAvailable, resolutionSeeMessageFromOutlook, false, false);

                string causeServerNotAvailable = StringFormatter.Format(OfficeStrings.OutlookMessage_ServerNotAvailable, new[] { OfficeUtil.OutlookPrettyName });
                rows.Add(-2147221219, "System.Runtime.InteropServices.COMException", causeServerNotAvailable, resolutionSeeMessageFromOutlook, false, false);

                string causeWrongOutlookVersion = StringFormatter.Format(OfficeStrings.OutlookMessage_IncorrectOutlookVersion, new[] { OfficeUtil.OutlookPrettyName, prodName });
                // The resolution text is formatted inline because no other row uses it.
                rows.Add(-2147221005, "System.Runtime.InteropServices.COMException", causeWrongOutlookVersion, StringFormatter.Format(OfficeStrings.OutlookResolution_CheckOutlookVersion, new[] { OfficeUtil.OutlookPrettyName }), true, false);
                rows.Add(-2147221164, "System.Runtime.InteropServices.COMException", causeOutlookFeatureNotAvailable, resolutionFeatureNotAvailable, false, false);
                rows.Add(-2147221163, "System.Runtime.InteropServices.COMException", StringFormatter.Format(OfficeStrings.OutlookMessage_OutlookFeatureNotAvailableInOutlook, new[] { OfficeUtil.OutlookPrettyName }), resolutionFeatureNotAvailable, true, false);

                string causeItemMissing = StringFormatter.Format(OfficeStrings.OutlookMessage_ItemMissing, new[] { OfficeUtil.OutlookPrettyName });
                string resolutionItemMissing = StringFormatter.Format(OfficeStrings.OutlookResolution_ItemMissing, new[] { OfficeUtil.OutlookPrettyName });
                rows.Add(-2147221233, "System.Runtime.InteropServices.COMException", causeItemMissing, resolutionItemMissing, false, false);
                rows.Add(-2147220731, "System.Runtime.InteropServices.COMException", StringFormatter.Format(OfficeStrings.OutlookMessage_TooManyItemsOpened, new[] { OfficeUtil.OutlookPrettyName }), StringFormatter.Format(OfficeStrings.OutlookResolution_CloseOutlookItems, new[] { OfficeUtil.OutlookPrettyName }), false, false);

                string causeOutlookUnexpectedClosed = StringFormatter.Format(OfficeStrings.OutlookMessage_UnexpectedClose, new[] { OfficeUtil.OutlookPrettyName });
                rows.Add(-2147418111, "System.Runtime.InteropServices.COMException", causeOutlookUnexpectedClosed, resolutionRestartPrac, true, false);
                rows.Add(-2147352567, "System.Runtime.InteropServices.COMException", causeNotConnected, resolutionTryAgain, false, false);
                rows.Add(-2147023174, "System.Runtime.InteropServices.COMException", causeOutlookUnexpectedClosed, resolutionOutlookUnavailable, true, false);
                rows.Add(-2147023170, "System.Runtime.InteropServices.COMException", causeOutlookUnexpectedClosed, resolutionOutlookUnavailable, true, false);
                rows.Add(-2146959355, "System.Runtime.InteropServices.COMException", causeOutlookOperationFailed, StringFormatter.Format(OfficeStrings.OutlookResolution_OpenOutlookFirst, new[] { OfficeUtil.OutlookPrettyName, prodName }), true, false);
                rows.Add(-2146232828, "System.Reflection.TargetInvocationException", causeThirdPartyNotAvailable, resolutionRestartPrac, true, false);
                rows.Add(-2079195127, "System.Runtime.InteropServices.COMException", causeOutlookUnexpectedClosed, resolutionOutlookUnavailable, true, false);
                rows.Add(-1975386103, "System.Runtime.InteropServices.COMException", causeNotConnected, resolutionCheckNetworkConnection, true, false);

                string causeCantConnect = StringFormatter.Format(OfficeStrings.OutlookMessage_UnableToConnect, new[] { OfficeUtil.OutlookPrettyName });
                rows.Add(-2044592119, "System.Runtime.InteropServices.COMException", causeCantConnect, resolutionCheckNetworkConnection, false, false);

                string causeFileInUse = StringFormatter.Format(OfficeStrings.OutlookMessage_FileInUse, new[] { OfficeUtil.OutlookPrettyName });
                // This resolution is used as stored, without formatting, because no placeholder
                // values are passed for it; the same holds for the path, profile and
                // close-programs texts below.
                string resolutionCloseProgramsUsingFile = OfficeStrings.OutlookResolution_CloseProgramsUsingFile;
                rows.Add(-2044460783, "System.Runtime.InteropServices.COMException", causeFileInUse, resolutionCloseProgramsUsingFile, false, true);

                rows.Add(-2010103803, "System.Runtime.InteropServices.COMException", causeBlockingDialogBox, resolutionCloseOutlookDialog, false, false);
                rows.Add(-2009989111, "System.Runtime.InteropServices.COMException", causeNotConnected, resolutionTryAgain, false, false);

                string causePathNotValid = StringFormatter.Format(OfficeStrings.OutlookMessage_PathNotValid, new[] { OfficeUtil.OutlookPrettyName });
                string resolutionVerifyPath = OfficeStrings.OutlookResolution_VerifyPath;
                rows.Add(-1976303343, "System.Runtime.InteropServices.COMException", causePathNotValid, resolutionVerifyPath, false, false);
                rows.Add(-1975254767, "System.Runtime.InteropServices.COMException", causeCantConnect, resolutionCheckNetworkConnection, false, true);
                // This pair also appears above with disable true and retry false, so
                // IsFatalException and IsRetryable both return true for this code.
                rows.Add(-1975386103, "System.Runtime.InteropServices.COMException", causeNotConnected, resolutionTryAgain, false, true);

                string causeProfileNotConfigured = OfficeStrings.OutlookMessage_ProfileNotConfigured;
                string resolutionConfigureProfile = StringFormatter.Format(OfficeStrings.OutlookResolution_ConfigureProfile, new[] { OfficeUtil.OutlookPrettyName, prodName });
                rows.Add(-1940651747, "System.Runtime.InteropServices.COMException", causeProfileNotConfigured, resolutionConfigureProfile, true, false);
                rows.Add(-1940783095, "System.Runtime.InteropServices.COMException", causeNotConnected, resolutionTryAgain, false, false);
                rows.Add(-1907343355, "System.Runtime.InteropServices.COMException", causeOutlookOperationFailed, resolutionTryAgain, false, true);
                rows.Add(-1907097327, "System.Runtime.InteropServices.COMException", causeFileInUse, resolutionCloseProgramsUsingFile, true, false);
                rows.Add(-1906180087, "System.Runtime.InteropServices.COMException", causeNotConnected, resolutionTryAgain, false, false);

                string resolutionContactAdmin = StringFormatter.Format(OfficeStrings.OutlookResolution_ContactOutlookAdministrator, new[] { OfficeUtil.OutlookPrettyName, prodName });
                rows.Add(-1906048751, "System.Runtime.InteropServices.COMException", causeServerNotAvailable, resolutionContactAdmin, false, false);
                rows.Add(-1906048739, "System.Runtime.InteropServices.COMException", causeProfileNotConfigured, resolutionConfigureProfile, true, false);
                rows.Add(-1871577079, "System.Runtime.InteropServices.COMException", causeNotConnected, resolutionCheckNetworkConnection, true, true);
                rows.Add(-1837891311, "System.Runtime.InteropServices.COMException", causeFileInUse, resolutionCloseProgramsUsingFile, false, false);
                rows.Add(-1836842735, "System.Runtime.InteropServices.COMException", causeServerNotAvailable, resolutionContactAdmin, true, false);
                rows.Add(-1767636719, "System.Runtime.InteropServices.COMException", causeNotConnected, resolutionContactAdmin, true, false);
                rows.Add(-1734082287, "System.Runtime.InteropServices.COMException", causePathNotValid, resolutionVerifyPath, true, false);
                rows.Add(-1698430703, "System.Runtime.InteropServices.COMException", causeCantConnect, resolutionCheckNetworkConnection, true, false);
                rows.Add(-1629224689, "System.Runtime.InteropServices.COMException", causeOutlookUnexpectedClosed, resolutionRestartPrac, true, false);
                rows.Add(-1596718831, "System.Runtime.InteropServices.COMException", causePathNotValid, resolutionVerifyPath, true, false);
                rows.Add(-1527512815, "System.Runtime.InteropServices.COMException", causePathNotValid, resolutionVerifyPath, true, false);
                rows.Add(-1458306799, "System.Runtime.InteropServices.COMException", causePathNotValid, resolutionVerifyPath, true, false);
                rows.Add(-1352646651, "System.Runtime.InteropServices.COMException", causeBlockingDialogBox, resolutionCloseOutlookDialog, false, false);
                rows.Add(-1040973558, "System.Runtime.InteropServices.COMException", causeOutlookUnexpectedClosed, resolutionRestartPracAndCloseOutlook, true, false);
                rows.Add(-974913259, "System.Runtime.InteropServices.COMException", causeNetworkConnectionLost, resolutionCheckNetworkConnection, false, false);
                rows.Add(-832306929, "System.Runtime.InteropServices.COMException", causeOutlookOperationFailed, resolutionTryAgain, false, false);
                rows.Add(-555482870, "System.Runtime.InteropServices.COMException", causeOutlookUnexpectedClosed, resolutionOutlookUnavailable, true, false);
                rows.Add(-522977007, "System.Runtime.InteropServices.COMException", causeServerNotAvailable, resolutionContactAdmin, true, false);
                rows.Add(-520879857, "System.Runtime.InteropServices.COMException", causeItemMissing, resolutionItemMissing, false, false);
                rows.Add(-313507835, "System.Runtime.InteropServices.COMException", causeBlockingDialogBox, resolutionCloseOutlookDialog, false, false);
                rows.Add(-313261809, "System.Runtime.InteropServices.COMException", causeItemMissing, resolutionItemMissing, false, false);
                // Row order does not follow code order and does not need to; Select scans the
                // whole table, and order only affects the order of the returned rows.
                rows.Add(-453770991, "System.Runtime.InteropServices.COMException", causeServerNotAvailable, resolutionContactAdmin, false, false);

                string causeOutOfMem = StringFormatter.Format(OfficeStrings.OutlookMessage_OutOfMemory, new[] { OfficeUtil.OutlookPrettyName });
                string resolutionCloseProgs = OfficeStrings.OutlookResolution_ClosePrograms;
                rows.Add(-243859442, "System.Runtime.InteropServices.COMException", causeOutOfMem, resolutionCloseProgs, true, false);
                rows.Add(-174849767, "System.Runtime.InteropServices.COMException", causePOFFailure, resolutionContactAdmin, true, false);

                string causeInternalProgrammerException = StringFormatter.Format(OfficeStrings.OutlookMessage_InternalProgrammerException, new[] { OfficeUtil.OutlookPrettyName });
                // Code-0 rows match exceptions by type name alone. IsFatalException uses code 0
                // for anything that is neither a COMException nor a TargetInvocationException
                // wrapping one; an ArgumentNullException thus selects the ArgumentNullException
                // row below and counts as fatal.
                rows.Add(0, "TelveTro.Common.Office.COMEventException", causeInternalProgrammerException, resolutionRestartPracAndCloseOutlook, false, false);
                // A TargetInvocationException whose inner exception is not a COMException reaches
                // this row through IsFatalException, and the disable flag is false here, so it is
                // not treated as fatal.
                rows.Add(0, "System.Reflection.TargetInvocationException", causeThirdPartyNotAvailable, resolutionRestartPrac, false, false);
                rows.Add(0, "System.OutOfMemoryException", causeOutOfMem, resolutionCloseProgs, true, false);
                rows.Add(0, "System.IO.FileNotFoundException", StringFormatter.Format(OfficeStrings.OutlookMessage_FIleNotFound, new[] { OfficeUtil.OutlookPrettyName }), StringFormatter.Format(OfficeStrings.OutlookResolution_RepairPractice, new[] { prodName }), true, false);
                rows.Add(0, "System.Runtime.InteropServices.InvalidComObjectException", causeUnhandledException, resolutionRestartPracAndCloseOutlook, true, false);
                // Matching is on the exact full type name, so this row applies only to a plain
                // System.Exception, not to its subclasses; types with no row of their own match
                // nothing.
                rows.Add(0, "System.Exception", causeUnhandledException, resolutionRestartPracAndCloseOutlook, true, false);
                rows.Add(0, "", causeUnhandledException, resolutionRestartPracAndCloseOutlook, true, false);
                rows.Add(0, "System.ArgumentException", causeInternalProgrammerException, resolutionRestartPracAndCloseOutlook, true, false);
                rows.Add(0, "System.ArgumentNullException", causeInternalProgrammerException, resolutionRestartPracAndCloseOutlook, true, false);
                rows.Add(0, "System.NotSupportedException", causeWrongOutlookVersion, resolutionContactAdmin, true, false);
                rows.Add(0, "System.NotImplementedException", causeInternalProgrammerException, resolutionRestartPracAndCloseOutlook, true, false);
                rows.Add(0, "TelveTro.Common.Office.ObjectDisposedException", causeInternalProgrammerException, resolutionRestartPracAndCloseOutlook, true, false);
                return result;
            }
        }

        public static DataRow[] GetExceptionData(OutlookComWrapperException ex)
        {
            DataRow[] possibleErrors;

            // Builds a DataTable.Select filter that requires both the error code and the full type
            // name from the wrapper exception; for example, a COMException with code -2147417846
            // selects the single busy-message row.
            string expression = string.Format(new DataSetExpressionFormatter(), "[{0:@}] = {1} AND [{2:@}] = {3}", ColumnNameErrorNo, ex.ErrorCode, ColumnNameExceptionFullName, ex.FullName);
            possibleErrors = DataSet.Tables[0].Select(expression);

            if (possibleErrors.Length == 0) {
                // When no exact row exists, the query is repeated with code 0 and string.Empty as
                // the type name, and whatever rows carry that pair are returned.
                expression = string.Format(new DataSetExpressionFormatter(), "[{0:@}] = {1} AND [{2:@}] = {3}", ColumnNameErrorNo, 0, ColumnNameExceptionFullName, string.Empty);
                possibleErrors = DataSet.Tables[0].Select(expression);
            }


            // The result is never null, but it is an empty array when the fallback query also
            // matches nothing.
            return possibleErrors;
        }

        public static bool IsRetryable(Exception ex)
        {
            //single error.
            var exception = new OutlookComWrapperException(ex);
            // Unlike GetExceptionData, there is no fallback query here, so an exception with no
            // exact row is reported as not retryable.
            var expression = string.Format(new DataSetExpressionFormatter(), "[{0:@}] = {1} AND [{2:@}] = {3}", ColumnNameErrorNo, exception.ErrorCode, ColumnNameExceptionFullName, exception.FullName);
            var dsErrors = DataSet.Tables[0].Select(expression);
            foreach (DataRow row in dsErrors)
            {
                // Every row above sets both flags, so the cast always sees a bool; any one
                // matching row with retry set is enough.
                if (row[ColumnNameRetry] != null && (bool)row[ColumnNameRetry])
                    return true;
            }
            return false;
        }

        public static bool IsCancelled(Exception ex)
        {
            var possibleErrors = GetErrorCodeFromException(ex);

            // The code compared is the one for the row whose cause is the operation-canceled
            // message; a null code, meaning no COMException was found, gives false.
            return possibleErrors != null && possibleErrors == -2147221229;
        }

        internal static int? GetErrorCodeFromException(Exception innerException)
        {
            int? errorCode = null;

            // The whole inner chain is walked, and each COMException found overwrites the previous
            // code, so the innermost one wins; a TargetInvocationException over COMException X
            // over COMException Y yields Y's code.
            while (innerException != null) {
                if (innerException is COMException) {
                    COMException ex = innerException as COMException;
                    errorCode = ex.ErrorCode;
                }

                innerException = innerException.InnerException;
            }
            return errorCode;
        }

        /// A fatal error has occurred, doesn't throw an exception since the this in oft called from a catch block
        /// <summary>
        /// Determines whether a fatal exception occured.
        /// </summary>
        /// <param name="ex">The ex.</param>
        /// <returns>
        /// 	<c>true</c> if [is fatal exception] [the specified ex]; otherwise, <c>false</c>.
        /// </returns>
	    public static bool IsFatalException(Exception ex)
        {
            // A null exception is not fatal; callers from catch blocks therefore get a plain bool
            // back rather than an exception.
            if (ex == null)
                return false;
            bool outlookDisabled = false;
            // The defaults, code 0 and the exception's own type name, are what non-COM exceptions
            // are looked up with, matching the code-0 rows of the table.
            int ErrorNo = 0;
            string exceptionName = ex.GetType().FullName;
            COMException comEx = ex as COMException;
            // Only a COMException at the top level contributes its code directly; its inner
            // exceptions are not examined.
            if (comEx != null) {//Must use it directly, it's not in the inner exception list.
                ErrorNo = comEx.ErrorCode;
                exceptionName = comEx.GetType().FullName;
            }
            else if (ex is TargetInvocationException) {//Wraps Exceptions
                TargetInvocationException targetEx = ex as TargetInvocationException;
                // Only one level is unwrapped: a COMException directly inside supplies code and
                // name, and any deeper nesting is not searched.
                if (targetEx.InnerException is COMException) {
                    COMException comTargetEx = targetEx.InnerException as COMException;
                    ErrorNo = comTargetEx.ErrorCode;
                    exceptionName = comTargetEx.GetType().FullName;
                }
                else {
                    ErrorNo = 0;
                    // With no COMException inside, the lookup uses code 0 and the
                    // TargetInvocationException name, selecting the code-0 row whose disable flag
                    // is false.
                    exceptionName = targetEx.GetType().FullName;
                }
            }

            // Same two-column filter as in GetExceptionData, built from the code and name chosen
            // above; an exception type with no row matches nothing and the method returns false.
            string expression = string.Format(new DataSetExpressionFormatter(), "[{0:@}] = {1} AND [{2:@}] = {3}", ColumnNameErrorNo, ErrorNo, ColumnNameExceptionFullName, exceptionName);
            var dsErrors = DataSet.Tables[0].Select(expression);
            foreach (DataRow row in dsErrors)
            {
                // The loop stops at the first matching row that disables Outlook, so one such row
                // among several matches makes the result true.
                if (row[ColumnNameDisableOutlook] != null && (bool)row[ColumnNameDisableOutlook])
                {
                    outlookDisabled = true;
                    break;
                }
            }
            return outlookDisabled;
        }
    }
}
