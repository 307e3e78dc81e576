using System;
using System.Globalization;
using System.IO;
using System.Linq;
using TelveTro.Common;
using TelveTro.PracticeMobileCs.Support;
using Xunit;

namespace Program.Tests.P024
{
    /// <summary>The add-in's saved configuration and the rules a data session checks before it asks any server.</summary>
    public class DataSessionAndConfigurationTests
    {
        private static PrcsDatasourceConfiguration Sample() => new PrcsDatasourceConfiguration
        {
            ServerName = "SQL1", CatalogName = "Smith", StaffId = "JS", StaffPassword = "s3cret!", BrandId = "DT", AllowSchemaUpdates = true
        };

        [Fact]
        public void ASavedConfigurationReadsBackWithThePasswordStoredEncrypted()
        {
            string xml = PrcsDatasourceConfiguration.SerializeXml(Sample());
            var back = PrcsDatasourceConfiguration.DeserializeXml(xml);

            Assert.DoesNotContain("s3cret!", xml);
            Assert.Equal("s3cret!", back.StaffPassword);
            Assert.Equal("SQL1", back.ServerName);
            Assert.Equal("Smith", back.CatalogName);
            Assert.Equal("JS", back.StaffId);
            Assert.Equal("DT", back.BrandId);
            Assert.True(back.AllowSchemaUpdates);
            Assert.Equal("en-US", back.Language.Name);
        }

        [Fact]
        public void AClearTextPasswordLanguageAndBrandWrittenByHandAreTakenIn()
        {
            const string xml = "<PrcsDatasourceConfiguration xmlns:i=\"http://www.w3.org/2001/XMLSchema-instance\">" +
                "<CatalogName>Jones</CatalogName><StaffId>AB</StaffId><StaffPassword>pw</StaffPassword>" +
                "<Language>fr-CA</Language><Brand>DPM</Brand></PrcsDatasourceConfiguration>";

            var configuration = PrcsDatasourceConfiguration.DeserializeXml(xml);

            Assert.Equal("pw", configuration.StaffPassword);
            Assert.NotEqual("pw", configuration.EncryptedStaffPassword);
            Assert.Equal("fr-CA", configuration.Language.Name);
            Assert.Equal("DPM", configuration.BrandId);
            Assert.Null(configuration.ServerName);
            Assert.False(configuration.AllowSchemaUpdates);
        }

        [Fact]
        public void AnEmptyPasswordIsStoredEmpty()
        {
            var configuration = new PrcsDatasourceConfiguration { StaffPassword = null };
            Assert.Equal(string.Empty, configuration.EncryptedStaffPassword);
            Assert.Equal(string.Empty, configuration.StaffPassword);
        }

        [Fact]
        public void AConfigurationThatIsNotOneIsRefused()
        {
            Assert.ThrowsAny<Exception>(() => PrcsDatasourceConfiguration.DeserializeXml("<Other/>"));
            Assert.ThrowsAny<Exception>(() => PrcsDatasourceConfiguration.DeserializeXml("not xml"));
        }

        private static string NewFolder()
        {
            string path = Path.Combine(Path.GetTempPath(), "p024-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(path);
            return path;
        }

        /// <summary>In VO mode the licences and app data are under the firm folder: without them no session starts,
        /// and the brand set up on the way reads this part's brand strings.</summary>
        [Theory]
        [InlineData("CS")]
        [InlineData("DT")]
        [InlineData("DPM")]
        public void AVoSessionWithoutItsFirmFoldersFailsBeforeAnyServerIsAsked(string brandId)
        {
            bool assert = LanguageProvider.AssertOnIncorrectUse;
            string brand = BrandManager.BrandId;   // the session registers its brand process-wide; later tests (070's brand-chosen layouts) need the one before
            var brandStrings = BrandManager.ResourceManager;
            var languages = BrandManager.SupportedLanguages.ToArray();
            string network = NewFolder(), firm = NewFolder();
            try
            {
                // The VO session appends "\Practice CS" to the network folder; both spellings exist so the path resolves here.
                Directory.CreateDirectory(network + @"\Practice CS");
                Directory.CreateDirectory(Path.Combine(network, "Practice CS"));
                var configuration = Sample();
                configuration.BrandId = brandId;

                // No app data folder under the firm folder.
                Assert.Throws<DirectoryNotFoundException>(() => new DataSession(network, firm, configuration, "CSP", "Test"));
                Assert.Equal("Practice", BrandManager.GetProductName(CultureInfo.GetCultureInfo("en-US")));

                // App data present, licence folder missing: the licence service refuses before any login.
                Directory.CreateDirectory(Path.Combine(firm, "Practice CS Data"));
                var e = Assert.ThrowsAny<Exception>(() => new DataSession(network, firm, configuration, "CSP", "Test"));
                Assert.Contains("License", e.ToString());
            }
            finally
            {
                LanguageProvider.AssertOnIncorrectUse = assert;
                BrandManager.Register(brand, brandStrings, languages);
                Directory.Delete(network, true);
                Directory.Delete(firm, true);
            }
        }
    }
}
