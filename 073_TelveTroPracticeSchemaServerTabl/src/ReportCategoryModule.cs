/*
 * Server table module for report categories; it relies entirely on the shared base behaviour.
 */
using System.Data;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules
{
    internal class ReportCategoryModule : ServerTableModuleBase
    {
        public ReportCategoryModule(DataSet data, ServerTableModuleContext context) : base(new ReportCategory(data, context.DataService), context)
        {
        }
    }
}
