/*
 * Server module for StaffShortcutGroup; ShortcutGroupModuleBase supplies all behavior around the
 * client module built from the data set.
 */
using System.Data;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class StaffShortcutGroupModule : ShortcutGroupModuleBase
	{
		public StaffShortcutGroupModule(DataSet data,ServerTableModuleContext context) : 
			base(new StaffShortcutGroup(data,context.DataService),context)
		{}
	}
}
