/*
 * Hosts the layout editing for one report definition row inside a tab page. When the row has
 * sub-report rows and a selection handler is supplied, the page shows a bottom-aligned TabControl:
 * the main report is the first tab and each sub report has its own nested DesignerTabPage.
 * Otherwise the page shows a single CustomFormatDesigner. UpdateReport, PrepareToSave,
 * UndoReportChanges and CurrentDesigner recurse through this tree of tabs. Save first lets
 * UpdateReport copy the designer layouts into the presenter's rows, then imports those rows into a
 * separate data set, sends it to the presenter and merges it back. Sub-report tabs dropped during
 * a reload are kept so their deleted rows can still be saved or restored.
 */
using System;
using System.Data;
using System.Drawing.Design;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Collections.Generic;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win;
using Control = System.Windows.Forms.Control;
using DataSet = System.Data.DataSet;
using DataTable = System.Data.DataTable;
using DataView = System.Data.DataView;

namespace TelveTro.Practice.Reports.Design
{
    internal class DesignerTabPage : TabPage, ITranslator
    {
        #region Constructor / Destructor

        /// <summary>
        /// Only the guid is kept, and the row is fetched from the presenter again on each use. A
        /// null handler means no nested tabs are built even when sub reports exist. This is how the
        /// main tab inside a TabControl gets a plain designer instead of repeating its parent's sub
        /// reports.
        /// </summary>
        internal DesignerTabPage(DataRow reportDefinition, ReportGUIPresenter reportPresenter,
            LayoutDesigner layoutDesigner, EventHandler selectedDesignerChangedEventHandler)
        {
            InitializeComponent();

            _reportGuid = (Guid) reportDefinition["report_definition_guid"];
            _reportPresenter = reportPresenter;
            _layoutDesigner = layoutDesigner;
            _deletedSubReports = new List<DesignerTabPage>();

            var parentReportDefinition = GetReportDefinitionRow();
            var subReportRows = GetSubReportRows(parentReportDefinition);
            bool createSubReportControls = selectedDesignerChangedEventHandler != null;
            if (createSubReportControls)
            {
                SelectedDesignerChanged += selectedDesignerChangedEventHandler;
            }

            if (createSubReportControls && subReportRows.Length > 0)
            {
                LoadReportWithSubReports(subReportRows);
            }
            else
            {
                LoadSingleReport();
            }
        }

        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // DesignerTabPage
            // 
            ResumeLayout(false);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion

        #region Members

        /// <summary>
        /// The main report's designer. It is the same object as _designer in single mode, or the
        /// first tab's designer in tab mode, where _designer is null.
        /// </summary>
        private CustomFormatDesigner _mainDesigner;
        private CustomFormatDesigner _designer;
        /// <summary>
        /// Non-null exactly while sub-report tabs are shown; ContainsSubReports tests this.
        /// </summary>
        private TabControl _tabControl;
        private readonly Guid _reportGuid;
        private readonly ReportGUIPresenter _reportPresenter;
        private readonly LayoutDesigner _layoutDesigner;
        /// <summary>
        /// Sub-report tabs removed by a reload, held until a successful save clears them.
        /// PrepareToSave still imports their deleted rows, and UndoReportChanges can restore them.
        /// </summary>
        private readonly List<DesignerTabPage> _deletedSubReports;

        #endregion

        #region EventHandlers

        /// <summary>
        /// Nested pages and the tab control both feed SelectedIndexChanged. The selection change
        /// therefore bubbles up each level and reaches the outer handler with the outermost page as
        /// sender.
        /// </summary>
        internal event EventHandler SelectedDesignerChanged;

        #endregion

        #region Class methods

        private bool ContainsSubReports { get { return _tabControl != null; } }

        private void AddDesignerTabPage(DataRow reportDefinition, EventHandler selectedDesignerChangedEventHandler)
        {
            _tabControl.TabPages.Add(new DesignerTabPage(reportDefinition, _reportPresenter,
                _layoutDesigner, selectedDesignerChangedEventHandler));
        }

        private void LoadSingleReport()
        {
            _designer = new CustomFormatDesigner(_layoutDesigner)
            {
                Dock = DockStyle.Fill
            };
            Controls.Add(_designer);
            _mainDesigner = _designer;

            LoadLayoutIntoDesigner(true, true);
        }

        private void LoadLayoutIntoDesigner(bool resetDirty, bool setText = false)
        {
            var reportDefinition = setText ? GetReportDefinitionRowAndSetText() : GetReportDefinitionRow();
            _designer.LoadLayout(reportDefinition, _reportPresenter, resetDirty);
        }

