/*
 * Shows the signed-in staff member's undismissed notifications in a dashboard grid and lets them
 * dismiss the selected ones. The constructor builds the controls and may start a refresh timer.
 * OnInitialized loads a saved filter whose apply handler stores the filter arguments and calls
 * RefreshData. RefreshData queries on a background queue and binds the result to the grid, and the
 * grid's layout and row events set up the columns and localize each message. Dismissing writes the
 * current UTC time into DismissedDateUtc and reloads, and the query drops those rows because it
 * keeps only rows with a null dismissed date.
 */
namespace TelveTro.Practice.Infolets.Staff
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.SqlTypes;
    using System.Drawing;
    using System.Linq;
    using System.Threading;
    using System.Windows.Forms;
    using TelveTro.Common;
    using TelveTro.Common.Controls.Filters;
    using TelveTro.Common.Controls.Grid;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Dashboard;
    using TelveTro.Common.Glossary;
    using TelveTro.Common.Settings.Client;
    using TelveTro.Practice.Controls.Grid;
    using TelveTro.Practice.Presentation.Setup;
    using TelveTro.Practice.Presentation.Setup.ManageProjects;
    using TelveTro.Practice.Resources;
    using TelveTro.PracticeSchema;
    using Infragistics.Win.UltraWinEditors;
    using Infragistics.Win.UltraWinGrid;
    using JetBrains.Annotations;

    [Portlet]
    public class NotificationPortlet : PortletBase
    {
        private CommonAccessGrid _grid;
        private IContainer components;
        private MenuItem _selectAllMenuItem;
        private MenuItem _clearSelectedNotificationsMenuItem;
        private MenuItem _deselectAllMenuItem;
        /// <summary>
        /// Starts disabled. The constructor replaces the designer's 3000 ms interval and enables
        /// the timer only when the configured seconds are positive.
        /// </summary>
        private System.Windows.Forms.Timer _refreshTimer;
        private Panel _optionsPanel;
        private GridOptionsControl _gridOptionsControl;
        private FilterSingleLine _filterOptionsControl;
        /// <summary>
        /// Created before InitializeComponent and kept for the portlet's lifetime, so every
        /// refresh, from the timer, the filter or a dismissal, goes through the same queue.
        /// </summary>
        private readonly BackgroundTaskQueue _taskQueue;
        /// <summary>
        /// Set only by the filter's apply handler and read by RefreshData and UpdatePaneText. It
        /// stays null until that handler first runs.
        /// </summary>
        private ApplyFilterEventArgs _filterArgs;
        private readonly MenuItem _showOptionsMenuItem;
        private readonly MenuItem _printGridMenuItem;

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Docks the options panel at the top, holding the grid options above the filter line, and
        /// fills the rest with the grid. Menu item texts start empty and are filled in by
        /// PerformTranslation.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            this._grid = new CommonAccessGrid();
            this._filterOptionsControl = new FilterSingleLine();
            this._selectAllMenuItem = new MenuItem();
            this._deselectAllMenuItem = new MenuItem();
            this._clearSelectedNotificationsMenuItem = new MenuItem();
            this._refreshTimer = new System.Windows.Forms.Timer(this.components);
            this._optionsPanel = new Panel();
            this._gridOptionsControl = new GridOptionsControl();
            ((ISupportInitialize)(this._grid)).BeginInit();
            this._optionsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _grid
            // 
            this._grid.Dock = DockStyle.Fill;
            this._grid.Location = new Point(0, 94);
            this._grid.Name = "_grid";
            this._grid.Size = new Size(416, 306);
            this._grid.TabIndex = 1;
            this._grid.InitializeLayout += new InitializeLayoutEventHandler(this._grid_InitializeLayout);
            this._grid.InitializeRow += new InitializeRowEventHandler(this._grid_InitializeRow);
            this._grid.MouseDown += new MouseEventHandler(this._grid_MouseDown);
            // 
            // _filterOptionsControl
            // 
            this._filterOptionsControl.Dock = DockStyle.Top;
            this._filterOptionsControl.Location = new Point(0, 44);
            this._filterOptionsControl.Name = "_filterOptionsControl";
            this._filterOptionsControl.Size = new Size(416, 50);
            this._filterOptionsControl.TabIndex = 5;
            // 
            // _selectAllMenuItem
            // 
            this._selectAllMenuItem.Index = -1;
            this._selectAllMenuItem.Text = "";
            this._selectAllMenuItem.Click += new EventHandler(this._selectAllMenuItem_Click);
            // 
            // _deselectAllMenuItem
            // 
            this._deselectAllMenuItem.Index = -1;
            this._deselectAllMenuItem.Text = "";
            this._deselectAllMenuItem.Click += new EventHandler(this._deselectAllMenuItem_Click);
            // 
            // _clearSelectedNotificationsMenuItem
            // 
            this._clearSelectedNotificationsMenuItem.Index = -1;
            this._clearSelectedNotificationsMenuItem.Text = "";
            this._clearSelectedNotificationsMenuItem.Click += new EventHandler(this._clearSelectedNotificationsMenuItem_Click);
            // 
            // _refreshTimer
            // 
            this._refreshTimer.Interval = 3000;
            this._refreshTimer.Tick += new EventHandler(this.refreshTimer_Tick);
            // 
            // _optionsPanel
            // 
            this._optionsPanel.AutoSize = true;
            this._optionsPanel.Controls.Add(this._filterOptionsControl);
            this._optionsPanel.Controls.Add(this._gridOptionsControl);
            this._optionsPanel.Dock = DockStyle.Top;
            this._optionsPanel.Location = new Point(0, 0);
            this._optionsPanel.Name = "_optionsPanel";
            this._optionsPanel.Size = new Size(416, 94);
            this._optionsPanel.TabIndex = 2;
            // 
            // _gridOptionsControl
            // 
            this._gridOptionsControl.AutoSize = true;
            this._gridOptionsControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._gridOptionsControl.Dock = DockStyle.Top;
            this._gridOptionsControl.Location = new Point(0, 0);
            this._gridOptionsControl.Name = "_gridOptionsControl";
            this._gridOptionsControl.ShowOutlookDatesCheckBox = true;
            this._gridOptionsControl.Size = new Size(416, 44);
            this._gridOptionsControl.TabIndex = 0;
            // 
            // NotificationPortlet
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._grid);
            this.Controls.Add(this._optionsPanel);
            this.Name = "NotificationPortlet";
            this.Size = new Size(416, 400);
            this.Controls.SetChildIndex(this._optionsPanel, 0);
            this.Controls.SetChildIndex(this._grid, 0);
            ((ISupportInitialize)(this._grid)).EndInit();
            this._optionsPanel.ResumeLayout(false);
            this._optionsPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        public NotificationPortlet()
        {
            _taskQueue = new BackgroundTaskQueue();
            // The task queue is created first, so it already exists before any control event can
            // reach RefreshData.
            this.InitializeComponent();

            this._showOptionsMenuItem = Utilities.CreateShowHideOptionsMenuItem(this);
            this._printGridMenuItem = Utilities.CreatePrintGridMenuItem(this._grid);

            this.UseCustomPortletTitle = true;

            GridEffects.ApplyStandardEffect(this._grid);
            GridEffects.ApplyReadOnlyEffect(this._grid);
            GridEffects.ApplyGroupByEffect(this._grid.DisplayLayout);
            GridEffects.ApplyMultipleRowSelectEffect(this._grid);
            GridEffects.ApplyColumnChooserEffect(this._grid.DisplayLayout);

            // The last assignment leaves the options hidden. Setting true first makes the final
            // assignment a real change to false, so OnOptionsVisibleChanged can copy it to
            // _optionsPanel.
            this.OptionsVisible = true;
            this.OptionsVisible = false;
            // The refresh period comes from the config key in seconds and defaults to 60. Values
            // from 1 to 4 are raised to 5, so 2 gives 5000 ms and 60 gives 60000 ms. Zero or a
            // negative value leaves the timer off.
            int seconds = AppConfigFile.GetKeyData("NotificationPortletRefreshSeconds", 60);
            if (seconds > 0 && seconds < 5)
            {
                seconds = 5;
            }
            if (seconds > 0)
            {
                this._refreshTimer.Interval = seconds * 1000;
                this._refreshTimer.Enabled = true;
            }
        }

        #region Properties

        public static string PortletName
        {
            get { return Strings.NotificationPortlet_PortletName; }
        }

        /// <summary>
        /// Each get builds a new list, and InitializeLayout and PerformTranslation both pass it to
        /// GridEffects. Each entry pairs a column name with an action that sets the header caption
        /// and, optionally, a second action for the remaining column settings.
        /// </summary>
        [NotNull]
        private static IEnumerable<ColumnConfiguration> ColumnConfigurations
        {
            get
            {
                return new List<ColumnConfiguration>
                {
                    new ColumnConfiguration("recorded_event__create_date_utc", c =>
                    {
                        c.Header.Caption = PortletStrings.NotificationPortlet_Date_Time;
                    },
                    c =>
                    {
                        // Sorts oldest first. The stored UTC value is shown as local time in the
                        // "g" short date and time format.
                        c.SortIndicator = Infragistics.Win.UltraWinGrid.SortIndicator.Ascending;
                        c.Width = 85;
                        GridEffects.SetDateTimeUtcToLocalTimeDataFilter(c, "g");
                    }),
                    new ColumnConfiguration("client__client_id", c =>
                    {
                        c.Header.Caption = TranslateClientIDColumnCaption();
                    }, null),
                    new ColumnConfiguration("client__description", c =>
                    {
                        c.Header.Caption = TranslateClientSortColumnCaption();
                    }, null),
                    new ColumnConfiguration("recorded_event__text", c =>
                    {
                        c.Header.Caption = PortletStrings.NotificationPortlet_Message;
                    },
                    c =>
                    {
                        c.Width = 400;
                        // The message column gets its own text editor, whose data filter passes
                        // displayed values through TranslationDataFilter.
                        var editorComponent = new UltraTextEditor();
                        editorComponent.DataFilter = new TranslationDataFilter();
                        c.EditorComponent = editorComponent;
                    }),
                };
            }
        }
        #endregion

        #region Portlet Methods

        public override void RefreshData()
        {

            // Queries on the background queue. If a refresh is already pending, a new request can
            // be skipped rather than stacked, so frequent timer ticks don't pile up queries.
            base.RefreshData();

            // Use the Skippable queue so that we don't attempt this more than one at a time.
            this._taskQueue.EnqueueSkippableFunction(() =>
                    {
                        // Keeps only rows for the current staff key whose DismissedDateUtc is
                        // null. The second Restrict adds the user's search filter built from
                        // _filterArgs, keyed on RecordedEventKey.
                        Expression recordedEventNotificationStaffPortletExpression = Entities.RecordedEventNotificationStaffPortlet
                            .DropAllBut(Fields.RecordedEventNotificationStaffPortletKey, Fields.RecordedEventNotificationKey, Fields.RecordedEventKey,
                                Fields.ReadDateUtc, Fields.DismissedDateUtc, Fields.StaffKey, Fields.RecordedEventCreateDateUtc,
                                Fields.RecordedEventUpdateStaffKey, Fields.RecordedEventClientKey, Fields.RecordedEventEventTypeKey,
                                Fields.RecordedEventEventClassTypeKey,
                                Fields.RecordedEventText, Fields.RecordedEventDetails, Fields.ClientClientId, Fields.GalsaVelscription)
                            .Restrict(
                                Fields.StaffKey == ServiceManager.CurrentAuthorization.StaffKey
                                    & Fields.DismissedDateUtc.IsNull())
                            .Restrict(
                                FilterTools.BuildSearchFilterRestriction(ServiceManager.CurrentDataService, Fields.RecordedEventKey, this._filterArgs));
                        TableQuery recordedEventNotificationStaffPortletTable = new TableQuery("Recorded_Event_Notification_Staff_Portlet", recordedEventNotificationStaffPortletExpression);

                        // Loads the notification rows for the same staff and filter, including
                        // dismissed ones, into a second table of the same data set.
                        Expression recordedEventNotificationExpression = Entities.RecordedEventNotification
                            .DropAllBut(Fields.RecordedEventNotificationKey, Fields.RecordedEventKey,
                                Fields.StaffKey, Fields.ContactEmailKey, Fields.ReadDateUtc, Fields.DismissedDateUtc, Fields.UpdateDateUtc)
                            .Restrict(
                                Fields.StaffKey == ServiceManager.CurrentAuthorization.StaffKey)
                            .Restrict(
                                FilterTools.BuildSearchFilterRestriction(ServiceManager.CurrentDataService, Fields.RecordedEventKey, this._filterArgs));
                        TableQuery recordedEventNotificationTable = new TableQuery("Recorded_Event_Notification", recordedEventNotificationExpression);

                        // Both tables come back in one data set. Only the staff portlet table is
                        // bound to the grid below.
                        var dataSet = ServiceManager.CurrentDataService.QueryTables(recordedEventNotificationStaffPortletTable, recordedEventNotificationTable);
                        return dataSet;
                    },
                dataSet =>
                    {
                        // Runs as the second delegate with the data set from the query. Rebinding
                        // raises the grid's layout and row events, and the pane title is then
                        // refreshed with the current filter description.
                        this._grid.SetDataBinding(dataSet, "Recorded_Event_Notification_Staff_Portlet");
                        UpdatePaneText();
                    }
                );
        }

        protected override void OnInitialized()
        {
            // Design mode skips filter loading and data access, so the designer can host the
            // control without a data service.
            if (this.DesignMode)
            {
                return;
            }

            var filterArgs = new LoadFilterArgs()
            {
                FilterListName = "Recorded_Event",
                ApplyFilterEventHandler = (sender, applyFilterArgs) =>
                {
                    this._filterArgs = applyFilterArgs;
                    RefreshData();
                },
                FilterSettings = CreateFilterSettings("NotificationPortletFilter"),
            };
            this._filterOptionsControl.LoadFilter(filterArgs);
            // Raises the apply event for the loaded filter, which runs the handler above and so
            // triggers the first data load.
            this._filterOptionsControl.FireRaiseApplyFilterEvent(false);

            this.ContextMenu = new ContextMenu(
                new[]
                {
                    this._selectAllMenuItem,
                    this._deselectAllMenuItem,
                    this._clearSelectedNotificationsMenuItem,
                    this._showOptionsMenuItem,
                    this._printGridMenuItem,
                    new MenuItem("-"),
                });
            // Appends the dashboard's own menu items after the separator.
            this.ContextMenu.MergeMenu(this.DashboardContextMenu);

            base.OnInitialized();
        }

        #region HeaderClickAction

        public override void HeaderClickAction()
        {
            base.HeaderClickAction();
            // Clicking the portlet header opens firm setup on its notification tab.
            Utilities.OpenFirmSetupScreen(this, FirmSetupControlTab.Notification);
        }

        #endregion

        #region Options Action

        public override bool OptionsAvailable
        {
            get { return true; }
        }

        protected override void OnOptionsVisibleChanged()
        {
            base.OnOptionsVisibleChanged();
            this._optionsPanel.Visible = this.OptionsVisible;
        }

        #endregion

        private void _deselectAllMenuItem_Click(object sender, EventArgs e)
        {
            this._grid.Selected.Rows.Clear();
        }

        private void _selectAllMenuItem_Click(object sender, EventArgs e)
        {
            // Rows.All returns an object array that is cast to UltraGridRow[] for AddRange. This
            // relies on every element being an UltraGridRow.
            this._grid.Selected.Rows.AddRange((UltraGridRow[])this._grid.Rows.All);
        }

        private void _grid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            if (e.Row.ListObject is DataRowView dataRowView)
            {
                // Builds the displayed message from the details field, localized for the current
                // culture and UI culture and then passed through the glossary. When no text
                // results, the stored recorded_event__text stays as it is.
                string eventDetailsString = dataRowView.Row.Field<string>("recorded_event__details");
                string eventText = RecordedEventDetailsInfoHelpers.GetLocalizedText(eventDetailsString, Formatter.CurrentCulture, Formatter.CurrentUICulture);
                if (!string.IsNullOrEmpty(eventText))
                {
                    dataRowView.Row["recorded_event__text"] = GlossaryTerms.Instance.Translate(eventText);
                }
            }
        }

        private void _grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            UltraGridBand band = e.Layout.Bands[0];

            // Only the first band is configured, since the bound table has no child relations
            // here.
            GridEffects.InitializeLayout(band, ColumnConfigurations);

            // The settings key depends on the control name. With the designer name it is
            // "Staff.Dashboard.NotificationPortlet".
            this._grid.GridSettings = new CommonGridSettings("Staff.Dashboard." + this.Name);
            this._gridOptionsControl.Grid = this._grid;

            this._gridOptionsControl.DateColumns = new[] {
                band.Columns["recorded_event__create_date_utc"],
            };
        }

        #region Context Menu

        /// <summary>
        /// A right click picks the rows the context menu acts on. It finds the row under the cursor
        /// through the grid's UI element tree.
        /// </summary>
        private void _grid_MouseDown(object sender, MouseEventArgs e)
        {
            if (this._grid != null && e.Button == MouseButtons.Right)
            {
                UltraGridRow row = null;
                Point p = new Point(e.X, e.Y);
                var elem = this._grid.DisplayLayout.UIElement.ElementFromPoint(p);
                if (elem != null)
                    row = (UltraGridRow)elem.GetContext(typeof(UltraGridRow));

                // Clicking empty space or a group-by row clears the selection, which makes the
                // dismiss action a no-op.
                if (row == null || row.IsGroupByRow)
                {
                    this._grid.Selected.Rows.Clear();
                    
                }
                else
                {
                    if(!row.Selected)
                    {
                        // If the row isn't already selected, clear the active selection, 
                        // unless the control buttons are being held down while clicking.
                        if(System.Windows.Forms.Control.ModifierKeys != Keys.Control)
                        {
                            this._grid.Selected.Rows.Clear();
                        }
                        row.Selected = true;
                    }
                }

                // Becomes null when nothing usable was under the cursor.
                this._grid.ActiveRow = row;
            }
        }

        private void _clearSelectedNotificationsMenuItem_Click(object sender, EventArgs e)
        {
            if (this._grid.Selected.Rows.Count == 0)
            {
                // Nothing is selected.
                return;
            }

            // Reloads the selected notifications by key. Each selected row's
            // recorded_event_notification_KEY cell is cast to int and the keys are sent as a table
            // expression for the In restriction.
            var recordedEventModel = ServiceManager.CurrentDataService.QueryTable(
                "Recorded_Event_Notification",
                Entities.RecordedEventNotificationStaffPortlet.Restrict(
                    Fields.RecordedEventNotificationKey.In(new Expression(this._grid.Selected.Rows.Cast<UltraGridRow>().Select(row => (int)row.Cells["recorded_event_notification_KEY"].Value).ToDataTable()))));

            // The rows are merged into an empty notification entity model, so the update below
            // goes through RecordedEventNotificationEntity and its first table.
            var newRecordedEventModel = RecordedEventNotificationEntity.Instance.GetEmpty();
            newRecordedEventModel.Merge(recordedEventModel);

            foreach (DataRow r in newRecordedEventModel.Tables[0].AsEnumerable())
            {
                // All rows get the same timestamp. After the update and refresh, the portlet
                // query's null-dismissed-date rule hides them.
                r[RecordedEventNotificationEntity.DismissedDateUtc] = DateTime.UtcNow;
            }

            ServiceManager.CurrentDataService.Update(newRecordedEventModel);

            RefreshData();
        }

        private static string TranslateClientSortColumnCaption()
        {
            // Both captions fill the glossary's singular client term into a format string, so the
            // headers follow a renamed client term.
            return StringFormatter.Format(PortletStrings.NotificationPortlet_GalsaVelscription,
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular);
        }

        private static string TranslateClientIDColumnCaption()
        {
            return StringFormatter.Format(PortletStrings.NotificationPortlet_ClientID,
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular);
        }

        #endregion

        #region PerformTranslation

        public override void PerformTranslation()
        {
            base.PerformTranslation();

            // Re-applies the column captions when the grid has a band, and the menu texts are set
            // from the resource strings.
            GridEffects.PerformTranslation(GridEffects.FirstOrDefault(this._grid.DisplayLayout.Bands),
                ColumnConfigurations);

            this._selectAllMenuItem.Text = PortletStrings.NotificationPortlet_Select_All;
            this._deselectAllMenuItem.Text = PortletStrings.NotificationPortlet_Deselect_All;
            this._clearSelectedNotificationsMenuItem.Text = PortletStrings.NotificationPortlet_Clear_Selected_Notifications;

            this._gridOptionsControl.PerformTranslation();

            Utilities.PerformTranslationOnMenuItems(this._printGridMenuItem, this._showOptionsMenuItem);

            UpdatePaneText();

            // Forces InitializeRow for every row, so message texts are localized again for the new
            // culture.
            this._grid.Rows.Refresh(RefreshRow.FireInitializeRow);
        }

        private void UpdatePaneText()
        {
            // Combines the portlet name, the filter description and the current filter arguments
            // into the pane title.
            Utilities.UpdatePaneText(Pane, PortletName, this._filterOptionsControl.FilterDescription, this._filterArgs);
        }
        #endregion
        #endregion

        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            // Each tick reloads the notifications through RefreshData.
            RefreshData();
        }

        #region Portlet static methods

        public static bool IsAvailable
        {
            get
            {
                // Available when any one of the three license features is enabled.
                return ServiceManager.CurrentDataService.License.IsProjectManagementEnabled
                    || ServiceManager.CurrentDataService.License.IsClientManagementEnabled
                    || ServiceManager.CurrentDataService.License.IsStaffManagementEnabled;
            }
        }

        public static Hashtable ContextPrivileges
        {
            get
            {
                // Each read returns a new table that maps the "Staff" context to the view
                // privilege for this dashboard portlet.
                Hashtable hash = new Hashtable();
                hash["Staff"] = Privileges.CSP_View_StaffDash_Notify;
                return hash;
            }
        }
        #endregion

    }
}
