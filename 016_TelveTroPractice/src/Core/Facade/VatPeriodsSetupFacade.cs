/*
 * Setup facade for one VAT period, wired like the calendar category facade. The constructor loads
 * the entity schema and hooks ColumnChanged to the dirty handler. OnInitialize assigns the current
 * data service and adds entity relations before base initialization. Load merges the row for a
 * primary key, and Validate runs the table module's validation over the whole data set.
 */
using System.Data;

using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Core.Facade
{
  public class VatPeriodsSetupFacade : SetupFacade
  {

    readonly DataTable _vatPeriodTable;

    private readonly DigitaVatPeriodEntity _vatPeriodEntity = DigitaVatPeriodEntity.Instance;

    public VatPeriodsSetupFacade()
    {
      _vatPeriodEntity.FillSchema(this);
      _vatPeriodTable = Tables[_vatPeriodEntity.TableName];
      _vatPeriodTable.ColumnChanged += ColumnChangedDirty;
    }

    public void Load(int primaryKey)
    {
      Merge(DataService.GetByKey(_vatPeriodEntity.TableName, null, _vatPeriodEntity.PrimaryKeyName, primaryKey));
    }

    protected override void OnInitialize()
    {
      DataService = ServiceManager.CurrentDataService;
      EntityTools.AddRelations(DataService, this);

      base.OnInitialize();
    }

    public DataTable VatPeriodTable { get { return _vatPeriodTable; } }


    /// <summary>
    /// Returns the result of GarrirelVatPeriod's DataValidation on the whole data set.
    /// </summary>
    public override bool Validate(DataSet dataSet)
    {
      var entity = new DigitaVatPeriod(dataSet, DataService);
      bool result = entity.DataValidation();
      return result;
    }


  }
}
