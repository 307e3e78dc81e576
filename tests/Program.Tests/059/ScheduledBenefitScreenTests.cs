/*
 * Opens a firm, then shows a new scheduled benefit screen in a form. It checks that showing and
 * binding the screen raised no ArgumentException and that the benefit key stays blank.
 * Application.ThreadException is hooked to collect the exceptions that Windows Forms routes there
 * during Show, and it is unhooked in finally.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using Xunit;

namespace Program.Tests.P059
{
    /// <summary>Actions > Add Scheduled Benefit: a new benefit, whose benefit key is blank, opens bound to its screen.</summary>
    [Collection("037 firm")]
    public class ScheduledBenefitScreenTests
    {
        [Fact]
        public void ANewBenefitWithNoBenefitChosenOpensAndKeepsItsKeyBlank()
        {
            new P037.Firm("Practice_ab12").Open();
            var errors = new List<Exception>();
            // The handler only records each exception, so the assertions can inspect them after
            // Show returns.
            ThreadExceptionEventHandler record = (sender, e) => errors.Add(e.Exception);
            Application.ThreadException += record;
            try
            {
                using (var form = new Form())
                {
                    // The screen is constructed while the test brand is registered.
                    var screen = Brand.With(() => new ScheduledBenefitScreen());
                    var presenter = new ScheduledBenefitPresenter { ScheduledBenefitView = screen };
                    // A null item makes the presenter load a new item; the call must report
                    // success.
                    Assert.True(presenter.LoadScheduleItem(null));
                    form.Controls.Add(screen);
                    form.Show();

                    Assert.DoesNotContain(errors, x => x is ArgumentException);
                    // The screen reports a blank key as DBNull, while its data source reports the
                    // same blank key as null.
                    Assert.Equal(DBNull.Value, screen.BenefitKey);
                    Assert.Null(screen.DataSource.BenefitKey);
                }
            }
            finally
            {
                // The handler is removed even when an assertion fails, so later tests do not
                // record into this list.
                Application.ThreadException -= record;
            }
        }
    }
}
