// The table modules call these DataSetTools (017) and DataSetToolsInPractice (018) helpers in extension form; this forwards to them.
using System.Collections.Generic;
using System.Data;
using TelveTro.Common;
using TelveTro.PracticeSchema;

namespace TelveTro.PracticeSchema.Server
{
	/// <summary>
	/// Extension wrappers so callers can write row.GetMostRecentValue(...) or
	/// dataSet.SetFirstRowError(...). Each member passes its arguments unchanged to the static
	/// helper of the same name and returns that helper's result, so null or missing input behaves
	/// exactly as it does in that helper.
	/// </summary>
	internal static class DataSetToolsExtensions
	{
		public static object GetMostRecentValue(this DataRow row, string columnName) => DataSetTools.GetMostRecentValue(row, columnName);

		public static object GetMostRecentValue(this DataRow row, DataColumn column) => DataSetTools.GetMostRecentValue(row, column);

		public static void SetFirstRowError(this DataSet dataSet, string errorMessage) => DataSetTools.SetFirstRowError(dataSet, errorMessage);

		/// <summary>
		/// Unlike the other members, this one forwards to DataSetToolsInPractice rather than
		/// DataSetTools.
		/// </summary>
		public static DataTable ToDataTable<T>(this IEnumerable<T> keys) => DataSetToolsInPractice.ToDataTable(keys);

		/// <summary>
		/// The argument order must match the helper's: parent table, child table, parent column,
		/// then child column.
		/// </summary>
		public static DataRelation FindDataRelation(this DataSet dataSet, string parentTable, string childTable, string parentColumnName, string childColumnName) => DataSetTools.FindDataRelation(dataSet, parentTable, childTable, parentColumnName, childColumnName);

		public static string GetDisplayTableName(this DataTable dataTable) => DataSetTools.GetDisplayTableName(dataTable);
	}
}
