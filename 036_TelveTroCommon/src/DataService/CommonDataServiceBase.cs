using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common.Collections;
using TelveTro.Common.TypedDataSets;
using JetBrains.Annotations;
using System.Runtime.CompilerServices;

namespace TelveTro.Common.DataService
{
    public abstract class CommonDataServiceBase
    {
        #region constructor

        /// <param name="services">
        /// Service locator to be used internally by this data service implementation.
        /// </param>
        protected CommonDataServiceBase(IServiceLocator services)
        {
            _services = services;
        }

        #endregion

        #region public stuff

        [NotNull]
        public IServiceLocator Services
        {
            get { return _services; }
        }

        /// <summary>
        /// The language provider is looked up on every access, so a fresh instance may be created
        /// each time.
        /// </summary>
        [NotNull]
        public ILanguageProvider LanguageProvider
        {
            get { return _services.GetInstance<ILanguageProvider>(); }
        }

        public abstract ICommonDataAdapter CreateDataAdapter(DataSet modelDataSet, string topTableName, bool? preferSmallQueries = null, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string memberName = "<unknown>", [CallerFilePath] string filePath = "<unknown>");

        /// <returns>
        /// <see cref="DataSet"/> containing queried table, and key-related tables if requested.
        /// </returns>
        public DataSet Get(string primaryTable)
        {
            // The overloads all funnel into the abstract Get with null filter, filter id 0 and
            // null keys as defaults.
            return Get(primaryTable, RelatedTableInfo.Empty, NoFilterCriteria, NoFilterCriteriaId, NoKeys);
        }

        /// <returns>
        /// <see cref="DataSet"/> containing queried table, and key-related tables if requested.
        /// </returns>
        /// <param name="primaryTable">
        /// Root of table tree
        /// the primary table to query.</param>
        public DataSet Get(string primaryTable, RelatedTableInfo[] relatedTables)
        {
            return Get(primaryTable, relatedTables, NoFilterCriteria, NoFilterCriteriaId, NoKeys);
        }

        /// <param name="primaryTable">The name of the primary table</param>
        /// <param name="relatedTables">
        /// An array of RelatedTableInfo that tells what related tables to include in the query.
        /// </param>
        /// <param name="keys">
        /// An array of name-value pairs.  If the array is null (which is the default), then
        /// we do the old-style query based on IntendedAsset rows (or whatever primaryTable
        /// is).  If the keys array is not null, then it MUST include an entry for every key
        /// that the primary table (and every related table on which we join, recursively) depends
        /// on.  This way, you can query USTreasuryRates by specifying "MaturityDate", for instance.
        /// </param>
        /// <returns>
        /// <see cref="DataSet"/> containing queried table, and key-related tables if requested.
        /// </returns>
        public DataSet Get(string primaryTable, RelatedTableInfo[] relatedTables, NameValuePair[] keys)
        {
            return Get(primaryTable, relatedTables, NoFilterCriteria, NoFilterCriteriaId, keys);
        }

        /// <param name="primaryTable">The name of the primary table</param>
        /// <param name="keys">
        /// An array of name-value pairs.  If the array is null (which is the default), then
        /// we do the old-style query based on IntendedAsset rows (or whatever primaryTable
        /// is).  If the keys array is not null, then it MUST include an entry for every key
        /// that the primary table (and every related table on which we join, recursively) depends
        /// on.  This way, you can query USTreasuryRates by specifying "MaturityDate", for instance.
        /// </param>
        /// <returns>
        /// <see cref="DataSet"/> containing queried table, and key-related tables if requested.
        /// </returns>
        public DataSet Get(string primaryTable, NameValuePair[] keys)
        {
            return Get(primaryTable, RelatedTableInfo.Empty, NoFilterCriteria, NoFilterCriteriaId, keys);
        }

        /// <returns>
        /// <see cref="DataSet"/> containing queried table, and key-related tables if requested.
        /// </returns>
        /// <param name="primaryTable">
        /// The name of the primary table
        /// </param>
        [Obsolete("Prefer using other overloads that don't specify filterId / filterCriteria. ")]
        public DataSet Get(string primaryTable, RelatedTableInfo[] relatedTables, FilterConfigurationDataSet filterCriteria, int filterId)
        {
            return Get(primaryTable, relatedTables, filterCriteria, filterId, NoKeys);
        }

        /// <returns>
        /// <see cref="DataSet"/> containing queried table, and key-related tables if requested.
        /// </returns>
        /// <param name="primaryTable">
        /// The name of the primary table
        /// </param>
        public DataSet Get(string primaryTable, FilterConfigurationDataSet filterCriteria, int filterId)
        {
            return Get(primaryTable, RelatedTableInfo.Empty, filterCriteria, filterId, NoKeys);
        }

