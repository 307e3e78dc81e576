/*
 * Holds the sequence of apply-change errors it was given, as the same reference and with no null
 * check, and returns it unchanged through Errors.
 */
using System.Collections.Generic;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
    internal class ErrorDataProvider
    {
        private readonly IEnumerable<ContactSynchronizationApplyChangeError> _errors;

        public ErrorDataProvider(IEnumerable<ContactSynchronizationApplyChangeError> errors)
        {
            _errors = errors;
        }

        public IEnumerable<ContactSynchronizationApplyChangeError> Errors
        {
            get { return _errors; }
        }
    }
}
