/*
 * A user control showing staff rows in a grid, each with a Selected checkbox, with a context menu
 * to select all, deselect all or print the grid. The grid is bound through a BindingSource to the
 * _rows list. Callers change Rows and then call UpdateGrid to refresh the display. Ticking a
 * checkbox in a single row, or using either menu command, raises RowSelectedChanged so listeners
 * can follow the selection. PerformTranslation sets the column captions and menu texts for the
 * current culture.
 */
namespace TelveTro.Practice.Presentation.File.Export.Staff
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows.Forms;

    using Infragistics.Win.UltraWinGrid;

    using TelveTro.Common;
    using TelveTro.Common.Glossary;
    using TelveTro.Common.Settings.Client;
    using TelveTro.Practice.Controls.Extensions;
    using TelveTro.Practice.Presentation.Setup;
    using TelveTro.Practice.Resources;

    public partial class GridView : UserControl, IGridView<GridRow>, ITranslator
    {
        /// <summary>
        /// These keys must match the band and column names created in InitializeComponent.
        /// Otherwise the lookups in PerformTranslation and Grid_CellChange miss.
        /// </summary>
        private const string GridRowBandKey = "GridRow";
        private const string SelectedColumnKey = "Selected";
        private const string LastNameColumnKey = "LastName";
        private const string FirstNameColumnKey = "FirstName";
        private const string EmailColumnKey = "Email";
        private const string IDColumnKey = "ID";
        private const string SortColumnKey = "Sort";

        /// <summary>
        /// The one list instance bound to the grid. Rows returns it directly, so callers' edits
        /// show up after UpdateGrid.
        /// </summary>
        private readonly List<GridRow> _rows = new List<GridRow>();

        public GridView()
        {
            this.InitializeComponent();

            // Replaces the designer's typeof(GridRow) schema source with the live list. This must
            // follow InitializeComponent, which creates the binding source.
            _gridBindingSource.DataSource = Rows;

            if (!ZenlelixEnvironment.InVisualStudio)
            {
                // Saved grid settings are attached only at run time, not inside the Visual Studio
                // designer.
                _grid.GridSettings = new CommonGridSettings("File.Export.Staff");
            }
        }

        public void PerformTranslation()
        {
            var culture = Formatter.CurrentUICulture;

            var band = _grid.DisplayLayout.Bands[GridRowBandKey];

            // The hidden Key column gets no caption. The other captions come from the schema for
            // the Staff and Contact_Email fields.
            band.Columns[SelectedColumnKey].Header.Caption = SetupStrings.ContactExportScreen_Selected;
            band.Columns[LastNameColumnKey].Header.Caption = PracticeSchema.DesktopEntityExtensions.GetCaption(culture, "Staff", "last_name");
            band.Columns[FirstNameColumnKey].Header.Caption = PracticeSchema.DesktopEntityExtensions.GetCaption(culture, "Staff", "first_name");
            band.Columns[EmailColumnKey].Header.Caption = PracticeSchema.DesktopEntityExtensions.GetCaption(culture, "Contact_Email", PracticeSchema.ContactEmailEntity.Email);
            band.Columns[IDColumnKey].Header.Caption = PracticeSchema.DesktopEntityExtensions.GetCaption(culture, "Staff", "staff_id");
            band.Columns[SortColumnKey].Header.Caption = PracticeSchema.DesktopEntityExtensions.GetCaption(culture, "Staff", "description");

            _selectAllMenuItem.Text = Strings.FileExportStaffGridView_SelectAll;
            _deselectAllMenuItem.Text = Strings.FileExportStaffGridView_DeselectAll;
            _printGridMenuItem.Text = Strings.FileExportStaffGridView_PrintGrid;
        }

        public event EventHandler<RowSelectedChangedEventArgs<GridRow>> RowSelectedChanged;

        public List<GridRow> Rows
        {
            get { return _rows; }
        }

        public List<GridRow> SelectedRows
        {
            // Builds a new filtered list on each call, so changes to it do not affect Rows.
            get { return Rows.FindAll(r => r.Selected); }
        }

        public void UpdateGrid()
        {
            // The false argument tells the binding source that the schema is unchanged, so only
            // the row values are re-read.
            _gridBindingSource.ResetBindings(false);
            _grid.Invalidate();
        }

        public void IndicateLoading(bool loading)
        {
        }

        private void AssignSelectedForAllRows(bool selected)
        {
            // All flags are set first, then one event is raised carrying every row, rather than
            // one event per row.
            _rows.ForEach(r => { r.Selected = selected; });
            OnRowSelectedChanged(new RowSelectedChangedEventArgs<GridRow>(selected, Rows));
            UpdateGrid();
        }

        protected virtual void OnRowSelectedChanged(RowSelectedChangedEventArgs<GridRow> e)
        {
            if (RowSelectedChanged != null)
            {
                RowSelectedChanged(this, e);
            }
        }

        [SuppressMessage("Gendarme.Rules.Smells", "AvoidMethodOverloadsAsEventHandlerRule")]
        private void Grid_CellChange(object sender, CellEventArgs e)
        {
            if (e.Cell.Column.Key == SelectedColumnKey)
            {
                // Commits the checkbox edit to the bound GridRow, so its Selected property already
                // matches when listeners handle the event.
                e.Cell.Row.Update(); //Ensure commit of data.
                GridRow row = e.Cell.Row.ListObject as GridRow;
                if (row != null)
                {
                    // A null cell value counts as not selected.
                    OnRowSelectedChanged(new RowSelectedChangedEventArgs<GridRow>(((bool?) e.Cell.Value).GetValueOrDefault(), row));
                }
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Executed by Visual Studio.")]
        [SuppressMessage("Gendarme.Rules.Smells", "AvoidMethodOverloadsAsEventHandlerRule")]
        private void SelectAllMenuItem_Click(object sender, EventArgs e)
        {
            AssignSelectedForAllRows(true);
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Executed by Visual Studio.")]
        [SuppressMessage("Gendarme.Rules.Smells", "AvoidMethodOverloadsAsEventHandlerRule")]
        private void DeselectAllMenuItem_Click(object sender, EventArgs e)
        {
            AssignSelectedForAllRows(false);
        }

        [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Executed by Visual Studio.")]
        [SuppressMessage("Gendarme.Rules.Smells", "AvoidMethodOverloadsAsEventHandlerRule")]
        private void PrintGridMenuItem_Click(object sender, EventArgs e)
        {
            _grid.PrintPreviewSafely();
        }
    }
}
