/*
 * Checks that the custom field grouping setup control refuses to save a new grouping whose ID
 * repeats one under the same custom field. On refusal it marks the ID column with an error and
 * keeps the data set unchanged. It then checks that the save goes through once the ID only repeats
 * one under another field.
 */
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.PracticeSchema;
using Xunit;

namespace Program.Tests.P059
{
    [Collection("059 data service")]
    public class ListSetupTests
    {
        /// <summary>
        /// Fields are looked up on the control's declared type, not on the runtime type of the
        /// object passed.
        /// </summary>
        private static T Field<T>(object o, string name) =>
            (T)typeof(CustomFieldGroupingSetupControl).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        [Fact]
        public void ACustomFieldGroupingIdMustBeUniqueWithinItsFieldBeforeItIsSaved()
        {
            MemoryDataService.Install();
            var complete = new DataSet();
            CustomGroupingEntity.Instance.FillSchema(complete, false);
            var groupings = complete.Tables[CustomGroupingEntity._TableName];
            string key = CustomGroupingEntity.CustomGroupingKey, field = CustomGroupingEntity.CustomFieldKey,
                id = CustomGroupingEntity.CustomGroupingId, description = CustomGroupingEntity.Description;
            ClientSetupTests.Row(groupings, (key, 7), (field, 3), (id, "NORTH"), (description, "North"));
            ClientSetupTests.Row(groupings, (key, 8), (field, 4), (id, "EAST"), (description, "East"));
            complete.AcceptChanges();

            using (var form = new Form())
            {
                var control = Brand.With(() => new CustomFieldGroupingSetupControl());
                control.Datasource = complete;
                control.CustomFieldKey = 3;
                form.Controls.Add(control);
                form.Show();
                // OnSave is private and returns whether the save went through.
                bool Save() => (bool)typeof(CustomFieldGroupingSetupControl).GetMethod("OnSave", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, null);

                Assert.True(control.Add());
                var added = (DataRowView)Field<BindingManagerBase>(control, "_itemBindingManager").Current;
                // The new row takes its field from the control's CustomFieldKey.
                Assert.Equal(1000, added[key]);
                Assert.Equal(3, added[field]);
                added[id] = "NORTH";
                added[description] = "North again";
                // Every non-nullable column still left at DBNull gets its type's default value, so
                // only the ID can block the save.
                foreach (DataColumn c in groupings.Columns)
                    if (!c.AllowDBNull && added[c.ColumnName] == System.DBNull.Value)
                        added[c.ColumnName] = System.Activator.CreateInstance(c.DataType);
                added.EndEdit();

                Assert.False(Save());
                Assert.NotEmpty(added.Row.GetColumnError(id));
                // The given data set still holds only NORTH under field 3, so the refused row did
                // not reach it.
                Assert.Single(groupings.Select(field + " = 3"));

                // The same ID under another field is no clash.
                added[id] = "EAST";
                Assert.True(Save());
                Assert.Equal("", added.Row.GetColumnError(id));
                // After the save the new row is in the data set; sorted by ID, field 3 holds EAST
                // then NORTH.
                Assert.Equal(new[] { "EAST", "NORTH" }, groupings.Select(field + " = 3", id).Select(r => (string)r[id]));
            }
        }
    }
}
