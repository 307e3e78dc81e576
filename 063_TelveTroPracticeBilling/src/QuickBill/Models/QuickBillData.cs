/*
 * Holds the invoices behind the quick bill grid, loads them in the background and saves the billed
 * ones. Setting the invoice list, the invoice date or the billing method flags what must be
 * rebuilt, and Load applies those flags. Load rebuilds rows through the row manager chosen by the
 * billing method. When needed, it also starts a worker that builds one invoice per unloaded info
 * and hands each one to the grid through progress reports. The invoice list is guarded by a lock
 * because the worker adds to it. Save validates every billed invoice first, then saves, applies
 * payments and marks saved infos for reload.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Settings;
using TelveTro.Practice.Billing.DetailBilling.Payment;
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Billing.QuickBill.Models.Entity;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using IWin32Window = System.Windows.Forms.IWin32Window;

namespace TelveTro.Practice.Billing.QuickBill.Models
{
     public class QuickBillData : INotifyPropertyChanged, IDisposable
     {
          #region Constructors (1) 

          public QuickBillData(QuickBillView view)
          {
               _view = view;
               ResetInvoiceDate();

               _billingMethod = UserPreferences.Instance.BillingBillingMethod;

               // The worker supports cancellation so CancelLoad can stop it, and it reports
               // progress so each loaded invoice reaches the grid as soon as it is built.
               _invoiceLoader.WorkerSupportsCancellation = true;
               _invoiceLoader.WorkerReportsProgress = true;
               _invoiceLoader.DoWork += InvoiceLoader_DoWork;
               _invoiceLoader.ProgressChanged += InvoiceLoader_ProgressChanged;
               _invoiceLoader.RunWorkerCompleted += InvoiceLoader_RunWorkerCompleted;
          }

          #endregion Constructors 

          #region Properties (13) 

          public BillingMethod BillingMethod
          {
               get { return _billingMethod; }

               set
               {
                    // Setting the same method does nothing, so rows are not cleared needlessly.
                    if (_billingMethod == value)
                    {
                         return;
                    }

                    _billingMethod = value;
                    // The field changes first, so Clear empties the manager for the new method and
                    // flags a full reload; no load starts here.
                    Clear();

                    RaisePropertyChanged("BillingMethod");
                    // The smart part comes from the row manager, so it changes with the method.
                    RaisePropertyChanged("CurrentSmartPart");
               }
          }


          public List<InvoiceInfo> InvoiceInfos
          {
               get { return _invoiceInfos; }

               set
               {
                    // The running load is stopped before the list is swapped, so the worker never
                    // iterates the old list.
                    CancelLoad();

                    lock (StateLock)
                    {
                         ResetInvoiceDate();
                         _invoiceInfos = value;
                         // Every info is marked unloaded and the old invoices are dropped, so the
                         // next load builds each invoice again.
                         foreach (var info in _invoiceInfos)
                         {
                              info.IsLoaded = false;
                         }
                         _invoices.Clear();
                         _loadInvoices = true;
                         _loadRows = true;
                    }

                    Load();
                    // The date was reset to its default above, so bound views re-read it.
                    RaisePropertyChanged("InvoiceDate");
               }
          }

          public DateTime InvoiceDate
          {
               get { return _invoiceDate; }

               set
               {
                    // The time of day is removed, so 14:30 on a day and midnight on that day set
                    // the same date.
                    DateTime invoiceDate = InvoiceModel.RemoveTimeFromDate(value).Value;

                    lock (StateLock)
                    {
                         // All invoices check the new date before any of them, or the stored date,
                         // is changed.
                         foreach (var invoice in _invoices)
                         {
                              invoice.VerifyNewEntryDate(invoiceDate);
                         }

                         _invoiceDate = invoiceDate;

                         foreach (var invoice in _invoices)
                         {
                              invoice.EntryDate = invoiceDate;
                         }
                    }
                    Load();
               }
          }

          public object CurrentSmartPart { get { return RowManager.SmartPart; } }

          public IRowManager RowManager
          {
               get
               {
                    // The manager is chosen by the current method on every access; any method
                    // other than these three throws.
                    switch (BillingMethod)
                    {
                         case BillingMethod.Client:
                              return ClientRowManager;

                         case BillingMethod.Engagement:
                              return EngagementRowManager;

                         case BillingMethod.Project:
                              return ProjectRowManager;

                         default:
                              throw new InvalidOperationException("The BillingMethod is not supported.");
                    }
               }
          }

          public ClientRowManager ClientRowManager { get { return _clientRowManager; } }

          public EngagementRowManager EngagementRowManager { get { return _engagementRowManager; } }

          public ProjectRowManager ProjectRowManager { get { return _projectRowManager; } }

          #endregion Properties 

          #region Methods (16) 

          // Public Methods (12) 

          public void RegisterForUserPreferenceChanges(bool register)
          {
               if (register)
               {
                    // The method is taken from preferences before subscribing, so the grid starts
                    // in line with them.
                    BillingMethod = UserPreferences.Instance.BillingBillingMethod;
                    HandleUserPreferences();
                    UserPreferences.Instance.UserPreferencesChanged += Instance_UserPreferencesChanged;
               }
               else
               {
                    UserPreferences.Instance.UserPreferencesChanged -= Instance_UserPreferencesChanged;
               }
          }

          /// <summary>
          /// Rebuilds the grid from what is in memory, then starts a background load when one is
          /// flagged. While the loader is running it only notes the request, which is carried out
          /// when the load completes, so a running load is never restarted.
          /// </summary>
          public void Load()
          {
               if (_invoiceLoader.IsBusy)
               {
                    _loadPending = true;
                    return;
               }

               // Rows are rebuilt from the infos only when flagged, for example after a new
               // invoice list is set or after Clear.
               if (_loadRows)
               {
                    RowManager.Load(InvoiceInfos);
                    _loadRows = false;
               }
               // Amounts are zeroed and refilled from each invoice already in memory; invoices
               // still to load arrive later through progress reports. The worker is idle here, so
               // the list does not change during the loop.
               RowManager.ClearRowAmounts();

               foreach (InvoiceModel invoice in _invoices)
               {
                    RowManager.UpdateRows(invoice);
               }

               if (_loadInvoices)
               {
                    // The flag is cleared after the start, so a later Load starts no further pass
                    // unless something flags it again.
                    _invoiceLoader.RunWorkerAsync();
                    _loadInvoices = false;
               }
          }

          /// <summary>
          /// Saves invoices.
          /// </summary>
          /// <returns>Returns an empty string upon successfully saving or an error message upon failure.</returns>
          public string Save()
          {
               lock (StateLock)
               {
                    // Every invoice with a total billed is validated before any is saved, so one
                    // error blocks the whole save; invoices with no total billed are left out.
                    var invoices = new List<InvoiceModel>();
                    foreach (var invoice in _invoices)
                    {
                         if (invoice.TotalBilled != null)
                         {
                              var error = invoice.TotalBilledError;

                              if (string.IsNullOrEmpty(error) == false)
                              {
                                   return error;
                              }

                              invoices.Add(invoice);
                         }
                    }

                    PaymentApplier paymentApplier = new PaymentApplier();
                    var dataService = ServiceManager.CurrentDataService;
                    // Saving stops at the first failure; invoices saved before it stay saved, and
                    // billed rows are not removed.
                    foreach (var invoice in invoices)
                    {
                         var error = SaveInvoice(invoice, paymentApplier, dataService);
                         if (string.IsNullOrEmpty(error) == false)
                         {
                              return error;
                         }
                    }

                    // Reached only when every invoice was saved, and still inside the lock.
                    RowManager.RemoveBilledRows();
               }

               return string.Empty;
          }

          public void Clear()
          {
               // Any running load is stopped first so the worker cannot add invoices or rows after
               // they are cleared. A load noted while it ran is dropped, so it does not start once
               // the stopped load completes.
               CancelLoad();

               lock (_stateLock)
               {
                    RowManager.Clear();
                    _loadInvoices = true;
                    _loadRows = true;
                    _loadPending = false;
               }
          }

          public void CancelLoad()
          {
               // Cancellation is only a request: the worker checks it between invoices, so this
               // loop can wait for the current invoice to finish. The calling thread blocks,
               // polling once a second.
               _invoiceLoader.CancelAsync();

               while (_isLoadingInvoices)
               {
                    System.Threading.Thread.Sleep(1000);
               }
          }

          public void CleanUp()
          {
               // Unsubscribing comes before clearing, so a preference change cannot start a load
               // after the rows are cleared.
               RegisterForUserPreferenceChanges(false);
               Clear();
          }

          protected virtual void OnLoadCompleted(EventArgs e)
          {
               if (LoadCompleted != null)
               {
                    LoadCompleted(this, e);
               }
          }

          private object StateLock { get { return _stateLock; } }

          private List<InvoiceInfo> UnloadedInvoiceInfos
          {
               // FindAll returns a new list, so the worker iterates a snapshot while it flags
               // infos as loaded.
               get { return InvoiceInfos.FindAll(i => { return i.IsLoaded == false; }); }
          }

          private void LoadNewInvoices(System.ComponentModel.CancelEventArgs e)
          {
               foreach (var info in UnloadedInvoiceInfos)
               {
                    // Checked once per info, so cancelling marks the work cancelled and leaves
                    // invoices already added in place.
                    if (_invoiceLoader.CancellationPending)
                    {
                         e.Cancel = true;
                         return;
                    }

                    // Each invoice gets its own data set and is loaded outside the lock; only
                    // adding it to the shared list is locked.
                    var invoice = new InvoiceModel(new Billing.TypedDataSets.DetailBillingDataSet());
                    invoice.LoadNew(info);

                    lock (StateLock)
                    {
                         invoice.Info = info;
                         invoice.Info.IsLoaded = true;
                         _invoices.Add(invoice);
                    }

                    // The invoice travels as user state, and the progress handler passes it to the
                    // row manager.
                    _invoiceLoader.ReportProgress(0, invoice);
               }
          }

          /// <summary>
          /// Saves an invoice, validates payments, and applies payments.
          /// </summary>
          /// <param name="invoice">The invoice to save.</param>
          /// <param name="paymentApplier">The instance of the payment applier used to save the invoice.</param>
          /// <returns>Returns an empty string upon success or a message upon failure.</returns>
          private string SaveInvoice(InvoiceModel invoice, PaymentApplier paymentApplier, ICommonDataService dataService)
          {
               // Surcharge and taxes are recalculated and the data set is prepared before any
               // payment work or database update.
               invoice.CalculateSurchargeAndTaxes();
               invoice.PrepareForSave();

               InvoiceModel.ConfigureDataSet(invoice.DataSet);

               bool successfulSave = false;

               try
               {
                    paymentApplier.LoadPayments(invoice);

                    // Success is judged by the data set having no errors after the update;
                    // otherwise its first error is returned.
                    dataService.Update2(invoice.DataSet);
                    successfulSave = !invoice.DataSet.HasErrors;

                    if (!successfulSave)
                    {
                         return DataSetTools.GetFirstError(invoice.DataSet);
                    }

                    // After a successful save the info is reset to key 0 and marked unloaded, and
                    // the invoice is dropped, so the next load builds a new invoice for the same
                    // info.
                    InvoiceInfo info = invoice.Info;
                    invoice.UseFirstInvoiceRow(invoice.DataSet);
                    info.IsLoaded = false;
                    info.InvoiceKey = 0;
                    invoice.Info = info;
                    _loadInvoices = true;

                    _invoices.Remove(invoice);

                    // A payment failure is shown to the user but does not turn the save into a
                    // failure.
                    if (paymentApplier.CanApplyPayments)
                    {
                         try
                         {
                              paymentApplier.ApplyPayments(invoice, _view);
                         }
                         catch (PaymentApplicationException ex)
                         {
                              _view.ShowError(StringFormatter.Format(BillingStrings.IntegratedInvoices_PaymentAmountsCouldNotBeAppliedPrompt,
                                  invoice.InvoiceNumberAsString) + Environment.NewLine + ex.Message);
                         }
                    }
               }
               catch (Exception e)
               {
                    return e.Message;
               }
               finally
               {
                    // Runs after a failed update or after an exception thrown before success was
                    // recorded; an exception after that point returns its message without this
                    // step.
                    if (!successfulSave) invoice.DefaultNewBillingDecisionRows(invoice.Info);
               }

               return string.Empty;
          }

          private void ResetInvoiceDate()
          {
               _invoiceDate = InvoiceModel.RemoveTimeFromDate(InvoiceModel.InvoiceDateDefault).Value;
          }

          private bool ResolveWipDate()
          {
               bool changed = false;
               lock (StateLock)
               {
                    foreach (var invoice in _invoices)
                    {
                         // Bitwise OR assignment does not short-circuit, so every invoice resolves
                         // its WIP date even after one reports a change.
                         changed |= invoice.ResolveWipDate();
                    }
               }

               return changed;
          }

          private void RaisePropertyChanged(string property)
          {
               // Empty names are ignored here, so this method cannot raise a notice for all
               // properties.
               if (string.IsNullOrEmpty(property)) return;

               OnPropertyChanged(new PropertyChangedEventArgs(property));
          }

          private void InvoiceLoader_DoWork(object sender, DoWorkEventArgs e)
          {
               // Set on the worker thread and cleared in finally, so CancelLoad stops waiting even
               // when loading throws.
               this._isLoadingInvoices = true;
               try
               {
                    LoadNewInvoices(e);
               }
               finally
               {
                    this._isLoadingInvoices = false;
               }
          }

          private void InvoiceLoader_ProgressChanged(object sender, ProgressChangedEventArgs e)
          {
               var invoice = e.UserState as InvoiceModel;

               if (invoice != null)
               {
                    RowManager.UpdateRows(invoice);
               }
          }

          private void InvoiceLoader_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
          {
               if (e.Error != null)
               {
                    // A worker error is rethrown wrapped, so neither the pending load nor
                    // LoadCompleted runs after a failure.
                    throw new BackgroundThreadException(e.Error);
               }

               // A load requested while the worker ran is carried out now, unless the object has
               // been disposed.
               if (_loadPending && !_disposed)
               {
                    _loadPending = false;
                    Load();
               }

               OnLoadCompleted(EventArgs.Empty);
          }

          private void Instance_UserPreferencesChanged(object sender, EventArgs e)
          {
               // A changed method clears the rows, so Load rebuilds them for the new method.
               if (BillingMethod != UserPreferences.Instance.BillingBillingMethod)
               {
                    BillingMethod = UserPreferences.Instance.BillingBillingMethod;
                    Load();
               }

               // When any invoice's WIP date changed, all invoices are discarded and every info is
               // reloaded.
               if (ResolveWipDate())
               {
                    lock (StateLock)
                    {
                         foreach (var info in _invoiceInfos)
                         {
                              info.IsLoaded = false;
                         }
                         _invoices.Clear();
                         _loadInvoices = true;
                         _loadRows = true;
                    }
                    Load();
               }
               HandleUserPreferences();
          }

          private void HandleUserPreferences()
          {
               var handler = RowManager.SmartPart as IUserPreferencesHandler;

               if (handler != null)
               {
                    handler.HandleUserPreferences();
               }
          }

          #endregion Methods 

          #region Events (3) 

          public event PropertyChangedEventHandler PropertyChanged;


          public event EventHandler LoadCompleted;

          protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
          {
               if (PropertyChanged != null)
               {
                    PropertyChanged(this, e);
               }
          }

          #endregion Events 

          #region Dispose methods (2) 

          public void Dispose()
          {
               Dispose(true);
               GC.SuppressFinalize(this);
          }

          ~QuickBillData()
          {
               // The finalizer path only marks the object disposed; the worker and the preference
               // subscription are left alone.
               Dispose(false);
          }

          protected virtual void Dispose(bool disposing)
          {
               if (!_disposed)
               {
                    if (disposing)
                    {
                         // Unsubscribing first stops preference changes from starting a load while
                         // the worker is being cancelled.
                         RegisterForUserPreferenceChanges(false);
                         if (_invoiceLoader != null)
                         {
                              CancelLoad();
                              _invoiceLoader.Dispose();
                         }
                    }
                    _disposed = true;
               }
          }
          #endregion Dispose methods 


          #region Fields (13) 

          /// <summary>
          /// Infos to load; null until first assigned.
          /// </summary>
          private List<InvoiceInfo> _invoiceInfos;
          private DateTime _invoiceDate;
          
          private BillingMethod _billingMethod;
          
          /// <summary>
          /// True only while DoWork runs; CancelLoad polls it.
          /// </summary>
          private bool _isLoadingInvoices = false;
          
          /// <summary>
          /// Checked when a load completes, so no pending load starts after disposal.
          /// </summary>
          private bool _disposed = false;
          
          private readonly QuickBillView _view;
          
          /// <summary>
          /// Set when the next Load must start the worker; cleared once it starts, and set again
          /// after a successful save.
          /// </summary>
          private bool _loadInvoices = false;

          /// <summary>
          /// Set when the next Load must rebuild rows from the infos.
          /// </summary>
          private bool _loadRows = false;

          /// <summary>
          /// Set when Load is called during a running load; honoured when that load completes, and
          /// dropped by Clear.
          /// </summary>
          private bool _loadPending = false;

          /// <summary>
          /// One manager per billing method, so RowManager can switch without rebuilding these
          /// objects.
          /// </summary>
          private readonly ClientRowManager _clientRowManager = new ClientRowManager();

          private readonly EngagementRowManager _engagementRowManager = new EngagementRowManager();

          private readonly ProjectRowManager _projectRowManager = new ProjectRowManager();

          private readonly BackgroundWorker _invoiceLoader = new BackgroundWorker();

          private readonly object _stateLock = new object();

          /// <summary>
          /// Loaded invoices; the worker adds to this list under StateLock.
          /// </summary>
          private readonly List<InvoiceModel> _invoices = new List<InvoiceModel>();

          #endregion Fields 
     }
}
