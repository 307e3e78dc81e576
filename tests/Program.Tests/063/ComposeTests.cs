/*
 * Checks that DocumentFieldCollection keeps its name lookup right when a field is replaced by
 * index and when an unnamed field is added.
 */
using TelveTro.Practice.Billing.DetailBilling.Compose;
using Xunit;

namespace Program.Tests.P063
{
    public class ComposeTests
    {
        [Fact]
        public void AFieldReplacedByPositionOrAddedWithoutANameKeepsTheNameLookupRight()
        {
            var fields = new DocumentFieldCollection { new DocumentField { Name = "hours" }, new DocumentField { Name = "amount" } };
            var rate = new DocumentField { Name = "rate" };

            // Replacing index 0 drops the "hours" name and makes "rate" findable; the unnamed
            // field adds a third entry.
            fields[0] = rate;
            fields.Add(new DocumentField());

            Assert.False(fields.Contains("hours"));
            Assert.Same(rate, fields["rate"]);
            Assert.Equal(3, fields.Count);
        }
    }
}
