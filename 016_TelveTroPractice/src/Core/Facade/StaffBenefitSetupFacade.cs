/*
 * Loads and holds one staff member's benefit rows and benefit entry rows in a DataSet supplied by
 * the caller, passing table change events on to the handlers given to the base class. The
 * constructor builds both table schemas plus extra display columns, then subscribes to both
 * tables; Dispose removes the same subscriptions. LoadByStaffKey queries both tables under
 * office-security restrictions, hands each local table and its fresh result to
 * SetupFacade.RemoveDeletedRows, and merges the results in. During the load the _loading flag
 * stops row-change forwarding, while column changes are still passed on.
 */
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Core.Facade
{
    public class StaffBenefitSetupFacade : FacadeBase
    {
        #region Private fields

        private readonly DataTable _staffBenefitTable;
        private readonly DataTable _staffBenefitEntryTable;
        /// <summary>
        /// True only during LoadByStaffKey and reset in a finally block, so a failed query does not
        /// leave row-change forwarding switched off.
        /// </summary>
        private bool _loading;

        private readonly StaffBenefitEntity _staffBenefitEntity = StaffBenefitEntity.Instance;
        private readonly StaffBenefitEntryEntity _staffBenefitEntryEntity = StaffBenefitEntryEntity.Instance;

        #endregion

        #region Init

        public StaffBenefitSetupFacade(DataSet dataSet, DataColumnChangeEventHandler columnChangedHandler, DataRowChangeEventHandler rowChangedHandler)
            : base(dataSet, columnChangedHandler, rowChangedHandler)
        {
            // Must run before the lookups below, which read these tables by name and then attach
            // handlers to them.
            FillSchema(dataSet);

            _staffBenefitTable = dataSet.Tables["Staff_Benefit"];
            _staffBenefitEntryTable = dataSet.Tables["Staff_Benefit_Entry"];

            _staffBenefitTable.ColumnChanged += StaffBenefitSetupFacade_ColumnChangedHandler;
            _staffBenefitTable.RowChanged += StaffBenefitSetupFacade_RowChanged;
            // RowDeleted shares the RowChanged handler, so deletions are forwarded too and are
            // also held back while loading.
            _staffBenefitTable.RowDeleted += StaffBenefitSetupFacade_RowChanged;

            _staffBenefitEntryTable.ColumnChanged += StaffBenefitSetupFacade_ColumnChangedHandler;
            _staffBenefitEntryTable.RowChanged += StaffBenefitSetupFacade_RowChanged;
            _staffBenefitEntryTable.RowDeleted += StaffBenefitSetupFacade_RowChanged;
        }

        #endregion init

        #region Properties

        public DataTable StaffBenefitTable
        {
            get { return _staffBenefitTable; }
        }

        public DataTable StaffBenefitEntryTable
        {
            get { return _staffBenefitEntryTable; }
        }

        #endregion Properties

        #region Public methods

        public void LoadByStaffKey(int staffKey)
        {
            _loading = true;
            try
            {
                // Builds the staff restriction from the view-self and view-others privileges over
                // the staff and office keys; the lambda limits staff keys to staff in offices that
                // pass the supplied office restriction.
                var staffRestriction = TableModules.Staff.OfficeSecurityForSelfAndOthersRestriction(
                    DataService, Privileges.CSP_Data_Staff_Benefits_View_Self, Fields.StaffKey,
                    Privileges.CSP_Data_Staff_Benefits_View_Others_MOSS, Privileges.CSP_Data_Staff_Benefits_View_Others_MOSO, Fields.OfficeKey,
                    officeRestriction =>
                    Fields.StaffKey.In(Entities.Staff.Restrict(officeRestriction).DropAllBut(Fields.StaffKey)));

                // Benefit's Active column is renamed to this name, keeping it apart from the staff
                // benefit's own Active field in the joined result; FillSchema adds the matching
                // benefit__active column.
                var activeProjection = new FieldReference("benefit__active");
                var staffBenefitFieldRefList = new[]{Fields.StaffBenefitKey, Fields.StaffKey, Fields.BenefitKey, Fields.Active, Fields.EffectiveDate, Fields.Description,
                    Fields.BenefitTypeKey, Fields.BeginningBalance, Fields.EarnedYtd, Fields.UsedYtd, Fields.BalanceYtd, activeProjection};

                // The left join keeps staff benefits that have no matching benefit row; for
                // comp-time benefits the description is replaced with a localized resource string
                // before the join.
                var staffBenefitExpression = Entities.StaffBenefit
                    .Restrict(Fields.StaffKey == staffKey & staffRestriction)
                    .LeftJoin(Entities.Benefit
                              .Redefine(Fields.Description, Expression.Constant(
                                  Expression.IfThenElse(
                                      Fields.BenefitTypeKey == BenefitType.CompTime,
                                      Strings.StaffBenefitSetupFacade_CompTime,
                                      Fields.Description)))
                              .DropAllBut(Fields.BenefitKey, Fields.Active, Fields.Description, Fields.BenefitTypeKey)
                              .Rename(Fields.Active, activeProjection), Fields.BenefitKey)
                    .DropAllBut(staffBenefitFieldRefList);

                var staffBenefitEntryFieldRefList = new[]{ Fields.StaffBenefitEntryKey, Fields.StaffBenefitKey, Fields.SheetDate,
                   Fields.EntryDate, Fields.BenefitEntryTypeKey, Fields.Description, Fields.HoursEntered, Fields.Hours, Fields.Comments };

                // The inner join with the same restricted staff-benefit keys limits entries to
                // benefits that the staff-benefit query can return.
                var staffBenefitEntryExpression = Entities.StaffBenefitEntry
                    .Join(Entities.StaffBenefit.Restrict(Fields.StaffKey == staffKey & staffRestriction).DropAllBut(Fields.StaffBenefitKey), Fields.StaffBenefitKey)
                    .LeftJoin(Entities.BenefitEntryType.DropAllBut(Fields.BenefitEntryTypeKey, Fields.Description), Fields.BenefitEntryTypeKey)
                    .DropAllBut(staffBenefitEntryFieldRefList);

                var dataSet = DataService.QueryTables(new TableQuery[]
                {
                    new TableQuery(_staffBenefitEntity.TableName, staffBenefitExpression),
                    new TableQuery(_staffBenefitEntryEntity.TableName, staffBenefitEntryExpression)
                });

                var staffBenefitDataTable = dataSet.Tables[_staffBenefitEntity.TableName];
                // DataSet.Merge adds and updates rows but does not drop local rows missing from
                // the source, so each local table is first reconciled with its fresh result by
                // key.
                SetupFacade.RemoveDeletedRows(_staffBenefitTable, staffBenefitDataTable, StaffBenefitEntity.StaffBenefitKey);

                var staffBenefitEntryDataTable = dataSet.Tables[_staffBenefitEntryEntity.TableName];
                SetupFacade.RemoveDeletedRows(_staffBenefitEntryTable, staffBenefitEntryDataTable, StaffBenefitEntryEntity.StaffBenefitEntryKey);

                // Any RowChanged or RowDeleted raised by the merge is not forwarded, because
                // _loading is still true here.
                this.DataSet.Merge(dataSet);
            }
            finally
            {
                _loading = false;
            }
        }

        public void ClearData()
        {
            // Leaves the event subscriptions attached, so the same facade can load again
            // afterwards.
            _staffBenefitTable.Clear();
            _staffBenefitEntryTable.Clear();
        }

        #endregion Public methods

        #region IFacade Members

        public bool Validate(DataSet dataSet)
        {
            // No checks run; every DataSet is reported valid.
            return true;
        }

        public void Dispose()
        {
            // Detaches the same handlers the constructor attached, on both tables.
            _staffBenefitTable.ColumnChanged -= StaffBenefitSetupFacade_ColumnChangedHandler;
            _staffBenefitTable.RowChanged -= StaffBenefitSetupFacade_RowChanged;
            _staffBenefitTable.RowDeleted -= StaffBenefitSetupFacade_RowChanged;

            _staffBenefitEntryTable.ColumnChanged -= StaffBenefitSetupFacade_ColumnChangedHandler;
            _staffBenefitEntryTable.RowChanged -= StaffBenefitSetupFacade_RowChanged;
            _staffBenefitEntryTable.RowDeleted -= StaffBenefitSetupFacade_RowChanged;
        }

        #endregion IFacade Members

        #region Overrides

        protected override void OnInitialize()
        {
            var dataSet = DataSet;
            // Assigned here because AddRelations receives it and LoadByStaffKey queries through
            // it.
            DataService = ServiceManager.CurrentDataService;
            EntityTools.AddRelations(DataService, dataSet);
            base.OnInitialize();
        }

        #endregion Overrides

        #region Private methods

        private void FillSchema(DataSet dataSet)
        {
            _staffBenefitEntity.FillSchema(dataSet, false);
            _staffBenefitEntryEntity.FillSchema(dataSet, false);

            // add projections
            var dataTable = dataSet.Tables["Staff_Benefit"];
            // Adds columns for the joined values the entity schema lacks: the description and
            // benefit type from Benefit and the renamed benefit__active flag.
            dataTable.Columns.Add(ActivityEntity.Description, typeof(string));
            dataTable.Columns.Add(BenefitEntity.BenefitTypeKey, typeof(int));
            dataTable.Columns.Add("benefit__active", typeof(bool));

            dataTable = dataSet.Tables["Staff_Benefit_Entry"];
            // Holds the entry type description brought in by the left join to BenefitEntryType.
            dataTable.Columns.Add(BenefitEntryTypeEntity.Description, typeof(string));
        }

        #endregion Private methods

        #region event handling

        private void StaffBenefitSetupFacade_ColumnChangedHandler(object sender, DataColumnChangeEventArgs e)
        {
            //Pick up deleted email changes so EmailKey is not accessed when the entire row is deleted
            if (e.Row.RowState == DataRowState.Detached && e.Row.Table.TableName == "Contact_Email" && e.Column.ColumnName == ContactEmailEntity.ContactKey)
            {
                return;
            }

            // Column changes are forwarded whatever the value of _loading, unlike row changes.
            if (ColumnChangedHandler != null)
                ColumnChangedHandler(sender, e);
        }

        void StaffBenefitSetupFacade_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            // Skipped while _loading is true, so rows arriving through LoadByStaffKey do not reach
            // RowChangedHandler.
            if (!_loading && RowChangedHandler != null)
            {
                RowChangedHandler(sender, e);
            }
        }

        #endregion event handling
    }
}
