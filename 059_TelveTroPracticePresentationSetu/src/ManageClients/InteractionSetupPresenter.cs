/*
 * Presenter for the screen that adds and edits email, phone call and phone message interactions.
 * It loads one interaction row into an InteractionDataSet, along with its link groups, links,
 * linked interactions, phone numbers, contacts and type-specific custom fields. It then points the
 * single long-lived InteractionModel at that row and binds the model to the view. Events from the
 * model drive lookups in a cascade: the contact's primary phone type, its phone number, and the
 * candidate key arrays for the contact and OfContactKEY fields. Saves, deletes and undos go
 * through the base presenter's On* overrides, which write the dataset through the current data
 * service. For new phone calls they also start, stop or delete an active timer identified by
 * _timerKey. The view must be assigned before LoadItem or OnAdd runs, because both read its
 * InteractionType and bind to it.
 */
using System;
using static TelveTro.Practice.Presentation.Setup.ScheduleItems.SchedulingItemForm;
using System.Data;
using System.Globalization;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Models;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation.ActiveTimers;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules.Models;

using CustomFieldSchema = TelveTro.PracticeSchema.CustomFieldEntity;
using CustomValueSchema = TelveTro.PracticeSchema.CustomValueEntity;
using InteractionLinkSchema = TelveTro.PracticeSchema.InteractionLinkEntity;
using InteractionSchema = TelveTro.PracticeSchema.InteractionEntity;
using LinkGroupSchema = TelveTro.PracticeSchema.LinkGroupEntity;
using LinkSchema = TelveTro.PracticeSchema.LinkEntity;
using TableNames = TelveTro.PracticeSchema.TableInfo;

namespace TelveTro.Practice.Presentation.Setup.ManageClients
{
    /// <summary>
    /// Implements IDisposable so that Dispose can remove the handler the constructor adds to the
    /// static SetupFacade.TableChanged event; a static event keeps its delegate, and through it
    /// this presenter, reachable until the handler is removed.
    /// </summary>
    public class InteractionSetupPresenter : SetupBasePresenter, IDisposable
    {
        #region Events

        /// <summary>
        /// Raised by OnDataUpdated only after Update has written pending changes and the dataset
        /// reports no errors; it is not raised when there was nothing to write.
        /// </summary>
        public event EventHandler DataUpdated;

        #endregion Events

        #region Properties

