/*
 * Applies saved or supplied record filters to an Infragistics grid, either by hiding rows or by
 * adding filter conditions on the table's primary key column. Configure derives the table name,
 * stores it in the grid's Tag and then applies the active filter. Rows this class hides and
 * conditions it adds are marked with the USERFILTER tag. A later call can therefore undo its own
 * work without disturbing rows or conditions set by other code. The class keeps no per-grid state,
 * so the shared Instance can serve many grids.
 */
using System.Collections;
using System.Data;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

using Infragistics.Win.UltraWinGrid;

using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
  public class ListGridManager
  {
    public static readonly ListGridManager Instance = new();
    private const string UserFilter = "USERFILTER";

    public void Configure([NotNull] UltraGrid grid, [NotNull] string filterTypeListName, ActiveFilterType activeFilterType)
    {
      // For example, "Client_List" becomes "Client", which is then used for the entity lookup and
      // the active-filter lookup.
      var tableName = filterTypeListName.Replace("_List", string.Empty);
      grid.Tag = tableName;

      SetupFiltersFromActiveFilter(grid, tableName, activeFilterType);
    }

    public void SetupFiltersFromActiveFilter(UltraGrid grid, string tableName, ActiveFilterType activeFilterType)
    {
      int activeFilterID = Controls.Filters.ActiveFilterManager.Instance.GetActiveFilter(tableName, activeFilterType.ToString());
      // -1 means there is no active filter for this table and type, and control goes to the branch
      // that undoes all earlier user filtering.
      if (activeFilterID != -1)
      {
        DataTable filterData = Controls.Filters.ActiveFilterManager.Instance.GetFilterResultData(activeFilterID, tableName, activeFilterType.ToString(), null, true);
        if (filterData != null)
        {
          ServiceManager.CurrentDataService.TryGetEntity(tableName, out IEntity table);

          string primaryKeyName = table.PrimaryKeyName;
          //Clear current filter
          ColumnFilter column = grid.DisplayLayout.Bands[0].ColumnFilters[primaryKeyName];

          ArrayList removeList = new();
          foreach (FilterCondition fc in column.FilterConditions)
          {
            if (fc.Tag as string == UserFilter)
              removeList.Add(fc);
          }

          foreach (FilterCondition fc in removeList)
          {
            column.FilterConditions.Remove(fc);
          }

          // Rows this manager hid earlier are shown again, so the new results decide visibility
          // from scratch.
          foreach (UltraGridRow row in grid.Rows)
          {
            if (row.Tag as string == UserFilter)
              row.Hidden = false;
          }


          if (grid.DisplayLayout.Bands[0].Columns.Count > 0)
          {
            if (filterData.Rows.Count > 0)
            {
              foreach (UltraGridRow row in grid.Rows)
              {
                // Looks up the row's key in the results' Value column. A row with key 42 stays
                // visible only if some result row has Value 42.
                DataRow[] foundRows = filterData.Select(string.Format(new DataSetExpressionFormatter(), "Value = {0}", row.Cells[primaryKeyName].Value));
                if (foundRows.Length > 0)
                {
                  row.Hidden = false;
                  row.Tag = string.Empty;
                }
                else if (!row.Hidden)
                {
                  // Only rows visible at this point are hidden and tagged, so rows hidden by other
                  // code stay untagged and a later clear will not reveal them.
                  row.Hidden = true;
                  row.Tag = UserFilter;
                }
              }
            }
            else
            {
              // An empty result hides every row that is still visible.
              foreach (UltraGridRow row in grid.Rows)
              {
                if (!row.Hidden)
                {
                  row.Tag = UserFilter;
                  row.Hidden = true;
                }
              }
            }
          }
        }
      }
      else
      {
        //Clear current filter
        var removeList = new ArrayList();
        foreach(ColumnFilter column in grid.DisplayLayout.Bands[0].ColumnFilters)
        {
          removeList.Clear();

          foreach (FilterCondition fc in column.FilterConditions)
          {
            if (fc.Tag as string == UserFilter)
              removeList.Add(fc);
          }

          foreach (FilterCondition fc in removeList)
          {
            column.FilterConditions.Remove(fc);
          }
        }

        foreach (UltraGridRow row in grid.Rows)
        {
          if (row.Tag as string == UserFilter)
          { 
            row.Hidden = false;
            // The tag is cleared as well, so the row is not treated as user-filtered on the next
            // call.
            row.Tag = string.Empty;
          }
        }
      }
    }

    public void SetupFiltersFromData(UltraGrid grid, string tableName, ActiveFilterType activeFilterType, DataSet filterData)
    {
      var removeList = new ArrayList();
      foreach (ColumnFilter column in grid.DisplayLayout.Bands[0].ColumnFilters)
      {
        removeList.Clear();

        foreach (FilterCondition fc in column.FilterConditions)
        {
          if (fc.Tag as string == UserFilter)
            removeList.Add(fc);
        }

        foreach (FilterCondition fc in removeList)
        {
          column.FilterConditions.Remove(fc);
        }
      }

      ServiceManager.CurrentDataService.TryGetEntity(tableName, out IEntity table);

      if (filterData != null && filterData.Tables.Count > 0)
      {
        // Or joins the per-key conditions. With keys 3 and 7 in the data, a row passes when its
        // key equals 3 or 7.
        grid.DisplayLayout.Bands[0].ColumnFilters[table.PrimaryKeyName].LogicalOperator = Infragistics.Win.UltraWinGrid.FilterLogicalOperator.Or;

        // Rows are read from the table whose name matches the grid's table, and each key adds one
        // Equals condition tagged as a user filter.
        foreach (DataRow row in filterData.Tables[tableName].Rows)
        {
          var fc = grid.DisplayLayout.Bands[0].ColumnFilters[table.PrimaryKeyName].FilterConditions.Add(Infragistics.Win.UltraWinGrid.FilterComparisionOperator.Equals, row[table.PrimaryKeyName]);
          fc.Tag = ListGridManager.UserFilter;
        }
      }
      else 
      {
        //Hide all rows if no data to filter with
        var fc = grid.DisplayLayout.Bands[0].ColumnFilters[table.PrimaryKeyName].FilterConditions.Add(Infragistics.Win.UltraWinGrid.FilterComparisionOperator.Equals, -1);
        // The tag lets the next call remove this placeholder condition just like any other user
        // filter.
        fc.Tag = ListGridManager.UserFilter;
      }
    }
  }
}
