/*
 * Loads billing summary data in the background as a DataSet. One of two SetValues overloads stores
 * a date range with either a client key and family flag, or a filter configuration and id. From
 * those fields, DoWork picks one of three BillingSummaryPortletEntity.Get calls against the
 * current data service, and Results hands back the set it stored. A client key of -1 is the switch
 * between client mode and filter mode.
 */
#region using

using System;
using System.Data;
using System.Globalization;
using TelveTro.Common.ProgressDialog;
using JetBrains.Annotations;
using TelveTro.Common.TypedDataSets;
using TelveTro.PracticeSchema;

#endregion

namespace TelveTro.Practice.Infolets.FinancialSummary
{
    /// <summary>
    /// Async retrieval of Billing data.
    /// </summary>
    internal class BillingSummaryAsyncOperation : AsyncOperation
    {
        #region fields

        private DateTime _beginDate;
        private DateTime _endDate;
        private int _clientKey;
        private bool _includeClientFamily;
        private FilterConfigurationDataSet _filterConfiguration;
        private int _filterId;
        /// <summary>
        /// Starts as an empty DataSet with invariant locale, so Results is not null before DoWork
        /// runs; each DoWork replaces it with the set returned by Get.
        /// </summary>
        private DataSet _results = new DataSet { Locale = CultureInfo.InvariantCulture };
        #endregion

        #region construction

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="target"></param>
        public BillingSummaryAsyncOperation(System.ComponentModel.ISynchronizeInvoke target)
            : base(target)
        {
        }
        #endregion

        #region public methods

        /// <summary>
        /// Setter for begin and end dates
        /// </summary>
        /// <param name="beginDate">DateTime</param>
        /// <param name="endDate">DateTime</param>
        /// <param name="clientKey">int</param>
        /// <param name="includeClientFamily">bool</param>
        public void SetValues(DateTime beginDate,
                              DateTime endDate,
                              int clientKey,
                              bool includeClientFamily)
        {
            _beginDate = beginDate;
            _endDate = endDate;
            _clientKey = clientKey;
            _includeClientFamily = includeClientFamily;
        }

        /// <summary>
        /// Setter for background retrieval for filter usage
        /// </summary>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <param name="filterConfiguration"></param>
        /// <param name="filterId"></param>
        public void SetValues(DateTime beginDate,
                              DateTime endDate,
                              FilterConfigurationDataSet filterConfiguration,
                              int filterId)
        {
            _beginDate = beginDate;
            _endDate = endDate;
            _filterConfiguration = filterConfiguration;
            _filterId = filterId;
            // Storing -1 routes DoWork away from the client query, and the family flag is cleared
            // because only that query uses it.
            _clientKey = -1;
            _includeClientFamily = false;
        }

        public DataSet Results
        {
            get { return _results; }
        }
        #endregion

        #region override properties

        /// <summary>
        /// DoWork implementation
        /// </summary>
        protected override void DoWork()
        {
            // Client mode applies whenever the key is not -1, and the filter fields are ignored
            // here. If neither SetValues was called, the key is still 0, so this branch runs with
            // key 0.
            if (_clientKey != -1)
            {
                _results = BillingSummaryPortletEntity.Get(ServiceManager.CurrentDataService, _beginDate, _endDate, _clientKey, _includeClientFamily);
            }
            else
            {
                // Filter id 0 selects the date-only query, and the stored configuration is not
                // passed. For example, SetValues(begin, end, config, 0) gives clientKey -1 and
                // filterId 0, which lands here.
                if (_filterId == 0)
                {
                    _results = BillingSummaryPortletEntity.Get(ServiceManager.CurrentDataService, _beginDate, _endDate);
                }
                else
                {
                    _results = BillingSummaryPortletEntity.Get(ServiceManager.CurrentDataService,
                                                               _beginDate,
                                                               _endDate,
                                                               _filterConfiguration,
                                                               _filterId);
                }
            }
        }
        #endregion
    }
}
