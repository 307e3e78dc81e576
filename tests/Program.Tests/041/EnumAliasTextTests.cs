using System.Data;
using System.Linq;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema.Enumerations;
using Xunit;

namespace Program.Tests.P041
{
    public class EnumAliasTextTests
    {
        /// <summary>A lookup built from an enum whose members have other names lists each stored value once, under the member's own name.</summary>
        [Fact]
        public void LedgerEntryTypesAreListedOnceUnderTheirOwnNames()
        {
            var table = EnumCache.GetEnumDataSource("Ledger_Entry_Type", typeof(LedgerEntryType));
            var key = table.PrimaryKey.Single();

            var check = table.Rows.Cast<DataRow>().Single(r => (int)System.Convert.ChangeType(r[key], typeof(int)) == (int)LedgerEntryType.Check);
            Assert.Equal(EnumCache.GetTranslatedEnumDescription(LedgerEntryType.Check), check["description"]);
            Assert.Equal("Check", EnumCache.GetEnumDescription(LedgerEntryType.Payment));
            Assert.Equal("CreditCardReturn", EnumCache.GetEnumDescription(LedgerEntryType.CreditCardRefund));
        }
    }
}
