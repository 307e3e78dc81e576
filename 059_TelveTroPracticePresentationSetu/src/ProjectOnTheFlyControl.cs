/*
 * Hosts a ProjectSetupScreen as an editor for a single project, and connects it to the base
 * SetupControl's save, delete and dirty-state flow and to a ProjectSetupFacade that loads and
 * persists the data. LoadItem wires the screen once, loads the project through the facade and only
 * then sets the screen's ProjectKey, which the save, delete and lookup members treat as the
 * current project. Saving runs through the screen's Saving event (target date conflict check) and
 * then its Save event (facade save, then project generation error check). Before a project is
 * deleted, a query finds recurring series for which this item is the last one, and the user may
 * turn those recurrences off. Static helpers share that recurrence prompt with meetings, scheduled
 * phone calls and to-dos, and an in-memory variant checks already loaded project view models.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.VistaStyleTaskDialog;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Images;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
  /// <summary>
  ///   A OnTheFlyControl that allows the user to quickly edit a Project.
  /// </summary>
  public class ProjectOnTheFlyControl : SetupControl, IOnTheFlyControl, ISetupScreenControl
  {
    #region Fields (3) 

    /// <summary>
    /// Only disposed here; InitializeComponent never assigns it, which is why Dispose checks it for
    /// null.
    /// </summary>
    private Container components;
    /// <summary>
    /// Created in InitializeComponent and docked to fill the control; its ProjectKey identifies the
    /// project that save, delete and lookup work on.
    /// </summary>
    private ProjectSetupScreen _projectSetupScreen;
    /// <summary>
    /// Owned by this control: created in the constructor, bound to the screen in Initialize, and
    /// disposed in Dispose.
    /// </summary>
    private readonly ProjectSetupFacade _facade;
    #endregion Fields 

    #region Constructors (1) 

    public ProjectOnTheFlyControl()
    {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();

      // Gives the facade's data a fixed set name and a culture-neutral locale.
      _facade = new ProjectSetupFacade {DataSetName = "NewDataSet", Locale = CultureInfo.InvariantCulture};
    }
    #endregion Constructors 

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }

        // Detaches the Closed handler added in Initialize, then disposes the screen and facade,
        // both of which this control owns.
        _projectSetupScreen.Closed -= ProjectSetupScreen_Closed;
        _projectSetupScreen.Dispose();
        _facade.Dispose();
      }

      base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      _projectSetupScreen = new ProjectSetupScreen();
      SuspendLayout();
      // _projectSetupScreen
      _projectSetupScreen.BackColor = SystemColors.Control;
      _projectSetupScreen.ClientKey = null;
      _projectSetupScreen.Dock = DockStyle.Fill;
      _projectSetupScreen.Location = new Point(0, 0);
      _projectSetupScreen.Name = "_projectSetupScreen";
      _projectSetupScreen.ProjectKey = null;
      _projectSetupScreen.Size = new Size(768, 525);
      _projectSetupScreen.TabIndex = 0;
      // ProjectOnTheFlyControl
      AutoScaleDimensions = new SizeF(6F, 13F);
      AutoScaleMode = AutoScaleMode.Font;
      Controls.Add(_projectSetupScreen);
      Name = "ProjectOnTheFlyControl";
      Size = new Size(768, 525);
      ResumeLayout(false);
    }

    #region Events (1) 

    /// <summary>
    /// Raised through OnClose whenever the hosted screen raises Closed.
    /// </summary>
    [Category("Action")]
    public event EventHandler Close;

    #endregion Events 

    #region Properties (4) 

    /// <summary>
    /// Show the Done button when the List is visible.
    /// </summary>
    [Category("Appearance")]
    [Bindable(true)]
    [Browsable(true)]
    [DefaultValue(true)]
    [Description("Show the Done button when the List is visible.")]
    public bool DoneButtonVisible
    {
      // The getter always returns false and the setter ignores the value, because this control has
      // no list to pair a Done button with.
      get { return false; }
      set { return; }
    }

    /// <summary>
    ///   Gets a value indicating whether OnTheFlyControl has list.
    /// </summary>
    /// <value><c>true</c> if this instance has list; otherwise, <c>false</c>.</value>
    [Bindable(false)]
    [Browsable(false)]
    public bool HasList
    {
      // Consistent with the empty list-related methods further down: there is no list pane.
      get { return false; }
    }

    /// <summary>
    /// The client and engagement keys live only on the screen; this property and EngagementKey
    /// forward to it and store nothing themselves.
    /// </summary>
    public object ClientKey { get { return _projectSetupScreen.ClientKey; } set { _projectSetupScreen.ClientKey = value; } }

    public object EngagementKey { get { return _projectSetupScreen.EngagementKey; } set { _projectSetupScreen.EngagementKey = value; } }

    #endregion Properties 

    #region Methods (28) 

    protected override string OnGetDeletePrompt()
    {
      // The delete, delete-failure and save prompts all insert the glossary's singular term for
      // projects, so customised terminology shows in the text.
      return StringFormatter.Format(SetupStrings.ProjectOnTheFlyControl_ConfirmDeletePrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectsName).Singular);
    }

    protected override string OnGetDeleteFailurePrompt()
    {
      return StringFormatter.Format(SetupStrings.ProjectOnTheFlyControl_DeleteFailurePrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectsName).Singular);
    }

    protected override string OnGetSavePrompt()
    {
      return StringFormatter.Format(SetupStrings.ProjectSetupForm_DoYouWantToSaveChangesPrompt, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectsName).Singular);
    }

    /// <summary>
    /// Raises the Close event.
    /// </summary>
    protected virtual void OnClose(EventArgs e)
    {
      if (Close != null)
      {
        Close(this, e);
      }
    }

    protected override bool OnBeforeDelete()
    {
      // Marks the host form's result as OK before the base delete logic runs; for a form shown
      // modally, setting DialogResult also closes it once the current processing returns.
      Form foundForm = FindForm();
      if (foundForm != null)
      {
        foundForm.DialogResult = DialogResult.OK;
      }

      return base.OnBeforeDelete();
    }

    protected override bool OnShowDeletePrompt()
    {
      // The recurrence check runs only after the base confirmation. The method returns false if
      // the user declines or cancels the recurrence dialog, and true otherwise, including when
      // ProjectKey is not an int or no series matches. Answering No keeps the recurrence and still
      // allows the delete.
      bool okToDelete = base.OnShowDeletePrompt();
      if (okToDelete)
      {
        if (_projectSetupScreen.ProjectKey is int projectKey)
        {
          IDataService dataService = ServiceManager.CurrentDataService;
          // Narrows the shared query to series whose last item belongs to this project.
          IEnumerable<DataRow> turnOffRecurrencesOfFoundSeriesRows = FindRecurringSeriesWhoseItemsAreLast(dataService, Fields.ProjectKey == projectKey);
          if (turnOffRecurrencesOfFoundSeriesRows.Any())
          {
            DialogResult result = ShowTurnoffProjectRecurrenceOnDeleteItemPrompt(FindForm());
            if (result == DialogResult.Cancel)
            {
              return false;
            }

            if (result == DialogResult.Yes)
            {
              // Passing the data service makes the recurrence change persist at once, before
              // OnDelete removes the project.
              UpdateSeriesToNotRecur(dataService, turnOffRecurrencesOfFoundSeriesRows);
            }
          }
        }

        return true;
      }

      return false;
    }

    protected override bool OnDelete()
    {
      bool success = false;
      // ProjectKey is an object, so only a boxed int is deleted; null or any other type leaves
      // success false.
      if (_projectSetupScreen.ProjectKey is int projectKey)
      {
        success = _facade.Delete(projectKey);
      }

      return success;
    }

    /// <summary>
    /// Builds one server query over schedule items that are last in their series. It joins Project
    /// so the caller's restriction can filter by project key or item key, and keeps only series
    /// that generate all items and that have at least one other item. It returns series key, item
    /// key and recurrence method columns.
    /// </summary>
    public static IEnumerable<DataRow> FindRecurringSeriesWhoseItemsAreLast([NotNull] IDataService dataService, [CanBeNull] Expression restriction)
    {
      // The subquery renames its item and series key columns with this prefix so it can compare
      // them to the outer query's columns of the same names.
      const string aliasPrefix = "sub_";
      FieldReference subScheduleItemKeyFieldReference = Fields.ScheduleItemKey.Prefix(aliasPrefix);
      FieldReference subScheduleItemSeriesKeyFieldReference = Fields.ScheduleItemSeriesKey.Prefix(aliasPrefix);
      // The EXISTS subquery requires another item (different ScheduleItemKey) that shares this
      // item's ScheduleItemSeriesKey, so a series with only this single item is excluded.
      Expression query = Entities.ScheduleItemLastInSeries
                                                     .LeftJoin(Entities.Project.DropAllBut(Fields.ScheduleItemKey, Fields.ProjectKey), Fields.ScheduleItemKey)
                                                     .Restrict(restriction)
                                                     .Restrict(Fields.RecurrenceGenerationMethodKey == RecurrenceGenerationMethod.GenerateAll)
                                                     .Restrict(Expression.Exists(Entities.ScheduleItem
                                                                                         .Rename(Fields.ScheduleItemKey, subScheduleItemKeyFieldReference)
                                                                                         .Rename(Fields.ScheduleItemSeriesKey, subScheduleItemSeriesKeyFieldReference)
                                                                                         .DropAllBut(subScheduleItemKeyFieldReference, subScheduleItemSeriesKeyFieldReference)
                                                                                         .Restrict(subScheduleItemKeyFieldReference != Fields.ScheduleItemKey & subScheduleItemSeriesKeyFieldReference == Fields.ScheduleItemSeriesKey)))
                                                     .DropAllBut(Fields.ScheduleItemSeriesKey, Fields.ScheduleItemKey, Fields.RecurrenceMethodKey);
      // The result table is named Schedule_Item_Series so the rows can later be merged by name
      // into a caller's table of that name.
      DataSet dataSet = dataService.QueryTables(new[] { new TableQuery("Schedule_Item_Series", query) });

      // With no result table an empty array is returned, so callers' Any() checks simply come out
      // false.
      if (dataSet.Tables.Count > 0)
      {
        return dataSet.Tables[0].AsEnumerable();
      }

      return new DataRow[] { };
    }

    /// <summary>
    /// In-memory counterpart that uses rows already loaded in each project's DataSet. It is lazy
    /// because of yield, so it re-evaluates on each enumeration, and it yields a series row once
    /// per qualifying project, so projects sharing a series can produce the same row twice.
    /// </summary>
    public static IEnumerable<DataRow> FindRecurringSeriesWhoseItemsAreLast([NotNull] IEnumerable<ProjectViewModel> selectedProjects)
    {
      foreach (ProjectViewModel selectedRow in selectedProjects)
      {
        DataRow selectedProjectRow = selectedRow.DataSourceRow;
        DataTable scheduleItemSeriesTable = selectedProjectRow.Table.DataSet.Tables["Schedule_Item_Series"];
        // Projects without a parent schedule item row through this relation are skipped.
        DataRow currentScheduleItemRow = selectedProjectRow.GetParentRow("FK_Project__Schedule_Item");

        if (currentScheduleItemRow != null)
        {
          int scheduleItemSeriesKey = currentScheduleItemRow.Field<int>(ScheduleItemEntity.ScheduleItemSeriesKey);
          // Find searches by the series table's primary key; a missing series yields null and is
          // skipped.
          DataRow foundSeriesRow = scheduleItemSeriesTable.Rows.Find(scheduleItemSeriesKey);
          // Only series that still recur (method not None) and that generate all items qualify.
          if (foundSeriesRow != null && foundSeriesRow.Field<RecurrenceMethod>(ScheduleItemSeriesEntity.RecurrenceMethodKey) != RecurrenceMethod.None && foundSeriesRow.Field<RecurrenceGenerationMethod>(ScheduleItemSeriesEntity.RecurrenceGenerationMethodKey) == RecurrenceGenerationMethod.GenerateAll)
          {
            // Siblings are the other non-deleted schedule item rows with the same series key; the
            // key is read as int? because it may be null on other rows.
            EnumerableRowCollection<DataRow> seriesScheduleItemRows = currentScheduleItemRow.Table.AsEnumerable().Where(scheduleItemRow => scheduleItemRow.RowState != DataRowState.Deleted && scheduleItemRow != currentScheduleItemRow && scheduleItemRow.Field<int?>(ScheduleItemEntity.ScheduleItemSeriesKey) == scheduleItemSeriesKey);
            // Qualifies only if at least one sibling exists and none is due at or after this item.
            // Example: this item is due on the 10th and the siblings on the 1st and 5th, so the
            // series is yielded; a sibling due on the 10th, or no siblings at all, means it is not
            // yielded.
            bool hasPastRowsOrNoRows = (seriesScheduleItemRows.Any() && !seriesScheduleItemRows.Where(scheduleItemRow => scheduleItemRow.Field<DateTime>(ScheduleItemEntity.CurrentDueDateExclusiveUtc) >= currentScheduleItemRow.Field<DateTime>(ScheduleItemEntity.CurrentDueDateExclusiveUtc)).Any());
            if (hasPastRowsOrNoRows)
            {
              yield return foundSeriesRow;
            }
          }
        }
      }
    }

    /// <summary>
    /// The project variant of the prompt; only the custom No button text differs between the item
    /// kinds.
    /// </summary>
    public static DialogResult ShowTurnoffProjectRecurrenceOnDeleteItemPrompt([CanBeNull] IWin32Window parentForm)
    {
      return ShowTurnoffRecurrenceOnDeleteItemPrompt(parentForm, StringFormatter.Format(SetupStrings.ProjectOnTheFlyControl_ShowTurnOffProjectRecurrenceOnDeletePrompt_NoButtonText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectsName).Singular));
    }

    /// <summary>
    /// Shows a warning task dialog with a focused yes task button, a no task button using the
    /// supplied text, and a common No button. Key "yes" maps to Yes and "no" to No; any other
    /// outcome, including a null key, maps to Cancel, which callers treat as abandoning the delete.
    /// </summary>
    private static DialogResult ShowTurnoffRecurrenceOnDeleteItemPrompt([CanBeNull] IWin32Window parentForm, string noButtonText)
    {
      using (var dialogResult = new VistaStyleTaskDialog())
      {
        dialogResult.Text = BrandManager.GetProductName(Formatter.CurrentUICulture);
        dialogResult.BoxIcon = Loader.LoadImage("warning", ResourceLoader.ImageTypes.Medium);
        dialogResult.InstructionText = SetupStrings.ProjectOnTheFlyControl_ShowTurnOffRecurrenceOnDeletePrompt_InstructionText;
        dialogResult.DetailText = SetupStrings.ProjectOnTheFlyControl_ProjectOnTheFlyControl_ShowTurnOffRecurrenceOnDeletePrompt_DetailText;
        dialogResult.TaskButtons = new[]
                                   {
                                     new VistaStyleTaskDialog.TaskButton("yes") {Text = SetupStrings.ProjectOnTheFlyControl_ShowTurnOffRecurrenceOnDeletePrompt_YesButtonText, InitialFocus = true},
                                     new VistaStyleTaskDialog.TaskButton("no") {Text = noButtonText}
                                   };
        dialogResult.CommonButtons = VistaStyleTaskDialog.CommonButton.No;
        dialogResult.ShowDialog(parentForm);
        if (dialogResult.DialogResult.TaskButtonResultKey != null)
        {
          switch (dialogResult.DialogResult.TaskButtonResultKey)
          {
            case "yes":
              return DialogResult.Yes;
            case "no":
              return DialogResult.No;
          }
        }

        return DialogResult.Cancel;
      }
    }

    public static bool PromptTurnoffProjectRecurrenceOnDeleteItem([NotNull] IDataService dataService, [NotNull] IWin32Window parentForm, int scheduleItemKey, [NotNull] DataSet dataSet)
    {
      // This wrapper and the meeting, phone-call and to-do variants below differ only in the
      // delegate that supplies the dialog's No button text.
      return PromptTurnoffRecurrenceOnDeleteItem(dataService, () => ShowTurnoffProjectRecurrenceOnDeleteItemPrompt(parentForm), scheduleItemKey, dataSet);
    }

    public static bool PromptTurnoffMeetingRecurrenceOnDeleteItem([NotNull] IDataService dataService, [NotNull] IWin32Window parentForm, int scheduleItemKey, [NotNull] DataSet dataSet)
    {
      return PromptTurnoffRecurrenceOnDeleteItem(dataService, () => ShowTurnoffRecurrenceOnDeleteItemPrompt(parentForm, StringFormatter.Format(SetupStrings.ProjectOnTheFlyControl_ShowTurnOffMeetingRecurrenceOnDeletePrompt_NoButtonText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ScheduledMeetingsName).Singular)), scheduleItemKey, dataSet);
    }

    public static bool PromptTurnoffScheduledPhoneCallRecurrenceOnDeleteItem([NotNull] IDataService dataService, [NotNull] IWin32Window parentForm, int scheduleItemKey, [NotNull] DataSet dataSet)
    {
      return PromptTurnoffRecurrenceOnDeleteItem(dataService, () => ShowTurnoffRecurrenceOnDeleteItemPrompt(parentForm, StringFormatter.Format(SetupStrings.ProjectOnTheFlyControl_ShowTurnOffScheduledPhoneCallRecurrenceOnDeletePrompt_NoButtonText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ScheduledPhoneCallsName).Singular)), scheduleItemKey, dataSet);
    }

    public static bool PromptTurnoffToDoRecurrenceOnDeleteItem([NotNull] IDataService dataService, [NotNull] IWin32Window parentForm, int scheduleItemKey, [NotNull] DataSet dataSet)
    {
      return PromptTurnoffRecurrenceOnDeleteItem(dataService, () => ShowTurnoffRecurrenceOnDeleteItemPrompt(parentForm, StringFormatter.Format(SetupStrings.ProjectOnTheFlyControl_ShowTurnOffToDoRecurrenceOnDeletePrompt_NoButtonText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ToDosName).Singular)), scheduleItemKey, dataSet);
    }

    /// <summary>
    /// Shared flow for deleting one schedule item. The dialog is shown through the delegate only
    /// when an affected series exists. Cancel returns false; Yes switches the series to
    /// non-recurring in memory and merges the rows into the caller's DataSet; No returns true and
    /// leaves the series unchanged.
    /// </summary>
    private static bool PromptTurnoffRecurrenceOnDeleteItem([NotNull] IDataService dataService, Func<DialogResult> showDialog, int scheduleItemKey, [NotNull] DataSet dataSet)
    {
      // Materialised so the same row instances are both updated and merged.
      DataRow[] turnOffRecurrencesOfAffectedSeriesRows = FindRecurringSeriesWhoseItemsAreLast(dataService, Fields.ScheduleItemKey == scheduleItemKey).ToArray();
      if (turnOffRecurrencesOfAffectedSeriesRows.Any())
      {
        DialogResult result = showDialog.Invoke();
        if (result == DialogResult.Cancel)
        {
          return false;
        }

        if (result == DialogResult.Yes)
        {
          // A null data service means nothing is saved here; the change reaches storage only
          // through the merged rows in the caller's dataSet.
          UpdateSeriesToNotRecur(null, turnOffRecurrencesOfAffectedSeriesRows);
          dataSet.Merge(turnOffRecurrencesOfAffectedSeriesRows);
        }
      }

      return true;
    }

    /// <summary>
    /// Sets RecurrenceMethod to None on each row and commits the edit. If a service is given and at
    /// least one row was seen, it updates the whole DataSet of the first row, including any other
    /// pending changes in that DataSet; empty input triggers no update.
    /// </summary>
    public static void UpdateSeriesToNotRecur([CanBeNull] ICommonDataService dataService, [NotNull] IEnumerable<DataRow> scheduleItemSeriesRowsAffected)
    {
      DataRow anyDataRow = null;
      foreach (DataRow seriesRow in scheduleItemSeriesRowsAffected)
      {
        // Keeps only the first row, which is used to reach the DataSet.
        anyDataRow = anyDataRow ?? seriesRow;
        seriesRow.SetField(ScheduleItemSeriesEntity.RecurrenceMethodKey, RecurrenceMethod.None);
        seriesRow.EndEdit();
      }

      if (dataService != null && anyDataRow != null && anyDataRow.Table.DataSet.HasChanges())
      {
        dataService.Update(anyDataRow.Table.DataSet);
      }
    }

    /// <summary>
    /// Handles the load event.
    /// </summary>
    /// <param name="e">EventArgs with it.</param>
    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);
      // Skips data binding while the control is hosted in the designer.
      if (!DesignMode)
      {
        Initialize();
      }
    }

    protected override string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
    {
      // An empty failure prompt is returned for every save failure.
      return string.Empty;
    }

    protected override bool OnSave()
    {
      bool success;
      // The screen decides the outcome; false tells the base save flow that the save failed.
      success = _projectSetupScreen.SaveChanges();
      return success;
    }

    public bool AddItem(string newItem)
    {
      // Always reports success, whatever the screen does with the new item.
      _projectSetupScreen.AddNewProject(newItem);
      return true;
    }

    /// <summary>
    /// Loads a selected Item from the database via the business facade.
    /// </summary>
    /// <param name="primaryKeyColumn">The name of the primary key column.</param>
    /// <param name="primaryKey">The primary key of the Item.</param>
    public bool LoadItem(string primaryKeyColumn, int primaryKey)
    {
      // Initialize only acts while the screen's DataSource is null, so handlers and binding exist
      // before the facade loads data.
      Initialize();
      _facade.Load(primaryKey);
      // Tasks, extensions and ProjectKey are set only when the project row exists; otherwise
      // ProjectKey keeps its previous value.
      if (_facade.ProjectTable.Rows.Count > 0)
      {
        _facade.LoadTasksForProject(primaryKey);
        _facade.LoadExtensionsForProjects(new[] { primaryKey });
        _projectSetupScreen.ProjectKey = primaryKey;
      }

      // Success means a non-null key that is not a boxed int 0; for example, loading a missing key
      // 42 into a fresh control leaves the key null and returns false.
      return _projectSetupScreen.ProjectKey != null && !(0.Equals(_projectSetupScreen.ProjectKey));
    }

    public object GetCurrentValueFromList(string columnName)
    {
      // The column name is ignored; the current project key is always returned.
      return _projectSetupScreen.ProjectKey;
    }

    /// <summary>
    /// Adding from external data is not supported, so this always returns false.
    /// </summary>
    public bool SetData(IAddOnTheFlyData addDataProvider)
    {
      return false;
    }

    /// <summary>
    /// This method and the three below are empty, since there is no list pane to dock or refresh
    /// and no link information to exchange.
    /// </summary>
    public void DockListPaneAtNewPosition(DockStyle newPosition, bool bForceResize)
    {

    }

    public void RefreshData()
    {

    }

    public void GetLinkInfo(SetupLinkInfo setupLinkInfo)
    {

    }

    public void SetLinkInfo(SetupLinkInfo setupLinkInfo)
    {

    }
    #endregion Methods 

    #region Form Events (6) 
    /// <summary>
    /// One-time setup: subscribes to the screen's events, initialises the facade, and binds the
    /// screen to it.
    /// </summary>
    private void Initialize()
    {
      if (_projectSetupScreen.DataSource == null)
      {
        _projectSetupScreen.Closed += ProjectSetupScreen_Closed;
        _projectSetupScreen.IsDirtyChanged += ProjectSetupScreen_IsDirtyChanged;
        _projectSetupScreen.Save += ProjectSetupScreenSave;
        _projectSetupScreen.Saving += ProjectSetupScreenSaving;
        _projectSetupScreen.TextChanged += ProjectSetupScreen_TextChanged;
        _facade.Initialize();
        // Sharing the host's BindingContext makes the screen's bindings use the same currency
        // managers as this control.
        _projectSetupScreen.BindingContext = BindingContext;
        _projectSetupScreen.BindData(_facade);
      }
    }

    /// <summary>
    /// Handles the Closed event of the ProjectSetupScreen control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
    private void ProjectSetupScreen_Closed(object sender, EventArgs e)
    {
      // Passes the screen's close on to this control's Close subscribers.
      OnClose(e);
    }

    /// <summary>
    /// Handles the IsDirtyChanged event of the ProjectSetupScreen control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
    private void ProjectSetupScreen_IsDirtyChanged(object sender, EventArgs e)
    {
      // Mirrors the screen's dirty flag into the base control, which drives its save prompting.
      SetDirty(_projectSetupScreen.IsDirty);
    }

    /// <summary>
    /// Handles the projectSetupScreen Save event.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.ComponentModel.CancelEventArgs" /> instance containing the event data.</param>
    private void ProjectSetupScreenSave(object sender, CancelEventArgs e)
    {
      // A failed facade save cancels the event; the generation error check runs only after a
      // successful save.
      e.Cancel = !_facade.Save();
      if (!e.Cancel)
      {
        Presentation.Setup.ManageProjects.ManageProjectsGrid.CheckProjectGenerationErrors(FindForm(), _facade);
      }
    }

    private void ProjectSetupScreenSaving(object sender, CancelEventArgs e)
    {
      // Cancels the save when the target date conflict check returns false.
      e.Cancel = !Presentation.Setup.ManageProjects.ProjectTargetDatesDialogs.CheckForConflictingTargetDates(_projectSetupScreen, _projectSetupScreen.ProjectModel);
    }

    /// <summary>
    /// Handles the TextChanged event of the projectSetupScreen control.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
    private void ProjectSetupScreen_TextChanged(object sender, EventArgs e)
    {
      // ProjectOnTheFlyScreen copies this control's Text in turn, so the title flows from the
      // screen up to the outer screen.
      this.Text = _projectSetupScreen.Text;
    }

    #endregion Form Events
    /// <summary>
    /// Explicit interface member that forwards to the control's own FindForm.
    /// </summary>
    Form IOnTheFlyControl.FindForm()
    {
      return FindForm();
    }

    #region ISetupScreenControl Members

    /// <summary>
    /// Exposes the control's own Size through ISetupScreenControl, in both directions.
    /// </summary>
    Size ISetupScreenControl.Size
    {
      get
      {
        return Size;
      }
      set
      {
        Size = value;
      }
    }

    #endregion
  }
}
