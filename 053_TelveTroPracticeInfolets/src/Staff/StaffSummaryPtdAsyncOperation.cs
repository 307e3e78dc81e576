/*
 * Runs the staff summary query through an AsyncOperation bound to the given synchronizing target.
 * SetValues stores the dates and filter inputs, and DoWork later reads them to choose one
 * StaffSummaryPortletFacade.Get overload. Results exposes the table that DoWork produced and stays
 * null until DoWork assigns it.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.TypedDataSets;
using TelveTro.Practice.Core.Facade;

namespace TelveTro.Practice.Infolets.Staff
{
    internal class StaffSummaryPtdAsyncOperation : AsyncOperation
    {
        private DataTable _results;
        private FilterConfigurationDataSet _filterConfiguration;
        private int _filterIdOrClientKey;
        private DateTime _beginDate;
        private DateTime _endDate;

        public StaffSummaryPtdAsyncOperation(System.ComponentModel.ISynchronizeInvoke target) : base(target)
        {
        }

        /// <summary>
        /// Must be called before the operation runs, because DoWork reads only these fields.
        /// </summary>
        public void SetValues(DateTime beginDate, DateTime endDate, FilterConfigurationDataSet filterCofiguration, int filterIdOrClientKey)
        {
            _beginDate = beginDate;
            _endDate = endDate;
            _filterConfiguration = filterCofiguration;
            _filterIdOrClientKey = filterIdOrClientKey;
        }

        public DataTable Results
        {
            get { return _results; }
        }

        protected override void DoWork()
        {
            // A non-null filter configuration takes precedence and is passed along with the int.
            // Otherwise -1 selects the dates-only overload, and any other value, such as 42, is
            // passed as the only key.
            if (_filterConfiguration != null)
            {
                _results = StaffSummaryPortletFacade.Get(PracticeSchema.ServiceManager.CurrentDataService,
                    _beginDate, _endDate, _filterConfiguration, _filterIdOrClientKey);
            }
            else if(_filterIdOrClientKey == -1)
            {
                _results = StaffSummaryPortletFacade.Get(PracticeSchema.ServiceManager.CurrentDataService,
                    _beginDate, _endDate);
            }
            else
            {
                _results = StaffSummaryPortletFacade.Get(PracticeSchema.ServiceManager.CurrentDataService,
                    _beginDate, _endDate, _filterIdOrClientKey);
            }
        }
    }
}
