/*
 * Shows running staff timers in a read-only grid inside a dashboard portlet, filtered by a staff
 * filter. Applying the filter stores its arguments and calls RefreshData, which updates the pane
 * title and passes the arguments to the LimitedAsyncOperation. On completion the result is merged
 * into a fresh StaffActiveTimersData schema and bound to the grid, and every outcome hides the
 * throbber. Double-clicking a row opens time and expense entry for that sheet entry. The context
 * menu can stop the selected timer and then reload. ColumnConfigurations drives both the grid
 * layout and its translation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.Common.Settings;
using TelveTro.Common.Log;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.ActiveTimers;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.Practice.Resources;
using TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry;
using System.Linq;
using TelveTro.Common.Controls.IUI;
using Infragistics.Win.UltraWinGrid;
using HAlign = Infragistics.Win.HAlign;

namespace TelveTro.Practice.Infolets
{
    [Portlet]
    public class StaffActiveTimersPortlet : PortletBase
    {
        /// <summary>
        /// Runs the data query off the UI thread; its Output holds the DataSet read in
        /// _limiter_Completed.
        /// </summary>
        private readonly LimitedAsyncOperation<ApplyFilterEventArgs, DataSet> _limiter;
        /// <summary>
        /// Stays null until the filter control first raises its apply event, which happens after
        /// OnInitialized queues it.
        /// </summary>
        private ApplyFilterEventArgs _filterArgs;
        private bool _disposed;
        private readonly MenuItem _stopTimerMenuItem;
        private readonly MenuItem _showOptionsMenuItem;
        private readonly MenuItem _printGridMenuItem;
        private IContainer components;
        private CommonAccessGrid _grid;
        private FilterSingleLine _filterControl;
        private Panel _optionsPanel;

        public StaffActiveTimersPortlet()
        {
            SettingsKeyBase = "StaffActiveTimersPortlet";
            InitializeComponent();
            // The handler is bound here, but the item is only enabled or disabled on each menu
            // popup, in ContextMenu_Popup.
            _stopTimerMenuItem = new MenuItem(PortletStrings.StaffActiveTimersPortlet_Stop_Timer, _stopTimerMenuItem_Clicked);
            _showOptionsMenuItem = Utilities.CreateShowHideOptionsMenuItem(this);
            // This must come after InitializeComponent, because _grid is created there and the
            // print item is bound to it.
            _printGridMenuItem = Utilities.CreatePrintGridMenuItem(_grid);
            UseCustomPortletTitle = true;

            OptionsVisible = true;
            OptionsVisible = false;
            _grid.ApplyStandardEffect();
            _grid.ApplySingleRowSelectEffect();
            _grid.ApplyReadOnlyEffect();
            _grid.DisplayLayout.Override.AllowColMoving = AllowColMoving.WithinBand;
            // hide focus rectangle
            _grid.DrawFilter = new NoFocusRect();

            // The grid is read-only, so a double-click is the only way to open a timer's entry.
            _grid.DoubleClickRow += _grid_DoubleClickRow;

            OptionsVisible = true;
            OptionsVisible = false;
            // The portlet itself is the synchronizing target, and one handler is passed for each
            // of the three outcomes: completed, cancelled and failed.
            _limiter = new LimitedAsyncOperation<ApplyFilterEventArgs, DataSet>(new StaffActiveTimersAsyncOperation(this), this, _limiter_Completed, _limiter_Cancelled, _limiter_Failed);
        }

        public static string PortletName
        {
            // The caption uses the plural glossary term, so a renamed staff term also shows in the
            // title.
            get { return StringFormatter.Format(TelveTro.Practice.Resources.Strings.StaffActiveTimersPortlet__PortletName, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Plural); }
        }

        #region Grid Events
        void _grid_DoubleClickRow(object sender, DoubleClickRowEventArgs e)
        {
            // Only rows bound to a DataRowView go on. Other list objects are ignored.
            DataRowView row = e.Row.ListObject as DataRowView;

            if (row != null)
            {
                DataRow dataRow = row.Row;

                // The check on the table name limits the link to rows of the active timers table.
                if (dataRow.Table.TableName == "ActiveTimersTable")
                {
                    PrivilegesBase privileges = ServiceManager.CurrentAuthorization.Privileges;

                    // Both the action role and the data role are needed. Without either one, the
                    // double-click does nothing.
                    if (privileges.HasRole(Privileges.CSP_Actions_TEEntry_EnterTE) && privileges.HasRole(Privileges.CSP_Data_TEEntry_EnterTE))
                    {
                        TimeExpenseEntryLinkInfo te_link = new TimeExpenseEntryLinkInfo();
                        te_link.TimeExpenseControlLinkInfo.StaffKey = (int)dataRow["StaffKey"];
                        te_link.TimeExpenseControlLinkInfo.SheetEntryKey = (int)dataRow["SheetEntryKey"];                        
                        te_link.TimeExpenseControlLinkInfo.SheetDate = (DateTime)dataRow["SheetDate"];
                        // Tab index 0 selects the first tab of the entry screen that opens.
                        te_link.TabSelectedIndex = 0;

                        // The entry screen opens in the screen container that hosts this portlet.
                        te_link.DoLink(this.GetMyScreenContainer());
                    }
                }
            }
        }
        #endregion

        #region Asynchronous event handlers
        private void _limiter_Failed(object sender, ThreadExceptionEventArgs e)
        {
            // A failure is only logged, so the grid keeps whatever data it last showed.
            Logger.Warning(e.Exception);
            ThrobberVisible = false;
        }
        private void _limiter_Cancelled(object sender, EventArgs e)
        {
            ThrobberVisible = false;
        }
        private void _limiter_Completed(object sender, EventArgs e)
        {
            // Merging into a new schema DataSet gives the grid the expected tables and columns,
            // with the query's rows copied in by matching table.
            DataSet dataset = StaffActiveTimersData.CreateSchema();
            dataset.Merge(_limiter.Output);

            _grid.DataSource = dataset;
            ThrobberVisible = false;
        }
        #endregion

        #region Public Methods
        protected override void OnInitialized()
        {
            base.OnInitialized();

            // The trailing "-" item separates these portlet items from the dashboard items merged
            // in next.
            ContextMenu = new ContextMenu(new MenuItem[]
            {
                _stopTimerMenuItem,
                _showOptionsMenuItem,
                _printGridMenuItem,
                new MenuItem("-")
            });
            ContextMenu.MergeMenu(DashboardContextMenu);
            ContextMenu menu = ContextMenu;
            menu.Popup += ContextMenu_Popup;

            LoadFilterArgs args = new LoadFilterArgs
                                  {
                                      FilterListName = "Staff",
                                      ApplyFilterEventHandler =
                                          (sender, filterargs) =>
                                          {
                                              // The arguments are stored before RefreshData runs,
                                              // because both the pane text and the query read
                                              // _filterArgs.
                                              _filterArgs = filterargs;
                                              RefreshData();
                                          },
                                      FilterSettings = CreateFilterSettings("StaffActiveTimersFilter"),
                                  };
            _filterControl.LoadFilter(args);
            // The apply is queued with BeginInvoke, so the first load runs after initialization
            // finishes and not inside it.
            BeginInvoke(new Action<bool>(_filterControl.FireRaiseApplyFilterEvent), false);
        }

        private void ContextMenu_Popup(object sender, EventArgs e)
        {
            // This enables the item when at least one row is selected, but the click handler only
            // acts when exactly one row is selected.
            _stopTimerMenuItem.Enabled = _grid.Selected.Rows.Count >= 1;
        }

        public override void RefreshData()
        {
            base.RefreshData();

            UpdatePaneText();

            // The current filter arguments become the query input. They are null if the filter has
            // not been applied yet.
            _limiter.Start(_filterArgs);
        }

        #region Context Menu Click Event Handlers
        private void _stopTimerMenuItem_Clicked(object sender, EventArgs args)
        {
            // With none or several rows selected, the click has no effect.
            if (_grid.Selected.Rows.Count == 1)
            {
                UltraGridRow selectedRow = _grid.Selected.Rows[0];

                if (selectedRow != null)
                {
                    // TimerKey is read from the grid cell and cast straight to int.
                    int timerKey = (int)selectedRow.Cells["TimerKey"].Value;

                    // A false return shows an information message. The data is reloaded either
                    // way, so the grid reflects the timer's real state.
                    if (!ActiveTimerManager.Instance.StopTimer(timerKey, this))
                    {
                        MessageBox.Show(this, PortletStrings.StaffActiveTimersPortlet_StopTimerError,
                            BrandManager.GetProductName(Formatter.CurrentUICulture),
                            MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    }

                    RefreshData();
                }
            }
        }
        #endregion
        #endregion

        #region Public Properties
        public static bool IsAvailable
        {
            get { return true; }
        }

        /// <summary>
        /// A new table is built on each read, mapping the "Firm" context to the privilege that
        /// allows viewing staff timers.
        /// </summary>
        public static Hashtable ContextPrivileges
        {
            get
            {
                Hashtable result = new Hashtable();
                result["Firm"] = Privileges.CSP_View_FirmDash_StaffTimer;
                return result;
            }
        }

        public override bool OptionsAvailable
        {
            get
            {
                return true;
            }
        }
        #endregion

        #region Protected Methods
        protected override void OnOptionsVisibleChanged()
        {
            base.OnOptionsVisibleChanged();
            _optionsPanel.Visible = OptionsVisible;
        }

        private void _grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // The saved screen setting for this grid is dropped first. GridSettings is then
            // cleared while the column configurations are applied, and afterwards set again under
            // the same key.
            AbandonScreenSetting("StaffActiveTimersGrid");
            _grid.GridSettings = null;
            GridEffects.InitializeLayout(e.Layout.Bands[0], ColumnConfigurations);
            _grid.GridSettings = CreateGridSettings("StaffActiveTimersGrid");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // A second dispose call returns here before disposing the components or the
                // limiter again, and before reaching base.Dispose.
                if (_disposed)
                {
                    return;
                }
                if (components != null)
                {
                    components.Dispose();
                }
                // Disposing the limiter ends the background work that would otherwise call back
                // into this disposed control.
                _limiter.Dispose();
                _disposed = true;
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Private Methods
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            // Only the first band's columns are translated, using the same configurations that set
            // up the layout.
            _grid.DisplayLayout.Bands.Cast<UltraGridBand>().FirstOrDefault().PerformTranslation(ColumnConfigurations);

            _stopTimerMenuItem.Text = PortletStrings.StaffActiveTimersPortlet_Stop_Timer;
            Utilities.PerformTranslationOnMenuItems(_printGridMenuItem, _showOptionsMenuItem);
            // The pane title holds translated text, so it is rebuilt together with the other
            // strings.
            UpdatePaneText();
        }

        private void UpdatePaneText()
        {
            Utilities.UpdatePaneText(base.Pane, PortletName, _filterControl.FilterDescription, _filterArgs);
        }

        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
            this._grid = new CommonAccessGrid();
            this._filterControl = new FilterSingleLine();
            this._optionsPanel = new System.Windows.Forms.Panel();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            this._optionsPanel.SuspendLayout();
            this.SuspendLayout();
            this._grid.DisplayLayout.MaxColScrollRegions = 1;
            this._grid.DisplayLayout.MaxRowScrollRegions = 1;
            appearance1.BackColor = System.Drawing.SystemColors.Control;
            this._grid.DisplayLayout.Override.RowAlternateAppearance = appearance1;
            appearance2.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._grid.DisplayLayout.Override.RowAppearance = appearance2;
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.Location = new System.Drawing.Point(0, 50);
            this._grid.Name = "_grid";
            this._grid.Size = new System.Drawing.Size(794, 588);
            this._grid.TabIndex = 1;
            this._grid.InitializeLayout += new InitializeLayoutEventHandler(this._grid_InitializeLayout);
            this._filterControl.Dock = System.Windows.Forms.DockStyle.Top;
            this._filterControl.ExpansionOffset = 3;
            this._filterControl.FilterLabelResizeHedge = 0;
            this._filterControl.Location = new System.Drawing.Point(0, 0);
            this._filterControl.Name = "_filterControl";
            this._filterControl.Size = new System.Drawing.Size(794, 50);
            this._filterControl.TabIndex = 2;
            this._optionsPanel.AutoSize = true;
            this._optionsPanel.Controls.Add(this._filterControl);
            this._optionsPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this._optionsPanel.Location = new System.Drawing.Point(0, 0);
            this._optionsPanel.Name = "_optionsPanel";
            this._optionsPanel.Size = new System.Drawing.Size(794, 50);
            this._optionsPanel.TabIndex = 3;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._grid);
            this.Controls.Add(this._optionsPanel);
            this.Name = "StaffActiveTimersPortlet";
            this.Size = new System.Drawing.Size(794, 638);
            this.Controls.SetChildIndex(this._optionsPanel, 0);
            this.Controls.SetChildIndex(this._grid, 0);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            this._optionsPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #endregion
        #region Private Properties
        /// <summary>
        /// A new list is built on each read, so captions pick up the current glossary terms and
        /// language. In each entry, the first action sets the header caption and the second sets
        /// the cell format.
        /// </summary>
        private static IEnumerable<ColumnConfiguration> ColumnConfigurations
        {
            get
            {
                return new List<ColumnConfiguration>
                {
                    new ColumnConfiguration("StaffDescription",
                                            col =>
                                            {
                                                col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(
                                                    CustomTerm.Staff).Singular;
                                            },
                                            col => { col.CellAppearance.TextHAlign = HAlign.Left; }),
                    new ColumnConfiguration(
                        "SheetDate",
                        col =>
                            {
                                col.Header.Caption = PortletStrings.StaffActiveTimersPortlet_Sheet_Date;
                            },
                        col =>
                            {
                                col.CellAppearance.TextHAlign = HAlign.Left;
                            }),
                    new ColumnConfiguration("GalsaVelscription",
                                            col =>
                                            {
                                                col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(
                                                    CustomTerm.Client).Singular;
                                            },
                                            col => { col.CellAppearance.TextHAlign = HAlign.Left; }),
                    new ColumnConfiguration("EngagementDescription",
                                            col =>
                                            {
                                                col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(
                                                    CustomTerm.Engagement).Singular;
                                            },
                                            col => { col.CellAppearance.TextHAlign = HAlign.Left; }),
                    new ColumnConfiguration("ProjectDescription",
                                            col =>
                                            {
                                                col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(
                                                    CustomTerm.Project).Singular;
                                            },
                                            col => { col.CellAppearance.TextHAlign = HAlign.Left; }),
                    new ColumnConfiguration("ActivityDescription",
                                            col =>
                                            {
                                                col.Header.Caption =
                                                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Activity).
                                                        Singular;
                                            },
                                            col => { col.CellAppearance.TextHAlign = HAlign.Left; }),
                    new ColumnConfiguration("sheet_entry_type_KEY",
                                            col=>
                                            {
                                                col.Header.Caption = PortletStrings.StaffActiveTimersPortlet_Type;
                                            },
                                            col =>
                                            {
                                                // The stored entry type is shown as text. TimerEntry
                                                // displays the desktop label, and any other type
                                                // displays the time entry label.
                                                col.SetTranslationDataFilter<SheetEntryType>(sheetEntryType =>
                                                    {
                                                        if (sheetEntryType == SheetEntryType.TimerEntry)
                                                        {
                                                            return PortletStrings.StaffActiveTimersPortlet_Desktop;
                                                        }
                                                        return PortletStrings.StaffActiveTimersPortlet_TimeEntry;
                                                    });
                                                
                                                col.CellAppearance.TextHAlign = HAlign.Left;
                                            }),
                    new ColumnConfiguration("StartTime",
                                            col=>
                                            {
                                                col.Header.Caption = PortletStrings.StaffActiveTimersPortlet_Start;
                                            },
                                            col =>
                                            {
                                                col.CellAppearance.TextHAlign = HAlign.Left;

                                                // The start time goes through the UTC-to-local
                                                // filter and is shown with the "g" pattern, a short
                                                // date plus a short time.
                                                col.SetDateTimeUtcToLocalTimeDataFilter("g");
                                            }),
                    new ColumnConfiguration("ElapsedTime",
                                            col=>
                                            {
                                                col.Header.Caption = PortletStrings.StaffActiveTimersPortlet_Elapsed;
                                            },
                                            col =>
                                            {
                                                // Elapsed and total times are right-aligned, unlike
                                                // the text columns.
                                                col.CellAppearance.TextHAlign = HAlign.Right;
                                            }),
                    new ColumnConfiguration("TotalTime",
                                            col=>
                                            {
                                                col.Header.Caption = PortletStrings.StaffActiveTimersPortlet_Total;
                                            },
                                            col =>
                                            {
                                                col.CellAppearance.TextHAlign = HAlign.Right;
                                            })
                };
            }
        }
        #endregion
    }
}
