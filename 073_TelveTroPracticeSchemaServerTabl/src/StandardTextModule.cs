/*
 * Server module for StandardText that adds nothing to ServerTableModuleBase beyond wrapping a
 * StandardText client module.
 */
using System.Data;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class StandardTextModule : ServerTableModuleBase
	{
		public StandardTextModule(DataSet data,ServerTableModuleContext context) : base(new StandardText(data,context.DataService),context)
		{
		}
	}
}
