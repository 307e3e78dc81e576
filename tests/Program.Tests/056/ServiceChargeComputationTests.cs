/*
 * Runs the service charge screen's private computation over hand-built lines, then checks the
 * ledger entries and adjusting lines it writes. NewDataSet builds the two tables that the
 * computation reads and writes, and Line appends one computed charge line. The test invokes the
 * computation by reflection with a run date, then reads both tables back.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using Xunit;

namespace Program.Tests.P056
{
    /// <summary>The assess service charges screen's computation step: the computed charge lines are summed per new
    /// charge entry, clamped to the client's maximum or minimum charge by an adjusting line, and skipped under the
    /// minimum balance.</summary>
    public class ServiceChargeComputationTests
    {
        private static DataSet NewDataSet()
        {
            var ds = new DataSet();
            var le = ds.Tables.Add("Ledger_Entry");
            le.Columns.Add("ledger_entry_KEY", typeof(int));
            le.Columns.Add("client_KEY", typeof(int));
            le.Columns.Add("client__client_id", typeof(string));
            le.Columns.Add("posted_open_amount", typeof(decimal));
            le.Columns.Add("amount", typeof(decimal));
            le.Columns.Add("control_date", typeof(DateTime));
            le.Columns.Add("entry_date", typeof(DateTime));
            le.Columns.Add("ledger_entry_type_KEY", typeof(int));
            // The ledger entry key is the primary key, so the test can look entries up with
            // Rows.Find by their new charge key.
            le.PrimaryKey = new[] { le.Columns[0] };
            var sc = ds.Tables.Add("Ledger_Entry_Service_Charge");
            foreach (var c in new[] { Fields.ServiceChargeLedgerEntryKey, Fields.PastDueLedgerEntryKey, Fields.LedgerEntryTypeKey })
                sc.Columns.Add(c.Name, typeof(int));
            foreach (var c in new[] { Fields.CalculatedAmount, Fields.PostedOpenAmount, Fields.Amount, Fields.MinimumBalance, Fields.MaximumCharge, Fields.MinimumCharge })
                sc.Columns.Add(c.Name, typeof(decimal));
            sc.Columns.Add(Fields.UseMaximumCharge.Name, typeof(bool));
            sc.Columns.Add("client_KEY", typeof(int));
            sc.Columns.Add("client__client_id", typeof(string));
            return ds;
        }

        private static void Line(DataSet ds, int chargeKey, int pastDueKey, decimal calculated, decimal open, decimal minBalance, bool useMax, decimal max, decimal min, int client)
        {
            // Values are positional and must follow the column order NewDataSet gives: the three
            // keys, then calculated, open, amount, minimum balance, maximum and minimum charge,
            // the use-maximum flag and the client. Amount repeats the calculated value, and the
            // entry type is 0.
            ds.Tables["Ledger_Entry_Service_Charge"].Rows.Add(chargeKey, pastDueKey, 0, calculated, open, calculated, minBalance, max, min, useMax, client, "C" + client);
        }

        [Fact]
        public void ChargesAreClampedToTheMaximumOrMinimumAndSkippedUnderTheMinimumBalance()
        {
            var ds = NewDataSet();
            Line(ds, -1, 11, 30M, 1000M, 100M, true, 50M, 1M, 1);   // 30 + 50 = 80, above the 50 maximum
            // Lines sharing charge key -1 feed one entry: their open amounts of 1000 and 500 add
            // up to the 1500 asserted below.
            Line(ds, -1, 12, 50M, 500M, 100M, true, 50M, 1M, 1);
            Line(ds, -2, 21, 3M, 200M, 100M, false, 50M, 5M, 2);     // 3, below the 5 minimum
            Line(ds, -3, 31, 9M, 50M, 100M, false, 50M, 1M, 3);      // open 50 is under the 100 minimum balance
            ds.AcceptChanges();

            typeof(AssessServiceChargesFacade).GetMethod("CreateLedgerEntryAndAdjustingRecords", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { new DateTime(2026, 4, 1), ds });

            var entries = ds.Tables["Ledger_Entry"];
            Assert.Equal(2, entries.Rows.Count);
            var first = entries.Rows.Find(-1);
            Assert.Equal(50M, first[Fields.CalculatedAmount.Name]);
            Assert.Equal(1500M, first["posted_open_amount"]);
            // The control date is the day before the run date passed in.
            Assert.Equal(new DateTime(2026, 3, 31), first["control_date"]);
            Assert.Equal(5M, entries.Rows.Find(-2)[Fields.CalculatedAmount.Name]);
            Assert.Null(entries.Rows.Find(-3));

            // Adjusting lines are picked out as the rows whose service charge key equals their
            // past due key; the dictionary maps each charge key to that line's amount.
            var adjusting = ds.Tables["Ledger_Entry_Service_Charge"].AsEnumerable()
                .Where(r => (int)r[Fields.ServiceChargeLedgerEntryKey.Name] == (int)r[Fields.PastDueLedgerEntryKey.Name])
                .ToDictionary(r => (int)r[Fields.ServiceChargeLedgerEntryKey.Name], r => (decimal)r[Fields.CalculatedAmount.Name]);
            // Client 1: the summed 80 less the 50 maximum gives -30. Client 2: the 5 minimum less
            // the 3 charge gives 2. Client 3 got no entry, so it has no adjusting line either.
            Assert.Equal(-30M, adjusting[-1]);
            Assert.Equal(2M, adjusting[-2]);
            Assert.False(adjusting.ContainsKey(-3));
        }
    }
}
