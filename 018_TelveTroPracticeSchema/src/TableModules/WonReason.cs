/*
 * Description-style table module for the "Won_Reason" table, passing the data set and data service
 * to its base.
 */
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

// ReSharper disable once CheckNamespace
namespace TelveTro.PracticeSchema.TableModules
{
	public class WonReason : DescriptionTableModule
	{
		public WonReason( [NotNull] DataSet data, [NotNull] IDataService dataService ) : base( data, "Won_Reason", dataService ) { }
	}
}
