/*
 * Holds three test classes for the server schema assembly. The first covers table privileges: a
 * table's privileges are found by name, then checked per column and per add or delete role against
 * a set built from enabled roles. The second calls every culture-taking string getter of
 * ServerStrings by reflection. The third requires each SchedulesTestOf attribute to name a table
 * declared by some type's literal _TableName constant.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Server;
using TelveTro.PracticeSchema.Server.TableModules;
using TelveTro.PracticeSchema.Server.TableModules.TablePrivileges;
using Xunit;

namespace Program.Tests.P073
{
    public class TablePrivilegeTests
    {
        /// <summary>
        /// The static constructor runs Privileges.Initialize once, before any test here uses the
        /// privilege constants.
        /// </summary>
        static TablePrivilegeTests() => Privileges.Initialize();

        /// <summary>
        /// Starts from application privileges created with false and enables each role given;
        /// With() with no roles gives the baseline the tests expect to be refused.
        /// </summary>
        private static PrivilegesBase With(params Privilege[] roles)
        {
            var privileges = PrivilegesBase.CreateApplicationPrivileges(false);
            foreach (var role in roles) privileges.EnableRole(role);
            return privileges;
        }

        [Fact]
        public void FactoryFindsEachTableByName()
        {
            // Lookup ignores case, since "client" and "Staff" both match, and an unknown name
            // gives null rather than throwing.
            Assert.Same(ClientTablePrivileges.Instance, TablePrivilegesFactory.Instance.ForTable("client"));
            Assert.Same(StaffTablePrivileges.Instance, TablePrivilegesFactory.Instance.ForTable("Staff"));
            Assert.Null(TablePrivilegesFactory.Instance.ForTable("No_Such_Table"));
        }

        [Fact]
        public void ClientColumnNeedsItsEditPrivilege()
        {
            var columns = ClientTablePrivileges.Instance.ColumnPrivileges;
            Assert.False(columns.CanChange("name_1", With()));
            // View alone does not allow a change, though it does allow viewing, as the check after
            // the edit case shows.
            Assert.False(columns.CanChange("name_1", With(Privileges.CSP_Data_Client_Main_View)));
            Assert.True(columns.CanChange("name_1", With(Privileges.CSP_Data_Client_Main_Edit)));
            Assert.True(columns.CanView("name_1", With(Privileges.CSP_Data_Client_Main_View)));
            // A column the table doesn't define is refused even with the edit role.
            Assert.False(columns.CanChange("no_such_column", With(Privileges.CSP_Data_Client_Main_Edit)));
        }

        [Fact]
        public void AddAndDeleteAreSeparatePrivileges()
        {
            var client = ClientTablePrivileges.Instance;
            var adder = With(client.AddPrivilege);
            Assert.True(adder.HasRole(client.AddPrivilege));
            Assert.False(adder.HasRole(client.DeletePrivilege));
        }
    }

    public class ServerStringsTests
    {
        [Fact]
        public void EveryStringResolves()
        {
            var culture = CultureInfo.InvariantCulture;
            var getters = typeof(ServerStrings).GetMethods(BindingFlags.Public | BindingFlags.Static)
                .Where(m => m.ReturnType == typeof(string) && m.GetParameters().Length == 1).ToList();
            Assert.NotEmpty(getters);
            foreach (var getter in getters)
                Assert.False(string.IsNullOrEmpty((string)getter.Invoke(null, new object[] { culture })), getter.Name);
        }

        [Fact]
        public void LicenceMessageTakesItsFourValues()
        {
            // The licence error is formatted with four arguments; a format item numbered 4 or
            // higher would make string.Format throw.
            var text = string.Format(ServerStrings.ClientConstraints_LicenseError(CultureInfo.InvariantCulture), "5", "clients", "clients", "555");
            Assert.Contains("5", text);
            Assert.Contains("555", text);
        }
    }

    public class ConstraintRegistrationTests
    {
        [Fact]
        public void EveryScheduledTestNamesAKnownTable()
        {
            // IsLiteral keeps only const fields, whose values GetRawConstantValue reads without an
            // instance; the resulting set ignores case.
            var tables = typeof(ClientEntity).Assembly.GetTypes()
                .Select(t => t.GetField("_TableName", BindingFlags.Public | BindingFlags.Static))
                .Where(f => f != null && f.IsLiteral).Select(f => (string)f.GetRawConstantValue())
                .ToHashSet(StringComparer.OrdinalIgnoreCase);
            // Scans public and non-public static methods of every type in the ServerStrings
            // assembly; NotEmpty stops the check from passing when the scan finds no attributes at
            // all.
            var names = typeof(ServerStrings).Assembly.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static))
                .SelectMany(m => m.GetCustomAttributes<SchedulesTestOfAttribute>()).Select(a => a.EntityName).ToList();
            Assert.NotEmpty(names);
            Assert.All(names, name => Assert.Contains(name, tables));
        }
    }
}
