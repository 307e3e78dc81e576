/*
 * Runs two portlet facades against the in-memory data service. The agings facade reads two one-row
 * aging tables and three period end dates. The staff in/out facade reads through a proxied data
 * adapter that returns one staff member with no locator row. Each test installs its own in-memory
 * service and seeds only the tables and answers its facade reads.
 */
using System;
using System.Data;
using System.Linq;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Program.Tests.P059;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using Xunit;

namespace Program.Tests.P016
{
    public class PortletFacadeTests
    {
        /// <summary>A data adapter whose query finds the one staff member asked for, who has no Staff_Locator row yet.</summary>
        private sealed class StaffAdapter : RealProxy
        {
            private readonly int _staffKey;

            public StaffAdapter(int staffKey) : base(typeof(ICommonDataAdapter)) { _staffKey = staffKey; }

            /// <summary>
            /// Every call made on the proxied ICommonDataAdapter arrives here. FillFromQuery adds
            /// the staff row to the passed DataSet and returns 1; any other call returns 0 with no
            /// out arguments.
            /// </summary>
            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                object result = 0;
                if (call.MethodName == "FillFromQuery")
                {
                    var target = (DataSet)call.Args[0];
                    P037.Firm.Add(target.Tables["Staff"], ("staff_KEY", _staffKey));
                    // AcceptChanges leaves the added staff row Unchanged, as if it had been read
                    // from the database rather than added.
                    target.AcceptChanges();
                    result = 1;
                }
                return new ReturnMessage(result, null, 0, call.LogicalCallContext, call);
            }
        }

        [Fact]
        public void TheAgingsRowsAreLabelledReceivableAndWorkInProcess()
        {
            var memory = MemoryDataService.Install();
            var firmDates = memory.Tables.Tables[FirmDateEntity._TableName];
            firmDates.Columns.Add("firm_date_type_KEY", typeof(int));
            firmDates.Columns.Add("ending_date", typeof(DateTime));
            // Three period ends, the latest being 2024-03-31, the same upper date as both aging
            // rows.
            foreach (var end in new[] { new DateTime(2024, 3, 31), new DateTime(2024, 2, 29), new DateTime(2024, 1, 31) })
                firmDates.Rows.Add((int)FirmDateType.Period, end);
            foreach (var (name, amount) in new[] { ("Ledger_Entry_Aging", 100m), ("Sheet_Entry_Aging", 40m) })
            {
                var aging = memory.Tables.Tables.Add(name);
                aging.Columns.Add("upper_date", typeof(DateTime));
                aging.Columns.Add("posted_open_amount", typeof(decimal));
                aging.Rows.Add(new DateTime(2024, 3, 31), amount);
            }
            FirmSettings.Refresh(memory.Service);
            var facade = new AgingsPortletFacade();

            facade.RefreshData();

            var rows = facade.ResultsTable.Rows.Cast<DataRow>().ToList();
            // Ledger entry aging becomes the A/R row and sheet entry aging the WIP row, each with
            // its posted open amount as the total.
            Assert.Equal(new object[] { "A/R", 100m }, new[] { rows[0]["LabelColumn"], rows[0]["Totals"] });
            Assert.Equal(new object[] { "WIP", 40m }, new[] { rows[1]["LabelColumn"], rows[1]["Totals"] });
        }

        [Fact]
        public void LoadingStaffWithNoLocatorRowShowsTheRowItCreated()
        {
            Privileges.Initialize();
            var everything = PrivilegesBase.CreateApplicationPrivileges(true).ToString();
            var memory = MemoryDataService.Install();
            // Answers map a service member name to the value it returns; here the authorization
            // token carries every privilege.
            memory.Answers["get_Authorization"] = _ => new AuthorizationToken(Guid.Empty, 7, Guid.Empty, "JS", "host", everything, "test", "test", DateTime.Now, "1", 1, "Firm", "0", "0", false, false, null);
            memory.Answers["CreateDataAdapter"] = _ => new StaffAdapter(7).GetTransparentProxy();
            var facade = new StaffInOutPortletFacade();
            facade.Initialize();

            facade.Load(7);

            // One update reaches the service, and the result table holds one row, for staff key 7.
            Assert.Single(memory.Updates);
            var row = Assert.Single(facade.ResultTable.Rows.Cast<DataRow>());
            Assert.Equal(7, row["staff_KEY"]);
        }
    }
}
