/*
 * Fetches Financial_Summary data from the data service on the background thread, using the
 * parameters, filter criteria and filter id fixed at construction. Results hands out a copy of the
 * fetched data set, so each caller gets its own. It must be read only after DoWork has assigned
 * _results, because before that there is nothing to copy.
 */
using System.ComponentModel;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.TypedDataSets;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Infolets.FinancialSummary
{
    // ReSharper disable once ClassWithVirtualMembersNeverInherited.Global
    class FinancialSummaryByDateAsyncOperation : AsyncOperation
    {
        #region Class Member Declarations

        private readonly NameValuePair[] _parameters;

        private readonly FilterConfigurationDataSet _filterCriteria;

        private readonly int _filterId;

        private DataSet _results;

        #endregion

        #region Constructor

        public FinancialSummaryByDateAsyncOperation(ISynchronizeInvoke target, NameValuePair[] parameters,
            FilterConfigurationDataSet filterCriteria, int filterId)
            : base(target)
        {
            _parameters = parameters;
            _filterCriteria = filterCriteria;
            _filterId = filterId;
        }

        #endregion

        #region Public Members

        /// <summary>
        ///     Gets the results.
        /// </summary>
        /// <value>The results.</value>
        public DataSet Results => _results.Copy();

        #endregion

        #region AsyncOperation Members
        /// <summary>
        /// Performs the actual work of this object on the background thread, if
        /// one is available.
        /// </summary>
        protected override void DoWork()
        {
            // Each run replaces the earlier result; the filter is null with id -1 on the client
            // path, and null with id 0 on the unfiltered firm path.
            _results = ServiceManager.CurrentDataService.Get(
                 "Financial_Summary",
                 null,
                 _filterCriteria,
                 _filterId,
                 _parameters);
        }
        #endregion
    }
}
