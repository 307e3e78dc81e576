/*
 * Tests reading a data location file, catalogue reads and the application name. LocationFolder
 * writes a location file into a fresh folder, and DBPath builds its index and data database names
 * from the root that file gives. Reader hands the catalogue manager that DBPath but throws
 * whenever it is asked for a SQL connection.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using Xunit;
using zenvovia;

namespace Program.Tests.P045
{
    public class DataLocationTests
    {
        /// <summary>
        /// Each call makes a new GUID-named folder, so no two tests share a location file; the file
        /// holds two "key: value" lines ending in CRLF.
        /// </summary>
        private static string LocationFolder(string dbname)
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "zfcdb.dat"), "dbmsServerInstance: DBHOST\\CABINET\r\ndbname: " + dbname + "\r\n");
            return folder;
        }

        private sealed class Reader : IItemDataSet_Reader
        {
            private readonly DBPath _path;
            public Reader(DBPath path) { _path = path; }
            public SqlConnection sql_connection() => throw new InvalidOperationException("no server here");
            public long client_list_key() => 5;
            public DBPath data_path() => _path;
        }

        [Fact]
        public void ADataLocationFileNamesTheServerInstanceAndTheIndexAndDataDatabases()
        {
            var folder = LocationFolder("main");
            var path = new DBPath(folder, "42");

            Assert.Equal("DBHOST\\CABINET", path.instance());
            // With root "main" the index database is "fcs_main". Data database 0 carries no number
            // ("fcsd_main") while 2 puts it after the prefix ("fcsd2_main"); data_database_index
            // reverses this and gives -1 for the index name.
            Assert.Equal("fcs_main", path.index_database());
            Assert.Equal("fcsd_main", path.data_database(0));
            Assert.Equal("fcsd2_main", path.data_database(2));
            Assert.Equal(0, DBPath.data_database_index("fcsd_main"));
            Assert.Equal(2, DBPath.data_database_index("fcsd2_main"));
            Assert.Equal(-1, DBPath.data_database_index("fcs_main"));
            // == compares by value: true for the same folder and second argument, false once that
            // argument differs.
            Assert.True(path == new DBPath(folder, "42"));
            Assert.False(path == new DBPath(folder, "43"));
        }

        [Fact]
        public void AMissingLocationFileOrADatabaseRootWithOtherCharactersIsRejected()
        {
            var missing = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            var noFile = Assert.Throws<Exception>(() => new DBPath(missing, "1"));
            // The root "a-b" is refused because of its hyphen; fix_database_name turns it into
            // "a_b".
            var badRoot = Assert.Throws<Exception>(() => new DBPath(LocationFolder("a-b"), "1"));

            Assert.Equal("\"" + missing + "\" is not a valid database location.", noFile.Message);
            Assert.Contains("\"a-b\"", badRoot.Message);
            Assert.Equal("a_b", DBPath.fix_database_name("a-b"));
        }

        [Fact]
        public void AWholeClientReadStartsFromAnEmptyCatalogueWithoutAskingTheServer()
        {
            var reader = new Reader(new DBPath(LocationFolder("cache"), "7"));
            var manager = ItemDataSet_Manager.inst();

            // Each read comes back empty or null. A sql_connection call that the manager did not
            // catch would throw and fail the test.
            Assert.Empty(manager.item_children_rows(reader, 0, "DRAWER"));
            Assert.Null(manager.item_row(reader, 0));
            Assert.Empty(manager.item_attributes_rows(reader, 0));
        }

        [Fact]
        public void TheApplicationNameComesFromTheHostOrDefaultsToTheProductName()
        {
            var info = new ApplicationInfo();
            // init returns 0 when a name is listed with no value and 1 otherwise. With no names,
            // the default name applies, and a supplied value replaces it.
            Assert.Equal(0, info.init(new[] { "ApplicationName" }, new object[0]));
            Assert.Equal(1, info.init(new string[0], new object[0]));
            Assert.Equal("FileCabinet CS", ApplicationInfo.applicationName());
            Assert.Equal(1, info.init(new[] { "ApplicationName" }, new object[] { "Practice CS" }));
            Assert.Equal("Practice CS", ApplicationInfo.applicationName());
            // Puts the static name back to its default so later tests start from it.
            info.init(new string[0], new object[0]);
        }
    }
}
