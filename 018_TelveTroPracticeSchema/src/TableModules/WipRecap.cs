/*
 * Table module bound to the "Wip_Recap" table of the given data set, with no behaviour beyond its
 * base.
 */
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Models;
using JetBrains.Annotations;

// ReSharper disable once CheckNamespace
namespace TelveTro.PracticeSchema.TableModules
{
	public class WipRecap : TableModuleBase
	{
		public WipRecap( [NotNull] DataSet data, [NotNull] IDataService dataService ) : base( data, "Wip_Recap", dataService ) { }
	}
}
