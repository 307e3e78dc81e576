/*
 * Runs the accounts receivable summary query off the caller's thread: the input tuple's client
 * key, family flag and filter arguments go to GetSummary, and the returned table becomes the
 * output.
 */
using System;
using System.ComponentModel;
using System.Data;
using TelveTro.Common.Controls.Filters;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Infolets
{
    internal class AccountsReceivableDetailAsyncOperation : AsyncOperationEx<Tuple<int, bool, ApplyFilterEventArgs>, DataTable>
    {
        public AccountsReceivableDetailAsyncOperation(ISynchronizeInvoke target) : base(target) {}

        protected override void DoWork()
        {
            this.Output = AccountsReceivableDetailData.GetSummary(ServiceManager.CurrentDataService, this.Input.Item1, this.Input.Item2, this.Input.Item3);
        }
    }
}
