/*
 * Lets a user select invoice and statement rows on two tab pages and print or preview them as
 * reports. The constructor shares one presenter between both pages and keeps each page only if the
 * user holds its privilege. If neither page survives, construction fails. Link info carries the
 * selected tab and each page's state between visits: OnScreenChanging saves it, and
 * OnScreenVisible resets selections, restores it and reloads the visible tab's grid. A running
 * selected-row count enables the Print and Preview buttons, and BuildReportRequests merges the
 * selected rows of both pages into one report request DataSet.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Reports.ReportOutput;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Shared;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.File
{
    [Screen("Print Invoice and Statements Screen", typeof(PrintInvoiceStatementLinkInfo), "tbd", false, true, true)]
    public class PrintInvoiceStatementScreen : ApplicationScreenBase, IReportOutputSender
    {
        #region private variables

        /// <summary>
        /// Adjusted by deltas in AdjustSelectedRowsCount, never kept below zero, and reset to zero
        /// by RefreshDataReset; whether it is above zero decides if Print and Preview are enabled.
        /// </summary>
        private int _selectedRowsCount;

        #endregion

        #region constructor

        public PrintInvoiceStatementScreen()
        {
            // Creates both tab page controls, so InitializeTabPage always receives a non-null
            // control to either initialize or dispose.
            InitializeComponent();

            if (DesignMode == false)
            {
                // A single presenter instance is handed to both tab pages.
                var printInvoiceStatementPresenter = new PrintInvoiceStatementPresenter();

                // initialize invoices tab page
                invoicesTabPageControl = (InvoicesTabPageControl)InitializeTabPage(_invoicesTabPage,
                    invoicesTabPageControl, Privileges.CSP_File_PrintInv_Invoices, printInvoiceStatementPresenter);

                // initialize statements tab page
                statementsTabPageControl = (StatementsTabPageControl)InitializeTabPage(_statementsTabPage,
                    statementsTabPageControl, Privileges.CSP_File_PrintInv_Statements, printInvoiceStatementPresenter);

                // A field is null when its page was removed for lack of privilege; with both
                // removed the screen has nothing to show.
                if (invoicesTabPageControl == null && statementsTabPageControl == null)
                {
                    throw new InvalidOperationException();
                }
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Pages removed for lack of privilege are skipped, so their part of the link info is left
        /// untouched.
        /// </summary>
        public void GetLinkInfo(PrintInvoiceStatementLinkInfo printInvoiceStatementLinkInfo)
        {
            printInvoiceStatementLinkInfo.SelectedTabIndex = printInvoiceStatementsTabControl.SelectedIndex;

            if (invoicesTabPageControl != null)
            {
                invoicesTabPageControl.GetLinkInfo(printInvoiceStatementLinkInfo.InvoicesTabPageLinkInfo);
            }
            if (statementsTabPageControl != null)
            {
                statementsTabPageControl.GetLinkInfo(printInvoiceStatementLinkInfo.StatementsTabPageLinkInfo);
            }
        }

        public void SetLinkInfo(PrintInvoiceStatementLinkInfo printInvoiceStatementLinkInfo)
        {
            // A stored index of -1 is rewritten to 0 in the link info itself, not only on the tab
            // control.
            if (printInvoiceStatementLinkInfo.SelectedTabIndex == -1)
            {
                printInvoiceStatementLinkInfo.SelectedTabIndex = 0;
            }

            // An index past the remaining tabs falls back to the first tab; for example a saved
            // index of 1 when only one page survived gives TabCount 1, so tab 0 is selected.
            if ((printInvoiceStatementLinkInfo.SelectedTabIndex >= 0) &&
                (printInvoiceStatementLinkInfo.SelectedTabIndex < printInvoiceStatementsTabControl.TabCount))
            {
                printInvoiceStatementsTabControl.SelectedIndex = printInvoiceStatementLinkInfo.SelectedTabIndex;
            }
            else
            {
                printInvoiceStatementsTabControl.SelectedIndex = 0;
            }

            if (invoicesTabPageControl != null)
            {
                invoicesTabPageControl.SetLinkInfo(printInvoiceStatementLinkInfo.InvoicesTabPageLinkInfo);
            }
            if (statementsTabPageControl != null)
            {
                statementsTabPageControl.SetLinkInfo(printInvoiceStatementLinkInfo.StatementsTabPageLinkInfo);
            }
        }

        #region public overrides

        /// <summary>
        /// Order matters: selections and buttons are reset first, then the saved tab and page state
        /// are restored, and only then is the grid of the now-selected tab reloaded.
        /// </summary>
        protected override void OnScreenVisible()
        {
            RefreshDataReset();

            var printInvoiceStatementLinkInfo = LinkInfo as PrintInvoiceStatementLinkInfo;
            if (printInvoiceStatementLinkInfo != null)
            {
                SetLinkInfo(printInvoiceStatementLinkInfo);
            }

            base.OnScreenVisible();

            RefreshSelectedTab();
        }

        /// <summary>
        /// Captures current state before leaving so OnScreenVisible can restore it on return.
        /// </summary>
        protected override void OnScreenChanging(ScreenChangingEventArgs e)
        {
            var printInvoiceStatementLinkInfo = LinkInfo as PrintInvoiceStatementLinkInfo;
            if (printInvoiceStatementLinkInfo != null)
            {
                GetLinkInfo(printInvoiceStatementLinkInfo);
            }

            base.OnScreenChanging(e);
        }

        /// <summary>
        /// Only the grid on the selected tab is reloaded; the other tab reloads when it becomes
        /// selected through SelectedIndexChanged.
        /// </summary>
        public override void RefreshData()
        {
            RefreshDataReset();
            RefreshSelectedTab();
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();

            // The title is read before being overwritten, so the reload below happens only when
            // the screen already had a title and is visible.
            string sTabText = Text;
            Text = Strings.PrintInvoiceStatementScreen_PrintInvoicesStatements;
            _outlookNavPaneHeaderLabel.Text = Strings.PrintInvoiceStatementScreen_PrintInvoicesStatements;
            _invoicesTabPage.Text = Strings.PrintInvoiceStatementScreen_Invoices;
            _statementsTabPage.Text = Strings.PrintInvoiceStatementScreen_Statements;
            _previewSelectedButton.Text = Strings.PrintInvoiceStatementScreen_Preview_Selected;
            _printSelectedButton.Text = Strings.PrintInvoiceStatementScreen_Print_Selected;

            if ((sTabText.Length > 0) && Visible)
            {
                RefreshData();
            }
        }

        #endregion

        #endregion

        #region IReportOutputSender Members

        public DataSet BuildReportRequests()
        {
            // merge invoice & statement report definitions
            DataSet dataSet = ServiceManager.CurrentDataService.Get("Report_Definition", null,
                NameValuePair.Build("report_type_KEY", ReportType.Invoice));
            // Both report types' definitions end up in one DataSet, which then also receives the
            // request schema and the requests themselves.
            dataSet.Merge(ServiceManager.CurrentDataService.Get("Report_Definition", null,
                NameValuePair.Build("report_type_KEY", ReportType.Statement)));

            // add report request schema to data set
            ReportRequestEntity.Instance.FillSchema(dataSet, false);

            // concatenate invoice rows from invoices tab page with statements tab page
            ArrayList rows = GetSelectedRows(invoicesTabPageControl);
            // GetSelectedRows returns an empty list for a missing page, so neither list is null
            // and AddRange is safe.
            ArrayList statementRows = GetSelectedRows(statementsTabPageControl);
            if (statementRows.Count > 0)
            {
                rows.AddRange(statementRows);

                // Called only when statement rows are selected, and before any statement
                // AddReportRequest below.
                statementsTabPageControl.PrepareToAddReportRequests();
            }

            // if both tab pages sorted by same data source fields, resort
            SortedColumnsCollection invoiceSorts = GetSortedColumns(invoicesTabPageControl);
            SortedColumnsCollection statementSorts = GetSortedColumns(statementsTabPageControl);
            // Without a resort, all invoice rows come before all statement rows. With both grids
            // sorted by the same keys, for example [A, B] on each, the merged list is reordered by
            // A then B; only the first two keys reach the comparer.
            if (GotMultipleMatchingSortedGridColumns(invoiceSorts, statementSorts))
            {
                rows.Sort(new StatementInvoiceRowComparer(
                    invoiceSorts[0].Key,     // data source pk column 1
                    invoiceSorts[1].Key));    // data source pk column 2
            }

            // create report requests
            foreach (UltraGridRow row in rows)
            {
                // Routing is by band key with an ordinal comparison: the "Invoice" band goes to
                // the invoices page and every other band to the statements page.
                if (string.Equals(row.Band.Key, "Invoice", StringComparison.Ordinal))
                {
                    // invoice band
                    if (invoicesTabPageControl != null)
                    {
                        invoicesTabPageControl.AddReportRequest(dataSet, row);
                    }
                }
                else
                {
                    // statement band
                    if (statementsTabPageControl != null)
                    {
                        statementsTabPageControl.AddReportRequest(dataSet, row);
                    }
                }
            }

            // Holds the merged definitions, the request schema and whatever requests the pages
            // added; with no selected rows it carries no added requests.
            return dataSet;
        }

        public DataSet GetUpdateDataForReportRequest(DataRow reportRequest)
        {
            // this sender can return null, because it never updates part or full report requests after issuing them
            return null;
        }

        public void HandleUpdateDataWithErrors(DataSet updateDataWithErrors, IWin32Window owner)
        {
            // this sender can ignore this call, because it never updates part or full report requests after issuing them
        }

        /// <summary>
        /// The updateDataWithErrors argument is not read here.
        /// </summary>
        public void DoPostPrintProcessing(DataSet updateDataWithErrors)
        {
            if (invoicesTabPageControl != null)
            {
                // don't mark statements as printed, because they are recreated each time
                invoicesTabPageControl.MarkSelectedAsPrinted();
            }
        }

        #endregion

        #region internal methods

        /// <summary>
        /// adjustCount is a signed delta; for example a count of 1 adjusted by -2 gives -1, which
        /// is clamped to 0 and disables both buttons.
        /// </summary>
        internal void AdjustSelectedRowsCount(int adjustCount)
        {
            _selectedRowsCount += adjustCount;

            if (_selectedRowsCount < 0)
            {
                _selectedRowsCount = 0;
            }

            bool hasSelectedRows = (_selectedRowsCount > 0);

            _printSelectedButton.Enabled = hasSelectedRows;
            _previewSelectedButton.Enabled = hasSelectedRows;

            if (invoicesTabPageControl != null)
            {
                // The invoices page re-evaluates its edit menu items after each change in the
                // count.
                invoicesTabPageControl.MultiSelectionManager.EnableOpenEditMenuItems();
            }
        }

        #endregion

        #region private methods

        /// <summary>
        /// True only when both are non-null, hold more than one column, have equal counts and match
        /// key by key in order; [A, B] against [A, B] is true, [A] against [A] is false, and [A, B]
        /// against [B, A] is false.
        /// </summary>
        private static bool GotMultipleMatchingSortedGridColumns(SortedColumnsCollection invoiceSorts,
            SortedColumnsCollection statementSorts)
        {
            if ((invoiceSorts != null) && (statementSorts != null) && (invoiceSorts.Count > 1) &&
                (invoiceSorts.Count == statementSorts.Count))
            {
                for (int sortedColumnIndex = 0; sortedColumnIndex < invoiceSorts.Count; ++sortedColumnIndex)
                {
                    if (invoiceSorts[sortedColumnIndex].Key != statementSorts[sortedColumnIndex].Key)
                    {
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Null when the page or its selection manager is missing, which
        /// GotMultipleMatchingSortedGridColumns treats as no match.
        /// </summary>
        private static SortedColumnsCollection GetSortedColumns(
            PrintInvoiceStatementTabPageControl printInvoiceStatementTabPageControl)
        {
            if (GotMultiSelectionManager(printInvoiceStatementTabPageControl))
            {
                return printInvoiceStatementTabPageControl.MultiSelectionManager.GetSortedColumns();
            }

            return null;
        }

        private static ArrayList GetSelectedRows(
            PrintInvoiceStatementTabPageControl printInvoiceStatementTabPageControl)
        {
            if (GotMultiSelectionManager(printInvoiceStatementTabPageControl))
            {
                return printInvoiceStatementTabPageControl.MultiSelectionManager.GetSelectedRows();
            }

            return new ArrayList();
        }

        /// <summary>
        /// Does nothing for a removed page or one without a selection manager.
        /// </summary>
        private static void ToggleRowSelections(
            PrintInvoiceStatementTabPageControl printInvoiceStatementTabPageControl)
        {
            if (GotMultiSelectionManager(printInvoiceStatementTabPageControl))
            {
                printInvoiceStatementTabPageControl.MultiSelectionManager.ToggleRowSelections(false);
            }
        }

        /// <summary>
        /// Needs only the page's grid, not its selection manager, so only the page itself is
        /// null-checked.
        /// </summary>
        private static void RefreshData(PrintInvoiceStatementTabPageControl printInvoiceStatementTabPageControl)
        {
            if (printInvoiceStatementTabPageControl != null)
            {
                printInvoiceStatementTabPageControl.PrintSelectionGrid.RefreshData();
            }
        }

        private static void RefreshDataReset(PrintInvoiceStatementTabPageControl printInvoiceStatementTabPageControl)
        {
            if (GotMultiSelectionManager(printInvoiceStatementTabPageControl))
            {
                printInvoiceStatementTabPageControl.MultiSelectionManager.RefreshDataReset();
            }
        }

        /// <summary>
        /// Shared null guard for the static helpers, covering both a removed page and a page whose
        /// selection manager is not set.
        /// </summary>
        private static bool GotMultiSelectionManager(
            PrintInvoiceStatementTabPageControl printInvoiceStatementTabPageControl)
        {
            return ((printInvoiceStatementTabPageControl != null) && (printInvoiceStatementTabPageControl.MultiSelectionManager != null));
        }

        /// <summary>
        /// The screen-level count and buttons are cleared before each page's selection manager is
        /// reset, so the count restarts from zero.
        /// </summary>
        private void RefreshDataReset()
        {
            _selectedRowsCount = 0;
            _printSelectedButton.Enabled = false;
            _previewSelectedButton.Enabled = false;

            RefreshDataReset(invoicesTabPageControl);
            RefreshDataReset(statementsTabPageControl);
        }

        /// <summary>
        /// Relies on each tab page holding its tab page control as its first child, as
        /// InitializeComponent arranges.
        /// </summary>
        private void RefreshSelectedTab()
        {
            RefreshData((PrintInvoiceStatementTabPageControl)printInvoiceStatementsTabControl.SelectedTab.Controls[0]);
        }

        /// <summary>
        /// With the privilege, the control is initialized with this screen and the shared presenter
        /// and returned. Without it, the page is emptied, removed from the tab control and its
        /// control disposed, and null is returned for the caller to store in the field.
        /// </summary>
        private PrintInvoiceStatementTabPageControl
            InitializeTabPage(TabPage tabPage, PrintInvoiceStatementTabPageControl printInvoiceStatementTabPageControl,
                Privilege privilege, PrintInvoiceStatementPresenter printInvoiceStatementPresenter)
        {
            if (ServiceManager.CurrentAuthorization.Privileges.HasRole(privilege))
            {
                // user has privilege to print invoices/statements
                printInvoiceStatementTabPageControl.Initialize(this, printInvoiceStatementPresenter);
                return printInvoiceStatementTabPageControl;
            }
            
            // user doesn't have privilege to print invoices/statements (remove tab page)
            tabPage.Controls.Clear();
            printInvoiceStatementsTabControl.Controls.Remove(tabPage);
            printInvoiceStatementTabPageControl.Dispose();
            return null;
        }

        #endregion

        #region private event methods

        /// <summary>
        /// The Enabled check means nothing happens while no rows are selected.
        /// </summary>
        private void printUltraButton_Click(object sender, EventArgs e)
        {
            if (_printSelectedButton.Enabled)
            {
                // This screen is passed as the IReportOutputSender; selections on both pages are
                // cleared only when this call returns true.
                if (ReportOutputManager.ShowOptionsAndOutputReports(this, ReportType.Invoice))
                {
                    // clear selections (current selections will be cleared only if the last report output, if any, succeeds)
                    ToggleRowSelections(invoicesTabPageControl);
                    ToggleRowSelections(statementsTabPageControl);
                }
            }
        }

        /// <summary>
        /// Preview builds the requests directly and keeps the current selections; nothing here
        /// marks invoices as printed.
        /// </summary>
        private void previewUltraButton_Click(object sender, EventArgs e)
        {
            if (_previewSelectedButton.Enabled)
            {
                DataSet dataSet = BuildReportRequests();
                ReportRequestBuilder.DisplayReportPreviewer(this, dataSet);
            }
        }

        #region Generated by VS designer

        /// <summary>
        /// Switching tabs reloads the newly selected page's grid.
        /// </summary>
        private void printInvoiceStatementsTabControl_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshSelectedTab();
        }

        #endregion

        #endregion

        #region Designer stuff

        private Panel _topPanel;
        private OutlookNavPaneHeaderLabel _outlookNavPaneHeaderLabel;
        private TabControl printInvoiceStatementsTabControl;
        private TabPage _invoicesTabPage;
        /// <summary>
        /// Set to null by the constructor when the invoices privilege is missing, which is why each
        /// use checks for null.
        /// </summary>
        private InvoicesTabPageControl invoicesTabPageControl;
        private TabPage _statementsTabPage;
        private StatementsTabPageControl statementsTabPageControl;
        private FlowLayoutPanel _buttonLayoutPanel;
        private Button _previewSelectedButton;
        private Button _printSelectedButton;

        /// <summary>
        /// The tab control is added first, so docking lays it out last and it fills the space
        /// between the top panel and the bottom button panel; the right-to-left flow puts Print at
        /// the far right with Preview beside it.
        /// </summary>
        private void InitializeComponent()
        {
            this._topPanel = new System.Windows.Forms.Panel();
            this._outlookNavPaneHeaderLabel = new TelveTro.Common.Controls.OutlookNavPaneHeaderLabel();
            this.printInvoiceStatementsTabControl = new System.Windows.Forms.TabControl();
            this._invoicesTabPage = new System.Windows.Forms.TabPage();
            this.invoicesTabPageControl = new TelveTro.Practice.Presentation.File.InvoicesTabPageControl();
            this._statementsTabPage = new System.Windows.Forms.TabPage();
            this.statementsTabPageControl = new TelveTro.Practice.Presentation.File.StatementsTabPageControl();
            this._buttonLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._previewSelectedButton = new System.Windows.Forms.Button();
            this._printSelectedButton = new System.Windows.Forms.Button();
            this._topPanel.SuspendLayout();
            this.printInvoiceStatementsTabControl.SuspendLayout();
            this._invoicesTabPage.SuspendLayout();
            this._statementsTabPage.SuspendLayout();
            this._buttonLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _topPanel
            // 
            this._topPanel.Controls.Add(this._outlookNavPaneHeaderLabel);
            this._topPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._topPanel.Location = new System.Drawing.Point(0, 0);
            this._topPanel.Name = "_topPanel";
            this._topPanel.Size = new System.Drawing.Size(752, 24);
            this._topPanel.TabIndex = 1;
            // 
            // _outlookNavPaneHeaderLabel
            // 
            this._outlookNavPaneHeaderLabel.Dock = System.Windows.Forms.DockStyle.Top;
            this._outlookNavPaneHeaderLabel.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this._outlookNavPaneHeaderLabel.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255))))
            );
            this._outlookNavPaneHeaderLabel.Location = new System.Drawing.Point(0, 0);
            this._outlookNavPaneHeaderLabel.Name = "_outlookNavPaneHeaderLabel";
            this._outlookNavPaneHeaderLabel.Size = new System.Drawing.Size(752, 26);
            this._outlookNavPaneHeaderLabel.TabIndex = 3;
            this._outlookNavPaneHeaderLabel.TabStop = false;
            // 
            // printInvoiceStatementsTabControl
            // 
            this.printInvoiceStatementsTabControl.Controls.Add(this._invoicesTabPage);
            this.printInvoiceStatementsTabControl.Controls.Add(this._statementsTabPage);
            this.printInvoiceStatementsTabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.printInvoiceStatementsTabControl.Location = new System.Drawing.Point(0, 24);
            this.printInvoiceStatementsTabControl.Name = "printInvoiceStatementsTabControl";
            this.printInvoiceStatementsTabControl.SelectedIndex = 0;
            this.printInvoiceStatementsTabControl.Size = new System.Drawing.Size(752, 350);
            this.printInvoiceStatementsTabControl.TabIndex = 2;
            this.printInvoiceStatementsTabControl.SelectedIndexChanged += new System.EventHandler(this.printInvoiceStatementsTabControl_SelectedIndexChanged
            );
            // 
            // _invoicesTabPage
            // 
            this._invoicesTabPage.Controls.Add(this.invoicesTabPageControl);
            this._invoicesTabPage.Location = new System.Drawing.Point(4, 22);
            this._invoicesTabPage.Name = "_invoicesTabPage";
            this._invoicesTabPage.Size = new System.Drawing.Size(744, 324);
            this._invoicesTabPage.TabIndex = 0;
            // 
            // invoicesTabPageControl
            // 
            this.invoicesTabPageControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.invoicesTabPageControl.Location = new System.Drawing.Point(0, 0);
            this.invoicesTabPageControl.Name = "invoicesTabPageControl";
            this.invoicesTabPageControl.Size = new System.Drawing.Size(744, 324);
            this.invoicesTabPageControl.TabIndex = 0;
            // 
            // _statementsTabPage
            // 
            this._statementsTabPage.Controls.Add(this.statementsTabPageControl);
            this._statementsTabPage.Location = new System.Drawing.Point(4, 22);
            this._statementsTabPage.Name = "_statementsTabPage";
            this._statementsTabPage.Size = new System.Drawing.Size(744, 324);
            this._statementsTabPage.TabIndex = 1;
            // 
            // statementsTabPageControl
            // 
            this.statementsTabPageControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.statementsTabPageControl.Location = new System.Drawing.Point(0, 0);
            this.statementsTabPageControl.Name = "statementsTabPageControl";
            this.statementsTabPageControl.Size = new System.Drawing.Size(744, 324);
            this.statementsTabPageControl.TabIndex = 0;
            // 
            // _buttonLayoutPanel
            // 
            this._buttonLayoutPanel.Controls.Add(this._printSelectedButton);
            this._buttonLayoutPanel.Controls.Add(this._previewSelectedButton);
            this._buttonLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._buttonLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._buttonLayoutPanel.Location = new System.Drawing.Point(0, 374);
            this._buttonLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this._buttonLayoutPanel.Name = "_buttonLayoutPanel";
            this._buttonLayoutPanel.Padding = new System.Windows.Forms.Padding(4);
            this._buttonLayoutPanel.Size = new System.Drawing.Size(752, 40);
            this._buttonLayoutPanel.TabIndex = 3;
            // 
            // _previewSelectedButton
            // 
            this._previewSelectedButton.AutoSize = true;
            this._previewSelectedButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._previewSelectedButton.Enabled = false;
            this._previewSelectedButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._previewSelectedButton.Location = new System.Drawing.Point(582, 8);
            this._previewSelectedButton.Margin = new System.Windows.Forms.Padding(4);
            this._previewSelectedButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._previewSelectedButton.Name = "_previewSelectedButton";
            this._previewSelectedButton.Size = new System.Drawing.Size(75, 23);
            this._previewSelectedButton.TabIndex = 0;
            this._previewSelectedButton.Click += new System.EventHandler(this.previewUltraButton_Click);
            // 
            // _printSelectedButton
            // 
            this._printSelectedButton.AutoSize = true;
            this._printSelectedButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._printSelectedButton.Enabled = false;
            this._printSelectedButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._printSelectedButton.Location = new System.Drawing.Point(665, 8);
            this._printSelectedButton.Margin = new System.Windows.Forms.Padding(4);
            this._printSelectedButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._printSelectedButton.Name = "_printSelectedButton";
            this._printSelectedButton.Size = new System.Drawing.Size(75, 23);
            this._printSelectedButton.TabIndex = 1;
            this._printSelectedButton.Click += new System.EventHandler(this.printUltraButton_Click);
            // 
            // PrintInvoiceStatementScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.printInvoiceStatementsTabControl);
            this.Controls.Add(this._topPanel);
            this.Controls.Add(this._buttonLayoutPanel);
            this.Name = "PrintInvoiceStatementScreen";
            this.Size = new System.Drawing.Size(752, 414);
            this._topPanel.ResumeLayout(false);
            this.printInvoiceStatementsTabControl.ResumeLayout(false);
            this._invoicesTabPage.ResumeLayout(false);
            this._statementsTabPage.ResumeLayout(false);
            this._buttonLayoutPanel.ResumeLayout(false);
            this._buttonLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