        /// <summary>
        /// Gets or sets interaction setup view.
        /// </summary>
        public IInteractionSetupView InteractionSetupView
        {
            get => _interactionSetupView;
            // Only a different reference triggers work: assigning the same view again does
            // nothing, while a new view is rebound to the model, its contact-dependent data is
            // refreshed and the dirty flag is cleared. The change handler uses the new view at
            // once, so a null view cannot be assigned after a non-null one.
            set
            {
                if (_interactionSetupView != value)
                {
                    _interactionSetupView = value;
                    OnInteractionSetupViewChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets interaction data.
        /// </summary>
        public InteractionDataSet InteractionData
        {
            get => _interactionDataSet;
            // LoadItem, OnAdd, OnDelete, OnUndo and Update all act on whatever dataset this holds
            // when they run, so replacing it moves all later loads and saves to the new instance.
            set => _interactionDataSet = value;
        }

        /// <summary>
        /// Gets the current row view.
        /// </summary>
        public DataRowView CurrentDataRowView => null;

        /// <summary>
        /// Gets the interaction model.
        /// </summary>
        public InteractionModel InteractionModel => _interactionModel;

        #endregion Properties

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="InteractionSetupPresenter"/> class.
        /// </summary>
        public InteractionSetupPresenter()
        {
            // The dataset and model are created once per presenter; later loads clear and refill
            // this dataset and repoint the model's DataSourceRow rather than creating new objects.
            _interactionDataSet = new InteractionDataSet();
            _interactionModel = new InteractionModel {RegisterForFieldChanges = true};
            // ModelChanged marks the presenter dirty, and the three key-changed events start the
            // lookup cascades, so these handlers must be attached before any row is bound.
            _interactionModel.ModelChanged += InteractionModel_ModelChanged;
            _interactionModel.ContactContactKEYChanged += InteractionModel_ContactContactKeyChanged;
            _interactionModel.ContactPhoneTypeKEYChanged += InteractionModel_ContactPhoneTypeKeyChanged;
            _interactionModel.OfContactKEYChanged += InteractionModel_OfContactKeyChanged;

            // Static event subscription; Dispose is the only place it is removed.
            SetupFacade.TableChanged += SetupFacade_TableChanged;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Returns false when LoadData finds no interaction rows, and in that case the view, the
        /// model and the dirty hooks are left as they were. On success the custom fields, model
        /// binding, contact arrays and dirty notifications are set up in that order.
        /// </summary>
        public bool LoadItem(string primaryKeyColumn, int primaryKey)
        {
            var result = LoadData(InteractionData, primaryKey);
            if (result)
            {
                string customCategory = null;
                // Only the three known interaction types get a custom field category; any other
                // type leaves customCategory null, so no custom field tables are merged for it.
                switch (InteractionSetupView.InteractionType)
                {
                    case InteractionType.Email:
                        {
                            // The category text is the custom term wrapped in angle brackets, and
                            // LoadCustomFields compares it for equality with the Category column
                            // of custom fields.
                            customCategory = $"<{CustomTerm.EmailsCustom}>";
                            break;
                        }
                    case InteractionType.PhoneCall:
                        {
                            customCategory = $"<{CustomTerm.PhoneCallsCustom}>";
                            break;
                        }
                    case InteractionType.PhoneMessage:
                        {
                            customCategory = $"<{CustomTerm.PhoneMessagesCustom}>";
                            break;
                        }
                }

                //populate custom fields for dataset
                if (!String.IsNullOrEmpty(customCategory))
                {
                    var customDataset = LoadCustomFields(ServiceManager.CurrentDataService, customCategory, primaryKey);
                    //merge custom fields with the dataset
                    InteractionData.Merge(customDataset);
                    // Hooked after the merge, so the rows brought in by loading do not mark the
                    // record dirty; only later edits, additions and deletions of custom values do.
                    InteractionData.Tables["Custom_Value"].RowChanged += (sender, e) => SetDirty(true);
                    InteractionData.Tables["Custom_Value"].TableNewRow += (sender, e) => SetDirty(true);
                    InteractionData.Tables["Custom_Value"].RowDeleted += (sender, e) => SetDirty(true);
                }

                // LoadData can also bring in interactions reached through links, so the row is
                // looked up by its own key rather than taken as the first row.
                var row = InteractionData.Interaction.FindByinteraction_KEY(primaryKey);
                InteractionModel.DataSourceRow = row;
                InteractionSetupView.SetBinding(new InteractionModel(row));
                InteractionSetupView.SetBinding(InteractionModel);
                // The OfContactKEY array is built first because it can set OfContactKEY when only
                // one candidate exists. The contact array built next from OfContactKEY then sees
                // that settled value.
                LoadOfContactKeyArray(InteractionModel);
                LoadContactContactKeyArray(InteractionModel);
                // Wired last so that none of the loading above counts as a user change.
                WireLinkedTablesForDirtyNotification();
            }
            return result;
        }

        /// <summary>
        /// Each table is checked with Contains before its events are hooked, so a table missing
        /// from the dataset is skipped instead of causing an indexer failure.
        /// </summary>
        private void WireLinkedTablesForDirtyNotification()
        {
            if (InteractionData.Tables.Contains("Link_Group"))
            {
                InteractionData.Tables["Link_Group"].RowChanged += (sender, e) => SetDirty(true);
                InteractionData.Tables["Link_Group"].TableNewRow += (sender, e) => SetDirty(true);
                InteractionData.Tables["Link_Group"].RowDeleted += (sender, e) => SetDirty(true);
            }
            if (InteractionData.Tables.Contains("Link"))
            {
                InteractionData.Tables["Link"].RowChanged += (sender, e) => SetDirty(true);
                InteractionData.Tables["Link"].TableNewRow += (sender, e) => SetDirty(true);
                InteractionData.Tables["Link"].RowDeleted += (sender, e) => SetDirty(true);
            }
            if (InteractionData.Tables.Contains("Interaction_Link"))
            {
                InteractionData.Tables["Interaction_Link"].RowChanged += (sender, e) => SetDirty(true);
                InteractionData.Tables["Interaction_Link"].TableNewRow += (sender, e) => SetDirty(true);
                InteractionData.Tables["Interaction_Link"].RowDeleted += (sender, e) => SetDirty(true);
            }
        }

        /// <summary>
        /// Static and independent of any view. It loads into a fresh dataset, attaches no event
        /// handlers and returns a detached model, or null when no interaction row with that key was
        /// loaded.
        /// </summary>
        public static InteractionModel LoadModel(int primaryKey)
        {
            var interactionData = new InteractionDataSet();

            if (LoadData(interactionData, primaryKey))
            {
                var row = interactionData.Interaction.FindByinteraction_KEY(primaryKey);
                if (row != null)
                {
                    var model = new InteractionModel(row);
                    return model;
                }
            }

            return null;
        }

        /// <summary>
        /// Does nothing without the add privilege. The activation handler is attached only for the
        /// duration of AddOnTheFly, so it only reacts to the phone call control that this call
        /// creates, and it prefills that control from the current record.
        /// </summary>
        public void Call()
        {
            if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Interact_Add))
            {
                var starter = new OnTheFlyStarter(InteractionSetupScreen.GetInteractionScreenType(InteractionType.PhoneCall));
                starter.OnTheFlyControlActivated += onTheFlyStarter_OnTheFlyControlActivated;
                starter.AddOnTheFly(InteractionSetupView.FindForm(), null, null);
                starter.OnTheFlyControlActivated -= onTheFlyStarter_OnTheFlyControlActivated;
            }
        }

        /// <summary>
        /// Requires both the staff management license flag and the matching add privilege, and
        /// otherwise does nothing. The view is passed as IAddOnTheFlyData, which gives null if the
        /// view does not implement that interface.
        /// </summary>
        public void SchedulePhoneCall()
        {
            if (ServiceManager.CurrentDataService.License.IsStaffManagementEnabled)
            {
                if (ServiceManager.CurrentAuthorization.Privileges
                                  .HasRole(Privileges.CSP_Data_SchItem_StaffMan_Add))
                {
                    var openArgs = new OpenScheduleItemArgs
                    {
                        AddOnTheFlyData = InteractionSetupView as IAddOnTheFlyData,
                        OpenMode = OpenMode.Add
                    };

                    ScheduledPhoneCallPresenter.OpenScheduledPhoneCall(_interactionSetupView.FindForm(), openArgs);
                }
            }
        }

        /// <summary>
        /// Returns the phone types, as key and description rows, for which the contact has a
        /// Contact_Phone row with a non-empty phone or extension. For example, a contact with a
        /// Home row holding a number and a Work row with both fields empty yields only the Home
        /// type. A null key or no match returns an empty array, never null.
        /// </summary>
        public static DataRow[] GetContactPhoneTypesWithData(int? contactKey)
        {
            if (contactKey != null)
            {
                var dataService = ServiceManager.CurrentDataService;

                Expression contactPhone = new TableReference("Contact_Phone");
                var conditionContactPhone = new FieldReference(ContactPhoneEntity.ContactKey) == contactKey.Value;
                var conditionPhone = new FieldReference(ContactPhoneEntity.Phone) != String.Empty;
                var conditionExtension = new FieldReference(ContactPhoneEntity.Extension) != String.Empty;

                // The inner query yields only the phone type keys of the contact's usable phone
                // rows, and the outer query uses it as an IN subselect over Contact_Phone_Type.
                var innerQuery = contactPhone.Restrict(Expression.And(conditionContactPhone, Expression.Or(conditionPhone, conditionExtension)))
                                             .DropAllBut(new FieldReference(ContactPhoneEntity.ContactPhoneTypeKey));

                Expression contactPhoneType = new TableReference("Contact_Phone_Type");
                Expression phoneTypeKeyField = new FieldReference(ContactPhoneTypeEntity.ContactPhoneTypeKey);
                var conditionPhoneTypeKeys = phoneTypeKeyField.In(innerQuery);

                var query = contactPhoneType.Restrict(conditionPhoneTypeKeys)
                                            .DropAllBut(new FieldReference(ContactPhoneTypeEntity.ContactPhoneTypeKey), new FieldReference(ContactPhoneTypeEntity.Description));
                var table = dataService.QueryTable(query);
                if (table != null && table.Rows.Count > 0)
                {
                    return table.Select();
                }
            }
            return new DataRow[0];
        }

        /// <summary>
        /// Removes the static facade handler and detaches this presenter from the view. The model's
        /// handlers are left in place, since the presenter owns the model.
        /// </summary>
        public void Dispose()
        {
            SetupFacade.TableChanged -= SetupFacade_TableChanged;

            if (InteractionSetupView != null)
            {
                InteractionSetupView.InteractionSetupPresenter = null;
            }
        }

        /// <summary>
        /// Every message box raised by the base presenter or by this class is shown through the
        /// view.
        /// </summary>
        protected override DialogResult ShowMessageBox(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, MessageBoxOptions options)
        {
            return InteractionSetupView.ShowMessageBox(text, caption, buttons, icon, defaultButton, options);
        }

        /// <summary>
        /// Returns false, adding nothing, when the integration application row cannot be found,
        /// because the new row takes its integration_application_KEY from that row.
        /// </summary>
        protected override bool OnAdd()
        {
            if (LoadPracticeCSInterationApplication(InteractionData))
            {
                // Builds the same bracketed category text as LoadItem, but types other than the
                // three known ones fall back to the enum member name rather than skipping custom
                // fields.
                var interactionType = InteractionSetupView.InteractionType == InteractionType.Email
                    ? $"<{CustomTerm.EmailsCustom}>"
                    : InteractionSetupView.InteractionType == InteractionType.PhoneCall
                        ? $"<{CustomTerm.PhoneCallsCustom}>"
                        : InteractionSetupView.InteractionType == InteractionType.PhoneMessage
                            ? $"<{CustomTerm.PhoneMessagesCustom}>"
                            : Enum.GetName(typeof(InteractionType), InteractionSetupView.InteractionType);

                var dataService = ServiceManager.CurrentDataService;
                // The key is allocated before the row exists so that the custom value query and
                // the new interaction row share the same key.
                var interactionKey = dataService.AllocateUniqueIdentifier(InteractionSchema.Instance);

                // For a newly allocated key the values query returns no rows, so this mainly
                // brings in the category's custom field definitions and an empty Custom_Value
                // table.
                var customDataset = LoadCustomFields(dataService, interactionType, interactionKey);
                //merge custom fields with the dataset
                InteractionData.Merge(customDataset);
                InteractionData.Tables["Custom_Value"].RowChanged += (sender, e) => SetDirty(true);
                InteractionData.Tables["Custom_Value"].TableNewRow += (sender, e) => SetDirty(true);
                InteractionData.Tables["Custom_Value"].RowDeleted += (sender, e) => SetDirty(true);

                // After this call the code assumes the Link and Link_Group tables exist, since
                // their events are hooked directly without a Contains check.
                LinksControlData.AddInteractionLinkMissingSchema(InteractionData);
                InteractionData.Tables["Link"].RowChanged += (sender, e) => SetDirty(true);
                InteractionData.Tables["Link_Group"].TableNewRow += (sender, e) => SetDirty(true);

                var newRow = InteractionData.Interaction.NewRow();
                newRow[InteractionData.Interaction.interaction_KEYColumn.ColumnName] = interactionKey;
                // GetDefaultInteractionSubtype throws ArgumentOutOfRangeException when no subtype
                // exists for the view's type, which ends OnAdd with an exception instead of a
                // false result.
                newRow[InteractionData.Interaction.interaction_subtype_KEYColumn.ColumnName] = GetDefaultInteractionSubtype(InteractionSetupView.InteractionType);
                var dateTime = DateTime.UtcNow;
                // Drops the fractional second from the current UTC time, so a clock reading of
                // 10:15:42.7 is stored as 10:15:42.
                var entryDateUtc = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second, DateTimeKind.Utc);
                newRow[InteractionData.Interaction.entry_date_utcColumn.ColumnName] = entryDateUtc;
                newRow[InteractionData.Interaction.subjectColumn.ColumnName] = string.Empty;
                newRow[InteractionData.Interaction.bodyColumn.ColumnName] = string.Empty;
                // Reads the first Integration_Application row, which
                // LoadPracticeCSInterationApplication merged at the start of this method.
                newRow[InteractionData.Interaction.integration_application_KEYColumn.ColumnName] = InteractionData.Integration_Application.Rows[0][InteractionData.Integration_Application.integration_application_KEYColumn.ColumnName];
                newRow[InteractionData.Interaction.priority_KEYColumn.ColumnName] = 999;

                newRow.EndEdit();
                InteractionData.Interaction.Rows.Add(newRow);

                // The shared model is repointed to the new row, so later model writes such as the
                // staff contact below go into that row.
                InteractionModel.DataSourceRow = newRow;

                // If to/from default to current logged in staff.
                if (InteractionSetupView.InteractionType == InteractionType.PhoneMessage)
                {
                    InteractionModel.OriginatorContactKEY = GetStaffContactKey(ServiceManager.CurrentAuthorization.StaffKey);
                }
                else
                {
                    InteractionModel.StaffContactKEY = GetStaffContactKey(ServiceManager.CurrentAuthorization.StaffKey);
                }

                // Cleared after the default values are written, because those model writes go
                // through ModelChanged, which marks the record dirty.
                SetDirty(false);
                InteractionSetupView.SetBinding(new InteractionModel(newRow));
                InteractionSetupView.SetBinding(InteractionModel);

                // A timer is started only for phone calls and only when the user preference asks
                // for it. A returned key of 0 means no timer was started, and _timerKey stays 0 in
                // that case.
                if (UserPreferences.Instance.EntryStartPhoneTimers && InteractionSetupView.InteractionType == InteractionType.PhoneCall)
                {
                    // The failure handler is attached only around the timer call, so a failure
                    // during StartTimer is shown to the user and other timer activity is not.
                    ActiveTimerManager.Instance.TimerActionFailed += ActiveTimerManager_TimerActionFailed;
                    _timerKey = ActiveTimerManager.Instance.StartTimer(-1, this);
                    if (_timerKey != 0)
                    {
                        ActiveTimerManager.Instance.ExposeTimerForm(_timerKey, true);
                        var form = InteractionSetupView.FindForm();
                        if (form != null && !form.Focused)
                        {
                            form.Focus();
                        }
                    }
                    ActiveTimerManager.Instance.TimerActionFailed -= ActiveTimerManager_TimerActionFailed;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Fills the schemas before querying so both tables exist with their full column sets even
        /// when the server returns no rows. Both queries are limited to custom fields of the
        /// Interaction table in the given category. Values are joined to those field keys and
        /// further limited to the given row key.
        /// </summary>
        private static DataSet LoadCustomFields(IDataService dataService, string type, int interactionKey)
        {
            // The invariant culture keeps the dataset's locale independent of the user's culture.
            var dataset = new DataSet {Locale = CultureInfo.InvariantCulture};
            //First clone the schema of the custom value table so that we have a defined table even if no table exists on the server
            CustomValueSchema.Instance.FillSchema(dataset);
            //Clone the custom field schema as well
            CustomFieldSchema.Instance.FillSchema(dataset);

            var tableInfoExp = Fields.TableInformationKey == TableInfo.Interaction.TableInformationKey;
            var categoryExp = Fields.Category == type;

            //Build a query to get the custom fields
            var query =
                Entities.CustomField
                        .Restrict(tableInfoExp & categoryExp)
                        .DropAllBut(FieldReference.FromDataTable(dataset.Tables["Custom_Field"]));

            //Build a query to get the custom values associated with the interaction
            var valuesQuery =
                Entities.CustomValue.Join(
                    Entities.CustomField
                            .Restrict(tableInfoExp & categoryExp)
                            .DropAllBut(Fields.CustomFieldKey),
                        Fields.CustomFieldKey)
                        .Restrict(tableInfoExp & Fields.RowKey == interactionKey)
                        .DropAllBut(FieldReference.FromDataTable(dataset.Tables["Custom_Value"]));

            //Merge both query results with the dataset
            dataset.Merge(dataService.QueryTables(
                              new TableQuery("Custom_Field", query),
                              new TableQuery("Custom_Value", valuesQuery)));
            return dataset;
        }

        /// <summary>
        /// Undo of the current edit is left to the model; the dataset is not touched here.
        /// </summary>
        protected override bool OnCancelCurrentEdit()
        {
            InteractionModel.CancelEdit();
            return true;
        }

        /// <summary>
        /// The || short-circuits: if DeleteAllRecords fails, Update is not called. On either
        /// failure RejectChanges restores the deleted rows and false is returned before the base
        /// delete logic runs.
        /// </summary>
        protected override bool OnDelete()
        {
            if (!InteractionModel.DeleteAllRecords() || !Update())
            {
                InteractionData.RejectChanges();
                return false;
            }

            return base.OnDelete();
        }

        /// <summary>
        /// The view updates its controls first, then the base presenter handles its own edit state.
        /// </summary>
        protected override void OnEditStateChanged(bool enabled)
        {
            InteractionSetupView.EditState(enabled);
            base.OnEditStateChanged(enabled);
        }

        /// <summary>
        /// Email, phone call and phone message types fill the save prompt with the singular
        /// glossary term for that type. Other types use the base prompt.
        /// </summary>
        protected override String OnGetSavePrompt()
        {
            switch (InteractionSetupView.InteractionType)
            {
                case InteractionType.Email:
                    return SetupStrings.InteractionSetupPresenter_SavePrompt.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.EmailsCustom).Singular);
                case InteractionType.PhoneCall:
                    return SetupStrings.InteractionSetupPresenter_SavePrompt.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.PhoneCallsCustom).Singular);
                case InteractionType.PhoneMessage:
                    return SetupStrings.InteractionSetupPresenter_SavePrompt.Format(GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.PhoneMessagesCustom).Singular);
                default:
                    return base.OnGetSavePrompt();
            }
        }

