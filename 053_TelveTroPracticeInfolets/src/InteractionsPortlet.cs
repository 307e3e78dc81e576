/*
 * Shows the current dashboard's interactions in a read-only grid and loads the rows through a
 * LimitedAsyncOperation, whose completed, cancelled and failed callbacks finish each load.
 * OnInitialized loads the saved filter and queues the first apply-filter event. Its handler stores
 * the filter arguments and calls RefreshData. RefreshData hides the grid, shows the throbber and
 * starts the limiter with options built from the dashboard context, and completion binds the
 * result to the grid. Layout and row events then build the columns from ColumnConfigurations and
 * set each row's type icon. Interaction setup changes and the thirty-day option also call
 * RefreshData, and a header click opens client management for users with that role.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using Infragistics.Win.UltraWinGrid;
using System.Linq;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Images;
using TelveTro.Practice.Presentation.Setup.ManageClients;
using TelveTro.PracticeSchema;
using System.Windows.Forms;
using TelveTro.PracticeSchema.Enumerations;
using StringRes = TelveTro.Practice.Infolets.PortletStrings;

namespace TelveTro.Practice.Infolets
{
    [Portlet]
    public class InteractionsPortlet : ClientPortletBase
    {
        #region Fields

        /// <summary>
        /// Key of an extra column that the layout handler adds to the first band; each row's icon
        /// and tooltip are written into it.
        /// </summary>
        private const string ImageColumn = "interaction_type_image";

        /// <summary>
        /// Null until the first apply-filter event; after that it holds the latest filter, which
        /// RefreshData sends with the load options and the pane text shows.
        /// </summary>
        private ApplyFilterEventArgs _filterArgs;
        /// <summary>
        /// Runs InteractionsAsyncOperation; _limiter_Completed reads the rows from its Output.
        /// </summary>
        private readonly LimitedAsyncOperation<InteractionsDataOptions, System.Data.DataTable> _limiter;
        private IContainer components;
        private CommonAccessGrid _grid;
        private FilterSingleLine _filterOptionsControl;
        private GridOptionsControl _gridOptionsControl;
        private InteractionsPortletOptionsControl _portletOptionsControl;
        private Panel _optionsPanel;

        /// <summary>
        /// Set only after a disposing call finishes, so unsubscribing and disposing the limiter
        /// happen once.
        /// </summary>
        private bool _disposed;

        private readonly MenuItem _showOptionsMenuItem;
        private readonly MenuItem _printGridMenuItem;

        #endregion

        #region Constructors

        public InteractionsPortlet()
        {
            SettingsKeyBase = "InteractionsPortlet";

            InitializeComponent();

            // Created after InitializeComponent because the print item needs _grid to exist;
            // OnInitialized adds both items to the context menu.
            _showOptionsMenuItem = Utilities.CreateShowHideOptionsMenuItem(this);
            _printGridMenuItem = Utilities.CreatePrintGridMenuItem(_grid);

            // Need ot hide and show options once for it to hide by default and not show collopased
            OptionsVisible = true;
            OptionsVisible = false;

            _grid.ApplyStandardEffect();
            _grid.ApplyNoSelectionEffect();
            _grid.ApplyReadOnlyEffect();
            _grid.DisplayLayout.ApplyColumnChooserEffect();
            _grid.DisplayLayout.ApplyGroupByEffect();

            // The three handlers passed here turn the throbber off for each outcome; only
            // completion shows the grid again.
            _limiter = new LimitedAsyncOperation<InteractionsDataOptions, System.Data.DataTable>(new InteractionsAsyncOperation(this),
                this, _limiter_Completed, _limiter_Cancelled, _limiter_Failed);

            // Attached before any data source is set, so the first binding in _limiter_Completed
            // already runs through these handlers.
            _grid.InitializeLayout += interactionGrid_InitializeLayout;
            _grid.InitializeRow += interactionGrid_InitializeRow;

            // BeginInvoke lets the link click return before the interaction opens; the cast needs
            // the type key cell to hold a boxed InteractionType.
            _grid.ApplyLinkGridEffect(cell => BeginInvoke((MethodInvoker)(() => ClientManagementEditOnTheFly.ShowInteraction(this,
                (InteractionType)cell.Row.Cells[InteractionEntity.InteractionTypeKey].Value,
                cell.Row.Cells[InteractionEntity.InteractionKey].Value))));

        }

        #endregion

        #region PortletBase
        public static string PortletName
        {
            get { return GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Interactions).Plural; }
        }

        protected override void OnInitialized()
        {
            // The "-" item separates the portlet's own items from the dashboard items merged on
            // the next line.
            ContextMenu = new ContextMenu(new[] { _showOptionsMenuItem, _printGridMenuItem, new MenuItem("-") });
            ContextMenu.MergeMenu(DashboardContextMenu);

            var loadOps = new LoadFilterArgs
            {
                FilterListName = "Interaction",
                ApplyFilterEventHandler = (sender, filterArgs) =>
                {
                    _filterArgs = filterArgs;
                    RefreshData();
                },
                FilterSettings = CreateFilterSettings("InteractionsPortletFilter")
            };
            _filterOptionsControl.LoadFilter(loadOps);

            InteractionSetupScreen.DataUpdated += InteractionSetupScreen_DataUpdated;

            // Queued with BeginInvoke so it runs after OnInitialized returns; the apply-filter
            // handler above then calls RefreshData for the first load.
            BeginInvoke(new Action<bool>(_filterOptionsControl.FireRaiseApplyFilterEvent), false);
        }

        private void InteractionSetupScreen_DataUpdated(object sender, EventArgs e)
        {
            // Refreshes only while this portlet's dashboard is the current screen; a hidden
            // dashboard skips the reload.
            if (Dashboard == null || !Dashboard.IsCurrentScreen)
            {
                return;
            }

            RefreshData();
        }

        /// <summary>
        /// Builds a new list on each read, so the glossary-based captions are evaluated again when
        /// PerformTranslation reapplies them. Each entry holds a column key, a caption setter and a
        /// setup action.
        /// </summary>
        private IEnumerable<ColumnConfiguration> ColumnConfigurations
        {
            get
            {
                return new List<ColumnConfiguration>
                {
                    new ColumnConfiguration(ImageColumn,
                        col => col.Header.Caption = StringRes.InteractionsPortlet_Type,
                        col =>
                        {
                            col.CellAppearance.ImageHAlign = Infragistics.Win.HAlign.Center;
                            col.ButtonDisplayStyle = ButtonDisplayStyle.Always;
                            // The column holds an image, so sorting compares the interaction type
                            // key of each row instead.
                            col.SortComparer = new InteractionTypeComparer(InteractionEntity.InteractionTypeKey);
                            col.Width = 50;
                        }),

                    new ColumnConfiguration(InteractionEntity.EntryDateUtc,
                        col => col.Header.Caption = StringRes.InteractionsPortlet_Date_Time,
                        col =>
                        {
                            col.SetDateTimeUtcToLocalTimeDataFilter("g");
                            // Gives the date column to the grid options control; the array is
                            // replaced, so this is its only date column.
                            _gridOptionsControl.DateColumns = new[] { col };
                        }),

                    new ColumnConfiguration(InteractionEntity.ContactList,
                        col => col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ContactPerson).Singular,
                        col => {}),

                    new ColumnConfiguration(InteractionEntity.OfList,
                        col => col.Header.Caption = StringRes.InteractionsPortlet_Of,
                        col => {}),

                    new ColumnConfiguration(InteractionEntity.StaffList,
                        col => col.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular,
                        col => {}),

                    new ColumnConfiguration("priority__description",
                        col => col.Header.Caption = StringRes.InteractionsPortlet_Importance,
                        col => col.SortComparer = new DifferentColumnSortComparer<int>("sort")),

                    new ColumnConfiguration(InteractionEntity.Subject,
                        col => col.Header.Caption = StringRes.InteractionsPortlet_Subject,
                        col => {}),

                    new ColumnConfiguration(InteractionEntity.Body,
                        col => col.Header.Caption = StringRes.InteractionsPortlet_Body,
                        col => {}),

                };
            }
        }


        /// <summary>
        /// Runs each time the grid builds its layout. Saved settings are dropped and detached while
        /// the columns are rebuilt, then attached again under the same key so they act on the
        /// finished layout.
        /// </summary>
        private void interactionGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            AbandonScreenSetting("ScheduleGrid");
            _grid.GridSettings = null;

            e.Layout.ApplyColumnChooserEffect();

            var band = e.Layout.Bands[0];
            // The check avoids adding the image column a second time when the layout is built
            // again.
            if (!band.Columns.Exists(ImageColumn))
            {
                band.Columns.Add(ImageColumn);
            }

            band.InitializeLayout(ColumnConfigurations);
            e.Layout.Bands.ExcludeHiddenColumns();

            _grid.GridSettings = CreateGridSettings("ScheduleGrid");

            // The options control gets the grid only once its columns and settings are ready.
            _gridOptionsControl.Grid = _grid;
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();

            _portletOptionsControl.PerformTranslation();
            _gridOptionsControl.PerformTranslation();
            _filterOptionsControl.PerformTranslation();

            // Reapplies the captions from ColumnConfigurations to the first band.
            _grid.DisplayLayout.Bands.Cast<UltraGridBand>().FirstOrDefault().PerformTranslation(ColumnConfigurations);

            Utilities.PerformTranslationOnMenuItems(_printGridMenuItem, _showOptionsMenuItem);
            UpdatePaneText();
        }

        private void UpdatePaneText()
        {
            Utilities.UpdatePaneText(Pane, PortletName, _filterOptionsControl.FilterDescription, _filterArgs);
        }

        private void interactionGrid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            // Reads the type from the bound key column; the image column has no data of its own.
            var interactionType = (InteractionType)e.Row.Cells[InteractionEntity.InteractionTypeKey].Value;

            var imageCell = e.Row.Cells[ImageColumn];
            imageCell.Appearance.Image = InteractionIcons.GetImage(interactionType);
            imageCell.ToolTipText = EnumCache.GetTranslatedEnumDescription(interactionType);
        }

        void _limiter_Failed(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            // The grid stays hidden after a failure because RefreshData hid it and only completion
            // shows it.
            ThrobberVisible = false;
            Logger.Warning(e.Exception);
        }

        void _limiter_Completed(object sender, EventArgs e)
        {
            _grid.DataSource = _limiter.Output;
            _grid.Visible = true;
            ThrobberVisible = false;
        }

        void _limiter_Cancelled(object sender, EventArgs e)
        {
            // As with failure, the grid is left hidden.
            ThrobberVisible = false;
        }

        public static bool IsAvailable
        {
            get { return ServiceManager.CurrentDataService.License.IsClientManagementEnabled; }
        }

        /// <summary>
        /// Maps a dashboard context name to the privilege needed to view this portlet there; each
        /// read returns a new table.
        /// </summary>
        public static Hashtable ContextPrivileges
        {
            get
            {
                var clientPrivileges = new Hashtable();
                clientPrivileges["Client"] = Privileges.CSP_View_ClientDash_Interact;
                clientPrivileges["Staff"] = Privileges.CSP_View_StaffDash_Interact;
                return clientPrivileges;
            }
        }

        public override void RefreshData()
        {
            base.RefreshData();
            _grid.Visible = false;
            ThrobberVisible = true;
            UpdatePaneText();
            // On a dashboard that is not a client dashboard, ClientKey is null and ByClientFamily
            // is false. StaffKey is the signed-in user's key on a staff dashboard and null
            // everywhere else.
            _limiter.Start(new InteractionsDataOptions
            {
                ClientKey = ClientDashboard?.ClientKey,
                ByClientFamily = ClientDashboard != null && ClientDashboard.IncludeClientFamilyData,
                StaffKey = IsStaffDashboard ? ServiceManager.CurrentAuthorization.StaffKey : (int?) null,
                DataService = ServiceManager.CurrentDataService,
                FilterArgs = _filterArgs,
                ShowLastThirtyDaysOnly = _portletOptionsControl.ShowLastThirtyDaysOnly
            });
        }

        public override void HeaderClickAction()
        {
            base.HeaderClickAction();
            
            // Users without the manage-clients role get only the base header action.
            if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Actions_ManClients))
            {
                // Passes the current filter value and the thirty-day option, so the opened screen
                // can start from the same selection.
                var linkInfo = new ManageClientsLinkInfo
                {
                    SelectedTabIndex = 2,
                    InteractionLinkInfo = new InteractionViewLinkInfo
                    {
                        FilterData = _filterOptionsControl.Value,
                        LastThirtyDaysOnly = _portletOptionsControl.ShowLastThirtyDaysOnly
                    }
                };

                ShowScreen(this, "ClientManagementScreen",
                    "TelveTro.Practice.Presentation.ClientManagement", linkInfo);
            }
        }

        public override bool OptionsAvailable => true;

        protected override void OnOptionsVisibleChanged()
        {
            base.OnOptionsVisibleChanged();
            // The panel holding all three option controls follows OptionsVisible, which the
            // constructor sets to true and then false.
            _optionsPanel.Visible = OptionsVisible;
        }

        #endregion

        #region IDisposable

        protected override void Dispose(bool disposing)
        {
            // A call with disposing false changes nothing, including the flag, so a later
            // disposing call still cleans up.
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

                // The setup screen's event is static, so the handler is removed here; otherwise it
                // would keep this portlet reachable and keep calling RefreshData.
                InteractionSetupScreen.DataUpdated -= InteractionSetupScreen_DataUpdated;

                _limiter.Dispose();
                // Call base class implementation.
                base.Dispose(true);
                _disposed = true;
            }
        }

        #endregion

        private void _portletOptionsControl_ShowLastThirtyDaysOnlyChanged(object sender, EventArgs e)
        {
            // Toggling the option reloads the data, because the thirty-day setting goes into the
            // load options.
            RefreshData();
        }

        #region Component Designer generated code

        /// <summary>
        /// The options panel is docked to the top. It stacks the portlet options, grid options and
        /// filter line, and the grid fills the rest.
        /// </summary>
        private void InitializeComponent()
        {
            this._grid = new CommonAccessGrid();
            this._gridOptionsControl = new GridOptionsControl();
            this._filterOptionsControl = new FilterSingleLine();
            this._portletOptionsControl = new InteractionsPortletOptionsControl();
            this._optionsPanel = new Panel();
            ((ISupportInitialize)(this._grid)).BeginInit();
            this._optionsPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _grid
            // 
            this._grid.Dock = DockStyle.Fill;
            this._grid.Location = new Point(0, 97);
            this._grid.Name = "_grid";
            this._grid.Size = new Size(655, 233);
            this._grid.TabIndex = 4;
            // 
            // _gridOptionsControl
            // 
            this._gridOptionsControl.AutoSize = true;
            this._gridOptionsControl.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this._gridOptionsControl.Dock = DockStyle.Top;
            this._gridOptionsControl.Location = new Point(0, 24);
            this._gridOptionsControl.Name = "_gridOptionsControl";
            this._gridOptionsControl.ShowOutlookDatesCheckBox = true;
            this._gridOptionsControl.Size = new Size(655, 47);
            this._gridOptionsControl.TabIndex = 0;
            // 
            // _filterOptionsControl
            // 
            this._filterOptionsControl.Dock = DockStyle.Top;
            this._filterOptionsControl.Location = new Point(0, 71);
            this._filterOptionsControl.Name = "_filterOptionsControl";
            this._filterOptionsControl.Size = new Size(655, 26);
            this._filterOptionsControl.TabIndex = 3;
            // 
            // _portletOptionsControl
            // 
            this._portletOptionsControl.AutoSize = true;
            this._portletOptionsControl.Dock = DockStyle.Top;
            this._portletOptionsControl.Location = new Point(0, 0);
            this._portletOptionsControl.Name = "_portletOptionsControl";
            this._portletOptionsControl.ShowLastThirtyDaysOnly = false;
            this._portletOptionsControl.Size = new Size(655, 24);
            this._portletOptionsControl.State = "<Options>\r\n  <ShowLastThirtyDaysOnly>false</ShowLastThirtyDaysOnly>\r\n</Options>";
            this._portletOptionsControl.TabIndex = 1;
            this._portletOptionsControl.ShowLastThirtyDaysOnlyChanged += new EventHandler(this._portletOptionsControl_ShowLastThirtyDaysOnlyChanged);
            // 
            // _optionsPanel
            // 
            this._optionsPanel.AutoSize = true;
            this._optionsPanel.Controls.Add(this._filterOptionsControl);
            this._optionsPanel.Controls.Add(this._gridOptionsControl);
            this._optionsPanel.Controls.Add(this._portletOptionsControl);
            this._optionsPanel.Dock = DockStyle.Top;
            this._optionsPanel.Location = new Point(0, 0);
            this._optionsPanel.Name = "_optionsPanel";
            this._optionsPanel.Size = new Size(655, 97);
            this._optionsPanel.TabIndex = 5;
            // 
            // InteractionsPortlet
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._grid);
            this.Controls.Add(this._optionsPanel);
            this.Name = "InteractionsPortlet";
            this.Size = new Size(655, 330);
            this.Controls.SetChildIndex(this._optionsPanel, 0);
            this.Controls.SetChildIndex(this._grid, 0);
            ((ISupportInitialize)(this._grid)).EndInit();
            this._optionsPanel.ResumeLayout(false);
            this._optionsPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
