using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Controls.SmartControls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.AppCommon.ContextView;
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;

using Infragistics.Win.UltraWinGrid;

using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;
using Microsoft.Practices.CompositeUI.WinForms;

namespace TelveTro.Practice.Billing.DetailBilling
{
	public class DetailBillingPresenter : ContextPresenter
	{
		#region Private Fields

		InvoiceDataAdapterSet _commonDataAdapters = new InvoiceDataAdapterSet();

		readonly InvoiceModel _invoice;
		List<InvoiceInfo> _invInfoSelections;
		int _currentInvoiceKey;

		/// <summary>
		/// Cache of loaded invoice data sets, keyed by invoice key. Entries are dropped on every
		/// reload and re-keyed in UpdateView once a save assigns the final key.
		/// </summary>
		readonly Dictionary<int, DataSet> _invoices = new Dictionary<int, DataSet>();
		/// <summary>
		/// Maps a client key to the user's recurring-bill answer, so each client is asked at most
		/// once until the selections change. Values are expected to be bool; anything else is
		/// treated as "do not bill".
		/// </summary>
		readonly Hashtable _processedRecurringBillClients = new Hashtable(); // tuple of {clientKey, allowBillingOnClient} => {int, bool}

		bool _navigateToNextRowAfterSave = true;
		bool _clearingInvoiceBeforeLeavingScreen; //fix issue 4418 - don't attempt to load other invoice screen when leaving this screen
		bool _isInitializing;
		bool _cancelledLastInvoice;
		string _viewsWorkSpaceName;
		/// <summary>
		/// Snapshot of the data set as it stood before any invoice was loaded. Each invoice load
		/// and each post-save reload starts by merging this snapshot, so it must not be edited in
		/// place.
		/// </summary>
		DataSet _originalUberDataSet;

		readonly DynamicallyBindable<bool> _markingAsPrinted = new DynamicallyBindable<bool>(false);
		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="DetailBillingPresenter"/> class.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="name">The name.</param>
		/// <param name="invInfoSelections">The inv info selections.</param>
		/// <param name="invoice">The invoice.</param>
		public DetailBillingPresenter(IContextView view, string name, List<InvoiceInfo> invInfoSelections, InvoiceModel invoice)
			: base(view, name)
        {
            _invoice = invoice;

			_disableRecordDuringNavigation = false;
			_invInfoSelections = invInfoSelections;
			_currentInvoiceKey = -1;
			PrimaryKeyFieldName = "invoice_key";
			//add the event handler to the OnBeforeContextListRowChanged
			var detailBillingView = view as DetailBillingView;
			if (detailBillingView != null)
			{
				detailBillingView.ContextList.OnBeforeContextListRowChange +=
					new CancelEventHandler(ContextList_OnBeforeContextListRowChange);
			}
		}

		/// <summary>
		/// this property is true when the screen is initializing and will prevent the firing of unwanted events.
		/// </summary>
		public bool IsInitializing { get { return _isInitializing; } set { _isInitializing = value; } }

		/// <summary>
		/// Get/Sets the name of the billing selections workspace
		/// </summary>
		public string ViewsWorkSpaceName { get { return _viewsWorkSpaceName; } set { _viewsWorkSpaceName = value; } }

		/// <summary>
		/// get the selected invoices
		/// </summary>
		public List<InvoiceInfo> SelectedInvoices {
			get { return _invInfoSelections; }
			set 
			{
				_invInfoSelections = value;
				// The cache belongs to the old selection and has to be discarded. The screen is
				// not reloaded here, and the recurring-bill answers are reset so that the new set
				// of clients gets asked again.
				ForceRefreshOfLoadedInvoices(false);
				_cancelledLastInvoice = false;
				_processedRecurringBillClients.Clear();
			}
		}


		bool _forceOkayToLeaveCurrentRecord;
		/// <summary>
		/// This is used to force the 'OkayToLeaveCurrentRecord' method to always return true. Please use sparingly, this 
		/// is normally not used, but is needed for save after print preview and creation of recurring bill "invoice". This 
		/// was not in the previous implementation, and does solve some issues as a result. This was not used in the previous
		/// implementation because of weirdness with DetailBilling and the workspace name.
		/// </summary>
		public bool ForceOkayToLeaveCurrentRecord
		{
			get { return _forceOkayToLeaveCurrentRecord; }
			set { _forceOkayToLeaveCurrentRecord = value; }
		}

		/// <summary>
		/// Used when saving invoices to force the navigate
		/// to the next row to not be executed. Resets back to true after save
		/// is completed.
		/// </summary>
		public bool NavigateToNextRowAfterSave
		{
			get { return _navigateToNextRowAfterSave; }
			set { _navigateToNextRowAfterSave = value; }
		}

		#region EventPublications
		/// <summary>
		/// This is used to go back to original screen in a keyboard-independent manner.
		/// </summary>
		[EventPublication("ShowOriginalBillingScreen", PublicationScope.Descendants)]
		public event EventHandler<DataEventArgs<BillingSelectionPresenter.OriginalBillingParameters>> ShowOriginalBillingScreen;

		#endregion

		/// <summary>
		/// This method is overridden to force the calculations to occur BEFORE the save. This avoids
		/// issues with the printing after save.
		/// </summary>
		/// <exception cref="ArgumentNullException">UberDataSet is null</exception>
		public override void PrepareDataForSave()
		{
			// This was added to avoid calling this calculation because the free form invoice screen is about
			// to redo it on the counts that it know about ... but it won't cause harm since it will continue to say that 
			// this method needs to be run.
			if (_invoice.NeedToRecalcSurchargesAndTaxes)
			{
				_invoice.CalculateSurchargeAndTaxes();
			}

		_invoice.PrepareForSave();
		}

