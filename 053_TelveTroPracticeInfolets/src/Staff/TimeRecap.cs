/*
 * Shows the current staff member's hours per day for a chosen date range in a read-only grid on
 * the staff dashboard. Four option values (named range, begin date, end date, week end day) live
 * in properties. They are saved as XML through State and restored in OnInitialized from the string
 * the State setter kept. They are pushed into the date range control when the options panel is
 * toggled, and read back from it whenever it changes, which reloads the data. RefreshData resolves
 * the range, loads a table from TimeRecapData and binds it sorted by day; the grid's
 * InitializeLayout then formats the columns described by ColumnConfigurations.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Dashboard;
using TelveTro.Common.DataService;
using TelveTro.Common.Dates;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Portlets;
using TelveTro.Practice.Controls.Grid;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry;
using TelveTro.Practice.Resources;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Infolets.Staff
{
    [Portlet]
    public class TimeRecap : PortletBase
    {
        private Container components;
        private CommonAccessGrid _grid;
        private DateRangeOptionsControl _dateRangeOptionsControl;

        #region Options Properties

        /// <summary>
        /// These four values are the portlet's options: the control's ValueChanged handler,
        /// DeserializeOptions and the defaults in OnInitialized write them;
        /// OnOptionsVisibleChanged, RefreshData and SerializeOptions read them.
        /// </summary>
        private DayOfWeek WeekEndsOn { get; set; }
        private DateTime BeginDate { get; set; }
        private DateTime EndDate { get; set; }
        private NamedDateRange NamedDateRange { get; set; }

        #endregion

        /// <summary>
        /// Raw XML handed to the State setter, kept until OnInitialized parses it; null or empty
        /// means no saved options, so the defaults are used.
        /// </summary>
        private string _state;

        private readonly MenuItem _showOptionsMenuItem;
        private readonly MenuItem _printGridMenuItem;

        public TimeRecap()
        {
            InitializeComponent();

            // Both menu items are built once here and reused in the context menu and in
            // PerformTranslation, which retranslates these same instances.
            _showOptionsMenuItem = Utilities.CreateShowHideOptionsMenuItem(this);
            _printGridMenuItem = Utilities.CreatePrintGridMenuItem(_grid);

            UseCustomPortletTitle = true;
            OptionsVisible = true;
            OptionsVisible = false;

            // Any change in the date range control copies all four values back into the option
            // properties and reloads the grid at once, so the grid always matches what the control
            // shows.
            _dateRangeOptionsControl.DateRangeControl.ValueChanged += (sender, args) =>
                                                     {
                                                         NamedDateRange = _dateRangeOptionsControl.DateRangeControl.NamedDateRange;
                                                         BeginDate = _dateRangeOptionsControl.DateRangeControl.BeginDate;
                                                         EndDate = _dateRangeOptionsControl.DateRangeControl.EndDate;
                                                         WeekEndsOn = _dateRangeOptionsControl.DateRangeControl.WeekEndsOn;
                                                         RefreshData();
                                                     };

            // The grid is set up for display only: standard look, no editing and no row selection.
            GridEffects.ApplyStandardEffect(_grid);
            GridEffects.ApplyReadOnlyEffect(_grid);
            GridEffects.ApplyNoSelectionEffect(_grid);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._grid = new CommonAccessGrid();
            this._dateRangeOptionsControl = new DateRangeOptionsControl();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            this.SuspendLayout();
            // 
            // _grid
            // 
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.Location = new System.Drawing.Point(0, 30);
            this._grid.Name = "_grid";
            this._grid.Size = new System.Drawing.Size(618, 306);
            this._grid.TabIndex = 0;
            this._grid.InitializeLayout += _grid_InitializeLayout;
            // 
            // _dateRangeOptionsControl
            // 
            this._dateRangeOptionsControl.AutoSize = true;
            this._dateRangeOptionsControl.Dock = System.Windows.Forms.DockStyle.Top;
            this._dateRangeOptionsControl.Location = new System.Drawing.Point(0, 0);
            this._dateRangeOptionsControl.Name = "_dateRangeOptionsControl";
            this._dateRangeOptionsControl.Size = new System.Drawing.Size(618, 30);
            this._dateRangeOptionsControl.TabIndex = 0;
            // 
            // TimeRecap
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._grid);
            this.Controls.Add(this._dateRangeOptionsControl);
            this.Name = "TimeRecap";
            this.Size = new System.Drawing.Size(618, 336);
            this.Controls.SetChildIndex(this._dateRangeOptionsControl, 0);
            this.Controls.SetChildIndex(this._grid, 0);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        public static string PortletName
        {
            get { return Strings.TimeRecap_PortletName; }
        }

        protected override void OnInitialized()
        {
            base.OnInitialized();

            // With no saved state only WeekEndsOn and NamedDateRange get defaults (Saturday,
            // previous week); BeginDate and EndDate keep default values, and RefreshData then
            // overwrites them with the range it resolves from NamedDateRange.
            if (!String.IsNullOrEmpty(_state))
            {
                DeserializeOptions(_state);
            }
            else
            {
                WeekEndsOn = DayOfWeek.Saturday;
                NamedDateRange = NamedDateRange.PreviousWeek;
            }

            // The portlet's own entries come first, then a separator, and the dashboard's shared
            // menu is merged in after it.
            ContextMenu = new ContextMenu(new[]
                                          {
                                              _showOptionsMenuItem,
                                              _printGridMenuItem,
                                              new MenuItem("-")
                                          });

            ContextMenu.MergeMenu(DashboardContextMenu);
        }

        public override bool OptionsAvailable
        {
            get { return true; }
        }

        protected override void OnOptionsVisibleChanged()
        {
            base.OnOptionsVisibleChanged();
            // The stored options are written into the control before its visibility changes, so
            // the panel shows the dates most recently resolved by RefreshData rather than whatever
            // the control last held.
            _dateRangeOptionsControl.DateRangeControl.NamedDateRange = NamedDateRange;
            _dateRangeOptionsControl.DateRangeControl.BeginDate = BeginDate;
            _dateRangeOptionsControl.DateRangeControl.EndDate = EndDate;
            _dateRangeOptionsControl.DateRangeControl.WeekEndsOn = WeekEndsOn;
            _dateRangeOptionsControl.Visible = OptionsVisible;
        }

        /// <summary>
        /// Lazy iterator, run again on each enumeration: it reads the grid's first band and the
        /// license flag at that moment, and yields nothing if the grid has no band yet. Each entry
        /// names a column, then gives one action that sets the translated caption and one that sets
        /// alignment, format and footer summaries. The order is day, target billable, billable,
        /// non-billable, administrative, target hours, total.
        /// </summary>
        [NotNull]
        private IEnumerable<ColumnConfiguration> ColumnConfigurations
        {
            get
            {
                // The band is captured by the lambdas below, so summaries are added to the band
                // that existed when the sequence was enumerated.
                var band = GridEffects.FirstOrDefault(_grid.DisplayLayout.Bands);
                if (band == null)
                {
                    yield break;
                }

                yield return new ColumnConfiguration("day",
                    column =>
                    {
                        column.Header.Caption = PortletStrings.TimeRecapPortlet_Day;
                    },
                    column =>
                    {
                        column.CellAppearance.TextHAlign = HAlign.Right;
                        column.Format = "D";
                        GridEffects.AddColumnHashString(column, band.Summaries);
                    });

                // The two target columns appear only with staff management licensed; the same flag
                // is passed to GetTimeRecap in RefreshData, so the grid's columns and the table's
                // columns agree.
                if (ServiceManager.CurrentDataService.License.IsStaffManagementEnabled)
                {
                    yield return new ColumnConfiguration("target_billable_hours",
                        column =>
                        {
                            column.Header.Caption = PortletStrings.TimeRecapPortlet_Trgt_Billable_Hrs;
                        },
                        column =>
                        {
                            column.CellAppearance.TextHAlign = HAlign.Right;
                            GridEffects.SetColumnCalculatorHours(column, SheetEntryEntity.UnitsColumnDescriptor);
                            GridEffects.AddColumnHashHours(column, SheetEntryEntity.UnitsColumnDescriptor, band.Summaries);
                        });
                }

                yield return new ColumnConfiguration(TimeRecapData.ColumnNames.Billable,
                    column =>
                    {
                        column.Header.Caption = PortletStrings.TimeRecapPortlet_Billable;
                    },
                    column =>
                    {
                        column.CellAppearance.TextHAlign = HAlign.Right;
                        GridEffects.SetColumnCalculatorHours(column, SheetEntryEntity.UnitsColumnDescriptor);
                        GridEffects.AddColumnHashHours(column, SheetEntryEntity.UnitsColumnDescriptor, band.Summaries);
                    });
                yield return new ColumnConfiguration(TimeRecapData.ColumnNames.NonBillable,
                    column =>
                    {
                        column.Header.Caption = PortletStrings.TimeRecapPortlet_Nonbillable;
                    },
                    column =>
                    {
                        column.CellAppearance.TextHAlign = HAlign.Right;
                        GridEffects.SetColumnCalculatorHours(column, SheetEntryEntity.UnitsColumnDescriptor);
                        GridEffects.AddColumnHashHours(column, SheetEntryEntity.UnitsColumnDescriptor, band.Summaries);
                    });

                yield return new ColumnConfiguration(TimeRecapData.ColumnNames.Administrative,
                    column =>
                    {
                        column.Header.Caption = PortletStrings.TimeRecapPortlet_Administrative;
                    },
                    column =>
                    {
                        column.CellAppearance.TextHAlign = HAlign.Right;
                        GridEffects.SetColumnCalculatorHours(column, SheetEntryEntity.UnitsColumnDescriptor);
                        GridEffects.AddColumnHashHours(column, SheetEntryEntity.UnitsColumnDescriptor, band.Summaries);
                    });

                if (ServiceManager.CurrentDataService.License.IsStaffManagementEnabled)
                {
                    yield return new ColumnConfiguration("target_hours",
                        column =>
                        {
                            column.Header.Caption = PortletStrings.TimeRecapPortlet_TargetWorkHours;
                        },
                        column =>
                        {
                            column.CellAppearance.TextHAlign = HAlign.Right;
                            GridEffects.SetColumnCalculatorHours(column, SheetEntryEntity.UnitsColumnDescriptor);
                            GridEffects.AddColumnHashHours(column, SheetEntryEntity.UnitsColumnDescriptor, band.Summaries);
                        });
                }

                yield return new ColumnConfiguration(TimeRecapData.ColumnNames.TotalHours,
                    column =>
                    {
                        column.Header.Caption = PortletStrings.TimeRecapPortlet_Total_Hours;
                    },
                    column =>
                    {
                        column.CellAppearance.TextHAlign = HAlign.Right;
                        GridEffects.SetColumnCalculatorHours(column, SheetEntryEntity.UnitsColumnDescriptor);
                        GridEffects.AddColumnHashHours(column, SheetEntryEntity.UnitsColumnDescriptor, band.Summaries);
                    });
            }
        }

        private void _grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Settings are detached while columns are configured and a new settings object is
            // attached afterwards. Its key joins the control name, so for Name "TimeRecap" the key
            // is "Staff.Dashboard.TimeRecap".
            _grid.GridSettings = null;

            // Hides the footer caption, so only the summary values show beneath the columns.
            e.Layout.Override.SummaryFooterCaptionVisible = DefaultableBoolean.False;
            GridEffects.InitializeLayout(GridEffects.FirstOrDefault(e.Layout.Bands), ColumnConfigurations, null);

            _grid.GridSettings = new CommonGridSettings("Staff.Dashboard." + Name);
        }

#region Portlet Security Framework

        public static bool IsAvailable
        {
            get { return true; }
        }

        /// <summary>
        /// Builds a new table on each read that ties the "Staff" context to the privilege needed to
        /// view this portlet.
        /// </summary>
        public static Hashtable ContextPrivileges
        {
            get
            {
                Hashtable result = new Hashtable();
                result["Staff"] = Privileges.CSP_View_StaffDash_TimeRecap;
                return result;
            }
        }

#endregion

        /// <summary>
        /// Called from the control's ValueChanged handler and by the dashboard. The order matters:
        /// the range is resolved first, so the resolved begin and end dates are what gets queried,
        /// saved and later shown in the options control.
        /// </summary>
        public override void RefreshData()
        {
            base.RefreshData();

            UpdatePaneText();

            DateRange dateRange = NamedDateRange.GetDateRange(WeekEndsOn, BeginDate, EndDate, ServiceManager.CurrentDataService);
            // The resolved bounds replace the stored ones, so a named range such as the previous
            // week is saved and displayed as concrete dates.
            BeginDate = dateRange.LowerInclusive;
            EndDate = dateRange.InclusiveUpper;

            DataTable timeRecapTable = TimeRecapData.GetTimeRecap(ServiceManager.CurrentDataService,
                                                                  NamedDateRange,
                                                                  WeekEndsOn,
                                                                  BeginDate,
                                                                  EndDate,
                                                                  ServiceManager.CurrentAuthorization.StaffKey,
                                                                  ServiceManager.CurrentDataService.License.IsStaffManagementEnabled);

            // An empty filter keeps every current row; sorting on "day" ascending lists the days
            // in date order whatever order the table returns them in. Binding raises
            // InitializeLayout, which formats the columns.
            _grid.DataSource = new DataView(timeRecapTable, string.Empty, "day ASC", DataViewRowState.CurrentRows);
            _grid.DataBind();
        }

        public override void HeaderClickAction()
        {
            base.HeaderClickAction();

            var serviceManager = ServiceManager.CurrentDataService;
            var authorization = serviceManager.Authorization;

            // Both the action role and the data role for time entry are needed; without either one
            // a header click does nothing beyond the base behaviour.
            if (authorization.Privileges.HasRole(Privileges.CSP_Actions_TEEntry_EnterTE) && authorization.Privileges.HasRole(Privileges.CSP_Data_TEEntry_EnterTE))
            {
                var timeExpenseEntryLinkInfo = new TimeExpenseEntryLinkInfo();
                timeExpenseEntryLinkInfo.TimeExpenseControlLinkInfo.StaffKey = authorization.StaffKey;

                // If the staff member has no standard sheet yet, SheetDate is left as the link
                // info set it and only the staff key is passed.
                var lastSheetDate = SheetEntry.GetLatestStandardSheetDate(serviceManager, authorization.StaffKey);
                if (lastSheetDate.HasValue)
                {
                    timeExpenseEntryLinkInfo.TimeExpenseControlLinkInfo.SheetDate = lastSheetDate.Value;
                }

                // Opens the first tab of the time and expense entry screen inside the container
                // that holds this portlet.
                timeExpenseEntryLinkInfo.TabSelectedIndex = 0;
                timeExpenseEntryLinkInfo.DoLink(ScreenContainerPanel.GetMyScreenContainer(this));
            }
        }

#region Persistence

        /// <summary>
        /// Reading State serializes the current options every time. Writing it only stores the
        /// string and flags the state as set; the options take effect only when OnInitialized
        /// parses them.
        /// </summary>
        public override string State
        {
            get
            {
                return SerializeOptions();
            }
            set
            {
                _state = value;
                StateInitialized = true;
            }
        }

        private string SerializeOptions()
        {
            // Invariant culture keeps saved numbers and dates independent of the user's regional
            // settings, so a layout saved under one locale loads under another.
            var dataSet = new DataSet { Locale = CultureInfo.InvariantCulture };

            var optionsTable = dataSet.Tables.Add("TimeRecapPortletOptions");
            // Both enums are stored as their integer values, for example DayOfWeek.Saturday as 6;
            // changing the numeric values of NamedDateRange members would change how saved layouts
            // are read back.
            optionsTable.Columns.Add("DateRange", typeof(int));
            optionsTable.Columns.Add("WeekEndsOn", typeof(int));

            // Both date columns use UTC mode; DeserializeOptions converts the values back to local
            // time when it reads them.
            var beginDateColumn = optionsTable.Columns.Add("BeginDate", typeof(DateTime));
            beginDateColumn.DateTimeMode = DataSetDateTime.Utc;

            var endDateColumn = optionsTable.Columns.Add("EndDate", typeof(DateTime));
            endDateColumn.DateTimeMode = DataSetDateTime.Utc;

            // One row, with values in the same order as the columns defined above.
            optionsTable.Rows.Add(new object[]
                              {
                                  (int)NamedDateRange,
                                  (int)WeekEndsOn,
                                  BeginDate,
                                  EndDate
                              });

            return Utilities.ToXmlString(dataSet);
        }

        private void DeserializeOptions(string xml)
        {
            // Expects the table name and column names written by SerializeOptions. A missing table
            // gives a null reference on Rows, and an empty table throws on Rows[0].
            var dataSet = Utilities.FromXmlString(xml);

            DataTable optionsTable = dataSet.Tables["TimeRecapPortletOptions"];
            DataRow optionsRow = optionsTable.Rows[0];

            // Each stored integer is cast back to its enum, the reverse of the casts in
            // SerializeOptions.
            NamedDateRange = (NamedDateRange)optionsRow["DateRange"];
            WeekEndsOn = (DayOfWeek)optionsRow["WeekEndsOn"];
            // The columns were written in UTC mode, so the values are turned back to local time
            // before the date part is kept; east of UTC a local midnight is stored on the day before.
            BeginDate = ((DateTime)optionsRow["BeginDate"]).ToLocalTime().Date;
            EndDate = ((DateTime)optionsRow["EndDate"]).ToLocalTime().Date;
        }

#endregion

        /// <summary>
        /// Retranslates every piece of visible text: the base portlet, the options control, the
        /// grid captions using the caption actions from ColumnConfigurations, both menu items, and
        /// the pane title.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();
            _dateRangeOptionsControl.PerformTranslation();
            GridEffects.PerformTranslation(GridEffects.FirstOrDefault(_grid.DisplayLayout.Bands), ColumnConfigurations);
            Utilities.PerformTranslationOnMenuItems(_printGridMenuItem, _showOptionsMenuItem);
            UpdatePaneText();
        }

        private void UpdatePaneText()
        {
            // The pane title joins the portlet name with the control's current range value, so it
            // follows the control even before RefreshData runs.
            Utilities.UpdatePaneText(Pane, PortletName, null, null, _dateRangeOptionsControl.DateRangeControl.Value);
        }
    }
}
