/*
 * Server table module for terms that only wraps a Term table module built over the given data and
 * service.
 */
using System.Data;
using TelveTro.PracticeSchema.Server.TableModules;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

// ReSharper disable once CheckNamespace
namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class TermModule : ServerTableModuleBase
	{
		public TermModule(DataSet data, ServerTableModuleContext context) :
			base(new Term(data, context.DataService), context) { }
	}
}
