using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

using Microsoft.Practices.CompositeUI.Collections;

namespace TelveTro.Practice.Billing.Recurring {

	/// <summary>
	/// Presenter for the recurring billing screen. Owns a loader and a generator that run in the
	/// background, and one view whose events it listens to. Only one load, generation or cleanup
	/// runs at a time (see ReadyToWork).
	/// </summary>
	public class RecurringBillPresenter : PresenterBase, IDisposable {
		private readonly RecurringBillLoader _loader = new RecurringBillLoader();
		private readonly RecurringBillGenerator _generator = new RecurringBillGenerator();
		private IRecurringBillView _view;
		private bool _isInitialized;
		private bool _disposed;
		private bool _loading;
		private bool _generating;
		private bool _cleaning;

		/// <summary>
		/// Filled by progress reports while invoices are generated. It is read for the summary at
		/// completion, then cleared in DoAfterGenerate.
		/// </summary>
		private readonly List<RecurringBillGenerator.Result> _generateInvoicesResults = 
			new List<RecurringBillGenerator.Result>();
		
		/// <summary>
		/// Set once validation finishes, then passed to the summary message as the inverse of "all
		/// rows were valid".
		/// </summary>
		private bool _validationErrorsFound;

		#region Construction and opposing forces

		public RecurringBillPresenter() {
		}

		public RecurringBillPresenter(IRecurringBillView view) {
			// Setting the view here runs Initialize, so a view passed in is ready with its
			// handlers attached.
			View = view;
		}

		public IRecurringBillView View {
			get {
				// The getter can itself look up and initialize the view from the WorkItem.
				GuaranteeViewIsSet();
				return _view;
			}
			set {
				if (!ReferenceEquals(_view, value)) {
					// Setting the same instance again does nothing. Setting null tears down
					// handlers and pending work.
					SetView(value);
				}
			}
		}

		public bool IsInitialized {
			get { return _isInitialized; }
		}

		public void Initialize() {
			GuaranteeViewIsSet();
			InitializeView();
			AttachEventHandlers();
			_isInitialized = true;
		}

		/// <summary>
		/// Cancels generation before loading. The results list is cleared between the two, so that
		/// progress arriving late finds an empty list.
		/// </summary>
		public void CleanUp() {

			// Mark that we are performing the cleanup,so that the various events
			// do not cause grid, and data updates in the background threads.
			// The cleanUp flag will prevent these updates from happening.
			//
			_cleaning = true;
			try {
				_generator.CancelGenerateInvoicesAsync(true);
				_generateInvoicesResults.Clear();
				_loader.CancelLoadAsync(true);
			}
			finally {
				_cleaning = false;
			}
		}

		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The loader and generator are disposed only when disposing is true. They are managed
		/// objects and may already be finalized on the finalizer path.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			if (_disposed) return;
			if (disposing) {
				_loader.Dispose();
				_generator.Dispose();
			}
			_disposed = true;
		}

		~RecurringBillPresenter() {
			Dispose(false);	// non-managed only cleanup, since GC
		}

		/// <summary>
		/// Guards Load and Generate so that a second request is dropped while background work or
		/// cleanup is in progress, rather than queued.
		/// </summary>
		private bool ReadyToWork {
			get { return !_loading && !_generating && !_cleaning; }
		}

		#region View initialization stuff

		private void GuaranteeViewIsSet() {
			if (_view == null) {
				// Falls back to the view registered under this name in the WorkItem. This needs
				// WorkItem to be available at first use.
				SetView(WorkItem.Items.Get<IRecurringBillView>("RecurringBillView"));
			}
		}

		private void SetView(IRecurringBillView view) {
			if (view == null) {
				// Cleanup must run while the old view is still set, because DetachEventHandlers
				// returns early when _view is null.
				CleanUp();
				DetachEventHandlers();
				_isInitialized = false;
				_view = null;
			}
			else if (!ReferenceEquals(_view, view)) {
				_view = view;
				// Initialize reattaches all handlers, including the generator and loader events,
				// which belong to this presenter and not to the view.
				Initialize();
			}
		}

		private void InitializeView() {
			if (_view == null) {
				return;
			}

			View.ProgressIndicator.ImmediateUpdating = true;
			View.ProgressIndicator.StatusMessage = BillingStrings.RecurringBilling_GeneratingInvoicesStatusLabel;
			View.ProgressIndicator.AllowCancel = true;

			// Every new view starts at the default invoice date, not the date of a previous view.
			_view.InvoiceDate = Models.InvoiceModel.InvoiceDateDefault;

			SetAllowGenerateInvoices();
		}

		#endregion

		#region Handle View eVents

