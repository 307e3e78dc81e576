/*
 * Dashboard portlet that shows a read-only grid of staff hours (assigned, work, scheduled and
 * available) for a chosen date range and staff filter. Each date range change or filter apply goes
 * through RefreshData, which shows the throbber and starts the LimitedAsyncOperation with the
 * current range and the last filter arguments. The completed handler binds the resulting DataTable
 * to the grid, and the cancelled and failed handlers only hide the throbber, with failure also
 * logged. The State setter only stores a string, which OnInitialized later feeds to the date range
 * control.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Services;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen;
using TelveTro.Practice.Resources;
using TelveTro.Common.Dates;
using TelveTro.Common.Controls.IUI;
using TelveTro.PracticeSchema;
using System.Collections;
using TelveTro.Common.Controls.Filters;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using ColumnStyle = System.Windows.Forms.ColumnStyle;
using TelveTro.Practice.Infolets;
using TelveTro.Common.Settings;

namespace TelveTro.Practice.Infolets
{
    [Portlet]
    public class StaffSchedulePortlet : PortletBase
    {
        /// <summary>
        /// Runs a StaffScheduleAsyncOperation whose input pairs the date range with the filter
        /// arguments and whose output is the DataTable bound to the grid.
        /// </summary>
        private readonly LimitedAsyncOperation<Tuple<DateTimeRange, ApplyFilterEventArgs>, DataTable> _limiter;
        /// <summary>
        /// Holds the filter arguments from the most recent apply event. It stays null until the
        /// first apply arrives and is reused by every later refresh, including refreshes triggered
        /// by date range changes.
        /// </summary>
        private ApplyFilterEventArgs _filterArgs;
        private bool _disposed;
        /// <summary>
        /// Raw string kept by the State setter until OnInitialized restores the date range options
        /// from it.
        /// </summary>
        private string _state;
        private readonly MenuItem _showOptionsContextMenuItem;
        private readonly MenuItem _printGridMenuItem;
        private IContainer components;
        private CommonAccessGrid _grid;
        private FilterSingleLine _filterOptionsControl;
        private DateRangeOptionsControl _dateRangeOptionsControl;
        private Panel _optionsPanel;
        private TableLayoutPanel tableLayoutPanel1;

        public StaffSchedulePortlet()
        {
            SettingsKeyBase = "StaffSchedulePortlet";
            // This has to run first, because the menu items, the date range subscription and the
            // grid effects below all use controls it creates.
            InitializeComponent();

            _showOptionsContextMenuItem = Utilities.CreateShowHideOptionsMenuItem(this);
            _printGridMenuItem = Utilities.CreatePrintGridMenuItem(_grid);

            UseCustomPortletTitle = true;
            OptionsVisible = true;
            OptionsVisible = false;

            // Any change of the date range reloads the data with the current filter arguments.
            _dateRangeOptionsControl.DateRangeControl.ValueChanged += (sender, args) =>
            {
                RefreshData();
            };

            GridEffects.ApplyStandardEffect(_grid);
            GridEffects.ApplyNoSelectionEffect(_grid);
            GridEffects.ApplyReadOnlyEffect(_grid);
            GridEffects.ApplyColumnChooserEffect(_grid.DisplayLayout);

            // The portlet itself is the ISynchronizeInvoke target handed to the limiter, together
            // with the three result handlers below.
            _limiter = new LimitedAsyncOperation<Tuple<DateTimeRange, ApplyFilterEventArgs>, DataTable>(
                new StaffScheduleAsyncOperation(this), this, _limiter_Completed, _limiter_Cancelled, _limiter_Failed);
        }

        public static string PortletName
        {
            get
            {
                // Fills the localized name format with the plural glossary term for staff.
                return (Strings.StaffSchedulePortlet_PortletName.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Plural));
            }
        }

        /// <summary>
        /// A failure hides the throbber and logs a warning, and the grid keeps its previous data
        /// source.
        /// </summary>
        private void _limiter_Failed(object sender, ThreadExceptionEventArgs e)
        {
            ThrobberVisible = false;
            Logger.Warning(e.Exception);
        }

        private void _limiter_Completed(object sender, EventArgs e)
        {
            ThrobberVisible = false;
            // Output is read from the operation and replaces the grid's data source.
            _grid.DataSource = _limiter.Output;
        }

        private void _limiter_Cancelled(object sender, EventArgs e)
        {
            ThrobberVisible = false;
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();
            // Show/hide options, print grid and a separator come first, and the dashboard menu is
            // merged after them.
            ContextMenu = new ContextMenu(new[] { _showOptionsContextMenuItem, _printGridMenuItem, new MenuItem("-") });
            ContextMenu.MergeMenu(DashboardContextMenu);

            // Loads the "Staff" filter list. Each apply stores its arguments and reloads, so the
            // filter control drives refreshes as well as the date range.
            var la = new LoadFilterArgs
            {
                FilterListName = "Staff",
                ApplyFilterEventHandler =
                    (sender, filterArgs) =>
                    {
                        _filterArgs = filterArgs;
                        RefreshData();
                    },
                FilterSettings = CreateFilterSettings("StaffScheduleFilter")


            };
            _filterOptionsControl.LoadFilter(la);


            //defer the filter control's fire raise event to free up
            //the UI resources so the throbber shows
            BeginInvoke(new Action<bool>(_filterOptionsControl.FireRaiseApplyFilterEvent), false);

            // Restores the date range from the stored state, using the same element name that the
            // State getter writes.
            Utilities.DeserializeDateOptionsControl(_dateRangeOptionsControl, _state, "StaffScheduleSummaryPortletOptions");
        }

        public override void RefreshData()
        {
            base.RefreshData();
            // The throbber stays visible until the completed, cancelled or failed handler hides
            // it.
            ThrobberVisible = true;
            UpdatePaneText();
            // Converts the date range control's value to a DateTimeRange and pairs it with
            // _filterArgs as the operation input.
            _limiter.Start(new Tuple<DateTimeRange, ApplyFilterEventArgs>(_dateRangeOptionsControl.DateRangeControl.Value.ToDateTimeRange(), _filterArgs));
        }

        public override void HeaderClickAction()
        {
            base.HeaderClickAction();
            // The link to the schedules tab of the staff screen happens only when the user holds
            // this role. Otherwise a header click does only the base behaviour.
            if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Actions_ManStaff_SchedTab))
            {
                ScreenContainerPanel.GetMyScreenContainer(this).DoLink(typeof(ManageStaffScreen), new ManageStaffLinkInfo { SelectedTab = ManageStaffScreenTab.Schedules });
            }
        }

        public static bool IsAvailable
        {
            get
            {
                return ServiceManager.CurrentDataService.License.IsStaffManagementEnabled;
            }
        }

        public static Hashtable ContextPrivileges
        {
            get
            {
                // A new table is built on every read. It maps the "Firm" context to the privilege
                // needed to view the portlet there.
                var contextPrivileges = new Hashtable();
                contextPrivileges["Firm"] = Privileges.CSP_View_FirmDash_StaffSchSu;
                return contextPrivileges;
            }
        }

        private IEnumerable<ColumnConfiguration> ColumnConfigurations
        {
            get
            {
                // Takes the grid's first band at the moment the property is read, or null if there
                // is none. The summary lambdas below capture this value.
                var band = _grid.DisplayLayout.Bands.Cast<UltraGridBand>().FirstOrDefault();

                // Each entry pairs a column key with a caption action and a setup action. The
                // setup unhides the column, aligns it and adds summaries to the captured band. The
                // four hour columns also get the hours calculator and right alignment.
                var result = new List<ColumnConfiguration>
                                 {
                                     new ColumnConfiguration(
                                         "StaffDescription",
                                         column => column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular,
                                         column =>
                                             {
                                                 column.Hidden = false;
                                                 column.CellAppearance.TextHAlign = HAlign.Left;
                                                 GridEffects.AddColumnHashString(column, band.Summaries);

                                             }),
                                     new ColumnConfiguration(
                                         "AssignedHours",
                                         column => column.Header.Caption =
                                             GlossaryTerms.Instance.Translate(PortletStrings.StaffSchedulePortlet_Project_Assigned_Hours.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Project).Singular)),
                                         column =>
                                             {
                                                 column.Hidden = false;
                                                 GridEffects.SetColumnCalculatorHours(column, ScheduleItemBudgetRemainingEntryEntity.Hours);
                                                 column.CellAppearance.TextHAlign = HAlign.Right;
                                                 GridEffects.AddColumnHashHours(column, ScheduleItemBudgetRemainingEntryEntity.Hours, band.Summaries);
                                             }),
                                     new ColumnConfiguration(
                                         "WorkHours",
                                         column => column.Header.Caption = PortletStrings.StaffSchedulePortlet_Target_Work_Hours ,
                                         column =>
                                             {
                                                 column.Hidden = false;
                                                 GridEffects.SetColumnCalculatorHours(column, ScheduleItemBudgetRemainingEntryEntity.Hours);
                                                 column.CellAppearance.TextHAlign = HAlign.Right;
                                                 GridEffects.AddColumnHashHours(column, ScheduleItemBudgetRemainingEntryEntity.Hours, band.Summaries);
                                             }),
                                         new ColumnConfiguration(
                                         StaffScheduleData.Constants.ColumnNames.ScheduledHours,
                                         column => column.Header.Caption = PortletStrings.StaffSchedulePortlet_Scheduled,
                                         column =>
                                         {
                                             column.Hidden = false;
                                             GridEffects.SetColumnCalculatorHours(column, ScheduleItemBudgetRemainingEntryEntity.Hours);
                                             column.CellAppearance.TextHAlign = HAlign.Right;
                                             GridEffects.AddColumnHashHours(column, ScheduleItemBudgetRemainingEntryEntity.Hours, band.Summaries);
                                         }),
                                    new ColumnConfiguration(
                                         "AvailableHours",
                                         column => column.Header.Caption = PortletStrings.StaffSchedulePortlet_Available,
                                         column =>
                                         {
                                             column.Hidden = false;
                                             GridEffects.SetColumnCalculatorHours(column, ScheduleItemBudgetRemainingEntryEntity.Hours);
                                             column.CellAppearance.TextHAlign = HAlign.Right;
                                             GridEffects.AddColumnHashHours(column, ScheduleItemBudgetRemainingEntryEntity.Hours, band.Summaries);
                                         })

                                 };



                return result;
            }
        }

        private void _grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // The grid settings are cleared before the columns are configured and recreated under
            // the same "ScheduleGrid" key only after the configuration and sort are set.
            AbandonScreenSetting("ScheduleGrid");
            _grid.GridSettings = null;
            e.Layout.Override.SummaryFooterCaptionVisible = DefaultableBoolean.False;

            var band = e.Layout.Bands[0];
            GridEffects.InitializeLayout(band, ColumnConfigurations);

            // Sorts by staff description ascending, since the second argument false means not
            // descending.
            band.SortedColumns.Add(band.Columns["StaffDescription"], false);
            _grid.GridSettings = CreateGridSettings("ScheduleGrid");
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();
            // Reapplies the column captions to the first band, which also runs the caption actions
            // again after a language change.
            GridEffects.PerformTranslation(_grid.DisplayLayout.Bands.Cast<UltraGridBand>().FirstOrDefault(), ColumnConfigurations);

            Utilities.PerformTranslationOnMenuItems(_printGridMenuItem, _showOptionsContextMenuItem);
            _filterOptionsControl.PerformTranslation();
            _dateRangeOptionsControl.PerformTranslation();
            UpdatePaneText();
        }


        private void UpdatePaneText()
        {
            // Combines the portlet name, filter description, filter arguments and date range. It
            // is called on every refresh and every translation.
            Utilities.UpdatePaneText(Pane, PortletName, _filterOptionsControl.FilterDescription, _filterArgs, _dateRangeOptionsControl.DateRangeControl.Value);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

        }

        protected override void Dispose(bool disposing)
        {
            // Repeated calls do nothing once the flag is set. A call with disposing false releases
            // nothing and leaves the flag unset.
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
                // Disposes the limiter, and with it the subscribed handlers' source, before the
                // base control is disposed.
                _limiter.Dispose();
                base.Dispose(true);
                _disposed = true;
            }
        }

        public override string State
        {
            get
            {
                // Only the date range value is written here, wrapped in the element name that
                // OnInitialized reads back.
                return string.Format(
                    "<StaffScheduleSummaryPortletOptions>{0}</StaffScheduleSummaryPortletOptions>",
                    _dateRangeOptionsControl.DateRangeControl.Value.SerializeToXml()
                    );
            }
            set
            {
                _state = value;
                // Setting the state only stores the string. Applying it waits for OnInitialized.
                StateInitialized = true;
            }
        }

        public override bool OptionsAvailable
        {
            get
            {
                return true;
            }
        }

        protected override void OnOptionsVisibleChanged()
        {
            base.OnOptionsVisibleChanged();
            // Both option controls follow OptionsVisible, so hiding the options also hides the
            // filter line.
            _dateRangeOptionsControl.Visible = OptionsVisible;
            _filterOptionsControl.Visible = OptionsVisible;
        }

        private void InitializeComponent()
        {
            _grid = new CommonAccessGrid();
            _filterOptionsControl = new FilterSingleLine();
            _optionsPanel = new Panel();
            tableLayoutPanel1 = new TableLayoutPanel();
            _dateRangeOptionsControl = new DateRangeOptionsControl();
            ((ISupportInitialize)_grid).BeginInit();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // _grid
            // 
            _grid.DisplayLayout.Override.AllowAddNew = AllowAddNew.FixedAddRowOnTop;
            _grid.Dock = DockStyle.Fill;
            _grid.Location = new Point(3, 88);
            _grid.Name = "_grid";
            _grid.Size = new Size(699, 457);
            _grid.TabIndex = 2;
            _grid.InitializeLayout += _grid_InitializeLayout;
            // 
            // _filterOptionsControl
            // 
            _filterOptionsControl.Dock = DockStyle.Fill;
            _filterOptionsControl.Location = new Point(3, 31);
            _filterOptionsControl.Name = "_filterOptionsControl";
            _filterOptionsControl.Size = new Size(699, 51);
            _filterOptionsControl.TabIndex = 1;
            // 
            // _optionsPanel
            // 
            _optionsPanel.AutoSize = true;
            _optionsPanel.Dock = DockStyle.Top;
            _optionsPanel.Location = new Point(0, 0);
            _optionsPanel.Name = "_optionsPanel";
            _optionsPanel.Size = new Size(705, 0);
            _optionsPanel.TabIndex = 3;
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(_filterOptionsControl, 0, 1);
            tableLayoutPanel1.Controls.Add(_grid, 0, 2);
            tableLayoutPanel1.Controls.Add(_dateRangeOptionsControl, 0, 0);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Margin = new Padding(0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 3;
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle());
            tableLayoutPanel1.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            tableLayoutPanel1.Size = new Size(705, 548);
            tableLayoutPanel1.TabIndex = 4;
            // 
            // _dateRangeOptionsControl
            // 
            _dateRangeOptionsControl.Dock = DockStyle.Fill;
            _dateRangeOptionsControl.Location = new Point(0, 0);
            _dateRangeOptionsControl.Margin = new Padding(0);
            _dateRangeOptionsControl.Name = "_dateRangeOptionsControl";
            _dateRangeOptionsControl.Padding = new Padding(3, 0, 0, 0);
            _dateRangeOptionsControl.Size = new Size(705, 28);
            _dateRangeOptionsControl.TabIndex = 0;
            // 
            // StaffSchedulePortlet
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Controls.Add(_optionsPanel);
            Margin = new Padding(0);
            Name = "StaffSchedulePortlet";
            Size = new Size(705, 548);
            Controls.SetChildIndex(_optionsPanel, 0);
            Controls.SetChildIndex(tableLayoutPanel1, 0);
            ((ISupportInitialize)_grid).EndInit();
            tableLayoutPanel1.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
