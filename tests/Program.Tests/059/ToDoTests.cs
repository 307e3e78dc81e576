/*
 * Drives Actions > Add To-Do through the shared main window fixture. A 20 ms Windows Forms timer
 * polls for the SchedulingItemForm; once it finds the form, it stops, enters a description and
 * clicks OK. The window's Closer is stopped while the dialog is open and restarted once the save
 * has run. The test then expects no errors and exactly one schedule item row, with that
 * description, in the last DataSet passed to Update.
 */
using System.Data;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using TelveTro.PracticeSchema;
using Xunit;

namespace Program.Tests.P059
{
    [Collection("037 firm")]
    public class ToDoTests : IClassFixture<P025.MainWindow>
    {
        private readonly P025.MainWindow _window;
        public ToDoTests(P025.MainWindow window) { _window = window; }

        [Fact]
        public void ActionsAddToDoSavesTheToDoOnOk()
        {
            // A Windows Forms timer ticks on the UI thread, so it keeps firing while Click runs
            // the dialog's modal loop.
            var answer = new Timer { Interval = 20 };
            answer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<SchedulingItemForm>().FirstOrDefault();
                // Ticks before the form appears do nothing, and the timer keeps polling.
                if (form == null) return;
                answer.Stop();
                _window.Closer.Start();   // closes whatever a failed save would show
                ((ToDoScreen)form.MainTabControl).DataSource.Description = "Call the bank";
                ((Button)form.Controls.Find("_okButton", true).Single()).PerformClick();
            };
            // The Closer stays stopped until the tick restarts it, so it cannot dismiss the
            // scheduling form before the timer has filled it in.
            _window.Closer.Stop();
            answer.Start();
            // The finally block disposes the timer and restarts the Closer even when Click throws,
            // leaving the fixture as other tests expect it.
            try { _window.Click("ActionsAddToDo"); }
            finally { answer.Dispose(); _window.Closer.Start(); }

            Assert.Empty(_window.Errors);
            // Single fails if the save wrote no rows or several.
            var saved = _window.Firm.Updates.Last().Tables[ScheduleItemEntity._TableName].Rows.Cast<DataRow>().Single();
            Assert.Equal("Call the bank", saved[ScheduleItemEntity.Description]);
        }
    }
}
