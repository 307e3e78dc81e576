/*
 * Reads and writes shortcut groups and their items without tying groups to a dashboard. Group rows
 * carry no dashboard key, and group reads and the full-bar update load every group row. Solution
 * reads filter only by group, and the unique-name check scans every group description. Item row
 * mapping is the same as in SolutionData, and the schema, entity and column names come from the
 * properties configured on that class.
 */
using Infragistics.Win.UltraWinExplorerBar;
using TelveTro.Common.DataService;
using System;
using System.Data;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.Log;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Infolets.SolutionsPortlet
{
  class FirmSolutionData : SolutionData
  {
    public override void SetGroupRowFields(UltraExplorerBarGroup group, DataRow groupRow)
    {
      // Unlike the base mapping, the dashboard key column is not written, so a new row keeps that
      // column's default value.
      groupRow[ShortcutGroupEntityShortcutGroupKey] = group.Key;
      groupRow[ShortcutGroupEntityDescription] = group.Text;
      groupRow[ShortcutGroupEntitySort] = group.Index;
    }

    public override void SetItemRowFields(UltraExplorerBarGroup group, UltraExplorerBarItem item, DataRow row)
    {
      // int.Parse with the invariant culture throws FormatException if an item or group key is not
      // a plain integer string.
      row[ShortcutEntityShortcutKey] = int.Parse(item.Key, CultureInfo.InvariantCulture);
      row[ShortcutEntityShortcutGroupKey] = int.Parse(group.Key, CultureInfo.InvariantCulture);
      row[ShortcutEntityDescription] = item.Text;
      row[ShortcutEntityTarget] = item.Tag;
      row[ShortcutEntitySort] = item.Index;
    }

    public override DataTable GetGroups()
    {
      // Sorting by Sort and then by key keeps groups with equal Sort values in a fixed order; no
      // dashboard filter is applied.
      OrderingListElement[] orderBy = {Fields.Sort, ShortcutGroupTableKeyColumn};
      return _dataService.QueryTable(ShortcutGroupEntity.TableName, ShortcutGroupTable, orderBy);
    }

    public override DataTable GetSolutions(int groupKey)
    {
      OrderingListElement[] orderBy = {Fields.Sort, ShortcutTableShortcutKeyColumn};
      // Joins shortcuts to their group and restricts the result to the requested group, but not to
      // the current dashboard as the base query does.
      return _dataService.QueryTable(ShortcutEntity.TableName,
        ShortcutTable.DropAllBut(Fields.Description, Fields.Sort, ShortcutTableShortcutGroupKeyColumn, ShortcutTableShortcutKeyColumn, Fields.Target)
          .Join(ShortcutGroupTable.DropAllBut(ShortcutGroupTableDashboardKeyColumn, ShortcutGroupTableKeyColumn), ShortcutGroupTableKeyColumn)
          .Restrict(ShortcutGroupTableShortcutGroupKeyColumn == groupKey)
        , orderBy);
    }

    public override bool CreateGroup(UltraExplorerBarGroup group, out string error)
    {
      // A null group or null text fails before any database work and returns the firm-specific
      // name error.
      if ((group == null) || (group.Text == null))
      {
        error = PortletStrings.FirmSolutionsPortlet_GroupNameError;
        return false;
      }

      DataSet dataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
      ShortcutGroupEntityFillSchema(dataSet, false);

      var table = dataSet.Tables[ShortcutGroupEntity.TableName];
      var row = table.NewRow();

      // The key is allocated before the insert, so it is known locally and can be written back to
      // the UI group after Update.
      row[ShortcutGroupEntityShortcutGroupKey] = AllocateGroupKey();
      row[ShortcutGroupEntityDescription] = group.Text;
      row[ShortcutGroupEntitySort] = group.Index;
      table.Rows.Add(row);

      _dataService.Update(dataSet);
      if (dataSet.HasErrors)
      {
        error = DataSetTools.GetFirstError(dataSet);
        Logger.Info(error);
        return false;
      }

      // On success the UI group gets the stored text and the allocated key as an invariant-culture
      // string, which later calls parse back with int.Parse.
      group.Text = (string) row[ShortcutGroupEntityDescription];
      group.Key = row.Field<int>(ShortcutGroupEntityShortcutGroupKey).ToString(CultureInfo.InvariantCulture);

      error = string.Empty;
      return true;
    }

    public override bool UpdateGroups(UltraExplorerBar bar, out string errorMessage)
    {
      DataSet dataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
      ShortcutGroupEntityFillSchema(dataSet, false);

      var adapter = _dataService.CreateDataAdapter(dataSet, ShortcutGroupEntity.TableName);
      // Filling with a constant true expression loads every group row. A bar group whose key
      // already exists anywhere is therefore updated instead of inserted.
      adapter.Fill(dataSet, (Expression) true);

      DataTable table = dataSet.Tables[ShortcutGroupEntity.TableName];

      using (UltraExplorerBarGroupsCollection.UltraExplorerBarGroupEnumerator groups = bar.Groups.GetEnumerator())
      {
        while (groups.MoveNext())
        {
          var group = groups.Current;
          var row = table.Rows.Find(int.Parse(group.Key, CultureInfo.InvariantCulture));
          if (row == null)
          {
            row = table.NewRow();
            SetGroupRowFields(group, row);
            table.Rows.Add(row);
          }
          else
          {
            SetGroupRowFields(group, row);
          }
        }
      }

      _dataService.Update(dataSet);
      if (dataSet.HasErrors)
      {
        Logger.Info(DataSetTools.GetErrorMessage(dataSet, "updating group", _dataService.LanguageProvider.Language));
        errorMessage = DataSetTools.GetFirstError(dataSet);
        return false;
      }

      errorMessage = string.Empty;
      return true;
    }

    protected override Expression UniqueGroupDescriptionBaseQuery
    {
      get
      {
        // Only descriptions are kept across all groups, so GetUniqueGroupName checks names
        // firm-wide.
        return ShortcutGroupTable.DropAllBut(Fields.Description);
      }
    }
  }
}
