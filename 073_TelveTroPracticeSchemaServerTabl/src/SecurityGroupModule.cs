/*
 * Gives server-side access to the SecurityGroup table, with every behaviour taken unchanged from
 * ServerTableModuleBase.
 */
using System.Data;

namespace TelveTro.PracticeSchema.Server.TableModules
{
    using TableModules = TelveTro.PracticeSchema.TableModules;

    /// <summary>Provides access to the SecurityGroup table,
    /// allowing querying.</summary>
    internal class SecurityGroupModule : ServerTableModuleBase
    {
        public SecurityGroupModule(DataSet data, ServerTableModuleContext context)
            : base(new TableModules.SecurityGroup(data, context.DataService), context)
        {
        }
    }
}
