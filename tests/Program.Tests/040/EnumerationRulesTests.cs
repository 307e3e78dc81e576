/*
 * Checks the extension methods on the schema enumerations: the category and normal sign of ledger
 * entry types, which tracking descriptions are open or closed, and the reflected list of enums
 * used as database lookups.
 */
using System;
using System.Linq;
using TelveTro.PracticeSchema.Enumerations;
using Xunit;

namespace Program.Tests.P040
{
    public class EnumerationRulesTests
    {
        [Fact]
        public void LedgerEntryTypesFallIntoTheirCategoriesWithTheirSigns()
        {
            Assert.True(LedgerEntryType.Check.IsReceipt());
            Assert.True(LedgerEntryType.WriteOff.IsAdjustment());
            Assert.False(LedgerEntryType.Invoice.IsReceiptOrAdjustment());
            // Cash normally carries a negative sign and a debit memo a positive one.
            Assert.Equal(-1, LedgerEntryType.Cash.NormalSign());
            Assert.Equal(1, LedgerEntryType.DebitMemo.NormalSign());
            // A value outside the enum is rejected rather than given a default category.
            Assert.Throws<ArgumentOutOfRangeException>(() => ((LedgerEntryType)(-99)).GetCategory());
        }

        [Fact]
        public void OnlyCancelledAndCompletedTrackingDescriptionsAreClosed()
        {
            Assert.True(TrackingDescription.Completed.IsClosed());
            // These overloads take the raw stored integer, and a null value counts as not open.
            Assert.False(TrackingDescriptionExtensions.IsOpen(null));
            Assert.False(TrackingDescriptionExtensions.IsOpen((int)TrackingDescription.Cancelled));
            Assert.True(TrackingDescriptionExtensions.IsSystemDescription(997));
        }

        [Fact]
        public void DatabaseEnumTypesAreTheEnumsOfTheEnumerationsNamespace()
        {
            var types = EnumerationUtils.GetDatabaseEnumTypes().ToList();
            Assert.Contains(typeof(LedgerEntryType), types);
            // Every type returned must be an enum.
            Assert.All(types, t => Assert.True(t.IsEnum));
        }
    }
}