        private void LoadReportWithSubReports(DataRow[] subReportRows)
        {
            using (new TemporaryWaitCursor())
            {
                _tabControl = new TabControl();

                //Set up the text and the layout for the first tab.
                AddDesignerTabPage(GetReportDefinitionRowAndSetText(), null);
                // The inner page set its own text to the report description while loading and is
                // renamed here. This outer page keeps the description set by the call above.
                DesignerTabPage mainTab = (DesignerTabPage) _tabControl.TabPages[0];
                mainTab.Text = DesignStrings.DesignerTabPage_Main;
                _mainDesigner = mainTab._designer;

                //Add the sub report tabs.
                foreach (DataRow subReport in subReportRows)
                {
                    // Sub-report tabs receive a handler, so they can nest their own sub reports,
                    // and their selection changes are re-raised by this page.
                    AddDesignerTabPage(subReport, SelectedIndexChanged);
                }

                _tabControl.Alignment = TabAlignment.Bottom;
                _tabControl.Dock = DockStyle.Fill;
                _tabControl.SelectedIndexChanged += SelectedIndexChanged;
                Controls.Add(_tabControl);
            }
        }

        private void ReloadReportWithSubReports(DataRow[] subReportRows, bool resetDirty)
        {
            // With no sub reports left, every tab except index 0 (the main tab) is unsubscribed
            // and remembered as deleted. The tab control is then dropped and a fresh single
            // designer replaces it.
            if (subReportRows == null || subReportRows.Length == 0)
            {
                for (int i = _tabControl.TabPages.Count - 1; i > 0; i--)
                {
                    var tab = (DesignerTabPage) _tabControl.TabPages[i];
                    tab.SelectedDesignerChanged -= SelectedIndexChanged;
                    _deletedSubReports.Add(tab);
                }
                Controls.Remove(_tabControl);
                _tabControl = null;
                LoadSingleReport();
            }
            else
            {
                using (new TemporaryWaitCursor())
                {
                    //Reload the layout of the first tab.
                    DesignerTabPage mainTab = (DesignerTabPage) _tabControl.TabPages[0];
                    mainTab.Text = DesignStrings.DesignerTabPage_Main;
                    mainTab.LoadLayoutIntoDesigner(resetDirty);

                    // addedReports[i] is set when row i already has a tab, so the second loop
                    // creates tabs only for new rows. For tabs [Main, A, B] and rows [B, C], B is
                    // reloaded and marks index 0, A is removed as deleted, and C at index 1 gets a
                    // new tab. The loop runs backwards so RemoveAt does not shift tabs not yet
                    // visited.
                    var addedReports = new bool[subReportRows.Length];

                    //Delete sub report tabs that were removed.
                    for (int index = _tabControl.TabPages.Count - 1; index > 0; index--)
                    {
                        bool found = false;
                        var savedSubTab = (DesignerTabPage) _tabControl.TabPages[index];
                        for (int subIndex = 0; subIndex < subReportRows.Length; subIndex++)
                        {
                            if (((Guid) subReportRows[subIndex]["report_definition_guid"]).Equals(savedSubTab._reportGuid))
                            {
                                found = true;
                                addedReports[subIndex] = true;
                                break;
                            }
                        }
                        if (found)
                        {
                            savedSubTab.ReloadReport(resetDirty);
                        }
                        else
                        {
                            savedSubTab.SelectedDesignerChanged -= SelectedIndexChanged;
                            _deletedSubReports.Add(savedSubTab);
                            _tabControl.TabPages.RemoveAt(index);
                        }
                    }

                    //Add any sub report tabs that were added.
                    for (int index = 0; index < addedReports.Length; index++)
                    {
                        if (!addedReports[index])
                        {
                            AddDesignerTabPage(subReportRows[index], SelectedIndexChanged);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// In tab mode every child tab, the main one included, imports its own row recursively.
        /// Deleted sub-report rows of this level are added last.
        /// </summary>
        private void PrepareToSave(DataTable reportDefinitionTable)
        {
            if (ContainsSubReports)
            {
                reportDefinitionTable.ExtendedProperties["force_copy_of_entire_table_data_for_save"] = true;
                foreach (DesignerTabPage tab in _tabControl.TabPages)
                {
                    tab.PrepareToSave(reportDefinitionTable);
                }
            }
            else
            {
                reportDefinitionTable.ImportRow(GetReportDefinitionRow());
            }
            AddDeletedSubReports(reportDefinitionTable);
        }

        private void AddDeletedSubReports(DataTable reportDefinitionTable)
        {
            foreach (DesignerTabPage tab in _deletedSubReports)
            {
                if (tab.ContainsSubReports)
                {
                    tab.AddDeletedSubReports(reportDefinitionTable);
                }

                //Only add the report one time.
                var newDeletedReports = reportDefinitionTable.Select(
                    PracticeFormula.FormatSelectEquals("report_definition_guid", tab._reportGuid), string.Empty, DataViewRowState.Deleted);
                if (newDeletedReports.Length == 0)
                {
                    reportDefinitionTable.ImportRow(tab.GetDeletedReportRow());
                }
            }
        }

        /// <summary>
        /// Returns null unless exactly one deleted row in the presenter's table has this page's
        /// guid.
        /// </summary>
        private DataRow GetDeletedReportRow()
        {
            var rows = _reportPresenter.ReportDefinitionTable.Select(
                    PracticeFormula.FormatSelectEquals("report_definition_guid", _reportGuid), string.Empty,
                    DataViewRowState.Deleted);
            return rows.Length != 1 ? null : rows[0];
        }

        private DataRow GetReportDefinitionRow()
        {
            return _reportPresenter.GetReportDefinitionRowByGuid(_reportGuid);
        }

        private DataRow GetReportDefinitionRowAndSetText()
        {
            var row = GetReportDefinitionRow();
            Text = ReportUtility.GetTranslatedDescription(row);
            return row;
        }

        private DataRow[] GetSubReportRows(DataRow reportRow)
        {
            return _reportPresenter.GetSubReportRows(reportRow["report_definition_KEY"]);
        }

        /// <summary>
        /// Whatever the source, the event is re-raised with this page as sender and empty
        /// arguments.
        /// </summary>
        private void SelectedIndexChanged(object sender, EventArgs e)
        {
            if (SelectedDesignerChanged != null)
            {
                SelectedDesignerChanged(this, EventArgs.Empty);
            }
        }

        #endregion

        #region ITranslator Members

        public void PerformTranslation()
        {
            // The fixed main text applies only to a page inside a TabControl that is itself hosted
            // by a TabPage and whose layout is not a sub report. Every other page shows the row's
            // translated description.
            var tabControl = Parent as TabControl;
            if (tabControl != null && tabControl.Parent is TabPage && !MainReportLayout.IsSubReport)
            {
                //Remember that the ITranslator interface call continuously on the object it's attached to,
                //and the order of which Translators are called is random. If it is called multiple time
                //the outcome is undependable. The code below handles this situation correctly.
                Text = DesignStrings.DesignerTabPage_Main;
            }
            else
            {
                GetReportDefinitionRowAndSetText();
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Follows the selected tab down through any nesting to reach the designer being shown.
        /// </summary>
        internal CustomFormatDesigner CurrentDesigner
        {
            get
            {
                if (ContainsSubReports)
                {
                    var tab = (DesignerTabPage) _tabControl.SelectedTab;
                    return tab.CurrentDesigner;
                }
                return _designer;
            }
        }

        internal DataRow MainReportDefinition
        {
            get { return GetReportDefinitionRow(); }
        }

        internal CustomReportLayout MainReportLayout
        {
            get { return _mainDesigner.CustomLayout; }
        }

        #endregion

        #region Public methods

        internal bool MainReportGuidEquals(DataRow reportDefinition)
        {
            var currentRow = GetReportDefinitionRow();
            return currentRow != null && currentRow["report_definition_guid"].Equals(reportDefinition["report_definition_guid"]);
        }

        /// <summary>
        /// No discards the edits and restores deleted sub-report rows. Cancel reloads from the
        /// rows, which UpdateReport has already filled, without resetting the dirty flag.
        /// </summary>
        internal DialogResult CloseReport()
        {
            DialogResult result = Save(true);
            if (result == DialogResult.No)
            {
                UndoReportChanges(true);
            }
            else if (result == DialogResult.Cancel)
            {
                ReloadReport(false);
            }

            return result;
        }

        /// <summary>
        /// Returns Yes without prompting when UpdateReport finds nothing to save, and prompts only
        /// when closing. A failed update turns the result into Cancel.
        /// </summary>
        internal DialogResult Save(bool isClosing)
        {
            var result = DialogResult.Yes;
            if (UpdateReport())
            {
                if (isClosing)
                {
                    string message =
                        StringFormatter.Format(DesignStrings.MessageFormat_ConfirmSaveCustomFormat,
                            CurrentDesigner.CustomLayout.ReportType.GetReportTypeDescription(), Text);

                    result = MessageBox.Show(FindForm(), message, ReportUtility.BrandProductName,
                        MessageBoxButtons.YesNoCancel);
                }
                if (result == DialogResult.Yes)
                {
                    var reportDataSet = _reportPresenter.CreateDataSetForSaving();
                    // Get the Report_Definition table because it contains the modified rows to save.
                    DataTable reportDefinitionTable = reportDataSet.Tables["Report_Definition"];
                    PrepareToSave(reportDefinitionTable);

                    // The main row is the one with no parent key. The select must find at least
                    // one such row, or indexing throws.
                    var mainReportDefinition = reportDefinitionTable.Select(
                        StringFormatter.Format("{0} IS NULL",
                        "parent__report_definition_KEY"))[0];

                    var licenseGuid = mainReportDefinition.IsNull("license__report_definition_guid")
                        ? Guid.Empty
                        : (Guid)mainReportDefinition["license__report_definition_guid"];

                    // Update the entire ReportDefinition table.
                    if (_reportPresenter.UpdateReportDefinitions(reportDataSet, mainReportDefinition, licenseGuid))
                    {
                        // On success the live rows are reset and deleted rows are accepted. The
                        // saved table is then merged into the presenter's data set, so the saved
                        // values come back through the merge.
                        UndoReportChanges(false);
                        _deletedSubReports.Clear();
                        _reportPresenter.ReportDataSet.Merge(reportDefinitionTable);
                    }
                    else
                    {
                        string errorMessages = ReportGUIPresenter.GetErrorMessage(reportDataSet,
                            ReportStrings.Error_AttemptingCustomFormatSave);
                        ReportUtility.ShowErrorMessageBox(FindForm(),
                            DesignStrings.Error_FailedToSaveCustomFormat + Environment.NewLine + errorMessages);

                        result = DialogResult.Cancel;
                    }

                    // When not closing, the page reloads after success or failure, picking up
                    // added or removed sub reports and clearing the dirty flag.
                    if (!isClosing)
                    {
                        ReloadReport(true);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Tabs already shown are matched against the current sub-report rows. A single designer
        /// whose row has gained sub reports is replaced by a tab control. Otherwise only the layout
        /// reloads. The tab text is refreshed in every case.
        /// </summary>
        internal void ReloadReport(bool resetDirty)
        {
            var reportDefinition = GetReportDefinitionRowAndSetText();
            var subReportRows = GetSubReportRows(reportDefinition);

            if (ContainsSubReports)
            {
                ReloadReportWithSubReports(subReportRows, resetDirty);
            }
            else if (subReportRows.Length > 0)
            {
                Controls.Remove(_designer);
                _designer = null;
                LoadReportWithSubReports(subReportRows);
            }
            else
            {
                LoadLayoutIntoDesigner(resetDirty);
            }
        }

        /// <summary>
        /// Rejects pending changes on every live row through the tab tree. When true, deleted
        /// sub-report rows are brought back. When false, their deletion is accepted so they leave
        /// the table. The deleted-tab list itself is left as is.
        /// </summary>
        internal void UndoReportChanges(bool restoreDeletedSubReports)
        {
            if (ContainsSubReports)
            {
                foreach (DesignerTabPage tab in _tabControl.TabPages)
                {
                    tab.UndoReportChanges(restoreDeletedSubReports);
                }
            }
            else
            {
                GetReportDefinitionRow().RejectChanges();
            }

            foreach (DesignerTabPage tab in _deletedSubReports)
            {
                var row = tab.GetDeletedReportRow();
                if (row != null)
                {
                    if (restoreDeletedSubReports)
                    {
                        row.RejectChanges();
                    }
                    else
                    {
                        row.AcceptChanges();
                    }
                }
            }
        }

        internal bool UpdateReport()
        {
            if (ContainsSubReports)
            {
                var dirty = false;
                foreach (DesignerTabPage tab in _tabControl.TabPages)
                {
                    // The compound |= still calls UpdateReport on every tab after one is dirty, so
                    // every layout is written. A child holding deleted sub reports also counts as
                    // changed.
                    dirty |= tab.UpdateReport() || tab._deletedSubReports.Count > 0;
                }
                return dirty || _deletedSubReports.Count > 0;
            }
            
            var reportDefinition = GetReportDefinitionRow();
            if (_designer.IsDirty)
            {
                _designer.SaveLayout(reportDefinition);

                // Here defaultReport holds the custom column and customReport the default column.
                // The default layout is put into the custom column, loaded into a throwaway
                // designer and saved back. If the custom column then equals its previous value, it
                // is set to the default layout value; otherwise the previous value is restored.
                if (ReportDefinition.IsStandardLayout(CurrentDesigner.CustomLayout.ReportType))
                {
                    var defaultReport = reportDefinition["custom_report_layout"];
                    var customReport = reportDefinition["default_report_layout"];

                    using (var tempDesigner = new CustomFormatDesigner(_layoutDesigner))
                    {
                        reportDefinition["custom_report_layout"] = customReport;
                        tempDesigner.LoadLayout(reportDefinition, _reportPresenter, false);
                        tempDesigner.SaveLayout(reportDefinition);
                        reportDefinition["custom_report_layout"] = (string)defaultReport == (string)reportDefinition["custom_report_layout"]
                            ? customReport : defaultReport;
                    }
                }
            }
            // Added or Modified state covers what SaveLayout wrote as well as earlier edits.
            return reportDefinition.RowState == DataRowState.Added || reportDefinition.RowState == DataRowState.Modified || _deletedSubReports.Count > 0;
        }
        #endregion
    }
}
