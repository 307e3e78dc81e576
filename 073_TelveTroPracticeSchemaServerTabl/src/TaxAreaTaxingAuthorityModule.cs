/*
 * Server table module for tax area and taxing authority links that only wraps a
 * TaxAreaTaxingAuthority table module, adding no rules.
 */
using System.Data;
using TelveTro.PracticeSchema.Server.TableModules;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

// ReSharper disable once CheckNamespace
namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class TaxAreaTaxingAuthorityModule : ServerTableModuleBase
	{
		public TaxAreaTaxingAuthorityModule(DataSet data, ServerTableModuleContext context) :
			base(new TaxAreaTaxingAuthority(data, context.DataService), context) { }
	}
}