        protected override bool OnEndCurrentEdit()
        {
            InteractionModel.EndEdit();
            return true;
        }

        /// <summary>
        /// Puts a missing-contact message on model fields. Email and phone call put the same
        /// message on both ContactContactKEY and OfContactKEY, while phone message puts a fixed
        /// message on StaffContactKEY. Returns false and sets nothing for other types.
        /// </summary>
        private bool SetMissingRequiredError(InteractionType interactionType)
        {
            var contact = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ContactsCustom).Singular;
            switch (interactionType)
            {
                case InteractionType.Email:
                    var message = SetupStrings.InteractionSetupPresenter_MissingRequired_Note.Format(contact);
                    InteractionModel["ContactContactKEY"] = message;
                    InteractionModel["OfContactKEY"] = message;
                    return true;
                case InteractionType.PhoneCall:
                    message = SetupStrings.InteractionSetupPresenter_MissingRequired_PhoneCall.Format(contact);
                    InteractionModel["ContactContactKEY"] = message;
                    InteractionModel["OfContactKEY"] = message;
                    return true;
                case InteractionType.PhoneMessage:
                    InteractionModel["StaffContactKEY"] = SetupStrings.InteractionSetupPresenter_MissingRequired_PhoneMessage;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Checks in order: the model's first error, then the dataset's first row error, then its
        /// first column error, then the base prompt. A model error is returned as is, unless it
        /// matches the required-contacts constraint; then field errors are set and an empty prompt
        /// is returned. When there is no row error and the view reports its own errors, the empty
        /// row error is returned and the later fallbacks are skipped.
        /// </summary>
        protected override string OnGetSaveFailurePrompt(bool showConfirmationPrompt)
        {
            var firstError = InteractionModel.Error;

            if (firstError.Length > 0)
            {
                var errorsCollection = InteractionModel.DataSourceRow.Table.GetExtendedRowErrors();
                // The extended row errors are looked up by the error text itself, so only an error
                // produced by a registered constraint yields a non-null entry with a Reference.
                var customRowError = errorsCollection[firstError];
                if (customRowError != null)
                {
                    if (customRowError.Reference == "InteractionConstraints.InteractionsHaveRequiredContacts")
                    {
                        // A missing contact fails per business rules; the field errors set for the
                        // interaction type replace the prompt, so an empty prompt is returned.
                        if (SetMissingRequiredError(InteractionSetupView.InteractionType))
                        {
                            firstError = String.Empty;
                        }
                    }
                }

                return firstError;
            }

            firstError = InteractionData.GetFirstRowError();
            if (firstError.Length <= 0 && !_interactionSetupView.HasErrors())
            {
                firstError = InteractionData.GetFirstColumnError();
                if (firstError.Length <= 0)
                {
                    firstError = base.OnGetSaveFailurePrompt(showConfirmationPrompt);
                }
            }

            return firstError;
        }

        /// <summary>
        /// When Update fails, false is returned at once, leaving the dirty flag and any running
        /// timer untouched so the user can correct the record and retry.
        /// </summary>
        protected override bool OnSave()
        {
            if (!Update())
            {
                return false;
            }

            // A successful save stops the timer that OnAdd started and resets _timerKey to 0, so a
            // later save or undo does not act on it again.
            if (_timerKey != 0)
            {
                ActiveTimerManager.Instance.TimerActionFailed += ActiveTimerManager_TimerActionFailed;
                ActiveTimerManager.Instance.StopTimer(_timerKey, this);
                ActiveTimerManager.Instance.TimerActionFailed -= ActiveTimerManager_TimerActionFailed;
                _timerKey = 0;
            }

            SetDirty(false);
            return base.OnSave();
        }

        /// <summary>
        /// All dataset changes are rejected before the user is asked about the timer. Answering Yes
        /// deletes the timer, any other answer only stops it, and in both cases _timerKey is reset
        /// to 0.
        /// </summary>
        protected override bool OnUndo()
        {
            InteractionData.RejectChanges();
            SetDirty(false);

            if (_timerKey != 0)
            {
                ActiveTimerManager.Instance.TimerActionFailed += ActiveTimerManager_TimerActionFailed;
                if (ShowMessageBox(
                    SetupStrings.InteractionSetupPresenter_Undo.Format(
                        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.PhoneCallsCustom).Singular.ToLower(Formatter.CurrentCulture)),
                    BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk,
                    MessageBoxDefaultButton.Button1,
                    MessageBoxOptions.DefaultDesktopOnly) == DialogResult.Yes)
                {
                    ActiveTimerManager.Instance.DeleteTimer(_timerKey, this);
                }
                else
                {
                    ActiveTimerManager.Instance.StopTimer(_timerKey, this);
                }
                ActiveTimerManager.Instance.TimerActionFailed -= ActiveTimerManager_TimerActionFailed;
                _timerKey = 0;
            }

            return base.OnUndo();
        }

