/*
 * Server table module for referral sources; it adds nothing beyond wiring into the shared base
 * behaviour.
 */
using System.Data;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
    [UsedImplicitly]
    internal class ReferralSourceModule : ServerTableModuleBase
    {
        public ReferralSourceModule([NotNull] DataSet data, ServerTableModuleContext context) : base(new ReferralSource(data, context.DataService), context)
        {
        }
    }
}
