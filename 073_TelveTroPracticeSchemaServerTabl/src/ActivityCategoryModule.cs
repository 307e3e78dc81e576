/*
 * Wraps the ActivityCategory table module for the server base class and adds no overrides, so the
 * base handles all requests.
 */
using System.Data;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class ActivityCategoryModule : ServerTableModuleBase {
		public ActivityCategoryModule(DataSet data, ServerTableModuleContext context) : base(new TelveTro.PracticeSchema.TableModules.ActivityCategory(data, context.DataService), context) {}
	}
}
