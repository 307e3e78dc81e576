/*
 * Server table module for custom field view type rows. It only hands a CustomFieldviewType table,
 * built from the data set and data service, to the base.
 */
#region Using

using TelveTro.PracticeSchema.TableModules;

using JetBrains.Annotations;

#endregion

namespace TelveTro.PracticeSchema.Server.TableModules
{
    [UsedImplicitly]
    internal class CustomFieldviewTypeModule : ServerTableModuleBase
    {
        public CustomFieldviewTypeModule(System.Data.DataSet data, ServerTableModuleContext context)
            : base(new CustomFieldviewType(data, context.DataService), context)
        {
        }
    }
}
