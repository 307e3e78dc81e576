/*
 * Holds one named report option as XML-serialized strings (name, type name, value, formula) and
 * reads the value back as a bool, decimal, int or string according to the stored type name.
 * Writing goes through SetValue, which stores the value as a culture-invariant string, while the
 * ValueAs properties and ValuePerType parse it back on each read. Static helpers turn the
 * option-name constants into localized captions and combo-box choices, and throw
 * NotSupportedException for names they don't handle.
 */
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Xml.Serialization;
using TelveTro.Common;
using TelveTro.PracticeSchema.Resources.Reports;

namespace TelveTro.PracticeSchema.Reports.Variables.Data
{
	public class UserCustomOption
	{
        /// <summary>
        /// Option-name keys held in Name and matched by the switches in GetCaption,
        /// GetComboBoxOptionList and GetComboBoxDisplayValue; the stored string is the constant's
        /// value, not its identifier, so AgingWipAndAR is stored as "Aging".
        /// </summary>
        public const string PeriodHistory = "PeriodHistory";
        public const string AgingWipAndAR = "Aging";
        public const string AROpenItems = "OpenAR";
        public const string ContactInfo = "ContactInfo";
        public const string DisplayARPastDue = "DisplayARPastDue";
        public const string ExcludeDetailGroupZeroSums = "ExcludeDetailGroupZeroSums";
        public const string ExcludeZeroEndingBalances = "ExcludeZeroEndingBalances";
        public const string FullPageOfTheSameLabel = "FullPageOfTheSameLabel";
        public const string IncludeAccountsReceivableDetail = "IncludeAccountsReceivableDetail";
        public const string IncludeBenefitsDetail = "IncludeBenefitsDetail";
        public const string IncludeCalendarEntryDetail = "IncludeCalendarEntryDetail";
        public const string IncludeInvoiceDetail = "IncludeInvoiceDetail";
        public const string IncludeNonBillable = "IncludeNonBillable";
        public const string IncludeOpenItemsDetail = "IncludeOpenItemsDetail";
        public const string IncludeReceiptsDetail = "IncludeReceiptsDetail";
        public const string IncludeScheduleItemDetail = "IncludeScheduleItemDetail";
        public const string IncludeStaffLessThanFilterHours = "IncludeStaffLessThanFilterHours";
        public const string IncludeStaffLessThanTargetHours = "IncludeStaffLessThanTargetHours";
        public const string IncludeTaskDetail = "IncludeTaskDetail";
        public const string InvoiceAddDraftImage = "InvoiceAddDraftImage";
        public const string InvoiceKeyNextAvailable = "InvoiceKeyNextAvailable";
        public const string InvoiceUnsavedOriginalNumber = "InvoiceUnsavedOriginalNumber";
        public const string IsCashBasis = "IsCashBasis";
        public const string LedgerEntryDebitCredit = "LedgerEntryDebitCredit";
        public const string DetailLine1BalanceForward = "DetailLine1BalanceForward";
        public const string DetailLine1 = "DetailLine1";
        public const string DetailLine2 = "DetailLine2";
        public const string FilterByEngagementOfficeKey = "FilterByEngagementOfficeKey";
        public const string PrintCharts = "PrintCharts";
        public const string PrintCoverSheet = "PrintCoverSheet";
        public const string ShowPageHeaderDate = "ShowPageHeaderDate";

        private string _optionName;
        private string _optionType;
        private string _optionValue;

        /// <summary>
        /// The two stored values of the LedgerEntryDebitCredit option; they are the keys of the
        /// dictionary GetComboBoxOptionList returns for that option.
        /// </summary>
        internal const string LedgerEntryCreditItemsValue = "CreditItems";
        public const string LedgerEntryDebitItemsValue = "DebitItems";

        /// <summary>
        /// Each property is written as an XML attribute of the option element, and Name is the key
        /// the options collection indexes by.
        /// </summary>
        [XmlAttribute]
        public string Name         { get { return _optionName; } set { _optionName = value; } }
        [XmlAttribute]
        public string TypeName     { get { return _optionType; } set { _optionType = value; } }
        [XmlAttribute]
        public string Value        { get { return _optionValue; } set { _optionValue = value; } }
        /// <summary>
        /// With DefaultValue(""), XmlSerializer leaves out an empty formula attribute, and the
        /// empty-string initializer on the backing field makes a missing attribute read back as
        /// empty rather than null.
        /// </summary>
        [XmlAttribute, DefaultValue("")]
        public string Formula      { get { return _optionFormula; } set { _optionFormula = value; } }

