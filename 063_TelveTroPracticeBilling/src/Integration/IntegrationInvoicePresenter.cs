/*
 * Drives a grid of invoices imported through an integration source, letting the user load them,
 * accept selected rows so invoices are generated, or reject them so their import files are marked
 * complete. Loading runs through an asynchronous grid loader and accepting through an asynchronous
 * invoice generator, and each reports back through completion events. Those events finish the
 * work, clean up and reload the grid. Four busy flags let only one of cleaning, loading, accepting
 * or rejecting run at a time. Lock files keyed by row key stay held from the lock step until
 * results are processed, and they tie each generator result back to its source file.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.DataService;
using TelveTro.Practice.Billing.DetailBilling.Payment;
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Integration;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Shared;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;
using Microsoft.Practices.CompositeUI;


namespace TelveTro.Practice.Billing.Integration
{
    /// <summary>
    /// Holds the view, the service, the loader and the generator. It owns the service and disposes
    /// it along with the loader and generator.
    /// </summary>
    public class IntegrationInvoicePresenter : PresenterBase, IDisposable
    {
        IIntegrationInvoiceView _view;
        IIntegrationInvoiceService _service;
        bool _isInitialized;
        bool _disposed;
        bool _loading;
        bool _accepting;
        bool _rejecting;
        bool _cleaning;

        /// <summary>
        /// Fills the grid in the background and raises LoadCompleted, which ends each load through
        /// PostLoad.
        /// </summary>
        readonly GridLoader _loader = new GridLoader();
        readonly InvoiceGenerator _generator = new InvoiceGenerator();
        /// <summary>
        /// Collects one result per invoice while generation runs. ProcessGeneratorResults reads the
        /// list when generation completes and then empties it.
        /// </summary>
        readonly List<InvoiceGenerator.Result> _generatorResults = new List<InvoiceGenerator.Result>();
        /// <summary>
        /// Maps a grid row key to the lock held on that row's source file. ProcessGeneratorResults
        /// uses it to turn a result's ImportKey back into a file name, so it must stay filled until
        /// results are processed.
        /// </summary>
        readonly Dictionary<int, LockFile> _lockFiles = new Dictionary<int, LockFile>();

        public IntegrationInvoicePresenter() {}
        public IntegrationInvoicePresenter(IIntegrationInvoiceView view, IIntegrationInvoiceService service)
        {
            View = view;
            Service = service;
        }

        /// <summary>
        /// The finalizer path only marks the presenter disposed. Managed members are disposed only
        /// through the public Dispose.
        /// </summary>
        ~IntegrationInvoicePresenter()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The _disposed flag makes repeated calls harmless. The service is disposed here even
        /// though it may have been injected, so callers must not reuse it afterwards.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    if (_service != null) _service.Dispose();
                    _loader.Dispose();
                    _generator.Dispose();
                }

                _disposed = true;
            }
        }

        public IIntegrationInvoiceView View
        {
            get
            {
                // On first access the view is looked up lazily in the work item by its registered
                // name. SetView then initializes the presenter against it.
                if (_view == null) SetView(WorkItem.Items.Get<IIntegrationInvoiceView>("IntegrationInvoiceView"));
                return _view;
            }
            set { if (_view != value) SetView(value); }
        }

        public IIntegrationInvoiceService Service
        {
            get { return _service; }
            set { _service = value; }
        }

        public bool IsInitialized
        {
            get { return _isInitialized; }
        }

        /// <summary>
        /// Runs on every change of view, so the busy flags are reset here and any operation left
        /// from a previous view is forgotten.
        /// </summary>
        public void Initialize()
        {
            InitializeView();

            AttachEventHandlers();

            _isInitialized = true;
            _cleaning = _loading = _accepting = _rejecting = false;
        }

        /// <summary>
        /// The re-entry guard stops a nested call, for example one reached through SetView(null),
        /// from cleaning twice. The generator is cancelled before its results are cleared, and the
        /// loader is cancelled before the grid is emptied. The finally block always clears the wait
        /// cursor and the _cleaning flag.
        /// </summary>
        public void CleanUp()
        {
            if (_cleaning) return;
            _cleaning = true;
            View.IndicateWait(true);
            try
            {
                _generator.CancelGenerateAsync(true);
                _generatorResults.Clear();

                _accepting = false;

                _loader.CancelLoadAsync(true);
                View.Grid.Rows.Clear();
                View.Grid.UpdateGrid();
                _loading = false;
                if (_service != null) _service.CleanUp();
            }
            finally
            {
                View.IndicateWait(false);
                _cleaning = false;
            }
        }

        /// <summary>
        /// True only when no operation is running. Load, Accept and Reject each return early when
        /// it is false, so a second click during a run does nothing.
        /// </summary>
        bool ReadyToWork
        {
            get { return !_cleaning && !_loading && !_accepting && !_rejecting; }
        }

        /// <summary>
        /// Passing null tears the presenter down: it cleans up, drops every subscription and marks
        /// the presenter uninitialized. Passing the view already held does nothing.
        /// </summary>
        void SetView(IIntegrationInvoiceView view)
        {
            if (view == null)
            {
                CleanUp();
                DetachEventHandlers();
                _isInitialized = false;
                _view = null;
            }
            else if (_view != view)
            {
                _view = view;
                Initialize();
            }
        }

        void InitializeView()
        {
            // The View getter may fetch the view from the work item, so this throws only when none
            // is registered either.
            if (View == null) throw new ApplicationException("A null view cannot be initialized.");
            View.ProgressIndicator.ImmediateUpdating = true;
            InitializeViewAcceptReject();
        }

        /// <summary>
        /// Detaching first keeps repeated Initialize calls from subscribing a handler twice.
        /// Generator and loader events are wired only while a view exists, because their handlers
        /// all write to it.
        /// </summary>
        void AttachEventHandlers()
        {
            if (_view == null) return;
            DetachEventHandlers();

            _view.Grid.RowSelectedChanged += Grid_RowSelectedChanged;
            _view.AmountAllocationView.InfoChanged += AmountAllocationView_InfoChanged;

            _view.LoadData += View_LoadData;
            _view.AcceptSelections += View_AcceptSelections;
            _view.RejectSelections += View_RejectSelections;
            _view.ProgressIndicator.Canceled += ProgressIndicator_Canceled;

            _generator.GenerateProgressChanged += Generator_GenerateProgressChanged;
            _generator.GenerateCompleted += Generator_GenerateCompleted;
            
            _loader.LoadCompleted += Loader_LoadCompleted;
        }

        void DetachEventHandlers()
        {
            if (_view == null) return;

            _view.Grid.RowSelectedChanged -= Grid_RowSelectedChanged;
            _view.AmountAllocationView.InfoChanged -= AmountAllocationView_InfoChanged;

            _view.LoadData -= View_LoadData;
            _view.AcceptSelections -= View_AcceptSelections;
            _view.RejectSelections -= View_RejectSelections;
            _view.ProgressIndicator.Canceled -= ProgressIndicator_Canceled;

            _generator.GenerateProgressChanged -= Generator_GenerateProgressChanged;
            _generator.GenerateCompleted -= Generator_GenerateCompleted;
            
            _loader.LoadCompleted -= Loader_LoadCompleted;
        }

        void Load()
        {
            // Sets the flag before starting the background load. Loader_LoadCompleted clears it
            // through PostLoad.
            if (!ReadyToWork) return;
            _loading = true;
            _loader.LoadAsync(View.Grid, Service);
        }

        /// <summary>
        /// Runs after every load, including a failed one, so the accept and reject buttons match
        /// the rows actually loaded.
        /// </summary>
        void PostLoad()
        {
            View.Grid.UpdateGrid();
            InitializeViewAcceptReject();
            _loading = false;
        }

        void PreAccept()
        {
            _accepting = true;

            View.ProgressIndicator.StatusMessage = BillingStrings.IntegratedInvoices_AcceptingSelectionsStatusLabel;
            View.ProgressIndicator.AllowCancel = true;
        }

        /// <summary>
        /// Locks the source file of every selected row and keeps going after a failure, so each row
        /// that fails gets its own error. A row fails when the lock cannot be taken or when its
        /// file is already gone, which the prompt reports as already processed. Every lock is
        /// stored, failed or not, so that UnlockSelectedInvoices releases all of them. The
        /// dictionary must be empty on entry, because Add throws on a key that is still present.
        /// </summary>
        bool LockSelectedInvoices()
        {
            var result = true;
            foreach (var row in View.Grid.SelectedRows)
            {
                var lockFile = new LockFile(row.IntegrationInvoice.SourceFile);
                _lockFiles.Add(row.Key, lockFile);
                if (!lockFile.TryObtainLock() || !File.Exists(lockFile.FileName))
                {
                    row.SetError(StringFormatter.Format(BillingStrings.IntegratedInvoices_InvoiceAlreadyProcessedPrompt,
                        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Invoice).Singular));
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Disposing each LockFile releases its lock. Clearing the dictionary afterwards lets the
        /// next accept or reject call Add again without a duplicate key.
        /// </summary>
        void UnlockSelectedInvoices()
        {
            foreach (var lockFile in _lockFiles.Values)
            {
                lockFile.Dispose();
            }

            _lockFiles.Clear();
        }

        /// <summary>
        /// Runs its checks in a fixed order. It locks the files first, then requires complete
        /// allocation info, then offers to create missing engagements for methods other than
        /// standard billing, then asks about duplicates, then validates the grid. A false return
        /// clears _accepting, and the caller then releases the locks. Only when every check passes
        /// does generation start, and from then on the locks stay held until PostAccept processes
        /// the results.
        /// </summary>
        bool Accept()
        {
            if (!ReadyToWork) return false;

            PreAccept();
            if (!LockSelectedInvoices())
            {
                _accepting = false;
                return false;
            }

            var info = View.AmountAllocationView.Info;
            if (!info.IsComplete)
            {
                View.ShowInformation(GetIncompleteAmountAllocationInfoMessage());
                _accepting = false;
                return false;
            }

            if (!info.MethodIsStandardBilling)
            {
                // The detector reads EngagementTemplateKey.Value for each row. That throws when
                // the key is null, so this branch relies on the key being set.
                var missingEngagementDetector = new MissingEngagementDetector(_service, info);
                if (missingEngagementDetector.Detect(View.Grid))
                {
                    if (!TryCreatingMissingEngagements(info, missingEngagementDetector.RowsMissingEngagement))
                    {
                        _accepting = false;
                        return false;
                    }
                }
            }

            var duplicateRowDetector = new DuplicateRowDetector();
            if (duplicateRowDetector.Detect(View.Grid))
            {
                if (!CanProceedWithDuplicates(duplicateRowDetector.Duplicates))
                {
                    _accepting = false;
                    return false;
                }
            }

            var validator = new GridValidator(_service, info);

            if (!View.Grid.Validate(validator))
            {
                _accepting = false;
                View.Grid.UpdateGrid();
                InitializeViewAcceptReject();
                return false;
            }

            var models = View.Grid.SelectedRows.ConvertAll(r => r.IntegrationInvoice);
            // Passes only the invoices from selected rows, together with the file cabinet settings
            // read from the allocation view at this moment.
            _generator.GenerateAsync(models, info, Service, _view.AmountAllocationView.CreateLinkToFileCabinet, 
                _view.AmountAllocationView.FileCabinetDataLocation);
            View.IndicateProgress(true);

            return true;
        }

        /// <summary>
        /// Results must be processed before CleanUp, because CleanUp clears the result list.
        /// _accepting is cleared before Load, because Load does nothing while the flag is set.
        /// </summary>
        void PostAccept()
        {
            View.IndicateProgress(false);

            ProcessGeneratorResults();
            CleanUp();
            _accepting = false;
            Load();
        }

        /// <summary>
        /// Cancelling is turned off because the worker below has no cancellation path. Once the
        /// locks are taken, the worker marks each locked file complete, closes the import session
        /// and releases the locks in its finally block. The completion handler runs afterwards,
        /// then cleans up and reloads.
        /// </summary>
        bool Reject()
        {
            if (!ReadyToWork) return false;

            _rejecting = true;

            View.ProgressIndicator.StatusMessage = BillingStrings.IntegratedInvoices_RejectingSelectionsStatusLabel;
            View.ProgressIndicator.AllowCancel = false;

            if (!LockSelectedInvoices())
            {
                _rejecting = false;
                return false;
            }

            var worker = new BackgroundWorker();
            worker.DoWork += (a, b) =>
            {
                try
                {
                    foreach (var lockFile in _lockFiles.Values)
                    {
                        _service.ImportSession.MarkAsComplete(lockFile.FileName);
                    }

                    _service.ImportSession.Close();                    
                }
                finally
                {
                    UnlockSelectedInvoices();
                }
            };

            worker.RunWorkerCompleted += (sender, e) =>
            {
                View.IndicateProgress(false);
                string infoMessage;
                try
                {
                    // Wrapping the worker error makes an IntegrationImportException surface as its
                    // wrapper type, so the catch below does not match it. A wrapped error
                    // therefore escapes this handler instead of producing the failure prompt.
                    if (e.Error != null) throw new BackgroundThreadException(e.Error);
                    infoMessage = BillingStrings.IntegratedInvoices_RejectionsSuccessfulPrompt;
                }
                catch (IntegrationImportException ex)
                {
                    infoMessage = BillingStrings.IntegrationInvoicePresenter_RejectionFailedPrompt + Environment.NewLine + ex.Message;
                }

                View.ShowInformation(infoMessage);
                CleanUp();
                _rejecting = false;
                Load();
            };

            worker.RunWorkerAsync();

            // Shows progress only while the reject is still marked as running. If the completion
            // handler has already cleared the flag, progress is not turned on.
            if (_rejecting) View.IndicateProgress(true);

            return true;
        }

        /// <summary>
        /// Accept needs at least one selected row and no row errors, while reject needs only a
        /// selection. With two rows selected and one carrying an error, for example, reject is
        /// enabled and accept is not.
        /// </summary>
        void InitializeViewAcceptReject()
        {
            var anySelected = View.Grid.Rows.Exists(r => r.Selected);
            View.AllowAcceptSelections = anySelected && !View.Grid.HasErrors;
            View.AllowRejectSelections = anySelected;
        }

        /// <summary>
        /// Process the list of <see cref="InvoiceGenerator.Result"/>.
        /// </summary>
        void ProcessGeneratorResults()
        {
            // Marks only successful results complete, looking up each file through the result's
            // ImportKey in the lock dictionary. The session is closed and the locks are released
            // whether or not closing throws. A close failure and failed results can each show a
            // message, so the user may see two prompts.
            if (_generatorResults.Count == 0) return;

            foreach (var result in _generatorResults)
            {
                if (result.Success)
                {
                    // A successful result whose ImportKey was never locked throws
                    // KeyNotFoundException here.
                    _service.ImportSession.MarkAsComplete(_lockFiles[result.ImportKey].FileName);
                }
            }

            try
            {
                _service.ImportSession.Close();
            }
            catch(IntegrationImportException e)
            {
                View.ShowInformation(BillingStrings.IntegratedInvoices_GenerationExceptionPrompt + Environment.NewLine + e.Message);
            }
            finally
            {
                UnlockSelectedInvoices();
            }

            if (_generatorResults.Exists(r => !r.Success))
            {
                var sb = new StringBuilder();
                sb.AppendLine(BillingStrings.IntegratedInvoices_GenerationFailedPrompt);
                foreach (var result in _generatorResults)
                {
                    if (!result.Success) sb.AppendLine(result.Message);
                }

                View.ShowInformation(sb.ToString());
            }
            else
            {
                View.ShowInformation(BillingStrings.IntegratedInvoices_GenerationSuccessPrompt);
            }

            _generatorResults.Clear();
        }

        /// <summary>
        /// Returns a prompt only for the progress and adjustment methods. Any other method yields
        /// an empty string, and that empty string is then shown or set as the row error.
        /// </summary>
        string GetIncompleteAmountAllocationInfoMessage()
        {
            var method = View.AmountAllocationView.Method;
            if (method == AmountAllocationMethod.Progress || method == AmountAllocationMethod.Adjustment)
            {
                return method==AmountAllocationMethod.Adjustment
                           ? BillingStrings.IntegratedInvoices_IncompleteAdjustmentEntryInformationPrompt
                           : BillingStrings.IntegratedInvoices_IncompleteProgressBillEntryInformationPrompt;
            }

            return string.Empty;
        }

        /// <summary>
        /// Lists each client ID once, because the dictionary keeps the last Sort seen for an ID.
        /// Two duplicate rows for client "C1" produce a single "C1" line. The user's answer to the
        /// prompt decides whether accepting goes on.
        /// </summary>
        bool CanProceedWithDuplicates(IEnumerable<GridRow> duplicates)
        {
            var sb = new StringBuilder();
            var ci = Formatter.CurrentCulture;
            sb.AppendFormat(ci, BillingStrings.IntegratedInvoices_ClientsMayHaveDuplicatesPrompt+Environment.NewLine+Environment.NewLine,
                GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Plural.ToLower(ci));

            var d = new Dictionary<string, string>();
            foreach (var row in duplicates)
            {
                d[row.ID] = row.Sort;
            }

            foreach (var kvp in d)
            {
                sb.AppendFormat(ci, BillingStrings.IntegratedInvoices_DuplicateIDSortPair + Environment.NewLine, kvp.Key, kvp.Value);
            }

            sb.Append(Environment.NewLine + BillingStrings.IntegratedInvoices_AcceptSelectInvoicesPrompt);

            return View.Prompt(sb.ToString());
        }

        /// <summary>
        /// An empty list means nothing is missing, so accepting continues. Otherwise the prompt
        /// names the template and lists each client once. A user who lacks the engagement-edit
        /// privilege only sees the list and accepting stops. A user who has it may decline, which
        /// stops accepting, or agree, which creates engagements from the template for every listed
        /// client. A failure during creation is reported and also stops accepting.
        /// </summary>
        bool TryCreatingMissingEngagements([NotNull] AmountAllocationInfo info, [NotNull] ICollection<GridRow> rowsMissingEngagement)
        {
            if (rowsMissingEngagement.Count == 0) return true;

            var clientTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Plural.ToLower(Formatter.CurrentCulture);
            var engagementTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Engagement).Singular.ToLower(Formatter.CurrentCulture);

            var sb = new StringBuilder();
            var engagementTemplate = string.Empty;
            if (info.EngagementTemplateKey != null)
            {
                // Looks up the template ID for the prompt text. The key is always read as a
                // nullable and checked here.
                engagementTemplate = Service.FindEngagementTemplateId(info.EngagementTemplateKey.Value);
            }
            sb.AppendFormat(Formatter.CurrentCulture, BillingStrings.IntegratedInvoices_ClientsMissingEngagementPrompt +
                Environment.NewLine + Environment.NewLine, clientTerm, engagementTemplate, engagementTerm);

            var clientInfo = ExtractClientInfoList(rowsMissingEngagement);
            foreach (var clientInfoItem in clientInfo)
            {
                sb.AppendFormat(Formatter.CurrentCulture, BillingStrings.IntegratedInvoices_DuplicateIDSortPair + Environment.NewLine,
                    clientInfoItem.Id, clientInfoItem.Description);
            }

			//we should not allow creation of engagements unless the logged in user has the appropriate security privileges
            var allowedToCreateEngagements = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Client_Engagement_Edit);
			if (allowedToCreateEngagements)
			{
				sb.AppendFormat(Formatter.CurrentCulture, Environment.NewLine + BillingStrings.IntegratedInvoices_AddEngagementPrompt, engagementTerm, clientTerm);
				var createEngagements = View.Prompt(sb.ToString());
				if (!createEngagements)
				{
					return false;
				}

				try
				{
					// EngagementTemplateKey.Value throws InvalidOperationException when the key is
					// null. Only the prompt lookup above checks it for null.
					_service.CreateClientEngagements(info.EngagementTemplateKey.Value, clientInfo.ConvertAll(c => c.Id).ToArray());
				}
				catch (ApplicationException e)
				{
					View.ShowInformation(StringFormatter.Format(BillingStrings.IntegratedInvoices_CouldNotCreateEngagementPrompt, engagementTerm) +
						e.Message);
					return false;
				}
			}
			else
			{
				View.ShowInformation(sb.ToString());
				return false;
			}

			return true;
        }

        /// <summary>
        /// Keyed by client ID, so the last row for each ID supplies the description and each client
        /// appears once.
        /// </summary>
        static List<ClientInfo> ExtractClientInfoList(IEnumerable<GridRow> rows)
        {
            var dictionary = new Dictionary<string, ClientInfo>();
            foreach (var row in rows)
            {
                dictionary[row.ID] = new ClientInfo(row.ID, row.Sort);    
            }

            var result = new List<ClientInfo>(dictionary.Count);
            result.AddRange(dictionary.Values);
            return result;
        }

        #region Events

        /// <summary>
        /// The finally block runs PostLoad even when the load failed, so _loading is cleared and
        /// the grid is refreshed before the wrapped error propagates.
        /// </summary>
        void Loader_LoadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                if (e != null && e.Error != null) throw new BackgroundThreadException(e.Error);
            }
            finally
            {
                PostLoad();
            }
        }

        /// <summary>
        /// Every reported result is recorded before any payment work begins, so
        /// ProcessGeneratorResults sees failures too. For a successful invoice with a prior payment
        /// of zero, payments are applied interactively through the view. For a non-zero amount, for
        /// example 150.00, only a payment matching that amount is applied, and an error names the
        /// amount and invoice if none is found. An invoice that cannot be loaded flips its result
        /// to failed, so its file is not marked complete.
        /// </summary>
        void Generator_GenerateProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            if (e == null) return;
            if (e.UserState == null) return;
            var result = e.UserState as InvoiceGenerator.Result;
			if (result == null)
            {
                // Only results with a non-null UserState are processed. One of any other type is
                // rejected outright.
                throw new ArgumentException("The UserState must be of type InvoiceGenerator.Result", "e");
            }

            _generatorResults.Add(result);
            if (!result.Success) return;

            var paymentApplier = new PaymentApplier();
            if (!paymentApplier.CanApplyPayments) return;

            InvoiceModel invoiceModel;
            try
            {
                invoiceModel = new InvoiceModel(result.IntegrationInvoice.InvoiceKEY);
            }
            catch (ArgumentException)
            {
                result.Success = false;
                result.Message = BillingStrings.Billing_CouldNotCreateInvoicePrompt;
                return;
            }

            paymentApplier.LoadPayments(invoiceModel);
            var priorPaymentAmount = result.IntegrationInvoice.PriorPaymentAmount;

            try
            {
                if (priorPaymentAmount == 0M)
                {
                    paymentApplier.EditApplications += (s, editApplicationsEventArgs) =>
                    {
                        View.PromptPaymentApplications(editApplicationsEventArgs);
                    };
                    paymentApplier.ApplyPayments(invoiceModel);
                }
                else
                {
                    var applied = paymentApplier.ApplyMatchingPayment(invoiceModel, priorPaymentAmount);
                    if (!applied)
                    {
                        _view.ShowError(StringFormatter.Format(BillingStrings.IntegratedInvoices_MatchingPaymentNotFoundPrompt, Formatter.FormatCurrency(priorPaymentAmount,Formatter.CurrentCulture), invoiceModel.InvoiceNumberAsString));
                    }
                }
            }
            catch (PaymentApplicationException ex)
            {
                _view.ShowError(StringFormatter.Format(BillingStrings.IntegratedInvoices_PaymentAmountsCouldNotBeAppliedPrompt, invoiceModel.InvoiceNumberAsString) + Environment.NewLine + ex.Message);
            }
        }

        /// <summary>
        /// PostAccept runs even when generation failed, so its results are still processed, the
        /// locks are released and the grid reloads before the error propagates.
        /// </summary>
        void Generator_GenerateCompleted(object sender, AsyncCompletedEventArgs e)
        {
            try
            {
                if (e != null && e.Error != null) throw new BackgroundThreadException(e.Error);
            }
            finally
            {
                PostAccept();                
            }
        }

        /// <summary>
        /// Only newly selected rows are checked. Deselecting a row just refreshes the grid and the
        /// buttons. When the allocation info is incomplete, each new row is marked with the
        /// incomplete-info prompt instead of being validated.
        /// </summary>
        void Grid_RowSelectedChanged(object sender, RowSelectedChangedEventArgs e)
        {
            try
            {
                if (!e.Selected) return;
                var info = View.AmountAllocationView.Info;
                if (!info.IsComplete)
                {
                    foreach (var row in e.Rows)
                    {
                        row.SetError(GetIncompleteAmountAllocationInfoMessage());
                    }
                    return;
                }

                var validator = new GridRowValidator(_service, info);
                e.Rows.ForEach(row => row.Validate(validator));
            }
            finally
            {
                View.Grid.UpdateGrid();
                InitializeViewAcceptReject();
            }
        }

        void View_LoadData(object sender, EventArgs e)
        {
            Service.AmountAllocationInfo = View.AmountAllocationView.Info;
            Load();
        }

        /// <summary>
        /// A failed accept leaves some locks held from LockSelectedInvoices. They are released
        /// here, and the grid is refreshed so the row errors show.
        /// </summary>
        void View_AcceptSelections(object sender, EventArgs e)
        {
            if (!Accept())
            {
                UnlockSelectedInvoices();
                _view.Grid.UpdateGrid();
            }
        }

        /// <summary>
        /// Releases any locks taken before a failed reject, because the worker that would release
        /// them never started.
        /// </summary>
        void View_RejectSelections(object sender, EventArgs e)
        {
            if (!Reject())
            {
                UnlockSelectedInvoices();
                _view.Grid.UpdateGrid();
            }
        }

        /// <summary>
        /// Decides whether a row stays visible. Rows are always visible unless the method is
        /// progress or adjustment and a template is chosen, and also when the user has no office
        /// restriction. Otherwise a row is hidden when its client has an engagement from the chosen
        /// template whose office falls outside the restriction.
        /// </summary>
        bool ClientEngagementOfficePassesMultiOfficeSecurity([NotNull] GridRow row)
        {
            if (View.AmountAllocationView.Method != AmountAllocationMethod.Progress &&
                View.AmountAllocationView.Method != AmountAllocationMethod.Adjustment ||
                View.AmountAllocationView.EngagementTemplateKey == null)
            {
                return true;
            }

            Expression officeSecurityRestriction = Staff.OfficeSecurityRestriction(ServiceManager.CurrentDataService,
                Privileges.CSP_Data_Billing_Bill_MOSO, Fields.OfficeKey, null);
            if (ReferenceEquals(officeSecurityRestriction, null))
            {
                return true;
            }

            var clientEngagement = Entities.Engagement
                .Restrict(Fields.ClientKey.In(Entities.Client
                    .Restrict(Fields.ClientId == row.ID)).DropAllBut(Fields.ClientKey))
                .Restrict(Fields.EngagementTemplateKey == View.AmountAllocationView.EngagementTemplateKey.Value)
                .Restrict(!officeSecurityRestriction);

            return !ServiceManager.CurrentDataService.Exists(clientEngagement);
        }

        /// <summary>
        /// Each change of allocation info refilters the rows first. The new info is passed to the
        /// service before every row reloads its WIP amount. Selected rows get the incomplete prompt
        /// when the info is incomplete, and the whole grid is validated only when it is complete.
        /// </summary>
        void AmountAllocationView_InfoChanged(object sender, EventArgs e)
        {
            try
            {
                _view.Grid.SetRowVisibility(ClientEngagementOfficePassesMultiOfficeSecurity);
                var info = View.AmountAllocationView.Info;
                if (!info.IsComplete)
                {
                    foreach (var row in View.Grid.SelectedRows)
                    {
                        row.SetError(GetIncompleteAmountAllocationInfoMessage());
                    }
                }

                Service.AmountAllocationInfo = info;
                View.Grid.Rows.ForEach(r => r.ReloadWIPAmount());

                if (info.IsComplete)
                {
                    var validator = new GridValidator(_service, info);
                    View.Grid.Validate(validator);
                }
            }
            finally
            {
                InitializeViewAcceptReject();
                View.Grid.UpdateGrid();
            }
        }

        /// <summary>
        /// Only generation can be cancelled. Reject turns cancelling off while it runs.
        /// </summary>
        void ProgressIndicator_Canceled(object sender, EventArgs e)
        {
            _generator.CancelGenerateAsync(true);
        }

        #endregion

        /// <summary>
        /// Finds each selected row whose client has no engagement built from the chosen template.
        /// Every row is checked through a separate service call, and the list is cleared at the
        /// start of each Detect.
        /// </summary>
        private class MissingEngagementDetector
        {
            readonly AmountAllocationInfo _info;
            readonly IIntegrationInvoiceService _service;
            readonly List<GridRow> _rowsMissingEngagement = new List<GridRow>();

            public MissingEngagementDetector(IIntegrationInvoiceService service, AmountAllocationInfo info)
            {
                _info = info;
                _service = service;
            }

            public List<GridRow> RowsMissingEngagement
            {
                get { return _rowsMissingEngagement; }
            }

            public bool Detect(IGridView grid)
            {
                _rowsMissingEngagement.Clear();
                LoadRowsMissingEngagement(grid);
                return _rowsMissingEngagement.Count > 0;
            }

            void LoadRowsMissingEngagement(IGridView grid)
            {
                foreach (var row in grid.SelectedRows)
                {
                    var fExists = _service.ClientEngagementWithTemplateExists(row.ID, _info.EngagementTemplateKey.Value);
                    if (!fExists)
                    {
                        _rowsMissingEngagement.Add(row);
                    }
                }
            }
        }

        /// <summary>
        /// Groups selected rows by a text key made of ID, solution, date and invoice amount. Every
        /// row in a group of two or more counts as a duplicate, not just the extra rows. Two rows
        /// keyed "C1, X, date, 100" both appear in the list.
        /// </summary>
        class DuplicateRowDetector
        {
            readonly List<GridRow> _duplicates = new List<GridRow>();

            public bool FoundDuplicates
            {
                get { return _duplicates.Count > 0; }
            }

            public List<GridRow> Duplicates
            {
                get { return _duplicates; }
            }

            public bool Detect(IGridView inGrid)
            {
                _duplicates.Clear();
                LoadDuplicates(inGrid);
                return FoundDuplicates;
            }

            void LoadDuplicates(IGridView grid)
            {
                var uniqueKeys = new Dictionary<string, List<GridRow>>();
                foreach (var row in grid.SelectedRows)
                {
                    var rowHash = GetRowHash(row);
                    List<GridRow> dupesList;
                    if (uniqueKeys.TryGetValue(rowHash, out dupesList))
                    {
                        dupesList.Add(row);
                    }
                    else
                    {
                        dupesList = new List<GridRow> { row };
                        uniqueKeys[rowHash] = dupesList;
                    }
                }

                foreach (var dupesList in uniqueKeys.Values)
                {
                    if (dupesList.Count > 1)
                    {
                        _duplicates.AddRange(dupesList);
                    }
                }
            }

            /// <summary>
            /// Formats with the invariant culture, so keys built from dates and amounts compare the
            /// same under any user culture.
            /// </summary>
            static string GetRowHash(GridRow row)
            {
                return string.Format(CultureInfo.InvariantCulture, "{0}, {1}, {2}, {3}", row.ID, row.Solution, row.Date, row.InvoiceAmount);
            }
        }

        /// <summary>
        /// Holds the client ID and description that the missing-engagement prompt lists, and
        /// supplies the IDs passed to engagement creation.
        /// </summary>
        class ClientInfo
        {
            private readonly string _id;
            private readonly string _description;

            public ClientInfo(string id, string description)
            {
                _id = id;
                _description = description;
            }

            public string Id
            {
                get { return _id; }
            }

            public string Description
            {
                get { return _description; }
            }
        }
    }
}
