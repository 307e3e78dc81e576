/*
 * Table module for the "Engagement_Template" table, adding nothing to GroupingTableModule beyond
 * the table name.
 */
using System.Data;

using TelveTro.Common.DataService;
using TelveTro.Common.Schema;

namespace TelveTro.PracticeSchema.TableModules
{
  public class EngagementTemplate : GroupingTableModule
  {
    public EngagementTemplate(System.Data.DataSet data, IDataService dataService)
      : base(data, "Engagement_Template", dataService)
    { }
  }
}