        private string _optionFormula = string.Empty;

		[XmlIgnore]
        public bool TypeIsBoolean
        {
	        // An exact match against the type's full name, e.g. "System.Boolean", so a type name
	        // carrying assembly details does not count as boolean here.
	        get { return TypeName == typeof (bool).FullName; }
        }

		[XmlIgnore]
        public bool TypeIsDecimal
        {
	        get { return TypeName == typeof (decimal).FullName; }
        }

		private bool TypeIsInt32
        {
	        get { return TypeName == typeof (int).FullName; }
        }

		private bool TypeIsString
        {
	        get { return TypeName == typeof (string).FullName; }
        }

		[XmlIgnore]
        public bool ValueAsBoolean
        {
	        get { return InvariantCulture.ToBoolean(Value); }
        }

		[XmlIgnore]
        public decimal? ValueAsDecimal
        {
	        // A null Value gives a null decimal rather than being converted; the boolean and int
	        // readers pass Value straight to the converter with no such check.
	        get { return Value == null
	                     ? null
	                     : new decimal?(InvariantCulture.ToDecimal(Value)); }
        }

		[XmlIgnore]
        public int ValueAsInt32
        {
	        get { return InvariantCulture.ToInt32(Value); }
        }

		/// <summary>
		/// Checks run in order: bool, decimal, int, string. The decimal branch boxes a nullable, so
		/// a null value gives null. Any other type name, including a null TypeName, throws
		/// InvalidOperationException.
		/// </summary>
		internal object ValuePerType
        {
        	get
        	{
				if (TypeIsBoolean) return ValueAsBoolean;
				if (TypeIsDecimal) return ValueAsDecimal;
				if (TypeIsInt32  ) return ValueAsInt32;
				if (TypeIsString ) return Value;

				throw new InvalidOperationException();
			}
		}

		/// <summary>
		/// The type name must be non-null and resolvable by Type.GetType, or ArgumentNullException
		/// is thrown before anything changes.
		/// </summary>
		public void SetValue([CanBeNull] object optionValue, [CanBeNull] string typeName)
		{
			if (typeName == null || Type.GetType(typeName) == null)
			    throw new ArgumentNullException(nameof(typeName));

			TypeName = typeName;
			SetValue(optionValue);

		    // Reading ValuePerType makes a resolvable but unsupported type, e.g.
		    // "System.DateTime", throw InvalidOperationException; by then TypeName and Value have
		    // already been assigned.
		    var _ = ValuePerType;
		}

		/// <summary>
		/// Changes only the value and keeps the current TypeName; null is stored as null, and
		/// anything else is converted to an invariant-culture string so it parses back the same way
		/// whatever the current culture.
		/// </summary>
		public void SetValue([CanBeNull] object optionValue)
		{
			Value = optionValue == null
			            ? null
			            : InvariantCulture.ToString(optionValue);
		}

        /// <summary>
        /// Throws when either the supplied default or this option's own value is null or empty;
        /// otherwise it returns without comparing the two.
        /// </summary>
        public void ValidateComboBoxDefaultValue(string customReportOptionDefaultValue)
        {
            if (string.IsNullOrEmpty(customReportOptionDefaultValue) || string.IsNullOrEmpty(Value))
                throw new NotSupportedException();
        }

        /// <summary>
        /// Maps stored values to localized display text for a combo box; only
        /// LedgerEntryDebitCredit is handled, giving "DebitItems" and "CreditItems" as keys.
        /// </summary>
        public static Dictionary<string, string> GetComboBoxOptionList(string optionName, CultureInfo languageInfo)
        {
	        switch (optionName)
	        {
                case LedgerEntryDebitCredit:
                    return new Dictionary<string, string>
                    {
                        { LedgerEntryDebitItemsValue, VariableStrings.OptionSelection_DebitItems(languageInfo) },
                        { LedgerEntryCreditItemsValue, VariableStrings.OptionSelection_CreditItems(languageInfo) },
                    };
                default:
		            throw new NotSupportedException();
	        }
        }

