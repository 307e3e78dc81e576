/*
 * Builds a CustomValue entity over the given DataSet and the context's data service and hands it
 * to ServerTableModuleBase, which supplies all of this module's behaviour because nothing is
 * overridden.
 */
using System.Data;

using TelveTro.Common.DataService;
using TelveTro.Common.DataAccess;
using TelveTro.Common.DataAccess.Server;
using JetBrains.Annotations;
using TelveTro.Common;

using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Reports.Variables;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	using PracticeSchema.TableModules;

	/// <summary>
	/// Server-side table module for Custom_Value.
	/// </summary>
	[UsedImplicitly]
	class CustomValueModule : ServerTableModuleBase
	{
		public CustomValueModule(DataSet data, ServerTableModuleContext context)
			: base(new CustomValue(data, context.DataService), context)
		{
		}
	}
}
