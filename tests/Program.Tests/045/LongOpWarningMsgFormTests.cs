/*
 * Shows the long-operation warning form and pumps pending window messages once. It then checks
 * that the title and label name the program and that the button reads Cancel, and that
 * operationCompleted hides the form. Find searches the control tree depth-first and returns null
 * when no control has the name.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using zenvovia;

namespace Program.Tests.P045
{
    public class LongOpWarningMsgFormTests
    {
        private static Control Find(Control parent, string name) =>
            parent.Controls.Cast<Control>().Select(c => c.Name == name ? c : Find(c, name)).FirstOrDefault(c => c != null);

        [Fact]
        public void TheLongOperationWarningNamesTheProgramAndClosesWhenTheCommandEnds()
        {
            using (var form = new LongOpWarningMsgForm { timeStarted = DateTime.Now, details = "SELECT 1" })
            {
                form.Show();
                Application.DoEvents();
                Assert.Equal(ApplicationInfo.applicationName(), form.Text);
                Assert.Contains(ApplicationInfo.applicationName(), Find(form, "label1").Text);
                Assert.Equal("Cancel", Find(form, "cancelButton").Text);

                form.operationCompleted();
                Assert.False(form.Visible);
            }
        }
    }
}
