using System;
using System.Collections.Generic;
using System.Data;
using System.Runtime.CompilerServices;
using TelveTro.Common.Security;
using TelveTro.Common.TypedDataSets;
using JetBrains.Annotations;

namespace TelveTro.Common.DataService
{
	/// <summary>
	/// Specifies the core interface for common table services.
	/// </summary>
	public interface ICommonDataService
	{
	    /// <summary>
	    /// Gets an instance of ILanguageProvider that can translate data.
	    /// </summary>
	    ILanguageProvider LanguageProvider { get; }

        /// <summary>
        /// Clones this instance to create a child query service, with the same read shadowing configuration as the parent entity.
        /// </summary>
        /// <returns>A clone of this <see cref="ICommonDataService"/>.</returns>
        ICommonDataService Clone();

		/// <summary>
		/// Creates the data adapter for this service.
		/// </summary>
		/// <param name="modelDataSet">The model dataset.</param>
		/// <param name="topTableName">Name of the top table.</param>
        /// <param name="preferSmallQueries">Set or overrides the ColumnMapping.PreferSmallQueries directive for this specific table adapter instance.</param>
        /// <param name="lineNumber">The compiler-provided line number. You should never need to pass a value for this parameter.</param>
		/// <param name="memberName">The compiler-provided member name, if any. You should never need to pass a value for this parameter.</param>
		/// <param name="filePath">The compiler-provided source file path. You should never need to pass a value for this parameter.</param>
		/// <returns>An instance of <see cref="ICommonDataAdapter"/> for this service.</returns>
        ICommonDataAdapter CreateDataAdapter(DataSet modelDataSet, string topTableName, bool? preferSmallQueries = null, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string memberName = "<unknown>", [CallerFilePath] string filePath = "<unknown>");

		/// <summary>
		/// Adds a new identifier for the given entity name.
		/// </summary>
		/// <param name="entity">The entity.</param>
		/// <returns>The new identifier.</returns>
		/// <exception cref="CommonDataServiceException"><c>CommonDataServiceException</c>.</exception>
		int AllocateUniqueIdentifier(IEntity entity);

		/// <summary>
		/// Queries the specified expression by through the cache. If the expression does not exist within the cache,
		/// it is added to the cache. Use strongly for small data sets that do not change often.
		/// </summary>
		/// <param name="expr">The expr.</param>
        /// <param name="lineNumber">The compiler-provided line number. You should never need to pass a value for this parameter.</param>
        /// <param name="memberName">The compiler-provided member name, if any. You should never need to pass a value for this parameter.</param>
        /// <param name="filePath">The compiler-provided source file path. You should never need to pass a value for this parameter.</param>
		/// <returns>The resulting data row, or null if no record could be found.</returns>
        [CanBeNull]
        DataRow QueryRow([NotNull] Expression expr, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string memberName = "<unknown>", [CallerFilePath] string filePath = "<unknown>");

		/// <summary>
		/// Queries the specified expression which should contain exactly one column and one row.
		/// If the expression does not exist within the cache,
		/// it is added to the cache. Use strongly for small data sets that do not change often.
		/// </summary>
		/// <param name="expr">The expr.</param>
		/// <param name="lineNumber">The compiler-provided line number. You should never need to pass a value for this parameter.</param>
		/// <param name="memberName">The compiler-provided member name, if any. You should never need to pass a value for this parameter.</param>
		/// <param name="filePath">The compiler-provided source file path. You should never need to pass a value for this parameter.</param>
		/// <returns>The resulting scalar value, or null if no record could be found.</returns>
		[CanBeNull]
		object QueryScalar([NotNull] Expression expr, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string memberName = "<unknown>", [CallerFilePath] string filePath = "<unknown>");
		
		/// <summary>
		/// Queries the specified expression through the services should return only one table.
		/// The request table name for the new resource will be based on the resource referenced by expression
		/// </summary>
		/// <param name="ex">The expression, consisting of the table and criteria.</param>
        /// <param name="lineNumber">The compiler-provided line number. You should never need to pass a value for this parameter.</param>
        /// <param name="memberName">The compiler-provided member name, if any. You should never need to pass a value for this parameter.</param>
        /// <param name="filePath">The compiler-provided source file path. You should never need to pass a value for this parameter.</param>
        /// <returns>A resource for read access.</returns>
        DataTable QueryTable(Expression ex, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string memberName = "<unknown>", [CallerFilePath] string filePath = "<unknown>");

