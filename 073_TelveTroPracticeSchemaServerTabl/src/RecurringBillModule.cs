/*
 * Server table module for recurring bills; it adds nothing beyond wiring into the shared base
 * behaviour.
 */
using System.Data;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
    [UsedImplicitly]
    internal class RecurringBillModule : ServerTableModuleBase
    {
        public RecurringBillModule([NotNull] DataSet data, ServerTableModuleContext context) : base(new RecurringBill(data, context.DataService), context)
        {
        }
    }
}
