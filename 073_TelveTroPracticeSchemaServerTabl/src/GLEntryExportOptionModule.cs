using System.Data;
using TelveTro.PracticeSchema.Server.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	/// <summary>
	/// Server-side DataTable module for GLEntryExportOption
	/// </summary>
	[UsedImplicitly]
	internal class GLEntryExportOptionModule : ServerTableModuleBase
	{
		/// <summary>
		/// GLEntryExportOption / GLEntryExportOptionModule
		/// </summary>
		public GLEntryExportOptionModule(DataSet data, ServerTableModuleContext context) : base(new TelveTro.PracticeSchema.TableModules.GLEntryExportOption(data, context.DataService), context)
		{
		}
	}
}
