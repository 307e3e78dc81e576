/*
 * Builds a FilterConfigurationDataSet with one filter type and one saved filter, then hosts a
 * FilterControl for that type on a shown form and sets its DataSource. It reads the private fields
 * _filterContainer and _filterNameTextBox by reflection, checking that filter id 3 and its
 * description "Mine" were loaded.
 */
using System.Reflection;
using System.Windows.Forms;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.TypedDataSets;
using Xunit;

namespace Program.Tests.P013
{
    public class FilterSetupTests
    {
        [Fact]
        public void ASavedFilterOpensInTheFilterSetup()
        {
            var data = new FilterConfigurationDataSet();
            data.FilterType.Rows.Add(1, "Client");
            var row = data.Filter.NewFilterRow();
            row.FilterID = 3;
            row.FilterTypeID = 1;
            row.Description = "Mine";
            data.Filter.AddFilterRow(row);
            // Marks the rows unchanged, as though they had been loaded from storage.
            data.AcceptChanges();
            using (var form = new Form())
            {
                var control = new FilterControl(1, "Clients");
                form.Controls.Add(control);
                // The form is shown before DataSource is set, so the control and its children have
                // handles.
                form.Show();
                control.DataSource = data;

                // The private field is read by name, so renaming the field breaks this test.
                var container = (FilterContainer)typeof(FilterControl).GetField("_filterContainer", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(control);
                Assert.Equal(3, container.FilterID);
                Assert.Equal("Mine", ((Control)typeof(FilterControl).GetField("_filterNameTextBox", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(control)).Text);
            }
        }
    }
}
