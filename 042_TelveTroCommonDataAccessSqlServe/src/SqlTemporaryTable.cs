/*
 * Runs row operations on a temporary table and drops the table when it is explicitly disposed.
 * Insert, Delete and Replace check the disposed flag first. Each one then either joins the owning
 * transaction or opens its own connection and transaction at the configured isolation level. The
 * work is built as a provider script and executed on that transaction. When both are supplied, the
 * pre and post bulk-change statements wrap truncation, except under snapshot isolation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Threading;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataAccess.Server.SqlCompiler;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Common.Properties;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.SqlServer {
    //  The temporary table object carries the characteristic set used to create the table.
    // 
    //  When the table is disposed, it is dropped on SQL Server right away so that it
    //  doesn't linger until the connection that created it is closed.
    internal class SqlTemporaryTable : TemporaryTable {
        private readonly SqlDataAccessProvider _provider;
        private readonly string _connectionString;
        /// <summary>
        /// True only when both bulk-change statements are supplied; the constructor rejects
        /// supplying just one of them.
        /// </summary>
        private readonly bool _hasBulkChangeDdl;
        private readonly string _preBulkChangeSql;
        private readonly string _postBulkChangeSql;
        private readonly string _truncateSql;
        /// <summary>
        /// When set, every row operation runs inside this transaction. When null, each call opens
        /// and commits its own connection and transaction.
        /// </summary>
        [CanBeNull] private readonly DbTransaction _owningTransaction;
        /// <summary>
        /// Isolation level for the per-call transactions opened when there is no owning
        /// transaction.
        /// </summary>
        private readonly IsolationLevel _readIsolationLevel;
        private bool _isDisposed;

        public IEntity Entity { get; private set; }
        public SqlTemporaryTable(SqlDataAccessProvider provider, string connectionString, string dbTableName, IEnumerable<TableCharacteristic> characteristics, IEntity entity, [CanBeNull] string preBulkChangeSql, [CanBeNull] string postBulkChangeSql, [CanBeNull] DbTransaction owningTransaction, IsolationLevel readIsolationLevel) : base(dbTableName, characteristics) {
            if (entity == null) { throw new ArgumentNullException("entity"); }
            Entity = entity;
            _provider = provider;
            _connectionString = connectionString;
            _hasBulkChangeDdl = !string.IsNullOrEmpty(preBulkChangeSql);
            // Both statements must be given or both omitted: for example, pre "X" with a null post
            // gives true != false, so the constructor throws.
            if (_hasBulkChangeDdl != !string.IsNullOrEmpty(postBulkChangeSql)) { throw new ArgumentException(DoNotTranslate.ErrorMessage_NotFullySpecifiedOrFullyOmitted); }
            _preBulkChangeSql = _hasBulkChangeDdl ? preBulkChangeSql : null;
            _postBulkChangeSql = _hasBulkChangeDdl ? postBulkChangeSql : null;
            // Built once from the quoted table name under the dbo schema and reused by every
            // Delete-all and Replace.
            _truncateSql = InvariantCulture.Format("TRUNCATE TABLE dbo.{0};\r\n", SqlCompiler.ToQuotedSqlIdentifier(dbTableName));
            _owningTransaction = owningTransaction;
            _readIsolationLevel = readIsolationLevel;
        }

        protected override void Dispose(bool disposing) {
            // Repeated Dispose calls return here, so unregistration and the drop happen at most
            // once.
            if (_isDisposed) { return; }
            // Unregistration runs on both the explicit and the finalizer path; only the explicit
            // path goes on to drop the table.
            _provider.UnregisterTemporaryTable(this);
            _isDisposed = true;
            base.Dispose(disposing);
            //  This Dispose has actually been called by the finalizer.
            if (!disposing) { return; }
            //  Without an owning transaction, drop the table right now.
            //  Otherwise dispatch to a worker thread rather than block on the owning transaction.
            try {
                if (_owningTransaction == null) {
                    SelfImmolate(_connectionString, Name);
                } else { new Thread(() => SelfImmolate(_connectionString, Name)).Start(); }
            } catch (Exception e) { Logger.Warning(e); }
        }
        /// <summary>
        /// Uses its own connection rather than the owning transaction's, so it can run on a
        /// separate thread. Failures are only logged, so a failed drop never escapes Dispose or the
        /// worker thread.
        /// </summary>
        private static void SelfImmolate(string connectionString, string tableName) {
            try {
                using (SqlConnection connection = new SqlConnection(connectionString)) {
                    connection.Open();
                    using (SqlTransaction transaction = connection.BeginTransaction(IsolationLevel.ReadUncommitted)) {
                        using (IDbCommand command = transaction.Connection.CreateCommand()) {
                            command.Connection = transaction.Connection;
                            command.Transaction = transaction;
                            command.CommandType = CommandType.Text;
                            IDbDataParameter objectName = command.CreateParameter();
                            objectName.ParameterName = "@objectName";
                            // The existence check looks the name up in tempdb, so a table that is
                            // already gone is skipped instead of raising an error.
                            objectName.Value = "tempdb.." + tableName;
                            command.Parameters.Add(objectName);
                            command.CommandText = InvariantCulture.Format("IF OBJECT_ID(@objectName) IS NOT NULL DROP TABLE {0}", SqlCompiler.ToQuotedSqlIdentifier(tableName));
                            command.ExecuteNonQuery();
                        }
                        transaction.Commit();
                    }
                }
            } catch (Exception e) { Logger.Warning(e); }
        }

        public override void Insert(Expression what, IEnumerable<OrderingListElement> order) {
            // Row operations on a disposed table throw instead of touching a table that may
            // already be dropped.
            if (_isDisposed) { throw new InvalidOperationException(DoNotTranslate.ErrorMessage_DisposedTempTableCannotInsertRows); }
            if (_owningTransaction != null) {
                Insert(_owningTransaction, what, order);
            } else {
                using (SqlConnection connection = new SqlConnection(_connectionString)) {
                    connection.Open();
                    // If the inner Insert throws, Commit is never reached, and disposing the
                    // uncommitted transaction rolls the work back.
                    using (SqlTransaction transaction = connection.BeginTransaction(_readIsolationLevel)) {
                        Insert(transaction, what, order);
                        transaction.Commit();
                    }
                }
            }
        }

        private void Insert(DbTransaction transaction, Expression what, IEnumerable<OrderingListElement> order) {
            // The whole change is built as one script and executed on the given transaction in a
            // single call.
            DataAccessScript code = _provider.CreateScript();
            code.InsertRows(this, what, order);
            _provider.ExecuteScript(code, transaction);
        }

        public sealed override void Delete(Expression which) {
            if (_isDisposed) { throw new InvalidOperationException(DoNotTranslate.ErrorMessage_DisposedTempTableCannotDeleteRows); }
            if (_owningTransaction != null) {
                Delete(_owningTransaction, which);
            } else {
                using (SqlConnection connection = new SqlConnection(_connectionString)) {
                    connection.Open();
                    using (SqlTransaction transaction = connection.BeginTransaction(_readIsolationLevel)) {
                        Delete(transaction, which);
                        transaction.Commit();
                    }
                }
            }
        }

        private void Delete(DbTransaction transaction, Expression which) {
            DataAccessScript code = _provider.CreateScript();
            // Only a condition whose data is the literal true takes the truncate path; every other
            // expression, even one that matches all rows, deletes row by row.
            if (Equals(which.Data, true)) {
                //  Use the fastest built-in statement to unconditionally delete everything,
                //  wrapped in the bulk-change statements when they are given.
                if (transaction.IsolationLevel != IsolationLevel.Snapshot && _hasBulkChangeDdl) {
                    code.ExecuteLiterally(_preBulkChangeSql);
                    code.ExecuteLiterally(_truncateSql);
                    code.ExecuteLiterally(_postBulkChangeSql);
                } else {
                    code.ExecuteLiterally(_truncateSql);
                }
            } else {
                code.DeleteRows(this, which);
            }
            _provider.ExecuteScript(code, transaction);
        }

        sealed public override void Replace(Expression what, IEnumerable<OrderingListElement> order) {
            if (_isDisposed) { throw new InvalidOperationException(DoNotTranslate.ErrorMessage_DisposedTempTableCannotReplaceRows); }
            if (_owningTransaction != null) {
                Replace(_owningTransaction, what, order);
            } else {
                using (SqlConnection connection = new SqlConnection(_connectionString)) {
                    connection.Open();
                    using (SqlTransaction transaction = connection.BeginTransaction(_readIsolationLevel)) {
                        Replace(transaction, what, order);
                        transaction.Commit();
                    }
                }
            }
        }

        /// <summary>
        /// Replace empties the table and refills it within one script, so with an owning
        /// transaction both steps are part of that transaction.
        /// </summary>
        private void Replace(DbTransaction transaction, Expression what, IEnumerable<OrderingListElement> order) {
            DataAccessScript code = _provider.CreateScript();
            // The insert is placed between truncation and the post statement, so the post
            // statement runs only after the new rows are in. The same snapshot rule as in Delete
            // applies.
            if (transaction.IsolationLevel != IsolationLevel.Snapshot && _hasBulkChangeDdl) {
                code.ExecuteLiterally(_preBulkChangeSql);
                code.ExecuteLiterally(_truncateSql);
                code.InsertRows(this, what, order);
                code.ExecuteLiterally(_postBulkChangeSql);
            } else {
                code.ExecuteLiterally(_truncateSql);
                code.InsertRows(this, what, order);
            }
            _provider.ExecuteScript(code, transaction);
        }
    }
}
