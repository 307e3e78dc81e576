/*
 * Moves shortcut groups and the items inside them between Infragistics explorer-bar controls and
 * data-service tables. The owner supplies every table, column, entity, schema-fill method and the
 * dashboard key through properties and delegates, so the class works for any schema pair with this
 * layout. The write methods follow one pattern. Each builds an invariant-culture DataSet from the
 * schema delegate, fills it through an adapter with a filter, and finds rows by key. It then
 * updates or adds rows through SetGroupRowFields or SetItemRowFields, calls Update, and reads
 * errors back from the data set. Group queries, new group rows and the unique-name check are
 * scoped to the value DashboardKey returns unless a subclass overrides them.
 */
using System;
using System.Data;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.PracticeSchema;
using Infragistics.Shared;
using Infragistics.Win.UltraWinExplorerBar;

namespace TelveTro.Practice.Infolets.SolutionsPortlet
{
  internal class SolutionData
  {
    protected delegate DataSet DataServiceUpdateDelegate(DataSet updateSet);

    /// <summary>
    /// Every caller passes false and then reads the entity's table from the data set by name and
    /// uses Rows.Find. The delegate must therefore create that table with a primary key.
    /// </summary>
    public delegate DataTable FillSchemaDelegate(DataSet dataSet, bool forceDBNullToTrue = false);

    /// <summary>
    /// The delegate is called on each use rather than cached, so the dashboard key is read at query
    /// or write time.
    /// </summary>
    public delegate int DashboardKeyDelegate();

    /// <summary>
    /// Taken from the service manager when the instance is created; every query, key allocation and
    /// update in the class goes through it.
    /// </summary>
    protected readonly ICommonDataService _dataService = ServiceManager.CurrentDataService;

    /// <summary>
    /// Expression and FieldReference properties build queries, and the string properties are
    /// DataRow column names. Setters are public so the owner configures the instance, while most
    /// getters are protected.
    /// </summary>
    public Expression ShortcutTable { protected get; set; }
    public FieldReference ShortcutTableShortcutGroupKeyColumn { protected get; set; }
    public FieldReference ShortcutTableShortcutKeyColumn { protected get; set; }
    public IEntity ShortcutEntity { protected get; set; }
    public FillSchemaDelegate ShortcutEntityFillSchema { protected get; set; }
    public string ShortcutEntityShortcutKey { get; set; }
    public string ShortcutEntityShortcutGroupKey { protected get; set; }
    public string ShortcutEntityDescription { get; set; }
    public string ShortcutEntityTarget { get; set; }
    public string ShortcutEntitySort { protected get; set; }
    public string ShortcutEntityUpdateDate { protected get; set; }
    public string ShortcutEntityUpdateStaffKey { protected get; set; }
    public int ShortcutDescriptionMaxLength { get; set; }
    public int ShortcutGroupDescriptionMaxLength { get; set; }
    public DashboardKeyDelegate DashboardKey { protected get; set; }
    public Expression ShortcutGroupTable { protected get; set; }
    public FieldReference ShortcutGroupTableShortcutGroupKeyColumn { protected get; set; }
    public FieldReference ShortcutGroupTableKeyColumn { protected get; set; }
    public FieldReference ShortcutGroupTableDashboardKeyColumn { protected get; set; }
    public IEntity ShortcutGroupEntity { protected get; set; }
    public FillSchemaDelegate ShortcutGroupEntityFillSchema { protected get; set; }
    public string ShortcutGroupEntityShortcutGroupKey { get; set; }
    public string ShortcutGroupEntityDescription { get; set; }
    public string ShortcutGroupEntitySort { protected get; set; }
    public string ShortcutGroupEntityDashboardKey { protected get; set; }
    public string ShortcutGroupEntityUpdateDate { protected get; set; }
    public string ShortcutGroupEntityUpdateStaffKey { protected get; set; }

