/*
 * Protects rows of the "Entity" table whose original key lies from 0 to 1000: any non-unchanged
 * such row gets a row error before base validation runs.
 */
using System.Data;

using TelveTro.Common.DataService;
using TelveTro.Common.Schema;
using TelveTro.PracticeSchema.Resources;

namespace TelveTro.PracticeSchema.TableModules
{
  public class Entity: GroupingTableModule
  {
    private const int UserDefinedStartIndex = 1001;

    public Entity(DataSet data, IDataService dataService)
      : base(data, "Entity", dataService)
    { }

    public override bool DataValidation(DataRow row)
    {
      if (row.RowState != DataRowState.Unchanged && IsSystemDefinedRow(row))
      {
        row.RowError = PracticeSchemaStrings.ClientEntity_System_ChangeError(DataService.LanguageProvider.Language);
      }
      base.DataValidation(row);
      return !row.HasErrors;
    }

    public static bool IsSystemDefinedRow(DataRow row)
    {
      if (row.HasVersion(DataRowVersion.Original))
      {
        // The unboxing cast expects an int key. Keys 5 and 0 count as system-defined, while 1001
        // and -3 do not. An added row has no Original version and never counts.
        int entityKey = (int)row[EntityEntity.EntityKey, DataRowVersion.Original];
        return entityKey < UserDefinedStartIndex && entityKey >= 0;
      }

      return false;
    }
  }
}
