using System.Data;

using TelveTro.Common.DataService;
using TelveTro.Common.DataAccess.Server;
using JetBrains.Annotations;


namespace TelveTro.PracticeSchema.Server.TableModules
{
	using PracticeSchema.TableModules;

	/// <summary>
	/// Server-side table module for EngagementTemplate.
	/// </summary>
	[UsedImplicitly]
	class EngagementTemplateModule : ServerTableModuleBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EngagementTemplateModule"/> class.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="context">The table module context to use.</param>
		public EngagementTemplateModule(DataSet data, ServerTableModuleContext context) :
			base(new EngagementTemplate(data, context.DataService), context)
		{
		}
	}
}
