/*
 * Describes one option of a custom report layout and turns it into runtime objects. Its control
 * type, name, default value and license code are written as XML attributes. The option maps its
 * control type to a bracketed formula token. It works out whether it is visible from its license
 * code, and builds a UserCustomOption whose default value is typed by the control kind. Hide and
 * the RequiredLicense attribute write the same field that IsLicensed and IsHidden read, so hiding
 * an option and requiring a license share one slot.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using JetBrains.Annotations;
using StringFormatter = TelveTro.Common.StringFormatter;

namespace TelveTro.Practice.Reports.CustomLayout
{
    #region CustomReportOption

    public class CustomReportOption
    {
        #region ReportOption Members

        private CustomReportOptionControlType _controlType;
        private string _optionName;
        /// <summary>
        /// Starts empty so that, with Formula's DefaultValue(""), an unset formula is left out of
        /// the serialized XML.
        /// </summary>
        private string _optionFormula = string.Empty;
        private string _defaultValue;
        private string _disableIfSelected;
        private string _requiredLicense;

        #endregion ReportOption Members

        #region ReportOption Attributes

        [XmlAttribute]
        public CustomReportOptionControlType ControlType
        {
            get { return _controlType; }
            set { _controlType = value; }
        }

        [XmlAttribute]
        public string OptionName
        {
            get { return _optionName; }
            set { _optionName = value; }
        }

        /// <summary>
        /// Computed on each read and never stored, so it is independent of the Formula attribute.
        /// With this pattern, a CheckBox option named ShowTotals reads as "[CheckBox
        /// Option(ShowTotals)]".
        /// </summary>
        [XmlIgnore]
        public string OptionFormula
        {
            get
            {
                string functionName;
                switch (_controlType)
                {
                    case CustomReportOptionControlType.CheckBox:
                        functionName = "CheckBox Option";
                        break;
                    case CustomReportOptionControlType.ComboBox:
                        functionName = "ComboBox Option";
                        break;
                    case CustomReportOptionControlType.CheckComboNumeric:
                        functionName = "CheckComboNumeric Option";
                        break;
                    default:
                        // Only the three listed control types have a formula function, so reading
                        // OptionFormula for any other type throws.
                        throw new InvalidOperationException();
                }

                return StringFormatter.Format("[{0}({1})]", functionName, _optionName);
            }
        }

        [XmlAttribute]
        public string DefaultValue
        {
            get { return _defaultValue; }
            set { _defaultValue = value; }
        }

        /// <summary>
        /// This is only here for the migration from the control-based layout files and won't
        /// ever be visible in the new schema.
        /// </summary>
        [XmlAttribute, DefaultValue("")]
        public string Formula
        {
            get { return _optionFormula; }
            set { _optionFormula = value; }
        }

        /// <remarks>Currently this doesn't work with ComboBoxes.</remarks>
        [XmlAttribute]
        [CanBeNull]
        public string DisableIfSelected
        {
            get { return _disableIfSelected; }
            set { _disableIfSelected = value; }
        }

        /// <remarks>
        /// If RequiredLicense is set to HIDE or a value that is not licensed, then its control must be hidden
        /// and have its value set to null in the data service.
        /// </remarks>
        [XmlAttribute]
        [CanBeNull]
        public string RequiredLicense
        {
            get { return _requiredLicense; }
            set { _requiredLicense = value; }
        }

        #endregion ReportOption Attributes

        #region ReportOption Properties

        internal bool IsHidden
        {
            // Reading this can throw, because IsLicensed throws for an unrecognised license code.
            get { return _requiredLicense == "HIDE" || !IsLicensed; }
        }

        /// <summary>
        /// Returns true if licensed
        /// </summary>
        [XmlIgnore]
        public bool IsLicensed
        {
            get
            {
                // A null code counts as "PRCS", which is always licensed. "HIDE" is also licensed
                // here, so hiding is decided by IsHidden and not by licensing.
                switch (_requiredLicense ?? "PRCS")
                {
                    case "HIDE":
                    case "PRCS":
                        return true;
                    case "PRPM":
                        return ServiceManager.CurrentDataService.License.IsProjectManagementEnabled;
                    case "PRCM":
                        return ServiceManager.CurrentDataService.License.IsClientManagementEnabled;
                    case "PRSM":
                        return ServiceManager.CurrentDataService.License.IsStaffManagementEnabled;
                    default:
                        // An unknown code fails loudly instead of quietly hiding or showing the
                        // option.
                        throw new InvalidOperationException(
                            StringFormatter.Format(DoNotTranslate.ErrorFormat_RequiredLicenseInvalid, _requiredLicense));
                }
            }
        }

        #endregion ReportOption Properties

        #region Methods

        internal void Hide(bool hide)
        {
            // Both branches overwrite any license code. Hide(false) sets it to null, so an option
            // that required, say, "PRPM" becomes licensed and visible afterwards.
            if (hide)
            {
                _requiredLicense = "HIDE";
            }
            else
            {
                _requiredLicense = null;
            }
        }

        internal UserCustomOption CreateUserCustomOption()
        {
            // Copies the stored Formula attribute, not the computed OptionFormula token.
            var result = new UserCustomOption
            {
                Name = _optionName,
                Formula = _optionFormula
            };

            // The default value string is paired with a type name: bool for CheckBox, string for
            // ComboBox, decimal for CheckComboNumeric, and null for any other type. AddCheckBox's
            // "false" is therefore read as a bool.
            result.SetValue(_defaultValue, _controlType == CustomReportOptionControlType.CheckBox ? typeof(bool).FullName
                : _controlType == CustomReportOptionControlType.ComboBox ? typeof(string).FullName
                : _controlType == CustomReportOptionControlType.CheckComboNumeric ? typeof(decimal).FullName
                : null);

            return result;
        }

        public string GetTranslatedCaption(GlossaryTerms glossaryTerms, System.Globalization.CultureInfo languageInfo)
        {
            // Looks up the caption for the given culture first, then passes it through the
            // glossary translation.
            return glossaryTerms.Translate(UserCustomOption.GetCaption(_optionName, languageInfo));
        }

        #endregion Methods
    }

    #endregion CustomReportOption
}
