using System.Data;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
	/// <summary>
	/// Only static members are used; the class itself is never instantiated here.
	/// </summary>
	[System.Diagnostics.CodeAnalysis.SuppressMessage("light code", "S1118:Utility classes should not have public constructors")]
	[ContainsConstraintSchedulers]
	class CustomChartConstraints
	{
		[SchedulesTestOf(CustomChartEntity._TableName)]
		public static void CannotModifyStandardCharts(CommonRequestContext context, DataSet changes)
		{
			// Added, modified and deleted rows are all rejected when they are standard charts, so
			// built-in charts can be neither created, changed nor removed.
			ReportDefinitionConstraints.CannotModifyRows(
				changes,
				CustomChartEntity.Instance,
				ServerStrings.CustomChartConstraints_ModifyStandardChartError(context.DataService.LanguageProvider.Language),
				IsStandardChart,
				DataRowState.Added | DataRowState.Modified | DataRowState.Deleted
			);
		}

		/// <summary>
		/// Determines if the custom chart row is a standard chart.
		/// </summary>
		/// <param name="row">The row.</param>
		/// <param name="version">The row version.</param>
		/// <returns>True, if the chart type is standard.  False otherwise.</returns>
		private static bool IsStandardChart(DataRow row, DataRowVersion version)
		{
			// A row lacking the requested version, such as an added row asked for its original
			// values, counts as not standard instead of throwing.
			return row.HasVersion(version) && CustomChartType.StandardChart == row.Field<CustomChartType>((string)CustomChartEntity.CustomChartTypeKey, version);
		}
	}
}