        internal void ClearInvoice()
        {
            // clear any staged data from the summary/timeexpenses - note by not clearing Invoice's row they will not be reloaded
            var c = WorkItem.Workspaces["detailWorkspace"].ActiveSmartPart;
            var timeExpenseView = WorkItem.Items.Get<TimeExpenseView>("TimeExpenseTab");
            var nonbillableView = WorkItem.Items.Get<NonbillableView>("NonbillableTab");
            var summaryView = WorkItem.Items.Get<SummaryView>("SummaryTab");
            var customFieldsView = WorkItem.Items.Get<CustomFieldsView>("CustomFieldsTab");
            if (c == timeExpenseView)
            {
                timeExpenseView.ClearData();
            }
            else if (c == nonbillableView)
            {
                nonbillableView.ClearData();
            }
            else if (c == summaryView)
            {
                summaryView.ClearData();
            }
            else if (c == customFieldsView)
            {
                customFieldsView.ClearData();
            }

            // put all the rows from the current invoice into our workurbserDataSet but make sure we are still using the same invoice since _uberDataSet is a ref to a portion of it
            _uberDataSet.Clear();
            _uberDataSet.Merge(_invoices[_currentInvoiceKey]);
            _invoice.UseFirstInvoiceRow(_uberDataSet);

            // now force all screens to reload from the original invoice datarow
            _invoice.IsDirty = false;
            IsDirty = false;
            // These two flags must surround the cancel call. The first makes RefreshView return
            // before navigating, and the second makes _view_OnEdit skip going back to the
            // selection screen. Both are reset in reverse order afterwards.
            _clearingInvoiceBeforeLeavingScreen = true;
	        _determiningIfOkayToLeaveRecord = true;
            _view_OnCancel(null, null);
	        _determiningIfOkayToLeaveRecord = false;
            _clearingInvoiceBeforeLeavingScreen = false;
        }

