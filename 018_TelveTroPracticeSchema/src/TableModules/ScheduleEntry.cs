/*
 * Table module for the Schedule_Entry table; it only passes the table name and its arguments to
 * TableModuleBase and adds nothing of its own.
 */
#region

using System.Data;

using TelveTro.PracticeSchema.Resources;

using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;

using static TelveTro.PracticeSchema.Entities;

#endregion

namespace TelveTro.PracticeSchema.TableModules
{
  public class ScheduleEntry : TableModuleBase
  {
    #region Constructors

    public ScheduleEntry(DataSet data, IDataService dataService)
      : base(data, "Schedule_Entry", dataService)
    {
    }

    #endregion
  }
}
