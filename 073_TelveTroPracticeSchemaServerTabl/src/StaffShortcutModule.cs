/*
 * Server module for StaffShortcut; ShortcutModuleBase supplies all behavior around the client
 * module built from the data set.
 */
using System.Data;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class StaffShortcutModule : ShortcutModuleBase
	{
		public StaffShortcutModule(DataSet data,ServerTableModuleContext context) : 
			base(new StaffShortcut(data,context.DataService),context)
		{}
	}
}
