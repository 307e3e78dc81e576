/*
 * Tracks whether add, edit and delete are available for the current selection and runs each
 * operation as a chain of published broker events. Subscribers to those events can cancel a step
 * or handle it themselves; otherwise the model falls back to default dataset work. Add runs
 * AddItem, then ForceIntoAddMode, then FinishAddItem. Delete runs DeleteItem, then a custom or
 * default prompt, then ContinueDeleteItem. The CurrentSelectionKey setter and the _isInAddMode
 * flag drive the three availability flags, and FireEditStateChange clears them once an add or edit
 * begins.
 */
using System;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.SetupView.AddEditDeleteControl;
using TelveTro.Common.Model.Controls;
using TelveTro.Common.Model.SetupView.TriadBaseClasses;
using Microsoft.Practices.CompositeUI.Utility;
using System.Data;
using TelveTro.Common.DataService;
using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;
using TelveTro.Common.Security;
using TelveTro.Common.SetupView;
using JetBrains.Annotations;
using StringFormatter = TelveTro.Common.StringFormatter;
using System.ComponentModel;

namespace TelveTro.Common.Model.SetupView.AddEditDeleteControl
{
  public class AddEditDeleteModel : TriadModelBase, IAddEditDeleteModel, ISetupViewSavingModel
  {
    /// <summary>
    /// Only uberDataSet is checked for null. The selection key is set first, which forces
    /// CanBeEdited to false; the following line then overwrites CanBeEdited, so its value is the
    /// one that survives construction.
    /// </summary>
    public AddEditDeleteModel(
      [State("topic://EnterCancelControl/uberdataset")] 
      DataSet uberDataSet,
      [State("topic://SetupViews/entityInstance")]
      CommonEntityBase entityInstance, [ServiceDependency]
      ICommonDataService dataService,
      bool defaultPerpetualEditMode)
    {
      if (uberDataSet == null)
      {
        throw new ArgumentNullException("uberDataSet", "value cannot be null");
      }
      
      _uberDataSet = uberDataSet;
      _entityInstance = entityInstance;
      _dataService = dataService;

      CurrentSelectionKey = DBNull.Value;
      CanBeEdited = EvaluateCanBeAddedEditedDeleted(defaultPerpetualEditMode, EvaluateCanBeAdded);

      // DefaultDelete calls this action directly, so a caller that assigns null here makes
      // DefaultDelete throw whenever there are pending changes.
      DatabaseSaveAction = SetupViewMethods.DefaultSave;
    }

    /// <summary>
    /// A handler can only veto, never enable: a desiredValue of false is returned unchanged. All
    /// handlers of a multicast delegate share one args object, so if desiredValue is true and any
    /// handler sets Disable (and no later one clears it), the result is false.
    /// </summary>
    private bool EvaluateCanBeAddedEditedDeleted(bool desiredValue, [CanBeNull] EventHandler<EvaluateCanAddEditDeleteEventArgs> overrideFunction)
    {
      EventHandler<EvaluateCanAddEditDeleteEventArgs> evaluateAction = overrideFunction;
      if (evaluateAction != null)
      {
        EvaluateCanAddEditDeleteEventArgs eventArgs = new EvaluateCanAddEditDeleteEventArgs();
        evaluateAction(this, eventArgs);
        if (eventArgs.Disable)
        {
          return false;
        }
      }

      return desiredValue;
    }

    #region Events

    public event EventHandler<DataEventArgs<bool>> SetDefaultButton;
    public event EventHandler GoIntoAddMode;
    public event EventHandler GoIntoEditMode;
    public event EventHandler<EvaluateCanAddEditDeleteEventArgs> EvaluateCanBeAdded;
    public event EventHandler<EvaluateCanAddEditDeleteEventArgs> EvaluateCanBeEdited;
    public event EventHandler<EvaluateCanAddEditDeleteEventArgs> EvaluateCanBeDeleted;

    #endregion // Events


