/*
 * Fetches accounts receivable recap totals in the background. A caller stores a date range plus
 * either a client or a filter through one of the SetValues overloads. DoWork, which the
 * AsyncOperation base invokes, copies those stored values onto one facade and calls RefreshData.
 * The read-only properties then pass through whatever totals that facade holds after its last
 * refresh.
 */
#region using

using System;
using TelveTro.Common.Controls;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.TypedDataSets;
using TelveTro.Practice.Core.Facade;
using JetBrains.Annotations;

#endregion

namespace TelveTro.Practice.Infolets.FinancialSummary
{
    /// <summary>
    /// Async call to retrieve Accounts Receivable Recap data
    /// </summary>
    internal class AccountsReceivableRecapAsyncOperation : AsyncOperation
    {
        #region fields

        /// <summary>
        /// One facade per operation: DoWork writes inputs into it and the total properties read
        /// from it, so both sides must use the same instance.
        /// </summary>
        private readonly AccountsReceivableRecapPortletFacade _facade = new AccountsReceivableRecapPortletFacade();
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
        /// <param name="target"></param>
        public AccountsReceivableRecapAsyncOperation(System.ComponentModel.ISynchronizeInvoke target)
            : base(target)
        {
        }
        #endregion

        #region override properties

        /// <summary>
        /// DoWork implementation
        /// </summary>
        protected override void DoWork()
        {
            // Copies every stored input, the filter pair included, onto the facade ahead of
            // RefreshData. SetValues must therefore be called before the operation runs, or the
            // fields' default values are sent.
            _facade.BeginDate = _beginDate;
            _facade.EndDate = _endDate;
            _facade.ClientKey = _clientKey;
            _facade.IncludeClientFamilyData = _includeClientFamily;
            _facade.FilterConfiguration = _filterConfiguration;
            _facade.FilterId = _filterId;
            _facade.RefreshData();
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
            // Leaves _filterConfiguration and _filterId untouched, so any values from an earlier
            // filter call still reach the facade in DoWork.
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
            // Marks the client side unused by storing key -1 and clearing the family flag.
            _includeClientFamily = false;
            _clientKey = -1;
        }

        /// <summary>
        /// Each total is read straight from the facade, so it is only meaningful once DoWork has
        /// completed; read earlier, it gives whatever the facade currently holds.
        /// </summary>
        public decimal Invoices
        {
            get { return _facade.Invoices; }
        }

        public decimal BeginningBalance
        {
            get { return _facade.BeginningBalance; }
        }

        public decimal EndingBalance
        {
            get { return _facade.EndingBalance; }
        }

        public decimal Receipts
        {
            get { return _facade.Receipts; }
        }

        public decimal ServiceCharges
        {
            get { return _facade.ServiceCharges; }
        }

        public decimal Adjustments
        {
            get { return _facade.Adjustments; }
        }
        #endregion
    }
}
