using System;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.Server
{
    /// <summary>
    /// DataAdapter is an internal class that is used by the DataContract to maintain compatibility
    /// with existing vendor CLR objects and adaptive reporting. This class is set as the data
    /// adapter on the DataContract so that it can be passed back in the DataSet returned by fill.
    /// Once all existing CLR and adaptive reporting no longer relies on the DataAdapter being in
    /// the DataContract and DataSet this class and its references from the DataContract can be removed.
    /// </summary>
    internal class DataAdapter : ICommonDataAdapter
    {
        /// <summary>
        /// Every read is passed to this adapter unchanged; this class adds no behaviour of its own
        /// to reads.
        /// </summary>
        private readonly ICommonDataAdapter _forwardAdapter;

        public int Fill(DataSet dataSet, Expression criteria)
        {
            return _forwardAdapter.Fill(dataSet, criteria);
        }

        public int Fill(DataSet dataSet, Expression criteria, LoadOption fillLoadOption)
        {
            return _forwardAdapter.Fill(dataSet, criteria, fillLoadOption);
        }

        public int FillFromQuery(DataSet dataSet, Expression topQuery)
        {
            return _forwardAdapter.FillFromQuery(dataSet, topQuery);
        }

        public int FillFromQuery(DataSet dataSet, Expression topQuery, LoadOption fillLoadOption)
        {
            return _forwardAdapter.FillFromQuery(dataSet, topQuery, fillLoadOption);
        }

        /// <summary>
        /// Saving through this adapter always throws, so callers holding it from a returned data
        /// set can read but cannot write back.
        /// </summary>
        public void Update(DataSet dataSet)
        {
            throw new global::System.NotSupportedException($"{nameof(Update)} is no longer supported on a data adapter.");
        }

        /// <summary>
        /// The forward adapter is not checked for null here; a null one only fails when a fill
        /// method is first called.
        /// </summary>
        internal DataAdapter(ICommonDataAdapter forwardAdapter)
        {
            _forwardAdapter = forwardAdapter;
        }
    }
}
