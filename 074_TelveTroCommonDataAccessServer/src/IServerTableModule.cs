using System;
using System.Data;
using System.Data.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.TypedDataSets;

namespace TelveTro.Common.DataAccess.Server
{
	/// <summary>
	/// Common API for server table modules.
	/// </summary>
	public interface IServerTableModule
	{
		/// <summary>
		/// Clarifies database constraint enforcement errors in terms of the attributed table columns.
		/// </summary>
		/// <remarks>Modifies the row's error state to correctly describe what conditions caused the database exception.</remarks>
		/// <param name="row">The row whose error state is clarified.</param>
		void ClarifyErrorMessages(DataRow row);

		/// <summary>
		/// Gets a data set filled for the primary table and the requested related tables.
		/// </summary>
		/// <param name="transaction">Current SQL transaction</param>
		/// <param name="primaryTable">Primary table name for which the result set should be filled.</param>
		/// <param name="relatedTables">Other entities to include in the result set (information, structural, etc.)</param>
		/// <param name="filterCriteria">filter input to parameterize the structure of the returned result set</param>
		/// <param name="filterId">Identifies the filter row that contains the search and view to parameterize this response.</param>
		/// <param name="keys">Index(es) of the entity instance/object to fill the result set with.</param>
		/// <returns>A new <see cref="DataSet"/> with all requested tables.</returns>
		DataSet Get(DbTransaction transaction, string primaryTable, RelatedTableInfo[] relatedTables, FilterConfigurationDataSet filterCriteria, int filterId, NameValuePair[] keys);

		/// <summary>
		/// Updates the database according to a list of operations to be performed against the entity table and associated tables.
		/// </summary>
		/// <param name="dataSet">The accumulated ado.net changes to be updated in the database.</param>
		/// <param name="rowState">The desired row state to be updated in the database.</param>
		void Update(DataSet dataSet, DataViewRowState rowState);

		/// <summary>
		/// Gets the entity referenced by the table module.
		/// </summary>
		/// <value>The entity.</value>
		IEntity Entity { get; }

		/// <summary>
		/// Validates the supplied items in the data set.
		/// </summary>
		/// <param name="dataSet">
		/// The changes to validate which have been accumulated into the
		/// typed data set
		/// </param>
		void ValidateData(DataSet dataSet);
	}
}
