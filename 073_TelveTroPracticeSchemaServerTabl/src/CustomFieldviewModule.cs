/*
 * Server table module for custom field view rows. It only hands a CustomFieldview table, built
 * from the data set and data service, to the base.
 */
#region Using

using TelveTro.PracticeSchema.TableModules;

using JetBrains.Annotations;

#endregion

namespace TelveTro.PracticeSchema.Server.TableModules
{
    [UsedImplicitly]
    internal class CustomFieldviewModule : ServerTableModuleBase
    {
        public CustomFieldviewModule(System.Data.DataSet data, ServerTableModuleContext context)
            : base(new CustomFieldview(data, context.DataService), context)
        {
        }
    }
}
