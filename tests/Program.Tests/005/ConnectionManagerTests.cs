/*
 * Tests ConnectionManager against a DataSource.xml written into a fresh temporary folder, which is
 * passed as both folders to the constructor. The XML lists data sources by id, each with a server,
 * an optional catalog and an optional disconnected flag. The tests read back connection strings,
 * server names and the source list. They expect unknown ids to raise DataSourceNotFoundException,
 * an empty list to give no firms, and the constructor to check its folders.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Online;
using Xunit;

namespace Program.Tests.P005
{
    public class ConnectionManagerTests : IDisposable
    {
        /// <summary>
        /// A GUID makes the folder unique to each test-class instance, and xUnit creates a new
        /// instance for each test, so tests never share files. Dispose deletes the folder and its
        /// contents.
        /// </summary>
        private readonly string _folder = Path.Combine(Path.GetTempPath(), "p005-" + Guid.NewGuid().ToString("N"));

        public ConnectionManagerTests()
        {
            Directory.CreateDirectory(_folder);
        }

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        private ConnectionManager Manager(string dataSourceRows)
        {
            // The rows are wrapped in the root element. Passing an empty string gives a root with
            // no data sources.
            File.WriteAllText(Path.Combine(_folder, "DataSource.xml"), "<Data_Sources>" + dataSourceRows + "</Data_Sources>");
            return new ConnectionManager(_folder, _folder, VersionMode.OpenCurrentOrUpgradeToCurrent);
        }

        /// <summary>
        /// Source 1 has a named instance and a catalog. Source 2 has no catalog and is marked
        /// disconnected, which the list query in a later test counts.
        /// </summary>
        private const string TwoSources =
            "<Data_Source><id>1</id><server>SRV1\\INST</server><catalog>CSP_Firm</catalog></Data_Source>" +
            "<Data_Source><id>2</id><server>SRV2</server><disconnected>true</disconnected></Data_Source>";

        [Fact]
        public void DataSourceXmlGivesAnIntegratedSecurityConnectionStringPerDataSource()
        {
            // Parsing the string with SqlConnectionStringBuilder lets the test check each part
            // without depending on key order or spelling.
            var builder = new SqlConnectionStringBuilder(Manager(TwoSources).GetConnectionString(1, null));

            Assert.Equal("SRV1\\INST", builder.DataSource);
            Assert.Equal("CSP_Firm", builder.InitialCatalog);
            Assert.True(builder.IntegratedSecurity);
        }

        [Fact]
        public void AGivenCatalogWinsAndServersAreFoundById()
        {
            ConnectionManager manager = Manager(TwoSources);

            // A catalog passed in replaces the one stored for source 1.
            Assert.Equal("Other", new SqlConnectionStringBuilder(manager.GetConnectionString(1, "Other")).InitialCatalog);
            Assert.Equal("SRV2", manager.GetServerName(2));
            // DataTable.Select filters the rows; only source 2 has disconnected set to true, so
            // exactly one row matches.
            Assert.Single(manager.OpenDataSourceList().Tables["Data_Source"].Select("disconnected = True"));
        }

        [Fact]
        public void AnUnknownDataSourceIdIsRefused()
        {
            ConnectionManager manager = Manager(TwoSources);

            Assert.Throws<DataSourceNotFoundException>(() => manager.GetConnectionString(9, null));
            Assert.Throws<DataSourceNotFoundException>(() => manager.GetServerName(9));
        }

        [Fact]
        public void WithNoDataSourcesTheFirmListIsEmpty()
        {
            var firms = Manager(string.Empty).ListFirms(null, null, new Version(1, 0));

            // The Firm_List table is expected to exist even when there are no data sources, with
            // zero rows.
            Assert.Equal(0, firms.Tables["Firm_List"].Rows.Count);
        }

        [Fact]
        public void TheFoldersMustBeGivenAndExist()
        {
            // A null first folder gives ArgumentNullException, and a second folder that does not
            // exist gives DirectoryNotFoundException.
            Assert.Throws<ArgumentNullException>(() => new ConnectionManager(null, _folder, VersionMode.OpenCurrentOrUpgradeToCurrent));
            Assert.Throws<DirectoryNotFoundException>(() => new ConnectionManager(_folder, Path.Combine(_folder, "missing"), VersionMode.OpenCurrentOrUpgradeToCurrent));
        }
    }
}
