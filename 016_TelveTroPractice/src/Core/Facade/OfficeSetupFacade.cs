/*
 * Edits one office together with the firm row, the office's contact, its custom fields and link
 * tables, all held in this DataSet. Load fetches the office and its contact, makes sure the firm's
 * home office row is present, then loads custom fields, with dirty tracking suspended throughout.
 * OnInitialize assigns DataService, adds relations, initializes the sub facades and hooks the
 * dirty handlers. It also subscribes to FirmSetupFacade.FacadeUpdated, so a firm save reloads the
 * last loaded office. A successful Update raises the static FacadeUpdated event. Validate combines
 * the office, contact and custom field checks.
 */
using System;
using System.ComponentModel;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;

namespace TelveTro.Practice.Core.Facade
{
    public class OfficeSetupFacade : SetupFacade
    {
        public delegate void FacadeUpdatedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// Static, so handlers are notified of successful saves from every OfficeSetupFacade
        /// instance.
        /// </summary>
        public static event FacadeUpdatedEventHandler FacadeUpdated;

        private readonly DataTable _officeListTable;
        private readonly DataTable _officeTable;
        private readonly DataTable _firmTable;
        private readonly ContactSetupFacade _contactSetupFacade;
        private readonly CustomFieldSetupFacade _customFieldSetupFacade;
        private readonly OfficeEntity _officeEntity = OfficeEntity.Instance;
        private readonly FirmEntity _firmEntity = FirmEntity.Instance;
        /// <summary>
        /// Zero means no office has been loaded, and the firm update handler then skips reloading.
        /// </summary>
        private int _lastLoadedPrimaryKey;
        private bool _isDisposed;

        public OfficeSetupFacade()
        {
            // The list table comes from this separate template, not from the facade's own tables,
            // so LoadList never touches the rows being edited.
            var dataTemplate = InvariantCulture.NewDataSet();
            _officeEntity.FillSchema(dataTemplate, false);

            _officeEntity.FillSchema(this, false);
            _firmEntity.FillSchema(this, false);
            EntityBase.BuildSchema(this, LinksControlData.RequiredEntities);

            _officeListTable = dataTemplate.Tables["Office"];
            _officeTable = Tables[_officeEntity.TableName];
            _firmTable = Tables[_firmEntity.TableName];

            // Both sub facades work on this same DataSet and report changes through this facade's
            // dirty handlers.
            _contactSetupFacade = new ContactSetupFacade(this, ColumnChangedDirty, RowChangedDirty);
            _customFieldSetupFacade = new CustomFieldSetupFacade(this, "Office", ColumnChangedDirty, RowChangedDirty);
        }

        public DataTable FirmTable =>
            _firmTable;

        [Bindable(false)]
        [DefaultValue(0)]
        public int HomeOffice
        {
            get
            {
                // The home office is the office_KEY of the first firm row, or 0 before any firm is
                // loaded.
                if (FirmTable.Rows.Count > 0)
                    return (int) FirmTable.Rows[0]["office_KEY"];
                return 0;
            }
            set
            {
                // This assumes LoadFirm has filled the firm table; on an empty table, Rows[0]
                // throws.
                FirmTable.Rows[0]["office_KEY"] = value;
            }
        }

        public DataTable OfficeListTable =>
            _officeListTable;

        public DataTable OfficeTable =>
            _officeTable;

        public bool Delete(int primaryKey)
        {
            // CurrentRows leaves out rows already deleted, so deleting the same key twice returns
            // false the second time.
            var dataView = new DataView(Tables["Office"],
                string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", OfficeEntity.OfficeKey, primaryKey), string.Empty, DataViewRowState.CurrentRows);

            if (dataView.Count == 0)
                return false;

            // The contact is deleted first, so both deletions go out in the same Update.
            var contactKey = dataView[0][OfficeEntity.ContactKey];
            if (contactKey != DBNull.Value)
                _contactSetupFacade.Delete((int) contactKey);

            if (dataView.Count > 0)
                dataView[0].Delete();

            // On failure, RejectChanges restores the deleted office and contact rows. Dirty is
            // cleared in both cases.
            if (Update())
            {
                AcceptChanges();
                SetDirty(false);
                return true;
            }
            RejectChanges();
            SetDirty(false);
            return false;
        }

        public void LoadList(bool preserveChanges)
        {
            var dataSet = DataService.Get("Office");
            var tableFrom = dataSet.Tables["Office"];

            // Merge never drops rows that are missing from tableFrom, so that call runs first,
            // matching rows on the office key.
            RemoveDeletedRows(_officeListTable, tableFrom, OfficeEntity.OfficeKey, string.Empty);
            _officeListTable.Merge(tableFrom, preserveChanges);
        }

        public void Load(int primaryKey, bool preserveChanges)
        {
            // Suspension keeps the merges below from marking the facade dirty. The key is stored
            // so that a firm update can reload the same office.
            IsDirtySuspended = true;
            _lastLoadedPrimaryKey = primaryKey;
            
            // The firm is loaded only when the office exists.
            if (LoadOffice(primaryKey, preserveChanges))
                LoadFirm(primaryKey, preserveChanges);
            
            _customFieldSetupFacade.Load(primaryKey, preserveChanges);

            IsDirtySuspended = false;
        }

        public void LoadFirm(int loadedOfficePrimaryKey, bool preserveChanges)
        {
            var dataSet = DataService.Get("Firm");
            // This assumes the service returns one firm row, whose office_KEY is the home office.
            var currentHomeOffice = (int) dataSet.Tables["Firm"].Rows[0]["office_KEY"];

            // For example, if office 5 is loaded while the home office is 2, office 2 is also
            // fetched, unless OfficeTable already holds it. That way the firm row always has a
            // matching office row.
            if (currentHomeOffice != loadedOfficePrimaryKey)
            {
                var filteredRows = OfficeTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                    OfficeEntity.OfficeKey, currentHomeOffice));

                if (filteredRows.Length == 0)
                    LoadOffice(currentHomeOffice, preserveChanges);
            }

