/*
 * Server module for the BillingRateType table module; all behavior comes from
 * ServerTableModuleBase.
 */
using System.Data;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class BillingRateTypeModule : ServerTableModuleBase {
		public BillingRateTypeModule(DataSet data, ServerTableModuleContext context) : base(new TelveTro.PracticeSchema.TableModules.BillingRateType(data, context.DataService), context) {}
	}
}