		internal void ForceRefreshOfLoadedInvoices(bool forceReloadOfScreen)
		{
			var gridView = InvoiceListGrid;
			if(gridView == null)
				throw new InvalidOperationException("The invoice list grid cannot be null.");

			// A ConstraintException removes the grid row of the current invoice and retries the
			// whole reload. Each retry leaves one fewer row, so the loop ends once the load
			// succeeds or no rows remain. With no rows left, the recoverable exception is thrown
			// instead.
			bool retry = true;
			while(retry)
			{
				retry = false;
				try
				{
					_invoices.Clear();
					_currentInvoiceKey = -1;
					if (forceReloadOfScreen)
					{
						if (gridView.Rows.Count > 0)
						{
							HandleNavigationEvent(this);
						}
						else
						{
							MessageBox.Show(SmartPart.SmartPanel,
								BillingStrings.DetailBillingPresenter_ErrorLoadingInvoicePrompt,
								BrandManager.GetProductName(Formatter.CurrentUICulture), 
								MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
							throw new RecoverableShowScreenException(BillingStrings.DetailBillingPresenter_ErrorLoadingInvoicePrompt);
						}
					}
				}
				catch(ConstraintException)
				{
					RemoveInvoiceRow(_invoice.InvoiceKEY);
					retry = true;
				}
			}
		}

		internal void MarkInvoiceAsPrinted()
		{
			if(_invoice == null)
				throw new InvalidOperationException("The invoice object cannot be null. ");
			if(_invoice.Printed)
				return;
			_invoice.Printed = true;
			// The flag is true only for the duration of the save, so HandleSuccesfulSave skips
			// closing the tabs, saving payment applications and printing again.
			using(_markingAsPrinted.BoundTo(true))
				Save();
		}

		#region method overrides
		/// <summary>
		/// Handles the navigation event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		protected override void HandleNavigationEvent(object sender)
		{
			if (IsInitializing) { return; }

			// A cancel sets this flag just before the base class navigates back to the same row.
			// That one navigation is swallowed so the cancelled invoice is not reloaded a second
			// time.
			if(_cancelledLastInvoice)
			{
				_cancelledLastInvoice = false;
				return;
			}

			var savedCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

			this.IsDirty = false;
			
			var gridView = InvoiceListGrid;
			if(gridView == null)
				throw new InvalidOperationException("The invoice list grid cannot be null.");

			// Falls back to the row of the current invoice when no grid row is active. LoadInvoice
			// reads cells from this row, so a null here fails further down.
			var row = gridView.ActiveRow ?? FindInvoiceRow(_invoice.InvoiceKEY);
			if(row != null)
				row.Selected = true;

			// The original snapshot is taken only once, on the first navigation, from whatever
			// _uberDataSet holds at that point.
			if (_originalUberDataSet == null)
			{
				// if we are doing normal navigation - it must be this way
				// the context list's HandleNavigationEvent has merged the
				// correct uberdataset with the original uberdataset
				if (_uberDataSet == null)
				{
					_uberDataSet = new TypedDataSets.DetailBillingDataSet();
				}
				_originalUberDataSet = InvariantCulture.NewDataSet(null);
				_originalUberDataSet.Merge(_uberDataSet);
			}

			string galsaVelscription = row == null ? string.Empty : row.Cells["client_sort"].Text;
			WorkItem.Items.Get<DetailBillingView>("DetailBillingView").GalsaVelscription = galsaVelscription;
			WorkItem.Items.Get<DetailBillingView>("DetailBillingView").ClientKey = (row == null) 
				? 0 : (int)row.Cells["client_key"].Value;

			var invoiceInfo = LoadInvoice(row);

			DataSet invoiceDataSet = _invoices[_currentInvoiceKey];

			// Work on a copy so that edits do not touch the cached invoice. ClearInvoice and
			// RefreshView restore from the cache.
			_uberDataSet = invoiceDataSet.Copy();
			_invoice.UseFirstInvoiceRow(_uberDataSet);
			_invoice.Info = invoiceInfo;
			_invoice.InvoiceEditability = InvoiceEditability.None;
			if (invoiceInfo != null && invoiceInfo.InvoiceKey > 0)
			{
				_invoice.InvoiceEditability = invoiceInfo.InvoiceEditability;
			}

			// Because this information is being loaded into a second UberDataSet, it trips the configuration of
			// column this.IsDirty that handle cascading changes for a primary key. This is a temporary event supression until this
			// implementation of Invoice can be realigned into the FreeForm redesign (and hopefully not be needed at that point).
			_invoice.SuspendNotfication();
			_invoice.IsDirty = false;
			_invoice.ResumeNotfication();

			DetailBillingView detailBillingView = _view as DetailBillingView;
            if (detailBillingView == null)
            {
                throw new InvalidOperationException("The view is not of the expected type. ");
            }
            detailBillingView._cancel.Enabled = true;
            detailBillingView._contextList._edit.Enabled = true;

			// Recurring bills are offered only for an editable invoice whose Update_staffKEY is
			// still 0, and only when invoicing is enabled.
			if (_invoice.IsEditableInvoice
				&& _invoice.Update_staffKEY == 0
				&& UserPreferences.Instance.BillingBillingMethod != BillingMethod.NoInvoicing)
			{
				ProcessRecurringBills();
			}

			// load payments
			WorkItem.Items.Get<SummaryView>("SummaryTab").LoadPaymentApplications();

			var priorSmartPart = WorkItem.Workspaces["detailWorkspace"].ActiveSmartPart;

			// When reloading, if we are on a free form invoice (either we had a free form only
			// invoice in the list or we just removed the last determination and restricted to edit only returning nothingness)
			// reset us the startup tab instead.
			var detailBillingWorkItem = WorkItem as DetailBillingWorkItem;
			if(detailBillingWorkItem != null)
			{
				// Compose and preview have nothing useful to show for a newly loaded invoice, so
				// switch to the startup tab and reread which tab is active.
				if(priorSmartPart == WorkItem.Items.Get<ComposeInvoiceView>("ComposeTab")
					|| priorSmartPart == WorkItem.Items.Get<PreviewInvoiceView>("PreviewTab"))
				{
					detailBillingWorkItem.ShowProperStartupTab();
					priorSmartPart = WorkItem.Workspaces["detailWorkspace"].ActiveSmartPart;
				}
			}

			#region this is for navigation only - save does not execute this

			// Instead of calling RefreshData which reload all the screens
			// only reload the current tab and set the other tabs so that
			// they should be reloaded when their TabPageActivate events occur 
			// NOTE1: we have eliminated the need to do the Payment Applications
			// when the persenter is constructed because the constructor for the 
			// summary view Settings the IsDirty flag to true.
			// NOTE2: if the view is already instantiated then it won't reload or
			// if there is something not yet committed to the database (pending changes)
			// it won't do a reload. That's why able to unconditionally call these 4
			// view's HandleNavigate events.
			if (priorSmartPart == WorkItem.Items.Get<SummaryView>("SummaryTab"))
			{
				WorkItem.Items.Get<SummaryView>("SummaryTab").HandleNavigateEvent();
			}
			else if (priorSmartPart == WorkItem.Items.Get<TimeExpenseView>("TimeExpenseTab"))
			{
				WorkItem.Items.Get<TimeExpenseView>("TimeExpenseTab").HandleNavigateEvent();
			}
			else if (priorSmartPart == WorkItem.Items.Get<NonbillableView>("NonbillableTab"))
			{
				WorkItem.Items.Get<NonbillableView>("NonbillableTab").HandleNavigateEvent();
			}

            LinksView linksView = WorkItem.Items.Get<LinksView>("LinksTab");
            if (linksView != null)
            {
                linksView.HandleNavigateEvent();
            }

            CustomFieldsView customFieldsView = WorkItem.Items.Get<CustomFieldsView>("CustomFieldsTab");
            if (customFieldsView != null)
            {
                customFieldsView.HandleNavigateEvent();
            }

            // The following two views are needed, but those views are not calling the model to update 
			// the UberDataSet since they often have no values in them - this fixes that problem.
            WorkItem.Items.Get<ComposeInvoiceView>("ComposeTab").HandleNavigateEvent();
            WorkItem.Items.Get<PreviewInvoiceView>("PreviewTab").HandleNavigateEvent();

			detailBillingView.EnableSaving(_invoice.IsEditableInvoiceWithApplications);
			if(detailBillingWorkItem != null)
				detailBillingWorkItem.SetDefaultFocus(false);
			#endregion

			Cursor.Current = savedCursor;
		}

		/// <summary>
		/// Handles the successful save.
		/// </summary>
		protected override void HandleSuccesfulSave()
		{
			_invoice.UseFirstInvoiceRow(_uberDataSet);

			// we need to reset the _Info.IsNew flag back to False (since we are no longer saving) <or> because we
			// have potentially added invoice and have now reloaded from db.
			InvoiceInfo invoiceInfo = FindClientInvoiceInfo(_invoice.InvoiceKEY, _invoice.ClientId);
			// This assumes a matching selection entry exists. With no match FindClientInvoiceInfo
			// returns null, and this line throws.
			invoiceInfo.IsNew = false;

			// We must load the new "InvoiceKEY" into the original UberDataSet which contains all the amount fields
			// that are "before" updates. This new UberDataSet is currently cleared from the load in HandleNavigationEvent.
			// We should merge it again.
			var incomingUberDataSet = InvariantCulture.NewDataSet(null);
			// Reload the saved invoice into a fresh copy of the pre-load snapshot, with the same
			// shared adapter set, so that the "before" amounts and the new key come from the
			// database.
			incomingUberDataSet.Merge(_originalUberDataSet);
			InvoiceModel incomingInvoiceModel = new InvoiceModel(incomingUberDataSet);
			_commonDataAdapters.InvoiceAdapter = CDAForLoads;
			_commonDataAdapters =
				incomingInvoiceModel.LoadInvoice(_invoice.InvoiceKEY, invoiceInfo, _commonDataAdapters);
			CDAForLoads = _commonDataAdapters.InvoiceAdapter;
			_uberDataSet = incomingUberDataSet;
			_invoice.UseFirstInvoiceRow(_uberDataSet);
			// Must run after _invoice is rebound, because it re-keys the cache and the grid row
			// from _invoice.InvoiceKEY.
			UpdateView(); 

			// if we are marking an invoice as printed, then there is no need for this code
			if(!_markingAsPrinted.Value)
			{
				WorkItem.Items.Get<SummaryView>("SummaryTab").ResetModelsReferenceToDS(false);
				WorkItem.Items.Get<ComposeInvoiceView>("ComposeTab").Close();
				WorkItem.Items.Get<PreviewInvoiceView>("PreviewTab").ClosePreview();
				WorkItem.Items.Get<SummaryView>("SummaryTab").SavePaymentApplications();
				HandlePrintOnSave();
			}

			_invoice.IsDirty = false;
			base.HandleSuccesfulSave();
		}

		/// <summary>
		/// Saving may from time to time be impossible to save so this method will roil back such issues.
		/// </summary>
		protected override void HandleFailedSave()
		{
			_invoice.UseFirstInvoiceRow(UberDataSet);
			_invoice.DefaultNewBillingDecisionRows();

			NonbillableView nonbillableView = WorkItem.Workspaces["detailWorkspace"].ActiveSmartPart 
				as NonbillableView;
                if (nonbillableView != null)
                {
                    nonbillableView.ReloadData();
                }

			WorkItem.Items.Get<ComposeInvoiceView>("ComposeTab").HandleFailedSave();
			WorkItem.Items.Get<PreviewInvoiceView>("PreviewTab").HandleFailedSave();

			LinksView linksView = WorkItem.Items.Get<LinksView>("LinksTab");
			if (linksView != null)
			{
				linksView.HandleFailedSave();    
			}

			CustomFieldsView customFieldsView = WorkItem.Items.Get<CustomFieldsView>("CustomFieldsTab");
			if (customFieldsView != null)
			{
				customFieldsView.HandleFailedSave();    
			}

			// The message box is built only from row and column errors in the data set. Other
			// failures only roll back the views.
			if(!UberDataSet.HasErrors)
				return;
			var errorGlossary = new Dictionary<string, string>();
			foreach(DataTable table in UberDataSet.Tables)
			{
				if(!table.HasErrors)
					continue;
				foreach(DataRow errorRow in table.GetErrors())
				{
					// At most 10 distinct messages are collected. Reaching 10 also appends the
					// "more issues not shown" line.
					if(errorGlossary.Count >= 10)
						break;
					var rowError = errorRow.RowError.Trim();
					if(!string.IsNullOrEmpty(rowError))
						errorGlossary[rowError] = string.Empty;
					foreach(DataColumn errorCol in errorRow.GetColumnsInError())
					{
						if(errorGlossary.Count >= 10)
							break;
						var colError = errorRow.GetColumnError(errorCol.ColumnName);
						if(string.IsNullOrEmpty(colError))
							continue;
						var extendedErrors = DataSetTools.GetExtendedRowErrors(errorRow.Table);
						// Two known constraint errors are replaced by friendlier prompts: a
						// zero-amount invoice and a duplicate invoice number.
						var extedErrorInfo = extendedErrors[colError];
						if(extedErrorInfo != null)
						{
							if(extedErrorInfo.Reference == "CK_Ledger_Entry__ledger_entry_subtype_KEY")
								colError = BillingStrings.DetailBillingPresenter_NotZeroAmountInvoicePrompt;
							else
								if(extedErrorInfo.Reference == "DuplicateKeyError"
									&& errorCol.ColumnName == "ledger_entry_subtype_KEY")
								colError = BillingStrings.DetailBillingPresenter_DuplicateInvoiceNumberPrompt;
						}
						// Errors are keyed by message text, so the same error on many rows is
						// listed once.
						errorGlossary[colError] = errorCol.ColumnName;
					}
				}
			}

			var terms = GlossaryTerms.Instance;
			var failedErrorBuilder = new StringBuilder();
			failedErrorBuilder.AppendLine(BillingStrings.DetailBillingPresenter_FailedSavePrompt);
			foreach (var error in errorGlossary)
                failedErrorBuilder.AppendLine(terms.Translate(error.Key, null, null));
			if(errorGlossary.Count >= 10)
				failedErrorBuilder.AppendLine(BillingStrings.DetailBillingPresenter_FailedSaveMoreIssueNotShownPrompt);
			if(failedErrorBuilder.Length > 0)
				MessageBox.Show(SmartPart,
					failedErrorBuilder.ToString(), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK,
				    MessageBoxIcon.Hand);
		}

		/// <summary>
		/// Refreshes the view.
		/// </summary>
		/// <param name="reloadContextList">if set to <c>true</c> [reload context list].</param>
		protected override void RefreshView(bool reloadContextList)
		{
			// Anything other than exactly one invoice row means the data set no longer holds a
			// single invoice, so it is restored from the cache.
			if(_uberDataSet.Tables["Invoice"].Rows.Count != 1)
			{
				_uberDataSet.Clear();
				_uberDataSet.Merge(_invoices[_currentInvoiceKey]);
				_invoice.UseFirstInvoiceRow(_uberDataSet);
			}
			//fix issue 4418 - if we are in the process of clearing the invoice, then dont bother navigating to another screen
			if (_clearingInvoiceBeforeLeavingScreen)
			{
				return;
			}

			if(!reloadContextList)
			{
				// this is the case for reloading the context list after the removeticked event is fired in the summary presenter
				var row = FindInvoiceRow(_invoice.InvoiceKEY);
				if(row != null)
					row.Cells["visited"].Value = true;
			}

			if (NavigateToNextRowAfterSave)
			{
				var row = FindNextRow();
				// With no unvisited row left, leave this screen and go back to the selection
				// screen.
				if(row == null)
					_view_OnEdit(this, null);
				else
				{
					var gridView = InvoiceListGrid;
					if(gridView == null)
						throw new InvalidOperationException("The invoice list grid cannot be null.");
					gridView.ActiveRow = row;
				}
			}
		    // Turning off auto-advance lasts for one refresh only.
		    NavigateToNextRowAfterSave = true;
		}

		/// <summary>
		/// Called when [saving].
		/// </summary>
		/// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
		protected override void OnSaving(CancelEventArgs e)
		{
			var summaryView = WorkItem.Items.Get<SummaryView>("SummaryTab");
			var timeView = WorkItem.Items.Get<TimeExpenseView>("TimeExpenseTab");
			var curWorkspaceView = WorkItem.Workspaces["detailWorkspace"].ActiveSmartPart;
			// Both validations always run when neither fails. Only the order changes: the active
			// tab validates first so that its own prompt is shown first.
			if (curWorkspaceView == timeView)
			{
				if ( ! timeView.ValidateInvoiceBeforeSave(e))
					return;
				if ( ! summaryView.ValidateInvoice(e))
					return;
			}
			else
			{
				if ( ! summaryView.ValidateInvoice(e))
					return;
				if ( ! timeView.ValidateInvoiceBeforeSave(e))
					return;
			}
			// A failed compose save cancels the whole save and brings the compose tab to the front
			// so the user can see the problem.
			e.Cancel = !WorkItem.Items.Get<ComposeInvoiceView>("ComposeTab").SaveComposedInvoice();
			if(e.Cancel)
			{
				((TabWorkspace)(WorkItem.Workspaces["detailWorkspace"])).Activate(
					WorkItem.Items.Get<ComposeInvoiceView>("ComposeTab"));
			}
			base.OnSaving(e);
		}

		/// <summary>
		/// determines if it is ok to leave the current screen.  this implemenation changes the way
		/// that the ContextPresenter uses the isdirty property.
		/// </summary>
		/// <returns></returns>
		protected override bool OkayToLeaveCurrentRecord()
		{
			if(_forceOkayToLeaveCurrentRecord)
			{
				return true;
			}

			return base.OkayToLeaveCurrentRecord();
		}

		/// <summary>
		/// Initializes the CDA for loads.
		/// </summary>
		protected override void InitializeCDAForLoads()
		{
			base.CDAForLoads = InvoiceModel.CreateInvoiceDataAdapter(_uberDataSet);
		}
		#endregion
		#region private event handlers

		/// <summary>
		/// Handles the OnCancel event of the _view control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected override void _view_OnCancel(object sender, EventArgs e)
		{
			if(IsDirty)
			{
				DialogResult result = MessageBox.Show(_view as IWin32Window,
					BillingStrings.DetailBillingPresenter_CancelInvoiceChangesPrompt,
						BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo, MessageBoxIcon.Question);
				// Declining keeps the edits and does not navigate.
				if(result != DialogResult.Yes)
					return;
				_invoice.IsDirty = false;
			}
			// fix issue #5852
			// this line existed in the previous detail billing view, so don't remove it.
			WorkItem.Items.Get<ComposeInvoiceView>("ComposeTab").Close();
			WorkItem.Items.Get<PreviewInvoiceView>("PreviewTab").ClosePreview();
			_cancelledLastInvoice = true;
			// The base cancel navigates again, and _cancelledLastInvoice makes
			// HandleNavigationEvent ignore that navigation.
			base._view_OnCancel(sender, e); // latter in this method the navigation to the invoice will be handled
		}

		/// <summary>
		/// Handles the OnEdit event of the _view control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected override void _view_OnEdit(object sender, EventArgs e)
		{
			if(_determiningIfOkayToLeaveRecord)
				return;
			ReturnToPreviousScreen(sender);
		}

		/// <summary>
		/// Handles the OnLoad event of the _view control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected override void _view_OnLoad(object sender, EventArgs e)
		{
			// this method serves no purpose here, but must not be removed because when this.View is set,
			// it expects to exist.
		}



		#endregion

		#region private methods

		private InvoiceInfo LoadInvoice(UltraGridRow gridRow)
		{
			var invoiceKey = (int) gridRow.Cells["invoice_key"].Value;
			var clientId = gridRow.Cells["client_id"].Text;
			var invoiceInfo = FindClientInvoiceInfo(invoiceKey, clientId);

			// An invoice already in the cache is reused without going to the database.
			if (_invoices.ContainsKey(invoiceKey))
			{
				_currentInvoiceKey = invoiceKey;
				return invoiceInfo;
			}

			var newInvoice = InvariantCulture.NewDataSet(null);
			// Each invoice gets its own data set, seeded from the original snapshot and loaded
			// through the shared adapter set, which is handed back to CDAForLoads.
			newInvoice.Merge(_originalUberDataSet);

			InvoiceModel.ConfigureDataSet(newInvoice);

			InvoiceModel invModel = new InvoiceModel(newInvoice);

			// we need to use the dataadpater from which the originalUberDataset was generated from
			_commonDataAdapters.InvoiceAdapter = CDAForLoads;
			_commonDataAdapters = invModel.LoadInvoice(invoiceKey, invoiceInfo, _commonDataAdapters);
			CDAForLoads = _commonDataAdapters.InvoiceAdapter;

			_invoice.InvoiceEditability = InvoiceEditability.None;
			if(invoiceInfo != null && invoiceInfo.InvoiceKey > 0)
			{
				_invoice.InvoiceEditability = invoiceInfo.InvoiceEditability;
			}

			// this is the key of the new invoice,
			// assigned by the call of the InvoiceRowChanging 
			invoiceKey = invModel.InvoiceKEY;
			// The model may assign a new key, for example to a new invoice. The grid row and the
			// cache are updated to that key so later lookups match.
			gridRow.Cells["invoice_key"].Value = invoiceKey;
			_invoices[invoiceKey] = newInvoice;
			_currentInvoiceKey = invoiceKey;

			return invoiceInfo;
		}

        private InvoiceInfo FindClientInvoiceInfo(int invoiceKey, string clientId)
        {
            return _invInfoSelections.FirstOrDefault(invoiceInfo => 
                invoiceInfo.InvoiceKey == invoiceKey && invoiceInfo.PrincipalId == clientId);         
        }

		private UltraGridRow FindNextRow()
		{
			// Returns the first unvisited row after the current invoice's row. If there is none,
			// it wraps around to the first unvisited row in the grid. It returns null when every
			// row has been visited.
			UltraGridRow firstUnvisitedRow = null;
			UltraGridRow foundRow = null;
			var gridView = InvoiceListGrid;
			if(gridView == null)
				throw new InvalidOperationException("The invoice list grid cannot be null.");
			foreach(UltraGridRow row in gridView.Rows)
			{
				if(firstUnvisitedRow == null && (bool)row.Cells["visited"].Value == false)
					firstUnvisitedRow = row;
				if(foundRow != null)
				{
					if((bool) row.Cells["visited"].Value == false)
						return row;
					continue;
				}
				if(row.Cells["client_id"].Text == _invoice.ClientId
					&& (int) row.Cells["invoice_key"].Value == _invoice.InvoiceKEY)
					foundRow = row;
			}
			return firstUnvisitedRow;
		}

		private UltraGridRow FindInvoiceRow(int invoiceKey)
		{
			var gridView = InvoiceListGrid;
			if(gridView == null)
				throw new InvalidOperationException("The invoice list grid cannot be null.");

			foreach(UltraGridRow row in gridView.Rows)
			{
				if(row.Cells["client_id"].Text == _invoice.ClientId
					&& (int) row.Cells["invoice_key"].Value == invoiceKey)
					return row;
				// A key of 0 matches the first row whose client and key did not match.
				if(invoiceKey == 0)
					return row;
			}
			return null;
		}

		private void RemoveInvoiceRow(int invoiceKey)
		{
			var gridView = InvoiceListGrid;
			if(gridView == null)
				throw new InvalidOperationException("The invoice list grid cannot be null.");

			UltraGridRow invoiceRow = null;
			foreach(UltraGridRow row in gridView.Rows)
			{
				if(row.Cells["client_id"].Text == _invoice.ClientId
					&& (int) row.Cells["invoice_key"].Value == invoiceKey)
				{
					invoiceRow = row;
					break;
				}
			}
			if(invoiceRow != null)
				invoiceRow.Delete(false);
		}

		private void UpdateView()
		{
			int invoiceKey = _currentInvoiceKey;
			// The cache entry is moved from the old key to the key the invoice holds after the
			// save. Example: a cached key of 12 with a saved key of 57 moves the entry to 57.
			_invoices.Remove(_currentInvoiceKey);
			_currentInvoiceKey = _invoice.InvoiceKEY;
			_invoices[_currentInvoiceKey] = _uberDataSet.Copy();

			// The row is found by the old key, because its cell still holds that key until the
			// next line updates it.
			UltraGridRow selectedRow = FindInvoiceRow(invoiceKey);
			if(selectedRow != null)
			{
				selectedRow.Cells["billed"].Value = true;
				selectedRow.Cells["visited"].Value = true;
				selectedRow.Cells["invoice_key"].Value = _invoice.InvoiceKEY;
			}
		}


		/// <summary>
		/// In the case that the PrintAfterSave is set, then a printing will occur
		/// after the save.
		/// </summary>
		/// <exception cref="InvalidOperationException">WorkItem not in expected state. </exception>
		private void HandlePrintOnSave()
		{
			var wi = WorkItem as DetailBillingWorkItem;
			if(wi == null)
				throw new InvalidOperationException("The current work item is not of the expected type. ");
			if(!wi.PrintOnSave)
				return;
			// Cleared before printing so that a failing print does not make a later save print
			// again.
			wi.PrintOnSave = false;
			WorkItem.Items.Get<PreviewInvoiceView>("PreviewTab").Print();
		}

		private void ProcessRecurringBills()
		{
			if(!_invoice.ClientKEY.HasValue)
				return;

			bool processed, allowBillingOnClient;
			GetProcessedRecurringBillClientState(_invoice.ClientKEY.Value, out processed, out allowBillingOnClient);
			if(processed)
				return;

			try
			{
				var recurringEngagementKeys = _invoice.GetRecurringBillEngagementKeys();
				if(!recurringEngagementKeys.Any())
					return;

				allowBillingOnClient = PromptBillRecurringBills(recurringEngagementKeys);
				if(allowBillingOnClient)
				{
					BillRecurringBills();
				}
			}
			catch(ApplicationException ex)
			{
				MessageBox.Show(SmartPart.SmartPanel, ex.Message);
			}
			finally
			{
				// The client is marked as processed even when the answer is no, nothing is due, or
				// an error occurs, so the prompt is not repeated for that client in this
				// selection.
				SetProcessedRecurringBillClientState(_invoice.ClientKEY.Value, true, allowBillingOnClient);
			}
		}

		private void BillRecurringBills()
		{
			// Groups the billing decisions that belong to recurring-bill engagements by engagement
			// key. Each group is billed according to its engagement's method.
			var engagementRollBillingDecisions = new Dictionary<int, List<DataRow>>();

			SheetEntryModel sheetEntry;
			int engagementKey;
			List<DataRow> engagementRows;
			foreach(BillingDecisionModel bdecision in _invoice.BillingDecisions)
			{
				sheetEntry = bdecision.SheetEntry;
				if(sheetEntry.EngagementKEY.HasValue && sheetEntry.Engagement.RecurringBillKEY.HasValue)
				{
					engagementKey = sheetEntry.EngagementKEY.Value;
					if(engagementRollBillingDecisions.ContainsKey(engagementKey))
						engagementRows = engagementRollBillingDecisions[engagementKey];
					else
					{
						engagementRows = new List<DataRow>();
						engagementRollBillingDecisions[engagementKey] = engagementRows;
					}
					engagementRows.Add(bdecision.DataSourceRow);
				}
			}

			foreach(var kvp in engagementRollBillingDecisions)
			{
				// One prototype per group supplies the engagement settings. Every row in a group
				// has the same engagement.
				var prototypeBillingDecision = new BillingDecisionModel(kvp.Value[0], null);
				var prototypeSheetEntry = prototypeBillingDecision.SheetEntry;
				var prototypeEngagement = prototypeSheetEntry.Engagement;
				var rblMethod = prototypeEngagement.RecurringBillMethodKEY;
				var rblAmount = prototypeEngagement.RecurringBillAmount;

				var bdsProcessing = new List<IBillingDecision>();
				foreach(var rbRow in kvp.Value)
				{
					prototypeBillingDecision.DataSourceRow = rbRow;
					bdsProcessing.Add(new BillingDecisionModel(prototypeBillingDecision.DataSourceRow, null) {RecurringBill = true});
				}

				if(rblMethod == RecurringBillMethod.Maintain)
				{
					// Maintain bills each group at exactly its WIP total.
					decimal? expWip = _invoice.CalculateTotalAmount(InvoiceMethodType.Total, InvoiceAmountType.Wip,
						bdsProcessing);
					_invoice.DistributeAmountToBillingDecisions(InvoiceMethodType.Total, InvoiceAmountType.Billed, expWip,
						bdsProcessing);
				}
				else
					if(rblMethod == RecurringBillMethod.FixedAmount)
				{
					_invoice.DistributeAmountToBillingDecisions(InvoiceMethodType.Total, InvoiceAmountType.Billed, rblAmount,
						bdsProcessing);
				}
				else
					if(rblMethod == RecurringBillMethod.TimeThenExpense)
				{
					// Time then expense: the fixed amount goes to expense first, then time is
					// billed at its WIP. Expense then time is the mirror image of this.
					_invoice.DistributeAmountToBillingDecisions(InvoiceMethodType.Expense, InvoiceAmountType.Billed, rblAmount,
						bdsProcessing);
					decimal? expWip = _invoice.CalculateTotalAmount(InvoiceMethodType.Time, InvoiceAmountType.Wip, bdsProcessing);
					_invoice.DistributeAmountToBillingDecisions(InvoiceMethodType.Time, InvoiceAmountType.Billed, expWip,
						bdsProcessing);
				}
				else
					if(rblMethod == RecurringBillMethod.ExpenseThenTime)
				{
					_invoice.DistributeAmountToBillingDecisions(InvoiceMethodType.Time, InvoiceAmountType.Billed, rblAmount,
						bdsProcessing);
					decimal? expWip = _invoice.CalculateTotalAmount(InvoiceMethodType.Expense, InvoiceAmountType.Wip,
						bdsProcessing);
					_invoice.DistributeAmountToBillingDecisions(InvoiceMethodType.Expense, InvoiceAmountType.Billed, expWip,
						bdsProcessing);
				}
				else
					if(rblMethod == RecurringBillMethod.NonStandard)
				{
					int engagementKEY = prototypeEngagement.EngagementKEY;
					// Any existing recurring progress for the engagement is removed before a new
					// progress entry for the fixed amount is added, so it is not counted twice.
					_invoice.RemoveRecurringProgressFromList(engagementKEY);
					ProgressAdjustmentEntryModel.AddNewSheetEntry(_invoice,
						prototypeSheetEntry.ClientKEY, engagementKEY, null,
						prototypeEngagement.RecurringBill_activityKEY, prototypeEngagement.RecurringBill_staffKEY,
						_invoice.InvoiceKEY, rblAmount, SheetEntryType.ProgressBilling, true);
				}
			}

			_invoice.CreateNonStandardRecurringBills();
			// Billed amounts have changed, so surcharges and taxes are recalculated last.
			_invoice.CalculateSurchargeAndTaxes();
		}

		private bool PromptBillRecurringBills(ICollection<int> recurringEngagementKeys)
		{
			string engagementSingularTerm =
				GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular;
			string recurringBillSingularTerm =
				GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.RecurringBill).Singular;

			var recurringBillPrompt = new StringBuilder();
			var currentCulture = Formatter.CurrentCulture;
			recurringBillPrompt.AppendFormat(currentCulture, BillingStrings.DetailBillingPresenter_RecurringBillsPrompt,
			                                 engagementSingularTerm, _invoice.GalsaVelscription);
			recurringBillPrompt.AppendLine();
			recurringBillPrompt.AppendLine();

			Expression[] engagementKeys = Expression.ToArray(recurringEngagementKeys);
			var lastGenerateDateColumn = new FieldReference("recurring_bill_last_generate_date");
			var recurringEngagementsSummaryExpr = ((Expression) PracticeSchema.Entities.Engagement)
				.Restrict(((Expression) PracticeSchema.Fields.EngagementKey).In(engagementKeys))
				.DropAllBut(PracticeSchema.Fields.Description, lastGenerateDateColumn);
			// At most 30 engagements are listed. After that the "more issues not shown" line ends
			// the list.
			int engagementsPromptLimit = 30;
			var recurringEngagementsTable = _invoice.DataService.QueryTable("Engagement",
				recurringEngagementsSummaryExpr,
				new[] { (OrderingListElement)(Expression)PracticeSchema.Fields.Description });
			foreach(DataRow recurringEngagementRow in recurringEngagementsTable.Rows)
			{
				if(--engagementsPromptLimit < 0)
				{
					recurringBillPrompt.AppendLine(BillingStrings.DetailBillingPresenter_FailedSaveMoreIssueNotShownPrompt);
					break;
				}
				var lastGenerateDateTimeValue = recurringEngagementRow.Field<DateTime?>(lastGenerateDateColumn.Name);
				if(lastGenerateDateTimeValue != null)
					recurringBillPrompt.AppendFormat(currentCulture,
					                                 BillingStrings.DetailBillingPresenter_RecurringBillsLastGenerationPrompt,
					                                 recurringBillSingularTerm,
					                                 recurringEngagementRow[(string)PracticeSchema.EngagementEntity.Description],
					                                 lastGenerateDateTimeValue.Value.ToString("d", currentCulture));
				else
					recurringBillPrompt.AppendFormat(currentCulture,
					                                 BillingStrings.DetailBillingPresenter_RecurringBillsLastGenerationUnknowPrompt,
					                                 recurringBillSingularTerm,
					                                 recurringEngagementRow[(string)PracticeSchema.EngagementEntity.Description]);
				recurringBillPrompt.AppendLine();
			}
			recurringBillPrompt.AppendLine();
			recurringBillPrompt.Append(BillingStrings.DetailBillingPresenter_RecurringBillsIncludePrompt);
			var result = MessageBox.Show(SmartPart.SmartPanel, recurringBillPrompt.ToString(),
			                             BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo,
			                             MessageBoxIcon.Question);
			return (result == DialogResult.Yes);
		}

