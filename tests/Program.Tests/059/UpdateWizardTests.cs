/*
 * Checks how MultipleUpdateControl handles fields that need other fields. The project field lists
 * the client field as its parent. Choosing project in the first row makes the control add a client
 * row above it, giving two rows. The control's private remove handler is then invoked by
 * reflection for the client row. Exactly one row must remain, and it must not be the removed
 * client row.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using TelveTro.Practice.Presentation.FieldItems;
using TelveTro.Practice.Presentation.Setup;
using Xunit;

namespace Program.Tests.P059
{
    [Collection("059 data service")]
    public class UpdateWizardTests
    {
        [Fact]
        public void RemovingAFieldTogetherWithTheFieldsThatNeedItLeavesOneFreshRow()
        {
            MemoryDataService.Install();
            var client = new TextFieldItem("Client", "client_KEY", "Sheet_Entry", 10);
            var project = new TextFieldItem("Project", "project_KEY", "Sheet_Entry", 10) { ParentFieldItems = new[] { client } };
            using (var form = new Form())
            {
                var control = new MultipleUpdateControl();
                form.Controls.Add(control);
                control.SetFieldItems(new List<FieldItem> { client, project }, null);
                control.IsDataSourceSet = true;

                // Choosing the project puts the client it needs in a row above it.
                ((MultipleUpdateFieldControl)control.SelectedUpdateControls[0]).FieldsComboBox.SelectedItem = project;
                // The project row plus the client row that was inserted above it.
                Assert.Equal(2, control.SelectedUpdateControls.Length);

                var clientRow = control.SelectedUpdateControls[0];
                // The private event handler is called directly, with the client row as sender, as
                // though that row had raised its remove event.
                typeof(MultipleUpdateControl).GetMethod("multipleUpdateFieldControl_RemoveField", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(control, new[] { clientRow, EventArgs.Empty });

                // Assert.Single returns the only remaining row; NotSame confirms it is a new row
                // rather than the removed client row.
                Assert.NotSame(clientRow, Assert.Single(control.SelectedUpdateControls));
            }
        }
    }
}
