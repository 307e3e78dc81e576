/*
 * Serves as the abstract base for data-service entry points that read from and write to a database
 * through an IDataAccessProvider, all inside one request context per instance. Reads seize a read
 * context and run provider scripts, while writes copy the incoming DataSet and refresh it against
 * the database. The copy then passes through server table modules in dependency order, and queued
 * constraint tests and triggered actions run before the write context commits. Nested calls share
 * the single _requestContext field, which only its owning thread may use and which is cleared when
 * its last holder releases it. Failures are mostly turned into row errors on the caller's DataSet
 * rather than propagated.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using TelveTro.Common.Log;
using JetBrains.Annotations;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.Common.Collections;
using TelveTro.Common.DataAccess.Server.ExpressionPatterns;
using Expression = TelveTro.Common.DataService.Expression;
using TableReference = TelveTro.Common.DataService.TableReference;
using System.Threading;
using System.Data.Common;
using System.IO;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using TelveTro.Common.Schema;
using TelveTro.Common.TypedDataSets;

namespace TelveTro.Common.DataAccess.Server
{
	/// <summary>
	/// This is the base for all business logic entry-points
	/// to the data access layer. Classes that get data and business objects from database
	/// and classes that update them, should all be derived from this class.
	/// </summary>
	public abstract partial class CommonDataService : CommonDataServiceBase, ICommonDataService
	{
		/// <summary>
		/// Supplies schema metadata, options, scripts, transactions, locks and constraint
		/// schedulers for everything below; each derived class chooses the provider.
		/// </summary>
		public abstract IDataAccessProvider DataAccessProvider { get; }

		public ISchemaMetadata SchemaMetadata { get { return DataAccessProvider.SchemaMetadata; } }

		public abstract ICommonDataService Clone();

		protected abstract AuthorizationToken GetAuthorization();

		/// <summary>
		/// Guards reads and writes of _requestContext in the Seize, Release and GetCurrent methods.
		/// It does not serialize whole requests; EnsureSingleThreadedAccess rejects other threads
		/// instead.
		/// </summary>
		private readonly object _syncroot = new object();

		/// <summary>
		/// The single request context for this instance, or null when no request is in progress.
		/// The first Seize call creates it, nested Seize calls share it, and ReleaseRequestContext
		/// clears it once Release reports no remaining holders.
		/// </summary>
		private CommonRequestContext _requestContext;

		protected CommonDataService([NotNull] IServiceLocator services)
			: base(services)
		{
		}

		/// <summary>
		/// Copies only the default isolation levels, so the new instance starts with no request
		/// context and empty constraint queues and can run its own request.
		/// </summary>
		protected CommonDataService(CommonDataService other)
			: base(other.Services)
		{
			_defaultReadIsolationLevel = other._defaultReadIsolationLevel;
			_defaultWriteIsolationLevel = other._defaultWriteIsolationLevel;
		}

		/// <summary>
		/// Used only when a new context is created without an explicit isolation level: writes
		/// default to Serializable and reads to Snapshot.
		/// </summary>
		private IsolationLevel _defaultWriteIsolationLevel = IsolationLevel.Serializable;

		private IsolationLevel _defaultReadIsolationLevel = IsolationLevel.Snapshot;

		protected virtual IsolationLevel DefaultWriteIsolationLevel
		{
			get { return _defaultWriteIsolationLevel; }
			set { _defaultWriteIsolationLevel = value; }
		}

		protected virtual IsolationLevel DefaultReadIsolationLevel
		{
			get { return _defaultReadIsolationLevel; }
			set { _defaultReadIsolationLevel = value; }
		}

		public AuthorizationToken Authorization { get { return GetAuthorization(); } }

		/// <summary>
		/// Passed to every CommonDataAdapter built by CreateDataAdapter.
		/// </summary>
		public virtual bool UseSchemaInsteadOfEntities { get { return false; } }

		protected virtual bool UsePracticeCSBehavior { get { return false; } }

		/// <summary>
		/// The caller-info parameters are filled in automatically. The resulting caller comment is
		/// built only when query source comments are enabled, and a null preferSmallQueries falls
		/// back to Options.CDAFillUsingSmallQueries.
		/// </summary>
		public override ICommonDataAdapter CreateDataAdapter(DataSet modelDataSet, string topTableName, bool? preferSmallQueries = null, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string memberName = "<unknown>", [CallerFilePath] string filePath = "<unknown>")
		{
			if (modelDataSet == null) throw new ArgumentNullException("modelDataSet");
			if (String.IsNullOrEmpty(topTableName)) throw new ArgumentException("topTableName was null or empty");
			string querySourceComment = null;
			if (Options.EnableQuerySourceComments) querySourceComment = StringFormatter.Format(Translate.DeveloperInfo("Common data adapter created by {0} at line {1} of {2}."), memberName, lineNumber.FormatInteger(), filePath);
			return new CommonDataAdapter(this, modelDataSet, topTableName, UseSchemaInsteadOfEntities, preferSmallQueries.GetValueOrDefault(Options.CDAFillUsingSmallQueries), querySourceComment);
		}
		
		/// <summary>
		/// Delegates straight to the provider without seizing a request context.
		/// </summary>
		public int AllocateUniqueIdentifier(IEntity entity)
		{
			return DataAccessProvider.AllocateUniqueIdentifier(entity);
		}

		public string ExpressionToQueryText(Expression expr)
		{
			// Seizes a read context so that translation runs inside an active request; disposing
			// the context releases this use of it.
			using (SeizeReadRequestContext())
			{
				return DataAccessProvider.ExpressionToQueryText(expr);
			}
		}

		/// <summary>
		/// Builds an invariant-culture DataSet, picks the module for primaryTable
		/// (EntityNotFoundException if the name is unknown), and lets that module fetch the rows in
		/// the read context's transaction.
		/// </summary>
		public override DataSet Get(string primaryTable, RelatedTableInfo[] relatedTables, FilterConfigurationDataSet filterCriteria, int filterId, NameValuePair[] keys) {
			using (var rc = SeizeReadRequestContext())
			{
				var data = new DataSet { Locale = CultureInfo.InvariantCulture };
				var tableModule = GetServerTableModule(primaryTable, data);
				return tableModule.Get(
						rc.CurrentTransaction, primaryTable,
						relatedTables, filterCriteria, filterId, keys);
			}
		}

		public DateTime GetCurrentUtcTimestamp()
		{
			// Reads the database clock in the current transaction, so a nested call sees the same
			// transaction as its caller.
			using (var rc = SeizeReadRequestContext()) return DataAccessProvider.GetCurrentUtcTimestamp(rc.CurrentTransaction);
		}

		public virtual bool TryGetEntity(string name, out IEntity entity)
		{
			return DataAccessProvider.TryGetEntity(name, out entity);
		}

		
		public IAppLock ObtainAppLock(string resourceName, AppLockMode lockMode, int millisecondsTimeout)
		{
			// No request context is seized; the lock comes from the provider's
			// ObtainLifetimeAppLock.
			return DataAccessProvider.ObtainLifetimeAppLock(resourceName, lockMode, millisecondsTimeout);
		}


		/// <summary>
		/// Hook that lets derived services rewrite each query before it runs. The base returns the
		/// same instance, and RewriteTableQuery relies on that identity to avoid building a new
		/// TableQuery.
		/// </summary>
		protected virtual Expression RewriteQueryForApplication(Expression queryExpression, IExpressionContext context)
		{
			return queryExpression;
		}

		internal Expression RewriteQueryExpression(Expression queryExpression, IExpressionContext context)
		{
			using (SeizeReadRequestContext())
			{
				return RewriteQueryForApplication(queryExpression, context);
			}
		}

		/// <summary>
		/// Returns the original TableQuery when the rewrite gave back the same expression object;
		/// otherwise it builds a new one with the same name and order.
		/// </summary>
		private TableQuery RewriteTableQuery(TableQuery tableQuery, IExpressionContext context)
		{
			var queryExpression = RewriteQueryExpression(tableQuery.QueryExpression, context);
			return ReferenceEquals(queryExpression, tableQuery.QueryExpression)
					? tableQuery
					: new TableQuery(tableQuery.TableName, queryExpression, order: tableQuery.Order);
		}

		/// <summary>
		/// Builds a table type whose column names come from the query and whose scalar types are
		/// all null. PriorResultContext uses it to type cached prior-result symbols, and
		/// ToDictionary throws if two columns share an interned name.
		/// </summary>
		private static CommonTableType QueryToCommonType(IDataAccessProvider provider, Expression query)
		{
			return new CommonTableType(
					ExpressionTools.GetQueryColumnNames(query, provider)
							.ToDictionary(
									x => Symbol.Intern(x.Name),
									x => (CommonScalarType)null));
		}

		public override DataSet QueryTables(IEnumerable<TableQuery> queries, [CallerLineNumber] int lineNumber = 0, [CallerMemberName] string memberName = "<unknown>", [CallerFilePath] string filePath = "<unknown>")
		{
			// Records the calling member, line and file, then defers to the internal overload,
			// which attaches the text only when comments are enabled.
			var qsc = StringFormatter.Format(Translate.DeveloperInfo("Called from member {0}, line {1} of file '{2}'."), memberName, lineNumber.FormatInteger(), filePath);
			return QueryTables(queries, qsc);
		}

		/// <summary>
		/// Runs every query in one script and reads the results through one reader. It rejects
		/// repeated table names: two queries named "A" give one distinct name, fewer than two
		/// queries, so an ArgumentException is thrown. It also resolves PriorResult references, so
		/// a query can reuse an earlier one's result.
		/// </summary>
		internal DataSet QueryTables(IEnumerable<TableQuery> queries, string comment)
		{
			if (queries == null) throw new ArgumentNullException("queries");
			var result = new DataSet { Locale = CultureInfo.InvariantCulture };
			// An IList argument is used directly rather than copied, and
			// ReplacePriorResultReferences later stores rewritten queries back into it.
			var qa = queries as IList<TableQuery> ?? queries.ToArray();
			if (!qa.Any()) return result; // save a database round-trip
			// Distinct keeps first-seen order, and because duplicates are rejected this list
			// matches the query order. Fill uses it for the result tables.
			var table_names = qa.Select(x => x.TableName).Distinct().ToList();
			if (table_names.Count < qa.Count())
			{
				throw new ArgumentException(Translate.DeveloperInfo("Duplicate table name(s) specified."), "queries");
			}
			using (var rc = SeizeReadRequestContext())
			{
				// Must run before the rewrite below. It resolves PriorResult references and
				// decides which earlier results become script variables, and the returned context
				// supplies their types to RewriteQueryExpression.
				PriorResultContext prc = ReplacePriorResultReferences(qa);
				var script = DataAccessProvider.CreateScript();
				if (Options.EnableQuerySourceComments && !String.IsNullOrEmpty(comment)) script.Comment(comment);
				var oqa = qa
						.Select(tq =>
								{
									var qe = RewriteQueryExpression(tq.QueryExpression, prc);
									// A non-null symbol means a later query reuses this result.
									// The query is then defined once as a script variable, and the
									// read selects from that variable instead of repeating the
									// query.
									Symbol sym = prc.SymbolForResult(tq.TableName);
									if (sym == null) return new OrderedQuery(qe, order: tq.Order);
									script.DefineVariable(sym, qe);
									return new OrderedQuery(new Expression(sym), order: tq.Order);
								})
						.ToArray();
				script.ReadQueries(oqa);
				using (var reader = DataAccessProvider.ExecuteScriptReader(script, rc.CurrentTransaction))
				{
					DataSetTools.Fill(result, table_names, reader);

					foreach (DataTable table in result.Tables)
					{
						// When a result table has exactly one column and it is named "_IDC_", that
						// column is removed, leaving a table with no columns.
						if (table.Columns.Count == 1
								&& "_IDC_".Equals(table.Columns[0].ColumnName, StringComparison.Ordinal))
						{
							table.Columns.RemoveAt(0);
						}
					}
				}
			}
			return result;
		}

		public override IList<TemporaryTable> CreateTemporaryTables(IList<TableQuery> tableQueries, IList<IEnumerable<TableCharacteristic>> characteristicsLists)
		{
			// Validates that the two lists are parallel and that each characteristic set is
			// consistent, then rewrites each query with the provider as expression context.
			if (tableQueries == null) throw new ArgumentNullException("tableQueries");
			if (characteristicsLists == null) throw new ArgumentNullException("characteristicsLists");
			if (tableQueries.Count != characteristicsLists.Count) throw new ArgumentException("The 'tableQueries' and 'characteristicsLists' arguments must have the same length.");

			foreach (var characteristics in characteristicsLists)
			{
				ValidateCharacteristics(characteristics);
			}

			// True when no request context is active; in that case no transaction is passed and
			// the provider works with DefaultReadIsolationLevel.
			var useCurrentContext = _requestContext == null;
			var queries = tableQueries.Select(x => RewriteTableQuery(x, DataAccessProvider)).ToList();

			return DataAccessProvider.CreateTemporaryTables(
					useCurrentContext ? null : _requestContext.CurrentTransaction,
					DefaultReadIsolationLevel,
					queries,
					characteristicsLists);
		}

		/// <summary>
		/// Update the database with the given data set.
		/// </summary>
		/// <param name="dataSet">The data set with the changes.</param>
		/// <returns>The data set passed in, or the refreshed copy if the changes were committed.</returns>
		public virtual DataSet Update(DataSet dataSet)
		{
			// Processing works on a refreshed copy, so the caller's set keeps its state if
			// anything fails. Every failure path returns the caller's set with errors attached,
			// and only a committed run returns the refreshed copy. Constraint, concurrency and
			// database exceptions become row errors rather than propagating.
			if (dataSet == null) throw new ArgumentNullException("dataSet");
			using (var rc = SeizeWriteRequestContext())
			{
				// An input that already carries errors is returned untouched, before any database
				// work.
				if (dataSet.HasErrors) return dataSet;
				dataSet.ClearExtendedRowErrors();
				try
				{
					// Handled here for now rather than in ProcessDataSetChanges for future proofing
					var refreshedDataSet = GetRefreshedDataSet(dataSet);
					// Captures the primary keys of added rows before processing. FinalizeErrors
					// uses this map to match errors back to the caller's added rows.
					var primaryKeyMap = DataSetTools.GetAddedRowPrimaryKeyMap(refreshedDataSet);
					// Built only over tables that have changes. On a constraint failure it
					// rewrites identity values in the exception back to the placeholder values the
					// caller knows.
					var identityTranslator = new IdentityColumnTranslator(refreshedDataSet.Tables.Cast<DataTable>().Where(t => t.HasChanges()), SchemaMetadata);

					try
					{
						ProcessDataSetChanges(refreshedDataSet);
					}
					catch (DataConstraintException e)
					{
						identityTranslator.TranslateIdentityToPlaceholderValues(e);
						throw;
					}
					finally
					{
						// Runs whether processing finished or threw, so row errors set by modules
						// reach the caller's set even while an exception is escaping.
						if (refreshedDataSet.HasErrors)
						{
							FinalizeErrors(refreshedDataSet, dataSet, primaryKeyMap, "Update");
						}
					}

					if (refreshedDataSet.HasErrors) return dataSet;

					if (refreshedDataSet.HasErrors || dataSet.HasErrors) throw new InvalidOperationException("Error in Update: Almost committed changes with errors.");

					// At this point we can commit the database
					rc.Commit();
					return refreshedDataSet;
				}
				catch (DataConstraintException e)
				{
					// Distributes constraint errors onto the caller's modified rows; if they
					// cannot be placed there, HandleDataConstraintException throws
					// InvalidOperationException.
					HandleDataConstraintException(e, dataSet);
				}
				catch (DBConcurrencyException e)
				{
					// If the set already has errors, the exception is swallowed and the set is
					// returned. If the message cannot be attached to any changed row,
					// ThrowContextError raises a ConnectionFailedException instead.
					if (!dataSet.HasErrors)
					{
						DataSetTools.AddErrorToAllChangedRows(e.Message, dataSet, LanguageProvider.Language);
						if (!dataSet.HasErrors) ThrowContextError("In Update, DBConcurrencyException error could not be copied to changed rows.", e, new Dictionary<string, object>());
						dataSet.AddExtendedRowError(ExtendedRowError.FromException(e));
					}
				}
				catch (DbException e)
				{
					// The provider sees the exception first through HandleRetryableDbException;
					// the message is copied to changed rows only if that call returns.
					DataAccessProvider.HandleRetryableDbException(e);
					if (!dataSet.HasErrors)
					{
						DataSetTools.AddErrorToAllChangedRows(e.Message, dataSet, LanguageProvider.Language);
						if (!dataSet.HasErrors) ThrowContextError("In Update, DbException error could not be copied to changed rows.", e, new Dictionary<string, object>());
						dataSet.AddExtendedRowError(ExtendedRowError.FromException(e));
					}
				}
				return dataSet;
			}
		}

		/// <summary>
		/// Hook run by ProcessDataSetChanges before any entity lookup. Setting row errors here ends
		/// the update before anything is written.
		/// </summary>
		protected virtual void PreUpdateProcessing(DataSet dataSet) { }




		/// <summary>
		/// Writes every table in the set through WriteSelectedDataTableChanges. Triggered actions
		/// use it, so their writes join the outer write context.
		/// </summary>
		public void Update2(DataSet dataSet)
		{
			var names = dataSet.Tables.Cast<DataTable>().Select(table => table.TableName).ToList();
			WriteSelectedDataTableChanges(names, dataSet);
		}

		public Expression FilterToExpression(FilterConfigurationDataSet.FilterRow filter) 
		{
			// Passes this service to the provider so the filter can be translated with its
			// context.
			return DataAccessProvider.FilterToExpression(this,filter);
		}

		[CanBeNull]
		public CommonScalarType FilterLineDisplayMemberDataType([NotNull] FilterConfigurationDataSet.FilterBaseTypeRow baseType, [CanBeNull] FilterConfigurationDataSet.FilterRangeTypeRow rangeType)
		{
			return DataAccessProvider.FilterLineDisplayMemberDataType(this, baseType, rangeType);
		}

		/// <summary>
		/// Throws EntityNotFoundException for an unknown table name; overrides may return a
		/// different module per table.
		/// </summary>
		[NotNull]
		protected virtual IServerTableModule GetServerTableModule(string tableName, DataSet data)
		{
			IEntity entity;
			if (!TryGetEntity(tableName, out entity)) throw new EntityNotFoundException(tableName);
			return new CommonServerTableModule(entity, this);
		}

		/// <summary>
		/// Requires that no request is active, then always starts a fresh write context at the
		/// given or default isolation, so the caller is sure to own the transaction.
		/// </summary>
		protected internal CommonRequestContext SeizeNewWriteRequestContext(IsolationLevel? isolation = null)
		{
			lock (_syncroot)
			{
				EnsureSingleThreadedAccess();

				if (_requestContext != null) throw new InvalidOperationException(Translate.DeveloperInfo("SeizeNewWriteRequestContext called in nested context."));
				_requestContext = CreateWriteRequestContext(isolation ?? DefaultWriteIsolationLevel);
				_requestContext.Seize(CommonRequestContext.ContextState.Write);
				
				return _requestContext;
			}
		}

		/// <summary>
		/// Joins any active context, read or write, or creates a write context when none exists. A
		/// nested request for a different isolation throws only when ThrowOnIsolationLevelMismatch
		/// is set; otherwise the outer isolation stays. For example, an outer Snapshot context with
		/// a nested request for Serializable runs under Snapshot.
		/// </summary>
		protected internal CommonRequestContext SeizeWriteRequestContext(IsolationLevel? isolation = null)
		{
			lock (_syncroot)
			{
				EnsureSingleThreadedAccess();
				if (_requestContext == null) _requestContext = CreateWriteRequestContext(isolation ?? DefaultWriteIsolationLevel);
				else if (Options.ThrowOnIsolationLevelMismatch && isolation.HasValue && _requestContext.CurrentTransaction.IsolationLevel != isolation.Value)
				{
					throw new InvalidOperationException(StringFormatter.Format(Translate.DeveloperInfo("Nested write request requires {0} in a context that is using {1}."), isolation.Value.ToString(), _requestContext.CurrentTransaction.IsolationLevel.ToString()));
				}
				_requestContext.Seize(CommonRequestContext.ContextState.Write);
				return _requestContext;
			}
		}

		/// <summary>
		/// Requires that no request is active, then always starts a fresh read context at the given
		/// or default isolation.
		/// </summary>
		protected internal CommonRequestContext SeizeNewReadRequestContext(IsolationLevel? isolation = null)
		{
			lock (_syncroot)
			{
				EnsureSingleThreadedAccess();
				if (_requestContext != null) throw new InvalidOperationException(Translate.DeveloperInfo("SeizeNewReadRequestContext called in nested context."));
				_requestContext = CreateReadRequestContext(isolation ?? DefaultReadIsolationLevel);
				_requestContext.Seize(CommonRequestContext.ContextState.Read);
				return _requestContext;
			}
		}

		/// <summary>
		/// Manages <see cref="_requestContext"/>. A read-only request
		/// for particular isolation level.
		/// </summary>
		protected internal CommonRequestContext SeizeReadRequestContext(IsolationLevel? isolation = null)
		{
			// A nested read shares the outer context even when that context was seized for write.
			// Isolation mismatches are handled the same way as in SeizeWriteRequestContext.
			lock (_syncroot)
			{
				EnsureSingleThreadedAccess();
				if (_requestContext == null)
				{
					_requestContext = CreateReadRequestContext(isolation ?? DefaultReadIsolationLevel);
				}
				else if (Options.ThrowOnIsolationLevelMismatch && isolation.HasValue && _requestContext.CurrentTransaction.IsolationLevel != isolation.Value)
				{
					throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture, Translate.DeveloperInfo("Nested read request requires {0} in a context that is using {1}."), isolation.Value, _requestContext.CurrentTransaction.IsolationLevel));
				}
				_requestContext.Seize(CommonRequestContext.ContextState.Read);
				return _requestContext;
			}
		}

        public bool ThrowOnIsolationLevelMismatch => Options.ThrowOnIsolationLevelMismatch;

        /// <summary>
        /// Both factories build the same type; overrides can make read and write contexts differ.
        /// </summary>
        protected virtual CommonRequestContext CreateWriteRequestContext(IsolationLevel isolation)
		{
			return new CommonRequestContext(this, isolation);
		}

		protected virtual CommonRequestContext CreateReadRequestContext(IsolationLevel isolation)
		{
			return new CommonRequestContext(this, isolation);
		}

		/// <summary>
		/// Unlike the Seize methods, it neither checks the owning thread nor adds a use, so it
		/// needs no matching release.
		/// </summary>
		protected CommonRequestContext GetCurrentRequestContext()
		{
			lock (_syncroot)
			{
				if (_requestContext == null) throw new InvalidOperationException("No data service request is in progress or data service code failed to create a request context.");
				return _requestContext;
			}
		}

		/// <summary>
		/// Runs on a context the caller has already seized, in this order: pre-processing, then
		/// entity lookup and dependency sort, then validation, then constraint scheduling. Deletes
		/// come next, followed by inserts and updates, then top-level constraint tests and
		/// triggered actions, and finally queued module jobs. Any step that leaves row errors
		/// returns early, and the finally block always resets the constraint state.
		/// </summary>
		private void ProcessDataSetChanges(DataSet requestedChanges)
		{
			// Re-entry from a scheduler or constraint test is refused. Re-entry from a triggered
			// action is allowed, because InNestedUpdate tracks that case separately.
			if (requestedChanges.HasErrors) throw new InvalidOperationException("Internal error: Data Set already has error");
			if (_currentConstraintScheduler != null) throw new InvalidOperationException("Internal error: Constraint scheduler updating database.");
			if (_currentConstraintTest != null) throw new InvalidOperationException("Internal error: Constraint test updating database.");

			// Fetched without seizing, so it throws if the caller did not seize a context first;
			// Update and WriteSelectedDataTableChanges both do.
			var context = GetCurrentRequestContext();

			try
			{
				PreUpdateProcessing(requestedChanges);
				if (requestedChanges.HasErrors) return;

				var entities = new List<IEntity>();
				foreach (DataTable table in requestedChanges.Tables)
				{
					IEntity tableEntity;
					if (!TryGetEntity(table.TableName, out tableEntity)) throw new InvalidOperationException("Attempting to save changes for table with no entity: " + table.TableName);
					// A table whose entity has PersistChanges false is skipped silently, while an
					// unknown table name throws.
					if (tableEntity.PersistChanges) entities.Add(tableEntity);
				}

				// The sorted order lets WriteChangesViaServerTableModules walk the module array
				// backward for deletes and forward for inserts and updates.
				entities = new List<IEntity>(SchemaMetadata.SortEntities(entities));

				var modules = new IServerTableModule[entities.Count];

				for (int i = 0; i < entities.Count; ++i)
				{
					IServerTableModule module = GetServerTableModule(entities[i].TableName, requestedChanges);
					modules[i] = module;
				}

				// Every module validates before any write, so problems found in any table are
				// known before the first table is touched.
				using (SeizeReadRequestContext())
				{
					// Ensure that all modules are arranged before we go modifying them
					foreach (IServerTableModule module in modules)
					{
						module.ValidateData(requestedChanges);
					}
				}

				// Tests are queued here, before the writes, but they run only after the writes, in
				// ExecuteConstraintTestsAndTriggeredActions.
				ScheduleConstraintTests(requestedChanges, entities);

				WriteChangesViaServerTableModules(requestedChanges, modules);

				#region Check for updates errors.

				if (requestedChanges.HasErrors) return;

				#endregion

				// Inside a triggered action the outer loop is already draining the queues. A
				// nested update therefore only schedules its tests, and they run when control
				// returns to that loop.
				if (!InNestedUpdate())
				{
					ExecuteConstraintTestsAndTriggeredActions(requestedChanges);

					#region Check for errors in the requested changes

					if (requestedChanges.HasErrors) return;

					#endregion
				}

				// Clears the context's _sharedItems once constraints have passed and before queued
				// module jobs run.
				context._sharedItems = null;

				// Queued jobs run in module order. A module whose ProcessQueuedJobs returns false
				// stops the remaining modules' jobs, and the check below throws only if row errors
				// have appeared.
				foreach (IServerTableModule module in modules)
				{
					if (requestedChanges.HasErrors) return;
					var queuingModule = module as IQueuingServerTableModule;
					if (queuingModule != null
							&& queuingModule.HasQueuedJobs
							&& !queuingModule.ProcessQueuedJobs())
					{
						break;
					}
				}

				#region Check for errors in sub-operations

				if (requestedChanges.HasErrors) throw new InvalidOperationException("Error in ProcessDataSetChanges: Almost committed changes with errors.");

				#endregion
			}
			finally
			{
				// Runs even on exception, so a failed update does not leave tests queued for the
				// next request on this instance.
				ClearConstraintExecutionState();
			}
		}

		/// <summary>
		/// Keeps _currentConstraintScheduler set while each scheduler runs, so
		/// AddIntegrityConstraintTest can tag queued tests with it. If a scheduler throws, the
		/// field stays set until ClearConstraintExecutionState clears it.
		/// </summary>
		private void ScheduleConstraintTests(DataSet requestedChanges, IEnumerable<IEntity> entities)
		{
			var potential_schedulers = GetRelevantSchedulers(entities, requestedChanges);

			using (var rc = SeizeReadRequestContext())
			{
				foreach (var scheduler in potential_schedulers)
				{
					_currentConstraintScheduler = scheduler;
					_currentConstraintScheduler.ScheduleDataConstraintTest(rc, requestedChanges);
				}
				_currentConstraintScheduler = null;
			}
		}

		/// <summary>
		/// Wraps each test run; the base just invokes it.
		/// </summary>
		protected virtual void ExecuteConstraintTest(Action test)
		{
			test();
		}

		/// <summary>
		/// Builds the action's DataSet and writes it through Update2, which nests inside the
		/// current write context.
		/// </summary>
		protected virtual DataSet ExecuteTriggeredAction(TriggeredAction action)
		{
			DataSet changes = action.MakeDataSet();
			Update2(changes);
			return changes;
		}

		/// <summary>
		/// Drains both queues and always prefers pending constraint tests over triggered actions,
		/// so tests queued by an action's nested update run before the next action. Constraint
		/// exceptions from tests and actions are merged and thrown once at the end. Once any test
		/// has failed, later actions are dequeued and skipped.
		/// </summary>
		private void ExecuteConstraintTestsAndTriggeredActions(DataSet requestedChanges, bool executeTriggeredActions = true)
		{
			DataConstraintException dataConstraintException = null;
			while (true)
			{
				// The field stays set while the test runs, so AddTriggeredAction can confirm the
				// action comes from a constraint test and can attach the test's scheduler.
				_currentConstraintTest = DequeueNextConstraintTest();
				if (_currentConstraintTest != null)
				{
					using (SeizeReadRequestContext())
					{
						try
						{
							ExecuteConstraintTest(_currentConstraintTest.Item2);
						}
						catch (DataConstraintException e)
						{
							e.ApplySchedulerName(_currentConstraintTest.Item1.Name);
							if (dataConstraintException == null) dataConstraintException = e;
							else dataConstraintException.Merge(e);
						}
						finally
						{
							_currentConstraintTest = null;
						}
					}
				}
				else
				{
					// Reached only when no constraint test is pending.
					_currentTriggeredAction = DequeueNextTriggeredAction();
					if (_currentTriggeredAction == null) break;
					var scheduler = _currentTriggeredAction.Item1;
					var action = _currentTriggeredAction.Item2;
					// When executeTriggeredActions is false, actions are dequeued without running.
					if (executeTriggeredActions) // Execute only if in write transaction, assuming that read-based tests preflight those triggers.
					{
						try
						{
							// Continuing from inside the try still runs the finally, which clears
							// _currentTriggeredAction, so a skipped action does not leave the
							// service looking nested.
							if (dataConstraintException != null) continue;
							// While _currentTriggeredAction is set, InNestedUpdate is true, so the
							// nested ProcessDataSetChanges adds its tests to the shared queue
							// instead of draining it.
							DataSet changes = ExecuteTriggeredAction(action);
							if (changes.HasErrors)
							{
								action.ProcessErrors(changes);
								// ProcessErrors is expected to move the action's errors onto
								// requestedChanges. When requestedChanges is null, as from
								// CheckAllConstraints, this branch always raises the context
								// error.
								if (requestedChanges == null || !requestedChanges.HasErrors)
								{
									ThrowContextError("Triggered action error handling failed to report an error.", null, new Dictionary<string, object> {
											{ "TriggeredActionErrorProcessor", action.ProcessErrors.Method.ToString() },
											{ "TriggeredActionTables", ToTableNames(changes.Tables) },
											{ "TriggeredActionMessage", changes.GetFirstError() },
									});
								}
								break;
							}
						}
						catch (DataConstraintException e)
						{
							// Falls back to the name of the error-processing method when the
							// scheduler has no name.
							e.ApplySchedulerName(scheduler.Name ?? action.ProcessErrors.Method.Name);
							if (dataConstraintException == null) dataConstraintException = e;
							else dataConstraintException.Merge(e);
						}
						finally
						{
							_currentTriggeredAction = null;
						}
					}
				}
			}
			if (dataConstraintException != null) throw dataConstraintException;
		}

		/// <summary>
		/// Deletes run in reverse dependency order, then adds and modifications run in forward
		/// order. For modules [Parent, Child] the order is: delete Child, delete Parent, write
		/// Parent, write Child. Any row error stops further module calls.
		/// </summary>
		private static void WriteChangesViaServerTableModules(DataSet requestedChanges, ICollection<IServerTableModule> modules)
		{
			foreach (IServerTableModule module in modules.Reverse())
			{
				if (requestedChanges.HasErrors) break;
				module.Update(requestedChanges, DataViewRowState.Deleted);
			}

			foreach (IServerTableModule module in modules)
			{
				if (requestedChanges.HasErrors) return;
				module.Update(requestedChanges, DataViewRowState.Added | DataViewRowState.ModifiedCurrent);
			}
		}

		private static string[] ToTableNames(DataTableCollection tables)
		{
			return tables.Cast<DataTable>().Select(dataTable => dataTable.TableName).ToArray();
		}

		/// <summary>
		/// Copies the extra data onto a DataContextException and logs it, then always throws a
		/// ConnectionFailedException that wraps it. Throwing and catching first gives the logged
		/// exception a stack trace.
		/// </summary>
		private static void ThrowContextError(string message, Exception contextException, IDictionary<string, object> additionalData)
		{
			var myex = new DataContextException(message, contextException);
			if (additionalData != null && additionalData.Count > 0)
			{
				foreach (KeyValuePair<string, object> pair in additionalData)
				{
					myex.Data.Add(pair.Key, pair.Value);
				}
			}
			try
			{
				throw myex;
			}
			catch (Exception ex)
			{
				Logger.Error(ex);
				throw new ConnectionFailedException("Context error. Please re-try.", ex);
			}
		}

		/// <summary>
		/// Adds row states to Added, Deleted and ModifiedCurrent when RefreshDataSet chooses rows
		/// to refresh. The base adds nothing new, and overrides can widen the set per table.
		/// </summary>
		protected virtual DataViewRowState GetRefreshRowState(string tableName)
		{
			return DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent;
		}

		protected internal virtual void WriteSelectedDataTableChanges(ICollection<string> tableNames, DataSet dataSet)
		{
			// Wraps a single set in a one-element array for the multi-set overload.
			WriteSelectedDataTableChanges(new[] { Tuple.Create(tableNames, dataSet) });
		}

		protected internal virtual void WriteSelectedDataTableChanges(Tuple<ICollection<string>, DataSet>[] tableNamesAndDataSets)
		{
			// All sets share one write context that is committed once at the end. For each set,
			// the changed rows of the named tables are copied, refreshed and processed, and new
			// identities are copied back. Refreshed rows are merged into the originals only after
			// all sets succeed, and a failure in any set returns before Commit.
			using (var rc = SeizeWriteRequestContext())
			{
				// If any input already has errors, no set is processed.
				if (tableNamesAndDataSets.Any(tnads => tnads.Item2.HasErrors)) return;

				var refreshedDataSetsAndOriginalDataSets = new List<Tuple<DataSet, DataSet>>();
				foreach (Tuple<ICollection<string>, DataSet> tableNameAndDataSet in tableNamesAndDataSets)
				{
					ICollection<string> tableNames = tableNameAndDataSet.Item1;
					DataSet dataSet = tableNameAndDataSet.Item2;
					try
					{
						DataSet useDataSet = CreateMinimalDataSetForUpdate(dataSet, tableNames);
						// Recorded before processing, so the merge loop covers every set,
						// including sets with no changed tables. Each tuple holds the original
						// first and the minimal copy second.
						refreshedDataSetsAndOriginalDataSets.Add(Tuple.Create(dataSet, useDataSet));
						if (useDataSet == null || useDataSet.Tables.Count == 0) continue;

						RefreshDataSet(useDataSet);

						IDictionary<DataRow, object[]> primaryKeyMap = DataSetTools.GetAddedRowPrimaryKeyMap(useDataSet);
						var identityTranslator = new IdentityColumnTranslator(useDataSet.Tables.Cast<DataTable>().Where(x => x.HasChanges()), SchemaMetadata);

						try
						{
							ProcessDataSetChanges(useDataSet);
						}
						catch (DataConstraintException e)
						{
							identityTranslator.TranslateIdentityToPlaceholderValues(e);
							throw;
						}
						finally
						{
							// UsePracticeCSBehavior decides when errors are copied. When true they
							// are copied in the finally, even while an exception is escaping; when
							// false they are copied only after normal completion. Either way the
							// method returns without committing.
							if (useDataSet.HasErrors && UsePracticeCSBehavior) FinalizeErrors(useDataSet, dataSet, primaryKeyMap, "WriteSelectedDataTableChanges");
						}

						if (useDataSet.HasErrors)
						{
							if (!UsePracticeCSBehavior)
							{
								FinalizeErrors(useDataSet, dataSet, primaryKeyMap, "WriteSelectedDataTableChanges");
							}
							return;
						}

						// Write the identity changes back into the data set to be returned to the UI
						identityTranslator.CopyNewIdentityValues(dataSet);
					}
					catch (DataConstraintException e)
					{
						HandleDataConstraintException(e, dataSet);
						// Returning from inside the using block releases the context without
						// Commit, so the writes of earlier sets are not committed either.
						return;
					}
					catch (DBConcurrencyException e)
					{
						if (!dataSet.HasErrors)
						{
							DataSetTools.AddErrorToAllChangedRows(e.Message, dataSet, LanguageProvider.Language);
							if (!dataSet.HasErrors) ThrowContextError("In WriteSelectedDataTableChanges, DataException error could not be copied to changed rows.", e, new Dictionary<string, object>());
							dataSet.AddExtendedRowError(ExtendedRowError.FromException(e));
						}
						return;
					}
					catch (DbException e)
					{
						DataAccessProvider.HandleRetryableDbException(e);
						if (!dataSet.HasErrors)
						{
							DataSetTools.AddErrorToAllChangedRows(e.Message, dataSet, LanguageProvider.Language);
							if (!dataSet.HasErrors) ThrowContextError("In WriteSelectedDataTableChanges, DbException error could not be copied to changed rows.", e, new Dictionary<string, object>());
							dataSet.AddExtendedRowError(ExtendedRowError.FromException(e));
						}
						return;
					}
				}
				// For each original table, changes are accepted, the refreshed copy is merged in
				// without preserving changes, and changes are accepted again. This leaves the
				// caller's rows unchanged and holding the written values. Tables missing from the
				// original are skipped.
				foreach (var tuple in refreshedDataSetsAndOriginalDataSets)
				{
					foreach (DataTable refreshed in tuple.Item2.Tables)
					{
						DataTable original = tuple.Item1.Tables[refreshed.TableName];
						if (original != null)
						{
							original.AcceptChanges();
							original.Merge(refreshed, false, MissingSchemaAction.Ignore);
							original.AcceptChanges();
						}
					}

					// Now check error propagation
					if (tuple.Item2.HasErrors || tuple.Item1.HasErrors) throw new InvalidOperationException("Error in WriteSelectedDataTableChanges: Almost committed changes with errors.");
				}
				// At this point we can commit the database
				rc.Commit();
			}
		}

		private void FinalizeErrors(DataSet localDataSet, DataSet dataSet, IDictionary<DataRow, object[]> addedRowPrimaryKeyMap, string origin)
		{
			// Copies row errors from the working copy to the caller's set, matching added rows
			// through the key map. If no error survives the copy, ThrowContextError raises rather
			// than returning a set that looks successful.
			DataSetTools.CopyErrors(localDataSet, dataSet, DataSetTools.CopyRowErrors, addedRowPrimaryKeyMap, LanguageProvider.Language);
			if (!dataSet.HasErrors) ThrowContextError(StringFormatter.Format("In {0}, failed to copy errors to original DataSet.", origin), null, null);

			ClarifyDataSetErrorMessages(dataSet);
		}

		/// <summary>
		/// Counts the rows in each referencing table that point to keyValue, with one query per
		/// foreign key that targets primaryTable. All queries run in one QueryTables call and their
		/// rows are copied into the Usage table. For example, a key Orders.customer_key referencing
		/// primaryTable with keyValue 42 gives a row whose usage_count is the number of Orders rows
		/// where customer_key is 42.
		/// </summary>
		protected DataSet GetUsageViaGeneratedSql(string primaryTable, int keyValue)
		{
			var constraints = SchemaMetadata.GetForeignKeyConstraintsOf(primaryTable).ToArray();
			var descriptor = SchemaMetadata.GetTableDescriptor(primaryTable);
			var queries = new List<TableQuery>();
			// The suffix keeps result table names unique when one child table has several foreign
			// keys (Orders0, Orders1), since QueryTables rejects duplicate names.
			int temporaryTableId = 0;

			foreach (var fkConstraint in constraints)
			{
				string parentTableName = fkConstraint.KeyTableName;
				string childTableName = fkConstraint.ForeignKeyTableName;
				string childColumnName = fkConstraint.ForeignKeyColumnNames[0];

				// Constraints whose first child column is "update__staff_KEY" are left out of the
				// counts.
				if (String.CompareOrdinal(childColumnName, "update__staff_KEY") == 0)
				{
					continue;
				}

				// The constraint list can include keys where primaryTable is not the parent; only
				// constraints pointing at primaryTable are counted.
				if (!String.Equals(parentTableName, primaryTable, StringComparison.OrdinalIgnoreCase))
					continue;

				// For a multi-column key only the first columns are used. If that parent column is
				// a single-column key and a matching single-column constraint exists, this one is
				// skipped as already covered. If the parent column is not a single-column key, the
				// method throws; otherwise the key is counted by its first column alone.
				if (fkConstraint.ForeignKeyColumnNames.Count != 1)
				{
					var uniqueColumnName = fkConstraint.KeyColumnNames[0];

					var isUniqueColumn = descriptor.Keys.Any(key => key.Count == 1 && key[0] == uniqueColumnName);
					var hasMatchingConstraint = constraints.Any(cst => cst.ForeignKeyTableName == childTableName
							&& cst.KeyTableName == parentTableName
							&& cst.ForeignKeyColumnNames.Count == 1
							&& cst.ForeignKeyColumnNames[0] == childColumnName
							&& cst.KeyColumnNames[0] == uniqueColumnName);

					if (isUniqueColumn && hasMatchingConstraint)
						continue;
					if (!isUniqueColumn)
						throw new InvalidOperationException(String.Format(CultureInfo.InvariantCulture, "{0}: Can handle only single column FKs", fkConstraint));
				}

				FieldReference field = new FieldReference(childColumnName);
				// The query keeps only the key column and filters it to keyValue. It then groups
				// with a count named usage_count, adds constant name columns, and renames the key
				// column to key_value, so every result table has the same shape.
				var query = new TableReference(childTableName)
						.DropAllBut(field)
						.Restrict(field == keyValue)
						.SummarizeBy(new[] { field }, new FieldReference("usage_count").DefinedAs(Expression.Count()))
						.Extend(new FieldReference("entity_name"), Expression.Constant(parentTableName))
						.Extend(new FieldReference("usage_table_name"), Expression.Constant(childTableName))
						.Extend(new FieldReference("usage_column_name"), Expression.Constant(childColumnName))
						.Rename(field, new FieldReference("key_value"));

				queries.Add(new TableQuery(childTableName + (temporaryTableId++).ToString(), query));
			}

			DataSet data = QueryTables(queries);

			// The result has the shape of the Usage entity, whatever the individual query tables
			// contain.
			DataSet result = UsageEntity.Instance.GetEmpty();
			DataTable usages = result.Tables["Usage"];

			foreach (DataTable usageTable in data.Tables)
			{
				foreach (DataRow usage in usageTable.Rows)
				{
					DataRow usageData = usages.NewRow();

					usageData["usage_count"] = usage["usage_count"];
					usageData["entity_name"] = usage["entity_name"];
					usageData["key_value"] = usage["key_value"];
					usageData["usage_table_name"] = usage["usage_table_name"];
					usageData["usage_column_name"] = usage["usage_column_name"];
					usages.Rows.Add(usageData);
				}
			}
			return result;
		}

		protected void ExecuteInWriteRequestContextThenRollback([NotNull] Action action)
		{
			// The action runs in a write transaction that is rolled back even on success. A nested
			// call is refused, because rolling back there would discard the outer caller's work.
			if (action == null) throw new ArgumentNullException("action");
			using (CommonRequestContext rc = SeizeWriteRequestContext())
			{
				if (rc.InNestedRequest) throw new InvalidOperationException("Must be a top-level call.");
				try
				{
					action();
				}
				finally
				{
					rc.Rollback();
				}
			}
		}

		#region	Request Context

		internal void ReleaseRequestContext(CommonRequestContext context)
		{
			// Must be called with the current context on its owning thread, or it throws. A
			// positive count from Release means outer callers still hold the context; at zero the
			// field is cleared.
			if (context == null) throw new ArgumentNullException("context");

			lock (_syncroot)
			{
				if (!ReferenceEquals(context, _requestContext) || !ReferenceEquals(Thread.CurrentThread, context.OwningThread))
				{
					throw new InvalidOperationException("Context confusion.");
				}
				if (context.Release() > 0) return;

				// The context is finished normally, so its finalizer is suppressed.
				GC.SuppressFinalize(_requestContext);
				_requestContext = null;
			}
			// Runs outside the lock after the field is cleared, so post-commit actions can start a
			// new request on this service.
			context.RunPostCommitActions();
		}

		private void EnsureSingleThreadedAccess()
		{
			// With no active context, any thread may start one. A thread other than the owner gets
			// a MultipleThreadException, after its stack trace is recorded on the context.
			if (_requestContext == null) return;
			if (!ReferenceEquals(_requestContext.OwningThread, Thread.CurrentThread))
			{
				_requestContext.AddMultipleThreadStackTrace(new StackTrace());
				MultipleThreadException ex = _requestContext.GetMultipleThreadException();
				Logger.Warning(ex);
				throw ex;
			}
		}

		internal void ExecuteInReadContext(Action<CommonRequestContext> action)
		{
			// Seizes a read context, passes it to the action, and releases it when the action
			// returns or throws.
			using (CommonRequestContext rc = SeizeReadRequestContext())
			{
				action(rc);
			}
		}
		#endregion Request Context

		private void ClarifyDataSetErrorMessages(DataSet changes)
		{
			// Must be called with errors present, and the modules must leave at least one error
			// behind; otherwise ThrowContextError raises. The first error is kept for that
			// diagnostic.
			var firstError = changes.GetFirstError();
			if (String.IsNullOrEmpty(firstError)) ThrowContextError("ClarifyDataSetErrorMessages called with no errors.", null, new Dictionary<string, object>());
			// Run through data rows with errors and let them clarify check constraint violations
			foreach (DataTable dataTable in changes.Tables)
			{
				if (!dataTable.HasErrors) continue;
				IServerTableModule tableModule = GetServerTableModule(dataTable.TableName, changes);
				foreach (DataRow dataRow in dataTable.Rows)
				{
					if (dataRow.HasErrors) tableModule.ClarifyErrorMessages(dataRow);
				}
			}
			if (!changes.HasErrors) ThrowContextError("ClarifyDataSetErrorMessages cleared all errors.", null, new Dictionary<string, object> { { "ClarifyErrorFailure", firstError } });
		}

		private IEnumerable<IDataConstraintTestScheduler> GetRelevantSchedulers(IEnumerable<IEntity> allEntities, DataSet changes)
		{
			// The entity list is built immediately, but the scheduler filter is lazy and is
			// evaluated as ScheduleConstraintTests iterates it. A scheduler is selected when its
			// TestTargets include any changed table.
			IEntity[] entitiesWithChanges = allEntities.Select(e => new { e, t = changes.Tables[e.TableName] }).Where(a => a.t.HasChanges()).Select(a => a.e).ToArray();
			var potentialSchedulers = DataAccessProvider.ConstraintTestSchedulers.Where(scheduler => entitiesWithChanges.Any(entity => scheduler.TestTargets.Contains(entity.TableName)));
			return potentialSchedulers;
		}

		private void ClearConstraintExecutionState()
		{
			// A full reset happens only at top level; inside a triggered action the outer loop
			// still owns the queues, so only the scheduler marker is reset.
			if (!InNestedUpdate())
			{
				_integrityConstraintTestQueue.Clear();
				_triggeredActionQueue.Clear();
				_integrityConstraintTestCount = 0;
				_currentConstraintTest = null;
				_currentTriggeredAction = null;
			}
			_currentConstraintScheduler = null;
		}

		private bool InNestedUpdate()
		{
			// Nesting is inferred only from a triggered action being in progress.
			return _currentTriggeredAction != null;
		}

		internal void AddIntegrityConstraintTest(Action test)
		{
			// Each key pairs the current scheduler with an increasing counter. Tests sort by
			// scheduler through the comparer and keep insertion order within one scheduler, and
			// the counter keeps keys unique.
			_integrityConstraintTestQueue.Add(Tuple.Create(_currentConstraintScheduler, _integrityConstraintTestCount++), test);
		}

		internal void AddTriggeredAction([NotNull] Func<DataSet> makeDataSet, [NotNull] Action<DataSet> processErrorsAction)
		{
			// Valid only while a constraint test runs; actions are appended in FIFO order together
			// with that test's scheduler.
			if (_currentConstraintTest == null || _currentConstraintTest.Item2 == null) throw new InvalidOperationException("Triggered actions may be added only by constraint checks.");
			string constraintName = _currentConstraintTest.Item1 == null ? "<unknown>" : _currentConstraintTest.Item1.Name;
			var action = new TriggeredAction(makeDataSet, constraintName, processErrorsAction);
			_triggeredActionQueue.Add(Tuple.Create(_currentConstraintTest.Item1, action));
		}

		/// <summary>
		/// Holds a deferred DataSet builder and the handler that moves the action's errors back;
		/// the DataSet is built only when the action runs.
		/// </summary>
		protected class TriggeredAction
		{
			private readonly Func<DataSet> _makeDataSet;

			public Action<DataSet> ProcessErrors { get; private set; }

			public DataSet MakeDataSet() { return _makeDataSet(); }

			public string ConstraintName { get; private set; }

			public TriggeredAction([NotNull] Func<DataSet> makeDataSet, [NotNull] string constraintName, [NotNull] Action<DataSet> processErrorsAction)
			{
				if (makeDataSet == null) throw new ArgumentNullException("makeDataSet");
				if (processErrorsAction == null) throw new ArgumentNullException("processErrorsAction");
				_makeDataSet = makeDataSet;
				ProcessErrors = processErrorsAction;
				ConstraintName = constraintName;
			}
		}

		private class ScheduledConstraintCheckComparer : IComparer<Tuple<IDataConstraintTestScheduler, int>>
		{
			public int Compare(Tuple<IDataConstraintTestScheduler, int> x, Tuple<IDataConstraintTestScheduler, int> y)
			{
				// Tests without a scheduler come first. Schedulers with no ChangeTargets come
				// next, then the rest ordered by ordinal name, and within one scheduler the
				// insertion counter decides. For example, (null, 5) sorts before (S, 0).
				if (ReferenceEquals(x.Item1, y.Item1) || (x.Item1 == null && y.Item1 == null)) return Comparer<int>.Default.Compare(x.Item2, y.Item2);
				if (x.Item1 == null) return -1;
				if (y.Item1 == null) return 1;
				if (!x.Item1.ChangeTargets.Any() && y.Item1.ChangeTargets.Any()) return -1;
				if (x.Item1.ChangeTargets.Any() && !y.Item1.ChangeTargets.Any()) return 1;
				return String.Compare(x.Item1.Name, y.Item1.Name, StringComparison.Ordinal);
			}
		}

        /// <summary>
        /// The action being executed; non-null means nested updates are in progress.
        /// </summary>
        private Tuple<IDataConstraintTestScheduler, TriggeredAction> _currentTriggeredAction;

        private readonly List<Tuple<IDataConstraintTestScheduler, TriggeredAction>> _triggeredActionQueue
				= new List<Tuple<IDataConstraintTestScheduler, TriggeredAction>>();

        /// <summary>
        /// Kept sorted by ScheduledConstraintCheckComparer, so the first element is always the next
        /// test to run.
        /// </summary>
        private readonly SortedDictionary<Tuple<IDataConstraintTestScheduler, int>, Action> _integrityConstraintTestQueue
				= new SortedDictionary<Tuple<IDataConstraintTestScheduler, int>, Action>(new ScheduledConstraintCheckComparer());

		private IDataConstraintTestScheduler _currentConstraintScheduler;

		private Tuple<IDataConstraintTestScheduler, Action> _currentConstraintTest;

        /// <summary>
        /// Reset only by the top-level ClearConstraintExecutionState, so keys stay unique across
        /// nested updates.
        /// </summary>
        private int _integrityConstraintTestCount;

        [CanBeNull]
		private Tuple<IDataConstraintTestScheduler, TriggeredAction> DequeueNextTriggeredAction()
		{
			// Takes from the front of the list, so actions run in the order they were added.
			if (_triggeredActionQueue.Count == 0) return null;
			var result = _triggeredActionQueue[0];
            _triggeredActionQueue.RemoveAt(0);
            return result;
		}

        [CanBeNull]
		private Tuple<IDataConstraintTestScheduler, Action> DequeueNextConstraintTest()
		{
			if (_integrityConstraintTestQueue.Count == 0) return null;
			// ElementAt(0) is the smallest key under the comparer; removing it by key pops that
			// entry.
			var testItem = _integrityConstraintTestQueue.ElementAt(0);
			_integrityConstraintTestQueue.Remove(testItem.Key);

            return new Tuple<IDataConstraintTestScheduler, Action>(testItem.Key.Item1, testItem.Value);
		}

        #region Get Refreshed Copy of Dataset

        private DataSet GetRefreshedDataSet(DataSet dataSet)
		{
			// Works on a copy, so the caller's set is untouched. Constraints are off while rows
			// are rewritten column by column. Turning them back on checks the refreshed data and
			// throws ConstraintException if it violates them.
			DataSet refreshedDataSetCopy = dataSet.Copy();
			refreshedDataSetCopy.EnforceConstraints = false;
			RefreshDataSet(refreshedDataSetCopy);
			refreshedDataSetCopy.EnforceConstraints = true;
			return refreshedDataSetCopy;
		}

		private void RefreshDataSet(DataSet dataSetToRefresh)
		{
			// For each persisted table with a primary key, every changed row that is not an added
			// row is re-read by its original key. The current database values become the row's
			// original version, and the caller's edits are kept. Tables are processed in name
			// order.
			using (CommonRequestContext context = SeizeReadRequestContext())
			{
				foreach (DataTable dataTableToRefresh in dataSetToRefresh.Tables.Cast<DataTable>().OrderBy(t => t.TableName))
				{
					IEntity tableEntity;
					TryGetEntity(dataTableToRefresh.TableName, out tableEntity);

					// Tables with no entity, a read-only entity or no primary key are not
					// refreshed.
					if (tableEntity == null || !tableEntity.PersistChanges || !tableEntity.PrimaryKeyColumnNames.Any()) continue;

					// Rows whose only edits are in non-persisted columns are accepted first, so
					// they are not re-read or written.
					AcceptNonPersistedChanges(dataTableToRefresh, tableEntity);

					DataViewRowState changesToProcessRowState = DataViewRowState.Added | DataViewRowState.Deleted | DataViewRowState.ModifiedCurrent | GetRefreshRowState(dataTableToRefresh.TableName);
					DataRow[] changesToProcess = dataTableToRefresh.Select(null, null, changesToProcessRowState);

					if (changesToProcess.Length == 0) continue;

					// Fills the schema before the entity's columns are looked up by name.
					tableEntity.FillSchema(dataTableToRefresh);
					DataTable table = dataTableToRefresh;
					DataColumn[] refreshColumns = tableEntity.ColumnDescriptors.Select(descriptor => table.Columns[descriptor.ColumnName])
							.ToArray();
					DataColumn[] readOnlyColumns = dataTableToRefresh.Columns.Cast<DataColumn>().Where(column => column.ReadOnly)
							.ToArray();

					// Read-only columns are made writable while database values are written into
					// them, then locked again below.
					foreach (DataColumn readOnlyColumn in readOnlyColumns)
					{
						readOnlyColumn.ReadOnly = false;
					}

					IServerTableModule tableModule = GetServerTableModule(dataTableToRefresh.TableName, dataSetToRefresh);

					foreach (DataRow dataRowToRefresh in changesToProcess)
					{
						// Added rows have no database counterpart and are left as they are.
						if (dataRowToRefresh.RowState != DataRowState.Added)
						{
							// Uses the original key version, so a row whose key was edited is
							// still found under its stored key.
							NameValuePair[] keys = tableEntity.PrimaryKeyColumnNames.Select(primaryKeyColumnName => new NameValuePair(primaryKeyColumnName, dataRowToRefresh[primaryKeyColumnName, DataRowVersion.Original])).ToArray();
							DataTable data = tableModule.Get(context.CurrentTransaction, tableEntity.TableName, null, null, 0, keys).Tables[tableEntity.TableName];
							if (data != null && data.Rows.Count > 0)
							{
								RefreshDataRow(dataRowToRefresh, refreshColumns, data.Rows[0]);
							}
							else if (dataRowToRefresh.RowState == DataRowState.Deleted) // The row no longer exists in the database, so the deletion is accepted.
							{
								dataRowToRefresh.AcceptChanges();
							}
						}
					}
					foreach (DataColumn readOnlyColumn in readOnlyColumns)
					{
						readOnlyColumn.ReadOnly = true;
					}
				}
			}
		}

		private static void AcceptNonPersistedChanges(DataTable dataTable, IEntity entity)
		{
			DataColumn[] persistedColumns = ((from DataColumn dataColumn in dataTable.Columns
					join DataColumnDescriptor descriptor in entity.ColumnDescriptors on dataColumn.ColumnName equals descriptor.ColumnName
					where descriptor.Persisted
					select dataColumn)).ToArray();

			foreach (DataRow row in dataTable.AsEnumerable().Where(row => row.RowState == DataRowState.Modified && !persistedColumns.Any(col => row.IsModified(col.ColumnName))))
			{
				row.AcceptChanges();
			}
		}

		private static void RefreshDataRow(DataRow dataRowToRefresh, IEnumerable<DataColumn> dataColumnsToRefresh, DataRow currentDataRow)
		{
			// Each branch writes database values so they become the original version, then
			// restores the caller's state. For a modified row with Name changed from A to B, while
			// the database holds Name C and Qty 5: Name=B is captured, rejecting gives A, C and 5
			// are written and accepted, and B is reapplied. The row ends up Modified with original
			// C and current B.
			switch (dataRowToRefresh.RowState)
			{
			case DataRowState.Unchanged:
				foreach (DataColumn dataColumnToRefresh in dataColumnsToRefresh)
				{
					dataRowToRefresh[dataColumnToRefresh] = currentDataRow[dataColumnToRefresh.ColumnName];
				}
				// Reset original version as well as current version of unmodified column values
				dataRowToRefresh.AcceptChanges();
				break;
			case DataRowState.Deleted:
				// Rebuild deleted row
				dataRowToRefresh.RejectChanges();
				foreach (DataColumn dataColumnToRefresh in dataColumnsToRefresh)
				{
					dataRowToRefresh[dataColumnToRefresh] = currentDataRow[dataColumnToRefresh.ColumnName];
				}
				// Reset original version as well as current version of unchanged column values
				dataRowToRefresh.AcceptChanges();
				// Now delete again
				dataRowToRefresh.Delete();
				break;
			case DataRowState.Modified:
				// Captures the caller's edited values before RejectChanges discards them.
				var modified = dataRowToRefresh.Table.Columns.Cast<DataColumn>()
						.Where(column => dataRowToRefresh.IsModified(column.ColumnName))
						.Select(column => new { Column = column, Value = dataRowToRefresh[column] })
						.ToArray();

				// Set row back to original version for getting original column values
				dataRowToRefresh.RejectChanges();
				foreach (DataColumn dataColumnToRefresh in dataColumnsToRefresh)
				{
					dataRowToRefresh[dataColumnToRefresh] = currentDataRow[dataColumnToRefresh.ColumnName];
				}
				// Reset original version as well as current version of unchanged column values
				dataRowToRefresh.AcceptChanges();
				// Reset values for modified columns
				foreach (var val in modified)
				{
					dataRowToRefresh[val.Column] = val.Value;
				}
				break;
			default:
				// Added and Detached rows are not passed here; RefreshDataSet skips added rows.
				throw new ArgumentException("RefreshDataRow cannot refresh a row in this state: " + dataRowToRefresh.RowState);
			}
		}

		#endregion

		#region Create Minimal Dataset

		private DataSet CreateMinimalDataSetForUpdate(DataSet dataSet, ICollection<string> tableNames)
		{
			// Builds a copy without constraints that holds only the changed rows of the named
			// tables, with ImportRow keeping row states. Each entity adds its relations only after
			// all tables exist, because a relation needs both of its tables. Unknown or read-only
			// entities throw, and when no table has changes the result has no tables.
			var minimalDataSetCopy = new DataSet { Locale = CultureInfo.InvariantCulture, EnforceConstraints = false };
			var entitiesForSqlDump = new List<IEntity>();
			foreach (DataTable originalTable in dataSet.Tables)
			{
				if (!originalTable.HasChanges() || !tableNames.Contains(originalTable.TableName)) continue;
                if (!TryGetEntity(originalTable.TableName, out var tableEntity)) throw new ArgumentException("No entity found for changed table  " + originalTable.TableName);
                if (!tableEntity.PersistChanges) throw new ArgumentException("Attempting to save changes to read-only entity " + tableEntity.TableName);

                var useTable = originalTable.Clone();
				minimalDataSetCopy.Tables.Add(useTable);

				foreach (DataRow row in originalTable.AsEnumerable().Where(row => row.RowState != DataRowState.Unchanged))
				{
					useTable.ImportRow(row);
				}
				entitiesForSqlDump.Add(tableEntity);
			}
			foreach (IEntity entity in entitiesForSqlDump)
			{
				entity.AddRelations(minimalDataSetCopy);
			}

			foreach (DataTable useTable in minimalDataSetCopy.Tables)
			{
				DataTable originalTable = dataSet.Tables[useTable.TableName];

				foreach (DataColumn column in originalTable.Columns)
				{
					DataColumn useColumn = originalTable.Columns[column.ColumnName];
					if (useColumn != null) useColumn.Caption = column.Caption;
				}
			}
			return minimalDataSetCopy;
		}
		#endregion

		#region Bind Integrity Constraints and Triggered Actions

		[NotNull]
		public virtual ICollection<string> CheckAllConstraints(bool executeTriggeredActions = false)
		{
         // Runs every scheduler with null changes, then drains the queued tests and returns
         // messages instead of throwing. With executeTriggeredActions it uses a write context,
         // runs the actions and commits; otherwise it uses a read context. Errors from scheduling
         // and from execution are merged.
         using (var rc = executeTriggeredActions ? SeizeWriteRequestContext(): SeizeReadRequestContext())
			{
				DataConstraintException dataConstraintException = null;
				foreach (var scheduler in DataAccessProvider.ConstraintTestSchedulers)
				{
					// Set so that tests queued by this scheduler are tagged with it.
					_currentConstraintScheduler = scheduler;
					try
					{
						_currentConstraintScheduler.ScheduleDataConstraintTest(rc, null);
					}
					catch (DataConstraintException e)
					{
						e.ApplySchedulerName(_currentConstraintScheduler.Name);
						if (dataConstraintException == null) dataConstraintException = e;
						else dataConstraintException.Merge(e);
					}
					finally
					{
						_currentConstraintScheduler = null;
					}
				}

				try
				{
					ExecuteConstraintTestsAndTriggeredActions(null, executeTriggeredActions);
				}
				catch (DataConstraintException e)
				{
					if (dataConstraintException == null) dataConstraintException = e;
					else dataConstraintException.Merge(e);
				}

				IEnumerable<string> messages = Enumerable.Empty<string>();

				if (executeTriggeredActions)
				{
					// Commit happens whether or not constraint errors were collected; those errors
					// are reported in the returned messages.
					rc.Commit();
				}
				else
				{
					if (_triggeredActionQueue.Count != 0)
					{
						messages = new[] { StringFormatter.Format("{0} triggered actions were enqueued but not executed at caller's request.", _triggeredActionQueue.Count.FormatInteger()) };
					}
				}

				if (dataConstraintException != null) messages = messages.Concat(dataConstraintException.GetErrorCollection());

				return messages.ToArray();
			}
		}

		#endregion


		#region DDL manipulation

		/// <summary>
		/// Sorts characteristics into lists by type and rejects null or unknown ones. Then it
		/// requires at least one key, at most one primary key and at most one identity column. No
		/// key may be a subset of another: for {a} and {a,b} the intersection count 1 equals the
		/// size of {a}, so it is redundant. The identity column must be a single-column key, and no
		/// index may be a prefix of another.
		/// </summary>
		private static void ValidateCharacteristics(IEnumerable<TableCharacteristic> characteristics)
		{
			var indexes = new List<Index>();
			var keys = new List<Key>();

			var primaryKeys = new List<PrimaryKey>();
			var identityColumns = new List<IdentityColumn>();
			var defaultColumnValues = new List<DefaultColumnValue>();
			var readOnlyColumns = new List<ReadOnlyColumn>();

			var collations = new List<ColumnCollation>();

			foreach (var characteristic in characteristics)
			{
				if (characteristic == null) throw new ArgumentException(Translate.DeveloperInfo("Null reference in characteristics collection."), "characteristics");
				// The non-short-circuit | runs every AddIfType, so a characteristic whose type
				// matches several lists is added to each of them.
				if (!(AddIfType(characteristic, indexes)
						| AddIfType(characteristic, keys)
						| AddIfType(characteristic, primaryKeys)
						| AddIfType(characteristic, identityColumns)
						| AddIfType(characteristic, defaultColumnValues)
						| AddIfType(characteristic, readOnlyColumns)
						| AddIfType(characteristic, collations)))
				{
					throw new ArgumentException(Translate.DeveloperInfo("Unexpected characteristic type " + characteristic.GetType().Name), "characteristics");
				}
			}

			if (keys.Count == 0) throw new ArgumentException(Translate.DeveloperInfo("A key must be defined."), "characteristics");
			if (primaryKeys.Count > 1) throw new ArgumentException(Translate.DeveloperInfo("No more than one primary key is allowed."), "characteristics");
			if (identityColumns.Count > 1) throw new ArgumentException(Translate.DeveloperInfo("No more than one IdentityColumn is allowed."), "characteristics");

			for (int x = 0; x < keys.Count; ++x)
			{
				var key1 = keys[x];
				for (int y = x + 1; y < keys.Count; ++y)
				{
					var key2 = keys[y];
					int intersectionCount = SingleList.SetIntersection(key1.Columns, key2.Columns).Count();
					if (intersectionCount == key1.Columns.Count) throw new ArgumentException(Translate.DeveloperInfo("Redundant key:" + StringTools.ToSeparatedList(key1.Columns)), "characteristics");
					if (intersectionCount == key2.Columns.Count) throw new ArgumentException(Translate.DeveloperInfo("Redundant key:" + StringTools.ToSeparatedList(key2.Columns)), "characteristics");
				}
			}

			if (identityColumns.Count == 1)
			{
				var identityColumn = identityColumns[0];
				if (keys.Find(key => key.Columns.Count == 1 && key.Columns[0].Equals(identityColumn.Column)) == null)
				{
					throw new ArgumentException(Translate.DeveloperInfo("Identity column " + identityColumn.Column.Name + " must be a key."), "characteristics");
				}
			}

			for (int x = 0; x < indexes.Count; ++x)
			{
				var index1 = indexes[x];
				for (int y = x + 1; y < indexes.Count; ++y)
				{
					var index2 = indexes[y];
					if (IsPrefixOf(index1.Columns, index2.Columns)) throw new ArgumentException(Translate.DeveloperInfo("Redundant index: " + StringTools.ToSeparatedList(index1.Columns)), "characteristics");
					if (IsPrefixOf(index2.Columns, index1.Columns)) throw new ArgumentException(Translate.DeveloperInfo("Redundant index: " + StringTools.ToSeparatedList(index2.Columns)), "characteristics");
				}
			}

			// Each column may have at most one default value, one read-only tag and one collation.
			for (int x = 0; x < defaultColumnValues.Count; ++x)
			{
				var defaultColumn1 = defaultColumnValues[x];
				for (int y = x + 1; y < defaultColumnValues.Count; ++y)
				{
					var defaultColumn2 = defaultColumnValues[y];
					if (defaultColumn1.Column.Equals(defaultColumn2.Column)) throw new ArgumentException(Translate.DeveloperInfo("Multiple default values given for column " + defaultColumn1.Column.Name), "characteristics");
				}
			}

			for (int x = 0; x < readOnlyColumns.Count; ++x)
			{
				var readOnlyColumn1 = readOnlyColumns[x];
				for (int y = x + 1; y < readOnlyColumns.Count; ++y)
				{
					var readOnlyColumn2 = readOnlyColumns[y];
					if (readOnlyColumn1.Column.Equals(readOnlyColumn2.Column)) throw new ArgumentException(Translate.DeveloperInfo("Multiple read-only tags given for column " + readOnlyColumn1.Column.Name), "characteristics");
				}
			}

			if (collations.GroupBy(cc => cc.Column.Name).Where(ccGroup => ccGroup.Count() > 1).Any())
			{
				throw new ArgumentException(Translate.DeveloperInfo("Multiple collations given for a single column."));
			}
		}

		private static bool AddIfType<T>(TableCharacteristic characteristic, ICollection<T> list) where T : TableCharacteristic
		{
			if (characteristic is T)
			{
				// Casting through object allows the conversion from the base type to the generic
				// T.
				list.Add((T)(object)characteristic);
				return true;
			}
			return false;
		}
		#endregion DDL manipulation

		private void HandleDataConstraintException(DataConstraintException e, DataSet dataSet)
		{
			// Throws InvalidOperationException when the errors cannot be placed on modified rows;
			// otherwise the table modules clarify the messages.
			if (!e.DistributeErrorsToModifiedDataSetRows(dataSet, LanguageProvider.Language)) throw new InvalidOperationException(e.Message);
			ClarifyDataSetErrorMessages(dataSet);
		}



		#region Prior results

		/// <summary>
		/// Expression context used while QueryTables rewrites queries. Cached prior-result symbols
		/// get their types from their source queries, and everything else goes to the provider.
		/// </summary>
		private class PriorResultContext : IExpressionContext
		{
			private readonly IDataAccessProvider _provider;
			private readonly IDictionary<Symbol, CommonTableType> _types;
			private readonly IDictionary<string, Symbol> _symbols;

			public PriorResultContext(
					IDataAccessProvider provider,
					IEnumerable<TableQuery> queries,
					IEnumerable<KeyValuePair<string, Symbol>> referencedTableSymbols)
			{
				_provider = provider;
				// Each symbol's type comes from the first query with the referenced table name.
				_symbols = referencedTableSymbols.ToDictionary(x => x.Key, y => y.Value);
				_types = _symbols.ToDictionary(
						x => x.Value,
						x => QueryToCommonType(provider, queries.First(q => q.TableName == x.Key).QueryExpression));
			}

			public ICommonType GetValueBindingType(Symbol name)
			{
				CommonTableType t;
				return _types.TryGetValue(name, out t) ? t : _provider.GetValueBindingType(name);
			}

			public TableDescriptor GetTableDescriptor(TableReference tableReference)
			{
				return _provider.GetTableDescriptor(tableReference);
			}

			public Symbol SymbolForResult(string name)
			{
				Symbol result;
				return _symbols.TryGetValue(name, out result) ? result : null;
			}
		}


		/// <summary>
		/// Walks the queries in order and replaces each PriorResult reference. It either inlines
		/// the earlier query or uses a generated symbol, as CacheResultsOfThisPriorResultQuery
		/// decides. Only earlier queries can be referenced, because the dictionary fills as the
		/// loop proceeds. A reference to an unknown or later name throws.
		/// </summary>
		private PriorResultContext ReplacePriorResultReferences(IList<TableQuery> queryArray)
		{
			var queries = new Dictionary<string, Expression>();
			var symbols = new Dictionary<string, Symbol>();

			var rewriter = new RewriteRuleCollection();
			rewriter.Add<PriorResult>(priorResult => (ObjectPattern)priorResult, (input, priorResult) =>
					{
						Symbol symbol;
						if (!symbols.TryGetValue(priorResult.TableName, out symbol))
						{
							Expression query;
							if (!queries.TryGetValue(priorResult.TableName, out query)) throw new ArgumentException("PriorResult refers to an unknown table name.");
							if (CacheResultsOfThisPriorResultQuery(query))
							{
								symbol = Symbol.Generate("_TQ");
							}
							// A null symbol is stored for inlined tables, so each table is decided
							// once; nulls are filtered out before the context is built.
							symbols.Add(priorResult.TableName, symbol);
						}
						return symbol != null
								? new Expression(symbol).DropAllBut(priorResult.Columns)
								: queries[priorResult.TableName].DropAllBut(priorResult.Columns);
					});

			for (int x = 0; x < queryArray.Count; ++x)
			{
				TableQuery tableQuery = queryArray[x];
				var newQuery = rewriter.MaybeRewriteExpression(tableQuery.QueryExpression);
				queries.Add(tableQuery.TableName, newQuery);
				// The rewritten query is stored back into the list, so QueryTables uses it.
				if (!ReferenceEquals(newQuery, tableQuery.QueryExpression)) queryArray[x] = new TableQuery(tableQuery.TableName, newQuery, order: tableQuery.Order);
			}

			return new PriorResultContext(DataAccessProvider, queryArray, symbols.Where(x => x.Value != null));
		}

		protected virtual bool CacheResultsOfThisPriorResultQuery(Expression query)
		{
			// Caches when table references exceed the threshold. With a threshold of 3, a query
			// referencing 4 tables becomes a script variable and one referencing 3 is inlined.
			return CountTableReferences(query.Data, Options.PriorResultComplexityThreshold) > Options.PriorResultComplexityThreshold;
		}

		protected internal CommonDalOptions Options { get { return DataAccessProvider.Options; } }
		
		private static int CountTableReferences(object form, int limit)
		{
			// Counts TableReference nodes inside lists headed by a symbol; other forms count 0. It
			// stops once the count exceeds limit: with limit 2 and five table references it stops
			// after the third and returns 3.
			if (form is TableReference) return 1;

			var sl = form as SingleList;
			if (sl == null) return 0;

			if (sl.IsEmpty() || !(sl.First is Symbol)) return 0;

			int result = 0;
			foreach (object obj in sl.Rest)
			{
				result += CountTableReferences(obj, limit - result);
				if (result > limit) break;
			}
			return result;
		}

		#endregion

		#region ICommonDataService members

		ILanguageProvider ICommonDataService.LanguageProvider
		{
			// These explicit interface members forward to the base implementation.
			get { return base.LanguageProvider; }
		}

		DataSet ICommonDataService.QueryTables(string[] tableNames, Expression[] queryExpressions, int lineNumber, string memberName, string filePath)
		{
			return base.QueryTables(tableNames, queryExpressions, lineNumber, memberName, filePath);
		}

		DataSet ICommonDataService.Get(string primaryTable, RelatedTableInfo[] relatedTables)
		{
			return base.Get(primaryTable, relatedTables);
		}

		DataSet ICommonDataService.Get(string primaryTable)
		{
			return base.Get(primaryTable);
		}

		DataSet ICommonDataService.Get(string primaryTable, NameValuePair[] keys)
		{
			return base.Get(primaryTable, keys);
		}

		DataSet ICommonDataService.Get(string primaryTable, RelatedTableInfo[] relatedTables, NameValuePair[] keys)
		{
			return base.Get(primaryTable, relatedTables, keys);
		}

		DataSet ICommonDataService.Get(string primaryTable, RelatedTableInfo[] relatedTables, FilterConfigurationDataSet filterCriteria,	int filterId)
		{
			return base.Get(primaryTable, relatedTables, filterCriteria, filterId);
		}

		DataSet ICommonDataService.Get(string primaryTable, FilterConfigurationDataSet filterCriteria, int filterId)
		{
			return base.Get(primaryTable, filterCriteria, filterId);
		}


		IServiceLocator ICommonDataService.Services { get { return base.Services; } }

		#endregion

    }
}