    #region IAddEditDeleteModel Members

    /// <summary>
    /// Defaults to false. It drives NeedToBeAbleToEdit, decides whether FireEditStateChange clears
    /// the buttons, and decides whether a dirty flag disables everything.
    /// </summary>
    virtual protected bool PerpetualEditMode 
    { 
      get
      {
        return false;
      }
    }

    /// <summary>
    /// This property whether the user is operating within a detail screen or a 
    /// master screen control. This is primarily used for navigation between the
    /// page up and page down controls.
    /// </summary>
    [DefaultValue(false)]
    [State("topic://SetupViews/IsDetailScreen")]
    public bool IsDetailScreen { get; set; }
    


    public bool CanBeAdded
    {
      get
      {
        return _canBeAdded;
      }
      // While in add mode with no selection key, the new value is ignored and add stays disabled.
      // The change notification is raised even when the value is unchanged, unlike CanBeEdited.
      protected set
      {
        if ((CurrentSelectionKey == DBNull.Value) && _isInAddMode)
        {
          _canBeAdded = false;
        }
        else
        {
          _canBeAdded = value;
        }
        NotifyPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CanBeAdded"));
      }
    }

    public bool CanAnythingBeDone
    {
      get
      {
        return (CanBeEdited || CanBeAdded || CanBeDeleted);
      }
    }


    public bool CanBeEdited
    {
      get
      {
        return _canBeEdited;
      }
      // Notification and the default-button recalculation happen only on a real change, so
      // re-assigning the same value has no side effects.
      protected set
      {
        if (_canBeEdited != value)
        {
          _canBeEdited = value;
          NotifyPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CanBeEdited"));
          DetermineNewDefaultButton();
        }
      }
    }

    /// <summary>
    /// The presenter reads this once at construction to tell the view whether editing is available.
    /// </summary>
    public bool NeedToBeAbleToEdit
    {
      get
      {
        return !PerpetualEditMode;
      }
    }


    public bool CanBeDeleted
    {
      get
      {
        return _canBeDeleted;
      }
      // Always notifies, even when the value is unchanged.
      protected set
      {
        _canBeDeleted = value;
        NotifyPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CanBeDeleted"));
      }
    }

    /// <summary>
    /// Returns false unless overridden, so AddItem only shows the privilege prompt. The broker path
    /// through CabForceIntoAddMode goes straight to ForceIntoAddMode and skips this check.
    /// </summary>
    virtual protected bool HasSufficientAddRights()
    {
      return false;
    }

