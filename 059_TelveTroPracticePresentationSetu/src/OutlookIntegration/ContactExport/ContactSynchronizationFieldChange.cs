/*
 * Holds one field difference between a practice contact and its Outlook contact: the field name
 * and value on each side, the property it maps to, and whether the change should be applied. All
 * properties are plain settable fields with no validation.
 */
using System.Diagnostics;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport {
    /// <summary>
    /// Shows the property, both field names and both values in the debugger, so a change can be
    /// read without expanding it.
    /// </summary>
    [DebuggerDisplay("{PropertyName}->{PracticeName}: {PracticeValue}; {OutlookName}: {OutlookValue}")]
    public class ContactSynchronizationFieldChange {
        private string _practiceFieldName;
        private string _outlookFieldName;
        private string _practiceValue;
        private string _outlookValue;
        private string _propertyName;
        /// <summary>
        /// Defaults to true, so a newly built change is applied unless something clears it.
        /// </summary>
        private bool _applyChange = true;

        public ContactSynchronizationFieldChange(string practiceFieldName, string practiceValue, string outlookFieldName, string outlookValue, string propertyName) {
            _practiceFieldName = practiceFieldName;
            _outlookFieldName = outlookFieldName;
            _practiceValue = practiceValue;
            _outlookValue = outlookValue;
            _propertyName = propertyName;
        }

        public string PracticeName {
            get { return _practiceFieldName; }
            set { _practiceFieldName = value; }
        }

        public string PracticeValue {
            get { return _practiceValue; }
            set { _practiceValue = value; }
        }

        public string OutlookValue {
            get { return _outlookValue; }
            set { _outlookValue = value; }
        }

        public string OutlookName {
            get { return _outlookFieldName; }
            set { _outlookFieldName = value; }
        }

        public bool ApplyChange {
            get { return _applyChange; }
            set { _applyChange = value; }
        }

        public string PropertyName {
            get { return _propertyName; }
            set { _propertyName = value; }
        }

    }
}
