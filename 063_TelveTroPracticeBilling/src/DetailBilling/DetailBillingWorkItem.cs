/*
 * Builds and runs the detail billing screen. OnRunStarted adds a billing table set to the shared
 * DataSet, creates the InvoiceModel, shows the context view and creates the main presenter, the
 * context list and the tabs, some of them only for users with the right privileges. Later calls
 * find the presenter, model and tabs through fixed string keys in Items, so those keys must match
 * the ones used when adding them. Activating a tab recalculates surcharges and taxes when the
 * model asks for it, reloads that tab and sets its focus. Dirty changes on the model reach the
 * presenter and the SetDirtyFlag subscribers, and global settings handlers are attached on start
 * and detached in Dispose.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Services;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.AppCommon.ContextView;
using TelveTro.Practice.AppCommon.WorkItems;
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Billing.TypedDataSets;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.SmartParts;
using Microsoft.Practices.CompositeUI.Utility;
using Microsoft.Practices.CompositeUI.WinForms;
using Microsoft.Practices.ObjectBuilder;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Billing.DetailBilling
{
    /// <summary>
    /// Members that use an Items lookup without a null check expect OnRunStarted to have added that
    /// item first; the ones that check the presenter for null do nothing before the run.
    /// </summary>
    public class DetailBillingWorkItem : ContextViewWorkItem
    {
        private string _viewsWorkSpaceName;
        /// <summary>
        /// True only while ShowProperStartupTab switches tabs from code, so
        /// TabWorkspace_Deselecting skips the compose save for that switch and saves only when the
        /// user leaves the tab.
        /// </summary>
        private bool _showingProperStartUpTab;
        private bool _printOnSave;
        /// <summary>
        /// The invoices being billed; the presenter constructor receives them in OnRunStarted, and
        /// the setter hands them to the presenter again after that.
        /// </summary>
        private List<InvoiceInfo> _invoiceInfos;

        /// <summary>
        /// Tab views are kept so PerformTranslation can retitle them; the links and custom fields
        /// tabs stay null without their privileges, and SetTitle skips nulls.
        /// </summary>
        private SummaryView _summaryTab;
        private TimeExpenseView _timeExpenseTab;
        private NonbillableView _nonbillableTab;
        private LinksView _linksTab;
        private CustomFieldsView _customFieldsTab;
        private ComposeInvoiceView _composeTab;
        private PreviewInvoiceView _previewTab;

        /// <summary>
        /// Raised only by MarkViewAsDirty, carrying the new dirty value to subscribers in
        /// descendant work items.
        /// </summary>
        [EventPublication("SetDirtyFlag", PublicationScope.Descendants)]
        public event EventHandler<DataEventArgs<bool>> SetDirtyFlag;

        public bool PrintOnSave
        {
            get { return _printOnSave; }
            set { _printOnSave = value; }
        }

        public string ViewsWorkSpaceName
        {
            get { return _viewsWorkSpaceName; }
            set { _viewsWorkSpaceName = value; }
        }

        public List<InvoiceInfo> InvoiceInfos
        {
            get { return this._invoiceInfos; }
            // Before the run there is no presenter, so the list is only stored; after the run the
            // selection, a rebuilt context list dataset and the first grid row are refreshed as
            // well.
            set
            {
                this._invoiceInfos = value;
                if (this.Items.Get<DetailBillingPresenter>("presenter") != null)
                {
                    this.Items.Get<DetailBillingPresenter>("presenter").SelectedInvoices = value;
                    // This context list presenter exists only to build a dataset for the new
                    // selection; unlike the one in InitializeContextList it is not added to Items.
                    DetailBillingContextListPresenter contextListPresenter = new DetailBillingContextListPresenter(null, this.InvoiceInfos);
                    this.Items.Get<DetailBillingPresenter>("presenter").ContextListDataSet = contextListPresenter.DataSet;

                    AppCommon.ContextView.ContextView contextView = this.ContextView as AppCommon.ContextView.ContextView;

                    if (contextView != null)
                    {
                        // Grid settings under the fixed key are assigned only when the grid has
                        // none, so existing settings are kept.
                        if (contextView._contextList._smartGrid.GridSettings == null)
                            contextView._contextList._smartGrid.GridSettings =
                                new CommonGridSettings("Billing.Detail.Context.List");

                        // An empty list activates no row.
                        if (contextView._contextList._smartGrid.Rows.Count > 0)
                            contextView._contextList._smartGrid.Rows[0].Activate();
                    }
                }
            }
        }

        /// <summary>
        /// The base class gets the host workspace name set through ViewsWorkSpaceName, which
        /// OnRunStarted also uses to show the view.
        /// </summary>
        public override string WorkSpaceName
        {
            get { return this.ViewsWorkSpaceName; }
        }

        public bool SaveInvoice()
        {
            // False without a presenter; otherwise the presenter's own Save result is returned,
            // and the short circuit keeps Save from being called on null.
            return this.Items.Get<DetailBillingPresenter>("presenter") != null &&
                   this.Items.Get<DetailBillingPresenter>("presenter").Save();
        }

        public void ShowProperStartupTab()
        {
            this._showingProperStartUpTab = true;
            try
            {
                // The comparison is ordinal and case sensitive, so any value except exactly
                // "Summary" opens Time and Expense; for example "summary" opens Time and Expense.
                if (!(UserPreferences.Instance.BillingStartupTab.Equals("Summary", StringComparison.Ordinal)))
                {
                    this.Workspaces["detailWorkspace"].Activate(this.Items.Get<TimeExpenseView>("TimeExpenseTab"));
                }
                else
                {
                    this.Workspaces["detailWorkspace"].Activate(this.Items.Get<SummaryView>("SummaryTab"));
                }
            }
            finally
            {
                // Reset in finally so that a failed activation does not leave the flag set and
                // stop later compose saves.
                this._showingProperStartUpTab = false;
            }
        }

        public void ClearInvoice()
        {
            if (this.Items.Get<DetailBillingPresenter>("presenter") != null)
            {
                this.Items.Get<DetailBillingPresenter>("presenter").ClearInvoice();
            }
        }

        public void ReloadInvoiceFormats()
        {
            this.Items.Get<SummaryView>("SummaryTab").ReloadInvoiceFormats();
        }

        public void ReloadInvoices()
        {
            if (this.Items.Get<DetailBillingPresenter>("presenter") != null)
            {
                this.Items.Get<DetailBillingPresenter>("presenter").ForceRefreshOfLoadedInvoices(true);
            }
        }

        public void SetDefaultFocus(bool returningToScreen)
        {
            object activeView = Workspaces["detailWorkspace"].ActiveSmartPart;

            // If returning to screen then don't go back to compose or preview if currently active
            if (returningToScreen &&
                (activeView == Items.Get<ComposeInvoiceView>("ComposeTab") ||
                 activeView == Items.Get<PreviewInvoiceView>("PreviewTab")))
            {
                ShowProperStartupTab();
                return;
            }

            // Default focus for each tab
            if (activeView == Items.Get<SummaryView>("SummaryTab"))
            {
                Items.Get<SummaryView>("SummaryTab").ResetFocus();
            }
            else if (activeView == Items.Get<TimeExpenseView>("TimeExpenseTab"))
            {
                Items.Get<TimeExpenseView>("TimeExpenseTab").MoveToDefaultPosition();
            }
            else if (activeView == Items.Get<NonbillableView>("NonbillableTab"))
            {
                Items.Get<NonbillableView>("NonbillableTab").MoveToDefaultPosition();
            }
        }

        /// <summary>
        /// The presenter flag is set first, then subscribers of SetDirtyFlag hear the same value.
        /// </summary>
        private void MarkViewAsDirty(bool dirty)
        {
            // Mark the presenter as dirty or not dirty
            if (this.Items.Get<DetailBillingPresenter>("presenter") != null)
            {
                this.Items.Get<DetailBillingPresenter>("presenter").IsDirty = dirty;
            }

            if (this.SetDirtyFlag != null)
            {
                this.SetDirtyFlag(this, new DataEventArgs<bool>(dirty));
            }
        }

        /// <summary>
        /// The order matters: the model exists before the presenter that takes it, the presenter is
        /// in Items before the tabs that use it, and the activation handler is attached only after
        /// every tab has been added.
        /// </summary>
        protected override void OnRunStarted()
        {
            base.OnRunStarted();

            DataSet dataSet = this.State["DataSet"] as DataSet;

            // Merging the empty typed dataset adds its tables to the shared DataSet; without a
            // DataSet in State this step is skipped.
            if (dataSet != null)
            {
                dataSet.Merge(new DetailBillingDataSet());
            }

            // Object that holds the invoice data that is bound to the views
            InvoiceModel invoiceModel = new InvoiceModel();
            // The model is stored in State, which the Invoice property reads, and in Items, which
            // the handlers read.
            invoiceModel.PropertyChanged += Invoice_PropertyChanged;
            this.State["InvoiceModel"] = invoiceModel;
            this.Items.Add(invoiceModel, "InvoiceModel");
          
            this.State["DetailBillingWorkItem"] = this;

            // Main view that contains context list and underlying tabs
            this.ContextView = this.Items.AddNew<DetailBillingView>("DetailBillingView");
            // ViewsWorkSpaceName must name an existing workspace before the run, because it is
            // read here.
            this.Workspaces[this.ViewsWorkSpaceName].Show(this.ContextView,
                new SmartPartInfo(BillingStrings.DetailBillingScreen_OutlookNavPanelHeaderLabelText, ""));

            // Initialize the presenter for the view
            DetailBillingPresenter presenter = new DetailBillingPresenter(this.ContextView, BillingStrings.DetailBilling_BillingSelectionTab,
                                                                          this.InvoiceInfos, invoiceModel);
            this.Items.Add(presenter, "presenter");
            presenter.ViewsWorkSpaceName = this.ViewsWorkSpaceName;
            presenter.WorkItem = this;
            // IsInitializing stays true while the tabs are created and is cleared once all of them
            // are added.
            presenter.IsInitializing = true;

            // Load the context list and add it to the context presenter
            this.InitializeContextList(presenter);

            // Define and add tabs to the WorkSpace
            _summaryTab = this.AddTabToView<SummaryView>("SummaryTab", BillingStrings.DetailBilling_SummaryTab, false, presenter);
            _timeExpenseTab = this.AddTabToView<TimeExpenseView>("TimeExpenseTab",
                BillingStrings.DetailBilling_TimeAndExpenseTab, false, presenter);
            _nonbillableTab = this.AddTabToView<NonbillableView>("NonbillableTab",
                BillingStrings.DetailBilling_NonbillableTab, false, presenter);

            // Without these privileges the tab is not created, its field stays null and its Items
            // lookups return nothing.
            if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Billing_Links_View))
            {
                _linksTab = this.AddTabToView<LinksView>("LinksTab",
                    Practice.Presentation.Setup.SetupStrings.ClientSetupControl_Links, false, presenter);
            }

            if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Billing_CustFields_View))
            {
                _customFieldsTab =
                    this.AddTabToView<CustomFieldsView>("CustomFieldsTab",
                        Practice.Presentation.Setup.SetupStrings.ClientSetupControl_CustomFields, false, presenter);
            }

            // Compose and preview use the overload that creates their own presenter type instead
            // of sharing the main presenter.
            _composeTab = this.AddTabToView<ComposeInvoiceView, ComposeInvoicePresenter>("ComposeTab",
                BillingStrings.DetailBilling_ComposeTab, false);
            _previewTab = this.AddTabToView<PreviewInvoiceView, PreviewInvoicePresenter>("PreviewTab",
                BillingStrings.DetailBilling_PreviewTab, false);

            presenter.IsInitializing = false;

            this.Workspaces["detailWorkspace"].SmartPartActivated += this.WorkItemDetailBilling_SmartPartActivated;

            // Activate the proper tab
            this.ShowProperStartupTab();


            ((TabWorkspace)this.Workspaces["detailWorkspace"]).Deselecting += this.TabWorkspace_Deselecting;
            UserPreferences.Instance.UserPreferencesChanged += Instance_UserPreferencesChanged;
            // Removing the handler before adding it keeps a repeated run from subscribing it twice
            // to the shared event.
            FirmSettings.FirmSettingsChanged -= FirmSettings_FirmSettingsChanged;
            FirmSettings.FirmSettingsChanged += FirmSettings_FirmSettingsChanged;
        }

        /// <summary>
        /// Titles are set again from the resource strings; SetTitle passes ActivateTab false, so
        /// renaming a tab does not switch to it.
        /// </summary>
        public void PerformTranslation()
        {
            IWorkspace detailWorkspace = this.Workspaces["detailWorkspace"];
            SetTitle(detailWorkspace, _summaryTab, BillingStrings.DetailBilling_SummaryTab);
            SetTitle(detailWorkspace, _timeExpenseTab, BillingStrings.DetailBilling_TimeAndExpenseTab);
            SetTitle(detailWorkspace, _nonbillableTab, BillingStrings.DetailBilling_NonbillableTab);
            SetTitle(detailWorkspace, _linksTab, Practice.Presentation.Setup.SetupStrings.ClientSetupControl_Links);
            SetTitle(detailWorkspace, _customFieldsTab, Practice.Presentation.Setup.SetupStrings.ClientSetupControl_CustomFields);
            SetTitle(detailWorkspace, _composeTab, BillingStrings.DetailBilling_ComposeTab);
            SetTitle(detailWorkspace, _previewTab, BillingStrings.DetailBilling_PreviewTab);
        }

        private static void SetTitle(IWorkspace detailWorkspace, object tab, string title)
        {
            if (tab != null)
            {
                detailWorkspace.ApplySmartPartInfo(tab, new TabSmartPartInfo() { Title = title, ActivateTab = false });
            }
        }

        /// <summary>
        /// The preference and firm settings events live outside this work item, so the handlers are
        /// removed to stop them running on a disposed work item.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                UserPreferences.Instance.UserPreferencesChanged -= Instance_UserPreferencesChanged;
                FirmSettings.FirmSettingsChanged -= FirmSettings_FirmSettingsChanged;
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Null when State holds no InvoiceModel, for example before OnRunStarted.
        /// </summary>
        private InvoiceModel Invoice
        {
            get { return this.State["InvoiceModel"] as InvoiceModel; }
        }

        /// <summary>
        /// The presenter gets both the context list presenter and its dataset, and the list
        /// presenter is kept in Items under "ContextListPresenter".
        /// </summary>
        private void InitializeContextList(ContextPresenter presenter)
        {
            DetailBillingContextListPresenter contextListPresenter = new DetailBillingContextListPresenter(null,
                this.InvoiceInfos);
            this.Items.Add(contextListPresenter, "ContextListPresenter");

            presenter.ContextListPresenterBase = contextListPresenter;
            presenter.ContextListDataSet = contextListPresenter.DataSet;
        }

        private void Instance_UserPreferencesChanged(object sender, EventArgs e)
        {
            // Check if the new date type requires that we get back datasets from the server
            // and refresh open views with the new data
            if (this.Items.Get<InvoiceModel>("InvoiceModel").ResolveWipDate())
            {
                this.ReloadDataForActiveSmartPart(this.Workspaces["detailWorkspace"].ActiveSmartPart);
            }

            // The project column visibility on both grid tabs is updated on every preference
            // change, whether or not data was reloaded.
            this.Items.Get<TimeExpenseView>("TimeExpenseTab").ShowHideProjectColumns();
            this.Items.Get<NonbillableView>("NonbillableTab").ShowHideProjectColumns();
        }

        private void FirmSettings_FirmSettingsChanged(object sender, EventArgs e)
        {
            Items.Get<InvoiceModel>("InvoiceModel").UpdateReference(null);
        }

        private void TabWorkspace_Deselecting(object sender, TabControlCancelEventArgs e)
        {
            // Save invoice in work flow
            ComposeInvoiceView composeView = this.Items.Get<ComposeInvoiceView>("ComposeTab");

            if (composeView != null)
            {
                // The compose view sits inside a tab page, so comparing its Parent with the tab
                // being left tells whether the user is leaving compose.
                if (e.TabPage == composeView.Parent && !_showingProperStartUpTab)
                {
                    composeView.SaveComposedInvoice();
                }
            }
        }

        private void WorkItemDetailBilling_SmartPartActivated(object sender, WorkspaceEventArgs e)
        {
            // Passing false means activation never takes the return-to-screen path in
            // SetDefaultFocus.
            this.ReloadDataForActiveSmartPart(e.SmartPart);
            SetDefaultFocus(false);
        }

        private void ReloadDataForActiveSmartPart(object activeSmartPart)
        {
            // Check if we need to recalc surcharges and taxes before displaying summary
            if (this.Items.Get<InvoiceModel>("InvoiceModel").NeedToRecalcSurchargesAndTaxes)
            {
                this.Items.Get<InvoiceModel>("InvoiceModel").CalculateSurchargeAndTaxes();
            }

            // Reload data in the currently active tab of the WorkSpace
            if (activeSmartPart == this.Items.Get<SummaryView>("SummaryTab"))
            {
                this.Items.Get<SummaryView>("SummaryTab").ReloadData();
            }
            else if (activeSmartPart == this.Items.Get<TimeExpenseView>("TimeExpenseTab"))
            {
                this.Items.Get<TimeExpenseView>("TimeExpenseTab").ReloadData();
            }
            else if (activeSmartPart == this.Items.Get<NonbillableView>("NonbillableTab"))
            {
                this.Items.Get<NonbillableView>("NonbillableTab").ReloadData();
            }
            else if (activeSmartPart == this.Items.Get<LinksView>("LinksTab"))
            {
                this.Items.Get<LinksView>("LinksTab").ReloadData();
            }
            else if (activeSmartPart == this.Items.Get<CustomFieldsView>("CustomFieldsTab"))
            {
                this.Items.Get<CustomFieldsView>("CustomFieldsTab").ReloadData();
            }
            else if (activeSmartPart == this.Items.Get<ComposeInvoiceView>("ComposeTab"))
            {
                this.Items.Get<ComposeInvoiceView>("ComposeTab").ReloadData();
            }
            else if (activeSmartPart == this.Items.Get<PreviewInvoiceView>("PreviewTab"))
            {
                this.Items.Get<PreviewInvoiceView>("PreviewTab").ReloadData();
            }
        }

        private void Invoice_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to other properties are ignored.
            if (e.PropertyName.Equals("IsDirty", StringComparison.Ordinal))
            {
                // Handles tabs that are shared between workitems (OpenInvoice and DetailBilling)
                // Only mark the tab as dirty if the invoice is a DetailBilling invoice with applications
                InvoiceModel model = this.Invoice;
                // Without a model, or for an invoice that is not editable with applications, the
                // dirty state is not passed on.
                if (model != null && model.IsEditableInvoiceWithApplications)
                {
                    this.MarkViewAsDirty(model.IsDirty);
                }
            }
        }
    }
}
