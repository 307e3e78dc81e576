/*
 * Tests two custom-field setup screens. The first checks that the title is built from the table
 * name when the second argument is null. The second changes the groupings screen's chosen field
 * key from 10 to 20, then checks that its private local data set keeps only the grouping rows of
 * field 20.
 */
using System.Data;
using System.Linq;
using System.Reflection;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.PracticeSchema;
using Xunit;

namespace Program.Tests.P059
{
    /// <summary>
    /// Tests in one xUnit collection run one after another, so these tests never install the data
    /// service while another test in the collection is doing the same.
    /// </summary>
    [Collection("059 data service")]
    public class CustomFieldSetupTests
    {
        [Fact]
        public void ACustomFieldScreenIsTitledAfterItsTable()
        {
            Assert.Equal("Client Custom Fields", CustomFieldSetupControl.GetTitle("Client", null));
        }

        [Fact]
        public void TheGroupingsScreenShowsOnlyTheGroupingsOfTheFieldNowChosen()
        {
            MemoryDataService.Install();
            var data = new DataSet();
            var groupings = CustomGroupingEntity.Instance.FillSchema(data, false);
            foreach (var (key, field) in new[] { (1, 10), (2, 10), (3, 20) })
                ClientSetupTests.Row(groupings, ("custom_grouping_KEY", key), ("custom_field_KEY", field));
            data.AcceptChanges();

            using (var control = new CustomFieldGroupingSetupControl { Datasource = data })
            {
                control.CustomFieldKey = 10;
                control.CustomFieldKey = 20;
                // The local copy is private, so it is read by reflection. After keys 10 and then
                // 20 are set, groupings 1 and 2 of field 10 must be gone and only grouping 3 left.
                var local = (DataSet)typeof(CustomFieldGroupingSetupControl).GetField("_localDataSource", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(control);
                Assert.Equal(new object[] { 3 }, local.Tables[CustomGroupingEntity._TableName].Rows.Cast<DataRow>().Select(r => r["custom_grouping_KEY"]));
            }
        }
    }
}
