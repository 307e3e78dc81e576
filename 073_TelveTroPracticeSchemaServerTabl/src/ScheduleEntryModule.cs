/*
 * Wraps the ScheduleEntry table module for the server base class and overrides nothing.
 */
using System.Data;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class ScheduleEntryModule : ServerTableModuleBase {
		public ScheduleEntryModule(DataSet data, ServerTableModuleContext context) : base(new TelveTro.PracticeSchema.TableModules.ScheduleEntry(data, context.DataService), context) {}
	}
}
