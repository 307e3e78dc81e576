using System;
using System.Data;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common;
using TelveTro.Practice.Presentation.ReceiptEntry;
using Xunit;

namespace Program.Tests.P001
{
    public class AppliedAmountTests
    {
        private static object Show(UltraGrid grid, string column, object value, ConversionDirection direction = ConversionDirection.OwnerToEditor)
        {
            // The filter is internal to the receipt entry screen; it is the one its grids put on their amount columns.
            var filter = (IEditorDataFilter)Activator.CreateInstance(
                typeof(ReceiptEntryScreen).Assembly.GetType("TelveTro.Practice.Presentation.ReceiptEntry.AppliedAmountDataFilter"), true);
            return filter.Convert(new EditorDataFilterConvertArgs(null, direction, value, typeof(string), grid.Rows[0].Cells[column]));
        }

        [Fact]
        public void AnAppliedAmountIsShownWithoutItsSign()
        {
            var applications = new DataTable("Ledger_Entry_Application");
            applications.Columns.Add("applied_amount", typeof(decimal));
            applications.Columns.Add("comments", typeof(string));
            applications.Rows.Add(-12.5m, "x");
            using (var grid = new UltraGrid { DataSource = applications })
            {
                grid.CreateControl();
                Assert.Equal(Formatter.FormatCurrencyWithoutSymbol(12.5m), Show(grid, "applied_amount", -12.5m));
                Assert.Equal(Formatter.FormatCurrencyWithoutSymbol(12.5m), Show(grid, "applied_amount", 12.5m));
                // Other columns, values that are no amount, and the way back to the data are left alone.
                Assert.Equal("x", Show(grid, "comments", "x"));
                Assert.Null(Show(grid, "applied_amount", null));
                Assert.Equal(-12.5m, Show(grid, "applied_amount", -12.5m, ConversionDirection.EditorToOwner));
            }
        }
    }
}
