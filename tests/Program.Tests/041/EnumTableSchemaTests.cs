/*
 * Checks that the lookup table built for StaffGroupingType has its entity's table-name column and
 * a single key column named like the entity's primary key, so it fits the schema.
 */
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Xunit;

namespace Program.Tests.P041
{
    public class EnumTableSchemaTests
    {
        [Fact]
        public void AnEnumerationTableHasTheColumnsOfItsEntity()
        {
            var table = EnumCache.GetEnumDataSource("Staff_Grouping_Type", typeof(StaffGroupingType));

            Assert.True(table.Columns.Contains(StaffGroupingTypeEntity.TableNameColumn.ColumnName));
            Assert.Equal(StaffGroupingTypeEntity.Instance.PrimaryKeyName, Assert.Single(table.PrimaryKey).ColumnName);
        }
    }
}
