using System;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Presentation.Setup.ManageProjects;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;

namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
    /// <summary>
    /// Acts both as the screen's presenter and as the form's save handler: OpenToDo assigns it to
    /// ScheduleItemSavePresenter, so the dialog's save and delete actions reach Save and Delete
    /// here.
    /// </summary>
    public class ToDoPresenter : IScheduledMeetingPresenter, IScheduleItemSave
    {
        #region Properties

        public ToDoPresenter()
        {
            // Instance loading, saving and deleting use this captured service, while the static
            // helpers take a service argument or read ServiceManager.CurrentDataService
            // themselves.
            _dataService = ServiceManager.CurrentDataService;
        }


        #region Fields

        private readonly IDataService _dataService;
        private IScheduleMeetingView _view;
        /// <summary>
        /// Last target-complete date seen. It is first set by OpenToDo after loading and is then
        /// updated each time date validation finds a different value, so each distinct change
        /// prompts only once.
        /// </summary>
        private DateTime? _originalTargetCompleteDateUtc;
        /// <summary>
        /// Created by OpenToDo after the model is loaded; the date-validation handler reads its
        /// Recurring flag and opens its recurrence dialog.
        /// </summary>
        private ScheduleItemRecurrenceButtonPresenter _scheduleItemRecurrenceButtonPresenter;

        #endregion Fields

        public IScheduleMeetingView ScheduleMeetingView
        {
            get => _view;
            // Each assignment subscribes handlers to the given view. On a client change the
            // administrative-client check runs again to filter activities, and it gives null when
            // the client key is not an int.
            set
            {
                _view = value;
                _view.ClientChanged += delegate { _view.FilterActivityByAdministrative = IsAdministrativeClient(_view.ClientKey); };
                _view.StartDateValidated += _view_StartOrEndDateValidated;
                _view.EndDateValidated += _view_StartOrEndDateValidated;
            }
        }

        #endregion Properties

        #region Functions

        /// <summary>
        /// Returns null when no Schedule_Item row matches both the key and the type, so asking for
        /// a to-do key that belongs to another item type yields null. Otherwise it returns a model
        /// over the first loaded row.
        /// </summary>
        public static ToDoModel LoadScheduleItem(ICommonDataService dataService, ScheduleItemType scheduleItemType, int scheduleItemKey)
        {
            //get the schema from the dataservice
            var scheduleSet = ToDoModel.FillSchema(dataService);

            // All four queries share this key predicate. The joined Description columns from
            // activity, client and engagement are renamed so that they do not collide in the
            // single Schedule_Item row.
            var predicate = Fields.ScheduleItemKey == scheduleItemKey;

            //load the rows into the table
            var query = Entities.ScheduleItem.Restrict(
                Fields.ScheduleItemTypeKey == scheduleItemType & predicate)
                .LeftJoin(
                    Entities.Activity.DropAllBut(
                        Fields.ActivityKey,
                        Fields.ActivityId,
                        Fields.Description)
                    .Rename(
                        Fields.Description,
                        new FieldReference("activity_description")),
                    Fields.ActivityKey)
                .LeftJoin(
                    Entities.Client.DropAllBut(
                        Fields.ClientKey,
                        Fields.ClientId,
                        Fields.Description)
                    .Rename(
                        Fields.Description,
                        new FieldReference("galsavelscription")),
                    Fields.ClientKey)
                .LeftJoin(
                    Entities.Engagement.DropAllBut(
                        Fields.EngagementKey,
                        Fields.EngagementTemplateEngagementTemplateId,
                        Fields.Description)
                    .Rename(
                        Fields.EngagementTemplateEngagementTemplateId,
                        new FieldReference("engagement_id"))
                    .Rename(
                        Fields.Description,
                        new FieldReference("Engagement_description")),
                    Fields.EngagementKey);

            var ScheduleItemAssignmentSchema = Entities.ScheduleItemAssignment.Restrict(predicate);
            var ScheduleEntrySchema = Entities.ScheduleEntry.Restrict(predicate);
            // Loads the series row whose key is referenced by the item, by way of a subquery that
            // keeps only the item's series key.
            var scheduleItemSeriesSchema = Entities.ScheduleItemSeries.Restrict(
                Fields.ScheduleItemSeriesKey.In(
                    Entities.ScheduleItem
                        .Restrict(predicate)
                        .DropAllBut(Fields.ScheduleItemSeriesKey)));

            // These table names must match the names in the schema set, because the merge below
            // places rows by table name.
            var tableQueries = new[]
            {
                new TableQuery(
                    "Schedule_Item",
                    query),
                new TableQuery(
                    "Schedule_Item_Assignment",
                    ScheduleItemAssignmentSchema),
                new TableQuery(
                    "Schedule_Entry",
                    ScheduleEntrySchema),
                new TableQuery(
                    "Schedule_Item_Series",
                    scheduleItemSeriesSchema)
            };

            var loadedScheduleItems = dataService.QueryTables(tableQueries);

            if (loadedScheduleItems.Tables["Schedule_Item"].Rows.Count <= 0)
            {
                return null;
            }

            // Merges into the schema-typed set with preserveChanges true; with
            // MissingSchemaAction.Ignore, tables or columns in the result that are absent from the
            // schema are dropped instead of being added.
            scheduleSet.Merge(loadedScheduleItems, true, MissingSchemaAction.Ignore);

            var sourceTable = scheduleSet.Tables["Schedule_Item"];

            if (sourceTable != null && sourceTable.Rows.Count > 0)
            {
                var feeRow = sourceTable.Rows[0];

                return new ToDoModel(dataService) { DataSourceRow = feeRow };
            }

            return null;
        }

        /// <summary>
        /// Two confirmation checks run in order, first a change to the recurrence rule and then
        /// entries left by removed assignments. Either can return false, and then nothing is
        /// written. Only after both pass is the data extracted and saved without the extra flag.
        /// The second check casts the form to ThreadSafeControl.
        /// </summary>
        public bool Save()
        {
            if (!ScheduleItemUtilities.CheckForRecurrenceRuleChanging(
                _view.FindForm(), _dataService, _view.DataSource.DataSourceRow.Table.DataSet, _view.DataSource.ScheduleItemModel,
                ScheduleItemType.ToDo))
            {
                return false;
            }

            if (!ScheduleItemUtilities.CheckRemoveScheduleEntryOnAssignmentRemoval(
                (ThreadSafeControl)_view.FindForm(), _view.DataSource.ScheduleItemModel, null))
            {
                return false;
            }

            var dataSet = _view.DataSource.ExtractScheduleMeetingData();
            return ScheduleItemSaveExtension.SaveItem(_view, _view.DataSource.ScheduleItemModel, dataSet, _dataService, false);
        }

        /// <summary>
        /// The data is extracted before the recurrence prompt, so a cancelled prompt returns false
        /// with the record still intact.
        /// </summary>
        public bool Delete()
        {
            var dataModel = _view.DataSource;
            var dataSet = dataModel.ExtractScheduleMeetingData();

            if (!ProjectOnTheFlyControl.PromptTurnoffToDoRecurrenceOnDeleteItem(_dataService, _view.FindForm(),
                dataModel.ScheduleItemKey, dataSet))
            {
                return false;
            }

            dataModel.DeleteRecord();

            // Clearing errors that are already there makes HasErrors after Update reflect only
            // this delete.
            DataSetTools.ClearErrors(dataSet);
            _dataService.Update(dataSet);

            if (dataSet.HasErrors)
            {
                ScheduleItemSaveExtension.ProcessErrors(_view, dataSet);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the item key after the dialog closes with any result other than Cancel. It
        /// returns null when the item cannot be opened, when loading fails, or when the dialog is
        /// cancelled. For a new item the key comes from the model, because the caller passed null.
        /// </summary>
        public static int? OpenToDo(IWin32Window owner, OpenScheduleItemArgs openScheduleItemArgs)
        {
            var scheduleItemKey = openScheduleItemArgs.ScheduleItemKey;
            var openMode = openScheduleItemArgs.DetermineOpenMode;

            if (SchedulingItemForm.GetCanOpen(openMode, scheduleItemKey, out var readOnly))
            {
                var toDoTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectToDoNoticeToProceed);

                // Both the screen and the form are disposed when this call returns, including
                // after a reopen started from here.
                using var toDoScreen = new ToDoScreen();
                using var schedulingItemForm =
                    new SchedulingItemForm(ScheduleItemType.ToDo)
                    {
                        OpenedForDeletion = openMode == SchedulingItemForm.OpenMode.Delete,
                        HideScheduleButton = openScheduleItemArgs.HideScheduleButton,
                        Text = toDoTerm.Singular
                    };

                // The view has to be set before LoadScheduleMeeting, because loading assigns the
                // view's DataSource and subscribes to its DataChanged event.
                var presenter = new ToDoPresenter
                {
                    ScheduleMeetingView = toDoScreen
                };

                if (!presenter.LoadScheduleMeeting(scheduleItemKey))
                {
                    MessageBox.Show(
                        owner,
                        StringFormatter.Format(
                            SetupStrings.ToDoPresenter_ErrorLoadingScheduleItem,
                            toDoTerm.Singular),
                        BrandManager.GetProductName(Formatter.CurrentUICulture),
                        MessageBoxButtons.OK,
                        MessageBoxIcon.Asterisk);
                    return null;
                }

                // Applied after the load, so data supplied by the caller overrides the new-item
                // defaults set in AddToDo.
                openScheduleItemArgs.AddOnTheFlyData?.GetData(toDoScreen.DataSource);

                var dataSet = toDoScreen.DataSource.DataSourceRow.Table.DataSet;
                var toDoTable = dataSet.Tables["Schedule_Item"];

                // The exclusive and inclusive complete-date columns share one caption, so
                // validation messages name them the same way.
                toDoTable.Columns[ScheduleItemEntity.TargetCompleteDateExclusiveUtc].Caption = Strings.ToDoScreen_Complete;
                toDoTable.Columns[ScheduleItemEntity.TargetCompleteDateUtc].Caption = Strings.ToDoScreen_Complete;
                toDoTable.Columns[ScheduleItemEntity.TargetStartDateUtc].Caption = Strings.ToDoScreen_PerformTranslation_Start;

                // Changes to custom values or to the series mark the form dirty; tables missing
                // from the set are skipped.
                RegisterForChanges(dataSet.Tables["Custom_Value"], schedulingItemForm);
                RegisterForChanges(dataSet.Tables["Schedule_Item_Series"], schedulingItemForm);

                schedulingItemForm.CustomValueControl.AddMenuItemText = () => StringFormatter.Format(SetupStrings.ToDoPresenter_AddToDoCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectToDoNoticeToProceed).Singular);
                schedulingItemForm.CustomValueControl.EditMenuItemText = () => StringFormatter.Format(SetupStrings.ToDoPresenter_EditToDoCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectToDoNoticeToProceed).Singular);
                schedulingItemForm.CustomValueControl.DeleteMenuItemText = () => StringFormatter.Format(SetupStrings.ToDoPresenter_DeleteToDoCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectToDoNoticeToProceed).Singular);

                schedulingItemForm.CustomValueControl.OwnerTableName = "Schedule_Item";
                schedulingItemForm.CustomValueControl.Category = ScheduleItemCustomFields.GetCustomFieldCategory(ScheduleItemType.ToDo);
                // Custom values are bound to the same data set, keyed by this item, so Save's
                // extraction can include them.
                schedulingItemForm.CustomValueControl.SetDataBinding(dataSet, "Schedule_Item", presenter._view.DataSource.ScheduleItemKey);

                InitializeLinkControl(presenter, dataSet, schedulingItemForm, "Schedule_Item");
                presenter._scheduleItemRecurrenceButtonPresenter =
                    new ScheduleItemRecurrenceButtonPresenter(
                        presenter._dataService, toDoScreen.RecurrenceButton, !readOnly, toDoScreen.DataSource);
                // The snapshot is taken after the on-the-fly data, so the first prompt compares
                // against the date shown when the dialog opens.
                presenter._originalTargetCompleteDateUtc = presenter._view.DataSource.TargetCompleteDateUtc;
                schedulingItemForm.MainTabControl = toDoScreen;

                schedulingItemForm.ScheduleItemSavePresenter = presenter;
                schedulingItemForm.ReadOnly(readOnly);
                // Blocks until the form closes; Save and Delete run during this call through
                // ScheduleItemSavePresenter.
                var dialogResult = schedulingItemForm.ShowDialog(owner);

                if (dialogResult == DialogResult.Cancel)
                {
                    return null;
                }

                // A new item has a null incoming key, and the key that AddToDo allocated is read
                // back from the model.
                scheduleItemKey = scheduleItemKey ?? presenter._view.DataSource.ScheduleItemKey;

                if (schedulingItemForm.OpenAfterClose)
                {
                    var args = openScheduleItemArgs.Clone();
                    args.OpenMode = SchedulingItemForm.OpenMode.Edit;
                    args.ScheduleItemKey = scheduleItemKey;

                    // Reopens the same item in edit mode with a cloned argument set. The key
                    // returned by this nested call is discarded, and the outer key is returned
                    // instead.
                    OpenToDo(owner, args);
                }

                return scheduleItemKey;
            }

            return null;
        }

        /// <summary>
        /// Any changed, added or deleted row sets the form's IsDirty flag. The handlers stay
        /// attached to the table for as long as it exists.
        /// </summary>
        private static void RegisterForChanges(DataTable table, SchedulingItemForm form)
        {
            if (table != null)
            {
                table.RowChanged += delegate { form.IsDirty = true; };
                table.TableNewRow += delegate { form.IsDirty = true; };
                table.RowDeleted += delegate { form.IsDirty = true; };
            }
        }

        private static void InitializeLinkControl(ToDoPresenter presenter, DataSet dataSet, SchedulingItemForm form, string ownerTableName)
        {
            // Maps a linked schedule item key to its client's id by keeping only the item's client
            // key and joining it to Client.
            form.LinkControl.GetClientIdExpression = linkedRowKey => Entities.ScheduleItem
                .Restrict(Fields.ScheduleItemKey == linkedRowKey)
                .DropAllBut(Fields.ClientKey)
                .Join(Entities.Client, Fields.ClientKey)
                .DropAllBut(Fields.ClientId);

            form.LinkControl.LinkedTableName = ownerTableName;
            form.LinkControl.SetDataSource(dataSet, presenter._view.DataSource.ScheduleItemKey);

            RegisterForChanges(dataSet.Tables["Link_Group"], form);
            RegisterForChanges(dataSet.Tables["Link"], form);
            RegisterForChanges(dataSet.Tables["Interaction_Link"], form);
        }

        /// <summary>
        /// Returns false only when an existing key yields no model, because AddToDo always builds
        /// one. Custom fields and links are loaded into the model's own data set, so they share one
        /// update with the item.
        /// </summary>
        public bool LoadScheduleMeeting(int? scheduleItemKey)
        {
            ToDoModel model = null;

            if (scheduleItemKey != null)
            {
                model = LoadScheduleItem(_dataService, ScheduleItemType.ToDo, (int)scheduleItemKey);
            }
            else
            {
                model = AddToDo();
            }

            if (model != null)
            {
                ScheduleItemCustomFields.LoadCustomFields(model, _dataService, ScheduleItemType.ToDo, model.ScheduleItemKey);
                LinksControlData.Get(
                    _dataService,
                    model.DataSourceRow.Table.DataSet,
                    "Schedule_Item", model.ScheduleItemKey);

                _view.DataSource = model;

                // Subscribed only once DataSource is set, because the handler reads the data
                // source's schedule item model.
                _view.DataChanged += _view_DataChanged;

                return true;
            }

            return false;
        }

        public int ScheduleItemKey => _view.DataSource.ScheduleItemKey;

        /// <summary>
        /// Gives three states. True or false comes from the EXISTS query, and null means the key is
        /// not an int (for example DBNull) or the scalar came back null. Extending the one-row true
        /// table with an EXISTS column gives a single boolean scalar.
        /// </summary>
        public static bool? IsAdministrativeClient(object clientKey)
        {
            if (clientKey is int intClientKey)
            {
                var query =
                    Expression.TrueTable
                        .Extend(
                            new FieldReference("is_admin"),
                            Expression.Exists(
                                Entities.Client
                                    .Restrict(
                                        Fields.ClientClassKey == (int)ClientClass.Administrative
                                        & Fields.ClientKey == intClientKey)
                                    .DropAllBut(Fields.ClientId)));

                var result = (bool?)ServiceManager.CurrentDataService.QueryScalar(query);

                if (result != null)
                {
                    return (bool)result;
                }
            }

            return null;
        }
        #endregion Functions

        /// <summary>
        /// Example: the saved snapshot is day D, and the user changes the complete date to D+2. The
        /// snapshot becomes D+2, and a recurring item prompts. Validating again while the date is
        /// still D+2 does nothing, and two nulls count as equal.
        /// </summary>
        private void _view_StartOrEndDateValidated(object sender, EventArgs e)
        {
            if (_originalTargetCompleteDateUtc != _view.DataSource.TargetCompleteDateUtc)
            {
                _originalTargetCompleteDateUtc = _view.DataSource.TargetCompleteDateUtc;

                if (_scheduleItemRecurrenceButtonPresenter.Recurring)
                {
                    var singular = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ProjectToDoNoticeToProceed).Singular;
                    var shouldShowRecurrenceDialog = ProjectTargetDatesDialogs.ShowRecurrencePatternPrompt(
                        _view.FindForm(),
                        StringFormatter.Format(SetupStrings.ToDoPresenter_ShowRecurrencePatternPrompt_InstructionText, singular),
                        StringFormatter.Format(SetupStrings.ToDoPresenter_ShowRecurrencePatternPrompt_DetailText, singular));
                    if (shouldShowRecurrenceDialog)
                    {
                        _scheduleItemRecurrenceButtonPresenter.ShowRecurrenceDialog();
                    }
                }
            }
        }

        private void _view_DataChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the local start date and the exclusive complete date trigger revalidation of
            // the target dates. Changes to other properties are ignored.
            if (e.PropertyName == "TargetStartDateLocal" || e.PropertyName == "TargetCompleteDateExclusiveLocal")
            {
                _view.DataSource.ScheduleItemModel.ValidateTargetDates();
            }
        }

        #region Private Functions

        /// <summary>
        /// Builds a new unsaved item in a fresh schema set. Keys come from
        /// AllocateUniqueIdentifier, and the item gets an open all-day to-do row with one
        /// assignment to the signed-in staff member. Its dates are today and tomorrow, with the
        /// complete date exclusive, which makes it a one-day item.
        /// </summary>
        private ToDoModel AddToDo()
        {
            var dataSet = ToDoModel.FillSchema(_dataService);
            var nextScheduleItemKey = _dataService.AllocateUniqueIdentifier(ScheduleItemEntity.Instance);

            var sourceTable = dataSet.Tables["Schedule_Item"];
            var scheduleItemRow = sourceTable.NewRow();
            scheduleItemRow[ScheduleItemEntity.ScheduleItemKey] = nextScheduleItemKey;
            scheduleItemRow[ScheduleItemEntity.ScheduleItemTypeKey] = (int)ScheduleItemType.ToDo;
            // Zero with a scale of two, that is 0.00 budgeted hours.
            scheduleItemRow[ScheduleItemEntity.BudgetedHours] = new decimal(0, 0, 0, false, 2);
            scheduleItemRow[ScheduleItemEntity.IsAllDayEvent] = true;
            scheduleItemRow[ScheduleItemEntity.IsOpen] = true;

            sourceTable.Rows.Add(scheduleItemRow);
            // The row is already in the table, so EndEdit only closes any pending edit. The
            // assignment row below is linked by the same key.
            scheduleItemRow.EndEdit();

            var nextAssignmentKey = _dataService.AllocateUniqueIdentifier(ScheduleItemAssignmentEntity.Instance);

            var assignmentRow = dataSet.Tables["Schedule_Item_Assignment"].NewRow();
            assignmentRow[ScheduleItemAssignmentEntity.ScheduleItemKey] = nextScheduleItemKey;
            assignmentRow[ScheduleItemAssignmentEntity.StaffKey] = _dataService.Authorization.StaffKey;
            assignmentRow[ScheduleItemAssignmentEntity.ScheduleItemAssignmentKey] = nextAssignmentKey;
            dataSet.Tables["Schedule_Item_Assignment"].Rows.Add(assignmentRow);
            assignmentRow.EndEdit();

            var currentDateTime = DateTime.Today;

            return new ToDoModel(_dataService)
            {
                DataSourceRow = scheduleItemRow,
                TrackingDescriptionKey = 1000,
                TargetStartDateLocal = currentDateTime,
                TargetCompleteDateExclusiveLocal = currentDateTime.AddDays(1)
            };
        }

        #endregion Private Functions
    }
}
