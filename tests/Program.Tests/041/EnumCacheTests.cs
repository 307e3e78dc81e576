/*
 * Tests EnumCache, which builds lookup DataTables from enum types and caches both the tables and
 * the member descriptions. The tests cover the table's shape, reuse of cached results, where a
 * description comes from, mapping table names back to enums, and argument checks.
 */
using System;
using System.Data;
using System.Linq;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema.Enumerations;
using Xunit;

namespace Program.Tests.P041
{
    public class EnumCacheTests
    {
        [Fact]
        public void ListsAnEnumsValuesWithTheirTexts()
        {
            var table = EnumCache.GetEnumDataSource("Contact_Phone_Type", typeof(ContactPhoneType));

            Assert.Equal("Contact_Phone_Type", table.TableName);
            Assert.NotNull(table.DataSet);
            // Distinct is needed because members that are aliases share a value, and the table
            // holds one row per stored value.
            Assert.Equal(Enum.GetValues(typeof(ContactPhoneType)).Cast<ContactPhoneType>().Distinct().Count(), table.Rows.Count);
            var key = Assert.Single(table.PrimaryKey);
            // Find needs the key converted to the key column's own type, which need not be int.
            var mobile = table.Rows.Find(Convert.ChangeType((int)ContactPhoneType.Mobile, key.DataType));
            Assert.NotNull(mobile);
            Assert.Equal(EnumCache.GetTranslatedEnumDescription(ContactPhoneType.Mobile), mobile["description"]);
            Assert.All(table.Rows.Cast<DataRow>(), row => Assert.False(string.IsNullOrEmpty(row["description"] as string)));
        }

        [Fact]
        public void TablesAndTextsAreCached()
        {
            var first = EnumCache.GetEnumDataSource("Contact_Email_Type", typeof(ContactEmailType));
            // A differently cased table name returns the same instance, so the cache lookup
            // ignores case.
            Assert.Same(first, EnumCache.GetEnumDataSource("CONTACT_EMAIL_TYPE", typeof(ContactEmailType)));
            // Same checks reference identity, so the description string is cached rather than
            // rebuilt.
            Assert.Same(EnumCache.GetEnumDescription(ContactEmailType.Email2), EnumCache.GetEnumDescription(ContactEmailType.Email2));
        }

        [Fact]
        public void TextComesFromTheDescriptionAttributeOrTheName()
        {
            // A Description attribute's text is used when it is present.
            Assert.Equal("UltraTax CS", EnumCache.GetEnumDescription(DatasharingApplication.UltraTaxCS));
            Assert.False(string.IsNullOrEmpty(EnumCache.GetEnumDescription(ContactPhoneType.Pager)));
            Assert.Equal(EnumCache.GetTranslatedEnumDescription(ContactPhoneType.Pager), ContactPhoneType.Pager.GetTranslatedEnumDescription());
        }

        [Fact]
        public void TableNamesMapToTheirEnums()
        {
            // The lookup from a table name to its enum ignores case.
            Assert.Equal(typeof(ContactPhoneType), EnumCache.GetEnumType("contact_phone_type"));
            // Unknown and null names return null instead of throwing.
            Assert.Null(EnumCache.GetEnumType("No_Such_Table"));
            Assert.Null(EnumCache.GetEnumType(null));
        }

        [Fact]
        public void RejectsWhatIsNotAnEnum()
        {
            // A type that is not an enum is rejected.
            Assert.Throws<ArgumentException>(() => EnumCache.GetEnumDataSource("Staff", typeof(string)));
            Assert.Throws<ArgumentNullException>(() => EnumCache.GetEnumDataSource(null, typeof(ContactPhoneType)));
            Assert.Throws<ArgumentNullException>(() => EnumCache.GetEnumDescription(null));
        }
    }
}
