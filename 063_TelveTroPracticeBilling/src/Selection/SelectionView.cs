/*
 * Shows a two-grid billing selection screen: a filter bar over a left grid of billable rows, a
 * right grid of chosen rows, and a bottom row of billing buttons. A snapshot of the user's billing
 * preferences picks the billing method. The method then sets the grid settings key, the filter's
 * search columns and the left grid's column captions and order. Buttons and check boxes either
 * forward their clicks as view events or store settings and reload. A SelectionPresenter, created
 * lazily and wired in LoadView, holds the selected rows and the saved state. Preference changes
 * rebuild, reload or just toggle the WIP column, depending on which preference changed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Security.Permissions;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Billing.Grid;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Resources;
using TelveTro.Practice.Reports.Design;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Billing.Selection {
    public partial class SelectionView : BillingViewBase, ISelectionView, IBillingView {
        /// <summary>
        /// Snapshot of the preference values taken by StoreUserPreferences.
        /// HandleUserPreferencesChanged compares these fields with the live preferences to decide
        /// how much to rebuild.
        /// </summary>
        private BillingMethod _billingMethod;
        private UserPreferenceDefaultInvoiceDate _defaultInvoiceDate;
        private UserPreferenceDefaultWipDate _defaultWipDate;
        private DateTime? _customWipDate;
        private bool _showWIP;
        /// <summary>
        /// Settings key chosen by GetGridSettingsKey from the billing method. It is used for the
        /// filter settings, the left grid settings and, with ".Selected" appended, the right grid
        /// settings.
        /// </summary>
        private string _gridSettingsKey;
        /// <summary>
        /// Search columns built by InitializeFilter. They also decide which left-grid columns get
        /// captions, which are hidden, and the order columns appear in.
        /// </summary>
        private IEnumerable<GridColumnDescriptor> _gridColumnDescriptors;

        public SelectionView() {
            InitializeComponent();
            // The preference and setting reads run only outside the designer, so the designer can
            // create the control without the application singletons.
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                smartPanelControl.HandleGlossaryChanges = false;
                StoreUserPreferences();
                // The WIP check boxes are restored from the persisted client settings, which their
                // CheckedChanged handlers write back.
                _positiveWipCheckBox.Checked = ClientSettings.Instance.MainAppSettings.ShowPositiveWipInBillingSelection;
                _negativeWipCheckBox.Checked = ClientSettings.Instance.MainAppSettings.ShowNegativeWipInBillingSelection;
            }

            // The left grid controller gets a select-all menu item. The right grid controller
            // below gets null in its place, so only the left grid offers select-all from its menu.
            // Both share PreviewBillingWorksheet as the preview callback.
            LeftGrid = new SelectionGridController(_selectionWithDockingView.LeftGrid,
                _selectionWithDockingView.LeftSelectAllMenuItem,
                _selectionWithDockingView.LeftDeselectAllMenuItem,
                _selectionWithDockingView.LeftPrintGridMenuItem,
                _selectionWithDockingView.LeftPreviewBillingWorksheetMenuItem,
                PreviewBillingWorksheet);
            RightGrid = new SelectionGridController(_selectionWithDockingView.RightGrid,
                null,
                _selectionWithDockingView.RightDeselectAllMenuItem,
                _selectionWithDockingView.RightPrintGridMenuItem,
                _selectionWithDockingView.RightPreviewBillingWorksheetMenuItem,
                PreviewBillingWorksheet);

            // Layout and row hooks apply captions, widths, sort and visibility whenever a grid
            // builds its layout or its rows.
            _selectionWithDockingView.LeftGrid.InitializeLayout += LeftGrid_InitializeLayout;
            _selectionWithDockingView.RightGrid.InitializeLayout += RightGrid_InitializeLayout;
            _selectionWithDockingView.RightGrid.InitializeRow += RightGrid_InitializeRow;

            InitializeThrobberParent(_selectionWithDockingView);
        }

        /// <summary>
        /// Previews a billing worksheet for the rows the presenter currently holds as selected,
        /// printed through the journal manager of the menu item that was clicked.
        /// </summary>
        private void PreviewBillingWorksheet(PrintJournalMenuItem previewBillingWorksheetMenuItem)
        {
            var billingWorksheetPreviewer = new BillingWorksheetPreviewer();
            billingWorksheetPreviewer.Preview(this, ((SelectionPresenter)Presenter).SelectedRows, previewBillingWorksheetMenuItem.PrintJournalManager);
        }

        /// <summary>
        /// The add and remove accessors attach subscribers directly to the button's Click, so the
        /// sender they receive is the button, not this view. Ctrl+A in ProcessDialogKey reaches
        /// them through the same click.
        /// </summary>
        public event EventHandler SelectAll
        {
            add { _selectionAllButton.Click += value; }
            remove { _selectionAllButton.Click -= value; }
        }

        public event EventHandler DeselectAll
        {
            add { _deselectAllButton.Click += value; }
            remove { _deselectAllButton.Click -= value; }
        }

        /// <summary>
        /// Raised by the billing button handlers. StandardBill and ZeroBill fire only after the
        /// user confirms the prompt.
        /// </summary>
        public event EventHandler DetailBill;
        public event EventHandler QuickBill;
        public event EventHandler StandardBill;
        public event EventHandler ZeroBill;
        /// <summary>
        /// Forwards subscription to the docking view, which owns the result-limit control.
        /// </summary>
        public event EventHandler ResultLimitIncreased
        {
            add { _selectionWithDockingView.ResultLimitIncreased += value; }
            remove { _selectionWithDockingView.ResultLimitIncreased -= value; }
        }

        /// <summary>
        /// Billing method captured by the last StoreUserPreferences call, not the live preference.
        /// </summary>
        public BillingMethod BillingMethod
        {
            get { return _billingMethod; }
        }

        public bool PositiveWip
        {
            get { return _positiveWipCheckBox.Checked; }
        }

        public bool NegativeWip
        {
            get { return _negativeWipCheckBox.Checked; }
        }

        [NotNull]
        public SelectionGridController LeftGrid { get; private set; }

        [NotNull]
        public SelectionGridController RightGrid { get; private set; }

        /// <summary>
        /// Hidden from designer serialization because the value lives on the left grid's loading
        /// indicator, not in this control.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Loading
        {
            get { return _selectionWithDockingView.LeftGrid.LoadingIndicatorVisible; }
            set { _selectionWithDockingView.LeftGrid.LoadingIndicatorVisible = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ResultLimit
        {
            get { return _selectionWithDockingView.ResultLimit; }
            set { _selectionWithDockingView.ResultLimit = value; }
        }

        public void SetResultLimitVisible(bool value)
        {
            _selectionWithDockingView.SetResultLimitVisible(value);
        }

        /// <summary>
        /// Billing buttons and worksheet preview menu items are enabled or shown together, only
        /// while at least one row is selected.
        /// </summary>
        public void HandleSelectionChanged(bool rowsAreSelected)
        {
            _billingButtonsPanel.Enabled = rowsAreSelected;
            _selectionWithDockingView.SetBillingWorksheetMenuItemsVisible(rowsAreSelected);
        }

        /// <summary>
        ///     Reload data.
        /// </summary>
        public override void LoadView()
        {
            // The presenter is wired to this view and initialized at most once. A presenter of a
            // type other than SelectionPresenter skips this step and only the menu reload and base
            // load run.
            var presenter = Presenter as SelectionPresenter;

            if (presenter != null)
            {
                if (presenter.View == null)
                {
                    presenter.View = this;
                }
                if (!presenter.IsInitialized)
                {
                    presenter.Initialize();
                }
            }

            // Worksheet menu items are rebuilt on every load, before the base class loads data.
            _selectionWithDockingView.ReloadBillingWorksheetMenuItems();
            base.LoadView();
        }

        /// <summary>
        /// Captions are reapplied after the button texts because the grid header captions come from
        /// the same localized resources and glossary terms.
        /// </summary>
        public override void PerformTranslation()
        {
            _selectionAllButton.Text = BillingStrings.SelectionView_SelectAllButton;
            _deselectAllButton.Text = BillingStrings.SelectionView_DeselectAllButton;
            _positiveWipCheckBox.Text = BillingStrings.SelectionView_PositiveWipCheckBox;
            _negativeWipCheckBox.Text = BillingStrings.SelectionView_NegativeWipCheckBox;
            _detailBillButton.Text = BillingStrings.SelectionView_DetailBillSelectedButton;
            _quickBillButton.Text = BillingStrings.SelectionView_QuickBillSelectedButton;
            _standardBillButton.Text = BillingStrings.SelectionView_StandardBillSelectedButton;
            _zeroBillButton.Text = BillingStrings.SelectionView_ZeroBillSelectedButton;

            SetupLeftGridColumns();
            SetupRightGridColumns();
        }

        [UIPermission(SecurityAction.LinkDemand, Window = UIPermissionWindow.AllWindows)]
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Ctrl+A is turned into a click on the select-all button, so SelectAll subscribers run
            // the same as for a mouse click. Returning true stops the key from reaching the
            // focused child, such as a grid cell.
            if (keyData == (Keys.A | Keys.Control))
            {
                // select all
                _selectionAllButton.PerformClick();
                return true;
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Walks up the parent chain to the nearest enclosing TabPage and sets its caption. If the
        /// view is not inside a tab page, the loop ends at null and nothing changes.
        /// </summary>
        internal void AssignViewTitle(string text)
        {
            Control parent = this;

            while (!(parent is TabPage || parent == null))
            {
                parent = parent.Parent;
            }

            if (parent is TabPage)
            {
                parent.Text = text;
            }
        }

        /// <summary>
        ///     Control's logic delegate.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override PresenterBase Presenter
        {
            // Lazily creates a SelectionPresenter bound to this view, so callers never see a null
            // presenter from this getter.
            get
            {
                if (base.Presenter == null)
                {
                    base.Presenter = new SelectionPresenter {View = this};
                }

                return base.Presenter;
            }

            // Only the first assignment takes effect. Once a presenter exists, including one
            // created by the getter, later assignments are ignored.
            set
            {
                if (base.Presenter == null)
                {
                    base.Presenter = value;
                }
            }
        }

        public override void HandleUserPreferencesChanged(object sender, EventArgs e)
        {
            // Changes are checked from most to least costly, and each level returns early because
            // its work covers the later ones. For example, a switch from Client to Project stores
            // the new snapshot, changes the key to "Billing.By.Projects", rebuilds the filter with
            // project columns and reloads.
            UserPreferences currentPreferences = UserPreferences.Instance;

            // Billing Method
            if (_billingMethod != currentPreferences.BillingBillingMethod) {
                StoreUserPreferences();
                // InitializeGrid must run before InitializeFilter, because the filter settings are
                // built from the grid settings key it sets.
                InitializeGrid();
                InitializeFilter();
                LoadView();
                // no need to continue if we've reloaded the data
                return;
            }

            // Default values
            if ((_defaultInvoiceDate != currentPreferences.BillingDefaultInvoiceDate) || (_defaultWipDate != currentPreferences.BillingDefaultWipDate) || (_customWipDate != currentPreferences.BillingCustomWipDate)) {
                // A change of date defaults alone needs a reload with the new values but no new
                // grid key or filter.
                StoreUserPreferences();
                LoadView();
                // no need to continue if we've reloaded the data
                return;
            }

            // WIP Show/Hide            
            if (_showWIP != currentPreferences.BillingShowWIP) {
                // A WIP-only change stores the new snapshot first, so _showWIP already holds the
                // new value when the column is shown or hidden, without a reload.
                StoreUserPreferences();
                SetWipVisibility(_showWIP);
            }
        }

        protected override void InitializeFilter()
        {
            // Builds the search columns in the order they will also appear in the left grid. Three
            // client columns come first, then the method's own columns, then wip_amount last. That
            // gives 8 columns for Client, 9 for Engagement and 11 for Project.
            var glossaryTerms = GlossaryTerms.Instance;

            var additionalSearchColumns = new List<GridColumnDescriptor>();

            // Captions are passed as delegates, so they are read again each time they are shown
            // and follow later changes to the language or glossary.
            additionalSearchColumns.Add(GridColumnDescriptor.ForString("client__client_id", () => Formatter.CurrentUICulture.GetCaption("Client", "client_id")));
            additionalSearchColumns.Add(GridColumnDescriptor.ForString("client__description", () => Formatter.CurrentUICulture.GetCaption("Client", "description")));
            additionalSearchColumns.Add(GridColumnDescriptor.ForString("principal__client_id", () => StringFormatter.Format(Strings.ManageProjectsView_ParentClientColumnHeader, glossaryTerms.GetGlossaryTerm(CustomTerm.client, null, null).Singular)));

            // The switch picks both the saved filter list name and the extra columns. A billing
            // method outside the three known values throws before any filter is loaded.
            BillingMethod billingMethod = _billingMethod;
            string listName;
            switch (billingMethod)
            {
                case BillingMethod.Client:
                    listName = "Client";
                    additionalSearchColumns.AddRange(new[]
                    {
                        GridColumnDescriptor.ForString("client__office__office_id", () => glossaryTerms.GetGlossaryTerm(CustomTerm.office, null, null).Singular),
                        GridColumnDescriptor.ForString("client__associate__staff__staff_id", () => glossaryTerms.GetGlossaryTerm(CustomTerm.associate, null, null).Singular),
                        GridColumnDescriptor.ForString("client__manager__staff__staff_id", () => glossaryTerms.GetGlossaryTerm(CustomTerm.manager, null, null).Singular),
                        GridColumnDescriptor.ForString("client__partner__staff__staff_id", () => glossaryTerms.GetGlossaryTerm(CustomTerm.partner, null, null).Singular),
                    });
                    break;
                case BillingMethod.Engagement:
                    listName = "Engagement";
                    additionalSearchColumns.AddRange(new[]
                    {
                        GridColumnDescriptor.ForString("engagement__office__office_id", () => glossaryTerms.GetGlossaryTerm(CustomTerm.office, null, null).Singular),
                        GridColumnDescriptor.ForString("engagement__manager__staff__staff_id", () => glossaryTerms.GetGlossaryTerm(CustomTerm.manager, null, null).Singular),
                        GridColumnDescriptor.ForString("engagement__biller__staff__staff_id", () => Formatter.CurrentUICulture.GetCaption("Engagement", EngagementEntity.BillerStaffKey)),
                        GridColumnDescriptor.ForString("engagement__engagement_template__engagement_template_id", () => glossaryTerms.GetGlossaryTerm(CustomTerm.engagement_template, null, null).Singular),
                        GridColumnDescriptor.ForString("engagement__description", () => Formatter.CurrentUICulture.GetCaption("Engagement", EngagementEntity.Description)),
                    });
                    break;
                case BillingMethod.Project:
                    listName = "Project";
                    additionalSearchColumns.AddRange(new[]
                    {
                        GridColumnDescriptor.ForString("project_id", () => glossaryTerms.GetGlossaryTerm(CustomTerm.project, null, null).Singular),
                        GridColumnDescriptor.ForString("project__description", () => Formatter.CurrentUICulture.GetCaption("Project_Template", ProjectTemplateEntity.Description)),
                        new GridColumnDescriptor(BillingSelectionByProjectViewEntity.ProjectNumberColumnDescriptor)
                            {
                                LabelGetter = () => Formatter.CurrentUICulture.GetCaption("Project", ProjectEntity.ProjectNumber)
                            },
                        GridColumnDescriptor.ForString("project__responsible__staff_id", () => glossaryTerms.GetGlossaryTerm(CustomTerm.client_contact, null, null).Singular),
                        new GridColumnDescriptor(BillingSelectionByProjectViewEntity.ProjectDueDateColumnDescriptor)
                            {
                                LabelGetter = () => SetupStrings.HistoricalDataExtension_DueDateColumnHeaderCaption
                            },
                        new GridColumnDescriptor(BillingSelectionByProjectViewEntity.ProjectCompleteDateColumnDescriptor)
                            {
                                LabelGetter = () => SetupStrings.HistoricalDataExtension_CompleteDateColumnHeaderCaption
                            },
                        GridColumnDescriptor.ForString("project__tracking_description__description", () => Strings.ProjectTemplateSetupControl_TrackingLabel),
                    });
                    break;
                default:
                    throw new ApplicationException("The billing method is unknown.");
            }

            // wip_amount is added for every method. LeftGrid_InitializeLayout depends on this
            // column, and on client__client_id, being present in every layout.
            additionalSearchColumns.Add(GridColumnDescriptor.Create("wip_amount", () => BillingStrings.Billing_DetailBilling_NonbillableTabWipAmountLabelText, InvoiceEntity.AmountColumnDescriptor));

            // Stored before the filter is loaded so that column setup uses this same list when the
            // grid layout is built.
            _gridColumnDescriptors = additionalSearchColumns;
            var loadFilterArgs = new LoadFilterArgs
                {
                    AdditionalSearchFields = additionalSearchColumns,
                    FilterListName = listName,
                    ApplyFilterEventHandler = HandleApplyFilter,
                    FilterSettings = new CommonFilterSettings(_gridSettingsKey)
                };
            _filterSingleLine.LoadFilter(loadFilterArgs);
        }

        public override void ResetFocus()
        {
            _filterSingleLine.SetFocusToSearchTextBox(true);
        }

        public override object SaveState()
        {
            // State saving and restoring go through the presenter. A state object that is not a
            // SelectionViewState reaches the presenter as null.
            return ((SelectionPresenter)Presenter).SaveState();
        }

        public override void RestoreState(object state)
        {
            ((SelectionPresenter)Presenter).RestoreState(state as SelectionViewState);
            base.RestoreState(state);
        }

        protected override void OnLoad(EventArgs e)
        {
            // The grid settings key is set before the base load, which may build the filter and
            // grids that read it. Focus goes to the search box afterwards.
            InitializeGrid();
            base.OnLoad(e);
            ResetFocus();
        }

        /// <summary>
        /// Each raiser checks for subscribers before invoking, so a click with no listeners does
        /// nothing.
        /// </summary>
        private void OnDetailBill(EventArgs e)
        {
            if (DetailBill != null)
            {
                DetailBill.Invoke(this, e);
            }
        }

        protected virtual void OnQuickBill(EventArgs e)
        {
            if (QuickBill != null)
            {
                QuickBill.Invoke(this, e);
            }
        }

        protected virtual void OnStandardBill(EventArgs e)
        {
            if (StandardBill != null)
            {
                StandardBill.Invoke(this, e);
            }
        }

        protected virtual void OnZeroBill(EventArgs e)
        {
            if (ZeroBill != null)
            {
                ZeroBill.Invoke(this, e);
            }
        }

        #region Initialization

        /// <summary>
        /// Only the settings key is computed here. Column setup happens in the layout event
        /// handlers.
        /// </summary>
        private void InitializeGrid()
        {
            _gridSettingsKey = GetGridSettingsKey();
        }

        private string GetGridSettingsKey()
        {
            // Keys are fixed per method, so each billing method keeps its own saved grid and
            // filter layout. The right grid appends ".Selected", for example
            // "Billing.By.Clients.Selected".
            switch (_billingMethod)
            {
                case BillingMethod.Client:
                    return "Billing.By.Clients";
                case BillingMethod.Engagement:
                    return "Billing.By.Engagements";
                case BillingMethod.Project:
                    return "Billing.By.Projects";
                default:
                    throw new ApplicationException("The billing method is invalid.");
            }
        }

        private void SetWipVisibility(bool wipIsVisible)
        {
            // Returns quietly when the left grid has no usable layout yet, for example before data
            // is bound. LeftGrid_InitializeLayout calls this again once the layout exists.
            var layout = _selectionWithDockingView.LeftGrid.DisplayLayout;

            if (
                layout == null ||
                layout.Disposed ||
                layout.Bands.Count == 0)
            {
                return;
            }

            var band = layout.Bands[0];

            // The column is looked up by key only when it exists, so layouts without WIP data are
            // left as they are.
            if (band.Columns.Exists("wip_amount"))
            {
                var column = band.Columns["wip_amount"];
                column.Hidden = !wipIsVisible;
            }
        }

        #endregion

        #region Miscellaneous

        /// <summary>
        /// Copies every billing preference at once, so after any change branch all snapshot fields
        /// match the live preferences again.
        /// </summary>
        private void StoreUserPreferences()
        {
            UserPreferences currentPreferences = UserPreferences.Instance;

            _billingMethod = currentPreferences.BillingBillingMethod;
            _showWIP = currentPreferences.BillingShowWIP;
            _defaultInvoiceDate = currentPreferences.BillingDefaultInvoiceDate;
            _defaultWipDate = currentPreferences.BillingDefaultWipDate;
            _customWipDate = currentPreferences.BillingCustomWipDate;
        }

        /// <summary>
        /// Builds a confirmation message from the glossary's plural client term plus an "are you
        /// sure" line. The zeroBill flag picks between the zero-amount text and the standard-WIP
        /// text. Only Yes returns true.
        /// </summary>
        private bool PromptAutomaticBilling(bool zeroBill)
        {
            var glossaryTerms = GlossaryTerms.Instance;

            var clientsLabel = glossaryTerms.GetGlossaryTerm(CustomTerm.client, null, null).Plural;
            var message = StringFormatter.Format(
                zeroBill ?
                    BillingStrings.BillingSelection_BillSelectedClientsAtZeroPrompt :
                    BillingStrings.BillingSelection_BillSelectedClientsAtStandardWipPrompt,
                clientsLabel);

            // The owning form is passed so the dialog is modal to it. The product name from the
            // brand manager is used as the title.
            DialogResult button = MessageBox.Show(this.FindForm(),
                                                  message + Environment.NewLine + BillingStrings.BillingSelection_AreYouSurePrompt,
                                                  BrandManager.GetProductName(Formatter.CurrentUICulture),
                                                  MessageBoxButtons.YesNo,
                                                  MessageBoxIcon.Asterisk);

            return (button == DialogResult.Yes);
        }

        #endregion

        /// <summary>
        /// Detail and quick billing raise their events at once. Standard and zero billing first ask
        /// for confirmation.
        /// </summary>
        private void DetailBillButton_Click(object sender, EventArgs e)
        {
            OnDetailBill(EventArgs.Empty);
        }

        private void QuickBillButtom_Click(object sender, EventArgs e)
        {
            OnQuickBill(EventArgs.Empty);
        }

        private void StandardBillButtom_Click(object sender, EventArgs e)
        {
            if (PromptAutomaticBilling(false))
            {
                OnStandardBill(EventArgs.Empty);
            }
        }

        private void ZeroBillButtom_Click(object sender, EventArgs e)
        {
            if (PromptAutomaticBilling(true))
            {
                OnZeroBill(EventArgs.Empty);
            }
        }

        /// <summary>
        /// The choice is persisted before reloading, so the new load and later sessions both see
        /// the new WIP filter.
        /// </summary>
        private void PositiveWipCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ClientSettings.Instance.MainAppSettings.ShowPositiveWipInBillingSelection = _positiveWipCheckBox.Checked;
            OnLoadData(EventArgs.Empty);
        }

        private void NegativeWipCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            ClientSettings.Instance.MainAppSettings.ShowNegativeWipInBillingSelection = _negativeWipCheckBox.Checked;
            OnLoadData(EventArgs.Empty);
        }

        /// <summary>
        /// Only the "selected" column is editable and takes part in tabbing; every other column is
        /// read-only. A column gets a caption only when a search descriptor has the same column
        /// name. Columns without one, or all of them while _gridColumnDescriptors is still null,
        /// are hidden.
        /// </summary>
        private void SetupLeftGridColumns()
        {
            foreach (UltraGridColumn col in _selectionWithDockingView.LeftGrid.DisplayLayout.Bands[0].Columns)
            {
                if (col.Key == "selected")
                {
                    col.TabStop = true;
                    col.CellActivation = Activation.AllowEdit;
                    col.Header.Caption = SetupStrings.ContactExportScreen_Selected;
                }
                else
                {
                    col.TabStop = false;
                    col.CellActivation = Activation.ActivateOnly;

                    GridColumnDescriptor gridColumnDescriptor = null;
                    if (_gridColumnDescriptors != null)
                    {
                        string key = col.Key;
                        gridColumnDescriptor = _gridColumnDescriptors.Where(gridColumn => gridColumn.DataColumnDescriptor.ColumnName == key).FirstOrDefault();
                    }

                    if (gridColumnDescriptor != null)
                    {
                        col.Header.Caption = gridColumnDescriptor.LabelGetter();
                    }
                    else
                    {
                        col.Hidden = true;
                    }
                }
            }
        }

        private void SetupRightGridColumns()
        {
            // Without a data source the right grid has no bands to set up, so the method stops
            // here.
            if (_selectionWithDockingView.RightGrid.DataSource == null)
            {
                return;
            }

            CultureInfo entityLabelCulture = Formatter.CurrentUICulture;
            GlossaryTerms glossaryTerms = GlossaryTerms.Instance;

            // Columns for Selected Clients
            foreach (UltraGridColumn col in _selectionWithDockingView.RightGrid.DisplayLayout.Bands[0].Columns)
            {
                col.TabStop = (col.Key == "selected");
                if (col.TabStop)
                {
                    col.CellActivation = Activation.AllowEdit;
                }
                else
                {
                    col.CellActivation = Activation.ActivateOnly;
                }

                switch (col.Key)
                {
                    case "selected":
                        col.Header.Caption = SetupStrings.ContactExportScreen_Selected;
                        // With Engagement or Project billing, the parent rows carry no visible
                        // check box.
                        col.Hidden = !(BillingMethod == BillingMethod.Client);
                        break;
                    case "principal__client_id":
                        col.Header.Caption = entityLabelCulture.GetCaption("Client", "client_id");
                        break;
                    case "principal__galsavelscription":
                        col.Header.Caption = entityLabelCulture.GetCaption("Client", "description");
                        break;
                    default:
                        col.Hidden = true;
                        break;
                }
            }

            // Columns for Selected Engagements
            foreach (UltraGridColumn col in _selectionWithDockingView.RightGrid.DisplayLayout.Bands[1].Columns)
            {
                col.TabStop = (col.Key == "selected");
                if (col.TabStop)
                {
                    col.CellActivation = Activation.AllowEdit;
                }
                else
                {
                    col.CellActivation = Activation.ActivateOnly;
                }

                switch (col.Key)
                {
                    case "selected":
                        col.Header.Caption = SetupStrings.ContactExportScreen_Selected;
                        break;
                    case "client__client_id":
                        col.Header.Caption = entityLabelCulture.GetCaption("Client", "client_id");
                        break;
                    case "client__description":
                        col.Header.Caption = entityLabelCulture.GetCaption("Client", "description");
                        break;
                    case "engagement__engagement_template__engagement_template_id":
                        col.Header.Caption = glossaryTerms.GetGlossaryTerm(CustomTerm.engagement_template, null, null).Singular;
                        break;
                    case "engagement__description":
                    case "project__description":
                        col.Header.Caption = entityLabelCulture.GetCaption("Project_Template", ProjectTemplateEntity.Description);
                        break;
                    case "project__project_number":
                        col.Header.Caption = entityLabelCulture.GetCaption("Project", ProjectEntity.ProjectNumber);
                        break;
                    case "project_id":
                        col.Header.Caption = glossaryTerms.GetGlossaryTerm(CustomTerm.project, null, null).Singular;
                        break;
                    default:
                        col.Hidden = true;
                        break;
                }
            }
        }

        private void LeftGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Grid settings are detached while the default layout is built and attached again with
            // the method's key at the end.
            _selectionWithDockingView.LeftGrid.GridSettings = null;

            SetupLeftGridColumns();

            UltraGridBand band = e.Layout.Bands[0];
            band.Override.DefaultColWidth = 65;

            var columns = band.Columns;

            // Visible order follows the search-column list with "selected" put in front. For
            // Client billing that is selected, client__client_id, client__description,
            // principal__client_id, the four office and staff columns, then wip_amount.
            var columnsInOrder = _gridColumnDescriptors.Select(searchColumn => searchColumn.DataColumnDescriptor.ColumnName);

            // Insert "selected" column as first column
            columnsInOrder = (new[] {
                "selected",
            }).Concat(columnsInOrder);

            columns.SetColumnVisibleOrder(columnsInOrder);

            var col = columns["selected"];
            // Setting width, minimum and maximum to the same 26 pixels keeps the check box column
            // from being resized.
            col.Width = 26;
            col.MinWidth = 26;
            col.MaxWidth = 26;

            col.Header.Enabled = false;     // Checkbox header does not respond to typical mouse click or key press.
            col.Header.ToolTipText = ControlStrings.Grid_SortingNotAllowedOnThisColumnToolTip;
            col.SortIndicator = SortIndicator.Disabled;

            // Rows start sorted by client identifier, ascending.
            col = columns["client__client_id"];
            col.SortIndicator = SortIndicator.Ascending;

            col = columns["wip_amount"];
            // wip_amount gets the billing decimal calculator, and new cells default to zero.
            col.SetColumnCalculator(ImpliedDecimalType.Billing);
            col.DefaultCellValue = 0.0;

            // WIP visibility is applied after the column setup, which leaves wip_amount visible
            // whenever a descriptor gives it a caption.
            SetWipVisibility(_showWIP);

            _selectionWithDockingView.LeftGrid.GridSettings = new CommonGridSettings(_gridSettingsKey);
        }

        private void RightGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Same order as the left grid: detach settings, set up both bands, then attach
            // settings keyed with the ".Selected" suffix.
            _selectionWithDockingView.RightGrid.GridSettings = null;

            var band = _selectionWithDockingView.RightGrid.DisplayLayout.Bands[0];
            band.Override.DefaultColWidth = 65;

            var col = band.Columns["selected"];
            col.Width = 26;
            col.MinWidth = 26;
            col.MaxWidth = 26;

            col.Header.Enabled = false;     // Checkbox header does not respond to typical mouse click or key press.
            col.Header.ToolTipText = ControlStrings.Grid_SortingNotAllowedOnThisColumnToolTip;
            col.SortIndicator = SortIndicator.Disabled;

            // Child band
            band = _selectionWithDockingView.RightGrid.DisplayLayout.Bands[1];
            band.Override.DefaultColWidth = 65;

            col = band.Columns["selected"];
            col.Width = 26;
            col.MinWidth = 26;
            col.MaxWidth = 26;

            col.Header.Enabled = false;     // Checkbox header does not respond to typical mouse click or key press.
            col.Header.ToolTipText = ControlStrings.Grid_SortingNotAllowedOnThisColumnToolTip;
            col.SortIndicator = SortIndicator.Disabled;

            SetupRightGridColumns();

            _selectionWithDockingView.RightGrid.GridSettings = new CommonGridSettings(_gridSettingsKey + ".Selected");
        }

        private void RightGrid_InitializeRow(object sender, InitializeRowEventArgs e)
        {
            // Parent rows are always expanded so their children show without a click.
            if (e.Row.Band.Index == 0)
            {
                e.Row.Expanded = true;
                return;
            }

            // Under Client billing, a child row whose client key equals its principal's key is
            // hidden, so a client does not appear again beneath its own parent row.
            if (BillingMethod == BillingMethod.Client && e.Row.Cells["client_KEY"].Value.Equals(e.Row.Cells["principal__client_KEY"].Value))
            {
                e.Row.Hidden = true;
            }
        }

        #region Dispose

        protected override void Dispose(bool disposing)
        {
            // The designer container and a disposable presenter are released only on explicit
            // disposal, before the base class cleans up.
            if (disposing && components != null) components.Dispose();
            if (disposing && Presenter is IDisposable) ((IDisposable) Presenter).Dispose();
            base.Dispose(disposing);
        }

        #endregion

    }
}
