/*
 * Shows project template definitions in a read-only grid where only the Selected check box can be
 * edited. Callers fill Rows and then call UpdateGrid, because the binding source does not notice
 * changes to the list by itself. Ticking a cell, or choosing Select All or Deselect All from the
 * context menu, sets Selected on the bound objects and raises RowSelectedChanged.
 * PerformTranslation finds columns by key, so it needs InitializeComponent to have run first.
 */
using System;
using TelveTro.Common;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinGrid;
using System.Collections.Generic;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.Setup.ProjectTemplateImport
{
   public partial class GridView : UserControl, IGridView, ITranslator
   {
      public event EventHandler RowSelectedChanged;

      private const string SelectedColumnKey = "Selected";

      /// <summary>
      /// The binding source reads this same list, and it is never replaced. Items added through
      /// Rows therefore show in the grid after the next UpdateGrid.
      /// </summary>
      private readonly List<ProjectTemplateDefinition> _rows = new List<ProjectTemplateDefinition>();

      public List<ProjectTemplateDefinition> Rows { get { return _rows; } }

      public GridView()
      {
         InitializeComponent();

         // Swaps the designer's type-only data source for the live list, so the columns built in
         // the designer bind to the objects in Rows.
         _gridBindingSource.DataSource = Rows;

         // Grid settings are attached only at run time, not while the designer hosts the control.
         if (!ZenlelixEnvironment.InVisualStudio)
         {
            _grid.GridSettings = new Common.Settings.Client.CommonGridSettings("Setup.ProjectTemplateImport");
         }
      }

      public void UpdateGrid()
      {
         // Passing false rereads only the values, not the schema, so the columns set up in the
         // designer are kept.
         _gridBindingSource.ResetBindings(false);
      }

      public void ActivateFirstRow()
      {
         if (_grid.Rows == null)
         {
            return;
         }

         if (_grid.Rows.Count > 0)
         {
            _grid.Rows[0].Activate();
         }
      }

      protected virtual void OnRowSelectedChanged(EventArgs e)
      {
         if (RowSelectedChanged != null)
         {
            RowSelectedChanged(this, e);
         }
      }

      private void AssignSelectedForAllRows(bool selected)
      {
         // The objects are changed directly, so the grid shows the new values only after
         // UpdateGrid resets the bindings.
         _rows.ForEach(p => p.Selected = selected);
         OnRowSelectedChanged(EventArgs.Empty);
         UpdateGrid();
      }

      #region Event handlers

      private void Grid_CellChange(object sender, CellEventArgs e)
      {
         // grid is read-only meaning the only data change would be Selected column
         if (e.Cell.Column.Key.Equals(SelectedColumnKey, StringComparison.Ordinal))
         {
            // Commits the check box edit to the bound object first, so event handlers read the new
            // Selected value.
            e.Cell.Row.Update();
            OnRowSelectedChanged(EventArgs.Empty);
         }
      }

      private void SelectAllMenuItem_Click(object sender, EventArgs e)
      {
         AssignSelectedForAllRows(selected: true);
      }

      private void DeselectAllMenuItem_Click(object sender, EventArgs e)
      {
         AssignSelectedForAllRows(selected: false);
      }

      private void PrintGridMenuItem_Click(object sender, EventArgs e)
      {
         _grid.PrintPreviewSafely();
      }
      #endregion

      public void PerformTranslation()
      {
         var culture = Formatter.CurrentUICulture;

         var mainBand = _grid.DisplayLayout.Bands[0];
         mainBand.Columns["RecurrenceDetails"].Header.Caption = SetupStrings.GridView_DueDateColumnHeader;
         mainBand.Columns["Description"].Header.Caption = culture.GetCaption("Project_Template", (string)ProjectTemplateEntity.Description);
         mainBand.Columns["Id"].Header.Caption = culture.GetCaption("Project_Template", (string)ProjectTemplateEntity.ProjectTemplateId);
         mainBand.Columns[SelectedColumnKey].Header.Caption = SetupStrings.ContactExportScreen_Selected;
         mainBand.Columns["Imported"].Header.Caption = SetupStrings.GridView_ImportedColumnHeader;
         mainBand.Columns["Recurs"].Header.Caption = SetupStrings.GridView_RecursColumnHeader;

         // boolean column translations
         foreach (var listItem in _grid.DisplayLayout.ValueLists[0].ValueListItems)
         {
            // The designer's value list holds exactly two items, true and false, so the cast
            // holds, and each item is shown as Yes or No.
            listItem.DisplayText = (bool)listItem.DataValue ? Strings.DisplayYes : Strings.DisplayNo;
         }

         _selectAllMenuItem.Text = Strings.SelectAll;
         _deselectAllMenuItem.Text = Strings.DeselectAll;
         _printGridMenuItem.Text = Strings.PrintGrid;
      }
   }
}
