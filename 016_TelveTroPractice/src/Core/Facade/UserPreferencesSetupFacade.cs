using System.Data;
using System.Linq;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Core.Facade
{
  /// <summary>
  /// Setup facade of one staff member's user preferences (the User_Preference row keyed by staff) with the date-default
  /// lookups the preference screen lists. New rows start from the firm template: the row whose staff key is null, the same
  /// row UserPreferences falls back to. Missing from the tree: written from its callers in 044, 059 and 071.
  /// </summary>
  public class UserPreferencesSetupFacade : SetupFacade
  {
    private readonly DataTable _userPreferencesTable;

    public UserPreferencesSetupFacade()
    {
      UserPreferenceEntity.Instance.FillSchema(this);
      CustomFieldEntity.Instance.FillSchema(this, false);
      UserPreferenceCustomFieldColumnEntity.Instance.FillSchema(this, false);
      UserPreferenceDefaultSheetDateEntity.Instance.FillSchema(this, false);
      UserPreferenceDefaultEntryDateEntity.Instance.FillSchema(this, false);
      _userPreferencesTable = Tables[UserPreferenceEntity._TableName];
      _userPreferencesTable.ColumnChanged += ColumnChangedDirty;
    }

    protected override void OnInitialize()
    {
      DataService = ServiceManager.CurrentDataService;
      EntityTools.AddRelations(DataService, this);
      base.OnInitialize();
    }

    public DataTable UserPreferencesTable
    {
      get { return _userPreferencesTable; }
    }

    /// <summary>Loads the lookups and the staff member's preference row (none when the staff has no row yet).</summary>
    public void Load(int staffKey)
    {
      DataService.CreateDataAdapter(this, UserPreferenceDefaultSheetDateEntity._TableName).Fill(this, null);
      DataService.CreateDataAdapter(this, UserPreferenceDefaultEntryDateEntity._TableName).Fill(this, null);
      DataService.CreateDataAdapter(this, UserPreferenceEntity._TableName).Fill(this, Fields.StaffKey == staffKey);
      LoadCustomFields(Fields.StaffKey == staffKey);
      AcceptChanges();
    }

    /// <summary>Loads the preferences of the staff key given; a null or DBNull key loads the firm template row (no staff).</summary>
    public void Load(object staffKey)
    {
      if (staffKey is int key)
      {
        Load(key);
        return;
      }
      DataService.CreateDataAdapter(this, UserPreferenceDefaultSheetDateEntity._TableName).Fill(this, null);
      DataService.CreateDataAdapter(this, UserPreferenceDefaultEntryDateEntity._TableName).Fill(this, null);
      DataService.CreateDataAdapter(this, UserPreferenceEntity._TableName).Fill(this, Expression.IsNull(Fields.StaffKey));
      LoadCustomFields(Expression.IsNull(Fields.StaffKey));
      AcceptChanges();
    }

    /// <summary>Loads the time entry custom fields and the loaded preference row's settings for them.</summary>
    private void LoadCustomFields(Expression staff)
    {
      DataService.CreateDataAdapter(this, CustomFieldEntity._TableName).Fill(this, Fields.TableInformationKey == TableInfo.SheetEntry.TableInformationKey);
      DataService.CreateDataAdapter(this, UserPreferenceCustomFieldColumnEntity._TableName)
        .Fill(this, Fields.UserPreferenceKey.In(Entities.UserPreference.Restrict(staff).DropAllBut(Fields.UserPreferenceKey)));
    }

    /// <summary>Copies the firm template row's values into the given row; without a template the row keeps its defaults.</summary>
    public static void CopyUserPreferenceTemplate(DataRow row)
    {
      DataSet dataSet = UserPreferenceEntity.Instance.GetEmpty();
      ServiceManager.CurrentDataService.CreateDataAdapter(dataSet, UserPreferenceEntity._TableName)
        .Fill(dataSet, Expression.IsNull(Fields.StaffKey));
      DataRow template = dataSet.Tables[UserPreferenceEntity._TableName].Rows.Cast<DataRow>().FirstOrDefault();
      if (template != null)
        CopyUserPreferenceTemplate(template, row);
    }

    /// <summary>Copies every value of the template row but its key and staff key, so the row stays the same staff's row.</summary>
    public static void CopyUserPreferenceTemplate(DataRow template, DataRow row)
    {
      foreach (DataColumn column in template.Table.Columns)
      {
        if (column.ColumnName == UserPreferenceEntity.Instance.PrimaryKeyName || column.ColumnName == (string)UserPreferenceEntity.StaffKey
            || !row.Table.Columns.Contains(column.ColumnName) || row.Table.Columns[column.ColumnName].ReadOnly)
          continue;
        row[column.ColumnName] = template[column];
      }
    }
  }
}
