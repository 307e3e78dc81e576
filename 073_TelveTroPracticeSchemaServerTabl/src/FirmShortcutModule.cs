using System.Data;
using TelveTro.PracticeSchema.Server.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	/// <summary>
	/// Server-side DataTable module for FirmShortcut
	/// </summary>
	[UsedImplicitly]
	internal class FirmShortcutModule : ShortcutModuleBase
	{
		/// <summary>
		/// FirmShortcut / FirmShortcutModule
		/// </summary>
		public FirmShortcutModule(DataSet data, ServerTableModuleContext context) : base(new TelveTro.PracticeSchema.TableModules.FirmShortcut(data, context.DataService), context)
		{
		}
	}
}
