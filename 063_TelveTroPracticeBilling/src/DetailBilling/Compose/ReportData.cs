/*
 * Builds an in-memory DataSet for composing a detail billing document from a CustomReport. On
 * construction it registers field formulas with the report engine: group-by and sort formulas of
 * each report group and the detail group, formulas tagged on controls in visible composable
 * sections, three Billing Decision formulas, and any non-empty PrintWhen formulas of custom layout
 * sections and controls. All of these are registered before Engine_CacheData runs, and the cached
 * DataSet is then merged into this one. Afterwards, callers resolve formula text to result column
 * names through a view of the Field_Formula table sorted by formula_text, and can add summary
 * columns to the Main table.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Reports.Custom;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using DataDynamics.ActiveReports;
using CustomLayout = TelveTro.Practice.Reports.CustomLayout;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
{
    internal class ReportData : DataSet
    {
        /// <summary>
        /// Created on first use and reused afterwards. It is only valid once Field_Formula has been
        /// merged in, which Initialize does during construction.
        /// </summary>
        private DataView _fieldFormulaViewByFormulaText;
        /// <summary>
        /// Maps a group table key column name to the Main table field name. ReportDataView writes
        /// an entry each time a view is built for a group and reads it when copying values and
        /// computing summaries.
        /// </summary>
        private readonly Dictionary<string, string> _fieldDictionary = new Dictionary<string, string>();
        /// <summary>
        /// Section name to PrintWhen formula, holding only sections whose PrintWhen is non-empty.
        /// </summary>
        private readonly Dictionary<string, string> _printWhenSectionDictionary = new Dictionary<string, string>();
        /// <summary>
        /// Control name to PrintWhen formula, holding only controls whose PrintWhen is non-empty.
        /// </summary>
        private readonly Dictionary<string, string> _printWhenControlDictionary = new Dictionary<string, string>(); 
        /// <summary>
        /// Keyed by layout control name. A later control with the same name replaces the earlier
        /// entry.
        /// </summary>
        private readonly Dictionary<string, ReportControlInfo> _reportControlInfo = new Dictionary<string, ReportControlInfo>(); 
 
        public ReportData(CustomReport report)
        {
            if (report == null)
            {
                throw new ArgumentNullException("report");
            }
            Initialize(report);
        }

        public Dictionary<string, string> FieldDictionary
        {
            get { return _fieldDictionary; }
        }

        public DataTable Table
        {
            // The Main table comes from the merged cached data; the Tables indexer yields null if
            // no table has that name.
            get { return Tables["Main"]; }
        }

        public UserReportOptions GetUserReportOptions()
        {
            // Expects at least one Report_Parameter row; an empty table makes this indexer throw.
            DataRow reportRow = ReportParameterTable.Rows[0];
            UserReportOptions userOptions = UserReportOptions.Deserialize((string)reportRow["user_options"], 
                ServiceManager.CurrentDataService, null);
            return userOptions;
        }

        public string GetFieldName(string formula)
        {
            if (string.IsNullOrEmpty(formula))
            {
                return string.Empty;
            }
            // Find searches the view's sort key, so it matches only the exact formula text, and it
            // returns -1 when nothing matches.
            int index = FieldFormulaViewByFormulaText.Find(formula);
            if (index != -1)
            {
                return (string) FieldFormulaViewByFormulaText[index]["field_name"];
            }
            return string.Empty;
        }

        /// <summary>
        /// Adds a computed column that later Compute calls can aggregate. Count columns are
        /// string-typed and all other functions are double-typed. For example, field F1 with Sum
        /// gives the expression Convert(F1,'System.Double'), because Type formats as its full name.
        /// Returns true when the column already exists. Returns false only for the three expression
        /// errors caught here; any other exception propagates.
        /// </summary>
        public bool AddSummarizableFieldForField(string fieldName, string summaryFunction)
        {
            string newColumnName = ReportDocumentHelper.GetSummaryColumnName(fieldName, summaryFunction);

            if (!Table.Columns.Contains(newColumnName))
            {
                Type newType = (summaryFunction == "Count") ? typeof(string) : typeof(double);
                string expression = InvariantCulture.Format("Convert({0},'{1}')", fieldName, newType);
                try
                {
                    Table.Columns.Add(newColumnName, newType, expression);
                }
                catch (FormatException)
                {
                    return false;
                }
                catch (InvalidExpressionException)
                {
                    return false;
                }
                catch (InvalidCastException)
                {
                    return false;
                }
            }

            return true;
        }
        
        public static DataRow GetReportRequest(DataSet reportInformation)
        {
            // Takes only the first row of the ReportRequest table and throws if that table has no
            // rows.
            return reportInformation.Tables["ReportRequest"].Rows[0];
        }

        /// <summary>
        /// For legacy compose description or sort formulas, returns the text between the first two
        /// double quotes. Splitting into at most three parts keeps any later quotes in the third
        /// part; for x"abc"y the parts are x, abc and y, so the result is abc. Every other formula
        /// is returned unchanged.
        /// </summary>
        public static string CleanFormula(string formula)
        {
            if (ComposeDescriptionVariable.IsLegacyComposeDescription(formula) || ComposeDescriptionVariable.IsLegacyComposeSort(formula))
            {
                return formula.Split(new[] {'"'}, 3)[1];
            }
            return formula;
        }
        
        public static string GetControlFormula(ARControl control)
        {
            // Returns an empty string for controls without a tag and for align-decimals helper
            // controls, so callers skip them. Otherwise the tag is cast to string, so a non-string
            // tag throws.
            if (control == null || control.Tag == null || CustomReport.IsAlignDecimalsControl(control.Name))
            {
                return string.Empty;
            }
            return CleanFormula((string) control.Tag);
        }



        private DataTable ReportParameterTable
        {
            get
            {
                return Tables["Report_Parameter"];
            }
        }

        private DataTable FieldFormulaTable
        {
            get
            {
                return Tables["Field_Formula"];
            }
        }

        private DataView FieldFormulaViewByFormulaText
        {
            get
            {
                if (_fieldFormulaViewByFormulaText == null)
                {
                    // An empty filter and CurrentRows keep every current row; sorting on
                    // formula_text is what makes Find in GetFieldName work.
                    _fieldFormulaViewByFormulaText = new DataView(FieldFormulaTable, string.Empty,
                        "formula_text", DataViewRowState.CurrentRows);
                }
                return _fieldFormulaViewByFormulaText;
            }
        }

        private void Initialize(CustomReport report)
        {
            // Unreachable from the constructor, which already throws on null.
            if (report == null)
            {
                return;
            }

            // Each group's GroupBy and SortOn formulas are cleaned before registration, so legacy
            // quoted forms become their inner formula text.
            foreach (ReportGroup group in report.UserOptions.ReportGroups)
            {
                report.Engine_AddFieldFormula(CleanFormula(group.GroupBy));
                report.Engine_AddFieldFormula(CleanFormula(group.SortOn));
            }
            report.Engine_AddFieldFormula(CleanFormula(report.UserOptions.DetailGroup.GroupBy));
            report.Engine_AddFieldFormula(CleanFormula(report.UserOptions.DetailGroup.SortOn));

            foreach (Section section in report.Sections)
            {
                if (section.Visible && section.IsComposableInvoiceSection())
                {
                    foreach (ARControl control in section.Controls)
                    {
                        // Only visible composable sections contribute, and only controls the
                        // helper allows with a non-empty formula.
                        if (!ReportDocumentHelper.CannotComposeControl(control))
                        {
                            string tag = GetControlFormula(control);
                            if (!string.IsNullOrEmpty(tag))
                            {
                                report.Engine_AddFieldFormula(tag);
                            }
                        }
                    }
                }
            }

            // Billing Decision columns are needed for the system added columns.
            report.Engine_AddFieldFormula("[Billing Decision Bill Amount(Billing Decision)]");
            report.Engine_AddFieldFormula("[Billing Decision Adjustment(Billing Decision)]");
            report.Engine_AddFieldFormula("[Billing Decision Units Closed(Billing Decision)]");

            // PrintWhen formulas must be registered before Engine_CacheData below so their results
            // are part of the cached data that GetPrintWhenQueryColumn later resolves.
            foreach (CustomLayout.ReportSection section in report.CustomLayout.Sections)
            {
                UpdatePrintWhenDictionary(report, _printWhenSectionDictionary, section.Name, section.PrintWhen);
                
                foreach (CustomLayout.ReportControl control in section.Controls)
                {
                    UpdatePrintWhenDictionary(report, _printWhenControlDictionary, control.Name, control.PrintWhen);
                    
                    _reportControlInfo[control.Name] = new ReportControlInfo(control);
                }
            }

            // Merge copies the engine's cached tables, including Main, Field_Formula and
            // Report_Parameter, into this DataSet, which is what the table properties above read.
            report.Engine_CacheData();
            Merge(report.CachedDataSet);
        }

        private static void UpdatePrintWhenDictionary(CustomReport report, Dictionary<string, string> dictionary, string name, string printWhen)
        {
            // Empty PrintWhen values are neither stored nor registered; a null value throws here.
            if (printWhen.Length > 0)
            {
                dictionary[name] = printWhen;
                report.Engine_AddFieldFormula(printWhen);
            }
        }

        internal string GetPrintWhenQueryColumn(DocumentControlBase element)
        {
            // DocumentField elements are looked up among control PrintWhen formulas and any other
            // element among section formulas. Returns the result column name, or null when no
            // formula was stored or the formula has no field name; the unresolved case is logged
            // at Info level.
            var dictionary = (element is DocumentField) ? _printWhenControlDictionary : _printWhenSectionDictionary;

            string printWhen;
            if (dictionary.TryGetValue(element.Name, out printWhen))
            {
                string fieldName = GetFieldName(printWhen);
                if(fieldName.Length > 0)
                {
                	return fieldName;
                }
                string error = "Failed to evaluate this PrintWhen formula: " + printWhen;
                TelveTro.Common.Log.Logger.Info(error);
            }
            return null;
        }

        internal string OutputFormatType(string fieldName)
        {
            // Returns null for names with no layout control info.
            ReportControlInfo info = GetReportControlInfo(fieldName);
            if (info != null)
            {
                return info._outputFormatType;
            }
            return null;
        }
         
        internal bool AlignDecimals(string fieldName)
        {
            ReportControlInfo info = GetReportControlInfo(fieldName);
            // Unknown names yield false.
            return info != null && info._alignDecimals;
        }

        private ReportControlInfo GetReportControlInfo(string fieldName)
        {
            ReportControlInfo result;
            if (_reportControlInfo.TryGetValue(fieldName, out result))
            {
                return result;
            }
            return null;
        }

        /// <summary>
        /// Copies the output format type and align-decimals flag of a layout control at
        /// construction, so later lookups do not touch the layout.
        /// </summary>
        private class ReportControlInfo
        {
            internal readonly string _outputFormatType;
            internal readonly bool _alignDecimals;
 
            internal ReportControlInfo(CustomLayout.ReportControl reportControl)
            {
                _outputFormatType = reportControl.OutputFormatType;
                _alignDecimals = reportControl.AlignDecimals;
            }
        }
    }
}
