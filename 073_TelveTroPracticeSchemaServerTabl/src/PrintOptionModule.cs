/*
 * Server table module wrapping PrintOption with no overrides. It names IServerTableModule
 * explicitly besides deriving from ServerTableModuleBase.
 */
using System.Data;
using TelveTro.Common.DataAccess.Server;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	internal class PrintOptionModule : ServerTableModuleBase, IServerTableModule
	{
		#region Constructors

		public PrintOptionModule(DataSet data, ServerTableModuleContext context)
			: base(new PrintOption(data, context.DataService), context)
		{
		}

		#endregion
	}
}
