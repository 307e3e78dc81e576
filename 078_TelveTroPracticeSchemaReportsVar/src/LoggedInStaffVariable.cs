using System;
using TelveTro.Common.Reports.Formulas;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using TelveTro.PracticeSchema.Resources.Reports;

namespace TelveTro.PracticeSchema.Reports.Variables
{
    /// <summary>
    /// This variable gets the staff and appropriate date-time stamp as used when the report 
    /// got printed.
    /// </summary>
    [VariableTypeDefinition]
    [CustomVariable("Staff Date Time Stamp")]
    public class LoggedInStaffVariable : StringVariable, IStringVariableWithBlankDataColumnExpressionAndConstantValue
    {
        /// <summary>
        /// constructor
        /// </summary>
        public LoggedInStaffVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula)
            : base(variableDefinition, parameters, containingFormula)
        {
        }

        /// <summary>
        /// Boolean flag whether the variable evaluates the value of an expression, in which case it needs recalculation
        /// </summary>
        public bool UsedEvaluatedValueInFormulaDataColumnExpression { get; set; }

        /// <summary>
        /// This is always blank and only used to establish a view
        /// </summary>
        protected override string BuildDataColumnExpression()
        {
            // The empty expression means no SQL column is built; the value comes from
            // EvaluateVariable at report time instead.
            return string.Empty;
        }

        public override object EvaluateVariable()
        {
            // Only one name is registered on this class, so any other name is treated as
            // unsupported.
            if (VariableName != "Staff Date Time Stamp")
            {
                throw new VariableNotSupportedException(this);
            }

            // The cast assumes the engine behind CommonFormulaEngine is a FormulaEngine; another
            // engine type would throw InvalidCastException here.
            string resultString = PrintedByStaffDateTime(((FormulaEngine)CommonFormulaEngine).DataService);

            return PracticeReportFormulaEngine.GetTimestampValue(resultString, string.Empty);
        }

        public override bool ShouldRecalculate(RecalculationReasonBase reason)
        {
            // Recalculation depends only on this flag, never on the reason, so the stamp is
            // recomputed only when another expression uses its evaluated value.
            return UsedEvaluatedValueInFormulaDataColumnExpression;
        }

        #region public static methods

        /// <summary>
        /// Looks up the name on the current staff, builds a timestamp string using the current user date and returns a variable
        /// entry string with an expression that can be evaluated to produce the timestamp (for data used in an expression)
        /// </summary>
        public static string PrintedByStaffDateTime(ICommonDataService dataService)
        {
            // Without a data service or authorization there is no staff to name, so an empty
            // string is returned instead of throwing.
            if (dataService != null && dataService.Authorization != null)
            {
                // The time comes from TrainingDateOverride rather than the system clock, so an
                // override also changes the printed stamp.
                DateTime dateTime = TrainingDateOverride.Instance.Now;
                var formatProvider = dataService.GetFormatProvider();

                // The localized format receives the staff id, then the regional short date, then
                // the regional short time, in that order.
                return StringFormatter.Format(VariableStrings.DataFormat_StaffDateTimeStamp(dataService.LanguageProvider.Language),
                                              dataService.Authorization.StaffId,
                                              PracticeFormulaEngine.FormatToStringStatic(dateTime, DataEnumerations.OutputFormatDate.RegionalShortDate, formatProvider),
                                              PracticeFormulaEngine.FormatToStringStatic(dateTime, DataEnumerations.OutputFormatDate.RegionalShortTime, formatProvider));
            }

            return string.Empty;
        }

        #endregion
    }
}