        /// <summary>
        /// For the given expression (which may be anything), return the first row of
        /// the corresponding table.  If the corresponding table has no rows, return null.
        /// If the table has more than one row, throw an exception.
        /// It is an error if the implied result table contains uniquely-named columns.
        /// 
        /// VOLUME NOTE: Try to avoid dealing with big units of data with this method.
        /// It is better for clients to modify their queries so as to obtain targeted results.
        /// That is to say, if you expect the result to be 1 row, BTW, then you should
        /// perform the projection relations to eliminate perhaps thousands of rows; the
        /// implementation here is expected to incur significant overhead of its own.
        /// </summary>
        [CanBeNull]
        public virtual DataRow QueryRow([NotNull] Expression expr, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string memberName = "<unknown>", [CallerFilePath] string filePath = "<unknown>")
        {
            // The query runs before expr is checked, so a null expr reaches QueryTable first and
            // this check does not guard it.
            DataTable table = QueryTable(expr, lineNumber, memberName, filePath);
            if ((object) expr == null)
            {
                throw new ArgumentNullException("expr");
            }
            // More than one row is an error, not a choice of the first row.
            if (table.Rows.Count > 1)
            {
                throw new ArgumentException(Translate.DeveloperInfo("Query result produces multiple rows."), "expr");
            }
            if (table.Rows.Count == 0)
            {
                return null;
            }
            return table.Rows[0];
        }

        /// <summary>
        /// For the given expression--which should be such that it will query a table with exactly
        /// one column and exactly zero or one rows--return the one value that exists, or null if
        /// there is no row in the table.  Otherwise throw an exception.
        /// It is an error if the implied result table contains columns which are not uniquely named.
        /// </summary>
        [CanBeNull]
        public virtual object QueryScalar([NotNull] Expression expr, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string memberName = "<unknown>", [CallerFilePath] string filePath = "<unknown>")
        {
            if ((object) expr == null)
            {
                throw new ArgumentNullException("expr");
            }
            DataTable result = QueryTable(expr, lineNumber, memberName, filePath);
            // A derived QueryTable may return null; that is treated as no result.
            if (result == null)
            {
                return null;
            }
            // Zero columns also passes this check; with rows present, indexing column 0 would then
            // throw.
            if (result.Columns.Count > 1)
            {
                throw new ArgumentException(Translate.DeveloperInfo("Query result produces multiple columns."), "expr");
            }
            if (result.Rows.Count == 0)
            {
                return null;
            }
            else if (result.Rows.Count > 1)
            {
                throw new ArgumentException(Translate.DeveloperInfo("Query result produces multiple rows."), "expr");
            }
            else
            {
                // A database NULL comes back as DBNull.Value, not null; callers that cast with
                // (int?) need a real null or an int.
                return result.Rows[0][0];
            }
        }

        /// <summary>
        /// Execute one query, the result of which is expected to be a single table.  The
        /// result table will be given a default name <see cref="_defaultTableName"/> that will likely
        /// collide with the table queried by another such query query.  However, we give you no visibility
        /// into this name, and you are expected to consume the result structure directly.
        /// </summary>
        /// <returns>
        /// The result of the query, which will consist of one <see cref="DataTable"/>
        /// </returns>
        /// <remarks>
        /// The precise SQL query generated to carry out this function may vary based
        /// on the underlying <see cref="CommonDataServiceBase"/> implementation.
        /// </remarks>
        public virtual DataTable QueryTable(Expression ex, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string memberName = "<unknown>", [CallerFilePath] string filePath = "<unknown>")
        {
            DataSet tables = QueryTables(new TableQuery[] { new TableQuery(_defaultTableName, ex) }, lineNumber, memberName, filePath);
            // The result is detached from its DataSet and its name cleared, so it does not keep
            // the shared default name.
            DataTable table = tables.Tables[_defaultTableName];
            tables.Tables.Remove(table);
            table.TableName = "";
            return table;
        }

        /// <summary>
        /// Execute one query, the result of which is expected to be a single table.  The
        /// user may specify the name given to the result table; consequently, there is the possibility of
        /// a name collision when using this method.
        /// </summary>
        /// <param name="tableName">
        /// The name that the result table will take.  Note that there is the possibility
        /// of name collisions if random or misguided names are chosen.
        /// </param>
        /// <returns>
        /// The result of the query, which will consist of one <see cref="DataTable"/>
        /// </returns>
        public virtual DataTable QueryTable(string tableName, Expression ex, IEnumerable<OrderingListElement> order = null, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string memberName = "<unknown>", [CallerFilePath] string filePath = "<unknown>")
        {
            DataSet tables = QueryTables(new TableQuery[] { new TableQuery(tableName, ex, order) }, lineNumber, memberName, filePath);
            // Unlike the unnamed overload, the caller's table name is kept on the detached table.
            DataTable table = tables.Tables[tableName];
            tables.Tables.Remove(table);
            return table;
        }

