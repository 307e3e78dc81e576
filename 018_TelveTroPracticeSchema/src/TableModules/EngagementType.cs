/*
 * Binds GroupingTableModule to the "Engagement_Type" table with no added behaviour.
 */
using System.Data;

using TelveTro.Common.DataService;
using TelveTro.Common.Schema;

namespace TelveTro.PracticeSchema.TableModules
{
  public class EngagementType: GroupingTableModule
  {
    public EngagementType(DataSet data, IDataService dataService)
      : base(data, "Engagement_Type", dataService)
    { }
  }
}
