/*
 * Setup facade for one calendar category. The constructor loads the entity schema and marks the
 * facade dirty on any column change. OnInitialize assigns the current data service and adds
 * relations before base initialization, and Load merges the row for a primary key.
 */
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Core.Facade
{
  public class CalendarCategorySetupFacade : SetupFacade
  {
    readonly System.Data.DataTable _calendarCategoryTable;
    
    private readonly CalendarCategoryEntity _calendarCategoryEntity = CalendarCategoryEntity.Instance;

    public CalendarCategorySetupFacade()
    {
      _calendarCategoryEntity.FillSchema(this);
      _calendarCategoryTable = Tables[_calendarCategoryEntity.TableName];
      _calendarCategoryTable.ColumnChanged += ColumnChangedDirty;
    }

    public void Load(int primaryKey)
    {
      // Depends on DataService, which OnInitialize assigns.
      Merge(DataService.GetByKey(_calendarCategoryEntity.TableName, null, _calendarCategoryEntity.PrimaryKeyName, primaryKey));
    }

    protected override void OnInitialize()
    {
      DataService = ServiceManager.CurrentDataService;
      EntityTools.AddRelations(DataService, this);

      base.OnInitialize();
    }

    public System.Data.DataTable CalendarCategoryTable { get { return _calendarCategoryTable; } }
  }
}