		private void AttachEventHandlers() {
			if (_view == null) {
				return;
			}

			// Make sure the the handlers are not being attached more than once.
			//
			DetachEventHandlers();

			_view.Grid.RowSelectedChanged += Grid_RowSelectedChanged;
			_view.ProgressIndicator.Canceled += ProgressIndicator_Cancelled;

			_view.LoadData += View_LoadData;
			_view.InvoiceDateChanged += View_InvoiceDateChanged;
			_view.GenerateInvoices += View_GenerateInvoices;

			_generator.GenerateInvoicesProgressChanged += Generator_GenerateInvoicesProgressChanged;
			_generator.GenerateInvoicesCompleted += Generator_GenerateInvoicesCompleted;

			_loader.LoadCompleted += Loader_LoadCompleted;
		}

		private void DetachEventHandlers() {
			if (_view == null) {
				return;
			}

			_view.Grid.RowSelectedChanged -= Grid_RowSelectedChanged;
			_view.ProgressIndicator.Canceled -= ProgressIndicator_Cancelled;

			_view.LoadData -= View_LoadData;
			_view.InvoiceDateChanged -= View_InvoiceDateChanged;
			_view.GenerateInvoices -= View_GenerateInvoices;

			_generator.GenerateInvoicesProgressChanged -= Generator_GenerateInvoicesProgressChanged;
			_generator.GenerateInvoicesCompleted -= Generator_GenerateInvoicesCompleted;

			_loader.LoadCompleted -= Loader_LoadCompleted;
		}

		#endregion

		#endregion

		#region Background processes' Start, Do and Complete stuff

		#region Load

		/// <summary>
		/// Load the grid evaluating with invoice date and apply filer args.
		/// </summary>
		private void Load() {
			if (!ReadyToWork) {
				return;
			}

			// The flag stays set after LoadAsync returns. Only Loader_LoadCompleted clears it, so
			// without that event the screen stays locked.
			_loading = true;
			try {
				GuaranteeViewIsSet();

				var applyFilter = 
					FilterTools.BuildSearchFilterRestriction(ServiceManager.CurrentDataService, Fields.EngagementKey, View.ApplyFilterEventArgs);
				var loadArgument = new LoadArgument(View.InvoiceDate, View.BillingWipDate, applyFilter, View.Grid);

				_loader.LoadAsync(loadArgument);
			}
			catch {
				// The flag is reset here only when starting the load throws. Otherwise ReadyToWork
				// would block all later work.
				_loading = false;
				throw;
			}
		}

		#endregion

		#region Generation

		private void PrepareToGenerate() {
			_generator.CancelGenerateInvoicesAsync(true);
			_generateInvoicesResults.Clear();
		}

		private void Generate() {
			if (!ReadyToWork) {
				return;
			}

			// The flag is cleared only in DoAfterGenerate, which runs from the generator's
			// completed event.
			_generating = true;
			try {
				PrepareToGenerate();

				var invalidRows = new List<RowModel>();
				var validRows = new List<RowModel>();
				
				var backgroundWorker = new BackgroundWorker();
				
				// DoWork will validate what we're generating, too. At issue is that
				// all clients need to have billing methods assigned to them, and all
				// recurring clients need to have one and only one engagement assigned
				// to them.
				//
				backgroundWorker.DoWork += (sender, args) => {
					// Runs on a worker thread, but reads View.Grid.SortedRows from there. The
					// snapshot list keeps the iteration apart from the grid collection.
					ValidateSelectedRows(new List<RowModel>(View.Grid.SortedRows), invalidRows, validRows);
				};

				// All generation requests are confirmed, and here we are back on the main
				// user-interface thread.  Start the generation only with rows that we 
				// believe will succeed.
				//
				backgroundWorker.RunWorkerCompleted += (sender, args) => {
					// Invalid rows are reported, but generation still goes ahead with the valid
					// ones. An empty validRows list still starts the generator.
					_validationErrorsFound = invalidRows.Count > 0;
					if (_validationErrorsFound) {
						HandleInvalidRows(invalidRows);
					}

					var invoiceInfos = new List<Models.InvoiceInfo>(ConvertToInvoiceInfos(validRows));

					var generateInvoicesArgument =
						new GenerateInvoicesArgument(View.InvoiceDate, View.FormatOverrideValue, invoiceInfos);

					_generator.GenerateInvoicesAsync(generateInvoicesArgument);
				};

				backgroundWorker.RunWorkerAsync();
				// Called right after RunWorkerAsync, while validation may still be running.
				View.IndicateProgress(true);
			}
			catch {
				_generating = false;
				throw;
			}

			// Get set up for the next round at this point in time.
			Load();
		}

		/// <summary>
		/// Cleanup after invoice generation.
		/// </summary>
		private void DoAfterGenerate() {
			_generateInvoicesResults.Clear();
			_validationErrorsFound = false;
			SetAllowGenerateInvoices();
			// Cleared last, so that no new generation can start while the results and validation
			// flag are being reset.
			_generating = false;
		}

