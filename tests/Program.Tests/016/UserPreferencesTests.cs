/*
 * Stores a WIP date rule in the in-memory firm's preferences, opens the firm, and checks that
 * UserPreferences reads back the same rule.
 */
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using Xunit;

namespace Program.Tests.P016
{
    [Collection("037 firm")]
    public class UserPreferencesTests
    {
        [Fact]
        public void BillingTakesTheWipDateRuleTheUserStored()
        {
            var firm = new Program.Tests.P037.Firm("Practice_ab12");
            // The column is named by string and the enum value is stored as its int.
            firm.Preferences(("billing__user_preference_default_wip_date_KEY", (int)UserPreferenceDefaultWipDate.PeriodEndDate));
            firm.Open();

            Assert.Equal(UserPreferenceDefaultWipDate.PeriodEndDate, UserPreferences.Instance.BillingDefaultWipDate);
        }
    }
}