		/// <summary>
		/// Queries the specified expression through the services should return only one table.
		/// </summary>
		/// <param name="tableName">Name of the returning resource.</param>
		/// <param name="expr">The expression to query.</param>
        /// <param name="order">The ordering list to use.</param>
        /// <param name="lineNumber">The compiler-provided line number. You should never need to pass a value for this parameter.</param>
        /// <param name="memberName">The compiler-provided member name, if any. You should never need to pass a value for this parameter.</param>
        /// <param name="filePath">The compiler-provided source file path. You should never need to pass a value for this parameter.</param>
        /// <returns>A resource for read access.</returns>
        DataTable QueryTable(string tableName, Expression expr, IEnumerable<OrderingListElement> order = null, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string memberName = "<unknown>", [CallerFilePath] string filePath = "<unknown>");

		/// <summary>
		/// Performs a query for multiple resources, with out any relations.
		/// </summary>
		/// <param name="tableNames">The table names.</param>
		/// <param name="queryExpressions">The query expressions.</param>
        /// <param name="lineNumber">The compiler-provided line number. You should never need to pass a value for this parameter.</param>
        /// <param name="memberName">The compiler-provided member name, if any. You should never need to pass a value for this parameter.</param>
        /// <param name="filePath">The compiler-provided source file path. You should never need to pass a value for this parameter.</param>
        /// <returns>A data set with the resources.</returns>
        DataSet QueryTables(string[] tableNames, Expression[] queryExpressions, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string memberName = "<unknown>", [CallerFilePath] string filePath = "<unknown>");

		/// <summary>
		/// Performs a query for multiple resources, with out any relations.
		/// </summary>
		/// <param name="queries">The set of queries to execute.</param>
        /// <param name="lineNumber">The compiler-provided line number. You should never need to pass a value for this parameter.</param>
        /// <param name="memberName">The compiler-provided member name, if any. You should never need to pass a value for this parameter.</param>
        /// <param name="filePath">The compiler-provided source file path. You should never need to pass a value for this parameter.</param>
        /// <returns>A data set with the resources.</returns>
        DataSet QueryTables(IEnumerable<TableQuery> queries, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string memberName = "<unknown>", [CallerFilePath] string filePath = "<unknown>");

		/// <summary>
		/// Creates a temporary table with the given information.
		/// </summary>
		/// <param name="tableQuery">The query to execute.</param>
		/// <param name="characteristics">Additional charateristics for the temporary table.</param>
		/// <returns>The temporary table descriptor.</returns>
		TemporaryTable CreateTemporaryTable(TableQuery tableQuery, IEnumerable<TableCharacteristic> characteristics);

		/// <summary>
		/// Creates temporary tables with the given information, in bulk.
		/// </summary>
		/// <param name="tableQueries">The query to execute.</param>
		/// <param name="characteristicsLists">Additional charateristics for the temporary tables.</param>
		/// <returns>The temporary table descriptors.</returns>
		IList<TemporaryTable> CreateTemporaryTables(IList<TableQuery> tableQueries, IList<IEnumerable<TableCharacteristic>> characteristicsLists);

		/// <summary>
		/// Creates a temporary table with the given information.
		/// </summary>
		/// <param name="tableQuery">The query to execute.</param>
		/// <param name="characteristics">Additional charateristics for the temporary table.</param>
		/// <returns>The temporary table descriptor.</returns>
		TemporaryTable CreateTemporaryTable(TableQuery tableQuery, params TableCharacteristic[] characteristics);

		/// <summary>
		/// Converts the given filter configuration to an expression.
		/// </summary>
		/// <param name="filter">The filter.</param>
		/// <returns>The filter in the form a lambda expression.</returns>
		Expression FilterToExpression(FilterConfigurationDataSet.FilterRow filter);
		
		/// <summary>
		/// Gets the data type of the filter.
		/// </summary>
		/// <param name="baseType">The associated base type.</param>
        /// <param name="rangeType">The range type.</param>
        /// <returns>A value of CommonScalarType indicating the scalar type of the filter display, or null if not applicable to the combination of parameters.</returns>
        [CanBeNull]
        CommonScalarType FilterLineDisplayMemberDataType([NotNull] FilterConfigurationDataSet.FilterBaseTypeRow baseType, [CanBeNull] FilterConfigurationDataSet.FilterRangeTypeRow rangeType);

		/// <summary>
		/// Updates the specified data set.
		/// </summary>
		/// <param name="dataSet">The data set.</param>
		/// <returns>A data set with the given updates, or an empty dataset if nothing was updated.</returns>
		DataSet Update( DataSet dataSet );

		/// <summary>
		/// Updates the specified data set, throwing an exception if no
		/// rows were updated.
		/// </summary>
		/// <param name="dataSet">The data.</param>
		/// <exception cref="CommonDataServiceException">No rows affected.</exception>
		void Update2( DataSet dataSet );

		/// <summary>
		/// Gets the specified primary resource using any related resources.
		/// </summary>
		/// <param name="primaryTable">The primary table name.</param>
		/// <param name="relatedTables">The related tables.</param>
		/// <returns>The result of the query.</returns>
		DataSet Get(string primaryTable, RelatedTableInfo[] relatedTables );

