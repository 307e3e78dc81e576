/*
 * One test imports a staff row through ConversionDataImportFacade's non-public ImportStaffRow,
 * once into a firm that already has staff JDOE and once into a firm without it. A RealProxy stands
 * in for the security service and records each ChangePassword call. The memory data service
 * answers the language-provider and status lookups and collects the updates. The test expects no
 * password change for the existing staff member and one change for the new one.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Program.Tests.P059;
using TelveTro.Common;
using TelveTro.Common.Security;
using TelveTro.Practice.Presentation.Main.Import;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Xunit;

namespace Program.Tests.P025
{
    /// <summary>
    /// xUnit runs the tests of one collection one after another, never in parallel.
    /// </summary>
    [Collection("059 data service")]
    public class StaffImportTests
    {
        /// <summary>A security service that records the staff ids whose password is changed.</summary>
        private sealed class Passwords : RealProxy
        {
            /// <summary>
            /// The staff id each ChangePassword call passes as its second argument, kept in call
            /// order.
            /// </summary>
            public readonly List<string> Changed = new List<string>();

            public Passwords() : base(typeof(ISecurityService)) { }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                if (call.MethodName == "ChangePassword")
                    Changed.Add((string)call.Args[1]);
                var type = ((MethodInfo)call.MethodBase).ReturnType;
                // Every call gets its return type's default, or null for reference types and void,
                // so only ChangePassword has any effect here.
                return new ReturnMessage(type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null, null, 0, call.LogicalCallContext, call);
            }
        }

        private sealed class English : ILanguageProvider
        {
            public CultureInfo Language => CultureInfo.GetCultureInfo("en-US");
        }

        /// <summary>Imports the staff row JDOE into a firm that has staff JDOE already or not; gives the ids whose password changed.</summary>
        private static List<string> ImportJDoe(bool staffExists)
        {
            var memory = MemoryDataService.Install();
            memory.Answers["get_LanguageProvider"] = _ => new English();
            var statuses = new DataTable("Staff_Status") { Locale = CultureInfo.InvariantCulture };
            statuses.Columns.Add("description", typeof(string));
            statuses.Columns.Add("staff_status_KEY", typeof(int));
            statuses.Rows.Add("Active", (int)StaffStatus.Active);
            memory.Answers["QueryTable"] = _ => statuses;   // the only key the row looks up: its status
            var staff = StaffEntity.Instance.FillSchema(memory.Tables, false);
            ContactEntity.Instance.FillSchema(memory.Tables, false);
            // When the staff member exists, row 5 (JDOE, contact 6) is placed in the memory tables
            // before the import runs.
            if (staffExists)
                P037.Firm.Add(staff, ("staff_KEY", 5), ("staff_id", "JDOE"), ("contact_KEY", 6));

            var passwords = new Passwords();
            var global = new Global();
            // The row comes from global.Staff's table, so it carries the import columns. Its
            // status is given by description and resolved against the statuses table.
            var row = global.Staff.Table.NewRow();
            row["staff_id"] = "JDOE";
            row["last_name"] = "Doe";
            row["status"] = "Active";
            global.Staff.Table.Rows.Add(row);

            var facade = new ConversionDataImportFacade(null, "", memory.Service, (ISecurityService)passwords.GetTransparentProxy(), global, _ => { });
            // The method is non-public, so it is called through reflection. Any exception it
            // throws reaches the test wrapped in a TargetInvocationException.
            typeof(ConversionDataImportFacade).GetMethod("ImportStaffRow", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(facade, new object[] { row });

            // A blank RowError means the import raised no row-level error. If it did, that error
            // becomes the failure message.
            Assert.True(row.RowError.Trim().Length == 0, row.RowError);
            // Either way, exactly one update reaches the data service.
            Assert.Single(memory.Updates);
            return passwords.Changed;
        }

        [Fact]
        public void ReimportingAStaffMemberKeepsTheirPasswordWhileANewOneGetsABlankOne()
        {
            // An existing JDOE gets no password change, and a new JDOE gets exactly one, for JDOE.
            Assert.Empty(ImportJDoe(staffExists: true));
            Assert.Equal(new[] { "JDOE" }, ImportJDoe(staffExists: false));
        }
    }
}
