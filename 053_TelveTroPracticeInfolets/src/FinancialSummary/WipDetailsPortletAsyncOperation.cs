/*
 * Carries one WIP detail query for the portlet. SetValues stores the client key and family flag,
 * DoWork computes the table through WipDetailsData.Calculate, and ResultTable returns it to the
 * completion handler.
 */
using System;
using System.ComponentModel;
using System.Data;
using TelveTro.Common.ProgressDialog;
using TelveTro.Practice.Reports;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Infolets.FinancialSummary
{
    internal class WipDetailsPortletAsyncOperation : AsyncOperation
    {
        public WipDetailsPortletAsyncOperation(ISynchronizeInvoke target) : base(target)
        {
        }
            
        public DataTable ResultTable
        {
            get { return _resultTable; }
        }

        public void SetValues(Int32 clientKey, Boolean byClientFamily)
        {
            // The values must be set before the operation starts, because DoWork reads only these
            // fields.
            _byClientFamily = byClientFamily;
            _clientKey = clientKey;
        }

        protected override void DoWork()
        {
            _resultTable = WipDetailsData.Calculate(ServiceManager.CurrentDataService, _clientKey, _byClientFamily);
        }

        private Int32 _clientKey;
        private Boolean _byClientFamily;
        private DataTable _resultTable;
    }
}
