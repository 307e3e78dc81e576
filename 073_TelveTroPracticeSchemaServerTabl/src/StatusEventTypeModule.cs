/*
 * Server module for StatusEventType that adds nothing to ServerTableModuleBase beyond wrapping its
 * client module.
 */
using System.Data;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class StatusEventTypeModule : ServerTableModuleBase
	{
		public StatusEventTypeModule(DataSet data,ServerTableModuleContext context) : base(new StatusEventType(data,context.DataService),context)
		{}
	}
}
