using System;
using System.Data;

namespace TelveTro.Common.DataService
{
	/// <summary>
	/// Provides table synchronization services.
	/// </summary>
	public interface ICommonDataAdapter
	{
		/// <summary>
		/// Adds or refreshes rows in a dataset based on the given SQL criteria.
		/// </summary>
		/// <param name="dataSet">A strongly-typed dataset to fill.</param>
		/// <param name="criteria">An expression specifying what should appear in the WHERE clause of the query.</param>
		/// <returns>The number of rows loaded into the application table.</returns>
		int Fill(DataSet dataSet, Expression criteria);

		/// <summary>
		/// Adds or refreshes rows in a dataset based on the given SQL criteria,
		/// using the specified fill load option.
		/// </summary>
		/// <param name="dataSet">A strongly-typed dataset to fill.</param>
		/// <param name="criteria">An expression specifying what should appear in the WHERE clause of the query.</param>
		/// <param name="fillLoadOption">How pre-existing rows are reloaded or preserved.</param>
		/// <returns>The number of rows loaded into the application table.</returns>
		int Fill(DataSet dataSet, Expression criteria, LoadOption fillLoadOption);

		/// <summary>
		/// Adds or refreshes rows in a dataset based a top-level query that should contain all tables
		/// specified in the data set.
		/// </summary>
		/// <param name="dataSet">A strongly-typed dataset to fill.</param>
		/// <param name="topQuery">An expression specifying what should produce rows to fill the data set.</param>
		/// <returns>The number of rows loaded into the application table.</returns>
		int FillFromQuery(DataSet dataSet, Expression topQuery);

		/// <summary>
		/// Adds or refreshes rows in a dataset based a top-level query that should contain all tables
		/// specified in the data set, using the specified fill load option.
		/// </summary>
		/// <param name="dataSet">A strongly-typed dataset to fill.</param>
		/// <param name="topQuery">An expression specifying what should produce rows to fill the data set.</param>
		/// <param name="fillLoadOption">How pre-existing rows are reloaded or preserved.</param>
		/// <returns>The number of rows loaded into the application table.</returns>
		int FillFromQuery(DataSet dataSet, Expression topQuery, LoadOption fillLoadOption);

		/// <summary>
		/// Updates one or more tables on the database with changes made to this dataset.
		/// </summary>
		/// <param name="dataSet">The dataset to persist.</param>
		[Obsolete("Use ICommonDataService.Update() or ICommonDataService.Update2() - See your lead developer for the appropriate method")]
        void Update(DataSet dataSet);
	}
}
