/*
 * Drives the invoice review screen: it binds a grid of invoices, reloads it in the background when
 * filters, sort or result limit change, and runs bulk actions on the checked rows. Loads are
 * queued on one task queue and sheet-entry expansions on another, and each query runs on a cloned
 * data service before the grid is rebound. Approve, post, delete and online bill pay actions all
 * read the checked rows through SelectedRows, update data through the shared review facade or the
 * online bill pay service, and then call Load to refresh. SaveState and RestoreState carry the
 * scroll position, checked keys and result limit across view instances;
 * RestoreReviewInvoicesViewState applies them after the next load completes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.License;
using TelveTro.Common.Models;
using TelveTro.Practice.AppCommon;
using TelveTro.Practice.Billing.DetailBilling.Payment;
using TelveTro.Practice.Billing.Grid;
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Core.Facade.OnlineBillPay;
using TelveTro.Practice.Reports;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;
using Microsoft.Practices.CompositeUI.EventBroker;
using Microsoft.Practices.CompositeUI.Utility;

namespace TelveTro.Practice.Billing.Review
{
  /// <summary>
  ///   Controls how <see cref="IReviewInvoicesView" /> loads data and handles user interaction.
  /// </summary>
  public class ReviewInvoicesPresenter : PresenterBase, IDisposable
  {
    #region fields
    /// <summary>
    /// Events are attached to this view only while _isInitialized is true; clearing the view
    /// through SetView(null) detaches them first.
    /// </summary>
    private IReviewInvoicesView _view;
    /// <summary>
    /// Queue for grid reloads; Load, SaveState and Dispose cancel it.
    /// </summary>
    private readonly BackgroundTaskQueue _taskQueue = new BackgroundTaskQueue();
    /// <summary>
    /// Queue for sheet-entry queries started by row expansion; it is cancelled together with
    /// _taskQueue so stale results are not merged after a reload.
    /// </summary>
    private readonly BackgroundTaskQueue _sheetsTaskQueue = new BackgroundTaskQueue();
    /// <summary>
    /// Shared facade for approve, post and delete; the methods that use it clear it before and
    /// after use.
    /// </summary>
    private readonly BillingReviewInvoicesFacade _reviewFacade = new BillingReviewInvoicesFacade();
    private IDataService _dataService;
    /// <summary>
    /// Base invoice query built once per InitializeView; Load adds the filter restriction and the
    /// row limit to it.
    /// </summary>
    private Expression _invoiceExpression;
    /// <summary>
    /// Starts with the firm's result limit; RestoreState may replace this instance, and SaveState
    /// returns this same instance after updating it.
    /// </summary>
    private ReviewInvoicesViewState _reviewInvoicesViewState = new ReviewInvoicesViewState
    {
      ResultLimit = FirmSettings.Instance.ResultLimit
    };
    /// <summary>
    /// Nullable so that the first InitializeView always differs from it and applies the firm
    /// setting to the filter check boxes.
    /// </summary>
    private bool? _lastRequireBillingApproval;
    private bool _isInitialized;
    private bool _disposed;
    /// <summary>
    /// Data set behind the grid; Load replaces it, and row lookups, selection restore and SelectAll
    /// all read from it.
    /// </summary>
    private DataSet _gridDataSet;
    #endregion

    #region constructors

    public ReviewInvoicesPresenter()
    {
      // Initializes the facade once per presenter; later use only clears it.
      _reviewFacade.Initialize();
    }

    ~ReviewInvoicesPresenter()
    {
      // On the finalizer path only the disposed flag is set; the task queues are cancelled only on
      // an explicit Dispose.
      Dispose(false);
    }

    #endregion

    #region IDisposable Members

    public void Dispose()
    {
      // Cancels both queues so no queued callback rebinds a grid after the presenter is released.
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (!_disposed)
      {
        if (disposing)
        {
          _taskQueue.CancelAllTasksAsync();
          _sheetsTaskQueue.CancelAllTasksAsync();
        }
        _disposed = true;
      }
    }

    #endregion

    #region events

    [EventPublication("ShowDetailBill", PublicationScope.Global)]
    public event EventHandler<DataEventArgs<BillingLinkInfo>> ShowDetailBill;

    #endregion

    #region properties

    public IReviewInvoicesView View
    {
      get { return _view; }
      set
      {
        if (!ReferenceEquals(_view, value))
        {
          // SetView handles both the null case and a new view, so assigning the same instance
          // again does nothing.
          SetView(value);
        }
      }
    }
    #endregion

    #region public methods

    public void Initialize()
    {
      // The data service is read again on every call, so a reinitialized view uses the current
      // service.
      _dataService = ServiceManager.CurrentDataService;
      InitializeView();

      if (!_isInitialized)
      {
        // Guarded by _isInitialized so that calling Initialize again for the same view does not
        // subscribe each handler a second time.
        AttachEvents(true);
      }
      _isInitialized = true;
    }

    [NotNull]
    internal ReviewInvoicesViewState SaveState()
    {
      // Pending loads are cancelled first so that no completion callback rebinds the grid or
      // changes the selection after the state has been captured.
      _taskQueue.CancelAllTasksAsync();
      _sheetsTaskQueue.CancelAllTasksAsync();

      var result = _reviewInvoicesViewState;

      var firstRow = View.Grid.FirstVisibleRow;
      if (firstRow != null)
      {
        // The key of the topmost visible row is stored so that the next load can scroll back to
        // it; it stays unchanged when the grid shows no rows.
        result.FirstKey = (int)firstRow["invoice_KEY"];
      }

      result.SelectedKeys = SelectedInvoiceKeys.ToArray();
      // The limit shown in the view wins over the stored one, so a limit the user raised is kept.
      result.ResultLimit = _view.ResultLimit;
      return result;
    }

    internal void RestoreState([CanBeNull] ReviewInvoicesViewState state)
    {
      // If the given object is null, just set to the default state.
      if (state == null)
      {
        // A fresh state has no first key or selected keys, so the next load restores nothing
        // beyond the firm's default result limit.
        _reviewInvoicesViewState = new ReviewInvoicesViewState
        {
          ResultLimit = FirmSettings.Instance.ResultLimit
        };
        return;
      }

      // Restore the view to the state requested.
      _reviewInvoicesViewState = state;
    }
    #endregion
    #region private methods
    [NotNull]
    private IEnumerable<ReviewInvoiceRow> SelectedRows
    {
      // Enumerated lazily, so each use reads the grid's rows again; every bound list object is
      // cast to ReviewInvoiceRow, which matches the list built by
      // ReviewInvoiceRow.CreateModelList.
      get { return _view.Grid.Rows.Select(gridRow => (ReviewInvoiceRow)gridRow.ListObject).Where(reviewInvoiceRow => reviewInvoiceRow.Selected); }
    }

    [NotNull]
    internal IEnumerable<int> SelectedInvoiceKeys
    {
      // Also deferred; callers that need a snapshot call ToArray or ToList.
      get { return SelectedRows.Select(reviewInvoiceRow => reviewInvoiceRow.InvoiceKey); }
    }

    /// <summary>
    ///   Set the view to communicate with.
    /// </summary>
    /// <param name="view">View to set; may not be null.</param>
    private void SetView(IReviewInvoicesView view)
    {
      if (view == null)
      {
        // Events are detached before _view is cleared because AttachEvents does nothing when _view
        // is null.
        AttachEvents(false);
        _isInitialized = false;
        _view = null;
        return;
      }

      if (!ReferenceEquals(_view, view))
      {
        _view = view;
        // Initialize rebuilds the empty grid binding and attaches events if they are not attached
        // yet.
        Initialize();
      }
    }

    /// <summary>
    ///   Initializes the view
    /// </summary>
    private void InitializeView()
    {
      if (View == null)
      {
        throw new InvalidOperationException("A null view cannot be initialized.");
      }
      View.ProgressIndicator.ImmediateUpdating = true;
      // The grid is first bound to a query restricted by false, so it gets the table's columns
      // before Load fills any rows.
      _invoiceExpression = ReviewInvoicesService.CreateInvoiceQuery(_dataService);
      _gridDataSet = ReviewInvoicesService.CreateGridDataSource(_dataService, _invoiceExpression.Restrict(false));
      _view.Grid.SetDataBinding(ReviewInvoiceRow.CreateModelList(_dataService, _gridDataSet.Tables[InvoiceEntity._TableName]), string.Empty);
      var requireBillingApproval = FirmSettings.Instance.RequireBillingApproval;
      // The filter check boxes are reset only when the firm's approval setting differs from the
      // last one applied, so the user's choices survive a reinitialization while that setting
      // stays the same.
      if (!requireBillingApproval.Equals(_lastRequireBillingApproval))
      {
        // With approval required, both unapproved-only and unposted-only start checked; otherwise
        // both start unchecked.
        View.UnapprovedOnly = View.UnpostedOnly = requireBillingApproval;
        _lastRequireBillingApproval = requireBillingApproval;
      }
    }

    /// <summary>
    ///   Adds or removes event handling for the current view.
    /// </summary>
    /// <param name="attach"><c>true</c> to add events or false to remove.</param>
    private void AttachEvents(bool attach)
    {
      if (_view == null)
      {
        return;
      }

      if (attach)
      {
        // Each handler added here has a matching removal below; a new event must be added to both
        // lists or it stays subscribed after the view is cleared.
        _view.LoadData += View_LoadData;
        _view.ResultLimitIncreased += View_ResultLimitIncreased;

        _view.Grid.SelectionChanged += Grid_SelectionChanged;
        _view.Grid.SelectAll += Grid_SelectAll;
        _view.Grid.DeselectAll += Grid_DeselectAll;
        _view.Grid.PrintGrid += Grid_PrintGrid;
        _view.Grid.RowExpanding += Grid_RowExpanding;
        _view.Grid.SortChanged += Grid_SortChanged;
        _view.ApproveSelected += View_ApproveSelected;
        _view.MarkInvoicesPaidOnNetClient += View_MarkInvoicesPaidOnNetClient;
        _view.MarkInvoicesUnpaidOnNetClient += View_MarkInvoicesUnpaidOnNetClient;
        _view.RemoveSelectedFromOnlineBillPay += View_RemoveSelectedFromOnlineBillPay;
        _view.DeleteSelected += View_DeleteSelected;
        _view.EditSelected += View_EditSelected;
        _view.OpenSelected += View_OpenSelected;
        _view.PostSelected += View_PostSelected;

        _view.PrintJournal += View_PrintJournal;

        return;
      }

      _view.LoadData -= View_LoadData;
      _view.ResultLimitIncreased -= View_ResultLimitIncreased;

      _view.Grid.SelectionChanged -= Grid_SelectionChanged;
      _view.Grid.SelectAll -= Grid_SelectAll;
      _view.Grid.DeselectAll -= Grid_DeselectAll;
      _view.Grid.PrintGrid -= Grid_PrintGrid;
      _view.Grid.RowExpanding -= Grid_RowExpanding;
      _view.Grid.SortChanged -= Grid_SortChanged;
      _view.ApproveSelected -= View_ApproveSelected;
      _view.DeleteSelected -= View_DeleteSelected;
      _view.MarkInvoicesPaidOnNetClient -= View_MarkInvoicesPaidOnNetClient;
      _view.MarkInvoicesUnpaidOnNetClient -= View_MarkInvoicesUnpaidOnNetClient;
      _view.RemoveSelectedFromOnlineBillPay -= View_RemoveSelectedFromOnlineBillPay;
      _view.EditSelected -= View_EditSelected;
      _view.OpenSelected -= View_OpenSelected;
      _view.PostSelected -= View_PostSelected;

      _view.PrintJournal -= View_PrintJournal;
    }

    /// <summary>
    /// Prepares the UI using the previously restored state.
    /// </summary>
    private void RestoreReviewInvoicesViewState()
    {
      // Rows.Find looks up by primary key, so the invoice table must carry its key column as the
      // primary key.
      var invoiceTable = _gridDataSet.Tables[InvoiceEntity._TableName];

      _view.Grid.FirstVisibleRow = invoiceTable.Rows.Find(_reviewInvoicesViewState.FirstKey);
      // FirstKey is cleared after use so that later reloads keep the user's current scroll
      // position instead of jumping back.
      _reviewInvoicesViewState.FirstKey = null;

      // Set the selected rows.
      if (_reviewInvoicesViewState.SelectedKeys != null)
      {
        foreach (var invoiceKey in _reviewInvoicesViewState.SelectedKeys)
        {
          // Keys whose invoices are no longer in the result, for example after a filter change,
          // are skipped.
          var foundRow = invoiceTable.Rows.Find(invoiceKey);
          if (foundRow != null)
          {
            // Selection is written into the data row's selected column; Load calls
            // SelectionChanged afterwards so the toolbar state and stored keys match.
            foundRow["selected"] = true;
          }
        }
      }
    }

    /// <summary>
    ///   Loads the grid with invoices based on the criteria specified on the 
    ///   <see cref="IReviewInvoicesView" /> and by the current result limit.
    /// </summary>
    private void Load()
    {
      // Cancelling both queues keeps a slower, older load or sheet query from overwriting this
      // load's result.
      _taskQueue.CancelAllTasksAsync();
      _sheetsTaskQueue.CancelAllTasksAsync();

      _view.Loading = true;

      // The limit, filter and sort order are read here on the UI thread, and the background
      // function below uses only these captured values.
      var resultLimit = _reviewInvoicesViewState.ResultLimit;

      var restrictionExpression = ReviewInvoicesService.CreateFilterQuery(_dataService, _view.UnpostedOnly,
                                                                      _view.UnapprovedOnly,
                                                                      _view.ApplyFilterEventArgs);
      // Sort elements come from the grid's sorted columns, with the invoice number as the last
      // sort element.
      var sortElements = _view.Grid.SortedColumns.GetSortElements(ReviewInvoiceRow.GetColumnName, null, new[] { InvoiceEntity.InvoiceNumber });
      var sortList = sortElements.ToOrderingListElements();

      _taskQueue.EnqueueSkippableFunction(() =>
                            {
                              var query = _invoiceExpression
                                .Restrict(restrictionExpression)
                                .Limit(resultLimit, sortList);
                              // The query runs on a clone of the data service, so the background
                              // thread does not share the UI's service instance.
                              var clonedService = _dataService.Clone();
                              return ReviewInvoicesService.CreateGridDataSource(clonedService, query);
                            },
                            resultDataSet =>
                            {
                              // This callback handles the data set returned by the function above
                              // and replaces the grid's source with it.
                              _gridDataSet = resultDataSet;
                              _view.Grid.SetDataBinding(ReviewInvoiceRow.CreateModelList(_dataService, _gridDataSet.Tables[InvoiceEntity._TableName]), string.Empty);
                              _view.ResetFocus();
                              RestoreReviewInvoicesViewState();
                              SelectionChanged();
                              _view.Loading = false;
                              _view.ResultLimit = resultLimit;
                              // The more button shows only when the result filled the limit; for
                              // example, with a limit of 500, a result of 500 rows shows it and
                              // 320 rows hides it.
                              _view.SetResultLimitVisible(resultLimit == resultDataSet.Tables[InvoiceEntity._TableName].Rows.Count);
                            });
    }

    /// <summary>
    ///   Displays error to the user if the update query did not successfully update/approve/post
    ///   all requested invoices.
    /// </summary>
    /// <param name="errors">Key-Value pairs containing the Invoice key and reason why it could not be approved/posted.</param>
    /// <param name="invoiceData">Data of the invoice currently being saved.</param>
    private void HandleApprovePostErrors(IEnumerable<KeyValuePair<int, InvoiceEditability>> errors, DataSet invoiceData)
    {
      // errors is not checked for null; only the data set is validated here.
      if (invoiceData == null)
      {
        throw new ArgumentNullException("invoiceData");
      }

      var messageCount = 0;
      var builder = new StringBuilder();

      foreach (var keyValuePair in errors)
      {
        // At most 31 invoice lines are listed: after the 31st the count is 31, so the next error
        // adds the more-issues notice and stops.
        if (messageCount > 30)
        {
          builder.AppendLine(BillingStrings.DetailBillingPresenter_FailedSaveMoreIssueNotShownPrompt);
          break;
        }

        var invoice = invoiceData.Tables[InvoiceEntity._TableName].Rows.Find(keyValuePair.Key);
        // Errors for keys missing from the data set are not listed and not counted, so if none are
        // found no message is shown.
        if (invoice != null)
        {
          builder.AppendFormat(Formatter.CurrentCulture, FacadeStrings.BillingReview_InvoiceNumberInfoPrepend, invoice[InvoiceEntity.InvoiceNumber]);
          builder.Append(BillingReviewInvoicesFacade.GetReadOnlyInvoiceMessage(keyValuePair.Value));
          builder.AppendLine();
          ++messageCount;
        }
      }
      if (messageCount > 0)
      {
        // The listed lines are passed through the glossary translation before display, while the
        // heading is not.
        _view.ShowError(BillingStrings.BillingReview_InvoicesCouldNotBeModifiedPrompt + Environment.NewLine + Environment.NewLine + GlossaryTerms.Instance.Translate(builder.ToString()));
      }
    }

    /// <summary>
    ///   Approves/Unapproves and/or posts/unposts the Invoices corresponding to the selected Rows.
    /// </summary>
    private void ApprovePostSelections(bool approve, bool post, bool undo)
    {
      // With neither approve nor post requested there is nothing to change, so the facade and the
      // wait cursor are left untouched.
      if (!(approve || post))
      {
        return;
      }

      // The facade is cleared first so that rows from an earlier action are not saved along with
      // this one.
      _reviewFacade.Clear();

      _view.IndicateWait(true);
      try
      {
        var invoiceKeyList = SelectedInvoiceKeys.ToList();
        // Loads the selected invoices into the facade, which is then used to check editability and
        // record the changes.
        ReviewInvoicesService.FillInvoiceData(_dataService, invoiceKeyList, _reviewFacade);

        // Undo writes a null staff key, which clears the approval or posting; otherwise the
        // current user's staff key is written.
        var approveStaffKey = undo ? DBNull.Value : (object)ServiceManager.CurrentAuthorization.StaffKey;

        var errorDictionary = new Dictionary<int, InvoiceEditability>();

        var approvedInvoiceKeys = new List<int>();

        foreach (var invoiceKey in invoiceKeyList)
        {
          var invoiceEditability = _reviewFacade.GetInvoiceEditability(invoiceKey);
          switch (invoiceEditability)
          {
            // Editable invoices and the three void cases go on to be changed; every other
            // editability is recorded as an error and the invoice is skipped.
            case InvoiceEditability.Editable:
            case InvoiceEditability.CannotApproveVoid:
            case InvoiceEditability.CannotPostVoid:
            case InvoiceEditability.CannotUnpostVoid:
              break;
            default:
              errorDictionary[invoiceKey] = invoiceEditability;

              continue;
          }

          // The key is kept for the online invoice check below even when the Digita check then
          // fails.
          approvedInvoiceKeys.Add(invoiceKey);

          // The Digita batch check applies only when approving or posting, not when undoing.
          if (!Equals(approveStaffKey, DBNull.Value) && !_reviewFacade.CanDigitaInvoiceBeApproved(invoiceKey))
          {
            errorDictionary[invoiceKey] = InvoiceEditability.DigitaBatchPosted;
          }
          else
          {
            if (approve)
            {
              _reviewFacade.ApproveUnapproveInvoice(invoiceKey, approveStaffKey);
            }
            if (post)
            {
              _reviewFacade.PostUnpostInvoice(invoiceKey, approveStaffKey);
            }
          }
        }

        // Any error stops the whole action before Save is reached, so no selected invoice is
        // changed even if some passed the checks.
        if (errorDictionary.Count > 0)
        {
          HandleApprovePostErrors(errorDictionary, _reviewFacade);
          return;
        }

        // Online copies matter only when undoing on a practice portal license with online bill pay
        // enabled.
        if (_dataService.License.IsPracticePortal && FirmSettings.Instance.OnlineBillPayEnabled && undo)
        {
          var onlineInvoiceKeysToRemove = new List<int>(FilterInvoicesWithOnlineInvoice(approvedInvoiceKeys));

          if (onlineInvoiceKeysToRemove.Count > 0)
          {
            var shouldRemoveOnlineInvoices = _view.Prompt(StringFormatter.Format(BillingStrings.BilingReview_InvoicesSentToNetClientCSPrompt, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture)));

            // Declining the prompt ends the action without saving; accepting continues to Save
            // even if removing the online copies fails.
            if (shouldRemoveOnlineInvoices)
            {
              var onlineBillPayService = new OnlineBillPayService(_dataService.License.FirmId);

              var removeOnlineInvoiceFailureResults = new List<RemoveOnlineInvoiceResult>();
              var exceptionOccurred = false;
              var exceptionMessage = string.Empty;

              try
              {
                var allRemoveOnlineInvoiceResults = onlineBillPayService.RemoveOnlineInvoices(onlineInvoiceKeysToRemove);

                removeOnlineInvoiceFailureResults.AddRange(allRemoveOnlineInvoiceResults.FindAll(r => !r.Success));
              }
              catch (OnlineBillPayException onlineBillPayException)
              {
                exceptionOccurred = true;
                exceptionMessage = onlineBillPayException.Message;
              }

              // A failed remove call and individual failed results both give the same message;
              // only the exception path adds its message text.
              if (exceptionOccurred || removeOnlineInvoiceFailureResults.Count > 0)
              {
                var errorMessage = StringFormatter.Format(BillingStrings.BillingReview_InvoiceCouldNotBeRemovedFromNetClientCSPrompt, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture));

                if (!string.IsNullOrEmpty(exceptionMessage))
                {
                  errorMessage += Environment.NewLine + Environment.NewLine + exceptionMessage;
                }

                _view.ShowError(errorMessage);
              }
            }
            else
            {
              return;
            }
          }
        }

        var saved = _reviewFacade.Save();

        if (!saved)
        {
          // A failed save is reported, but the credit step below and the reload still run.
          ReviewInvoicesView.HandleFailedSave(_reviewFacade, _view.FindForm());
        }

        // Open credits are applied only when posting, not when unposting, and only if the user's
        // preferences ask to apply or prompt for them.
        if (post && !undo && (UserPreferences.Instance.BillingAutoApplyOpenCredits || UserPreferences.Instance.BillingPromptToApplyOpenCredits))
        {
          foreach (var invoiceKey in invoiceKeyList)
          {
            var invoiceModel = new InvoiceModel(invoiceKey)
            {
              AllowBillingApproval = true
            };
            // A new applier is created for each invoice, so a failure on one invoice is shown and
            // the loop goes on with the next.
            var paymentApplier = new PaymentApplier(true);
            paymentApplier.LoadPayments(invoiceModel);

            try
            {
              paymentApplier.ApplyPayments(invoiceModel, _view as System.Windows.Forms.IWin32Window);
            }
            catch (PaymentApplicationException paymentApplicationException)
            {
              _view.ShowError(StringFormatter.Format(BillingStrings.IntegratedInvoices_PaymentAmountsCouldNotBeAppliedPrompt, invoiceModel.InvoiceNumberAsString) + Environment.NewLine + paymentApplicationException.Message);
            }
          }
        }

        // Reloading refreshes the grid with the new approved and posted values.
        Load();
      }
      finally
      {
        // Runs also when an error returns early, so the facade never keeps changes from a
        // cancelled or failed action.
        _reviewFacade.Clear();

        _view.IndicateWait(false);
      }
    }

    private void EditSelections()
    {
      // The multi-edit dialog receives the selected keys; afterwards the view reloads itself.
      EditMultipleInvoicePresenter.ShowEditMultipleForm(_view.FindForm(), SelectedInvoiceKeys);
      _view.LoadView();
    }

    /// <summary>
    /// Opens the selected invoices with the <see cref="DetailBillingView"/>.
    /// </summary>
    private void OpenSelections()
    {
      // Without a subscriber to ShowDetailBill there is nowhere to open the invoices, so the
      // selection is not checked at all.
      if (ShowDetailBill == null)
      {
        return;
      }

      var invoiceInfos = new List<InvoiceInfo>(CreateInvoiceInfos(SelectedRows));

      if (invoiceInfos.Count == 0)
      {
        return;
      }

      // AssignIsEditable is called with false here and with true in DeleteSelections; the view
      // decides from its results whether to go on.
      var invalidResults = new List<InvoiceValidationInfo>(InvoiceInfo.AssignIsEditable(invoiceInfos, false));

      if (!_view.AddressEditErrors(invalidResults))
      {
        return;
      }

      // Only invoices that are marked moved or printed and have an online copy need that copy
      // removed before editing.
      var invoiceKeysMovedPrinted = invoiceInfos.FindAll(i => i.InvoiceEditability == InvoiceEditability.MarkedMovedPrinted && i.HasOnlineInvoice).ConvertAll(i => i.InvoiceKey);

      if (invoiceKeysMovedPrinted.Count > 0)
      {
        var message = StringFormatter.Format(BillingStrings.BillingReview_CannotEditInvoicesThatAreMovedToNetClientCSPrompt, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture));

        var shouldRemove = _view.Prompt(message);

        // If removal fails, an error is shown but the invoices are still opened; declining the
        // prompt opens nothing.
        if (shouldRemove)
        {
          var onlineBillPayService = new OnlineBillPayService(_dataService.License.FirmId);
          var failedMessage = StringFormatter.Format(BillingStrings.BillingReview_EditsNotReflectedToNetClientCSPrompt, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture));

          try
          {
            var allRemoveOnlineInvoiceResults = onlineBillPayService.RemoveOnlineInvoices(invoiceKeysMovedPrinted);
            var removeOnlineInvoiceFailureResults = allRemoveOnlineInvoiceResults.FindAll(r => !r.Success);

            if (removeOnlineInvoiceFailureResults.Count > 0)
            {
              _view.ShowError(failedMessage);
            }
          }
          catch (OnlineBillPayException onlineBillPayException)
          {
            _view.ShowError(failedMessage + Environment.NewLine + Environment.NewLine + onlineBillPayException.Message);
          }
        }
        else
        {
          return;
        }
      }

      // The link carries this presenter's work item together with every selected invoice,
      // including those whose online copy could not be removed.
      var link = new BillingLinkInfo
      {
        WorkItem = WorkItem
      };
      link.InvoiceInfos.AddRange(invoiceInfos);
      ShowDetailBill(this, new DataEventArgs<BillingLinkInfo>(link));
    }

    /// <summary>
    ///   Checks for any selected invoice(s) that would result in error when attempting to delete
    ///   and, if found, delete them.
    /// </summary>
    private void DeleteSelections()
    {
      var invoiceInfos = new List<InvoiceInfo>(CreateInvoiceInfos(SelectedRows));

      if (invoiceInfos.Count == 0)
      {
        return;
      }

      // With the second argument true the invoices are validated for deletion.
      var invalidResults = new List<InvoiceValidationInfo>(InvoiceInfo.AssignIsEditable(invoiceInfos, true));

      if (!_view.AddressDeleteErrors(invalidResults))
      {
        return;
      }

      // Invoices that failed validation are dropped from the list, and the rest can still be
      // deleted.
      foreach (var invalidResult in invalidResults)
      {
        if (!invalidResult.IsValid)
        {
          invoiceInfos.Remove(invalidResult.Invoice);
        }
      }

      // If every selected invoice failed validation, the user is not asked to confirm.
      if (invoiceInfos.Count == 0)
      {
        return;
      }

      var shouldDelete = _view.Prompt(BillingStrings.BillingReview_DeleteInvoicesPrompt);

      if (!shouldDelete)
      {
        return;
      }

      var invoiceKeysMovedPrinted = invoiceInfos.FindAll(i => i.InvoiceEditability == InvoiceEditability.MarkedMovedPrinted && i.HasOnlineInvoice).ConvertAll(i => i.InvoiceKey);

      if (invoiceKeysMovedPrinted.Count > 0)
      {
        var message = StringFormatter.Format(BillingStrings.BillingReview_InvoicesPrintedToNetClientCSCannotBeDeletedPrompt, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture));

        var shouldRemove = _view.Prompt(message);

        // Declining removal of the online copies cancels the whole delete.
        if (!shouldRemove)
        {
          return;
        }

        var onlineBillPayService = new OnlineBillPayService(_dataService.License.FirmId);

        var removeOnlineInvoiceFailureResults = new List<RemoveOnlineInvoiceResult>();
        var exceptionOccurred = false;

        try
        {
          var allRemoveOnlineInvoiceResults = onlineBillPayService.RemoveOnlineInvoices(invoiceKeysMovedPrinted);

          removeOnlineInvoiceFailureResults.AddRange(allRemoveOnlineInvoiceResults.FindAll(r => !r.Success));
        }
        catch (OnlineBillPayException)
        {
          exceptionOccurred = true;
        }

        // When removal fails, the user decides whether to delete the local invoices anyway.
        if (exceptionOccurred || removeOnlineInvoiceFailureResults.Count > 0)
        {
          var shouldDeleteAnyways = _view.Prompt(StringFormatter.Format(FacadeStrings.NetClient_FailedToRemoveFromNetClientCSPrompt, BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture), BrandManager.GetProductName(Formatter.CurrentUICulture)));

          if (!shouldDeleteAnyways)
          {
            return;
          }
        }
      }

      try
      {
        // A non-empty string returned from the facade means the delete did not complete; that
        // message is shown and the grid is not reloaded.
        var errorMessage = _reviewFacade.DeleteInvoices(invoiceInfos.ConvertAll(i => i.InvoiceKey));

        if (!string.IsNullOrEmpty(errorMessage))
        {
          var message = BillingStrings.BillingReview_InvoicesCouldNotBeDeletedPrompt + Environment.NewLine + Environment.NewLine + GlossaryTerms.Instance.Translate(errorMessage);
          _view.ShowError(message);
          return;
        }
      }
      finally
      {
        // The facade is cleared whether or not the delete succeeded or threw.
        _reviewFacade.Clear();
      }
      Load();
    }

    private void MarkInvoicesPaidOrUnpaidOnNetClient(bool markAsPaid)
    {
      var onlineBillPayService = new OnlineBillPayService(_dataService.License.FirmId);

      var invoiceKeyToOnlineInvoiceDictionary = new Dictionary<int, string>();
      foreach (var row in SelectedRows)
      {
        var invoiceKey = row.InvoiceNumber;
        // The online invoice GUID is written with the D format and the invariant culture, which
        // gives the hyphenated 36-character form.
        invoiceKeyToOnlineInvoiceDictionary[invoiceKey] = row.OnlineInvoiceGuid.ToString("D", System.Globalization.CultureInfo.InvariantCulture);
      }

      // The service gets the view's form as its owner window together with the map of values built
      // from the checked rows.
      onlineBillPayService.MarkInvoicesPaidOrUnpaidOnNetClient(View.FindForm(), invoiceKeyToOnlineInvoiceDictionary, markAsPaid);
    }

    private void RemoveOnlineInvoicesFromSelections()
    {
      // Rows without an online invoice are left out, so only invoices with an online copy are
      // passed to the service.
      var invoiceKeys = SelectedRows.Where(reviewInvoiceRow => reviewInvoiceRow.HasOnlineInvoice).Select(reviewInvoiceRow => reviewInvoiceRow.InvoiceKey).ToList();

      var onlineBillPayService = new OnlineBillPayService(_dataService.License.FirmId);
      onlineBillPayService.RemoveOnlineInvoicesFromSelections(View.FindForm(), invoiceKeys);

      Load();
    }

    private static IEnumerable<InvoiceInfo> CreateInvoiceInfos(IEnumerable<ReviewInvoiceRow> rows)
    {
      // Each row maps to an InvoiceInfo marked as not new, since every grid row is an existing
      // invoice.
      return rows.Cast<ReviewInvoiceRow>().Select(reviewInvoiceRow => new InvoiceInfo
      {
        InvoiceKey = reviewInvoiceRow.InvoiceKey,
        InvoiceNumber = reviewInvoiceRow.InvoiceNumber,
        PrincipalClientKey = reviewInvoiceRow.ClientKey,
        PrincipalId = reviewInvoiceRow.ClientId,
        PrincipalSort = reviewInvoiceRow.GalsaVelscription,
        InvoiceDate = reviewInvoiceRow.InvoiceDate,
        HasOnlineInvoice = reviewInvoiceRow.HasOnlineInvoice,
        IsNew = false
      });
    }

    /// <summary>
    /// Filters and returns the input invoices with existing online invoices.
    /// </summary>
    /// <param name="invoiceKeys">Invoices to filter.</param>
    /// <returns>Invoice keys of the input invoices with existing online invoices.</returns>
    private IEnumerable<int> FilterInvoicesWithOnlineInvoice(IEnumerable<int> invoiceKeys)
    {
      // Only the ledger entry key column is fetched, and rows are restricted to the given keys.
      var query = Entities.OnlineInvoice
        .DropAllBut(Fields.LedgerEntryKey)
        .Restrict(Fields.LedgerEntryKey.In(Expression.ToArray(new List<int>(invoiceKeys).ToArray())));

      var resultTable = _dataService.QueryTable(query);

      // The result table is already queried here, and the returned sequence reads its rows when
      // enumerated.
      return resultTable.Rows.Cast<DataRow>().Select(dataRow => (int)dataRow[OnlineInvoiceEntity.LedgerEntryKey]);
    }

    private void UpdateViewState(IEnumerable<ReviewInvoiceRow> selectedRows)
    {
      // With no selected rows all the has-flags stay false, while canJournalPost and canUnpost
      // stay true.
      var hasRows = selectedRows.Any();

      var hasApproved = false;
      var hasUnapproved = false;
      var hasPosted = false;
      var hasUnposted = false;
      var hasOnlineInvoice = false;
      var canJournalPost = true;
      var canUnpost = true;

      if (hasRows)
      {
        foreach (var row in selectedRows)
        {
          // ReSharper disable PossibleInvalidOperationException
          if (row.ApprovedStaffKey.HasValue)
          // ReSharper restore PossibleInvalidOperationException
          {
            hasApproved = true;
          }
          else
          {
            hasUnapproved = true;
          }
          // ReSharper disable PossibleInvalidOperationException
          if (row.PostedStaffKey.HasValue)
          // ReSharper restore PossibleInvalidOperationException
          {
            hasPosted = true;
          }
          else
          {
            hasUnposted = true;
          }
          if (row.HasOnlineInvoice)
          {
            hasOnlineInvoice = true;
          }

          // Post is disabled unless all are Invoices or Continuous Supply Billing
          if (row.LedgerSubtype != EnumerationExtensions.GetEnumDescription(Formatter.CurrentUICulture, LedgerEntrySubtype.Invoice) && 
            row.LedgerSubtype != EnumerationExtensions.GetEnumDescription(Formatter.CurrentUICulture, LedgerEntrySubtype.ContinuousSupply) || 
            (ServiceManager.IsDigita && !FirmSettings.Instance.DigitaUsingContinuousSupply && row.LedgerSubtype == EnumerationExtensions.GetEnumDescription(Formatter.CurrentUICulture, LedgerEntrySubtype.ContinuousSupply)))
          {
            canJournalPost = false;
          }

          // Unpost is disabled unless all are Payments
          if (row.LedgerSubtype != EnumerationExtensions.GetEnumDescription(Formatter.CurrentUICulture, LedgerEntrySubtype.Payment))
          {
            canUnpost = false;
          }
        }
      }

      _view.UpdateState(hasRows, hasApproved, hasUnapproved, hasPosted, hasUnposted, hasOnlineInvoice, canJournalPost, canUnpost);
    }

    private void SelectAll(bool selected)
    {
      // The selected column is written directly on the data rows and each edit is committed with
      // EndEdit.
      foreach (DataRow row in _gridDataSet.Tables[InvoiceEntity._TableName].Rows)
      {
        row["selected"] = selected;
        row.EndEdit();
      }
      SelectionChanged();
      // The grid reloads its row data so the check boxes show the new values.
      _view.Grid.Rows.Refresh(RefreshRow.ReloadData);
    }

    private void SelectionChanged()
    {
      UpdateViewState(SelectedRows);
      // Keeping the checked keys in the state after every change lets SaveState and the next load
      // restore them.
      _reviewInvoicesViewState.SelectedKeys = SelectedInvoiceKeys.ToArray();
    }

    #endregion

    #region event handling

    private void Grid_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      SelectionChanged();
    }

    private void Grid_SelectAll(object sender, EventArgs e)
    {
      SelectAll(true);
    }

    private void Grid_DeselectAll(object sender, EventArgs e)
    {
      SelectAll(false);
    }

    private static void Grid_PrintGrid(object sender, EventArgs e)
    {
      var ultraGrid = sender as UltraGrid;
      // The sender is expected to be the grid that raised the event.
      ultraGrid.PrintPreviewSafely(RowPropertyCategories.All);
    }

    private void Grid_RowExpanding(object sender, CancelableRowEventArgs e)
    {
      // Only top-band invoice rows load sheet entries; child band rows and a null row are ignored.
      if (e.Row == null || e.Row.Band.Index != 0)
      {
        return;
      }
      var reviewInvoiceRow = e.Row.ListObject as ReviewInvoiceRow;
      if (reviewInvoiceRow == null)
      {
        return;
      }
      // The data set is taken now, so the result is merged into the set that held the row when it
      // was expanded.
      var dataSet = reviewInvoiceRow.DataSourceRow.Table.DataSet;
      var query = ReviewInvoicesService.CreateSheetEntryQuery(reviewInvoiceRow.InvoiceKey);
      _sheetsTaskQueue.EnqueueSkippableFunction(() =>
        {
          // The query runs on a cloned service, and the merge and sheet refresh happen in the
          // callback once the table returns.
          var clonedService = _dataService.Clone();
          return clonedService.QueryTable("Billing_Decision", query);
        }, resultTable =>
          {
            dataSet.Merge(resultTable);
            reviewInvoiceRow.RefreshSheets();
          });
    }

    private void Grid_SortChanged(object sender, BandEventArgs e)
    {
      // If the column is in the first band, load the datasource:
      if (e.Band.Index == 0)
      {
        // BeginInvoke posts Load to run after this handler returns, so only a sort on the invoice
        // band reloads from the database.
        e.Band.Layout.Grid.BeginInvoke(new System.Windows.Forms.MethodInvoker(Load));
      }
    }

    private void View_LoadData(object sender, EventArgs e)
    {
      Load();
    }

    private void View_PrintJournal(object sender, EventArgs eventArgs)
    {
      // An empty grid has no invoices to put in the journal, so no preview is opened.
      if (_view.Grid.Rows.VisibleRowCount == 0)
      {
        return;
      }

      ReportRequestBuilder.DisplayReportPreviewerForScreen((System.Windows.Forms.Control)_view,
                                                           ReportDefinition.InvoiceJournalGuid,
                                                           _view.PrintJournalManager.SelectedReportKey, AddReportRequest);
    }

    private void AddReportRequest(DataRow reportFormat, DataTable reportRequests)
    {
      // Every grid row, checked or not, goes into the report request as invoice key to invoice
      // date; a repeated key would make ToDictionary throw.
      var invoiceKeyToInvoiceDateDictionary = this._view.Grid.Rows.ToDictionary(invoiceRow => (int)invoiceRow.Cells["InvoiceKey"].Value,
        invoiceRow => (DateTime)invoiceRow.Cells["InvoiceDate"].Value);
      this._view.PrintJournalManager.AddReportRequest(reportFormat, reportRequests,
                                                     invoiceKeyToInvoiceDateDictionary, null);
    }

    private void View_ResultLimitIncreased(object sender, EventArgs e)
    {
      // The new limit is stored before Load because Load reads the limit from the state, not from
      // the view.
      _reviewInvoicesViewState.ResultLimit = _view.ResultLimit;
      Load();
    }

    private void View_ApproveSelected(object sender, ApprovePostEventArgs e)
    {
      // ApprovePost false means the user asked to undo, so the approval is removed.
      ApprovePostSelections(true, false, !e.ApprovePost);
    }

    private void View_PostSelected(object sender, ApprovePostEventArgs e)
    {
      // Same flag as approval: false unposts the selected invoices.
      ApprovePostSelections(false, true, !e.ApprovePost);
    }

    private void View_MarkInvoicesPaidOnNetClient(object sender, EventArgs e)
    {
      MarkInvoicesPaidOrUnpaidOnNetClient(true);
    }

    private void View_MarkInvoicesUnpaidOnNetClient(object sender, EventArgs e)
    {
      // The same method marks paid or unpaid, chosen by the flag.
      MarkInvoicesPaidOrUnpaidOnNetClient(false);
    }

    private void View_RemoveSelectedFromOnlineBillPay(object sender, EventArgs e)
    {
      // Reloads the grid after the removal request.
      RemoveOnlineInvoicesFromSelections();
    }

    private void View_EditSelected(object sender, EventArgs e)
    {
      // The view reloads itself after the edit dialog closes.
      EditSelections();
    }

    private void View_OpenSelected(object sender, EventArgs e)
    {
      OpenSelections();
    }

    private void View_DeleteSelected(object sender, EventArgs e)
    {
      // The delete path includes validation, confirmation and online copy removal before anything
      // is deleted.
      DeleteSelections();
    }
    

    #endregion
  }
}
