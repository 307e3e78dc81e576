/*
 * Server table module for taxing authorities that only wraps a TaxingAuthority table module built
 * over the given data set.
 */
using System.Data;
using TelveTro.PracticeSchema.Server.TableModules;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

// ReSharper disable once CheckNamespace
namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class TaxingAuthorityModule : ServerTableModuleBase
	{
		public TaxingAuthorityModule(DataSet data, ServerTableModuleContext context) :
			base(new TaxingAuthority(data, context.DataService), context) { }
	}
}
