/*
 * Checks that billing selection rounds an amount as the firm's rounding preference says. With an
 * increment of 5, standard rounding takes 102 to 100 and always rounding up takes it to 105. The
 * private static Round method is reached by reflection.
 */
using System.Reflection;
using TelveTro.Practice.Billing.Selection;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Xunit;

namespace Program.Tests.P063
{
    public class SelectionRoundingTests
    {
        [Theory]
        [InlineData(RoundingMethod.StandardRounding, 100)]
        [InlineData(RoundingMethod.AlwaysRoundUp, 105)]
        public void BillingSelectionRoundsTheWipAsThePreferenceSays(RoundingMethod method, int billed)
        {
            var firm = new P037.Firm("T");
            firm.Preferences(((string)UserPreferenceEntity.BillingStandardRoundingMethodKey, (int)method), ((string)UserPreferenceEntity.BillingStandardRoundingIncrement, 5m));
            // Preferences are set before the firm is opened, so Round sees them.
            firm.Open();
            var round = typeof(SelectionPresenter).GetMethod("Round", BindingFlags.NonPublic | BindingFlags.Static);
            Assert.Equal((decimal?)billed, round.Invoke(null, new object[] { (decimal?)102m }));
        }
    }
}
