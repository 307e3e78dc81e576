/*
 * Records one failed attempt to apply a contact synchronization change: the change, a categorized
 * error type, and either an exception or a detail string. Display text is computed on each read.
 * The error type is mapped to a setup string, with the glossary's singular client term inserted
 * into the formats that take one, and an exception chain is flattened into one message string. The
 * constructor that is used decides which of these fields are set. The form model reads ErrorDetail
 * before ExceptionText.
 */
using System;
using System.Text;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
    public class ContactSynchronizationApplyChangeError
    {
        /// <summary>
        /// Unlike the other fields this one is not readonly, so a change can be attached after
        /// construction. The type-and-detail constructor leaves it null.
        /// </summary>
        private ContactSynchronizationChange _change;
        private readonly ApplyChangeErrorType _errorType;
        private readonly Exception _exception;
        private readonly string _errorDetail;

        public ContactSynchronizationChange Change
        {
            get { return _change; }
            set { _change = value; }
        }

        public ApplyChangeErrorType ErrorType
        {
            get { return _errorType; }
        }

        public string ApplyChangeErrorTypeDisplayName
        {
            get
            {
                // The glossary term is looked up on every read, so the current term is used. Every
                // Format call below receives it, and the cases that return a plain string ignore
                // it.
                string contactWord = Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(Common.Glossary.CustomTerm.LabelClients).Singular;

                switch (_errorType)
                {
                    case ApplyChangeErrorType.CouldNotCreateNewContactItem:
                        return Common.StringFormatter.Format(SetupStrings.ContactSynchronizationApplyChangeError_CreateNewContactError, contactWord);
                    case ApplyChangeErrorType.CouldNotCommitChangeToOutlookContact:
                        return SetupStrings.ContactSynchronizationApplyChangeError_CommitToOutlookContactError;
                    case ApplyChangeErrorType.CouldNotCommitChangeToPracticeContact:
                        return Common.StringFormatter.Format(SetupStrings.ContactSynchronizationApplyChangeError_CommitToPracticeContactError, contactWord);
                    case ApplyChangeErrorType.CouldNotFindOutlookContactToDelete:
                        return SetupStrings.ContactSynchronizationApplyChangeError_OutlookContactNotFoundError;
                    case ApplyChangeErrorType.CouldNotFindOutlookContactToUpdate:
                        return SetupStrings.ContactSynchronizationApplyChangeError_OutlookContactNotFoundUpdateError;
                    case ApplyChangeErrorType.CouldNotFindPracticeContact:
                        return Common.StringFormatter.Format(SetupStrings.ContactSynchronizationApplyChangeError_PracticeContactNotFoundError, contactWord);
                    // Failing to delete an Outlook contact has no message of its own. It shares
                    // the unspecified text with Error and the default branch.
                    case ApplyChangeErrorType.CouldNotDeleteOutlookContact:
                    case ApplyChangeErrorType.Error:
                        return Common.StringFormatter.Format(SetupStrings.ContactSynchronizationApplyChangeError_UnspecifiedError, contactWord);
                    case ApplyChangeErrorType.OutlookComError:
                        return SetupStrings.ContactSynchronizationApplyChangeError_OutlookIntegrationError;
                    case ApplyChangeErrorType.UserLacksPracticeSecurityPermissionImportAdd:
                        return Common.StringFormatter.Format(SetupStrings.ContactSynchronizationApplyChangeError_ContactSecurityAddError, contactWord);
                    case ApplyChangeErrorType.UserLacksPracticeSecurityPermissionImportEdit:
                        return Common.StringFormatter.Format(SetupStrings.ContactSynchronizationApplyChangeError_ContactSecurityEditError, contactWord);
                    case ApplyChangeErrorType.UserLacksPracticeSecurityPermissionExport:
                        return Common.StringFormatter.Format(SetupStrings.ContactSynchronizationApplyChangeError_ContactSecurityExportError, contactWord);
                    default:
                        return Common.StringFormatter.Format(SetupStrings.ContactSynchronizationApplyChangeError_UnspecifiedError, contactWord);
                }
            }
        }

        public Exception Exception
        {
            get { return _exception; }
        }

        public string ExceptionText
        {
            // Returns an empty string rather than null when no exception was given.
            get { return (Exception == null ? String.Empty : GetAllMessages(Exception)); }
        }

        /// <summary>
        /// Walks from the outermost exception inward and appends each Message followed by the
        /// separator, so the result always ends with a separator. For example, an outer "A"
        /// wrapping an inner "B" yields A, separator, B, separator.
        /// </summary>
        private static string GetAllMessages(Exception ex)
        {
            StringBuilder sb = new StringBuilder();
            while (ex != null)
            {
                sb.Append(ex.Message);
                sb.Append(SetupStrings.ContactSynchronizationApplyChangeError_MessageSeparator);
                ex = ex.InnerException;
            }

            return sb.ToString();
        }

        public string ErrorDetail
        {
            get { return _errorDetail; }
        }

        /// <summary>
        /// Chains to the two-argument constructor to set the change and type. It then stores the
        /// exception and copies its top-level Message into ErrorDetail; a null exception gives an
        /// empty ErrorDetail.
        /// </summary>
        public ContactSynchronizationApplyChangeError(ContactSynchronizationChange change, ApplyChangeErrorType errorType, Exception exception) : this(change, errorType)
        {
            _exception = exception;
            _errorDetail = (_exception == null ? String.Empty : _exception.Message);
        }

        public ContactSynchronizationApplyChangeError(ContactSynchronizationChange change, ApplyChangeErrorType errorType)
        {
            _change = change;
            _errorType = errorType;
        }

        /// <summary>
        /// Leaves Change and Exception null, so ExceptionText is empty and Change has to be set
        /// through the property before the form can show change details.
        /// </summary>
        public ContactSynchronizationApplyChangeError(ApplyChangeErrorType errorType, string errorDetail)
        {
            _errorType = errorType;
            _errorDetail = errorDetail;
        }
    }
}
