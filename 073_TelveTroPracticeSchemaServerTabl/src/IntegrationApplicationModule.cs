using System.Data;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	/// <summary>
	/// Server-side DataTable module for IntegrationApplication
	/// </summary>
	internal class IntegrationApplicationModule : ServerTableModuleBase
	{
		/// <summary>
		/// IntegrationApplication / IntegrationApplicationModule
		/// </summary>
		public IntegrationApplicationModule(DataSet data, ServerTableModuleContext context) : base(new TelveTro.PracticeSchema.TableModules.IntegrationApplication(data, context.DataService), context)
		{
		}
	}
}
