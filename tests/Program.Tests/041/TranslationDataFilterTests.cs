/*
 * Binds a one-column priority table to an UltraGrid, sets a translation filter on that column, and
 * checks the text the filter shows for a cell. An int key and an enum value both translate; null
 * and DBNull pass through unchanged.
 */
using System;
using System.Data;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Practice.Controls.Grid;
using TelveTro.PracticeSchema.Enumerations;
using Xunit;

namespace Program.Tests.P041
{
    public class TranslationDataFilterTests
    {
        [Fact]
        public void AnEnumColumnTranslatesKeysAndLeavesEmptyCellsAlone()
        {
            var table = new DataTable("Phone_Message");
            table.Columns.Add("priority_KEY", typeof(int));
            table.Rows.Add((int)Priority.Low);
            using (var grid = new UltraGrid { DataSource = table })
            {
                // Creating the control builds the display layout, so the band and its columns
                // exist.
                grid.CreateControl();
                var column = grid.DisplayLayout.Bands[0].Columns["priority_KEY"];
                column.SetTranslationDataFilter<Priority>(priority => "P:" + priority);
                // The filter is read from the column's text editor after SetTranslationDataFilter
                // has set it.
                var filter = ((UltraTextEditor)column.EditorComponent).DataFilter;
                Func<object, object> show = value => filter.Convert(
                    new EditorDataFilterConvertArgs(null, ConversionDirection.OwnerToEditor, value, typeof(string), grid.Rows[0].Cells[0]));

                Assert.Equal("P:Low", show((int)Priority.Low));
                Assert.Equal("P:High", show(Priority.High));
                Assert.Null(show(null));
                Assert.Equal(DBNull.Value, show(DBNull.Value));
            }
        }
    }
}
