/*
 * Server table module for the Office table; it wraps an Office over the data set with no
 * overrides.
 */
using System.Data;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class OfficeModule : ServerTableModuleBase
	{
		public OfficeModule(DataSet data, ServerTableModuleContext context)
			: base(new Office(data, context.DataService), context)
		{
		}
	}
}