		/// <summary>
		/// Sets whether ok to generate invoices yet.
		/// </summary>
		private void SetAllowGenerateInvoices() {
			// Generation is allowed as long as at least one row is selected. With no rows, it is
			// disabled.
			View.AllowGenerateInvoices =
				View.Grid.Rows.Exists(r => r.Selected);
		}

		#endregion

		#region Result handling

		/// <summary>
		/// Called as progress is made with generating invoices.
		/// </summary>
		/// <param name="result"></param>
		private void HandleGenerateInvoicesProgress(RecurringBillGenerator.Result result) {
			_generateInvoicesResults.Add(result);
			if (result.Success) {
				if (!result.NewInvoiceKey.HasValue) {
					// A result marked Success must carry the key of the new invoice, because
					// payments are applied to that invoice.
					throw new ArgumentException("The results' NewInvoiceKey has not been assigned.", "result");
				}

				var paymentApplier = new DetailBilling.Payment.PaymentApplier();
				if (!paymentApplier.CanApplyPayments) {
					// When payments cannot be applied, the result is left as a success without
					// applying any.
					return;
				}

				Models.InvoiceModel invoice;
				try {
					invoice = new Models.InvoiceModel(result.NewInvoiceKey.Value);
				}
				catch (ArgumentException) {
					// Changes the recorded result in place, since the object is already in
					// _generateInvoicesResults. The completion summary then counts it as a
					// failure.
					result.Success = false;
					result.Message = BillingStrings.Billing_CouldNotCreateInvoicePrompt;
					return;
				}

				paymentApplier.LoadPayments(invoice);
				try {
					paymentApplier.ApplyPayments(invoice, _view as IWin32Window);
				}
				catch (DetailBilling.Payment.PaymentApplicationException exc) {
					_view.ShowError(
						StringFormatter.Format(BillingStrings.IntegratedInvoices_PaymentAmountsCouldNotBeAppliedPrompt,
									  new[] {invoice.InvoiceNumberAsString}) +
						Environment.NewLine + exc.Message);
				}
			}
		}

		/// <summary>
		/// Handle invalid rows that are not acceptable for invoice generation.
		/// </summary>
		/// <param name="invalidRows"></param>
		private void HandleInvalidRows(List<RowModel> invalidRows) {
			if (invalidRows.Count > 0) {
				var message = FeedbackHelper.CreateCannotGenerateRowsMessage(invalidRows);
				if (!String.IsNullOrEmpty(message)) {
					View.ShowInformation(message);
				}
			}
		}

		/// <summary>
		/// Called when progress reports the invoice generation is completed.
		/// </summary>
		private void HandleGenerateInvoicesComplete() {
			if (_generateInvoicesResults.Count > 0) {
				var message = 
					FeedbackHelper.CreateGenerateInvoicesCompleteMessage(_generateInvoicesResults, !_validationErrorsFound);
				if (!String.IsNullOrEmpty(message)) {
					View.ShowInformation(message);
				}
			}
		}

		#endregion

		#region Validation, conversion helpers

		private static void ValidateSelectedRows(IEnumerable<RowModel> rows, ICollection<RowModel> invalidRows,
			ICollection<RowModel> validRows) {
			foreach (var r in rows) {
				if (r.Selected) {
					if (ValidateRow(r)) {
						validRows.Add(r);
					}
					else {
						invalidRows.Add(r);
					}
				}
			}
		}

