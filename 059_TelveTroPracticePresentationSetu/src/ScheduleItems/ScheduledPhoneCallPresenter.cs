/*
 * Opens a scheduled phone call in a modal scheduling form, loads or creates its data, and saves or
 * deletes it when the form asks. The static OpenScheduledPhoneCall checks whether the item may be
 * opened, binds a new presenter to a new screen, and loads the record into one DataSet. It then
 * wires the custom value, link and recurrence controls and dirty tracking onto that DataSet and
 * shows the form, which calls back through IScheduleItemSave. The view must be assigned before
 * LoadScheduleItem runs. View events then adjust contacts, show a Call Now button, and may prompt
 * about the recurrence pattern when dates change.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.Practice.Resources;
using TelveTro.Practice.Presentation.Setup.ManageClients;
using TelveTro.Practice.Presentation.Setup.ManageProjects;
using Strings = TelveTro.Practice.Resources.Strings;

namespace TelveTro.Practice.Presentation.Setup.ScheduleItems
{
    public class ScheduledPhoneCallPresenter : IScheduledPhoneCallPresenter, IScheduleItemSave
    {
        /// <summary>
        /// Set through ScheduledPhoneCallView; every handler and save path reads the data source
        /// from here.
        /// </summary>
        private IScheduledPhoneCallView _view;
        private readonly IDataService _dataService;
        private IScheduleItemFormView _parentControl;
        /// <summary>
        /// Date-only UTC complete date last seen, so the recurrence prompt fires once per real date
        /// change rather than on every validation.
        /// </summary>
        private DateTime? _originalTargetCompleteDateUtc;
        /// <summary>
        /// Assigned only in OpenScheduledPhoneCall, after loading; the date-validation handler
        /// reads it.
        /// </summary>
        private ScheduleItemRecurrenceButtonPresenter _scheduleItemRecurrenceButtonPresenter;

        public ScheduledPhoneCallPresenter()
        {
            // Captured once, so every load, save and delete by this presenter goes through the
            // same data service.
            _dataService = ServiceManager.CurrentDataService;
        }

        /// <summary>
        /// Returns the item's key after the dialog closes normally, or null when opening is
        /// refused, loading fails or the user cancels.
        /// </summary>
        public static int? OpenScheduledPhoneCall(IWin32Window owner, OpenScheduleItemArgs openScheduleItemArgs)
        {
            bool readOnly;
            SchedulingItemForm.OpenMode openMode = openScheduleItemArgs.DetermineOpenMode;
            int? scheduleItemKey = openScheduleItemArgs.ScheduleItemKey;

            // Also decides readOnly, which later locks both the form and the recurrence button.
            if (SchedulingItemForm.GetCanOpen(openMode, scheduleItemKey, out readOnly))
            {
                var glossary = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ScheduledPhoneCall);
                using (var scheduledPhoneCallScreen = new ScheduledPhoneCallScreen())
                using (var schedulingItemForm = new SchedulingItemForm(ScheduleItemType.ScheduledPhoneCall) { OpenedForDeletion = openMode == SchedulingItemForm.OpenMode.Delete, HideScheduleButton = openScheduleItemArgs.HideScheduleButton, Text = glossary.Singular })
                {
                    // The object initializer sets the view first, which subscribes the view
                    // events; LoadScheduleItem then assigns the data source on that view.
                    var presenter = new ScheduledPhoneCallPresenter { ScheduledPhoneCallView = scheduledPhoneCallScreen };
                    if (!presenter.LoadScheduleItem(scheduleItemKey))
                    {
                        MessageBox.Show(scheduledPhoneCallScreen, StringFormatter.Format(SetupStrings.ScheduledPhoneCallPresenter_ErrorLoadingScheduleItem, glossary.Singular), BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return null;
                    }
                    // Applied after loading so the supplied values overwrite the freshly loaded or
                    // created ones; the refresh makes the bound controls show them.
                    if (openScheduleItemArgs.AddOnTheFlyData != null)
                    {
                        openScheduleItemArgs.AddOnTheFlyData.GetData(scheduledPhoneCallScreen.DataSource);
                        scheduledPhoneCallScreen.RefreshBindingData();
                    }

                    // Every table wired below lives in this one DataSet, the same one Save and
                    // Delete pass to the data service.
                    DataSet dataSet = scheduledPhoneCallScreen.DataSource.DataSourceRow.Table.DataSet;
                    var scheduleItemTable = dataSet.Tables["Schedule_Item"];
                    scheduleItemTable.Columns[ScheduleItemEntity.TargetCompleteDateExclusiveUtc].Caption = Strings.ScheduledPhoneCallScreen_Complete;
                    scheduleItemTable.Columns[ScheduleItemEntity.TargetCompleteDateUtc].Caption = Strings.ScheduledPhoneCallScreen_Complete;
                    scheduleItemTable.Columns[ScheduleItemEntity.TargetStartDateUtc].Caption = Strings.ScheduledPhoneCallScreen_Start;

                    // Edits to custom values or the recurrence series mark the form dirty even
                    // though they are not on the main screen.
                    RegisterForChanges(dataSet.Tables["Custom_Value"], schedulingItemForm);
                    RegisterForChanges(dataSet.Tables["Schedule_Item_Series"], schedulingItemForm);

                    // Each delegate looks the glossary term up when it is called, not once here.
                    schedulingItemForm.CustomValueControl.AddMenuItemText = ()
                        => StringFormatter.Format(SetupStrings.ScheduledPhoneCallPresenter_AddScheduledPhoneCallCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ScheduledPhoneCall).Singular);
                    schedulingItemForm.CustomValueControl.EditMenuItemText = ()
                        => StringFormatter.Format(SetupStrings.ScheduledPhoneCallPresenter_EditScheduledPhoneCallCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ScheduledPhoneCall).Singular);
                    schedulingItemForm.CustomValueControl.DeleteMenuItemText = ()
                        => StringFormatter.Format(SetupStrings.ScheduledPhoneCallPresenter_DeleteScheduledPhoneCallCustomFieldMenuItemText, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ScheduledPhoneCall).Singular);
                    schedulingItemForm.CustomValueControl.OwnerTableName = "Schedule_Item";
                    schedulingItemForm.CustomValueControl.Category = ScheduleItemCustomFields.GetCustomFieldCategory(ScheduleItemType.ScheduledPhoneCall);
                    // For a new item this is the key produced by Create, so the custom values
                    // attach to the unsaved row.
                    schedulingItemForm.CustomValueControl.SetDataBinding(dataSet, "Schedule_Item", presenter._view.DataSource.ScheduleItemKey);

                    InitializeLinkControl(presenter, dataSet, schedulingItemForm, "Schedule_Item");

                    // Created after loading because it needs the bound data source; it is editable
                    // only when the form is not read-only.
                    presenter._scheduleItemRecurrenceButtonPresenter = new ScheduleItemRecurrenceButtonPresenter(presenter._dataService, scheduledPhoneCallScreen.RecurrenceButton, !readOnly, scheduledPhoneCallScreen.DataSource);
                    // Baseline for _view_StartOrEndDateValidated; truncated to the date, so a
                    // time-of-day change alone never counts as a change.
                    presenter._originalTargetCompleteDateUtc = DateTimeTools.TruncateToDate(presenter._view.DataSource.TargetCompleteDateUtc, DateTimeKind.Utc);

                    schedulingItemForm.MainTabControl = scheduledPhoneCallScreen;
                    schedulingItemForm.ScheduleItemSavePresenter = presenter;
                    schedulingItemForm.ReadOnly(readOnly);

                    var result = schedulingItemForm.ShowDialog(owner);

                    // Any other result is treated as a completed save or delete.
                    if (result == DialogResult.Cancel)
                        return null;

                    // A null key means the item was new, so its key is taken from the data source
                    // after saving.
                    scheduleItemKey = scheduleItemKey ?? presenter._view.DataSource.ScheduleItemKey;
                    // Reopens the same item in Edit mode; the recursive call's result is discarded
                    // and this call still returns the key.
                    if (schedulingItemForm.OpenAfterClose)
                    {
                        var newArgs = openScheduleItemArgs.Clone();
                        newArgs.OpenMode = SchedulingItemForm.OpenMode.Edit;
                        newArgs.ScheduleItemKey = scheduleItemKey;
                        OpenScheduledPhoneCall(owner, newArgs);
                    }

                    return scheduleItemKey;
                }
            }

            return null;
        }

        /// <summary>
        /// Any row change, insertion or deletion sets the form dirty; a table absent from the
        /// DataSet is skipped. Calling twice on one table adds the handlers twice, which only sets
        /// the same flag again.
        /// </summary>
        private static void RegisterForChanges(DataTable table, SchedulingItemForm form)
        {
            if (table != null)
            {
                table.RowChanged += (sender, e) => form.IsDirty = true;
                table.TableNewRow += (sender, e) => form.IsDirty = true;
                table.RowDeleted += (sender, e) => form.IsDirty = true;
            }
        }

        /// <summary>
        /// Binds the link control to the owner table and this item's key, then makes changes in all
        /// three link tables mark the form dirty.
        /// </summary>
        private static void InitializeLinkControl(ScheduledPhoneCallPresenter presenter, DataSet dataSet, SchedulingItemForm form, string ownerTableName)
        {
            form.LinkControl.LinkedTableName = ownerTableName;
            form.LinkControl.SetDataSource(dataSet, presenter._view.DataSource.ScheduleItemKey);
            RegisterForChanges(dataSet.Tables["Link_Group"], form);
            RegisterForChanges(dataSet.Tables["Link"], form);
            RegisterForChanges(dataSet.Tables["Interaction_Link"], form);
        }

        #region IScheduleItemSave Members

        /// <summary>
        /// Returns false without saving when the recurrence-rule check declines. Budgeted hours are
        /// recalculated first so the saved row matches the current dates.
        /// </summary>
        public bool Save()
        {
            if (!ScheduleItemUtilities.CheckForRecurrenceRuleChanging(_view.FindForm(), _dataService, _view.DataSource.DataSourceRow.Table.DataSet,
                                                                  _view.DataSource.ScheduleItemModel, ScheduleItemType.ScheduledPhoneCall))
            {
                return false;
            }
            _view.DataSource.ScheduleItemModel.CalculateBudgetedHours();
            ScheduledPhoneCallModel item = _view.DataSource;
            DataSet dataSet = item.DataSourceRow.Table.DataSet;
            // The whole DataSet is passed, so custom values, links and series rows are saved with
            // the item.
            return _view.SaveItem(item.ScheduleItemModel, dataSet, _dataService, true);
        }

        /// <summary>
        /// Returns false when the recurrence prompt is declined or the update leaves errors; both
        /// the phone call row and its schedule item row are marked deleted before one update.
        /// </summary>
        public bool Delete()
        {
            ScheduledPhoneCallModel item = _view.DataSource;
            DataSet dataSet = item.DataSourceRow.Table.DataSet;
            if (!ProjectOnTheFlyControl.PromptTurnoffScheduledPhoneCallRecurrenceOnDeleteItem(
                _dataService, _view.FindForm(), item.ScheduleItemKey, dataSet))
            {
                return false;
            }
             
            item.DeleteRecord();
            item.ScheduleItemModel.DeleteRecord();
            // Clearing old errors first means HasErrors afterwards reflects only this update.
            dataSet.ClearErrors();
            _dataService.Update(dataSet);
            if (dataSet.HasErrors)
            {
                _view.ProcessErrors(dataSet);
                return false;
            }
            return true;
        }

        #endregion IScheduleItemSave Members

        #region IScheduledPhoneCallPresenter Members

        /// <summary>
        /// Read through the data source, so it is valid only after LoadScheduleItem has succeeded.
        /// </summary>
        public int ScheduleItemKey { get { return _view.DataSource.ScheduleItemKey; } }
        public IScheduledPhoneCallView ScheduledPhoneCallView
        {
            get { return _view; }
            // Subscribes four view events each time it runs and never unsubscribes, so assigning
            // the same view again adds the handlers again.
            set 
            { 
                this._view = value;
                _view.OnContactChanged += View_OnContactChanged;
                _view.OnLoadView += View_OnLoadView;
                _view.StartDateValidated += _view_StartOrEndDateValidated;
                _view.EndDateValidated += _view_StartOrEndDateValidated;
            }
        }

        /// <summary>
        /// The Call Now button is shown only when the user may add interactions and client
        /// management is licensed; with no parent control nothing changes.
        /// </summary>
        private void View_OnLoadView(object sender, EventArgs e)
        {
            _parentControl = _view.ParentControl;

            if (_parentControl != null)
            {
                var privileges = ServiceManager.CurrentAuthorization.Privileges;

                if (privileges.HasRole(Privileges.CSP_Data_Interact_Add) && ServiceManager.CurrentDataService.License.IsClientManagementEnabled)
                {
                    _parentControl.CallNowButtonVisible = true;
                    _parentControl.OnCallNowButtonClicked += ParentControl_OnCallButtonClicked;
                }
            }
        }

        /// <summary>
        /// A null key creates a new item for the current staff member in a schema-only DataSet;
        /// otherwise the existing item is queried. Returns false when no phone call row matches,
        /// including a key that belongs to another item type.
        /// </summary>
        public bool LoadScheduleItem(int? scheduleItemKey)
        {
            ScheduledPhoneCallModel scheduleItem;

            if (scheduleItemKey == null)
            {
                var dataSet = ScheduledPhoneCallModel.FillSchema(_dataService);
                scheduleItem = ScheduledPhoneCallModel.Create(_dataService, dataSet, _dataService.Authorization.StaffKey);
            }
            else
            {
                scheduleItem = LoadExistingScheduledPhoneCall(_dataService,
                    TelveTro.PracticeSchema.Fields.ScheduleItemKey == scheduleItemKey.Value);
            }

            if (scheduleItem != null)
            {
                // Custom fields and link data are loaded into the item's own DataSet before the
                // view is bound, so the controls wired later find their tables filled.
                ScheduleItemCustomFields.LoadCustomFields(scheduleItem, _dataService, ScheduleItemType.ScheduledPhoneCall, scheduleItem.ScheduleItemKey);
                LinksControlData.Get(_dataService, scheduleItem.DataSourceRow.Table.DataSet, "Schedule_Item", scheduleItem.ScheduleItemKey);
                _view.DataSource = scheduleItem;
                _view.DataChanged += _view_DataChanged;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Loads the existing scheduled phone call.
        /// </summary>
        public static ScheduledPhoneCallModel LoadExistingScheduledPhoneCall(ICommonDataService dataService, Expression scheduleItemRestriction)
        {
            // The schema is filled first so the merge below has the expected tables and columns.
            DataSet dataSet = ScheduledPhoneCallModel.FillSchema(dataService);
            // The type filter applies only to the item query; assignments and schedule entries use
            // the bare restriction, and series rows are limited to series referenced by the
            // selected items.
            Expression primaryRestriction = Expression.And(TelveTro.PracticeSchema.Fields.ScheduleItemTypeKey == ScheduleItemType.ScheduledPhoneCall, scheduleItemRestriction);
            Expression scheduleItemQuery = TelveTro.PracticeSchema.Entities.ScheduleItem.Restrict(primaryRestriction);
            Expression assignmentQuery = TelveTro.PracticeSchema.Entities.ScheduleItemAssignment.Restrict(scheduleItemRestriction);
            // The series restriction is a subquery that keeps only the series key column of the
            // selected items.
            Expression seriesQuery = TelveTro.PracticeSchema.Entities.ScheduleItemSeries.Restrict(TelveTro.PracticeSchema.Fields.ScheduleItemSeriesKey.In(scheduleItemQuery.DropAllBut(TelveTro.PracticeSchema.Fields.ScheduleItemSeriesKey)));
            Expression scheduleEntryQuery = TelveTro.PracticeSchema.Entities.ScheduleEntry.Restrict(scheduleItemRestriction);
            DataSet scheduleItemData = dataService.QueryTables(new[]
                                            {
                                                new TableQuery("Schedule_Item", scheduleItemQuery),
                                                new TableQuery("Schedule_Item_Assignment", assignmentQuery),
                                                new TableQuery("Schedule_Item_Series", seriesQuery),
                                                new TableQuery("Schedule_Entry", scheduleEntryQuery)
                                            });
            // With MissingSchemaAction.Ignore, tables or columns not in the filled schema are
            // dropped rather than added.
            dataSet.Merge(scheduleItemData, true, MissingSchemaAction.Ignore);
            DataTable scheduleItemTable = dataSet.Tables["Schedule_Item"];

            // Only the first row is wrapped; an empty result gives null, which LoadScheduleItem
            // turns into false.
            if ((scheduleItemTable != null) && (scheduleItemTable.Rows.Count > 0))
            {
                DataRow scheduleItemRow = scheduleItemTable.Rows[0];
                ScheduledPhoneCallModel scheduleItem = new ScheduledPhoneCallModel(dataService)
                {
                    DataSourceRow = scheduleItemRow,
                };
                return scheduleItem;
            }

            return null;
        }

        private void _view_DataChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only these two date properties trigger revalidation of the target dates; other
            // changes are ignored.
            if (e.PropertyName == "TargetStartDateLocal" || e.PropertyName == "TargetCompleteDateExclusiveLocal")
            {
                _view.DataSource.ScheduleItemModel.ValidateTargetDates();
            }
        }

        #endregion IScheduledPhoneCallPresenter Members

        private void ParentControl_OnCallButtonClicked(object sender, EventArgs e)
        {
            // The privilege is checked again at click time, not only when the button was shown.
            if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Interact_Add))
            {
                var onTheFly = new OnTheFlyStarter(InteractionSetupScreen.GetInteractionScreenType(InteractionType.PhoneCall));
                // The handler is attached only around AddOnTheFly, so it fills just the control
                // this click creates and handlers do not pile up across clicks.
                onTheFly.OnTheFlyControlActivated += OnTheFlyStarter_OnTheFlyControlActivated;
                onTheFly.AddOnTheFly(_view as Control, string.Empty, string.Empty);
                onTheFly.OnTheFlyControlActivated -= OnTheFlyStarter_OnTheFlyControlActivated;
            }
        }

        private void OnTheFlyStarter_OnTheFlyControlActivated(object sender, OnTheFlyControlCreatedEventArgs args)
        {
            // Controls that are not interaction setup views are left untouched.
            if (args.OnTheFlyControl is IInteractionSetupView interactionView)
            {
                InteractionModel model = interactionView.InteractionSetupPresenter.InteractionModel;
                ScheduledPhoneCallModel scheduledModel = _view.DataSource;

                // Copies the contacts, priority and description into the new interaction; the
                // subtype is set to the fixed value 3.
                model.ContactContactKEY = scheduledModel.WithContactKey;
                model.OfContactKEY = scheduledModel.OfContactKey;
                model.PriorityKEY = scheduledModel.PriorityKey;
                model.InteractionSubtypeKEY = 3;
                model.Subject = scheduledModel.Description;

            }
        }

        /// <summary>
        /// When the With contact changes, the Of contact must be one of its additional contacts.
        /// Example: the keys load as [12, 40]; an Of of 40 is kept, an Of of 7 or empty becomes 12,
        /// and an empty list sets DBNull. A cleared With contact leaves Of as it is.
        /// </summary>
        private void View_OnContactChanged(object sender, EventArgs e)
        {
            var contact = _view.WithContactKey as int?;
            var ofValue = _view.OfContactKey as int?;

            if (contact != null)
            {
                int[] contactKeys = InteractionSetupPresenter.LoadAdditionalContactKeyArray(AdditionalContactEntity.ChildContactKey, contact);

                if (ofValue == null || !contactKeys.Contains((int)ofValue))
                {
                    _view.OfContactKey = contactKeys.Length > 0 ? contactKeys[0] : DBNull.Value;
                }
            }
        }

        /// <summary>
        /// Prompts only when the date-only complete date differs from the baseline and the item
        /// recurs; moving the time within the same day does nothing.
        /// </summary>
        private void _view_StartOrEndDateValidated(object sender, EventArgs e)
        {
            var newTargetCompleteDateUtc = DateTimeTools.TruncateToDate(_view.DataSource.TargetCompleteDateUtc, DateTimeKind.Utc);
            if (_originalTargetCompleteDateUtc != newTargetCompleteDateUtc)
            {
                // The baseline is updated before prompting, so declining does not bring the prompt
                // back for the same date.
                _originalTargetCompleteDateUtc = newTargetCompleteDateUtc;
                if (_scheduleItemRecurrenceButtonPresenter.Recurring)
                {
                    string scheduledPhoneCallSingular = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ScheduledPhoneCall).Singular;
                    bool showRecurrenceDialog = ProjectTargetDatesDialogs.ShowRecurrencePatternPrompt(_view.FindForm(),
                        StringFormatter.Format(SetupStrings.ScheduledPhoneCallPresenter_ShowRecurrencePatternPrompt_InstructionText, scheduledPhoneCallSingular),
                        StringFormatter.Format(SetupStrings.ScheduledPhoneCallPresenter_ShowRecurrencePatternPrompt_DetailText, scheduledPhoneCallSingular));
                    if (showRecurrenceDialog)
                    {
                        _scheduleItemRecurrenceButtonPresenter.ShowRecurrenceDialog();
                    }
                }
            }
        }
    }
}
