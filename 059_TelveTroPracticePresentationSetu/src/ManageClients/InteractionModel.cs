/*
 * Wraps one Interaction row and its child rows in Interaction_Contact and Interaction_Phone_Number
 * as a single editable model. Plain columns are read and written through the base
 * GetValue/SetValue helpers, and column changes reported to OnFieldChanged become per-field events
 * plus a model-changed notification. The four contact keys and the three phone fields live in
 * child rows, found through lazily created sub-models; their setters add, replace or delete those
 * rows in the same InteractionDataSet. Validation errors are exposed through IDataErrorInfo as
 * column errors on whichever row holds the field, with a dictionary fallback when that row does
 * not exist. Assigning DataSourceRow discards every cached sub-model so they are rebuilt against
 * the new row.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using TelveTro.Common.Models;
using TelveTro.Common;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup.ManageClients {

    public class InteractionModel : ModelBaseForPractice, IDataErrorInfo {
        /// <summary>
        /// Cached sub-models, each built on first use by its property and reset to null whenever
        /// DataSourceRow is assigned.
        /// </summary>
        private InteractionContactModel _interactionContactContactModel;
        private InteractionContactModel _interactionContactStaffModel;
        private InteractionContactModel _interactionContactOriginatorModel;
        private InteractionContactModel _interactionContactOfModel;
        private IntegrationApplicationModel _integrationApplicationModel;
        private ModelCollection<InteractionContactModel> _interactionContactModels;
        private InteractionPhoneNumberModel _interactionPhoneNumberModel;


         #region DataSourceRow
        /// <summary>Overridden to reset any dependent models when DataSourceRow changes</summary>
        public override DataRow DataSourceRow {
            get { return base.DataSourceRow; }
            // The caches are cleared before the new row is set, so the next access to any
            // sub-model rebuilds it against the new row's dataset instead of returning one bound
            // to the old row.
            set {
                _integrationApplicationModel = null;
                _interactionContactModels = null;
                _interactionPhoneNumberModel = null;

                _interactionContactContactModel = null;
                _interactionContactStaffModel = null;
                _interactionContactOriginatorModel = null;
                _interactionContactOfModel = null;

                base.DataSourceRow = value;
            }
        }
        #endregion
        #region Properties

        #region FieldChanged Events

        public event EventHandler InteractionKEYChanged;
        public event EventHandler InteractionSubtypeKEYChanged;
        public event EventHandler EntryDateChanged;
        public event EventHandler EntryDateUtcChanged;
        public event EventHandler PriorityChanged;
        public event EventHandler SubjectChanged;
        public event EventHandler BodyChanged;

        public event EventHandler ContactContactKEYChanged;
        public event EventHandler StaffContactKEYChanged;
        public event EventHandler OriginatorContactKEYChanged;
        public event EventHandler OfContactKEYChanged;
        public event EventHandler ContactPhoneTypeKEYChanged;
        public event EventHandler PhoneNumberChanged;
        public event EventHandler ExtensionChanged;

        #endregion

        #region Data Fields
        #region FieldChanged Event Handlers

        /// <summary>
        /// Only columns of the main Interaction row arrive here; contact and phone fields sit in
        /// child rows, so their events are raised by their property setters instead. Columns not
        /// listed, such as integration_application_KEY, raise no field-specific event.
        /// </summary>
        protected override void OnFieldChanged(DataColumnChangeEventArgs e) {
            base.OnFieldChanged(e);
            switch (e.Column.ColumnName) {
                case "interaction_KEY":
                    OnInteractionKEYChanged();
                    break;

                case "interaction_subtype_KEY":
                    OnInteractionSubtypeKEYChanged();
                    break;

                // EntryDate is derived from entry_date_utc, so a change to that one column raises
                // both events.
                case "entry_date_utc":
                    OnEntryDateChanged();
                    OnEntryDateUtcChanged();
                    break;

                case "priority_KEY":
                    OnPriorityChanged();
                    break;

                case "subject":
                    OnSubjectChanged();
                    break;

                case "body":
                    OnBodyChanged();
                    break;

            }
        }
        #endregion

        #region Extra model members for composite models
        /// <summary>
        /// Sub-model for the Interaction_Contact row whose association is Contact; the Staff,
        /// Originator and Of properties below follow the same pattern with their own association
        /// value. On first access it is created for the relation and pointed at the matching row,
        /// or at no row if none matches.
        /// </summary>
        public InteractionContactModel InteractionContactContact {
            get {
                if (_interactionContactContactModel == null) {
                    _interactionContactContactModel = CreateNewModel<InteractionContactModel>("FK_Interaction_Contact__Interaction__interaction_KEY", false, true);
                    InitializeContactDataSourceRow(_interactionContactContactModel, InteractionAssociation.Contact);
                }
                return _interactionContactContactModel;
            }
        }
        public InteractionContactModel InteractionContactStaff {
            get {
                if (_interactionContactStaffModel == null) {
                    _interactionContactStaffModel = CreateNewModel<InteractionContactModel>("FK_Interaction_Contact__Interaction__interaction_KEY", false, true);
                    InitializeContactDataSourceRow(_interactionContactStaffModel, InteractionAssociation.Staff);
                }
                return _interactionContactStaffModel;
            }
        }
        public InteractionContactModel InteractionContactOriginator {
            get {
                if (_interactionContactOriginatorModel == null) {
                    _interactionContactOriginatorModel = CreateNewModel<InteractionContactModel>("FK_Interaction_Contact__Interaction__interaction_KEY", false, true);
                    InitializeContactDataSourceRow(_interactionContactOriginatorModel, InteractionAssociation.Originator);
                }
                return _interactionContactOriginatorModel;
            }
        }
        public InteractionContactModel InteractionContactOf {
            get {
                if (_interactionContactOfModel == null) {
                    _interactionContactOfModel = CreateNewModel<InteractionContactModel>("FK_Interaction_Contact__Interaction__interaction_KEY", false, true);
                    InitializeContactDataSourceRow(_interactionContactOfModel, InteractionAssociation.Of);
                }
                return _interactionContactOfModel;
            }
        }
        #endregion

        #region Foreign Keys props
       /// <summary>
       /// The column is read as an int and narrowed with checked, so a stored value outside 0–255,
       /// for example 300, throws OverflowException rather than wrapping to 44.
       /// </summary>
       public byte InteractionSubtypeKEY {
            get { return checked((byte) GetValue_Int("interaction_subtype_KEY")); }
            set { SetValue_Int("interaction_subtype_KEY", value); }
        }

        /// <summary>
        /// Null when there is no Contact row. The setter acts only with a loaded DataSourceRow and
        /// a different value; it replaces the child row through SetInteractionContactKey, so null
        /// removes the row and any other value deletes and recreates it. Staff, Originator and Of
        /// below work the same way.
        /// </summary>
        public int? ContactContactKEY {
            get { return InteractionContactContact.DataSourceRow == null ? (int?) null : InteractionContactContact.ContactKEY; }
            set {
                if (DataSourceRow != null && ContactContactKEY != value) {
                    SetInteractionContactKey(InteractionContactContact, InteractionAssociation.Contact, value);
                    OnContactContactKEYChanged();
                }
            }
        }
        public int? StaffContactKEY {
            get { return InteractionContactStaff.DataSourceRow == null ? (int?) null : InteractionContactStaff.ContactKEY; }
            set {
                if (DataSourceRow != null && StaffContactKEY != value) {
                    SetInteractionContactKey(InteractionContactStaff, InteractionAssociation.Staff, value);
                    OnStaffContactKEYChanged();
                }
            }
        }
        public int? OriginatorContactKEY {
            get { return InteractionContactOriginator.DataSourceRow == null ? (int?) null : InteractionContactOriginator.ContactKEY; }
            set {
                if (DataSourceRow != null && OriginatorContactKEY != value) {
                    SetInteractionContactKey(InteractionContactOriginator, InteractionAssociation.Originator, value);
                    OnOriginatorContactKEYChanged();
                }
            }
        }
        public int? OfContactKEY {
            get { return InteractionContactOf.DataSourceRow == null ? (int?) null : InteractionContactOf.ContactKEY; }
            set {
                if (DataSourceRow != null && OfContactKEY != value) {
                    SetInteractionContactKey(InteractionContactOf, InteractionAssociation.Of, value);
                    OnOfContactKEYChanged();
                }
            }
        }

        /// <summary>
        /// The phone fields share one Interaction_Phone_Number row. Each setter ensures the row
        /// exists, writes its field, then deletes the row if it is back to defaults. For example,
        /// setting PhoneNumber to "12345" with no row creates one (Other, "", "") and keeps it;
        /// setting it back to "" while the type is Other and Extension is empty deletes it.
        /// </summary>
        public ContactPhoneType ContactPhoneTypeKEY {
            get { return InteractionPhoneNumber.ContactPhoneTypeKEY; }
            set {
                if (DataSourceRow != null && ContactPhoneTypeKEY != value) {
                    CreatePhoneRowIfNeeded();
                    InteractionPhoneNumber.ContactPhoneTypeKEY = value;
                    DeletePhoneRowIfEmpty();
                    OnContactPhoneTypeKEYChanged();
                }
            }
        }
        public string PhoneNumber {
            get { return InteractionPhoneNumber.PhoneNumber; }
            set {
                if (DataSourceRow != null && PhoneNumber != value) {
                    CreatePhoneRowIfNeeded();
                    InteractionPhoneNumber.PhoneNumber = value;
                    DeletePhoneRowIfEmpty();
                    OnPhoneNumberChanged();
                }
            }
        }
        public string Extension {
            get { return InteractionPhoneNumber.Extension; }
            set {
                if (DataSourceRow != null && Extension != value) {
                    CreatePhoneRowIfNeeded();
                    InteractionPhoneNumber.Extension = value;
                    DeletePhoneRowIfEmpty();
                    OnExtensionChanged();
                }
            }
        }
        /// <summary>
        /// Passes the IntegrationApplication sub-model's Description through
        /// IntegrationApplicationEntity.TranslateKeyToBrandName with the current UI culture.
        /// </summary>
        public string IntegrationApplicationDescription {
            get {
                return IntegrationApplicationEntity.TranslateKeyToBrandName(this.IntegrationApplication.Description, Formatter.CurrentUICulture);
            }
        }
        #endregion

        #region Load/Set Contact KEY methods
        /// <summary>
        /// Both arrays start empty rather than null and are held only in this model, not in any
        /// row.
        /// </summary>
        private int[] _contactContactKEYArray = new int[0];
        private int[] _ofContactKEYArray = new int[0];
        public int[] ContactContactKEYArray {
            get { return _contactContactKEYArray; }
            set {
                // Compares references, so assigning a new array with the same contents still
                // raises ContactContactKEYArrayChanged, while reassigning the same instance does
                // not.
                if (_contactContactKEYArray != value) {
                    _contactContactKEYArray = value;
                    OnContactContactKEYArrayChanged();
                }
            }
        }
        public int[] OfContactKEYArray {
            get { return _ofContactKEYArray; }
            set {
                if (_ofContactKEYArray != value) {
                    _ofContactKEYArray = value;
                    OnOfContactKEYArrayChanged();
                }
            }
        }
        public event EventHandler ContactContactKEYArrayChanged;
        public event EventHandler OfContactKEYArrayChanged;
        /// <summary>
        /// Replaces rather than edits the child row: any existing row is deleted and the sub-model
        /// detached, then, when value is non-null and the table belongs to an InteractionDataSet, a
        /// new row carrying this InteractionKEY, the association and the contact key is added and
        /// bound. With a null value the sub-model is left with no row. DataSourceRow must not be
        /// null here.
        /// </summary>
        private void SetInteractionContactKey(InteractionContactModel interactionContactModel, InteractionAssociation interactionAssociation, int? value) {
            if (interactionContactModel.DataSourceRow != null) {
                interactionContactModel.DeleteRecord();
                interactionContactModel.DataSourceRow = null;
            }
            InteractionDataSet dataSet = DataSourceRow.Table.DataSet as InteractionDataSet;
            if (dataSet != null  && value != null) {
                DataRow dataRow = dataSet.Interaction_Contact.NewRow();
                dataRow[dataSet.Interaction_Contact.interaction_KEYColumn.ColumnName] = this.InteractionKEY;
                dataRow[dataSet.Interaction_Contact.interaction_association_KEYColumn.ColumnName] = interactionAssociation;
                dataRow[dataSet.Interaction_Contact.contact_KEYColumn.ColumnName] = value;
                dataRow.EndEdit();
                dataSet.Interaction_Contact.Rows.Add(dataRow);
                interactionContactModel.DataSourceRow = dataRow;
            }
        }
        /// <summary>
        /// Looks up an existing row for one association. The filter tests only the association
        /// column, so the first matching row in the table is used whatever its interaction_KEY.
        /// Nothing is assigned when DataSourceRow is null or the dataset is not an
        /// InteractionDataSet.
        /// </summary>
        private void InitializeContactDataSourceRow(InteractionContactModel interactionContactModel, InteractionAssociation interactionAssociation) {
            if (DataSourceRow != null) {
                InteractionDataSet dataSet = DataSourceRow.Table.DataSet as InteractionDataSet;
                if (dataSet != null) {
                    // The association is cast to Int32 so its numeric value, not its enum name,
                    // goes into the filter text.
                    String filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                                                  dataSet.Interaction_Contact.interaction_association_KEYColumn,
                                                  (Int32)interactionAssociation);
                    DataRow[] rows = dataSet.Interaction_Contact.Select(filter);
                    // With no match the sub-model gets no row, and the matching key property then
                    // reads null.
                    if (rows.Length == 0) {
                        interactionContactModel.DataSourceRow = null;
                    } else {
                        interactionContactModel.DataSourceRow = rows[0];
                    }
                }
            }
        }
        #endregion

        #region Load/Set Phone methods
        /// <summary>
        /// Seeds a new phone row with type Other and an empty number and extension, the same values
        /// DeletePhoneRowIfEmpty treats as empty, so a row whose field is set back to its default
        /// is removed again by the setter. It dereferences DataSourceRow, so it relies on the
        /// setters' null check.
        /// </summary>
        private void CreatePhoneRowIfNeeded() {
            if (InteractionPhoneNumber.DataSourceRow == null) {
                InteractionDataSet dataSet = DataSourceRow.Table.DataSet as InteractionDataSet;
                if (dataSet != null) {
                    DataRow dataRow = dataSet.Interaction_Phone_Number.NewRow();
                    dataRow[dataSet.Interaction_Phone_Number.interaction_KEYColumn.ColumnName] = this.InteractionKEY;
                    dataRow[dataSet.Interaction_Phone_Number.contact_phone_type_KEYColumn.ColumnName] = (int) ContactPhoneType.Other;
                    dataRow[dataSet.Interaction_Phone_Number.phone_numberColumn.ColumnName] = String.Empty;
                    dataRow[dataSet.Interaction_Phone_Number.extensionColumn.ColumnName] = String.Empty;
                    dataRow.EndEdit();
                    dataSet.Interaction_Phone_Number.Rows.Add(dataRow);
                    InteractionPhoneNumber.DataSourceRow = dataRow;
                }
            }
        }
        /// <summary>
        /// All three fields must be at their defaults; a non-empty number or extension, or any type
        /// other than Other, keeps the row.
        /// </summary>
        private void DeletePhoneRowIfEmpty() {
            if (InteractionPhoneNumber.DataSourceRow != null &&
                InteractionPhoneNumber.ContactPhoneTypeKEY == ContactPhoneType.Other &&
                InteractionPhoneNumber.PhoneNumber.Length <= 0 &&
                InteractionPhoneNumber.Extension.Length <= 0) {
                InteractionPhoneNumber.DeleteRecord();
                InteractionPhoneNumber.DataSourceRow = null;
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Each main-column handler clears that column's error on the row, raises its own event,
        /// then calls OnModelChanged.
        /// </summary>
        private void OnInteractionKEYChanged() {
            DataSourceRow.SetColumnError("interaction_KEY", String.Empty);
            if (InteractionKEYChanged != null) { InteractionKEYChanged(this, EventArgs.Empty); }
            OnModelChanged(EventArgs.Empty);
        }
        private void OnInteractionSubtypeKEYChanged() {
            DataSourceRow.SetColumnError("interaction_subtype_KEY", String.Empty);
            if (InteractionSubtypeKEYChanged != null) { InteractionSubtypeKEYChanged(this, EventArgs.Empty); }
            OnModelChanged(EventArgs.Empty);
        }
        /// <summary>
        /// Raises only the event; OnEntryDateUtcChanged runs right after it and both clears the
        /// shared column's error and calls OnModelChanged.
        /// </summary>
        private void OnEntryDateChanged() {
            if (EntryDateChanged != null) { EntryDateChanged(this, EventArgs.Empty); }
        }
        private void OnEntryDateUtcChanged() {
            DataSourceRow.SetColumnError("entry_date_utc", String.Empty);
            if (EntryDateUtcChanged != null) { EntryDateUtcChanged(this, EventArgs.Empty); }
            OnModelChanged(EventArgs.Empty);
        }
        private void OnPriorityChanged() {
            DataSourceRow.SetColumnError("priority_KEY", String.Empty);
            if (PriorityChanged != null) { PriorityChanged(this, EventArgs.Empty); }
            OnModelChanged(EventArgs.Empty);
        }
        private void OnSubjectChanged() {
            DataSourceRow.SetColumnError("subject", String.Empty);
            if (SubjectChanged != null) { SubjectChanged(this, EventArgs.Empty); }
            OnModelChanged(EventArgs.Empty);
        }
        private void OnBodyChanged() {
            DataSourceRow.SetColumnError("body", String.Empty);
            if (BodyChanged != null) { BodyChanged(this, EventArgs.Empty); }
            OnModelChanged(EventArgs.Empty);
        }
        /// <summary>
        /// Clears the errors of both ContactContactKEY and OfContactKEY through the indexer. If the
        /// Contact row is absent, the indexer stores the blank in _modelErrors and raises
        /// ContactContactKEYChanged itself, so subscribers can receive that event twice, and
        /// OfContactKEYChanged too when the Of row is absent.
        /// </summary>
        private void OnContactContactKEYChanged() {
            this["ContactContactKEY"] = String.Empty;
            this["OfContactKEY"] = String.Empty;
            if (ContactContactKEYChanged != null) { ContactContactKEYChanged(this, EventArgs.Empty); }
            OnModelChanged(EventArgs.Empty);
        }
        private void OnStaffContactKEYChanged() {
            this["StaffContactKEY"] = String.Empty;
            if (StaffContactKEYChanged != null) { StaffContactKEYChanged(this, EventArgs.Empty); }
            OnModelChanged(EventArgs.Empty);
        }
        private void OnOriginatorContactKEYChanged() {
            this["OriginatorContactKEY"] = String.Empty;
            if (OriginatorContactKEYChanged != null) { OriginatorContactKEYChanged(this, EventArgs.Empty); }
            OnModelChanged(EventArgs.Empty);
        }
        /// <summary>
        /// Clears the same two errors as OnContactContactKEYChanged; with absent rows the indexer
        /// also raises ContactContactKEYChanged and OfContactKEYChanged before this method raises
        /// OfContactKEYChanged.
        /// </summary>
        private void OnOfContactKEYChanged() {
            this["ContactContactKEY"] = String.Empty;
            this["OfContactKEY"] = String.Empty;
            if (OfContactKEYChanged != null) { OfContactKEYChanged(this, EventArgs.Empty); }
            OnModelChanged(EventArgs.Empty);
        }
        /// <summary>
        /// The phone handlers raise their event and OnModelChanged but clear no column errors.
        /// </summary>
        private void OnContactPhoneTypeKEYChanged() {
            if (ContactPhoneTypeKEYChanged != null) { ContactPhoneTypeKEYChanged(this, EventArgs.Empty); }
            OnModelChanged(EventArgs.Empty);
        }
        private void OnPhoneNumberChanged() {
            if (PhoneNumberChanged != null) { PhoneNumberChanged(this, EventArgs.Empty); }
            OnModelChanged(EventArgs.Empty);
        }
        private void OnExtensionChanged() {
            if (ExtensionChanged != null) { ExtensionChanged(this, EventArgs.Empty); }
            OnModelChanged(EventArgs.Empty);
        }
        /// <summary>
        /// The array change handlers do not call OnModelChanged.
        /// </summary>
        private void OnContactContactKEYArrayChanged() {
            if (ContactContactKEYArrayChanged != null) { ContactContactKEYArrayChanged(this, EventArgs.Empty); }
        }
        private void OnOfContactKEYArrayChanged() {
            if (OfContactKEYArrayChanged != null) { OfContactKEYArrayChanged(this, EventArgs.Empty); }
        }


        #region Helper functions
        /// <summary>
        /// Picks the row that holds a property's column: the main row, one of the four contact
        /// rows, or the phone row. Returns null when DataSourceRow is null, the property is
        /// unknown, or the chosen sub-model has no row; the indexer then falls back to
        /// _modelErrors.
        /// </summary>
        private DataRow PropertyToDataSourceRow(String property) {
            if (DataSourceRow != null) {
                switch (property) {
                    case "InteractionKEY":
                    case "EntryDate":
                    case "EntryDateUtc":
                    case "PriorityKEY":
                    case "InteractionSubtypeKEY":
                    case "Subject":
                    case "Body":
                    case "IntegrationApplicationKEY":
                        return DataSourceRow;

                    case "ContactContactKEY":
                        return InteractionContactContact.DataSourceRow;
                    case "StaffContactKEY":
                        return InteractionContactStaff.DataSourceRow;
                    case "OriginatorContactKEY":
                        return InteractionContactOriginator.DataSourceRow;
                    case "OfContactKEY":
                        return InteractionContactOf.DataSourceRow;

                    case "ContactPhoneTypeKEY":
                    case "PhoneNumber":
                    case "Extension":
                        return InteractionPhoneNumber.DataSourceRow;
                }
            }
            return null;
        }
        /// <summary>
        /// The four contact properties share contact_KEY because each is a separate
        /// Interaction_Contact row told apart by association. Unknown names give an empty string,
        /// which the indexer treats as having no error.
        /// </summary>
        private static String PropertyToColumn(String property) {
            switch (property) {
                case "InteractionKEY":
                    return "interaction_KEY";
                case "EntryDate":
                case "EntryDateUtc":
                    return "entry_date_utc";
                case "InteractionSubtypeKEY":
                    return "interaction_subtype_KEY";
                case "PriorityKEY":
                    return "priority_KEY";
                case "Subject":
                    return "subject";
                case "Body":
                    return "body";
                case "IntegrationApplicationKEY":
                    return "integration_application_KEY";

                case "ContactContactKEY":
                case "StaffContactKEY":
                case "OriginatorContactKEY":
                case "OfContactKEY":
                    return "contact_KEY";

                case "ContactPhoneTypeKEY":
                    return "contact_phone_type_KEY";
                case "PhoneNumber":
                    return "phone_number";
                case "Extension":
                    return "extension";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Deletes the four contact rows and the phone row before the interaction row itself; the
        /// getters create any sub-model not yet built. Because the results are OR-ed, it returns
        /// true when at least one deletion reports success.
        /// </summary>
        [UsedImplicitly]
        public bool DeleteAllRecords() {
            Boolean success = InteractionContactContact.DeleteRecord();
            success |= InteractionContactStaff.DeleteRecord();
            success |= InteractionContactOriginator.DeleteRecord();
            success |= InteractionContactOf.DeleteRecord();
            success |= InteractionPhoneNumber.DeleteRecord();
            success |= base.DeleteRecord();
            return success;
        }
        #endregion

        #region IDataErrorInfo Members
        /// <summary>
        /// Taken from DataSetTools.GetFirstRowError over the whole DataSet, not just this row, and
        /// empty when no row is loaded.
        /// </summary>
        public String Error {
            get {
                return DataSourceRow == null ? String.Empty : DataSetTools.GetFirstRowError(DataSourceRow.Table.DataSet);
            }
        }
        /// <summary>
        /// Holds errors for properties whose row is absent, for example a contact key before its
        /// Interaction_Contact row exists. Once that row exists, the indexer reads and writes the
        /// row's column error instead, and any entry left here is no longer consulted.
        /// </summary>
        Dictionary<string, string> _modelErrors = new Dictionary<string, string>();

        public String this[String propertyName] {
            get {
                var row = PropertyToDataSourceRow(propertyName);
                if (row != null) {
                    String property = PropertyToColumn(propertyName);
                    // An empty mapping or a column missing from the row's table yields no error
                    // without calling GetColumnError.
                    return property.Length <= 0 || row.Table.Columns.Contains(property) == false ? String.Empty : row.GetColumnError(property);
                }
                else {
                    string error;
                    if (_modelErrors.TryGetValue(propertyName, out error)) {
                        return error;
                    }
                }
                return String.Empty;
            }
            set {
                var row = PropertyToDataSourceRow(propertyName);
                if (row != null) {
                    String property = PropertyToColumn(propertyName);
                    if (property.Length > 0 && row.Table.Columns.Contains(property)) {
                        row.SetColumnError(property, value);
                    }
                }
                else {
                    // Without a row the text is kept in the dictionary and, for the Staff, Of and
                    // Contact keys only, the matching changed event is raised; Originator and the
                    // other properties raise nothing here.
                    _modelErrors[propertyName] = value;
                    switch (propertyName) {
                        case "StaffContactKEY":
                            if (StaffContactKEYChanged != null) { StaffContactKEYChanged(this, EventArgs.Empty); }
                            break;
                        case "OfContactKEY":
                            if (OfContactKEYChanged != null) { OfContactKEYChanged(this, EventArgs.Empty); }
                            break;
                        case "ContactContactKEY":
                            if (ContactContactKEYChanged != null) { ContactContactKEYChanged(this, EventArgs.Empty); }
                            break;
                    }
                }
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Binds to the given row at once, which also resets all cached sub-models.
        /// </summary>
        public InteractionModel(DataRow dr) {
            if (dr == null) {
                throw new ArgumentException("Parameter: drv cannot be null!");
            }
            DataSourceRow = dr;
        }
        /// <summary>
        /// Uses the first row of the Interaction table; if that table is missing or empty, the
        /// model is left without a DataSourceRow instead of throwing.
        /// </summary>
        public InteractionModel(DataSet ds) {
            if (ds == null) {
                throw new ArgumentException("Parameter: ds cannot be null!");
            }
            if (ds.Tables.Contains("Interaction") && ds.Tables["Interaction"].Rows.Count > 0) {
                DataSourceRow = ds.Tables["Interaction"].Rows[0];
            }
        }
        /// <summary>
        /// Leaves DataSourceRow unset, so the key and phone setters do nothing until a row is
        /// assigned.
        /// </summary>
        public InteractionModel() {
        }
        #endregion
        #endregion


        #region Properties
        /// <summary>
        /// Built lazily over the Interaction-to-Integration_Application relation and cached until
        /// DataSourceRow changes.
        /// </summary>
        public IntegrationApplicationModel IntegrationApplication {
            get {
                if (_integrationApplicationModel == null) {
                    _integrationApplicationModel = CreateNewModel<IntegrationApplicationModel>("FK_Interaction__Integration_Application__integration_application_KEY", false, true);
                }
                return _integrationApplicationModel;
            }
        }
        /// <summary>
        /// Bound to the whole Interaction_Contact table with an empty filter, so it lists every row
        /// there, of all associations. When DataSourceRow is null it is built with no data source
        /// and stays that way until DataSourceRow is assigned again, which clears the cache.
        /// </summary>
        public ModelCollection<InteractionContactModel> InteractionContact {
            get {
                if (_interactionContactModels == null) {
                    _interactionContactModels = new ModelCollection<InteractionContactModel>();
                    if(DataSourceRow != null) {
                        _interactionContactModels.SetDataSource(DataSourceRow.Table.DataSet.Tables["Interaction_Contact"], String.Empty);
                    }
                }
                return _interactionContactModels;
            }
        }
        /// <summary>
        /// Built lazily over the phone-number relation; the phone property getters read through it
        /// even when it has no row.
        /// </summary>
        public InteractionPhoneNumberModel InteractionPhoneNumber {
            get {
                if (_interactionPhoneNumberModel == null) {
                    _interactionPhoneNumberModel = CreateNewModel<InteractionPhoneNumberModel>("FK_Interaction_Phone_Number__Interaction__interaction_KEY", false, true);
                }
                return _interactionPhoneNumberModel;
            }
        }
        #endregion


        #region Data Fields
        public int InteractionKEY {
            get { return GetValue_Int("interaction_KEY"); }
            set { SetValue_Int("interaction_KEY", value); }
        }
        /// <summary>
        /// The stored value is returned with its kind forced to Utc, so ToLocalTime in EntryDate
        /// converts it instead of treating it as already local.
        /// </summary>
        public DateTime? EntryDateUtc {
            get { return DateTimeTools.ChangeKind(GetValue_NullableDateTime("entry_date_utc"), DateTimeKind.Utc); }
            set { SetValue_NullableDateTime("entry_date_utc", value); }
        }
        /// <summary>
        /// Local view of entry_date_utc. For example, in a UTC+2 zone a stored 10:00 reads as
        /// 12:00, and setting a local 12:00 stores 10:00; null passes through both ways.
        /// </summary>
        public DateTime? EntryDate {
            get { return EntryDateUtc == null ? (DateTime?) null : EntryDateUtc.Value.ToLocalTime(); }
            set { DateTimeTools.ChangeKind(value, DateTimeKind.Local);
                EntryDateUtc = value == null ? (DateTime?) null : value.Value.ToUniversalTime(); }
        }
        public string Subject {
            get { return GetValue_String("subject"); }
            set { SetValue_String("subject", value); }
        }
        public string Body {
            get { return GetValue_String("body"); }
            set { SetValue_String("body", value); }
        }
        public int? PriorityKEY {
            get { return GetValue_NullableInt("priority_KEY"); }
            set { SetValue_NullableInt("priority_KEY", value); }
        }
        public int IntegrationApplicationKEY {
            get { return GetValue_Int("integration_application_KEY"); }
            set { SetValue_Int("integration_application_KEY", value); }
        }
        #endregion
    }

}