    /// <summary>
    /// Every listed privilege must be held, and one missing role fails the check. An empty sequence
    /// yields true.
    /// </summary>
    protected static bool DetermineSufficientRightsToAdd(PrivilegesBase privileges, System.Collections.Generic.IEnumerable<Privilege> privilegesForAdd)
    {
      foreach (Privilege priv in privilegesForAdd)
      {
        if (!privileges.HasRole(priv))
        {
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// The order matters. The Added event fires first. Then add mode is set, so a DBNull key leaves
    /// CanBeAdded forced off. Then PostAdd fires, and finally FireEditStateChange, which disables
    /// all three actions because _isInAddMode is now true.
    /// </summary>
    public void FinishAddItem(DataRow addedRow)
    {
      EventHandler<DataEventArgs<DataRow>> addedHandler = CabAddEditDeleteAdded;
      if (addedHandler != null)
      {
        addedHandler(this, new DataEventArgs<DataRow>(addedRow));
      }

      _isInAddMode = true;
      // With a primary key name of Id and a row whose Id is 42, the key becomes 42. A null row, a
      // missing primary entity or an empty key name all give DBNull.
      if ((addedRow == null) || (PrimaryEntityInstance == null) || (String.IsNullOrEmpty(PrimaryEntityInstance.PrimaryKeyName)))
      {
        CurrentSelectionKey = DBNull.Value;
      }
      else
      {
        CurrentSelectionKey = addedRow[PrimaryEntityInstance.PrimaryKeyName];
      }

      EventHandler<DataEventArgs<DataRow>> postAddHandler = CabPostAddItem;
      if (postAddHandler != null)
      {
        postAddHandler(this, new DataEventArgs<DataRow>(addedRow));
      }
      FireEditStateChange();
    }

    public void AddItem()
    {
      if (!CanBeAdded)
      {
        return;
      }

      if (!HasSufficientAddRights())
      {
        ShowPrompt(new MessageBoxEventArgs { Text = "You do not have sufficient privileges to add a record." });
        return;
      }

      ForceIntoAddMode();
    }

    /// <summary>
    /// Row creation is bracketed by the suspend and resume dirty-flag events. If the cancelable
    /// Adding event is vetoed, neither of them fires.
    /// </summary>
    private void ForceIntoAddMode()
    {
      if (IsCancelled(CabAddEditDeleteAdding))
      {
        return;
      }

      EventHandler suspendDirty = this.CabSuspendDirtyFlagChanges;
      if (suspendDirty != null)
      {
        suspendDirty(this, EventArgs.Empty);
      }
      AddEventArgs addArgs = new AddEventArgs();
      EventHandler<AddEventArgs> addEvent = CabAddEditDeleteAdd;
      if (addEvent != null)
      {
        addEvent(this, addArgs);
      }

      // A handler that marks the args as Handled must supply DataRow itself. If it leaves DataRow
      // null, FinishAddItem falls back to a DBNull key.
      if (!addArgs.Handled)
      {
        addArgs.DataRow = DefaultAdd();
      }

      EventHandler resumeDirty = this.CabResumeDirtyFlagChanges;
      if (resumeDirty != null)
      {
        resumeDirty(this, EventArgs.Empty);
      }

      FinishAddItem(addArgs.DataRow);
    }

    [State("topic://SetupViews/primaryEntityInstance")]
    public CommonEntityBase PrimaryEntityInstance { get; set; }

    /// <summary>
    /// Edit is disabled before the Edit event fires, so the button cannot be pressed twice and the
    /// default button is recalculated.
    /// </summary>
    public void EditItem()
    {
      if (!CanBeEdited)
      {
        return;
      }

      if (IsCancelled(this.CabAddEditDeleteEditing))
      {
        return;
      }

      CanBeEdited = false;

      Finished(this.CabAddEditDeleteEdit);

      Finished(this.CabAddEditDeleteEdited);
      FireEditStateChange();
    }

    public void DeleteItem()
    {
      if (!CanBeDeleted)
      {
        return;
      }

      if (IsCancelled(this.CabAddEditDeleteDeleting))
      {
        return;
      }

      // The args carry ContinueDeleteItem, so a custom prompt handler can resume the deletion
      // later on its own.
      var args = new ShowCustomDeletePromptEventArgs { ContinueDeleteOperation = ContinueDeleteItem };
      EventHandler<ShowCustomDeletePromptEventArgs> deletePrompt = this.CabShowCustomDeletePrompt;
      if (deletePrompt != null)
      {
        deletePrompt(this, args);
      }

      // If the args are handled, deletion proceeds only when ContinueWithDeletion is set. If they
      // are not handled, the default prompt is shown and this method returns; the deletion then
      // resumes only through ContinueDeleteItemAfterPrompt.
      if (args.Handled)
      {
        if (!args.ContinueWithDeletion)
        {
          return;
        }
      }
      else
      {
        ShowDefaultDeletePrompt();
        return;
      }

      ContinueDeleteItem();
    }

    /// <summary>
    /// Only a Yes answer continues the deletion; No or any other result leaves the data untouched.
    /// </summary>
    private void ContinueDeleteItemAfterPrompt(CommonDialogResult dialogResult, Delegate actionToContinue)
    {
      if (dialogResult == CommonDialogResult.Yes)
      {
        ContinueDeleteItem();
      }
    }

    /// <summary>
    /// Cancel stops everything. Handled skips DefaultDelete, but the Deleted event still fires
    /// through FinishDeleteItem.
    /// </summary>
    private void ContinueDeleteItem()
    {
      CancelHandledEventArgs deleteArgs = FireEvent(this.CabAddEditDeleteDelete);

      if (deleteArgs.Cancel)
      {
        return;
      }

      if (!deleteArgs.Handled)
      {
        DefaultDelete();
      }

      FinishDeleteItem();
    }


    public void FinishDeleteItem()
    {
      Finished(this.CabAddEditDeleteDeleted);
    }

    /// <summary>
    /// In perpetual add mode only add is re-evaluated and the view is told to enter add mode.
    /// Otherwise all three actions are re-enabled, subject to the evaluation vetoes.
    /// </summary>
    public void UpdateAddModeAfterSave(bool perpetualAddMode)
    {
      if (perpetualAddMode)
      {
        CanBeAdded = EvaluateCanBeAddedEditedDeleted(true, EvaluateCanBeAdded);
        if (GoIntoAddMode != null)
        {
          GoIntoAddMode(this, EventArgs.Empty);
        }
      }
      else
      {
        EnableAllButtons();
      }
    }

    public void UpdateEditModeAfterSave(bool enterEditMode)
    {
      if (enterEditMode)
      {

        CanBeEdited = EvaluateCanBeAddedEditedDeleted(true, EvaluateCanBeEdited);

        if (GoIntoEditMode != null)
        {
          GoIntoEditMode(this, EventArgs.Empty);
        }
      }
      else
      {
        EnableAllButtons();
      }
    }

    public Action<ICommonDataService, DataSet, CommonEntityBase> DatabaseSaveAction { get; set; }

    #endregion

    #region Event Handlers

    [EventSubscription("Force into Add mode")]
    public void CabForceIntoAddMode(object sender, EventArgs e)
    {
      ForceIntoAddMode();
    }

    /// <summary>
    /// Add mode is cleared before the key is set, so the CanBeAdded setter is not forced off. Item1
    /// of the tuple is used as the selection key.
    /// </summary>
    [EventSubscription("Search result selection changed")]
    public void CabSelectionChanged(object sender, DataEventArgs<Tuple<object, object>> e)
    {
      _isInAddMode = false;
      CurrentSelectionKey = e.Data.Item1;
    }

    [EventSubscription("Search result double clicked")]
    public void CabDoubleClicked(object sender, EventArgs e)
    {
      EditItem();
    }

    /// <summary>
    /// Undoing a pending add clears the selection, which disables edit and delete. Undoing an edit
    /// keeps the current key.
    /// </summary>
    [EventSubscription("Undone item changes")]
    public void OnCabEnterCancelUndone(object sender, EventArgs e)
    {
      bool isInAddModeAboutToCancel = _isInAddMode;
      _isInAddMode = false;

      if (isInAddModeAboutToCancel)
      {
        CurrentSelectionKey = DBNull.Value;
      }
      else
      {
        // The self-assignment reruns the setter, which re-enables the buttons that the edit had
        // disabled.
        CurrentSelectionKey = CurrentSelectionKey;
      }
    }

    [EventSubscription("Search filter lost focus")]
    public void CabSearchFilterLostFocus(object sender, EventArgs e)
    {
      DetermineNewDefaultButton();
    }

    [EventSubscription("Search filter, filter button disabled")]
    public void CabSearchFilterFilterButtonDisabled(object sender, EventArgs e)
    {
      DetermineNewDefaultButton();
    }

    /// <summary>
    /// Only a dirty state in perpetual edit mode disables everything. A clean flag does not
    /// re-enable anything here.
    /// </summary>
    [EventSubscription("Dirty flag changed")]
    public void OnDirtyFlagChanged(object sender, DataEventArgs<bool> e)
    {
      if (PerpetualEditMode && e.Data)
      {
        CanBeAdded = false;
        CanBeEdited = false;
        CanBeDeleted = false;
      }
    }

    #endregion

    #region Event Publishers

    [EventPublication("Suspend dirty flag changes", PublicationScope.WorkItem)]
    public event EventHandler CabSuspendDirtyFlagChanges;
    
    [EventPublication("Resume dirty flag changes", PublicationScope.WorkItem)]
    public event EventHandler CabResumeDirtyFlagChanges;
    
    [EventPublication("Set dirty flag", PublicationScope.WorkItem)]
    public event EventHandler<DataEventArgs<bool>> CabSetDirtyFlag;
    
    [EventPublication("Edit state change", PublicationScope.WorkItem)]
    public event EventHandler<EditStateChangeEventArgs> CabEditStateChange;

    [EventPublication("Handling page up/down feature", PublicationScope.WorkItem)]
    public event EventHandler<DataRequestEventArgs<bool>> CabHandlingPageUpDownFeature;

    [EventPublication("Editing item", PublicationScope.WorkItem)]
    public event EventHandler<CancelEventArgs> CabAddEditDeleteEditing;

    [EventPublication("Edit item", PublicationScope.WorkItem)]
    public event EventHandler CabAddEditDeleteEdit;

    [EventPublication("Edited item", PublicationScope.WorkItem)]
    public event EventHandler CabAddEditDeleteEdited;

    [EventPublication("Adding item", PublicationScope.WorkItem)]
    public event EventHandler<CancelEventArgs> CabAddEditDeleteAdding;

    [EventPublication("Add item", PublicationScope.WorkItem)]
    public event EventHandler<AddEventArgs> CabAddEditDeleteAdd;

    [EventPublication("Added item", PublicationScope.WorkItem)]
    public event EventHandler<DataEventArgs<DataRow>> CabAddEditDeleteAdded;

    [EventPublication("Post add item", PublicationScope.WorkItem)]
    public event EventHandler<DataEventArgs<DataRow>> CabPostAddItem;

    [EventPublication("Deleting item", PublicationScope.WorkItem)]
    public event EventHandler<CancelEventArgs> CabAddEditDeleteDeleting;

    [EventPublication("Show custom delete prompt", PublicationScope.WorkItem)]
    public event EventHandler<ShowCustomDeletePromptEventArgs> CabShowCustomDeletePrompt;

    [EventPublication("Delete item", PublicationScope.WorkItem)]
    public event EventHandler<CancelHandledEventArgs> CabAddEditDeleteDelete;

    [EventPublication("Deleted item", PublicationScope.WorkItem)]
    public event EventHandler CabAddEditDeleteDeleted;

    [EventPublication("Get Item Identifier", PublicationScope.WorkItem)]
    public event EventHandler<DataRequestEventArgs<string>> CabAddEditDeleteGetItemIdentifier;

    #endregion

    /// <summary>
    /// With an item type of customer and an identifier of ACME, the text reads "delete the customer
    /// ACME?". With an empty identifier it reads "delete this customer?". The second button, No, is
    /// the default.
    /// </summary>
    private void ShowDefaultDeletePrompt()
    {
      string message;
      string itemType = this.GetItemTypeName();
      string itemIdentifier = this.GetItemIdentifier();
      if (itemIdentifier.Length > 0)
      {
        message = StringFormatter.Format("Are you sure you want to delete the {0} {1}?", itemType, itemIdentifier);
      }
      else
      {
        message = StringFormatter.Format("Are you sure you want to delete this {0}?", itemType);
      }

      var args = new MessageBoxEventArgs
                       {
                         Text = message,
                         Buttons = CommonMessageBoxButtons.YesNo,
                         Icon = CommonMessageBoxIcon.None,
                         DefaultButton = CommonMessageBoxDefaultButton.Button2,
                         DialogResponse = ContinueDeleteItemAfterPrompt
                       };

      ShowPrompt(args);
    }

    private void EnableAllButtons()
    {
      CanBeAdded = EvaluateCanBeAddedEditedDeleted(true, EvaluateCanBeAdded);
      CanBeEdited = EvaluateCanBeAddedEditedDeleted(true, EvaluateCanBeEdited);
      CanBeDeleted = EvaluateCanBeAddedEditedDeleted(true, EvaluateCanBeDeleted);
    }

    /// <summary>
    /// DBNull.Value means nothing is selected. Add is evaluated first, so the CanBeEdited setter
    /// recalculates the default button against an up-to-date CanBeAdded.
    /// </summary>
    private object CurrentSelectionKey
    {
      get
      {
        return _currentSelectionKey;
      }
      set
      {
        _currentSelectionKey = value;
        if (_currentSelectionKey == DBNull.Value)
        {
          CanBeAdded = EvaluateCanBeAddedEditedDeleted(true, EvaluateCanBeAdded);
          CanBeEdited = false;
          CanBeDeleted = false;
        }
        else
        {
          EnableAllButtons();
        }
      }
    }

    /// <summary>
    /// With no subscribers nothing can cancel, so the step proceeds.
    /// </summary>
    private bool IsCancelled(EventHandler<CancelEventArgs> startingEvent)
    {
      if (startingEvent == null)
      {
        return false;
      }
      
      var cancelable = new CancelEventArgs();
      startingEvent(this, cancelable);

      if (cancelable.Cancel)
      {
        return true;
      }
      
      return false;
    }

    /// <summary>
    /// The args are returned even when nobody subscribes. Cancel and Handled then stay false, which
    /// leads to the default delete.
    /// </summary>
    private CancelHandledEventArgs FireEvent(EventHandler<CancelHandledEventArgs> actionEvent)
    {
      var eventArgs = new CancelHandledEventArgs();
      if (actionEvent != null)
      {
        actionEvent(this, eventArgs);
      }
      return eventArgs;
    }

    private void Finished(EventHandler endingEvent)
    {
      if (endingEvent != null)
      {
        endingEvent(this, EventArgs.Empty);
      }
    }

    private void FireEditStateChange()
    {
      // Outside perpetual edit mode, and always while adding, all three actions are disabled until
      // a save or undo re-enables them.
      if (_isInAddMode || !PerpetualEditMode)
      {
        CanBeAdded = false;
        CanBeEdited = false;
        CanBeDeleted = false;
      }
      var handleArgs = new DataRequestEventArgs<bool>();

      // Subscribers answer whether they handle page up and page down, and the answer is passed on
      // in the edit-state change args.
      var handlingPageing = this.CabHandlingPageUpDownFeature;
      if (handlingPageing != null)
      {
        handlingPageing(this, handleArgs);
      }
      
      EventHandler<EditStateChangeEventArgs> stateFire = this.CabEditStateChange;
      if (stateFire != null)
      {
        stateFire(this, new EditStateChangeEventArgs(PerpetualEditMode, EditStateChangeOptions.None, handleArgs.Data));
      }
    }


    #region Methods

    /// <summary>
    /// Pending edits are cancelled and errors cleared first. The save then runs on a copy, so a
    /// failure never corrupts the live dataset. On error, every change in the live set is rejected
    /// and the row error is shown, or a fallback message if there is none. On success, the saved
    /// copy is merged back, its changes are accepted and the dirty flag is cleared. If no changes
    /// remain, nothing is saved.
    /// </summary>
    virtual protected void DefaultDelete()
    {
      DalUtilityMethods.PerformDataSetAction(_dataService, _uberDataSet,
                                             DalUtilityMethods.DataSetActions.CancelEdit, false);
      DataSetTools.ClearErrors(_uberDataSet);

      if (_uberDataSet.HasChanges())
      {
        DataSet errorDataSet = _uberDataSet.Copy();

        DatabaseSaveAction(_dataService, errorDataSet, _entityInstance);


        if (errorDataSet.HasErrors)
        {
          string rowError = GetInstanceRowError(errorDataSet, _entityInstance.TableName);
          if (String.IsNullOrEmpty(rowError))
          {
            rowError = GetDefaultDeleteFailurePrompt();
          }
          _uberDataSet.RejectChanges();
          var args = new MessageBoxEventArgs 
                             { Text = rowError, Buttons = CommonMessageBoxButtons.Ok, Icon = CommonMessageBoxIcon.Information };
          ShowPrompt(args);
        }
        else
        {
          _uberDataSet.Merge(errorDataSet);
          _uberDataSet.AcceptChanges();

          SetDirtyFlag(false);
        }
      }
    }

    /// <summary>
    /// This reads the first row of the named table, so the table must exist and contain at least
    /// one row.
    /// </summary>
    private static string GetInstanceRowError(DataSet dataSet, string tableName)
    {
      return dataSet.Tables[tableName].Rows[0].RowError;
    }

    /// <summary>
    /// The leading space is added only when an identifier exists. This gives "The customer ACME
    /// cannot be deleted" or "The customer cannot be deleted".
    /// </summary>
    private string GetDefaultDeleteFailurePrompt()
    {
      string itemName = this.GetItemTypeName();
      string itemIdentifier = this.GetItemIdentifier();
      if (itemIdentifier.Length > 0)
      {
        itemIdentifier = " " + itemIdentifier;
      }
      string promptText = StringFormatter.Format("The {0}{1} cannot be deleted because it is associated with other data.", itemName, itemIdentifier);
      return promptText;
    }

    virtual protected DataRow DefaultAdd()
    {
      return DalUtilityMethods.AddDefaultPrimaryTableRecord(_dataService, _uberDataSet, _entityInstance.TableName, true);
    }

    /// <summary>
    /// When add is unavailable the default button is left alone. Otherwise add becomes the default
    /// exactly when edit is unavailable; for example, with add true and edit false, addIsDefault is
    /// true.
    /// </summary>
    private void DetermineNewDefaultButton()
    {
      if (!CanBeAdded)
      {
        return;
      }

      if (SetDefaultButton != null)
      {
        bool addIsDefault = !CanBeEdited;
        SetDefaultButton(this, new DataEventArgs<bool>(addIsDefault));
      }
    }

    /// <summary>
    /// Never returns null: a missing subscriber or an empty answer both yield an empty string.
    /// </summary>
    private string GetItemIdentifier()
    {
      var retrieveItemIdentity = CabAddEditDeleteGetItemIdentifier;
      if(retrieveItemIdentity != null)
      {
        var identifierArgs = new DataRequestEventArgs<string>();
        retrieveItemIdentity(this, identifierArgs);
        if(!string.IsNullOrEmpty(identifierArgs.Data))
        {
          return identifierArgs.Data;
        }
      }

      return string.Empty;
    }

    private void SetDirtyFlag(bool dirty)
    {
      if (this.CabSetDirtyFlag != null)
      {
        this.CabSetDirtyFlag(this, new DataEventArgs<bool>(dirty));
      }
    }

    #endregion Methods

    #region Fields

    private bool _canBeAdded;
    private bool _canBeEdited;
    private bool _canBeDeleted;
    /// <summary>
    /// Set by FinishAddItem; cleared by a selection change or an undo.
    /// </summary>
    private bool _isInAddMode;
    /// <summary>
    /// Null until the constructor assigns DBNull.Value; after that, DBNull means no selection.
    /// </summary>
    private object _currentSelectionKey;

    /// <summary>
    /// Shared with derived classes; they are assigned once in the constructor.
    /// </summary>
    [CLSCompliant(false)]
    protected readonly DataSet _uberDataSet;
    [CLSCompliant(false)]
    protected readonly CommonEntityBase _entityInstance;
    [CLSCompliant(false)]
    protected readonly ICommonDataService _dataService;
    #endregion // Fields
  }
}