        /// <summary>
        /// Reads one column from the first row whose key column equals contactKey. Returns
        /// default(T) when the key is null or no row matches; for a nullable T that default is
        /// null, and a DBNull column value also comes back as null.
        /// </summary>
        private static T GetDBValue<T>(string
                    tableName,
            string keyMember,
            int? contactKey,
            string valueMember)
        {
            var result = default(T);

            if (contactKey != null)
            {
                var dataService = ServiceManager.CurrentDataService;

                Expression table = new TableReference(tableName);

                var keyCondition = new FieldReference(keyMember) == contactKey.Value;

                var query = table.Restrict(keyCondition).DropAllBut(new FieldReference(valueMember));
                var row = dataService.QueryRow(query);
                if (row != null)
                {
                    result = row.Field<T>(valueMember);
                }
            }

            return result;
        }

        /// <summary>
        /// Takes the first cached subtype row whose interaction type key equals the given type and
        /// returns its subtype key. It throws when the cache has no subtype for that type.
        /// </summary>
        private static InteractionSubtype GetDefaultInteractionSubtype(InteractionType interactionType)
        {
            var dataSource = EnumCache.GetEnumDataSource("Interaction_Subtype", typeof(InteractionSubtype));
            var filter = String.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                InteractionSubtypeEntity.InteractionTypeKey, (int)interactionType);
            var rows = dataSource.Select(filter);

