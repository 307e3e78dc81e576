/*
 * Server module for the staff locator status table. It only wraps a StaffLocatorStatus table
 * module built from the DataSet and the context's data service.
 */
using System.Data;

using TelveTro.Common;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	/// <summary>
	/// StaffLocatorStatus
	/// </summary>
	[UsedImplicitly]
	internal class StaffLocatorStatusModule : ServerTableModuleBase
	{
		#region Ctor

		public StaffLocatorStatusModule(DataSet data, ServerTableModuleContext context)
			: base(new StaffLocatorStatus(data, context.DataService), context)
		{
		}

		#endregion
	}
}
