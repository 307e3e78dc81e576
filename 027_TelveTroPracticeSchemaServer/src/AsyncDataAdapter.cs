/*
 * Wraps another data adapter so that each fill call runs through
 * DataServiceOperationBase.ExecuteAsynchronously, while the caller still gets the row count back
 * as a plain return value. AsyncDataService.CreateDataAdapter builds one around the adapter it
 * obtains the same way.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.Server
{
    internal class AsyncDataAdapter : ICommonDataAdapter
    {
        /// <summary>
        /// Set only by the constructor, which does not check it for null, so a null adapter fails
        /// only when a fill runs.
        /// </summary>
        private readonly ICommonDataAdapter _forwardAdapter;

        public int Fill(DataSet dataSet, Expression criteria)
        {
            // Returns the wrapped adapter's count unchanged.
            return DataServiceOperationBase.ExecuteAsynchronously(() => _forwardAdapter.Fill(dataSet, criteria));
        }

        public int Fill(DataSet dataSet, Expression criteria, LoadOption fillLoadOption)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => _forwardAdapter.Fill(dataSet, criteria, fillLoadOption));
        }

        public int FillFromQuery(DataSet dataSet, Expression topQuery)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => _forwardAdapter.FillFromQuery(dataSet, topQuery));
        }

        public int FillFromQuery(DataSet dataSet, Expression topQuery, LoadOption fillLoadOption)
        {
            return DataServiceOperationBase.ExecuteAsynchronously(() => _forwardAdapter.FillFromQuery(dataSet, topQuery, fillLoadOption));
        }

        public void Update(DataSet dataSet)
        {
            // Throws instead of forwarding, so updates cannot go through this adapter.
            throw new NotSupportedException("Update is no longer supported on a data adapter.");
        }

        internal AsyncDataAdapter(ICommonDataAdapter forwardAdapter)
        {
            _forwardAdapter = forwardAdapter;
        }
    }
}
