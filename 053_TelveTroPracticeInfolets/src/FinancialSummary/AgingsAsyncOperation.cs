#region using

using System;
using System.Data;
using TelveTro.Common.ProgressDialog;
using JetBrains.Annotations;
using TelveTro.Common.TypedDataSets;
using TelveTro.Practice.Core.Facade;

#endregion

namespace TelveTro.Practice.Infolets.FinancialSummary
{
    /// <summary>
    /// Async implementation of AgingsPortlet query
    /// </summary>
    internal class AgingsAsyncOperation : AsyncOperation
    {
        #region fields

        /// <summary>
        /// The facade is created in the constructor and reused, so Results always points at the
        /// latest refreshed table.
        /// </summary>
        private readonly AgingsPortletFacade _facade;
        private DateTime _beginDate;
        private DateTime _endDate;
        private int _clientKey;
        private bool _includeClientFamily;
        private FilterConfigurationDataSet _filterConfiguration;
        private int _filterId;
        #endregion

        #region construction

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="target">ISynchronizeInvoke</param>
        public AgingsAsyncOperation(System.ComponentModel.ISynchronizeInvoke target)
            : base(target)
        {
            // Created once per operation; DoWork refreshes this same instance on each run.
            _facade = new AgingsPortletFacade();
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
            // Filter configuration and id are left as they were, so a reused instance still sends
            // earlier filter values to the facade.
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
            // -1 as the client key marks filter mode for the facade, and client family is cleared
            // since it has no meaning without a client.
            _beginDate = beginDate;
            _endDate = endDate;
            _filterConfiguration = filterConfiguration;
            _filterId = filterId;
            _clientKey = -1;
            _includeClientFamily = false;
        }

        /// <summary>
        /// Results of the query as aging balances
        /// </summary>
        public DataTable Results
        {
            // Valid only after DoWork completes; before that it returns whatever the facade holds.
            get { return _facade.ResultsTable; }
        }
        #endregion

        #region override methods
        /// <summary>
        /// This method runs in the background.
        /// </summary>
        protected override void DoWork()
        {
            // Inputs are pushed to the facade here, on the background thread, just before
            // RefreshData.
            _facade.BeginDate = _beginDate;
            _facade.EndDate = _endDate;
            _facade.ClientKey = _clientKey;
            _facade.IncludeClientFamilyData = _includeClientFamily;
            _facade.FilterConfiguration = _filterConfiguration;
            _facade.FilterId = _filterId;
            _facade.RefreshData();
        }
        #endregion
    }
}
