/*
 * Tests DataRowWrapper models, ModelList and ModelCollection against plain DataTables. ClientModel
 * maps Name and Fee to the name and fee columns through the typed get and set helpers. ClientTable
 * builds a client table with a key that counts up from 1, a name defaulting to "" and a non-null
 * fee defaulting to 0. The tests cover reading and writing the row, cancelling an edit, caching
 * values set before a row is attached, list order and deletion events, culture-independent reads
 * of double columns, detaching, and enumeration of a table-backed collection that also holds added
 * models.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Models;
using Xunit;

namespace Program.Tests.P061
{
    public class ModelTests
    {
        public class ClientModel : DataRowWrapper
        {
            public string Name { get => GetValue_String("name"); set => SetValue_String("name", value); }
            public decimal Fee { get => GetValue_Decimal("fee"); set => SetValue_Decimal("fee", value); }
        }

        internal static DataTable ClientTable()
        {
            var t = new DataTable("client");
            // With AutoIncrement, Rows.Add(null, ...) gets key 1, then 2.
            t.Columns.Add("client_KEY", typeof(int)).AutoIncrement = true;
            t.Columns["client_KEY"].AutoIncrementSeed = 1;
            t.Columns.Add("name", typeof(string)).DefaultValue = "";
            t.Columns.Add("fee", typeof(decimal)).DefaultValue = 0m;
            t.Columns["fee"].AllowDBNull = false;
            t.PrimaryKey = new[] { t.Columns["client_KEY"] };
            return t;
        }

        [Fact]
        public void AModelReadsAndWritesItsRowAndUndoesAnOpenEdit()
        {
            var table = ClientTable();
            var row = table.Rows.Add(null, "Acme", 12.5m);
            // AcceptChanges leaves the row Unchanged, so the Modified state after the Fee write
            // comes from the model.
            table.AcceptChanges();
            var model = new ClientModel { DataSourceRow = row };

            Assert.Equal("Acme", model.Name);
            Assert.Equal(12.5m, model.Fee);
            model.Fee = 20m;
            Assert.Equal(20m, row["fee"]);
            Assert.Equal(DataRowState.Modified, row.RowState);

            table.AcceptChanges();
            model.BeginEdit();
            model.Name = "Beta";
            Assert.Equal("Beta", model.Name);
            // CancelEdit restores "Acme" and returns the row to Unchanged.
            model.CancelEdit();
            Assert.Equal("Acme", model.Name);
            Assert.Equal(DataRowState.Unchanged, row.RowState);

            // Values set with no row are cached, then land in the row that is attached later.
            var fresh = new ClientModel { Name = "Gamma", Fee = 3m };
            var newRow = table.NewRow();
            fresh.AttachNewDataSourceRowToModel(newRow);
            Assert.Equal("Gamma", newRow["name"]);
            Assert.Equal(3m, newRow["fee"]);
        }

        [Fact]
        public void AttachingNeedsARowAndCachedValues()
        {
            var table = ClientTable();
            // Attaching needs a row, and it needs cached values: a model with no values set throws
            // too. A model with no row reports that it deleted nothing.
            Assert.Throws<ArgumentException>(() => new ClientModel { Name = "x" }.AttachNewDataSourceRowToModel(null));
            Assert.Throws<ArgumentException>(() => new ClientModel().AttachNewDataSourceRowToModel(table.NewRow()));
            Assert.False(new ClientModel().DeleteRecord());
        }

        [Fact]
        public void AModelListReportsDeletionsAndKeepsOrder()
        {
            var a = new ClientModel { Name = "a" };
            var c = new ClientModel { Name = "c" };
            var list = new ModelList<ClientModel>(new[] { a, c });
            var deleted = new List<string>();
            list.ItemDeleted += (s, e) => deleted.Add(e.Data.Name);

            var b = new ClientModel { Name = "b" };
            // The comparison tells Add which of two models comes first, so b lands between a and
            // c.
            list.Add(b, (x, y) => string.CompareOrdinal(((ClientModel)x).Name, ((ClientModel)y).Name) < 0);
            Assert.Equal(new[] { "a", "b", "c" }, new[] { list[0].Name, list[1].Name, list[2].Name });

            // RemoveItems raises ItemDeleted once for each removed model, so deleted becomes [b].
            list.RemoveItems(m => m.Name == "b");
            Assert.Equal(new[] { "b" }, deleted);

            // With this option, a and c are cleared without events, so deleted keeps one entry.
            list.Clear(ModelListClearOptions.ClearOptions.DontFireItemDeleted);
            Assert.Single(deleted);

            list.Import(new[] { a, c });
            list.Clear();
            // A plain Clear raises ItemDeleted for each model in list order, so deleted becomes b,
            // a, c.
            Assert.Equal(new[] { "b", "a", "c" }, deleted);
        }

        public class HoursModel : DataRowWrapper
        {
            public decimal Hours => GetValue_Decimal("hours");
            public decimal? Budget => GetValue_NullableDecimal("budget");
        }

        [Fact]
        public void ADoubleColumnReadsAsTheSameDecimalInACommaCulture()
        {
            var table = new DataTable("entry");
            table.Columns.Add("hours", typeof(double)).AllowDBNull = false;
            table.Columns.Add("budget", typeof(double));
            var model = new HoursModel { DataSourceRow = table.Rows.Add(1.5, 2.25) };

            var culture = Formatter.CurrentCulture;
            // de-DE uses a comma as the decimal separator; the values must still read as 1.5 and
            // 2.25. The finally block restores the shared Formatter culture.
            Formatter.InitializeCurrentCulture(new CultureInfo("de-DE"));
            try
            {
                Assert.Equal(1.5m, model.Hours);
                Assert.Equal(2.25m, model.Budget);
            }
            finally
            {
                Formatter.InitializeCurrentCulture(culture);
            }
        }

        [Fact]
        public void AnEmptyNameIsDetachedAndUnsetNullableFieldsAttachAsEmpty()
        {
            var table = ClientTable();
            table.Columns.Add("office_KEY", typeof(int));
            // Key auto-assigned, name DBNull, fee 12.5, office 3.
            var model = new ClientModel { DataSourceRow = table.Rows.Add(null, DBNull.Value, 12.5m, 3) };

            model.DetachDataSourceRowFromModel();
            // After detaching, the DBNull name reads as null while the fee keeps its value.
            Assert.Null(model.Name);
            Assert.Equal(12.5m, model.Fee);

            var fresh = new ClientModel { Name = "Gamma" };
            var newRow = table.NewRow();
            // With true, fields that were never set are written as DBNull, so office_KEY is empty
            // rather than left alone.
            fresh.AttachNewDataSourceRowToModel(newRow, true);
            Assert.Equal("Gamma", newRow["name"]);
            Assert.Equal(DBNull.Value, newRow["office_KEY"]);
        }

        [Fact]
        public void ACollectionOfAViewAndAddedModelsLeavesTheAddedModelsAlone()
        {
            var table = ClientTable();
            table.Rows.Add(null, "Acme", 1m);
            var added = new ClientModel { Name = "Beta" };
            var collection = new ModelCollection<ClientModel>();
            collection.SetDataSource(table, "");
            collection.Add(added);

            // Models from table rows come first, followed by the added model.
            Assert.Equal(new[] { "Acme", "Beta" }, collection.Select(m => m.Name).ToArray());
            // Enumerated again: the shared wrapper must not take over the added model's row.
            Assert.Equal(new[] { "Acme", "Beta" }, collection.Select(m => m.Name).ToArray());
            // The added model must still have no row after two enumerations.
            Assert.Null(added.DataSourceRow);
            Assert.True(collection.Contains(collection[0]));
        }
    }
}
