/*
 * Server table module for the LostTo table; it wraps a LostTo over the data set and adds no
 * behaviour.
 */
using System.Data;
using JetBrains.Annotations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class LostToModule : ServerTableModuleBase
	{
		public LostToModule(DataSet data, ServerTableModuleContext context)
			: base(new LostTo(data, context.DataService), context)
		{
		}
	}
}
