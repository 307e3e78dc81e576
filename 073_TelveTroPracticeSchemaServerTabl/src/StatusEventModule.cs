/*
 * Server module for StatusEvent that adds nothing to ServerTableModuleBase beyond wrapping a
 * StatusEvent client module.
 */
using System.Data;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class StatusEventModule : ServerTableModuleBase
	{
		public StatusEventModule(DataSet data,ServerTableModuleContext context) : base(new StatusEvent(data,context.DataService),context)
		{}
	}
}