		private static bool ValidateRow(RowModel row) {
			// A row with no child rows is valid only for the Hourly method. Every other method
			// needs child rows.
			if (row.ChildRows.Count == 0 &&
				row.RecurringBillMethod != (int)RecurringBillMethod.Hourly) {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Convert row models to data structure containing info for invoice generation.
		/// </summary>
		/// <param name="rows"></param>
		/// <returns></returns>
		private static IEnumerable<Models.InvoiceInfo> ConvertToInvoiceInfos(IEnumerable<RowModel> rows) {
			var invoiceInfos = new Dictionary<int, Models.InvoiceInfo>();

			foreach (var row in rows) {
				Models.InvoiceInfo invoiceInfo;
				// One invoice per principal client. For example, rows for clients A and B under
				// principal P give one InvoiceInfo with two ClientBillingInfos.
				if (!invoiceInfos.TryGetValue(row.PrincipalClientKey, out invoiceInfo)) {
					//
					// We do not yet have an invoice (Principal Client) header for this principal client.
					//
					invoiceInfo = new Models.InvoiceInfo {PrincipalClientKey = row.PrincipalClientKey, IsNew = true};
					invoiceInfos[row.PrincipalClientKey] = invoiceInfo;
				}

				var clientKey = row.ClientKey;
				var clientInfo = invoiceInfo.ClientBillingInfos.Find(s => s.ClientKey == clientKey);
				if (clientInfo == null) {
					//
					// We do not yet have a billto client for this invoice.
					//
					clientInfo = new Models.ClientBillingInfo {ClientKey = clientKey};
					invoiceInfo.ClientBillingInfos.Add(clientInfo);
				}

				var engagementKey = row.EngagementKey;
				// The engagement key is added to the list before the duplicate check. A repeated
				// engagement therefore appears twice in EngagementKeys but only once in
				// RecurringBillInfos.
				clientInfo.EngagementKeys.Add(engagementKey);
				if (!clientInfo.RecurringBillInfos.Exists(r => r.EngagementKey == engagementKey)) {
					//
					// The EngagementKey hasn't been assigned to this invoice.
					//
					var billingInfo =
						new Models.RecurringBillInfo {
							ClientKey = row.ClientKey,
							EngagementKey = row.EngagementKey,
							ClientId = row.ID,
							GalsaVelscription = row.Sort,
							EngagementDescription = row.Engagement
						};
					try {
						// A cast from int to an enum in C# does not check the value, so this catch
						// is never reached. Out-of-range values pass through.
						billingInfo.Method = (RecurringBillMethod) row.RecurringBillMethod;
					}
					catch (InvalidCastException) {
						//
						// The RowModel has a BillMethod value that doesn't map to a RecurringBillMethod enum.
						//
						continue;
					}

					if (billingInfo.Method == RecurringBillMethod.Hourly ||
						billingInfo.Method == RecurringBillMethod.MinimumGuaranteeFee) {
						//
						// We'll need to select individual activities.
						//
						billingInfo.ActivityKey = row.RecurringActivityKey;
						billingInfo.StaffKey = row.RecurringStaffKey;
					}

					billingInfo.Amount = row.RecurringBillAmount;

					clientInfo.RecurringBillInfos.Add(billingInfo);
				}
			}

			// The dictionary is fully built before anything is yielded. The caller therefore gets
			// complete invoices, in the order the dictionary enumerates them.
			foreach (var invoiceInfo in invoiceInfos.Values) {
				yield return invoiceInfo;
			}
		}

		#endregion

		#region Background processes event handlers

		/// <summary>
		/// Called after the background grid load completed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Loader_LoadCompleted(object sender, AsyncCompletedEventArgs e) {
			try {
				if (e != null) {
					// Throwing inside the try still lets the finally block clear _loading, so a
					// failed load does not lock the screen.
					if (e.Error != null) throw new BackgroundThreadException(e.Error);

					if (e.Cancelled) {
						//
						// We started to laod the grid, but was canceled.  Interpret
						// that as a request to clear the grid, thus make the condition
						// we are going to set it to the same as if we started it again.
						//
						View.Grid.Rows.Clear();
					}
				}
				// The grid is refreshed in every outcome: success, cancellation (after rows are
				// cleared), or a null argument.
				View.Grid.UpdateGrid();
			}
			finally {
				_loading = false;
			}
		}

		/// <summary>
		/// Called as progress is made when generating invoices.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Generator_GenerateInvoicesProgressChanged(object sender,
			ProgressChangedEventArgs e) {

			if (e == null) return;
			if (e.UserState == null) return;

			// Other kinds of UserState are ignored.
			if (e.UserState is RecurringBillGenerator.Result) {
				HandleGenerateInvoicesProgress(e.UserState as RecurringBillGenerator.Result);
			}
		}

		/// <summary>
		/// Called when invoice generation is completed.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void Generator_GenerateInvoicesCompleted(object sender,
			AsyncCompletedEventArgs e) {
			try {
				try {
					if (e != null) {
						// The inner finally turns off the progress indicator on error and on
						// cancel. The outer finally always resets the generation state.
						if (e.Error != null) throw new BackgroundThreadException(e.Error);
						// On cancellation the summary is skipped, but DoAfterGenerate still runs.
						if (e.Cancelled) return;
					}
				}
				finally {
					View.IndicateProgress(false);
				}

				HandleGenerateInvoicesComplete();
			}
			finally {
				DoAfterGenerate();
			}
		}

		#endregion

		#region View event handlers

		private void Grid_RowSelectedChanged(object sender, EventArgs e) {
			SetAllowGenerateInvoices();
		}

		private void View_LoadData(object sender, EventArgs e) {
			Load();
		}

		private void View_InvoiceDateChanged(object sender, EventArgs e) {
			Load();
		}

		private void View_GenerateInvoices(object sender, EventArgs e) {
			Generate();
		}

		private void ProgressIndicator_Cancelled(object sender, EventArgs e) {
			// The completed handler then hides the progress indicator and resets the generation
			// state.
			_generator.CancelGenerateInvoicesAsync(true);
		}

		#endregion

		#endregion
	}
}
