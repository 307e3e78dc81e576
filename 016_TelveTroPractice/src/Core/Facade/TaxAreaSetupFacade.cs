/*
 * Edits one tax area together with its taxing-authority rows. A column change in either table
 * marks the set dirty, and so does a row change or deletion in the authority table. Load fetches
 * the area and its authority rows by key, drops local authority rows for that area that the fetch
 * no longer returns, and then merges, all with dirty tracking suspended. The overrides skip dirty
 * marking while it is suspended, and ignore key assignment on a detached new tax area row. When an
 * authority row is deleted, they touch its unchanged parent so the parent is saved as modified.
 */
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Core.Facade
{
    public class TaxAreaSetupFacade : SetupFacade
    {
        #region Constructor

        public TaxAreaSetupFacade()
        {
            _taxAreaEntity.FillSchema(this, false);
            _taxAreaTaxingAuthorityEntity.FillSchema(this, false);

            _taxAreaTable = Tables[TaxAreaEntity._TableName];
            _taxAreaTaxingAuthorityTable = Tables[TaxAreaTaxingAuthorityEntity._TableName];
            _taxAreaTable.ColumnChanged += ColumnChangedDirty;
            _taxAreaTaxingAuthorityTable.ColumnChanged += ColumnChangedDirty;
            _taxAreaTaxingAuthorityTable.RowChanged += RowChangedDirty;
            // Deletions go through RowChangedDirty too, which is where the parent cascade below
            // runs.
            _taxAreaTaxingAuthorityTable.RowDeleted += RowChangedDirty;
        }

        #endregion Constructor

        #region Methods (Public)

        public void Load(int primaryKey)
        {
            IsDirtySuspended = true;
            try
            {
                // Fetches the tax area by primary key along with its related taxing-authority
                // rows.
                DataSet dataSet = DataService.GetByKey(_taxAreaEntity.TableName,
                    RelatedTableInfo.BuildArray(
                        _taxAreaTaxingAuthorityEntity.TableName),
                    _taxAreaEntity.PrimaryKeyName,
                    primaryKey);
                DataTable taxAreaTaxingAuthorityTable = dataSet.Tables[_taxAreaTaxingAuthorityEntity.TableName];
                // Added a null row was still causing problems so we don't add nulls and instead remove rows not found in the incoming dataset.
                string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", TaxAreaTaxingAuthorityEntity.TaxAreaKey, primaryKey);
                DataRow[] changedRows = _taxAreaTaxingAuthorityTable.Select(filter);
                for (int i = changedRows.Length - 1; i >= 0; i--)
                {
                    // note: do not use criteria expressions as they are locale specific
                    if (taxAreaTaxingAuthorityTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", TaxAreaTaxingAuthorityEntity.TaxAreaTaxingAuthorityKey, (int)changedRows[i][TaxAreaTaxingAuthorityEntity.TaxAreaTaxingAuthorityKey])).Length == default)
                    {
                        // Rows.Remove takes the row out of the table without leaving it in Deleted
                        // state, so the later save has no deletion to send for it.
                        _taxAreaTaxingAuthorityTable.Rows.Remove(changedRows[i]);
                    }
                }
                Merge(dataSet);
            }
            finally
            {
                // The finally block resets the flag even when the fetch or merge throws.
                IsDirtySuspended = false;
            }
        }

        #endregion Methods (Public)

        #region Methods (protected override)

        protected override void OnInitialize()
        {
            DataService = ServiceManager.CurrentDataService;
            EntityTools.AddRelations(DataService, this);
            base.OnInitialize();
        }

        public override bool Save()
        {
            bool result = base.Save();

            return result;
        }

        protected override void ColumnChangedDirty(object sender, DataColumnChangeEventArgs e)
        {
            if (IsDirtySuspended)
            {
                return;
            }
            // Skip changes made to ID and key fields as new rows are added to save them from losing changes during multi-user saves.
            if (e.Row.RowState == DataRowState.Detached &&
                e.Row.Table.TableName == TaxAreaEntity._TableName &&
                e.Column.ColumnName == TaxAreaEntity.TaxAreaKey) 
            {
                return;
            }
            base.ColumnChangedDirty(sender, e);
        }

        /// <summary>
        /// Deleting a child does not change the parent's state by itself, so this step makes the
        /// parent count as changed.
        /// </summary>
        protected override void RowChangedDirty(object sender, DataRowChangeEventArgs e)
        {
            if (IsDirtySuspended)
            {
                return;
            }
            if (e.Row.RowState == DataRowState.Deleted)
            {
                // Traverse child tables cascading effects to parent tables.
                foreach (DataRelation relation in e.Row.Table.ParentRelations)
                {
                    foreach (DataRow parentRow in e.Row.GetParentRows(relation, DataRowVersion.Original))
                    {
                        // Cascades modified state to parent table.
                        if (parentRow.RowState == DataRowState.Unchanged)
                        {
                            foreach (DataColumn column in parentRow.Table.Columns)
                            {
                                // So updates do happen.
                                if (!column.ReadOnly)
                                {
                                    // Writing the first writable column's own value back moves an
                                    // Unchanged parent to Modified, and one column is enough,
                                    // hence the break. A parent already Added or Modified is left
                                    // alone.
                                    parentRow[column] = parentRow[column];
                                    break;
                                }
                            }
                        }
                    } 
                }
            }
            base.RowChangedDirty(sender, e);
        }
        #endregion Methods (protected override)

        #region Properties

        /// <summary>
        /// Exposes the tables captured in the constructor, so callers can bind to them directly.
        /// </summary>
        public DataTable TaxAreaTable => _taxAreaTable;

        public DataTable TaxAreaTaxingAuthorityTable => _taxAreaTaxingAuthorityTable;

        #endregion Properties

        #region Fields

        private readonly TaxAreaEntity _taxAreaEntity = TaxAreaEntity.Instance;
        private readonly TaxAreaTaxingAuthorityEntity _taxAreaTaxingAuthorityEntity = TaxAreaTaxingAuthorityEntity.Instance;

        private DataTable _taxAreaTable;
        private DataTable _taxAreaTaxingAuthorityTable;

        #endregion Fields
    }
}
