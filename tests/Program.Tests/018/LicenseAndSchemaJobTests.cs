/*
 * Tests license data built with one practice product entry, the absence of shipped trial licenses,
 * how an unsigned license read from a blank buffer reports itself, and the XML schema the request
 * processor writes. NewData gives each test its own PracticeLicenseData, so a license added in one
 * test stays out of the others.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using TelveTro.Common.License;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.License;
using Xunit;

namespace Program.Tests.P018
{
    public class LicenseAndSchemaJobTests
    {
        /// <summary>
        /// This one array is handed both to the product entry and to the license reader, so the
        /// license is read with the same key the data was set up with.
        /// </summary>
        private static readonly sbyte[] Key = { 1, 2, 3, 4, 5, 6, 7 };

        private static PracticeLicenseData NewData() =>
            new PracticeLicenseData(new[] { new ProductInformation(PracticeProductInformation.PracticeProductCode, "Practice", Key, true, null) });

        /// <summary>
        /// Each of the three product codes is expected to have no trial license, so
        /// RetrieveTrialLicense returns null for each.
        /// </summary>
        [Theory]
        [InlineData("PRAC")]
        [InlineData("ONPRC")]
        [InlineData("CM")]
        public void NoTrialLicenceIsShipped(string productCode)
        {
            Assert.Null(PracticeLicenseData.RetrieveTrialLicense(productCode));
        }

        [Fact]
        public void WithoutALicencePracticeIsNotEnabled()
        {
            // No license has been added yet, so every enabled flag is expected to be false.
            var data = NewData();
            Assert.False(data.IsPracticeEnabled);
            Assert.False(data.IsClientManagementEnabled);
            Assert.False(data.IsStaffManagementEnabled);
        }

        [Fact]
        public void AnExpiredUnsignedLicenceReadsAsExpired()
        {
            // A 512-byte buffer of spaces with ASCII text copied in at offsets 0 and 298. It
            // carries no signature, so Valid is expected false while Expired is expected true.
            var bytes = Enumerable.Repeat((byte)' ', 512).ToArray();
            Encoding.ASCII.GetBytes("SAMPLE FIRM").CopyTo(bytes, 0);
            Encoding.ASCII.GetBytes("010120").CopyTo(bytes, 298);
            var license = new ZenlelixLicense(bytes, Key);
            var data = NewData();

            Assert.False(license.Valid);
            Assert.True(license.Expired);
            // Only after AddLicense does the data report the practice product as expired, and not
            // as a trial.
            data.AddLicense(PracticeProductInformation.PracticeProductCode, license);
            Assert.True(data.IsPracticeExpired);
            Assert.False(data.IsPracticeTrial);
        }

        [Fact]
        public void RequestSchemaListsPersistedTablesWithoutVersioningColumns()
        {
            var text = new StringBuilder();
            // The using block disposes the writer, which flushes the whole document into the
            // builder before it is parsed.
            using (var writer = XmlWriter.Create(text))
                RequestProcessor.GenerateSchema(writer);
            var schema = XElement.Parse(text.ToString());

            Assert.Equal("schema", schema.Name.LocalName);
            var client = schema.Element(ClientEntity._TableName);
            Assert.NotNull(client);
            Assert.NotNull(client.Element(ClientEntity.ClientId));
            // Versioning columns are expected to be left out of every table element.
            Assert.Empty(schema.Descendants("row_version"));
            Assert.Empty(schema.Descendants("update__staff_KEY"));
        }
    }
}
