/*
 * Loads the WIP recap data set for a date range on the background thread, either for one client or
 * for the firm with an optional filter. One of the two SetValues overloads should be called before
 * the run. DoWork chooses which WipRecapEntity.Get overload to call from the fields that overload
 * set.
 */
using System;
using System.ComponentModel;
using System.Data;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.TypedDataSets;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Infolets.FinancialSummary
{
    // ReSharper disable once ClassWithVirtualMembersNeverInherited.Global
    class WipRecapAsyncOperation : AsyncOperation
    {
        #region Class Member Declarations

        private DataSet _results;

        #endregion

        #region Constructor

        /// <summary>
        ///     Initializes a new instance of the <see cref="T:WipRecapAsyncOperation" /> class.
        /// </summary>
        /// <param name="target">The target.</param>
        public WipRecapAsyncOperation(ISynchronizeInvoke target)
            : base(target)
        {
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Client form; the filter fields keep their earlier values, but DoWork ignores them as
        /// long as _clientKey isn't -1.
        /// </summary>
        public void SetValues(DateTime beginDate, DateTime endDate, int clientKey, bool includeClientFamily)
        {
            _beginDate = beginDate;
            _endDate = endDate;
            _clientKey = clientKey;
            _includeClientFamily = includeClientFamily;
        }

        /// <summary>
        /// Firm form; setting _clientKey to -1 is what sends DoWork to the filter branches.
        /// </summary>
        public void SetValues(DateTime beginDate, DateTime endDate,
            FilterConfigurationDataSet filterConfiguration, int filterId)
        {
            _beginDate = beginDate;
            _endDate = endDate;
            _filterConfiguration = filterConfiguration;
            _filterId = filterId;
            _clientKey = -1;
            _includeClientFamily = false;
        }

        /// <summary>
        ///     Gets the results.
        /// </summary>
        /// <value>The results.</value>
        public DataSet Results
        {
            // ReSharper disable once UnusedMember.Global
            get { return _results; }
        }

        #endregion

        #region AsyncOperation Members

        /// <summary>
        /// Performs the actual work of this object on the background thread, if
        /// one is available.
        /// </summary>
        protected override void DoWork()
        {
            // A value of -1 marks a firm query. If SetValues was never called, _clientKey is 0 and
            // this client branch runs with key 0.
            if (_clientKey != -1)
            {
                _results = WipRecapEntity.Get(ServiceManager.CurrentDataService,
                    _beginDate, _endDate, _clientKey, _includeClientFamily);
                return;
            }

            // Filter id 0 means no filter, so the unfiltered query runs and _filterConfiguration
            // is not used.
            if (_filterId == 0)
            {
                _results = WipRecapEntity.Get(ServiceManager.CurrentDataService,
                    _beginDate, _endDate);
            }
            else
            {
                _results = WipRecapEntity.Get(ServiceManager.CurrentDataService,
                    _beginDate, _endDate,
                    _filterConfiguration, _filterId);
            }
        }
        #endregion

        #region Private Variables

        private DateTime _beginDate;
        private DateTime _endDate;
        private int _clientKey;
        private bool _includeClientFamily;
        private FilterConfigurationDataSet _filterConfiguration;
        private int _filterId;

        #endregion
    }
}
