/*
 * Five tests check PresenterViewBase.IsDirty over a one-table client DataSet whose changes have
 * been accepted. Edits, deletes, added rows that gain values, and a blank field that is filled all
 * make the presenter dirty. An explicitly set IsDirty value overrides the dataset until
 * ResetUseUberDataSetForIsDirty is called. Each test builds a fresh dataset, so no state carries
 * between them.
 */
using System.Data;
using TelveTro.Practice.AppCommon;
using Xunit;

namespace Program.Tests.P021
{
    public class PresenterViewBaseTests
    {
        /// <summary>
        /// AcceptChanges leaves client 1 "Acme" Unchanged, so whatever a test does afterwards is
        /// the only pending change.
        /// </summary>
        private static DataSet Clients()
        {
            var ds = new DataSet("UberDataSet");
            var t = ds.Tables.Add("client");
            t.Columns.Add("client_KEY", typeof(int));
            t.Columns.Add("name");
            t.Rows.Add(1, "Acme");
            ds.AcceptChanges();
            return ds;
        }

        [Fact]
        public void AnEditedRowMakesThePresenterDirty()
        {
            var ds = Clients();
            var presenter = new PresenterViewBase(null) { UberDataSet = ds, PrimaryTableName = "client", PrimaryKeyFieldName = "client_KEY" };
            Assert.False(presenter.IsDirty);
            ds.Tables["client"].Rows[0]["name"] = "Acme Ltd";
            Assert.True(presenter.IsDirty);
        }

        [Fact]
        public void ADeletedRowMakesThePresenterDirty()
        {
            var ds = Clients();
            var presenter = new PresenterViewBase(null) { UberDataSet = ds, PrimaryTableName = "client", PrimaryKeyFieldName = "client_KEY" };
            ds.Tables["client"].Rows[0].Delete();
            Assert.True(presenter.IsDirty);
        }

        [Fact]
        public void ASetFlagWinsUntilReset()
        {
            var ds = Clients();
            // No primary table or key is given here, yet the reset still finds the edit.
            var presenter = new PresenterViewBase(null) { UberDataSet = ds };
            ds.Tables["client"].Rows[0]["name"] = "Acme Ltd";
            // The set value wins over the pending edit until the reset, after which IsDirty reads
            // the dataset again and sees the edit.
            presenter.IsDirty = false;
            Assert.False(presenter.IsDirty);
            presenter.ResetUseUberDataSetForIsDirty();
            Assert.True(presenter.IsDirty);
        }

        [Fact]
        public void AnAddedRowIsDirtyOnceItHoldsMoreThanTheColumnDefaults()
        {
            var ds = Clients();
            var presenter = new PresenterViewBase(null) { UberDataSet = ds, PrimaryTableName = "client", PrimaryKeyFieldName = "client_KEY" };
            var table = ds.Tables["client"];
            // A new row holding only column defaults is expected to count as clean after Add.
            var row = table.NewRow();
            table.Rows.Add(row);
            Assert.False(presenter.IsDirty);
            // Inside BeginEdit the value is only proposed, and the presenter is still expected to
            // see it as dirty before EndEdit.
            row.BeginEdit();
            row["name"] = "Beta";
            Assert.True(presenter.IsDirty);
            row.EndEdit();
            Assert.True(presenter.IsDirty);
        }

        [Fact]
        public void FillingABlankFieldMakesThePresenterDirty()
        {
            var ds = Clients();
            // Client 2 is accepted with a null name, so filling the blank is the only change.
            ds.Tables["client"].Rows.Add(2, null);
            ds.AcceptChanges();
            var presenter = new PresenterViewBase(null) { UberDataSet = ds };
            Assert.False(presenter.IsDirty);
            ds.Tables["client"].Rows[1]["name"] = "Beta";
            Assert.True(presenter.IsDirty);
        }
    }
}