    /// <summary>
    /// Loads this dashboard's groups, updates the row that matches each bar group's key or adds a
    /// new one, and sends one Update. Rows for groups that are no longer on the bar are not
    /// deleted.
    /// </summary>
    public virtual bool UpdateGroups(UltraExplorerBar bar, out string errorMessage)
    {
      DataSet dataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
      ShortcutGroupEntityFillSchema(dataSet, false);

      var adapter = _dataService.CreateDataAdapter(dataSet, ShortcutGroupEntity.TableName);
      // Only the current dashboard's groups are loaded, so a bar group whose key belongs to
      // another dashboard is not found and is added as a new row.
      adapter.Fill(dataSet, ShortcutGroupTableDashboardKeyColumn == DashboardKey());

      DataTable table = dataSet.Tables[ShortcutGroupEntity.TableName];

      using (UltraExplorerBarGroupsCollection.UltraExplorerBarGroupEnumerator groups = bar.Groups.GetEnumerator())
      {
        while (groups.MoveNext())
        {
          var group = groups.Current;
          // Rows.Find uses the table's primary key, and int.Parse throws FormatException on a
          // non-integer group key.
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

      // Update reports problems through the data set, so HasErrors is checked afterwards. The full
      // message is logged in the service's language, and the first error is returned to the
      // caller.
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

    /// <summary>
    /// Uses the same load, merge and save steps as UpdateGroups for a single group, filtered by its
    /// key instead of by dashboard.
    /// </summary>
    public bool UpdateGroup(UltraExplorerBarGroup group, out string errorMessage)
    {
      DataSet dataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
      ShortcutGroupEntityFillSchema(dataSet, false);

      var adapter = _dataService.CreateDataAdapter(dataSet, ShortcutGroupEntity.TableName);
      adapter.Fill(dataSet, ShortcutGroupTableShortcutGroupKeyColumn == int.Parse(group.Key, CultureInfo.InvariantCulture));

      DataTable table = dataSet.Tables[ShortcutGroupEntity.TableName];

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

      _dataService.Update(dataSet);
      if (dataSet.HasErrors)
      {
        Logger.Info(DataSetTools.GetErrorMessage(dataSet, "updating a group", _dataService.LanguageProvider.Language));
        errorMessage = DataSetTools.GetFirstError(dataSet);
        return false;
      }

      errorMessage = string.Empty;
      return true;
    }

    /// <summary>
    /// Loads the rows of both groups into one table so both are saved in a single Update. An item
    /// moved from source to destination is found by key, and its group key is rewritten instead of
    /// a second row being inserted. Rows whose items appear in neither group are left unchanged.
    /// </summary>
    public virtual bool UpdateSolutions(UltraExplorerBarGroup sourceGroup, UltraExplorerBarGroup destinationGroup, out string errorMessage)
    {
      DataSet dataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
      ShortcutEntityFillSchema(dataSet, false);

      var adapter = _dataService.CreateDataAdapter(dataSet, ShortcutEntity.TableName);
      adapter.Fill(dataSet, Expression.Or(ShortcutTableShortcutGroupKeyColumn == int.Parse(sourceGroup.Key, CultureInfo.InvariantCulture),
        ShortcutTableShortcutGroupKeyColumn == int.Parse(destinationGroup.Key, CultureInfo.InvariantCulture)));

      DataTable table = dataSet.Tables[ShortcutEntity.TableName];
      UpdateSolutions(sourceGroup, table);
      UpdateSolutions(destinationGroup, table);

      _dataService.Update(dataSet);
      if (dataSet.HasErrors)
      {
        Logger.Info(DataSetTools.GetErrorMessage(dataSet, "updating a group of solutions", _dataService.LanguageProvider.Language));
        errorMessage = DataSetTools.GetFirstError(dataSet);
        return false;
      }

      errorMessage = string.Empty;
      return true;
    }

    /// <summary>
    /// Writes each item of the group into the given table, updating the row whose key matches or
    /// adding a new one. It does not call Update; its callers do.
    /// </summary>
    private void UpdateSolutions(UltraExplorerBarGroup group, DataTable shortcutTable)
    {
      using (UltraExplorerBarItemsCollection.UltraExplorerBarItemEnumerator items = group.Items.GetEnumerator())
      {
        while (items.MoveNext())
        {
          UltraExplorerBarItem item = items.Current;
          var row = shortcutTable.Rows.Find(int.Parse(item.Key, CultureInfo.InvariantCulture));
          if (row == null)
          {
            row = shortcutTable.NewRow();
            SetItemRowFields(group, item, row);
            shortcutTable.Rows.Add(row);
          }
          else
          {
            SetItemRowFields(group, item, row);
          }
        }
      }
    }

    /// <summary>
    /// Single-group version of the save above, loading only the rows whose group key matches this
    /// group.
    /// </summary>
    public virtual bool UpdateSolutions(UltraExplorerBarGroup group, out string errorMessage)
    {
      DataSet dataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
      ShortcutEntityFillSchema(dataSet, false);

      var adapter = _dataService.CreateDataAdapter(dataSet, ShortcutEntity.TableName);
      adapter.Fill(dataSet, ShortcutTableShortcutGroupKeyColumn == int.Parse(group.Key, CultureInfo.InvariantCulture));

      DataTable table = dataSet.Tables[ShortcutEntity.TableName];
      UpdateSolutions(group, table);

      _dataService.Update(dataSet);
      if (dataSet.HasErrors)
      {
        Logger.Info(DataSetTools.GetErrorMessage(dataSet, "updating a group of solutions", _dataService.LanguageProvider.Language));
        errorMessage = DataSetTools.GetFirstError(dataSet);
        return false;
      }

      errorMessage = string.Empty;
      return true;
    }

    public virtual void SetGroupRowFields(UltraExplorerBarGroup group, DataRow groupRow)
    {
      groupRow[ShortcutGroupEntityShortcutGroupKey] = group.Key;
      // The dashboard key is written on every save, so an existing group row is assigned to the
      // current dashboard.
      groupRow[ShortcutGroupEntityDashboardKey] = DashboardKey();
      groupRow[ShortcutGroupEntityDescription] = group.Text;
      // Sort takes the group's position on the bar, so a new order is saved by rewriting Sort on
      // each group.
      groupRow[ShortcutGroupEntitySort] = group.Index;
    }

    public virtual void SetItemRowFields(UltraExplorerBarGroup group, UltraExplorerBarItem item, DataRow row)
    {
      row[ShortcutEntityShortcutKey] = int.Parse(item.Key, CultureInfo.InvariantCulture);
      row[ShortcutEntityShortcutGroupKey] = int.Parse(group.Key, CultureInfo.InvariantCulture);
      row[ShortcutEntityDescription] = item.Text;
      row[ShortcutEntityTarget] = item.Tag;
      row[ShortcutEntitySort] = item.Index;
    }

    public virtual DataTable GetGroups()
    {
      OrderingListElement[] orderBy = {Fields.Sort, ShortcutGroupTableKeyColumn};
      // Orders by Sort and then by key, so groups with equal Sort values come back in a fixed
      // order.
      return _dataService.QueryTable(ShortcutGroupEntity.TableName, ShortcutGroupTable.Restrict(ShortcutGroupTableDashboardKeyColumn == DashboardKey()), orderBy);
    }

    protected virtual Expression UniqueGroupDescriptionBaseQuery
    {
      get
      {
        // Restricts to the current dashboard and then drops the key column, so only descriptions
        // remain for the name check.
        return ShortcutGroupTable
          .DropAllBut(Fields.Description, ShortcutGroupTableDashboardKeyColumn)
          .Restrict(ShortcutGroupTableDashboardKeyColumn == DashboardKey())
          .DropAllBut(Fields.Description);
      }
    }

    /// <summary>
    /// Tries the default name first and then the name formatted with 1, 2, 3 and so on, running one
    /// query per candidate. If the default name and number 1 are taken but 2 is free, the name with
    /// 2 is returned.
    /// </summary>
    public virtual string GetUniqueGroupName()
    {
      string baseDescription = PortletStrings.SolutionsPortlet_Default_New_Group_Name;
      string newDescription = baseDescription;
      int i = 0;

      Expression query = UniqueGroupDescriptionBaseQuery
          .Restrict(Fields.Description == newDescription);
      while (_dataService.QueryTable(query).Rows.Count > 0)
      {
        newDescription = StringFormatter.Format
          (PortletStrings.SolutionData_SolutionGroupNameAndNumber, baseDescription, Formatter.FormatInteger(++i));
        query = UniqueGroupDescriptionBaseQuery
          .Restrict(Fields.Description == newDescription);
      }

      return newDescription;
    }

    public virtual DataTable GetSolutions(int groupKey)
    {
      OrderingListElement[] orderBy = { Fields.Sort, ShortcutTableShortcutKeyColumn };
      return _dataService.QueryTable(ShortcutEntity.TableName,
        ShortcutTable.DropAllBut(Fields.Description, Fields.Sort, ShortcutTableShortcutGroupKeyColumn, ShortcutTableShortcutKeyColumn, Fields.Target)
          .Join(ShortcutGroupTable.DropAllBut(ShortcutGroupTableDashboardKeyColumn, ShortcutGroupTableKeyColumn), ShortcutGroupTableKeyColumn)
          .Restrict(ShortcutGroupTableDashboardKeyColumn == DashboardKey()).Restrict(ShortcutGroupTableShortcutGroupKeyColumn == groupKey)
        , orderBy);
    }

    public int AllocateGroupKey()
    {
      return _dataService.AllocateUniqueIdentifier(ShortcutGroupEntity);
    }

    public int AllocateItemKey()
    {
      return _dataService.AllocateUniqueIdentifier(ShortcutEntity);
    }

    public virtual bool CreateGroup(UltraExplorerBarGroup group, out string error)
    {
      // A null group or null text fails before any database work.
      if ((group == null) || (group.Text == null))
      {
        error = PortletStrings.SolutionsPortlet_Create_Group_Name_Error;
        return false;
      }
 
      DataSet dataSet = new DataSet {Locale = CultureInfo.InvariantCulture};
      ShortcutGroupEntityFillSchema(dataSet, false);

      var table = dataSet.Tables[ShortcutGroupEntity.TableName];
      var row = table.NewRow();

      // The key is allocated before the insert so it can be copied back to the UI group once the
      // save succeeds.
      row[ShortcutGroupEntityShortcutGroupKey] = _dataService.AllocateUniqueIdentifier(ShortcutGroupEntity);
      row[ShortcutGroupEntityDescription] = group.Text;
      row[ShortcutGroupEntitySort] = group.Index;
      row[ShortcutGroupEntityDashboardKey] = DashboardKey();
      table.Rows.Add(row);

      _dataService.Update(dataSet);
      if (dataSet.HasErrors)
      {
        error = DataSetTools.GetFirstError(dataSet);
        Logger.Warning(error);
        return false;
      }

      group.Text = (string) row[ShortcutGroupEntityDescription];
      // Field<int> needs the key column to hold an int. The UI key becomes its invariant-culture
      // string, which the update methods later parse.
      group.Key = row.Field<int>(ShortcutGroupEntityShortcutGroupKey).ToString(CultureInfo.InvariantCulture);

      error = string.Empty;
      return true;
    }

    /// <summary>
    /// If no row has this key, nothing is sent and the method returns true with an empty error.
    /// </summary>
    public bool DeleteGroup(int groupKey, out string error)
    {
      DataSet dataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
      ShortcutGroupEntityFillSchema(dataSet, false);

      ICommonDataAdapter adapter = _dataService.CreateDataAdapter(dataSet, ShortcutGroupEntity.TableName);
      adapter.Fill(dataSet, ShortcutGroupTableKeyColumn == groupKey);

      DataTable table = dataSet.Tables[ShortcutGroupEntity.TableName];
      DataRow row = table.Rows.Find(groupKey);
      if (row != null)
      {
        // Delete only marks the row; the following Update sends the removal.
        row.Delete();
        _dataService.Update(dataSet);
        if (dataSet.HasErrors)
        {
          error = DataSetTools.GetFirstError(dataSet);
          Logger.Info(error);
          return false;
        }
      }

      error = string.Empty;
      return true;
    }

    /// <summary>
    /// Same as DeleteGroup for a single shortcut item: a missing key counts as success, and errors
    /// come from the data set after Update.
    /// </summary>
    public bool DeleteSolution(int solutionKey, out string error)
    {
      DataSet dataSet = new DataSet {Locale = CultureInfo.InvariantCulture};
      ShortcutEntityFillSchema(dataSet, false);

      ICommonDataAdapter adapter = _dataService.CreateDataAdapter(dataSet, ShortcutEntity.TableName);
      adapter.Fill(dataSet, ShortcutTableShortcutKeyColumn == solutionKey);

      DataTable table = dataSet.Tables[ShortcutEntity.TableName];
      DataRow row = table.Rows.Find(solutionKey);
      if (row != null)
      {
        row.Delete();
        _dataService.Update(dataSet);
        if (dataSet.HasErrors)
        {
          error = DataSetTools.GetFirstError(dataSet);
          Logger.Info(error);
          return false;
        }
      }

      error = string.Empty;
      return true;
    }
  }
}
