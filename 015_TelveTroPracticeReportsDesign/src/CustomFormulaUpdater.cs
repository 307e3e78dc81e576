/*
 * Upgrades one stored custom formula or chart row to the current layout version by running a fixed
 * chain of version steps against the row's text. UpdatedFormulas binds the row and culture into
 * fields, then calls UpdateFormulas once per step. Each step does nothing unless the row's Version
 * column equals its old version. On a match it rewrites the text and sets Version to the new one,
 * so the following step fires. Chart text is deserialized, changed by formula rewrites or a layout
 * callback, and serialized back, while formula text is rewritten directly.
 */
using TelveTro.Common;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;

using DataDynamics.ActiveReports;
using DataDynamics.ActiveReports.Chart;

using JetBrains.Annotations;

using System;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;

namespace TelveTro.Practice.Reports.Design {
    internal class CustomFormulaUpdater {
        /// <summary>
        /// This is the target of the last step; rows already at this version skip all work, and
        /// AddRow stamps new rows with it.
        /// </summary>
        internal const string CorrectVersion = "2014.1.0.10";

        #region context
        private readonly PracticeReportMinimalEngine _formulaEngine;
        private readonly bool _isChart;

        /// <summary>
        /// These fields are overwritten by every UpdatedFormulas call, so one instance serves row
        /// after row.
        /// </summary>
        private DataRow _customRow;
        private CultureInfo _languageInfo;
        private readonly bool _isLeadReportDeveloperDebugMachine =
            PracticeReportFormulaEngine.IsLeadReportDeveloperDebugMachine();

        #endregion context

        internal CustomFormulaUpdater(IDataService dataService, bool isChart) {
            _formulaEngine = new PracticeReportMinimalEngine(dataService);
            _isChart = isChart;
        }

        internal bool UpdatedFormulas(DataRow customRow, CultureInfo languageInfo) {
            _customRow = customRow;
            _languageInfo = languageInfo;

            // Returning false tells the caller there is nothing to save.
            if (Version == CorrectVersion) {
                return false;
            }

            // The steps must stay in ascending order. A row at "2012.1.0.1", for example, is
            // skipped by the first step, matched by the second and moved to "2012.1.9.1", which
            // the third step then matches, and so on up to CorrectVersion in this one call.
            UpdateFormulas("1", "2011.1.0.1",
                ReportFormulaUpdater.LayoutUpdate_2011_1_0_10, null);
            UpdateFormulas("2011.1.0.1", "2012.1.0.1",
                ReportFormulaUpdater.LayoutUpdate_2012_1_0_3, null);
            UpdateFormulas("2012.1.0.1", "2012.1.9.1",
                ReportFormulaUpdater.LayoutUpdate_2012_1_9_2, null);
            UpdateFormulas("2012.1.9.1", "2012.2.0.1",
                ReportFormulaUpdater.LayoutUpdate_2012_2_0_5, null);
            UpdateFormulas("2012.2.0.1", "2012.2.0.2",
                ReportFormulaUpdater.LayoutUpdate_2012_2_0_6, null);
            UpdateFormulas("2012.2.0.2", "2013.1.0.3",
                ReportFormulaUpdater.LayoutUpdate_2012_1_9_2, null);
            UpdateFormulas("2013.1.0.3", "2013.1.0.4",
                ReportFormulaUpdater.LayoutUpdate_2013_1_0_11, null);
            UpdateFormulas("2013.1.0.4", "2013.1.0.5",
                ReportFormulaUpdater.LayoutUpdate_2013_1_0_13, null);
            // This step passes only a chart layout callback; for a formula row it still advances
            // the version without changing the text.
            UpdateFormulas("2013.1.0.5", "2013.1.0.6", null,
                chartControl => CustomChartControl.LayoutUpdate_2013_1_0_15(chartControl, languageInfo));
            UpdateFormulas("2013.1.0.6", "2013.1.0.7",
                ReportFormulaUpdater.LayoutUpdate_2013_1_0_17, null);
            UpdateFormulas("2013.1.0.7", "2014.1.0.8",
                ReportFormulaUpdater.LayoutUpdate_2014_1_0_20, null);
            UpdateFormulas("2014.1.0.8", "2014.1.0.9",
                ReportFormulaUpdater.LayoutUpdate_2014_1_0_22, null);
            UpdateFormulas("2014.1.0.9", CorrectVersion,
                ReportFormulaUpdater.LayoutUpdate_2014_1_0_25, null);

            // True comes back whenever the row was not already current, even if no step matched
            // its version.
            return true;
        }

