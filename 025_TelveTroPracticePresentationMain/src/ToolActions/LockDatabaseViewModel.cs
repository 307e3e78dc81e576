/*
 * Holds the editable restricted-access settings in one DataSet: two database property rows (the
 * access level and the message) and the table of staff with restricted clearance. The constructor
 * builds only the empty schema. RefreshData must run before any property is read, because it loads
 * the rows and picks out the two property rows. Edits through the properties, or to the clearance
 * table (watched through its row and column events), set IsDirty and raise AuthorizedStaffChanged.
 * Save sends the data set to the data service, and RetrieveAuthorizedStaffTable turns the current
 * level and clearance list into a staff query.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Common.DataService;
using TelveTro.Common;

namespace TelveTro.Practice.Presentation.Main.ToolActions
{
    public class LockDatabaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// This is the "Restricted Access" property row; its value is "UNRESTRICTED",
        /// "ADMINISTRATORS" or "RESTRICTED".
        /// </summary>
        private DataRow _lockedDataRow;
        private DataRow _lockMessageDataRow;
        /// <summary>
        /// The data set is readonly and filled by merging, so the tables handed out through
        /// RestrictedClearanceStaffTable and DataSet stay the same objects across refreshes.
        /// </summary>
        private readonly DataSet _dataSet;
        private bool _isDirty;
        private string _error;

        public event EventHandler AuthorizedStaffChanged;

        /// <summary>
        /// These names are matched against the property name column, both in the RefreshData query
        /// and in its row lookups.
        /// </summary>
        private const string restrictedAccessPropertyName = "Restricted Access";
        private const string restrictedAccessMessagePropertyName = "Restricted Access Message";

        /// <summary>
        /// GetEmpty supplies the clearance staff table. FillSchema adds the database property
        /// table, so Merge and the Tables lookups can find it before any data arrives.
        /// </summary>
        public LockDatabaseViewModel()
        {
            _dataSet = RestrictedClearanceStaffEntity.Instance.GetEmpty();
            DatabasePropertyEntity.Instance.FillSchema(_dataSet, false);
        }

        /// <summary>
        /// The handlers are unhooked around Update and Merge, so bulk changes from the service do
        /// not set IsDirty or raise AuthorizedStaffChanged.
        /// </summary>
        private void UnregisterForRestrictedTableChangedEvents()
        {
            this._dataSet.Tables[RestrictedClearanceStaffEntity._TableName].RowChanged -= LockDatabaseViewModel_RowChanged;
            this._dataSet.Tables[RestrictedClearanceStaffEntity._TableName].RowDeleted -= LockDatabaseViewModel_RowDeleted;
            this._dataSet.Tables[RestrictedClearanceStaffEntity._TableName].ColumnChanged -= LockDatabaseViewModel_ColumnChanged;
        }

        private void RegisterForRestrictedTableChangedEvents()
        {
            this._dataSet.Tables[RestrictedClearanceStaffEntity._TableName].RowChanged += LockDatabaseViewModel_RowChanged;
            this._dataSet.Tables[RestrictedClearanceStaffEntity._TableName].RowDeleted += LockDatabaseViewModel_RowDeleted;
            this._dataSet.Tables[RestrictedClearanceStaffEntity._TableName].ColumnChanged += LockDatabaseViewModel_ColumnChanged;
        }


        /// <summary>
        /// Reads true only for "RESTRICTED". Setting it to false writes "ADMINISTRATORS", so access
        /// stays limited to administrators.
        /// </summary>
        public bool PermitAdditionalStaff
        {
            get
            {
                return (_lockedDataRow[DatabasePropertyEntity.PropertyValue].Equals(
                    "RESTRICTED"));
            }
            set
            {
                // Comparing first means assigning the current value sets no dirty flag and raises
                // no events.
                if (this.PermitAdditionalStaff != value)
                {
                    _lockedDataRow[DatabasePropertyEntity.PropertyValue] = value ? "RESTRICTED" : "ADMINISTRATORS";
                    NotifyPropertyChanged("PermitAdditionalStaff");
                    IsDirty = true;
                    OnAuthorizedStaffChanged();
                }
            }
        }

        /// <summary>
        /// Reads true for both "ADMINISTRATORS" and "RESTRICTED", so it is true whenever
        /// PermitAdditionalStaff is true; any other stored value reads false.
        /// </summary>
        public bool RestrictToAdministrators
        {
            get
            {
                return (_lockedDataRow[DatabasePropertyEntity.PropertyValue].Equals(
                    "ADMINISTRATORS") || _lockedDataRow[DatabasePropertyEntity.PropertyValue].Equals("RESTRICTED"));
            }
            set
            {
                if (this.RestrictToAdministrators != value)
                {
                    _lockedDataRow[DatabasePropertyEntity.PropertyValue] = value ? "ADMINISTRATORS" : "UNRESTRICTED";
                    NotifyPropertyChanged("RestrictToAdministrators");
                    // PermitAdditionalStaff is also notified because this write changes what it
                    // reads; for example, setting false on a "RESTRICTED" row turns both
                    // properties false.
                    NotifyPropertyChanged("PermitAdditionalStaff");
                    IsDirty = true;
                    OnAuthorizedStaffChanged();
                }
            }
        }

        public string Message
        {
            get { return (string)_lockMessageDataRow[DatabasePropertyEntity.PropertyValue]; }
            set
            {
                // Unlike the level properties, there is no equality check here, so every
                // assignment sets the model dirty.
                _lockMessageDataRow[DatabasePropertyEntity.PropertyValue] = value;
                NotifyPropertyChanged("Message");
                IsDirty = true;
            }
        }

        public bool IsDirty
        {
            get { return _isDirty; }
            private set
            {
                _isDirty = value;
                NotifyPropertyChanged("IsDirty");
            }
        }

        public DataTable RestrictedClearanceStaffTable
        {
            get { return _dataSet.Tables[RestrictedClearanceStaffEntity._TableName]; }
        }

        /// <summary>
        /// Holds the first error text from the last failed Save; it is cleared each time Save sends
        /// data.
        /// </summary>
        public string Error
        {
            get { return _error; }
        }

        public DataSet DataSet
        {
            get { return _dataSet; }
        }

        /// <summary>
        /// When nothing is dirty, this returns true without calling the service. Otherwise it sends
        /// the whole data set. On a result with errors, it stores the first error, returns false
        /// and leaves IsDirty set.
        /// </summary>
        public bool Save()
        {
            if (IsDirty)
            {
                _error = null;
                UnregisterForRestrictedTableChangedEvents();
                DataSet results = ServiceManager.CurrentDataService.Update(_dataSet);
                if (results.HasErrors)
                {
                    _error = DataSetTools.GetFirstError(results);
                    return false;
                }
                // AcceptChanges marks every row as unchanged, so these edits no longer count as
                // pending modifications.
                _dataSet.AcceptChanges();
                RegisterForRestrictedTableChangedEvents();
            }
            IsDirty = false;
            return true;
        }

        /// <summary>
        /// Clears the dirty flag and queries both the clearance staff table and the two named
        /// property rows. It merges them into the existing data set with the change handlers
        /// unhooked, then caches the two property rows.
        /// </summary>
        public void RefreshData()
        {
            IsDirty = false;
            Expression restriction = Entities.DatabaseProperty.Restrict(
                (Fields.PropertyName == restrictedAccessPropertyName)
                | (Fields.PropertyName == restrictedAccessMessagePropertyName));

            DataSet dataSet = ServiceManager.CurrentDataService.QueryTables(
            new TableQuery(RestrictedClearanceStaffEntity._TableName,
            Entities.RestrictedClearanceStaff.Extend(new FieldReference("firm__authorized_staff_KEY"), 1)),
            new TableQuery(DatabasePropertyEntity._TableName, restriction));
            UnregisterForRestrictedTableChangedEvents();
            _dataSet.Merge(dataSet);
            RegisterForRestrictedTableChangedEvents();
            // Index 0 requires that the database holds a row with this property name; with no
            // match, the indexing throws.
            _lockedDataRow = _dataSet.Tables[DatabasePropertyEntity._TableName].Select(
                    string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                                   DatabasePropertyEntity.PropertyName, restrictedAccessPropertyName))[0];
            _lockMessageDataRow = _dataSet.Tables[DatabasePropertyEntity._TableName].Select(
                    string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}",
                                   DatabasePropertyEntity.PropertyName, restrictedAccessMessagePropertyName))[0];

        }

        /// <summary>
        /// Builds the authorized staff query. A staff member must have no DateLeft and belong to
        /// some security group. On top of that, they must either be in the Administrator group
        /// (when RestrictToAdministrators is true) or be in the clearance list (when
        /// PermitAdditionalStaff is true). For "RESTRICTED", both alternatives apply, giving
        /// administrators plus listed staff; for "ADMINISTRATORS", only administrators qualify.
        /// </summary>
        public DataTable RetrieveAuthorizedStaffTable()
        {
            var restrictedStaffExpressions = GetRestrictedStaff();
            // The staff key of the security group subqueries is renamed to this field, so the
            // Restrict inside each Exists compares the outer staff key with the group row's key.
            var restrictedStaffKeyColumn = new FieldReference("sgStaffKey");

            Expression permitAdditionalStaffExpression = this.PermitAdditionalStaff ? Fields.StaffKey.In(restrictedStaffExpressions) : null;

            Expression restrictToAdministratorsExpression = this.RestrictToAdministrators
                ? Expression.Exists(Entities.StaffSecurityGroup.Restrict(Fields.SecurityGroupKey == SecurityGroup.Administrator)
                                                        .DropAllBut(Fields.StaffKey).Rename(Fields.StaffKey, restrictedStaffKeyColumn).Restrict(Fields.StaffKey == restrictedStaffKeyColumn)) : null;

            Expression staffClauseExpression = Fields.DateLeft.IsNull() & Expression.Exists(Entities.StaffSecurityGroup
                                                       .DropAllBut(Fields.StaffKey).Rename(Fields.StaffKey, restrictedStaffKeyColumn).Restrict(Fields.StaffKey == restrictedStaffKeyColumn));

            var restriction = StaffExpressions.StaffBaseViewExpression.Restrict(staffClauseExpression & (restrictToAdministratorsExpression | permitAdditionalStaffExpression));

            return ServiceManager.CurrentDataService.QueryTable("Authorized_Staff_View",restriction);
        }

        /// <summary>
        /// Deleted rows are skipped because reading a field of a deleted DataRow throws.
        /// </summary>
        private IEnumerable<Expression> GetRestrictedStaff()
        {
            return from DataRow x in _dataSet.Tables[RestrictedClearanceStaffEntity._TableName].Rows.Cast<DataRow>()
                   where x.RowState != DataRowState.Deleted
                   select (Expression)(int)x[RestrictedClearanceStaffEntity.StaffKey];
        }

        private void OnAuthorizedStaffChanged()
        {
            if (AuthorizedStaffChanged != null)
            {
                AuthorizedStaffChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// RowChanged also fires when a row is added, so new clearance entries set the model dirty
        /// as well.
        /// </summary>
        private void LockDatabaseViewModel_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            IsDirty = true;
            OnAuthorizedStaffChanged();
        }

        private void LockDatabaseViewModel_RowDeleted(object sender, DataRowChangeEventArgs e)
        {
            IsDirty = true;
            OnAuthorizedStaffChanged();
        }

        private void LockDatabaseViewModel_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            IsDirty = true;
            OnAuthorizedStaffChanged();
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