            ClientSetupFacade.Merge(dataSet, this, preserveChanges);
        }

        /// <summary>
        /// Changing ContactKey on a detached or newly added Office row never marks the facade
        /// dirty. Every other change goes to the base handler.
        /// </summary>
        protected override void ColumnChangedDirty(object sender, DataColumnChangeEventArgs e)
        {
            if (IsDirtySuspended)
                return;

            // never set dirty when these conditions are true
            // 1) we are creating a new office (the dataRow is detached and we are changing the contact key)
            // 2) the office was recently saved (the datarow state is added and we are changing the table named "office" the column is the contact key)
            if (e.Row.RowState == DataRowState.Detached)
            {
                if (e.Row.Table.TableName == "Office" && e.Column.ColumnName == OfficeEntity.ContactKey)
                    return;
            }
            else if (e.Row.RowState == DataRowState.Added)
            {
                if (e.Row.Table.TableName == "Office" && e.Column.ColumnName == OfficeEntity.ContactKey)
                    return;
            }

            base.ColumnChangedDirty(sender, e);
        }

        protected override void OnInitialize()
        {
            // Load, LoadList and Delete all depend on this assignment.
            DataService = ServiceManager.CurrentDataService;

            // setup relations
            EntityTools.AddRelations(DataService, this);

            // Setup sub facades
            _contactSetupFacade.Initialize();
            _customFieldSetupFacade.Initialize();

            // Setup dirty handlers
            _officeTable.ColumnChanged += ColumnChangedDirty;

            _firmTable.ColumnChanged += ColumnChangedDirty;
            
            RegisterChangedDirty(Tables["Link_Group"], ColumnChangedDirty, RowChangedDirty);
            RegisterChangedDirty(Tables["Link"], ColumnChangedDirty, RowChangedDirty);
            RegisterChangedDirty(Tables["Interaction_Link"], ColumnChangedDirty, RowChangedDirty);

            // This subscription is removed in Dispose.
            FirmSetupFacade.FacadeUpdated += FirmSetupFacade_FacadeUpdated;

            base.OnInitialize();
        }

        public override bool Update()
        {
            var saved = base.Update();

            if (saved && FacadeUpdated != null)
                FacadeUpdated(this, EventArgs.Empty);

            return saved;
        }

        public override bool Save()
        {
            if (base.Save()) 
                return true;
            return false;
        }

        public override bool Validate(DataSet dataSet)
        {
            // Each validator sits on the left of &&, so all three run and record their errors even
            // after an earlier one fails.
            var isValid = new global::TelveTro.PracticeSchema.TableModules.Office(dataSet, DataService).DataValidation();

            isValid = _contactSetupFacade.Validate(dataSet) && isValid;
            isValid = _customFieldSetupFacade.Validate(dataSet) && isValid;

            return isValid;
        }

        protected override void Dispose(bool disposing)
        {
            // The flag makes repeated Dispose calls return without unsubscribing twice.
            if (_isDisposed)
                return;

            if (disposing)
            {
                _customFieldSetupFacade.Dispose();

                FirmSetupFacade.FacadeUpdated -= FirmSetupFacade_FacadeUpdated;
            }

            base.Dispose(disposing);
            _isDisposed = true;
        }

        public void ClearData()
        {
            // Constraints are off so that related tables can be cleared in any order. Turning them
            // back on checks them again.
            EnforceConstraints = false;

            Tables["Office"].Clear();
            Tables["Firm"].Clear();
            _contactSetupFacade.ClearData();
            _customFieldSetupFacade.ClearData();
            LinksControlData.ClearData(this);

            EnforceConstraints = true;
        }

        private bool LoadOffice(int primaryKey, bool preserveChanges)
        {
            var dataSet = DataService.Get(_officeEntity.TableName, null,
                NameValuePair.Build(_officeEntity.PrimaryKeyName, primaryKey));

            if (dataSet.Tables["Office"].Rows.Count > 0)
            {
                // The contact is loaded before the office row is merged, using the contact key of
                // the first fetched row.
                var contactKey = dataSet.Tables["Office"].Rows[0][OfficeEntity.ContactKey];

                if (contactKey != DBNull.Value)
                    _contactSetupFacade.Load((int) contactKey, preserveChanges, true, false);

                ClientSetupFacade.Merge(dataSet, this, preserveChanges);

                return true;
            }

            return false;
        }

        private void FirmSetupFacade_FacadeUpdated(object sender, EventArgs args)
        {
            // IsDirty becomes preserveChanges, so unsaved edits survive the reload.
            if (_lastLoadedPrimaryKey != 0)
                Load(_lastLoadedPrimaryKey, IsDirty);
        }

        /// <summary>
        /// Gets an unique primary key for an office, usually used client side to create a new office record
        /// </summary>
        public int GetOfficeUniqueKey()
        {
            return DataService.AllocateUniqueIdentifier(OfficeEntity.Instance);
        }
    }
}
