/*
 * Server module for the staff level table. It only wraps a StaffLevel table module built from the
 * DataSet and the context's data service.
 */
using System.Data;

using TelveTro.Common;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	/// <summary>
	/// StaffLevel
	/// </summary>
	[UsedImplicitly]
	internal class StaffLevelModule : ServerTableModuleBase
	{
		#region Ctor

		public StaffLevelModule(DataSet data, ServerTableModuleContext context)
			: base(new StaffLevel(data, context.DataService), context)
		{
		}

		#endregion
	}
}
