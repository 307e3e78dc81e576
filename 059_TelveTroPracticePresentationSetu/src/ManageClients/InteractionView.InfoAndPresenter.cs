/*
 * Holds the column names, grid column descriptors and a physical view reference for the
 * interaction grid, and a presenter that feeds that grid from InteractionTask. The presenter binds
 * an empty, schema-only result when it is built, then on each filter change or RefreshView cancels
 * queued work, shows the loading indicator, snapshots the view's limit, sort, recent-only flag and
 * visible custom field keys, and queues GetInteractions on a background queue. The callback
 * rebinds the grid with the data set and custom field reference, reapplies translation and hides
 * the indicator. Disposing cancels the queue.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;


namespace TelveTro.Practice.Presentation.Setup.ManageClients {
  public static class InteractionViewInfo {
    /// <summary>
    /// Also the TableQuery name used in InteractionTask and the table name passed to
    /// SetInteractionBinding.
    /// </summary>
    public const string TableName = "Interaction";
    public const string InteractionKey = "interaction_KEY";
    public const string InteractionTypeKey = "interaction_type_KEY";
    public const string InteractionType = "interaction_type";
    public const string EntryDateUtc = "entry_date_utc";
    public const string InteractionContact = "interaction_contact";
    public const string InteractionClient = "interaction_client";
    public const string InteractionStaff = "interaction_staff";
    public const string Subject = "subject";
    public const string PriorityKey = "priority_KEY";
    public const string PrioritySort = "priority__sort";
    public const string PriorityDescription = "priority__description";

    public const string Subtype = "description";

    /// <summary>
    /// Expression-bodied, so each read builds new descriptors; the labels are delegates evaluated
    /// when called, so they use Formatter.CurrentUICulture at that moment.
    /// </summary>
    public static ReadOnlyCollection<GridColumnDescriptor> Columns =>
        new ReadOnlyCollection<GridColumnDescriptor>(
            new[] {
                new GridColumnDescriptor(InteractionEntity.InteractionSubtypeKey) {
                    IsKeyValue = true,
                    LabelGetter = () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, TableName, InteractionEntity.InteractionSubtypeKey)
                },
                new GridColumnDescriptor(InteractionEntity.EntryDateUtc) {
                    LabelGetter = () => Strings.InteractionSetupView_InteractionSetupView_Date_Time
                },
                GridColumnDescriptor.ForString(
                    InteractionEntity.ContactList,
                    () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, TableName, InteractionEntity.ContactList)),
                GridColumnDescriptor.ForString(
                    InteractionEntity.OfList,
                    () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, TableName, InteractionEntity.OfList)),
                GridColumnDescriptor.ForString(
                    InteractionEntity.StaffList,
                    () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, TableName, InteractionEntity.StaffList)),
                GridColumnDescriptor.ForString(
                    InteractionEntity.Subject,
                    () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, TableName, InteractionEntity.Subject)),
            });

   /// <summary>
   /// A single static reference to the database view by name, created once for the type.
   /// </summary>
   public static readonly Expression ViewExpression =
      new PhysicalTableReference(
          "ClientManagement_Interaction_View");
    


  }



  public class InteractionViewPresenter : IDisposable {
    private readonly InteractionView _view;
    private readonly InteractionTask _task;
    /// <summary>
    /// Background queue for queries; each new request first calls CancelAllTasksAsync on it.
    /// </summary>
    private readonly BackgroundTaskQueue _interactionTaskQueue = new BackgroundTaskQueue();
    private bool _isActive;
    
    /// <summary>
    /// Both arguments are required; the view is bound and subscribed before the constructor
    /// returns.
    /// </summary>
    public InteractionViewPresenter([NotNull]InteractionView view, [NotNull]InteractionTask task) {
      if(view == null)
        throw new ArgumentNullException("view");
    
      if(task == null)
        throw new ArgumentNullException("task");

      _view = view;
      _task = task;

      // Binds an empty result with the interaction schema so the grid has its columns before the
      // first query; gridOnly is true here and false once real data arrives.
      var dataset = _task.EmptyDataSource;
      _view.SetInteractionBinding(dataset.Item1, InteractionViewInfo.TableName, dataset.Item2, gridOnly: true);

      _view.InteractionFilterChanged += view_InteractionFilterChanged;
    }

    private void BeginGetInteractions(ApplyFilterEventArgs args)
    {
        // Cancel in progress tasks
        _interactionTaskQueue.CancelAllTasksAsync();

        // Shown now and hidden only by the result callback.
        _view.LoadingIndicatorVisible = true;

        // View state is read on the calling thread and captured, with the sort elements copied by
        // ToArray, so the queued function uses these snapshots instead of touching the view.
        int resultLimit = _view.ResultLimit;
        var sortElements = _view.SortedElements.ToArray();
        bool recentOnly = _view.RecentOnlyChecked;
        var visbibleColumnNames = _view.VisibleColumnNames;
        // Derives custom field keys from the visible column names, so only custom field columns
        // currently shown are flagged visible in the query.
        var visibleCustomFieldKeys = CustomFieldValueQueryReference.VisibleCustomFieldKeys(visbibleColumnNames);
        _interactionTaskQueue.EnqueueSkippableFunction(
                        () => _task.GetInteractions(args,recentOnly, resultLimit, sortElements, visibleCustomFieldKeys),
                        result => {
                            // Runs with the query result; the grid is rebound first, then
                            // translation is reapplied and the indicator hidden.
                            _view.SetInteractionBinding(result.Item1, InteractionViewInfo.TableName, result.Item2, gridOnly: false);
                            _view.PerformTranslation();
                            _view.LoadingIndicatorVisible = false;
                        });
    }
    /// <summary>
    /// Plain read/write flag backed by _isActive, with no side effects on set.
    /// </summary>
    public bool IsActive {
      get { return _isActive; }
      set { _isActive = value; }
    }

    /// <summary>
    /// Reruns the query with the view's current filter, as a filter change would.
    /// </summary>
    public void RefreshView()
    {
        BeginGetInteractions(_view.CurrentFilter);
    }

    
    /// <summary>
    /// Handler subscribed in the constructor; each filter change starts a new query.
    /// </summary>
    private void view_InteractionFilterChanged(
        object sender, ApplyFilterEventArgs e) {
        BeginGetInteractions(e);
    }

    

    #region Implementation of IDisposable

    /// <summary>
    /// Performs application-defined tasks associated with freeing, releasing, or
    /// resetting unmanaged resources.
    /// </summary>
    /// <filterpriority>2</filterpriority>
    public void Dispose() {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Cancels the pending interaction tasks when disposing.
    /// </summary>
    /// <param name="disposing">True to release managed resources.</param>
    protected virtual void Dispose(bool disposing) {
        // Cancels queued queries only when disposing is true; a call with false does nothing.
        if (disposing)
        {
            _interactionTaskQueue.CancelAllTasksAsync();
        }
    }

    #endregion

  }
}