        private void UpdateFormulas(string oldVersion, string newVersion,
            [CanBeNull]ReadOnlyCollection<IUpdateFormula> updateFormulaList,
            Action<ChartControl> chartLayoutUpdate = null) {
            // Each step must supply at least one kind of change; passing neither throws.
            if (updateFormulaList == null && chartLayoutUpdate == null) {
                throw new ArgumentNullException("chartLayoutUpdate");
            }

            if (Version != oldVersion) {
                return;
            }

            if (_isChart) {
                // A chart row at the first version throws instead of being upgraded, so chart rows
                // must start at "2011.1.0.1" or later.
                if ("1" == oldVersion) {
                    throw new InvalidOperationException();
                }

                ChartControl chartControl = CustomChartControl.Deserialize(Chart, _languageInfo);

                // Each formula inside the chart is rewritten with the same text update used for
                // formula rows.
                if (updateFormulaList != null) {
                    ReportFormulaUpdater.UpdateChartControlFormulas(chartControl, _formulaEngine,
                        formula => PracticeFormulaUtility.UpdateTextWithFormulas(formula, _formulaEngine,
                            updateFormulaList));
                }

                if (chartLayoutUpdate != null) {
                    chartLayoutUpdate(chartControl);
                }

                // The Tag is copied onto the rebuilt graph before serialization, so it is kept in
                // the saved chart text.
                SharpGraph newSharpGraph = chartControl.SharpGraph();
                newSharpGraph.Tag = chartControl.Tag;
                string newChart = CustomChartControl.Serialize(newSharpGraph);

                // A Chart value ending in ".xml" is taken as a file name. On the developer machine
                // a new copy is saved under that name with "_Pie" replaced by " - Pie" and the
                // extension removed.
                if (_isLeadReportDeveloperDebugMachine && StringOrdinal.EndsWith(Chart, ".xml")) {
                    ReportUtility.ShowExclamationMessageBox(null, StringFormatter.Format(
                        "{0} needs to be updated to version {1}." + "\n\n" +
                        "A new version of this file will be saved in the TelveTro.Practice.Reports\\Charts folder." + "\n\n" +
                        "All standard charts should be updated to this version, and then a schema update should be added to update the Custom_Chart.version column for all of the standard charts.",
                        Chart, newVersion));

                    var xmlFileName = Chart.Replace("_Pie", " - Pie");

                    CustomChartControl.SaveXml(newChart, newVersion, xmlFileName.Replace(".xml", string.Empty));
                }

                Chart = newChart;
            } else {
                if (updateFormulaList != null) {
                    Formula = PracticeFormulaUtility.UpdateTextWithFormulas(Formula, _formulaEngine,
                        updateFormulaList);
                }
            }

            // Version is advanced last, so the next step in the chain can match this row.
            Version = newVersion;
        }

        /// <summary>
        /// These accessors read and write the bound row in place; the row's changes are saved only
        /// when the caller acts on a true result.
        /// </summary>
        private string Chart {
            get { return (string)_customRow[(string)CustomChartEntity.Chart]; }
            set { _customRow[(string)CustomChartEntity.Chart] = value; }
        }
        private string Formula {
            get { return (string)_customRow[(string)CustomFormulaEntity.Formula]; }
            set { _customRow[(string)CustomFormulaEntity.Formula] = value; }
        }
        private string Version {
            get { return (string)_customRow[Fields.Version.Name]; }
            set { _customRow[Fields.Version.Name] = value; }
        }
    }
}