        /// <summary>
        /// For each expression i given in queryExpressions, bind the expression to the
        /// name given at position i in the tableNames array, and then run all the
        /// queries.  The resulting <see cref="DataSet"/> can be accessed using the tableNames
        /// passed here to access each table in the result.
        /// </summary>
        public DataSet QueryTables(string[] tableNames, Expression[] queryExpressions, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string memberName = "<unknown>", [CallerFilePath] string filePath = "<unknown>")
        {
            if (tableNames == null)
            {
                throw new ArgumentNullException("tableNames");
            }
            if (queryExpressions == null)
            {
                throw new ArgumentNullException("queryExpressions");
            }
            // Names and expressions are paired by position, so both arrays must have the same
            // length.
            if (tableNames.Length != queryExpressions.Length)
            {
                throw new ArgumentOutOfRangeException("queryExpressions", Translate.DeveloperInfo("QueryTables expects one expression for each table name."));
            }
            TableQuery[] tableQueries = new TableQuery[tableNames.Length];
            for (int i = 0; i < tableNames.Length; i = i + 1)
            {
                tableQueries[i] = new TableQuery(tableNames[i], queryExpressions[i]);
            }
            return QueryTables(tableQueries, lineNumber, memberName, filePath);
        }

        public abstract DataSet QueryTables(IEnumerable<TableQuery> queries, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string memberName = "<unknown>", [CallerFilePath] string filePath = "<unknown>");

        /// <summary>
        /// Create one temporary table in the underlying database system from the result of the given query.
        /// By default, the table results in a physical temporary table with connection lifetime.  Some
        /// implementations may be able to perform this in a smarter way, but are not expected to do so.
        /// 
        /// Why would you prefer temporary tables over work tables?  The advantage lies in the number of connections
        /// that use the database;  If I can only have 10 connections, I'm certain that I have no more than that many
        /// temporary tables -- and every table must be dropped when that connection is closed.  But every time
        /// I execute a query I might get a new connection; and I have to drop those tables in order to keep from
        /// exceeding my connection limit.
        /// </summary>
        public virtual TemporaryTable CreateTemporaryTable(TableQuery tableQuery, params TableCharacteristic[] characteristics)
        {
            return CreateTemporaryTable(tableQuery, (IEnumerable<TableCharacteristic>) characteristics);
        }

        /// <summary>
        /// Create one temporary table in the underlying database system from the result of the given query.
        /// By default, the table results in a physical temporary table with connection lifetime.  Some
        /// implementations may be able to perform this in a smarter way, but are not expected to do so.
        /// 
        /// Why would you prefer temporary tables over work tables?  The advantage lies in the number of connections
        /// that use the database;  If I can only have 10 connections, I'm certain that I have no more than that many
        /// temporary tables -- and every table must be dropped when that connection is closed.  But every time
        /// I execute a query I might get a new connection; and I have to drop those tables in order to keep from
        /// exceeding my connection limit.
        /// </summary>
        public virtual TemporaryTable CreateTemporaryTable(TableQuery tableQuery, IEnumerable<TableCharacteristic> characteristics)
        {
            if (tableQuery == null)
            {
                throw new ArgumentNullException("tableQuery");
            }
            if (characteristics == null)
            {
                throw new ArgumentNullException("characteristics");
            }
            IList<IEnumerable<TableCharacteristic>> charList = new List<IEnumerable<TableCharacteristic>>();
            charList.Add(characteristics);
            IList<TemporaryTable> tables = CreateTemporaryTables(new TableQuery[] { tableQuery }, charList);
            // Exactly one query goes in, so the implementation is expected to return a list with
            // exactly one table.
            return tables[0];
        }

        public abstract IList<TemporaryTable> CreateTemporaryTables(IList<TableQuery> tableQueries, IList<IEnumerable<TableCharacteristic>> characteristicsLists);

        #endregion

        #region implementation

        private readonly IServiceLocator _services;

        /// <summary>
        /// Constants carry the defaults used by the convenience Get overloads; reference types can
        /// only be null constants.
        /// </summary>
        private const FilterConfigurationDataSet NoFilterCriteria = null;
        private const int NoFilterCriteriaId = 0;
        private const NameValuePair[] NoKeys = null;
        /// <summary>
        /// All unnamed queries share this name; QueryTable clears it before returning the table.
        /// </summary>
        private const string _defaultTableName = "__unspecified_table_name__";

        public abstract DataSet Get(string primaryTable, RelatedTableInfo[] relatedTables, FilterConfigurationDataSet filterCriteria, int filterId, NameValuePair[] keys);
        #endregion
    }
}
