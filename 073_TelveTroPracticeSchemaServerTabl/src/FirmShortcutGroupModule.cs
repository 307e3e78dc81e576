using System.Data;
using TelveTro.PracticeSchema.Server.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	/// <summary>
	/// Server-side DataTable module for FirmShortcutGroup
	/// </summary>
	[UsedImplicitly]
	internal class FirmShortcutGroupModule : ShortcutGroupModuleBase
	{
		/// <summary>
		/// FirmShortcutGroup / FirmShortcutGroupModule
		/// </summary>
		public FirmShortcutGroupModule(DataSet data, ServerTableModuleContext context) : base(new TelveTro.PracticeSchema.TableModules.FirmShortcutGroup(data, context.DataService), context)
		{
		}
	}
}
