/*
 * Server module for the staff locator table. It only wraps a StaffLocator table module built from
 * the DataSet and the context's data service.
 */
using System.Data;

using TelveTro.Common;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	/// <summary>
	/// StaffLocator
	/// </summary>
	[UsedImplicitly]
	internal class StaffLocatorModule : ServerTableModuleBase
	{
		#region Ctor

		public StaffLocatorModule(DataSet data, ServerTableModuleContext context)
			: base(new StaffLocator(data, context.DataService), context)
		{
		}

		#endregion
	}
}