            if (rows.Length == 0)
                throw new ArgumentOutOfRangeException(nameof(interactionType));

            return rows[0].Field<InteractionSubtype>(InteractionSubtypeEntity.InteractionSubtypeKey);
        }

        private static ContactType? GetContactTypeKey(int? contactKey)
        {
            return GetDBValue<ContactType?>("Contact", "contact_KEY", contactKey, "contact_type_KEY");
        }

        /// <summary>
        /// Falls back to ContactPhoneType.Home when the key is null, the contact does not exist or
        /// its primary phone type column is null.
        /// </summary>
        public static ContactPhoneType GetPrimaryContactPhoneTypeKey(int? contactKey)
        {
            var nullable = GetDBValue<ContactPhoneType?>("Contact", "contact_KEY", contactKey, "primary__contact_phone_type_KEY");
            return nullable != null ? nullable.GetValueOrDefault() : ContactPhoneType.Home;
        }

        /// <summary>
        /// With a contact set, the phone type is first reset to that contact's primary type, so
        /// LoadPhoneNumber looks up the matching number. With a null contact, LoadPhoneNumber
        /// leaves the phone number and extension as they were, while the OfContactKEY array becomes
        /// empty.
        /// </summary>
        private void OnContactContactKeyChanged()
        {
            if (InteractionModel.ContactContactKEY != null)
            {
                InteractionModel.ContactPhoneTypeKEY = GetPrimaryContactPhoneTypeKey(InteractionModel.ContactContactKEY);
            }

            LoadPhoneNumber(InteractionModel);
            LoadOfContactKeyArray(InteractionModel);
        }

        /// <summary>
        /// The contact candidates are reloaded from the new OfContactKEY. When a timer is running,
        /// it is moved to the client whose contact_KEY is the new OfContactKEY. The timer list is
        /// refreshed and the form refocused only if the facade reports that the update succeeded.
        /// </summary>
        private void OnOfContactKeyChanged()
        {
            LoadContactContactKeyArray(InteractionModel);

            // Timer entry should just use new client to timer.
            if (_timerKey != 0)
            {
                var clientKey = GetDBValue<int?>("Client", "contact_KEY", InteractionModel.OfContactKEY, "client_KEY");
                if (clientKey != null)
                {
                    var popupFacade = new TimerPopupFacade();
                    popupFacade.Initialize();
                    if (popupFacade.UpdateClientKey(ServiceManager.CurrentAuthorization.StaffKey, _timerKey, clientKey.Value))
                    {
                        ActiveTimerManager.Instance.RefreshData();
                        var form = InteractionSetupView.FindForm();
                        if (form != null && !form.Focused)
                        {
                            form.Focus();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Binds the model, refreshes the contact-dependent values from the model's current keys,
        /// then clears the dirty flag. The refreshes write model properties, and those writes must
        /// not count as user edits.
        /// </summary>
        private void OnInteractionSetupViewChanged()
        {
            InteractionSetupView.SetBinding(InteractionModel);

            OnContactContactKeyChanged();
            OnOfContactKeyChanged();

            SetDirty(false);
        }

        /// <summary>
        /// Reads the event once into the null check and invocation, so nothing is raised when there
        /// are no subscribers.
        /// </summary>
        private void OnDataUpdated()
        {
            if (DataUpdated != null)
            {
                DataUpdated(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Looks up the contact_KEY of the staff row with the given staff key, and returns null
        /// when no such row is found.
        /// </summary>
        private static int? GetStaffContactKey(int staffKey)
        {
            Expression staff = new TableReference("Staff");
            var criteria = new FieldReference("staff_KEY") == staffKey;
            var query = staff.Restrict(criteria);

            var dataService = ServiceManager.CurrentDataService;
            var table = dataService.QueryTable("Client", query.DropAllBut(new FieldReference("contact_KEY")));

            if (table != null && table.Rows.Count > 0)
            {
                return (int?)table.Rows[0]["contact_KEY"];
            }

            return null;
        }

        /// <summary>
        /// Looks up the Integration_Application row whose description equals a fixed text and
        /// merges it into the dataset. Returns false when no such row exists, and OnAdd then adds
        /// nothing.
        /// </summary>
        private static bool LoadPracticeCSInterationApplication(InteractionDataSet interactionDataSet)
        {
            Expression Integration_Application = new TableReference(interactionDataSet.Integration_Application.TableName);
            var getPracticeCS_ApplicationRowCriteria = new FieldReference(interactionDataSet.Integration_Application.descriptionColumn.ColumnName) == "Practice CS";
            var query = Integration_Application.Restrict(getPracticeCS_ApplicationRowCriteria);
            var getPracticeApplicationKeyQuery = query.DropAllBut(new FieldReference(interactionDataSet.Integration_Application.integration_application_KEYColumn.ColumnName),
                new FieldReference(interactionDataSet.Integration_Application.descriptionColumn.ColumnName));

            var dataService = ServiceManager.CurrentDataService;
            var practiceApplicationTable = dataService.QueryTable(interactionDataSet.Integration_Application.TableName, getPracticeApplicationKeyQuery);
            if (practiceApplicationTable != null && practiceApplicationTable.Rows.Count > 0)
            {
                interactionDataSet.Merge(practiceApplicationTable);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns false for a null dataset, and otherwise clears all previous rows before loading.
        /// Link groups for this interaction lead to their links, then to the interaction links, and
        /// finally to the interaction plus every interaction reached through those links. Phone
        /// numbers and contacts are loaded for the requested key only. Returns true when the
        /// Interaction table received any row.
        /// </summary>
        private static bool LoadData(InteractionDataSet interactionDataSet, int primaryKey)
        {
            if (interactionDataSet == null)
                return false;

            interactionDataSet.Clear();

            var dataService = ServiceManager.CurrentDataService;

            // Build the Links schema AND interaction links schema BEFORE building the Interaction schema so that if the 
            // actual data doesn't exist on the server the schema can still be built properly.
            EntityBase.BuildSchema(interactionDataSet, LinkGroupSchema.Instance, LinkSchema.Instance, InteractionLinkSchema.Instance);

            // Query for link group for the interaction
            var linkGroupQuery = Entities.LinkGroup.DropAllBut(FieldReference.FromDataTable(interactionDataSet.Tables["Link_Group"]))
                                         .Restrict(Fields.RowKey == primaryKey)
                                         .Restrict(Fields.TableInformationKey == TableInfo.Interaction.TableInformationKey);

            // Query for links
            var linkQuery = Entities.Link.DropAllBut(FieldReference.FromDataTable(interactionDataSet.Tables["Link"]))
                                    .Restrict(Fields.LinkGroupKey.In(linkGroupQuery.DropAllBut(Fields.LinkGroupKey)));

            // Query for interaction links
            var interactionLinkQuery =
                Entities.InteractionLink.DropAllBut(FieldReference.FromDataTable(interactionDataSet.Tables["Interaction_Link"]))
                        .Restrict(Fields.LinkKey.In(linkQuery.DropAllBut(Fields.LinkKey)));

            // Query for the interaction and its linked interactions
            var interactionQuery =
                Entities.Interaction.DropAllBut(FieldReference.FromDataTable(interactionDataSet.Tables["Interaction"]))
                        .Restrict(Fields.InteractionKey == primaryKey
                                  | Fields.InteractionKey.In(interactionLinkQuery.DropAllBut(Fields.InteractionKey)));

            // Query for phone numbers
            var interactionPhoneNumberQuery =
                Entities.InteractionPhoneNumber
                        .DropAllBut(FieldReference.FromDataTable(interactionDataSet.Tables["Interaction_Phone_Number"]))
                        .Restrict(Fields.InteractionKey == primaryKey);

            // Query for contacts
            var interactionContactQuery =
                Entities.InteractionContact
                        .DropAllBut(FieldReference.FromDataTable(interactionDataSet.Tables["Interaction_Contact"]))
                        .Restrict(Fields.InteractionKey == primaryKey);

            // Merging with preserveChanges true and MissingSchemaAction.Ignore keeps the dataset's
            // existing schema: returned columns or tables that it does not define are dropped
            // instead of added.
            interactionDataSet.Merge(dataService.QueryTables(
                                         new TableQuery("Link_Group", linkGroupQuery),
                                         new TableQuery("Link", linkQuery),
                                         new TableQuery("Interaction_Link", interactionLinkQuery),
                                         new TableQuery("Interaction", interactionQuery),
                                         new TableQuery("Interaction_Phone_Number", interactionPhoneNumberQuery),
                                         new TableQuery("Interaction_Contact", interactionContactQuery)
                                         ), true, MissingSchemaAction.Ignore);
            var empty = interactionDataSet.Interaction.Rows.Count <= 0;
            return !empty;
        }

        /// <summary>
        /// Reads the first Contact_Phone row for the contact and the model's current phone type.
        /// When no such row exists, the phone number and extension are set to empty strings.
        /// Nothing happens when the contact key is null.
        /// </summary>
        private static void LoadPhoneNumber(InteractionModel interactionModel)
        {
            if (interactionModel.ContactContactKEY != null)
            {
                Expression contactPhone = new TableReference("Contact_Phone");

                var contactKeyCriteria = new FieldReference(ContactPhoneEntity.ContactKey) == interactionModel.ContactContactKEY.Value;
                var contactPhoneTypeKeyCriteria = new FieldReference(ContactPhoneEntity.ContactPhoneTypeKey) == (int)interactionModel.ContactPhoneTypeKEY;

                var contactKeyAndTypeQuery = contactPhone.Restrict(contactKeyCriteria & contactPhoneTypeKeyCriteria);
                var getPhoneAndExtension = contactKeyAndTypeQuery.DropAllBut(new FieldReference(ContactPhoneEntity.Phone), new FieldReference(ContactPhoneEntity.Extension));

                var dataService = ServiceManager.CurrentDataService;

                var contactTable = dataService.QueryTable(getPhoneAndExtension);
                if (contactTable != null && contactTable.Rows.Count > 0)
                {
                    var row = contactTable.Rows[0];
                    interactionModel.PhoneNumber = row[ContactPhoneEntity.Phone].ToString();
                    interactionModel.Extension = row[ContactPhoneEntity.Extension].ToString();
                }
                else
                {
                    interactionModel.PhoneNumber = String.Empty;
                    interactionModel.Extension = String.Empty;
                }
            }
        }

        /// <summary>
        /// Builds the contact itself followed by every contact linked to it through
        /// Additional_Contact. The filter column picks the direction, and for each row the other
        /// side's key is taken. For example, contact 10 with rows (parent 10, child 20) and (parent
        /// 10, child 25), filtered on the parent column, gives [10, 20, 25]. A null key or a
        /// missing contact gives an empty array.
        /// </summary>
        public static int[] LoadAdditionalContactKeyArray(string additionalContactKeyName, int? contactKey)
        {
            var type = GetContactTypeKey(contactKey);
            if (type != null)
            {
                // type is non-null only when GetDBValue found a contact row, which requires a
                // non-null key, so contactKey.Value cannot fail here.
                var query = Entities.AdditionalContact.Restrict(new FieldReference(additionalContactKeyName) == contactKey.Value).DropAllBut(Fields.ChildContactKey, Fields.ParentContactKey);

                var dataService = ServiceManager.CurrentDataService;

                var additionalContactTable = dataService.QueryTable(query);

                var totalContactsAddtional = 0;
                if (additionalContactTable != null && additionalContactTable.Rows.Count > 0)
                {
                    totalContactsAddtional += additionalContactTable.Rows.Count;
                }

                // If it's 3 (ContactType.Staff), then it doesn't have a personal contactKEY
                // so we don't need to handle it. It will just use the additional contacts and bypass
                // the client, which doesn't exist. Also it might get confused and assign the primary
                // contactKey again, which would be bad.     
                if (type != ContactType.Staff)
                {
                    totalContactsAddtional++;
                }

                // The array length is the number of linked rows plus one slot for the contact
                // itself, so each index written below stays within bounds.
                var additionalContacts = new int[totalContactsAddtional];
                var addtionalIndex = 0;

                // If it's 3 (ContactType.Staff), then it doesn't have a personal contactKEY
                // so we don't need to handle it. It will just use the additional contacts and bypass
                // the client, which doesn't exist.     
                if (type != ContactType.Staff)
                {
                    additionalContacts[addtionalIndex++] = contactKey.Value;
                }

                if (additionalContactTable != null && additionalContactTable.Rows.Count > 0)
                {
                    foreach (DataRow r in additionalContactTable.Rows)
                    {
                        var linkedContactKey = r[AdditionalContactEntity.ParentContactKey];

                        // Equals compares the boxed column value with the boxed key. When the
                        // parent side is the contact itself, the child side is the other contact
                        // to take.
                        if (linkedContactKey.Equals(contactKey))
                        {
                            linkedContactKey = r[AdditionalContactEntity.ChildContactKey];
                        }

                        additionalContacts[addtionalIndex++] = (int)linkedContactKey;
                    }
                }

                return additionalContacts;
            }

            return new int[0];
        }

        /// <summary>
        /// Candidates for the contact field are OfContactKEY itself plus the contacts linked to it
        /// as children.
        /// </summary>
        private static void LoadContactContactKeyArray(InteractionModel interactionModel)
        {
            interactionModel.ContactContactKEYArray = LoadAdditionalContactKeyArray(AdditionalContactEntity.ParentContactKey, interactionModel.OfContactKEY);
        }

        /// <summary>
        /// Candidates for OfContactKEY are the contact itself plus the contacts linked to it as
        /// parents. When exactly one candidate exists, for example a non-staff contact with no
        /// parent links giving [contactKey], it is selected automatically.
        /// </summary>
        private static void LoadOfContactKeyArray(InteractionModel interactionModel)
        {
            var keyArray = LoadAdditionalContactKeyArray(AdditionalContactEntity.ChildContactKey, interactionModel.ContactContactKEY);

            if (keyArray.Length == 1)
            {
                interactionModel.OfContactKEY = keyArray[0];
            }

            interactionModel.OfContactKEYArray = keyArray;
        }

        /// <summary>
        /// Writes only when the dataset has changes, and clears the previous errors first so the
        /// result reflects this write alone. Without changes nothing is sent and the result
        /// reflects any errors already on the dataset.
        /// </summary>
        private bool Update()
        {
            if (InteractionData.HasChanges())
            {
                InteractionData.ClearErrors();
                var dataService = ServiceManager.CurrentDataService;
                dataService.Update(InteractionData);
                if (!InteractionData.HasErrors)
                {
                    OnDataUpdated();
                }
            }

            return !InteractionData.HasErrors;
        }

        /// <summary>
        /// Any change to the bound model marks the record dirty, after the view has been asked to
        /// check its errors.
        /// </summary>
        private void InteractionModel_ModelChanged(object sender, EventArgs e)
        {
            _interactionSetupView.HasErrors();
            SetDirty(true);
        }

        private void InteractionModel_ContactContactKeyChanged(object sender, EventArgs e)
        {
            OnContactContactKeyChanged();
        }

        private void InteractionModel_ContactPhoneTypeKeyChanged(object sender, EventArgs e)
        {
            LoadPhoneNumber(InteractionModel);
        }

        private void InteractionModel_OfContactKeyChanged(object sender, EventArgs e)
        {
            OnOfContactKeyChanged();
        }

        /// <summary>
        /// Copies the contact, phone, OfContactKEY, priority and subject of this record into the
        /// model of the newly created phone call control. Controls that are not interaction views
        /// are ignored.
        /// </summary>
        private void onTheFlyStarter_OnTheFlyControlActivated(object sender, OnTheFlyControlCreatedEventArgs args)
        {
            var interactionSetupView = args.OnTheFlyControl as IInteractionSetupView;
            if (interactionSetupView != null)
            {
                var model = interactionSetupView.InteractionSetupPresenter.InteractionModel;
                model.ContactContactKEY = InteractionModel.ContactContactKEY;
                model.ContactPhoneTypeKEY = InteractionModel.ContactPhoneTypeKEY;
                model.PhoneNumber = InteractionModel.PhoneNumber;
                model.Extension = InteractionModel.Extension;
                model.OfContactKEY = InteractionModel.OfContactKEY;
                model.PriorityKEY = InteractionModel.PriorityKEY;
                // A call started from this record is always created as the OutgoingPhoneCall subtype,
                // whatever the subtype of the source record.
                model.InteractionSubtypeKEY = (int)InteractionSubtype.OutgoingPhoneCall;
                model.Subject = InteractionModel.Subject;
            }
        }

        /// <summary>
        /// Failures are shown only for timer actions this presenter started, since the timer
        /// manager is shared and its failure event also fires for actions started by other senders.
        /// </summary>
        private void ActiveTimerManager_TimerActionFailed(object sender, ActiveTimerFailedEventArgs e)
        {
            if (e.InitialSender == this)
            {
                ShowMessageBox(e.ReasonFailed, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
            }
        }

        /// <summary>
        /// Any change to the Additional_Contact table rebuilds both candidate arrays. The contact
        /// array is built first, and the OfContactKEY array can then auto-select a value.
        /// </summary>
        private void SetupFacade_TableChanged(object sender, TableChangedEventArgs args)
        {
            switch (args.TableName)
            {
                case "Additional_Contact":
                    {
                        LoadContactContactKeyArray(InteractionModel);
                        LoadOfContactKeyArray(InteractionModel);
                        break;
                    }
            }
        }

        #endregion Methods 

        #region Fields

        private IInteractionSetupView _interactionSetupView;
        private InteractionDataSet _interactionDataSet;
        private readonly InteractionModel _interactionModel;
        /// <summary>
        /// Key of the active timer this presenter started for a new phone call; 0 means it owns no
        /// timer.
        /// </summary>
        private int _timerKey;

        #endregion Fields 
    }
}
