/*
 * Checks three facade rules in isolation: copying a preference template into another row, the
 * ordered header list NetFirmV2Headers builds, and the values of PracticePrivilege.
 */
using System;
using System.Data;
using System.Linq;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Core.Facade.PodService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Xunit;

namespace Program.Tests.P016
{
    public class FacadeRulesTests
    {
        [Fact]
        public void ANewPreferenceRowTakesTheFirmTemplateButKeepsItsOwnKeyAndStaff()
        {
            var table = UserPreferenceEntity.Instance.GetEmpty().Tables[UserPreferenceEntity._TableName];
            var keyColumn = UserPreferenceEntity.Instance.PrimaryKeyName;
            var staffColumn = (string)UserPreferenceEntity.StaffKey;
            // Any boolean column besides the key and staff columns will do, so the test depends on
            // no single preference name. Template and row start with opposite values so that the
            // copy is visible.
            var copied = table.Columns.Cast<DataColumn>().First(c => c.ColumnName != keyColumn && c.ColumnName != staffColumn && c.DataType == typeof(bool));
            var template = table.NewRow();
            template[keyColumn] = 1;
            template[staffColumn] = DBNull.Value;
            template[copied] = true;
            var row = table.NewRow();
            row[keyColumn] = 2;
            row[staffColumn] = 7;
            row[copied] = false;

            UserPreferencesSetupFacade.CopyUserPreferenceTemplate(template, row);

            Assert.Equal(true, row[copied]);
            // The row keeps its own key 2 and staff 7 even though the template holds key 1 and a
            // null staff.
            Assert.Equal(2, row[keyColumn]);
            Assert.Equal(7, row[staffColumn]);
        }

        [Fact]
        public void ThePodRequestHeadersCarryTheTokenFirmAndProduct()
        {
            // The headers are checked by position: the token becomes a Bearer value, the number
            // becomes X-Firm-Id, the first argument is Product, and the second and third join as
            // name/version in User-Agent. Index 2 is not checked.
            var headers = new NetFirmV2Headers("OnlineBillPay", "Desk", "2.1", "jwt-1", 1234).Headers.ToList();

            Assert.Equal(("Authorization", "Bearer jwt-1"), headers[0]);
            Assert.Equal(("X-Firm-Id", "1234"), headers[1]);
            Assert.Equal(("Product", "OnlineBillPay"), headers[3]);
            Assert.Equal(("User-Agent", "Desk/2.1"), headers[4]);
        }

        [Fact]
        public void PrivilegesThisSchemaLacksMatchNoPrivilegeKey()
        {
            // Each enum value, taken as an int, must be below zero.
            Assert.All(Enum.GetValues(typeof(PracticePrivilege)).Cast<int>(), key => Assert.True(key < 0));
        }
    }
}
