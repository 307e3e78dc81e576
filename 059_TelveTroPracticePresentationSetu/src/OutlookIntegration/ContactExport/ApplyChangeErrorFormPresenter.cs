/*
 * Turns a sequence of contact synchronization apply-change errors into per-row models for an error
 * form. The presenter wraps the sequence, and each time Models is enumerated it yields a fresh
 * ApplyChangeErrorFormModel for each error. Each model reads its error only when a property is
 * asked for, and falls back to the Unavailable setup string where a change or a message is
 * missing.
 */
using System;
using System.Collections.Generic;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
    internal class ApplyChangeErrorFormPresenter
    {
        private readonly IEnumerable<ContactSynchronizationApplyChangeError> _errors;

        public ApplyChangeErrorFormPresenter(IEnumerable<ContactSynchronizationApplyChangeError> errors)
        {
            if (errors == null)
            {
                throw new ArgumentNullException("errors");
            }

            _errors = errors;
        }

        /// <summary>
        /// This is a lazy iterator, so nothing is built until the caller enumerates it. Each
        /// enumeration creates new model objects, and a null element only throws, from the model
        /// constructor, when the iteration reaches it.
        /// </summary>
        public IEnumerable<ApplyChangeErrorFormModel> Models
        {
            get
            {
                foreach (ContactSynchronizationApplyChangeError error in _errors)
                {
                    yield return new ApplyChangeErrorFormModel(error);
                }
            }
        }
    }

    internal class ApplyChangeErrorFormModel
    {
        private readonly ContactSynchronizationApplyChangeError _error;

        public ApplyChangeErrorFormModel(ContactSynchronizationApplyChangeError error)
        {
            if (error == null)
            {
                throw new ArgumentNullException("error");
            }

            _error = error;
        }

        public string ChangeDisplayName
        {
            // Errors built with the type-and-detail constructor have no Change, so every
            // change-derived column shows the Unavailable string instead of throwing.
            get { return (_error.Change == null ? SetupStrings.ContactSync_ApplyChangeErrorFormModel_Unavailable : _error.Change.DisplayName); }
        }

        public string ChangeContactType
        {
            get { return (_error.Change == null ? SetupStrings.ContactSync_ApplyChangeErrorFormModel_Unavailable : _error.Change.PracticeContactTypeDisplayName); }
        }

        public string ChangePracticeContactFileAs
        {
            get { return (_error.Change == null ? SetupStrings.ContactSync_ApplyChangeErrorFormModel_Unavailable : _error.Change.PracticeContactFileAs); }
        }

        public string ChangePracticeCompany
        {
            get { return (_error.Change == null ? SetupStrings.ContactSync_ApplyChangeErrorFormModel_Unavailable : _error.Change.PracticeCompany); }
        }

        public string ErrorType
        {
            get { return _error.ApplyChangeErrorTypeDisplayName; }
        }

        /// <summary>
        /// ErrorDetail, passed through the glossary translation, wins over the raw ExceptionText.
        /// For an error built from an exception, ErrorDetail is the top-level message, so
        /// ExceptionText is only used when that message is empty.
        /// </summary>
        public string ErrorText
        {
            get
            {
                if (_error != null)
                {
                    if (!String.IsNullOrEmpty(_error.ErrorDetail))
                    {
                        return Common.Glossary.GlossaryTerms.Instance.Translate(_error.ErrorDetail);
                    }
                    else if (!String.IsNullOrEmpty(_error.ExceptionText))
                    {
                        return _error.ExceptionText;
                    }
                }
                return SetupStrings.ContactSync_ApplyChangeErrorFormModel_Unavailable;
            }
        }

        public ContactSynchronizationChange Change
        {
            get { return _error.Change; }
        }
    }
}
