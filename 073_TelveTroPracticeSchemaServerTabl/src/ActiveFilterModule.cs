/*
 * Server module for the ActiveFilter table module, built over the given data set and data service;
 * every behavior comes from ServerTableModuleBase.
 */
using System.Data;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class ActiveFilterModule : ServerTableModuleBase {
		public ActiveFilterModule(DataSet data, ServerTableModuleContext context) : base(new TelveTro.PracticeSchema.TableModules.ActiveFilter(data, context.DataService), context) {}
	}
}
