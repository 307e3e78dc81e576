/*
 * Turns report-option variables into display strings. It switches on the variable name and calls a
 * helper that reads one option source through a PracticeReportVariableUtility, which the
 * constructor builds once from the common formula engine. The sources are the detail line, filter,
 * group, detail group, check box and combo box. Each helper returns one field of its source,
 * sometimes joined to a label or shaped as a range, or an empty string when the source is missing
 * or unset. The data column expression is always empty, and recalculation depends only on the
 * public UsedEvaluatedValueInFormulaDataColumnExpression flag.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using TelveTro.PracticeSchema.Resources.Reports;

namespace TelveTro.PracticeSchema.Reports.Variables.DataVariables
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    [CustomVariable("Report Date Option")]
    [CustomVariable("Report Date Header")]
    [CustomVariable("Report Option Value")]
    [CustomVariable("Detail Line Label")]
    [CustomVariable("Detail Line Option")]
    [CustomVariable("Detail Line Header")]
    [CustomVariable("Detail Line Based On Option")]
    [CustomVariable("Detail Line Based On Header")]
    [CustomVariable("Filter Option Selection")]
    [CustomVariable("Filter Option Method")]
    [CustomVariable("Filter Option Range")]
    [CustomVariable("Group By Selection")]
    [CustomVariable("Group By Text")]
    [CustomVariable("Group By Sort On")]
    [CustomVariable("Group By Direction")]
    [CustomVariable("Group By Page Breaks")]
    [CustomVariable("Detail By Selection")]
    [CustomVariable("Detail By Text")]
    [CustomVariable("Detail By Sort On")]
    [CustomVariable("Detail By Direction")]
    [CustomVariable("CheckBox Option")]
    [CustomVariable("ComboBox Option")]
    [CustomVariable("CheckComboNumeric Option")]
    [VariableTypeDefinition]
    [VariableTypeDefinition(false, typeof(StringParameter))]
    [VariableTypeDefinition(false, typeof(StringInQuotes), typeof(StringInQuotes))]
    public class ReportOptionStringVariable : StringVariable, IStringVariableWithBlankDataColumnExpressionAndConstantValue
    {
        /// <summary>
        /// Every evaluation helper shares this utility; it supplies the report options, the report
        /// date and the date formatters they read.
        /// </summary>
        private readonly PracticeReportVariableUtility _utility;

        public ReportOptionStringVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula) : base(variableDefinition, parameters, containingFormula)
        {
            _utility = new PracticeReportVariableUtility(CommonFormulaEngine);
        }

        /// <summary>
        /// ShouldRecalculate returns this value unchanged, so a true value makes the variable
        /// recalculate for every reason.
        /// </summary>
        public bool UsedEvaluatedValueInFormulaDataColumnExpression { get; set; }

        /// <summary>
        /// The value comes from report options and not from row data, so no column expression is
        /// built.
        /// </summary>
        protected override string BuildDataColumnExpression()
        {
            return string.Empty;
        }

        public override object EvaluateVariable()
        {
            // Two parameters match the obsolete form with two StringInQuotes parameters, so it is
            // rejected before any evaluation.
            if (Parameters.Length == 2)
                throw GetNotSupportedException(VariableStrings.ErrorFormat_Variable_ParameterObsoleteStringInQuotes, this);

            // Only the Report Date and Detail By names run without a parameter, because every
            // other branch reads Parameters[0]. For example, "Group By Text" with no parameters
            // throws here rather than failing on an index later.
            if (Parameters.Length == 0 && !VariableNameStartsWith("Report Date") && !VariableNameStartsWith("Detail By"))
                throw new ParameterNotSupportedException(this);

            // Several names share one helper, and that helper switches on VariableName again to
            // pick the field it returns.
            switch (VariableName)
            {
                case "Report Date Option":
                    return _utility.ReportOptions.ReportDateOption.GetEnumDescription(FormulaEngine);
                case "Report Date Header":
                    return _utility.GetFormattedDate_RegionalLongDate(_utility.ReportDate);
                case "Report Option Value":
                    return _utility.GetOptionValueString(Parameters[0].StringRepresentation);
                case "Detail Line Label":
                    return GetDetailLineInfo();
                case "Detail Line Option":
                    return GetDetailLineInfo();
                case "Detail Line Header":
                    return GetDetailLineInfo();
                case "Detail Line Based On Option":
                    return GetDetailLineInfo();
                case "Detail Line Based On Header":
                    return GetDetailLineInfo();
                case "Filter Option Selection":
                    return GetFilterByInfo();
                case "Filter Option Method":
                    return GetFilterByInfo();
                case "Filter Option Range":
                    return GetFilterByInfo();
                case "Group By Selection":
                    return GetGroupByInfo();
                case "Group By Text":
                    return GetGroupByInfo();
                case "Group By Sort On":
                    return GetGroupByInfo();
                case "Group By Direction":
                    return GetGroupByInfo();
                case "Group By Page Breaks":
                    return GetGroupByInfo();
                case "Detail By Selection":
                    return GetDetailByInfo();
                case "Detail By Text":
                    return GetDetailByInfo();
                case "Detail By Sort On":
                    return GetDetailByInfo();
                case "Detail By Direction":
                    return GetDetailByInfo();
                case "CheckBox Option":
                    return GetCheckBoxOption();
                case "ComboBox Option":
                    return GetComboBoxOption();
                case "CheckComboNumeric Option":
                    return GetComboBoxOption();
                // This is reached only for a name that has no case above.
                default:
                    throw new VariableNotSupportedException(this);
            }
        }

        /// <summary>
        /// The reason is ignored, so the decision rests on the flag alone.
        /// </summary>
        public override bool ShouldRecalculate(RecalculationReasonBase reason)
        {
            return UsedEvaluatedValueInFormulaDataColumnExpression;
        }

        private string GetDetailLineInfo()
        {
            // Every Detail Line name yields an empty string when no detail line option exists at
            // index 0 or its DateRange is zero.
            var detailLineOption = _utility.DetailLineOption(this, 0);
            if (detailLineOption != null && detailLineOption.DateRange != 0)
                switch (VariableName)
                {
                    case "Detail Line Label":
                        // A parameter of "1" selects the first detail-line label, and any other
                        // value, such as "2", selects the second.
                        return Parameters[0].StringRepresentation != "1" ? VariableStrings.OptionLabel_DetailLine2(LanguageInfo) : VariableStrings.OptionLabel_DetailLine(LanguageInfo);
                    case "Detail Line Option":
                        return detailLineOption.DateRange.GetEnumDescription(FormulaEngine);
                    case "Detail Line Header":
                        // The dates that DetailLineDate returns for true and for false are each
                        // formatted and then joined as "first  -  second".
                        return FormatRange(_utility.GetFormattedDate_RegionalYearLongMonthNameDay(_utility.DetailLineDate(detailLineOption, true)), _utility.GetFormattedDate_RegionalYearLongMonthNameDay(_utility.DetailLineDate(detailLineOption, false)));
                    case "Detail Line Based On Option":
                        return detailLineOption.DateRangeBasedOn.GetTranslatedEnumDescription(FormulaEngine);
                    case "Detail Line Based On Header":
                        return FormatOption(VariableStrings.OptionLabel_DateBasedOn, detailLineOption.DateRangeBasedOn.GetTranslatedEnumDescription(FormulaEngine));
                }

            return string.Empty;
        }

        private string GetFilterByInfo()
        {
            // The first parameter picks the filter option, and a null result gives an empty string
            // for all three names.
            var filterReportOption = _utility.FilterReportOption(Parameters[0]);
            if (filterReportOption != null)
                switch (VariableName)
                {
                    case "Filter Option Selection":
                        return FormatOption(VariableStrings.OptionLabel_FilterBy, filterReportOption.Selection);
                    case "Filter Option Method":
                        return filterReportOption.Method;
                    case "Filter Option Range":
                        // When RangeTo is empty, only RangeFrom is shown. For example, From "A"
                        // with To "" gives "A", while To "M" gives "A  -  M".
                        return filterReportOption.RangeTo.Length > 0 ? FormatRange(filterReportOption.RangeFrom, filterReportOption.RangeTo) : filterReportOption.RangeFrom;
                }

            return string.Empty;
        }

        private string GetGroupByInfo()
        {
            var item = _utility.ReportGroup(Parameters[0]);
            // An empty GroupByText makes all five Group By names return an empty string.
            if (item.GroupByText.Length > 0)
                switch (VariableName)
                {
                    case "Group By Selection":
                        return FormatOption(VariableStrings.OptionLabel_GroupBy, item.GroupByText);
                    case "Group By Text":
                        return item.GroupByText;
                    case "Group By Sort On":
                        return item.SortOnText;
                    case "Group By Direction":
                        return item.SortDirection.GetEnumDescription(FormulaEngine);
                    case "Group By Page Breaks":
                        // This returns the page-breaks label only when PageBreaks is set, and an
                        // empty string otherwise.
                        return item.PageBreaks ? VariableStrings.OptionLabel_PageBreaks(LanguageInfo) : string.Empty;
                }

            return string.Empty;
        }

        private string GetDetailByInfo()
        {
            var detailGroup = _utility.ReportOptions.DetailGroup;
            // The four cases cover every Detail By name, so control passes this switch only when
            // the report details by firm.
            if (!_utility.ReportOptions.IsDetailByFirm())
                switch (VariableName)
                {
                    case "Detail By Selection":
                        return FormatOption(VariableStrings.OptionLabel_DetailBy, detailGroup.GroupByText);
                    case "Detail By Text":
                        return detailGroup.GroupByText;
                    case "Detail By Sort On":
                        return detailGroup.SortOnText;
                    case "Detail By Direction":
                        return detailGroup.SortDirection.GetEnumDescription(FormulaEngine);
                }

            // In firm mode, Selection shows the firm label filled with the singular Job glossary
            // term and Text shows the term alone. Sort On and Direction fall through to an empty
            // string.
            var glossaryTerm = GlossaryTerms.GetGlossaryTerm(CustomTerm.Job).Singular;
            if (VariableName == "Detail By Selection")
                return StringFormatter.Format(VariableStrings.OptionLabel_DetailByFirm(LanguageInfo), [glossaryTerm]);

            return VariableName == "Detail By Text" ? glossaryTerm : string.Empty;
        }

        private string GetCheckBoxOption()
        {
            var optionName = Parameters[0].StringRepresentation;
            var isChecked = _utility.ReportOptions.IsCheckBoxSelected(optionName);
            // An unchecked box gives an empty string, and a checked box gives its translated
            // caption.
            return !isChecked ? string.Empty : GetOptionCaption(optionName);
        }

        private string GetComboBoxOption()
        {
            var optionName = Parameters[0].StringRepresentation;
            var optionValueString = _utility.GetOptionValueString(optionName, false);
            // An empty value or the pound-error value gives an empty string. Otherwise the result
            // is the caption, then the colon symbol resource, two spaces and the combo box display
            // value.
            return optionValueString.Length == 0 || optionValueString == PracticeFormulaEngine.PoundError ? string.Empty : GetOptionCaption(optionName) + FormatOption(VariableStrings.DataOutput_SymbolColon, UserCustomOption.GetComboBoxDisplayValue(optionName, optionValueString, LanguageInfo));
        }

        private string GetOptionCaption(string optionName)
        {
            // The option's caption is passed through GlossaryTerms.Translate with null for both
            // extra arguments.
            return GlossaryTerms.Translate(UserCustomOption.GetCaption(optionName, LanguageInfo), null, null);
        }

        private string FormatOption(Func<CultureInfo, string> getOptionLabel, string selection)
        {
            // The label is resolved for the variable's LanguageInfo before it is joined to the
            // selection.
            return FormatOption(getOptionLabel(LanguageInfo), selection);
        }

        private static string FormatOption(string option, string selection)
        {
            // The label and the value are separated by two spaces, so ("Filter By", "Client")
            // gives "Filter By  Client".
            return StringFormatter.Format("{0}  {1}", [option, selection]);
        }

        private static string FormatRange(string rangeFrom, string rangeTo)
        {
            // The endpoints are joined by a spaced dash, so ("A", "M") gives "A  -  M".
            return StringFormatter.Format("{0}  -  {1}", [rangeFrom, rangeTo]);
        }
    }
}
