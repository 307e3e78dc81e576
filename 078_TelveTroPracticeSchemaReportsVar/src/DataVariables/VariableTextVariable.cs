/*
 * Evaluates the text-with-formulas that belongs to the variable name minus " Evaluated".
 * BuildDataColumnExpression only loads data columns and returns an empty string. EvaluateVariable
 * evaluates that text once, then passes the result through Evaluate with a second utility, so any
 * formulas in the first result are resolved as well. The public static Evaluate runs the same
 * second pass outside a report, on a minimal engine fixed to a custom report date. When the whole
 * text fails with one of the caught exception types, each embedded formula is evaluated on its
 * own, and failing formulas become the pound-error value.
 */
using System;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Reports.Formulas;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Reports.Variables.DataVariables
{
    [CustomVariable("Activity Long Description Evaluated", "Activity")]
    [CustomVariable("Activity Category Long Description Evaluated", "Activity_Category")]
    [CustomVariable("Engagement Long Description Evaluated", "Engagement")]
    [CustomVariable("Engagement Type Long Description Evaluated", "Engagement_Type")]
    [CustomVariable("Project Long Description Evaluated", "Project")]
    [CustomVariable("Project Template Long Description Evaluated", "Project_Template")]
    [CustomVariable("Standard Text Long Description Evaluated", "Standard_Text")]
    [CustomVariable("Billing Worksheet Biller Note Evaluated", "Billing_Worksheet")]
    [CustomVariable("Billing Worksheet Comment Evaluated", "Billing_Worksheet")]
    [CustomVariable("Sheet Entry Biller Note Evaluated", "Sheet_Entry")]
    [CustomVariable("Sheet Entry Comment Evaluated", "Sheet_Entry")]
    [CustomVariable("Ledger Entry Comments Evaluated", "Ledger_Entry")]
    [VariableTypeDefinition(false, typeof(RowVariable))]
    public class VariableTextVariable : StringVariableWithTWF
    {
        public VariableTextVariable(VariableDefinition variableDefinition, ParameterItemBase[] parameters, Formula containingFormula) : base(variableDefinition, parameters, containingFormula)
        {
        }

        protected override string BuildDataColumnExpression()
        {
            // The returned text is discarded; the call is made so the fiscal-year formula's data
            // columns load before the TWF columns.
            GetClientFiscalYearEndMonthFormula(this, true);
            InitializeTextWithFormulas();
            TWFUtility.LoadDataColumns();
            return string.Empty;
        }

        public override object EvaluateVariable()
        {
            InitializeTextWithFormulas();
            // The first pass evaluates the stored text.
            var variableText = InvalidateAndEvaluateTextWithFormula(TWFUtility);
            // The second pass resolves any formulas that the first pass produced, and text without
            // formulas comes back unchanged.
            return Evaluate(variableText, TWFUtility2, PracticeFormulaEngine);
        }

        public static string Evaluate(string variableText, DateTime dateTime, IDataService dataService)
        {
            // A Custom report date option makes dateTime the report date, and the using
            // declaration disposes the utility once evaluation finishes.
            var practiceReportMinimalEngine = new PracticeReportMinimalEngine(dataService);
            practiceReportMinimalEngine.Options.ReportDateOption = ReportDateOption.Custom;
            practiceReportMinimalEngine.Options.ReportDate = dateTime;
            using var twfUtility = new TextWithFormulasUtility(practiceReportMinimalEngine);
            return Evaluate(variableText, twfUtility, practiceReportMinimalEngine);
        }

        internal static string GetClientFiscalYearEndMonthFormula(PracticeVariable practiceVariable, bool loadDataColumns = false)
        {
            var commonFormulaEngine = (PracticeReportFormulaEngine)practiceVariable.CommonFormulaEngine;
            var clientFormulaBasedOnPrimaryTable = commonFormulaEngine.ClientFormulaBasedOnPrimaryTable;
            // Without a client formula based on the primary table, there is nothing to build, and
            // the method returns null.
            if (clientFormulaBasedOnPrimaryTable == null)
                return null;

            var text = StringFormatter.Format("[Client fiscal year end month({0})]", [clientFormulaBasedOnPrimaryTable]);

            if (loadDataColumns)
            {
                using var twf = new TextWithFormulas(text, commonFormulaEngine);
                commonFormulaEngine.LoadDataColumnsForSingleFormula(twf);
            }

            return text;
        }

        private static string Evaluate(string variableText, TextWithFormulasUtility twfUtility, PracticeFormulaEngine formulaEngine, bool returnPoundError = false)
        {
            // Text with no conventional formula is returned unchanged, without resetting the
            // utility.
            if (!CustomFormula.ContainsConventionalFormula(variableText))
                return variableText;

            twfUtility.Reset(variableText);
            try
            {
                return InvalidateAndEvaluateTextWithFormula(twfUtility);
            }
            catch (FormatException)
            {
            }
            catch (ParameterNotSupportedException)
            {
            }
            catch (NotSupportedException)
            {
            }
            catch (InvalidOperationException e)
            {
                // Evaluation is retried with the text that OutputFormatManager rewrote, but only
                // when it reports a retry is possible; otherwise the exception is rethrown.
                if (OutputFormatManager.GetDateFormatPatternCanRetryForTest(e, ref variableText, formulaEngine))
                    return Evaluate(variableText, twfUtility, formulaEngine, returnPoundError);

                throw;
            }

            // In the nested call for a single formula, failure returns the pound-error value
            // rather than splitting the text again.
            if (returnPoundError)
                return formulaEngine.PoundError;

            var sb = new StringBuilder();
            using var twf = new TextWithFormulas(variableText, formulaEngine);
            // Literal pieces are appended as they are, and each formula is evaluated separately.
            // In "Due [bad] on [good]", only the bad formula becomes the pound-error value.
            foreach (var o in twf.TextAndFormulas)
                if (o is not Formula formula)
                    sb.Append(o as string);
                else
                    sb.Append(Evaluate(formula.StringRepresentation, twfUtility, formulaEngine, true));

            return sb.ToString();
        }

        private static string InvalidateAndEvaluateTextWithFormula(TextWithFormulasUtility twfUtility)
        {
            var obj = twfUtility.InvalidateAndEvaluate();
            // A null result becomes an empty string; any other value is converted with the
            // invariant culture.
            return obj != null ? InvariantCulture.ToString(obj) : string.Empty;
        }

        private void InitializeTextWithFormulas()
        {
            // The ten characters of " Evaluated" are removed, so "Sheet Entry Comment Evaluated"
            // becomes "Sheet Entry Comment".
            InitializeTextWithFormulas(VariableName.Substring(0, VariableName.Length - (" Evaluated").Length));
        }
    }
}
