/*
 * Base for facades that stores the data set and the column and row change handlers a subclass
 * supplies, and exposes them to subclasses. Initialize is the public entry point and runs the
 * OnInitialize hook, which does nothing by default.
 */
using System.Data;
using TelveTro.Common;
using TelveTro.Common.Settings;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Core.Facade
{
    public class FacadeBase
    {
        private readonly DataSet _dataSet;
        private readonly DataColumnChangeEventHandler _columnChangedHandler;
        private readonly DataRowChangeEventHandler _rowChangedHandler;
        private IDataService _dataService;

        protected FacadeBase(DataSet dataSet, DataColumnChangeEventHandler columnChangedHandler, DataRowChangeEventHandler rowChangedHandler)
        {
            _dataSet = dataSet;
            _columnChangedHandler = columnChangedHandler;
            _rowChangedHandler = rowChangedHandler;
        }

        protected DataSet DataSet => _dataSet;

        protected DataColumnChangeEventHandler ColumnChangedHandler => _columnChangedHandler;

        protected DataRowChangeEventHandler RowChangedHandler => _rowChangedHandler;

        /// <summary>
        /// This stays null until it is assigned, for example in an OnInitialize override, and must
        /// be set before any member that uses it.
        /// </summary>
        protected IDataService DataService
        {
            get { return _dataService; }
            set { _dataService = value; }
        }

        public void Initialize() => OnInitialize();

        protected virtual void OnInitialize()
        {
        }
    }
}
