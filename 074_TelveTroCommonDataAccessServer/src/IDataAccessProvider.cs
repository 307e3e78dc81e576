/*
 * Contract for a database provider, extending IExpressionContext and IServerAccessProvider. It
 * creates, runs and compiles data-access scripts, turns expressions and filter rows into query
 * form, and exposes schema metadata and constraint test schedulers. It also prepares insert,
 * update and delete commands for an entity, resolves entities by name, and hands out application
 * locks and further server access providers.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.Common.TypedDataSets;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.Server
{
	public interface IDataAccessProvider : IExpressionContext, IServerAccessProvider
	{
		DataAccessScript CreateScript();

		/// <summary>
		/// Each way of running a script takes either a transaction or an existing command, plus the
		/// script's argument values.
		/// </summary>
		void ExecuteScript([NotNull] DataAccessScript script, [NotNull] DbTransaction txn, params object[] arguments);

		void ExecuteScript([NotNull] DataAccessScript script, [NotNull] DbCommand command, params object[] arguments);

		[NotNull]
		IDataReader ExecuteScriptReader([NotNull] DataAccessScript script, [NotNull] DbTransaction txn, params object[] arguments);

		[NotNull]
		IDataReader ExecuteScriptReader([NotNull] DataAccessScript script, [NotNull] DbCommand command, params object[] arguments);

		/// <summary>
		/// Compiling yields a delegate that takes a command and argument values, so one script can
		/// be run many times; the transaction is optional and defaults to null.
		/// </summary>
		[NotNull]
		DataAccessScriptExecutor CompileScript([NotNull] DataAccessScript script, DbTransaction txn = null);

		[NotNull]
		DataAccessScriptReaderExecutor CompileScriptReader([NotNull] DataAccessScript script, DbTransaction txn = null);

		string ExpressionToQueryText(Expression expr);

		Expression FilterToExpression(ICommonDataService relatedDataService, FilterConfigurationDataSet.FilterRow filter);

		[CanBeNull]
		CommonScalarType FilterLineDisplayMemberDataType([NotNull] ICommonDataService relatedDataService, [NotNull] FilterConfigurationDataSet.FilterBaseTypeRow baseType, [CanBeNull] FilterConfigurationDataSet.FilterRangeTypeRow rangeType);

		int AllocateUniqueIdentifier(IEntity entity);

		ISchemaMetadata SchemaMetadata { get; }

		ISchemaMetadata StaticSchemaMetadata { get; }

		ICollection<IDataConstraintTestScheduler> ConstraintTestSchedulers { get; }

		string ConnectionString { get; }

		CommonDalOptions Options { get; set; }

		DataSet Get(DbTransaction transaction, string primaryTable, RelatedTableInfo[] relatedTables, NameValuePair[] keys);

		IList<TemporaryTable> CreateTemporaryTables(DbTransaction owningTransaction, IsolationLevel readIsolationLevel, IList<TableQuery> tableQueries, IList<IEnumerable<TableCharacteristic>> characteristicsLists);

		void PrepareDeleteCommand(DbCommand cmd, IEntity entity, IEnumerable<string> selectionColumns);

		void PrepareInsertCommand(DbCommand cmd, IEntity entity, IEnumerable<KeyValuePair<string, object>> writeColumns);

		void PrepareUpdateCommand(
			DbCommand cmd,
			IEntity entity,
			IEnumerable<string> selectionColumns,
			IEnumerable<KeyValuePair<string, object>> writeColumns);

		/// <summary>
		/// TryGetEntity reports a missing name through its result, while GetEntity is declared
		/// never to return null.
		/// </summary>
		bool TryGetEntity(string name, out IEntity entity);

		[NotNull]
		IEntity GetEntity(string name);

		IAppLock ObtainLifetimeAppLock(string resourceName, AppLockMode lockMode, int millisecondsTimeout);

		IServerAccessProvider GetServerAccessProvider(string connectionString, ILanguageProvider language);
	}
}
