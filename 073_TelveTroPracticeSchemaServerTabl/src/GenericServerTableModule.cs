using System.Data;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	/// <summary>
	/// Server-side DataTable module for generic tables
	/// </summary>
	internal class GenericServerTableModule : ServerTableModuleBase
	{
		/// <summary>
		/// GenericTable / GenericServerModule
		/// </summary>
		public GenericServerTableModule(TableModuleBase clientTableModule, ServerTableModuleContext context) : base(clientTableModule, context)
		{
		}
	}
}
