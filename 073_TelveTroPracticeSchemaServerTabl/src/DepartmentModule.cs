using System.Data;

using TelveTro.Common.DataService;
using TelveTro.Common.DataAccess.Server;
using JetBrains.Annotations;


namespace TelveTro.PracticeSchema.Server.TableModules
{
	using PracticeSchema.TableModules;

	/// <summary>
	/// Server-side table module for Department.
	/// </summary>
	[UsedImplicitly]
	class DepartmentModule : ServerTableModuleBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="DepartmentModule"/> class.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="context">The table module context to use.</param>
		public DepartmentModule(DataSet data, ServerTableModuleContext context) : base(new Department(data, context.DataService), context)
		{
		}
	}
}
