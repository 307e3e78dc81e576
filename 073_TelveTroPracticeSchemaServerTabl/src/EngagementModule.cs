using System.Data;

using TelveTro.Common.DataService;
using TelveTro.Common.DataAccess;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common;
using JetBrains.Annotations;

using TelveTro.PracticeSchema.Enumerations;
using reportVariables = TelveTro.PracticeSchema.Reports.Variables;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	using PracticeSchema.TableModules;

	/// <summary>
	/// Server-side table module for Engagement.
	/// </summary>
	[UsedImplicitly]
	class EngagementModule : ServerTableModuleBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EngagementModule"/> class.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="context">The table module context to use.</param>
		public EngagementModule(DataSet data, ServerTableModuleContext context) : base(new Engagement(data, context.DataService), context)
		{
		}
	}
}
