/*
 * Opens a HistoricalDataForm bound to ErrorDataSet and shapes its grid when the form raises layout
 * events. Every column is hidden, then only those listed for each table by
 * HistoricalDataExtension.GetColumnList are shown, in list order. Child bands are grouped by
 * PrimaryGroup, SubGroup and SubGroup2, and group rows get a pluralized count description.
 * Printing uses the grid captured during layout, and ErrorDataSet must be set before the dialog is
 * shown.
 */
namespace TelveTro.Practice.Presentation.Setup.DeleteDetails {
    using System.Data;
    using System.Linq;
    using System.Windows.Forms;
    using TelveTro.Common;
    using TelveTro.Practice.Controls.Extensions;
    using Infragistics.Win.UltraWinGrid;
    using JetBrains.Annotations;

    public class HistoricalRelatedDataPresenter {
        public DataSet ErrorDataSet { get; set; }

        public DialogResult ShowRelatedDataDialog(string message, IWin32Window owner, HistoricalDataForm.Mode formMode = HistoricalDataForm.Mode.Historical) {
            UltraGrid grid;
            using (var view = new HistoricalDataForm {ErrorMessage = message, FormMode = formMode}) {
                // The grid is captured by the layout handler's closure. If printing is requested
                // before layout ran, grid is still null and Print does nothing.
                grid = null;
                view.GridInitializeLayout += (sender1, e1) => {
                    grid = (UltraGrid)sender1;
                    InitializeLayOut(grid);
                };
                view.GridInitializeGroupByRow += (sender1, e1) => { 
                    InitializeGroupByRow(e1.Row);
                };
                view.PrintGrid += (sender1, e1) => Print(grid);
                // Handlers are attached first, so layout events raised once the data source is
                // bound reach them.
                view.ErrorDataSource = ErrorDataSet;

                return view.ShowDialog(owner);
            }
        }

        private static void InitializeGroupByRow(UltraGridGroupByRow row) {
            var rowCount = row.Rows.Count;
            // The resource variant is chosen by count, then filled with the group's display text
            // and the count. For example, 3 rows under the value Jobs yields the plural form
            // formatted with Jobs and 3.
            row.Description = StringFormatter.Format(Pluralizer.Pluralize(SetupStrings.ResourceManager, rowCount, "HistoricalRelatedDataPresenter_GroupByRowDescription", Formatter.CurrentUICulture), row.ValueAsDisplayText, rowCount.ToString(Formatter.CurrentCulture));
        }

        private void InitializeLayOut(UltraGridBase grid) {
            if (grid != null) {
                // Band 0 is the master band, and its key doubles as the table name for the column
                // list.
                var masterBand = grid.DisplayLayout.Bands[0];

                LayoutColumns(masterBand, masterBand.Key);

                // Each relation name is expected to match a child band key, and a null
                // ErrorDataSet fails here.
                foreach (DataRelation relation in ErrorDataSet.Relations) {
                    var band = grid.DisplayLayout.Bands[relation.RelationName];

                    if (band.Columns.Exists("PrimaryGroup")) {
                        // The arguments mean ascending and group-by. Adding the columns in the
                        // order PrimaryGroup, SubGroup, SubGroup2 nests the groups in that order,
                        // and the empty caption leaves only the value in the group header.
                        band.SortedColumns.Add("PrimaryGroup", false, true);

                        var bandColumn = band.Columns["PrimaryGroup"];
                        bandColumn.Header.Caption = string.Empty;
                        bandColumn.GroupByMode = GroupByMode.Text;
                    }

                    if (band.Columns.Exists("SubGroup")) {
                        band.SortedColumns.Add("SubGroup", false, true);

                        var bandColumn = band.Columns["SubGroup"];
                        bandColumn.Header.Caption = string.Empty;
                        bandColumn.GroupByMode = GroupByMode.Text;
                    }

                    if (band.Columns.Exists("SubGroup2")) {
                        band.SortedColumns.Add("SubGroup2", false, true);

                        var bandColumn = band.Columns["SubGroup2"];
                        bandColumn.Header.Caption = string.Empty;
                        bandColumn.GroupByMode = GroupByMode.Text;
                    }

                    LayoutColumns(band, relation.ChildTable.TableName);
                }

                grid.DisplayLayout.Rows.ExpandAll(false);
            }
        }

        /// <summary>
        /// With no list for the table, the band keeps its default columns. Listed keys missing from
        /// the band are skipped without taking a position: for [A, B, C] with B absent, A gets 0
        /// and C gets 1.
        /// </summary>
        private static void LayoutColumns(UltraGridBand gridBand, [NotNull]string tableName) {
            var source = HistoricalDataExtension.GetColumnList(tableName);
            if (source == null)
                return;

            int visibleIndex = 0;
            foreach (var column in gridBand.Columns) {
                column.Hidden = true;
            }

            foreach (var column in source) {
                string key = column.Key;
                if (gridBand.Columns.Exists(key)) {
                    var ultraGridColumn = gridBand.Columns[key];
                    if (ultraGridColumn != null) {
                        ultraGridColumn.Hidden = false;
                        ultraGridColumn.Header.VisiblePosition = visibleIndex++;
                        ultraGridColumn.Header.Caption = column.Caption;

                        // This runs after caption and position are set, so the delegate can
                        // override either.
                        if (column.InitializeColumn != null)
                            column.InitializeColumn(ultraGridColumn);
                    }
                }
            }
        }

        private static void Print(UltraGrid grid) {
            if (grid != null) {
                grid.PrintPreviewSafely(RowPropertyCategories.All);
            }
        }
    }
}
