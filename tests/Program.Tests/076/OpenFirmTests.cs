/*
 * Calls the open-firm form's private static lookup by reflection to check that a firm in the
 * Firm_List table is found only by its exact name. The longer name picks its own row, and a name
 * that differs only in case gives null.
 */
using System.Data;
using System.Reflection;
using TelveTro.Practice.Presentation.OpenFirm;
using Xunit;

namespace Program.Tests.P076
{
    public class OpenFirmTests
    {
        [Fact]
        public void AFirmIsFoundByItsExactListName()
        {
            var firms = new DataSet();
            var list = firms.Tables.Add("Firm_List");
            list.Columns.Add("firm_name");
            list.Rows.Add("Smith & Co");
            list.Rows.Add("Smith & Co (remote)");
            var find = typeof(OpenFirmForm).GetMethod("FindFirmRowByName", BindingFlags.NonPublic | BindingFlags.Static);

            Assert.Same(list.Rows[1], find.Invoke(null, new object[] { firms, "Smith & Co (remote)" }));
            Assert.Null(find.Invoke(null, new object[] { firms, "smith & co" }));
        }
    }
}
