using System.Data;
using System.Data.Common;

using TelveTro.Common;
using TelveTro.Common.DataAccess;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

using TelveTro.PracticeSchema.Enumerations;
using reportVariables = TelveTro.PracticeSchema.Reports.Variables;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	using PracticeSchema.TableModules;

	/// <summary>
	/// Server-side table module for Custom_Grouping.
	/// </summary>
	[UsedImplicitly]
	class CustomGroupingModule : ServerTableModuleBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="CustomGroupingModule"/> class.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="context">The table module context to use.</param>
		public CustomGroupingModule(DataSet data, ServerTableModuleContext context) :
			base(new CustomGrouping(data, context.DataService), context)
		{
		}
	}
}
