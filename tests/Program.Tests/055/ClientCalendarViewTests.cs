/*
 * Opens the test firm and places a client calendar view on a form, filling it. It then pumps
 * pending window messages once and checks two things: that no exception reached the UI thread's
 * handler, and that the timeline view was given additional intervals.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Practice.Presentation.View.CalendarControls;
using Xunit;

namespace Program.Tests.P055
{
    [Collection("037 firm")]
    public class ClientCalendarViewTests
    {
        [Fact]
        public void TheClientCalendarOpensWithItsTimelineHeaderJoinedToTheTimeline()
        {
            new P037.Firm("Practice_ab12").Open();
            Exception thrown = null;
            // Exceptions raised on the UI thread are recorded here instead of going to the default
            // handler, so the assert below can report them.
            ThreadExceptionEventHandler caught = (s, e) => thrown = e.Exception;
            Application.ThreadException += caught;
            try
            {
                using (var form = new Form())
                {
                    var view = new ClientCalendarView { Dock = DockStyle.Fill };
                    form.Controls.Add(view);
                    form.Show();
                    Application.DoEvents();

                    Assert.Null(thrown);
                    Assert.NotEmpty(view.CalendarWithMultipleViewsControl.UltraTimelineView.AdditionalIntervals);
                }
            }
            finally
            {
                Application.ThreadException -= caught;
            }
        }
    }
}
