/*
 * Shows a client's open work-in-progress entries in a read-only, groupable grid whose data is
 * loaded in the background. RefreshData passes the client key and family flag to the async
 * operation and starts the limiter. When the limiter completes, the result table is bound to the
 * grid, and its layout handler applies the column configurations and then attaches grid settings.
 * Link cells open the time and expense entry screen. The header click and the preview menu item
 * open a billing worksheet preview, which AddReportRequest filters. OnInitialized creates the
 * operation and limiter, so RefreshData depends on it having run first.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Model;
using TelveTro.Common.ProgressDialog;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.View;
using TelveTro.Practice.Reports;
using TelveTro.Practice.Reports.CustomLayout;
using TelveTro.Practice.Resources;
using TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

#endregion

namespace TelveTro.Practice.Infolets.FinancialSummary
{
    [Portlet]
    public class WipDetailsPortlet : ClientPortletBase
    {
        public WipDetailsPortlet()
        {
            SettingsKeyBase = "WipDetailsPortlet";

            InitializeComponent();

            // The menu items are created here because the fields are readonly; OnInitialized
            // places them in the context menu.
            _printGridMenuItem = Utilities.CreatePrintGridMenuItem(_grid);
            _showOptionsMenuItem = Utilities.CreateShowHideOptionsMenuItem(this);
            // The preview item runs exactly what a header click runs, so both open the same
            // billing worksheet preview.
            _previewBillingMenuItem = new MenuItem(PortletStrings.WipDetailsPortlet_Preview_Billing_Menu_Item, (a, b) => HeaderClickAction());

            GridEffects.ApplyStandardEffect(_grid);
            GridEffects.ApplyNoSelectionEffect(_grid);
            GridEffects.ApplyReadOnlyEffect(_grid);
            // For each cell, LinkEnabled decides whether it shows as a link, and LinkClicked
            // handles the click.
            GridEffects.ApplyLinkGridEffect(_grid, LinkClicked, LinkEnabled);
            GridEffects.ApplyHashTotalEffect(_grid);

            _gridOptionsControl.Grid = _grid;
            // Setting true and then false leaves the options hidden. Passing through true means
            // the value changes at least once, so OnOptionsVisibleChanged can sync
            // _gridOptionsControl.Visible whatever the base starts with.
            OptionsVisible = true;
            OptionsVisible = false;
        }

        public static String PortletName
        {
            get { return Resources.Strings.WipDetailsPortlet_PortletName; }
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();

            // The portlet itself is the synchronizing target, so the limiter's Completed, Failed
            // and Cancelled handlers can touch controls directly.
            _operation = new WipDetailsPortletAsyncOperation(this);
            _limiter = new AsyncOperationLimiter(_operation, this);
            _limiter.Cancelled += _limiter_Cancelled;
            _limiter.Completed += _limiter_Completed;
            _limiter.Failed += _limiter_Failed;

            // Menu order is print, show/hide options, preview billing and a separator, with the
            // dashboard's own items merged in after them.
            ContextMenu =
                new ContextMenu(new[]
                                {
                                    _printGridMenuItem, _showOptionsMenuItem, _previewBillingMenuItem, new MenuItem("-")
                                });
            ContextMenu.MergeMenu(DashboardContextMenu);
        }

        /// <summary>
        /// Builds the link from the row's key columns rather than the clicked cell, so any link
        /// cell in a row opens the same sheet entry. The Int32 casts throw if a key column holds
        /// DBNull.
        /// </summary>
        private void LinkClicked([NotNull] UltraGridCell cell)
        {
            TimeExpenseEntryLinkInfo linkInfo = new TimeExpenseEntryLinkInfo();
            linkInfo.TimeExpenseControlLinkInfo.StaffKey = (Int32)cell.Row.Cells["staff_KEY"].Value;
            linkInfo.TimeExpenseControlLinkInfo.SheetEntryKey = (Int32)cell.Row.Cells["sheet_entry_KEY"].Value;
            linkInfo.TimeExpenseControlLinkInfo.SheetDate = cell.Row.Cells["sheet_date"].Value;
            linkInfo.TabSelectedIndex = 0;
            // The inner tab is chosen from the activity method. A row whose method is Time opens
            // tab 0, and any other method opens tab 1.
            linkInfo.TimeExpenseControlLinkInfo.TabSelectedIndex = (ActivityMethod) cell.Row.Cells["activity__activity_method_KEY"].Value == ActivityMethod.Time ? 0 : 1;

            ScreenContainerPanel.GetMyScreenContainer(this).DoLink(typeof(TimeAndExpenseEntryScreen), linkInfo);
        }

        /// <summary>
        /// Drill-down is decided per row by the drilldownEnabled column that the result table
        /// supplies. A DBNull value there would make the cast throw.
        /// </summary>
        private bool LinkEnabled([NotNull] UltraGridCell cell)
        {
            return (Boolean)cell.Row.Cells["drilldownEnabled"].Value;
        }

        /// <summary>
        /// Callback for DisplayReportPreviewerForPortlet. It builds billing worksheet options from
        /// the stored layout, with a date range from DateTime.MinValue up to the firm's period end
        /// date, and non-billable entries and contact info included.
        /// </summary>
        private void AddReportRequest(DataRow reportFormat, DataTable reportRequests)
        {
            CustomReportLayout layout = CustomReportLayout.Deserialize(reportFormat);

            ReportSourceData sourceData = new ReportSourceData();
            UserReportOptions sheetReportOptions = ReportRequestBuilder.CreateUserReportOptions(layout, DateTime.MinValue, FirmSettings.Instance.PeriodEndDate);
            sheetReportOptions.SetBillingWorksheetOptions(UserPreferences.Instance.BillingBillingMethod);
            sheetReportOptions.AddCustomOption("IncludeNonBillable", true);
            sheetReportOptions.AddCustomOption("ContactInfo", true);
            // A ClientKey of -1 adds no client filter, so the request covers every client.
            if (ClientKey != -1)
            {
                // For a client family, the second report group is regrouped and sorted by the
                // principal client. The filter then matches on the principal client field, so
                // every family member's entries are included. This requires the layout to define
                // at least two groups.
                if (IncludeClientFamilyData)
                {
                    sheetReportOptions.ReportGroups[1].GroupBy = "Billing Worksheet Client  Principal  Client(Billing Worksheet)";
                    sheetReportOptions.ReportGroups[1].SortOn = StringFormatter.Format("[ID({0})]", "Billing Worksheet Client  Principal  Client(Billing Worksheet)");
                }
                sourceData.AddFilterForKey(StringFormatter.Format("Key({0})", IncludeClientFamilyData ? "Billing Worksheet Client  Principal  Client(Billing Worksheet)" : "Billing Worksheet Client(Billing Worksheet)"), ClientKey);
            }
            ReportRequestBuilder.AddRequestForPortletOrScreen(reportRequests, reportFormat, sourceData, sheetReportOptions, layout);
        }

        public override void RefreshData()
        {
            base.RefreshData();
            // On the client dashboard, a missing client (key zero or below) skips the load, and
            // the grid keeps whatever it showed before. On any other dashboard the key is passed
            // through unchanged.
            if (ClientKey <= 0 && Dashboard is ClientDashboardScreen)
            {
                return;
            }

            _operation.SetValues(ClientKey, IncludeClientFamilyData);
            // The grid stays hidden and the throbber shows until the limiter reports back. Only
            // Completed makes the grid visible again; after a failure or cancellation it stays
            // hidden.
            ThrobberVisible = true;
            _grid.Visible = false;
            _limiter.Start();
        }

        [NotNull]
        private IEnumerable<ColumnConfiguration> ColumnConfigurations
        {
            // Builds a new list on every get. Each entry pairs a column key with two actions: the
            // first sets the header caption from the glossary or resources, and the second sets
            // alignment, editors and hash-total summaries on the band.
            get
            {
                UltraGridBand band = GridEffects.FirstOrDefault(_grid.DisplayLayout.Bands);
                // Before any data has been bound the grid has no band, so no columns are
                // configured and none are translated.
                if (band == null)
                {
                    return Enumerable.Empty<ColumnConfiguration>();
                }

                return new List<ColumnConfiguration>
                       {
                           new ColumnConfiguration("client_id", col =>
                           {
                               col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular;
                           }, col =>
                           {
                               col.CellAppearance.TextHAlign = HAlign.Left;
                               GridEffects.AddColumnHashString(col, band.Summaries);
                           }),
                           new ColumnConfiguration("engagement__description", col =>
                           {
                               col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular;
                           }, col =>
                           {
                               col.CellAppearance.TextHAlign = HAlign.Left;
                               GridEffects.AddColumnHashString(col, band.Summaries);
                           }),
                           new ColumnConfiguration("project__description", col =>
                           {
                               col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular;
                           }, col =>
                           {
                               // The project column is shown only when the license enables project
                               // management.
                               col.Hidden = !ServiceManager.CurrentDataService.License.IsProjectManagementEnabled;
                               col.CellAppearance.TextHAlign = HAlign.Left;
                               GridEffects.AddColumnHashString(col, band.Summaries);
                           }),
                           new ColumnConfiguration("staff__description", col =>
                           {
                               col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular;
                           }, col =>
                           {
                               col.CellAppearance.TextHAlign = HAlign.Left;
                               GridEffects.AddColumnHashStringBlank(col, band.Summaries);
                           }),
                           new ColumnConfiguration("activity__description", col =>
                           {
                               col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).Singular;
                           }, col =>
                           {
                               col.CellAppearance.TextHAlign = HAlign.Left;
                               GridEffects.AddColumnHashString(col, band.Summaries);
                           }),
                           new ColumnConfiguration("entry_date", col =>
                           {
                               col.Header.Caption = PortletStrings.WipDetailsPortlet_Date;
                           }, col =>
                           {
                               col.CellAppearance.TextHAlign = HAlign.Left;
                               // Rows start sorted by entry date, oldest first.
                               col.SortIndicator = SortIndicator.Ascending;
                               GridEffects.AddColumnHashStringBlank(col, band.Summaries);
                           }),
                           new ColumnConfiguration("activity_method__description", col =>
                           {
                               col.Header.Caption = PortletStrings.WipDetailsPortlet_Type;
                           }, col =>
                           {
                               col.CellAppearance.TextHAlign = HAlign.Left;
                               GridEffects.AddColumnHashStringBlank(col, band.Summaries);
                           }),
                           new ColumnConfiguration("posted_open_units", col =>
                           {
                               col.Header.Caption = PortletStrings.WipDetailsPortlet_Hrs_Units;
                           }, col =>
                           {
                               col.CellAppearance.TextHAlign = HAlign.Right;
                               // Hours display and the hours total both take their formatting from
                               // the sheet entry units descriptor.
                               GridEffects.SetColumnCalculatorHours(col, SheetEntryEntity.UnitsColumnDescriptor);
                               GridEffects.AddColumnHashHours(col, SheetEntryEntity.UnitsColumnDescriptor, band.Summaries);
                           }),
                           new ColumnConfiguration("billing_rate_type__description", col =>
                           {
                               col.Header.Caption = PortletStrings.WipDetailsPortlet_Rate;
                           }, col =>
                           {
                               // Rate and unit price cells go through data filters that control
                               // how the raw value is shown. The unit price filter uses the scale
                               // of the sheet entry unit price column.
                               col.EditorComponent = new UltraTextEditor { DataFilter = new TimeEntryRateDataFilter(true) };
                               col.CellAppearance.TextHAlign = HAlign.Left;
                               GridEffects.AddColumnHashStringBlank(col, band.Summaries);
                           }),
                           new ColumnConfiguration("unit_price", col =>
                           {
                               col.Header.Caption = PortletStrings.WipDetailsPortlet_UnitPrice;
                           }, col =>
                           {
                               col.EditorComponent = new UltraTextEditor { DataFilter = new TimeEntryUnitPriceDataFilter(SheetEntryEntity.UnitPriceColumnDescriptor.Scale) };
                               col.CellAppearance.TextHAlign = HAlign.Left;
                               GridEffects.AddColumnHashStringBlank(col, band.Summaries);
                           }),
                           new ColumnConfiguration("posted_open_amount", col =>
                           {
                               col.Header.Caption = PortletStrings.WipDetailsPortlet_Amount;
                           }, col =>
                           {
                               col.CellAppearance.TextHAlign = HAlign.Right;
                               GridEffects.SetColumnCalculatorCurrency(col);
                               GridEffects.AddColumnHashCurrency(col, band.Summaries);
                           })
                       };
            }
        }

        /// <summary>
        /// Runs each time _limiter_Completed assigns a DataSource. Settings under the
        /// "WipDetailsGrid" key are abandoned and detached first, and new settings for the same key
        /// are attached only after the columns are configured.
        /// </summary>
        private void _grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            AbandonScreenSetting("WipDetailsGrid");
            _grid.GridSettings = null;

            GridEffects.ApplyColumnChooserEffect(_grid.DisplayLayout);
            GridEffects.ApplyGroupByEffect(e.Layout);
            // Bands[0] is the same band that ColumnConfigurations finds through FirstOrDefault,
            // and it exists here because data is bound.
            GridEffects.InitializeLayout(e.Layout.Bands[0], ColumnConfigurations);

            _grid.GridSettings = CreateGridSettings("WipDetailsGrid");
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();
            _gridOptionsControl.PerformTranslation();
            // If this runs before data arrives, ColumnConfigurations is empty, so no column
            // captions are changed.
            GridEffects.PerformTranslation(GridEffects.FirstOrDefault(_grid.DisplayLayout.Bands), ColumnConfigurations);
            Utilities.PerformTranslationOnMenuItems(_printGridMenuItem, _showOptionsMenuItem);
            // The preview item is not created through Utilities, so its text is reset here on its
            // own.
            _previewBillingMenuItem.Text = PortletStrings.WipDetailsPortlet_Preview_Billing_Menu_Item;
        }

        private void _limiter_Failed(object sender, ThreadExceptionEventArgs e)
        {
            // A failure is only logged. The throbber is cleared, but the grid stays hidden from
            // RefreshData.
            Logger.Warning(e.Exception);
            ThrobberVisible = false;
        }

        private void _limiter_Completed(object sender, EventArgs e)
        {
            // Grid settings are detached before rebinding so that the layout handler attaches
            // fresh settings once the new columns exist.
            DataBindings.Clear();
            _grid.GridSettings = null;
            _grid.DataSource = _operation.ResultTable;
            ThrobberVisible = false;
            _grid.Visible = true;
        }

        private void _limiter_Cancelled(object sender, EventArgs e)
        {
            ThrobberVisible = false;
        }

        #region Infolet

        public static bool IsAvailable
        {
            get { return true; }
        }

        public override Boolean OptionsAvailable
        {
            get { return true; }
        }

        protected override void OnOptionsVisibleChanged()
        {
            base.OnOptionsVisibleChanged();
            _gridOptionsControl.Visible = OptionsVisible;
        }

        public override void HeaderClickAction()
        {
            base.HeaderClickAction();
            // Passes AddReportRequest as the callback that fills in the billing worksheet request
            // for this portlet's client.
            ReportRequestBuilder.DisplayReportPreviewerForPortlet(this, ReportDefinition.BillingWorksheetGuid, AddReportRequest);
        }

        public static Hashtable ContextPrivileges
        {
            get
            {
                // Maps the "Client" context to the privilege needed to view this portlet. A new
                // table is built on every get.
                Hashtable ctx = new Hashtable {{"Client", Privileges.CSP_View_ClientDash_WIPDetail}};

                return ctx;
            }
        }

        #endregion

        #region Disposable

        protected override void Dispose(bool disposing)
        {
            // Repeat calls are no-ops. _limiter is null if OnInitialized never ran, which is why
            // it is checked before disposal.
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }

                if (_limiter != null)
                {
                    _limiter.Dispose();
                }
            }

            base.Dispose(disposing);
            _disposed = true;
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        ///     Required method for Designer support - do not modify
        ///     the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._grid = new CommonAccessGrid();
            this._gridOptionsControl = new GridOptionsControl();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            this.SuspendLayout();
            // 
            // _grid
            // 
            this._grid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.Location = new System.Drawing.Point(0, 23);
            this._grid.Name = "_grid";
            this._grid.Size = new System.Drawing.Size(329, 327);
            this._grid.TabIndex = 1;
            this._grid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._grid_InitializeLayout);
            // 
            // _gridOptionsControl
            // 
            this._gridOptionsControl.AutoSize = true;
            this._gridOptionsControl.Dock = System.Windows.Forms.DockStyle.Top;
            this._gridOptionsControl.Location = new System.Drawing.Point(0, 0);
            this._gridOptionsControl.Name = "_gridOptionsControl";
            this._gridOptionsControl.Size = new System.Drawing.Size(329, 23);
            this._gridOptionsControl.TabIndex = 2;
            // 
            // WipDetailsPortlet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._grid);
            this.Controls.Add(this._gridOptionsControl);
            this.Name = "WipDetailsPortlet";
            this.Controls.SetChildIndex(this._gridOptionsControl, 0);
            this.Controls.SetChildIndex(this._grid, 0);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private CommonAccessGrid _grid;
        private GridOptionsControl _gridOptionsControl;
        /// <summary>
        /// _operation and _limiter stay null until OnInitialized runs.
        /// </summary>
        private WipDetailsPortletAsyncOperation _operation;
        private AsyncOperationLimiter _limiter;
        private Boolean _disposed;
        private IContainer components;
        private readonly MenuItem _printGridMenuItem;
        private readonly MenuItem _showOptionsMenuItem;
        private readonly MenuItem _previewBillingMenuItem;
    }
}
