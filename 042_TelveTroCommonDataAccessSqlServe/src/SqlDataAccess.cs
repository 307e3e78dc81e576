namespace TelveTro.Common.DataAccess.SqlServer
{

	/// <summary>
	/// Receives the engine being replaced and returns the engine that takes its place.
	/// </summary>
	public delegate CommonFormulaEngine CreateNewFormulaEngine(
		CommonFormulaEngine oldFormulaEngine);

	/// <summary>
	/// Levels are declared in order of increasing server support, from None to Max.
	/// </summary>
	internal enum TempTableBuildLevel
	{
		/// <summary>
		/// The SQL server hasn't been queried (yet) for whether it supports
		/// temp tables.
		/// </summary>
		None,

		/// <summary>
		/// Regular sub-queries will be converted to temp table expressions.
		/// </summary>
		SubQueries,

		/// <summary>
		/// Table function calls require their argument tables be put actually into
		/// a temp table for the engine to deal with them.
		/// </summary>
		TableFunctions,

		/// <summary>
		/// Table-valued output parameters (as of SQL Server 2012, type datasets) need
		/// the same special handling as view arguments to table functions.
		/// </summary>
		Views,

		/// <summary>
		/// There is no need to compile temp table expressions. The SQL server supports
		/// table-valued function calls as dataset input arguments.
		/// </summary>
		Max
	}
}