		private void GetProcessedRecurringBillClientState(int clientKey, out bool processed, out bool allowBilling)
		{
			processed = _processedRecurringBillClients.ContainsKey(clientKey);
			allowBilling = false;
			if(processed)
			{
				var dictValue = _processedRecurringBillClients[clientKey];
				if(dictValue != null)
				{
					try
					{
						allowBilling = (bool) dictValue;
					}
					catch(InvalidCastException)
					{
						// absorb the exception
						// invalid cast is just a canary condition to prevent us from having a bad value in the hashtable
						// so if it does occur, we just don't bill recurring bills
						// not a big deal, the user will see the same recurring bill prompt again when returning to the 
						// client's invoices
						allowBilling = false;
					}
				}
			}
		}

		private void SetProcessedRecurringBillClientState(int clientKey, bool processed, bool allowBilling)
		{
			if(processed)
			{
				if(!_processedRecurringBillClients.ContainsKey(clientKey))
				{
					// The first answer recorded for a client is kept. Later calls do not overwrite
					// it.
					_processedRecurringBillClients.Add(clientKey, allowBilling);
				}
			}
			else if(_processedRecurringBillClients.ContainsKey(clientKey))
			{
				_processedRecurringBillClients.Remove(clientKey);
			}
		}

		private void ReturnToPreviousScreen(object sender)
		{
			if(ShowOriginalBillingScreen != null)
			{
				var backToParameters = new BillingSelectionPresenter.OriginalBillingParameters {
					selections = SelectedInvoices
				};
				ShowOriginalBillingScreen(sender, new DataEventArgs<BillingSelectionPresenter.OriginalBillingParameters>(backToParameters));
			}
		}

