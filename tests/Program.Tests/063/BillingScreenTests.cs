/*
 * Opens the main window with a firm and sets the default WIP date preference to the period end
 * date. It refreshes UserPreferences, clicks Actions > Billing, and expects no errors and a
 * BillingScreen as the current screen.
 */
using TelveTro.Practice.Billing;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using Xunit;

namespace Program.Tests.P063
{
    [Collection("037 firm")]
    public class BillingScreenTests
    {
        [Fact]
        public void ActionsBillingOpensForAUserWhoseWipDatePreferenceIsSet()
        {
            using (var window = new P025.MainWindow())
            {
                window.Firm.Preferences(("billing__user_preference_default_wip_date_KEY", (int)UserPreferenceDefaultWipDate.PeriodEndDate));
                // Refresh makes the UserPreferences instance read the preference that was just
                // written.
                UserPreferences.Instance.Refresh();

                window.Click("ActionsBilling");

                Assert.Empty(window.Errors);
                Assert.IsType<BillingScreen>(window.CurrentScreen);
            }
        }
    }
}