        internal static string GetComboBoxDisplayValue(string optionName, string optionValue, CultureInfo languageInfo)
        {
            switch (optionName)
            {
                // The stored value is returned unchanged as its own display text.
                case IncludeStaffLessThanFilterHours:
                    return optionValue;
                case LedgerEntryDebitCredit:
                    // Looks the stored value up in the option list, so "CreditItems" becomes the
                    // localized credit caption; a value that is not a key makes the dictionary
                    // indexer throw KeyNotFoundException.
                    return GetComboBoxOptionList(optionName, languageInfo)[optionValue];
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Returns the localized caption for an option name. Several cases pass a bracketed
        /// placeholder such as "&lt;Contact&gt;" to a format template. Options with no caption
        /// return an empty string, and a name not listed throws NotSupportedException.
        /// </summary>
        public static string GetCaption(string optionName, CultureInfo languageInfo)
		{
			switch (optionName)
			{
				case PeriodHistory:
					return VariableStrings.OptionCaption_PeriodHistory(languageInfo);
				case AgingWipAndAR:
					return VariableStrings.OptionCaption_AgingWipAndAR(languageInfo);
				case AROpenItems:
					return VariableStrings.OptionCaption_AROpenItems(languageInfo);
				case ContactInfo:
					return VariableStrings.OptionCaption_Format_ContactInformation(languageInfo).Format("<Contact>");
				case DisplayARPastDue:
					return VariableStrings.OptionCaption_DisplayARPastDue(languageInfo);
				case ExcludeDetailGroupZeroSums:
					return VariableStrings.OptionCaption_ExcludeDetailGroupZeroSums(languageInfo);
				case ExcludeZeroEndingBalances:
					return VariableStrings.OptionCaption_Format_ExcludeZeroEndingBalances(languageInfo).Format("<Clients>");
				case FullPageOfTheSameLabel:
					return VariableStrings.OptionCaption_FullPageOfTheSameLabel(languageInfo);
				case IncludeAccountsReceivableDetail:
					return VariableStrings.OptionCaption_IncludeAccountsReceivableDetail(languageInfo);
				case IncludeBenefitsDetail:
					return VariableStrings.OptionCaption_Format_IncludeDetail(languageInfo).Format("<Benefits>");
				case IncludeCalendarEntryDetail:
					return VariableStrings.OptionCaption_IncludeCalendarEntryDetail(languageInfo);
				case IncludeInvoiceDetail:
					return VariableStrings.OptionCaption_IncludeInvoiceDetail(languageInfo);
				case IncludeNonBillable:
					return VariableStrings.OptionCaption_IncludeNonBillable(languageInfo);
				case IncludeOpenItemsDetail:
					return VariableStrings.OptionCaption_IncludeOpenItemsDetail(languageInfo);
				case IncludeReceiptsDetail:
					return VariableStrings.OptionCaption_IncludeReceiptsDetail(languageInfo);
				case IncludeScheduleItemDetail:
					return VariableStrings.OptionCaption_Format_IncludeDetail(languageInfo).Format("<ScheduleItem>");
				case IncludeStaffLessThanFilterHours:
					return VariableStrings.OptionCaption_Format_IncludeStaffLessThanFilterHours(languageInfo).Format("<Staffs>");
				case IncludeStaffLessThanTargetHours:
					return VariableStrings.OptionCaption_Format_IncludeStaffLessThanTargetHours(languageInfo).Format("<Staffs>");
				case IncludeTaskDetail:
					return VariableStrings.OptionCaption_Format_IncludeDetail(languageInfo).Format("<ProjectTask>");
				case InvoiceAddDraftImage:
					// The invoice options have no caption, so they get an empty string rather than
					// an exception.
					return string.Empty;
				case InvoiceKeyNextAvailable:
					return string.Empty;
				case InvoiceUnsavedOriginalNumber:
					return string.Empty;
				case IsCashBasis:
					return VariableStrings.OptionCaption_IsCashBasis(languageInfo);
                case LedgerEntryDebitCredit:
                    return VariableStrings.OptionCaption_LedgerEntryDebitCredit(languageInfo);
                // The detail-line, office-filter and header-date options likewise return an empty
                // caption.
                case DetailLine1BalanceForward:
                    return string.Empty;
                case DetailLine1:
                    return string.Empty;
                case DetailLine2:
                    return string.Empty;
                case FilterByEngagementOfficeKey:
                    return string.Empty;
                case PrintCharts:
                    return VariableStrings.OptionCaption_PrintCharts(languageInfo);
                case PrintCoverSheet:
                    return VariableStrings.OptionCaption_PrintCoverSheet(languageInfo);
                case ShowPageHeaderDate:
                    return string.Empty;
                default:
					throw new NotSupportedException();
			}
		}
	}
}
