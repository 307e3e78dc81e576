using System.Data;
using System.Data.Common;

using TelveTro.Common.DataService;
using TelveTro.Common.DataAccess;
using TelveTro.Common.DataAccess.SqlServer;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common;
using JetBrains.Annotations;


namespace TelveTro.PracticeSchema.Server.TableModules
{
	using PracticeSchema.TableModules;

	/// <summary>
	/// Server-side table module for Entity.
	/// </summary>
	[UsedImplicitly]
	class EntityModule : ServerTableModuleBase
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EntityModule"/> class.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="context">The table module context to use.</param>
		public EntityModule(DataSet data, ServerTableModuleContext context) : base(new Entity(data, context.DataService), context)
		{
		}
	}
}