		private SmartGridBase InvoiceListGrid
		{
			get
			{
				var dbv = _view as DetailBillingView;
				if(dbv == null)
					return null;
				return dbv._contextList._smartGrid;
			}
		}

		/// <summary>
		/// Handles the OnBeforeContextListRowChange end event of the ContextList control.  Checks if the form is in
		/// edit mode and is dirty.  If so, it prompts the users to save changes or determine if
		/// it is ok to leave.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
		private void ContextList_OnBeforeContextListRowChange(object sender, CancelEventArgs e)
		{
			// ContextList_OnBeforeContextListRowChanged - if the form is in edit mode and becomes dirty, and then the
			// user navigates in the context list before any OnSave or OnCancel events occur, the system should 
			// prompt the user to save the information before navigating.  If OkayToLeaveCurrentRecord is
			// false, the method will save the information before continuing on.  If this should not happen, 
			// the Presenter's ForceOkayToLeaveCurrentRecord can be set to true by any view, which will stop 
			// this method from saving information before continuing on.
			if(_invoice == null) { return; }
			// Only a dirty invoice prompts. Cancel, or a Yes whose save fails, keeps the current
			// row.
			if(!_invoice.IsDirty) { return; }
			if(ForceOkayToLeaveCurrentRecord) { return; }

			DetailBillingView view = _view as DetailBillingView;
			if(view != null)
			{
				DialogResult result = view.PromptSaveChanges();

				if (result == DialogResult.Cancel)
				{
					e.Cancel = true; 
				}
				else if(result == DialogResult.Yes && Save() == false)
				{
					e.Cancel = true;
				}
			}
		}

        #endregion
}

}
