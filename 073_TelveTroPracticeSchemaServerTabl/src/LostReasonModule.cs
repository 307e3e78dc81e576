/*
 * Server table module for the LostReason table; it wraps a LostReason over the data set and adds
 * no behaviour of its own.
 */
using System.Data;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class LostReasonModule : ServerTableModuleBase
	{
		public LostReasonModule(DataSet data, ServerTableModuleContext context)
			: base(new LostReason(data, context.DataService), context)
		{
		}
	}
}
