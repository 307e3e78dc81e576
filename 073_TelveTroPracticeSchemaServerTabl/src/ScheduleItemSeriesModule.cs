/*
 * Server module for the ScheduleItemSeries table module; it passes the data set and context to the
 * base unchanged.
 */
using System.Data;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class ScheduleItemSeriesModule : ServerTableModuleBase {
		public ScheduleItemSeriesModule(DataSet data, ServerTableModuleContext context) : base(new TelveTro.PracticeSchema.TableModules.ScheduleItemSeries(data, context.DataService), context) {}
	}
}
