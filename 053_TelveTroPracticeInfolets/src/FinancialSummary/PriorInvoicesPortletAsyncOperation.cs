/*
 * Loads prior invoices as a DataTable on the background thread. DoWork passes the three items of
 * the Input tuple to PriorInvoicesData.Get in order and stores the returned table in Output.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common.Controls.Filters;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Infolets.FinancialSummary
{
// ReSharper disable once ClassWithVirtualMembersNeverInherited.Global
    class PriorInvoicesPortletAsyncOperation : AsyncOperationEx<Tuple<int, bool, ApplyFilterEventArgs>, DataTable>
    {
        public PriorInvoicesPortletAsyncOperation(ISynchronizeInvoke target)
            : base(target)
        {
        }

        protected override void DoWork()
        {
            Output = PriorInvoicesData.Get(ServiceManager.CurrentDataService, Input.Item1, Input.Item2, Input.Item3);
        }
    }
}