		/// <summary>
		/// Gets the specified primary resource using any related resources.
		/// </summary>
		/// <param name="primaryTable">The primary table name.</param>
		/// <returns>The result of the query.</returns>
		DataSet Get(string primaryTable );

        /// <summary>
        /// Gets the specified primary resource using the given keys.
        /// </summary>
        /// <param name="primaryTable">The primary table name.</param>
        /// <param name="keys">The keys to use for fetching.</param>
        /// <returns>The result of the query.</returns>
        DataSet Get(string primaryTable, NameValuePair[] keys);

		/// <summary>
		/// Gets the specified primary resource using any related resources.
		/// </summary>
		/// <param name="primaryTable">The primary table name.</param>
		/// <param name="relatedTables">The related tables.</param>
		/// <param name="keys">Optional keys to filter the primary table</param>
		/// <returns>The result of the query.</returns>
        DataSet Get(string primaryTable, RelatedTableInfo[] relatedTables, NameValuePair[] keys);

		/// <summary>
		/// Gets the specified primary resource using any related resources and a specific optional filter picked out
		/// based on id and the filter criteria passed in.
		/// </summary>
		/// <param name="primaryTable">The primary table name.</param>
		/// <param name="relatedTables">The related tables.</param>
		/// <param name="filterCriteria">The filter criteria.</param>
        /// <param name="filterId">Filter identifier.</param>
		/// <returns>The result of the query.</returns>
        [Obsolete]
        DataSet Get(string primaryTable, RelatedTableInfo[] relatedTables, FilterConfigurationDataSet filterCriteria, int filterId);

		/// <summary>
		/// Gets the specified primary resource using any related resources and a specific optional filter picked out
		/// based on id and the filter criteria passed in.
		/// </summary>
		/// <param name="primaryTable">The primary table name.</param>
		/// <param name="filterCriteria">The filter criteria.</param>
        /// <param name="filterId">Filter identifier.</param>
		/// <returns>The result of the query.</returns>
        DataSet Get(string primaryTable, FilterConfigurationDataSet filterCriteria, int filterId);

		/// <summary>
		/// Gets the specified primary resource using any related resources and a specific optional filter picked out
		/// based on id and the filter criteria passed in.
		/// </summary>
		/// <param name="primaryTable">The primary table name.</param>
		/// <param name="relatedTables">The related tables.</param>
		/// <param name="filterCriteria">The filter criteria.</param>
		/// <param name="keys">The name value pair collection to also use for fetching.</param>
        /// <param name="filterId">Filter identifier.</param>
		/// <returns>The result of the query.</returns>
        [Obsolete]
        DataSet Get(string primaryTable, RelatedTableInfo[] relatedTables, FilterConfigurationDataSet filterCriteria, int filterId, NameValuePair[] keys);

		/// <summary>
		/// Converts the given expression into a textual, parameterized query.
		/// </summary>
		/// <param name="expr">The expression.</param>
		/// <returns>The resulting query.</returns>
		string ExpressionToQueryText(Expression expr);

        /// <summary>
        /// Tries the get an IEntity object matching the given name.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="entity">The entity.</param>
        /// <returns>True if an entity was found, false otherwise.</returns>
		bool TryGetEntity(string name, out IEntity entity);

		/// <summary>
		/// Returns the result of GETUTCDATE() from SQL-Server.
		/// </summary>
		/// <returns>The current UTC timestamp.</returns>
		System.DateTime GetCurrentUtcTimestamp();

		/// <summary>
		/// Obtains an application lock on the SQL-Server database.
		/// </summary>
		/// <param name="resourceName">The name of the resource to lock (or unlock). Cannot be null or empty.</param>
		/// <param name="lockMode">The mode of the lock to obtain or release.</param>
		/// <param name="millisecondsTimeout">The timeout for the lock, in milliseconds. Typically DataService.LockTimout.</param>
		/// <returns>The application lock.</returns>
		IAppLock ObtainAppLock( string resourceName, AppLockMode lockMode, int millisecondsTimeout );

		/// <summary>
		/// Gets a reference to the current authorization token.
		/// </summary>
		AuthorizationToken Authorization { get; }

        /// <summary>
        /// Executes a brute force DBCC CHECKCONSTRAINTS on the entire database.
        /// This method can be very costly to use and should be used sparingly.
        /// </summary>
        /// <returns>An empty collection if validation was successful, non-empty otherwise.</returns>
        [NotNull]
        ICollection<string> CheckAllConstraints(bool executeTriggeredActions = false);

        /// <summary>
        /// Gets a reference to the current service locator.
        /// </summary>
        IServiceLocator Services { get; }
	}
}
