/*
 * Edits a single taxing authority row. The constructor fills the table schema and marks the set
 * dirty on any column change; OnInitialize sets the current data service and adds relations; Load
 * merges in the record fetched by primary key.
 */
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Core.Facade
{
    public class TaxingAuthoritySetupFacade : SetupFacade
    {
        #region Constructor

        public TaxingAuthoritySetupFacade()
        {
            _taxingAuthorityEntity.FillSchema(this, false);

            _taxingAuthorityTable = Tables[TaxingAuthorityEntity._TableName];
            _taxingAuthorityTable.ColumnChanged += ColumnChangedDirty;
        }
        #endregion Constructor

        #region Methods (Public)

        public void Load(int primaryKey)
        {
            // No related tables are requested, so only the authority row is fetched. Because
            // preserveChanges is false, incoming values overwrite a local row with the same key.
            Merge(DataService.GetByKey(_taxingAuthorityEntity.TableName, null,
                _taxingAuthorityEntity.PrimaryKeyName, primaryKey));
        }

        #endregion Methods (Public)

        #region Methods (protected override)

        protected override void OnInitialize()
        {
            DataService = ServiceManager.CurrentDataService;
            EntityTools.AddRelations(DataService, this);
            base.OnInitialize();
        }
        #endregion Methods (protected override)

        #region Properties

        public DataTable TaxingAuthorityTable => _taxingAuthorityTable;

        #endregion Properties

        #region Fields

        private readonly TaxingAuthorityEntity _taxingAuthorityEntity = TaxingAuthorityEntity.Instance;

        private readonly DataTable _taxingAuthorityTable;

        #endregion Fields
    }
}
