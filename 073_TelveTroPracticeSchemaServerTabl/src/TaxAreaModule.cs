/*
 * Server table module for tax areas that only wraps a TaxArea table module built on the given data
 * and service.
 */
using System.Data;
using TelveTro.PracticeSchema.Server.TableModules;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

// ReSharper disable once CheckNamespace
namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class TaxAreaModule : ServerTableModuleBase
	{
		public TaxAreaModule(DataSet data, ServerTableModuleContext context) :
			base(new TaxArea(data, context.DataService), context) { }
	}
}
