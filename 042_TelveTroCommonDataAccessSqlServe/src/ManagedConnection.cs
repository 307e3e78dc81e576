/*
 * Wraps one SQL Server connection and at most one transaction. The connection is opened only for
 * the length of each command, unless the caller opened it or a transaction holds it open.
 * ExecuteNonQuery, ExecuteScalar and Fill share one pattern: attach the current connection and
 * transaction, open briefly through SetupConnection, and close through TearDownConnection. If a
 * SqlException is classed as a dead pooled connection, they swap in a fresh connection via
 * JogConnection and try again, up to ten times. BeginTransaction, Commit, Rollback and Close keep
 * the open/closed flags consistent. Most public members throw ObjectDisposedException after
 * Dispose; Connection, Transaction and the two factory methods do not check.
 */
namespace TelveTro.Common.DataAccess.SqlServer
{
    using System;
    using System.Data;
    using System.Data.Common;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using Server;
    using TelveTro.Common.Log;

    public class ManagedConnection : IDisposable
    {
        /// <summary>
        /// Set once by Dispose(bool) and read by CheckForDisposal.
        /// </summary>
        private bool _isDisposed;
        private readonly string _connectionString;
        /// <summary>
        /// JogConnection disposes and replaces this instance, so a reference taken earlier from
        /// Connection can point to a disposed object after a retry.
        /// </summary>
        private SqlConnection _connection;
        /// <summary>
        /// Non-null exactly while a transaction is pending; Commit, Rollback and Close null it
        /// before finishing the transaction, so a failure there still leaves no pending
        /// transaction.
        /// </summary>
        private SqlTransaction _transaction;
        /// <summary>
        /// True while the caller has not opened the connection explicitly: commands then open and
        /// close it per call, and only in this mode may a dead connection be replaced. Open clears
        /// it and Close sets it.
        /// </summary>
        private bool _shouldBeClosed;
        /// <summary>
        /// Records that SetupConnection did the opening, so TearDownConnection closes only what it
        /// opened.
        /// </summary>
        private bool _isTemporarilyOpen;
        /// <summary>
        /// Set when BeginTransaction had to open the connection itself, so Commit or Rollback close
        /// it again; a connection the caller opened stays open after the transaction.
        /// </summary>
        private bool _closeWhenTransactionEnds;

        ~ManagedConnection()
        {
            // Passes false, so the finalizer only sets the disposed flag and leaves the connection
            // and transaction objects alone.
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool isDisposing)
        {
            // Later calls return at once, so disposing twice is harmless.
            if (_isDisposed) { return; }
            if (isDisposing)
            {
                // Dispose managed resources
                if (_transaction != null) { _transaction.Dispose(); }
                if (_connection != null) { _connection.Dispose(); }
            }
            
            // Flag as disposed
            _isDisposed = true;
        }

        private void CheckForDisposal()
        {
            if (_isDisposed) { throw new ObjectDisposedException(null); }
        }

        /// <summary>
        /// The blank SqlConnection is at once replaced by JogConnection with one built from the
        /// connection string, still closed, so no server contact happens here.
        /// </summary>
        public ManagedConnection(string connectionString)
        {
            _connectionString = connectionString;
            _transaction = null;
            _shouldBeClosed = true;
            _connection = new SqlConnection();
            JogConnection();
        }

        /// <summary>
        /// Only the connection string is copied; the new instance has its own closed connection and
        /// no transaction, whatever state the source is in.
        /// </summary>
        public ManagedConnection(ManagedConnection managedConnectionToCopy)
            : this(managedConnectionToCopy._connectionString)
        { }

        public bool IsClosed
        {
            get { CheckForDisposal(); return _connection.State == ConnectionState.Closed; }
        }

        public bool IsTransactionPending
        {
            get { CheckForDisposal(); return _transaction != null; }
        }

        public SqlConnection Connection
        {
            // No disposal check, so after Dispose this returns the disposed connection.
            get { return _connection; }
        }

        public SqlTransaction Transaction
        {
            get { return _transaction; }
        }

        public void Open()
        {
            CheckForDisposal();
            _connection.Open();
            _shouldBeClosed = false;
        }

        public void Close()
        {
            CheckForDisposal();
            // Closing with a pending transaction rolls it back, and _transaction is cleared
            // here.
            if (IsTransactionPending) { SqlTransaction tempTransaction = _transaction; _transaction = null; tempTransaction.Rollback(); }
            _connection.Close();
            _shouldBeClosed = true;
            // An explicit Close also cancels the close-on-end that BeginTransaction may have
            // requested.
            _closeWhenTransactionEnds = false;
        }

        public int ExecuteNonQuery(DbCommand command)
        {
            CheckForDisposal();
            // The pre-decrement with ">= 0" gives ten passes (9 down to 0). If every pass ends in
            // a retryable error, the loop exits and ConnectionFailedException is thrown.
            int retriesRemaining = 10;
            while (--retriesRemaining >= 0)
            {
                try
                {
                    command.Connection = _connection;
                    command.Transaction = _transaction;
                    // Connection and transaction are reassigned on every pass because a jog in the
                    // previous pass replaced _connection.
                    SetupConnection();
                    // The finally runs before the outer catch, so a temporary open never outlives
                    // one attempt.
                    try { return command.ExecuteNonQuery(); }
                    finally { TearDownConnection(); }
                }
                catch (SqlException ex)
                {
                    // Only dead-pooled-connection errors in per-command mode are retried; any
                    // other SqlException, timeouts included, propagates unchanged.
                    if (ShouldRetryAfterJog(ex)) { JogConnection(); }
                    else { throw; }
                }
            }
            throw new ConnectionFailedException(DoNotTranslate.ErrorMessage_ConnectionFailedRetryLimitExceeded);
        }

        public object ExecuteScalar(DbCommand command)
        {
            CheckForDisposal();
            int retriesRemaining = 10;
            while (--retriesRemaining >= 0)
            {
                try
                {
                    command.Connection = _connection;
                    command.Transaction = _transaction;
                    SetupConnection();
                    try { return command.ExecuteScalar(); }
                    finally { TearDownConnection(); }
                }
                catch (SqlException ex)
                {
                    if (ShouldRetryAfterJog(ex)) { JogConnection(); }
                    else { throw; }
                }
            }
            throw new ConnectionFailedException(DoNotTranslate.ErrorMessage_ConnectionFailedRetryLimitExceeded);
        }

        public int Fill(DbDataAdapter adapter, DataSet dataSet)
        {
            CheckForDisposal();
            int retriesRemaining = 10;
            while (--retriesRemaining >= 0)
            {
                try
                {
                    // Only the adapter's select command is bound to this connection and
                    // transaction.
                    DbCommand selectCommand = adapter.SelectCommand;
                    selectCommand.Connection = _connection;
                    selectCommand.Transaction = _transaction;
                    SetupConnection();
                    try { return adapter.Fill(dataSet); }
                    finally { TearDownConnection(); }
                }
                catch (SqlException ex)
                {
                    if (ShouldRetryAfterJog(ex)) { JogConnection(); }
                    else { throw; }
                }
            }
            throw new ConnectionFailedException(DoNotTranslate.ErrorMessage_ConnectionFailedRetryLimitExceeded);
        }

        public void BeginTransaction(IsolationLevel iso)
        {
            CheckForDisposal();
            // Transactions do not nest; a second BeginTransaction before Commit or Rollback
            // throws.
            if (IsTransactionPending) { throw new InvalidOperationException(DoNotTranslate.ErrorMessage_TransactionAlreadyInPendingState); }

            if (IsClosed)
            {
                // Open below clears _shouldBeClosed, so commands run inside the transaction
                // neither open nor close the connection.
                _closeWhenTransactionEnds = true;
                Open();
            }
            _transaction = _connection.BeginTransaction(iso);
        }

        public void Commit()
        {
            CheckForDisposal();
            if (!(IsTransactionPending)) { throw new InvalidOperationException(DoNotTranslate.ErrorMessage_TransactionAlreadyCommittedRolledBack); }

            // The transaction member variable is set to NULL BEFORE commit/rollback is executed.
            // The reason for this is that failure of the commit or rollback to work, throw a SqlException.
            //   Normally, this is the intended behavior, but in this case it may be less desirable to disrupt
            //   the flow of later transactions because the connection is still open.
            SqlTransaction tempTransaction = _transaction;
            _transaction = null;
            tempTransaction.Commit();

            // Example: on a closed connection BeginTransaction opens it and sets the flag; Commit
            // then calls Close, which sets _shouldBeClosed back to true for per-command opening.
            // If Commit throws, this line is skipped and the connection stays open with no pending
            // transaction.
            if (_closeWhenTransactionEnds) { Close(); }
        }

        public void Rollback()
        {
            CheckForDisposal();
            if (!(IsTransactionPending)) { throw new InvalidOperationException(DoNotTranslate.ErrorMessage_TransactionAlreadyCommittedRolledBack); }

            // The transaction member variable is set to NULL BEFORE commit/rollback is executed.
            // The reason for this is that failure of the commit or rollback to work, throw a SqlException.
            //   Normally, this is the intended behavior, but in this case it may be less desirable to disrupt
            //   the flow of later transactions because the connection is still open.
            SqlTransaction tempTransaction = _transaction;
            _transaction = null;
            
            // Specific exceptions:
            try { tempTransaction.Rollback();  }
            catch (InvalidOperationException e) { Logger.Warning(e); }

            if (_closeWhenTransactionEnds) { Close(); }
        }

        public SqlConnection CreateNewNonPooledSqlConnection()
        {
            // Built from the stored string, independent of _connection; the returned connection is
            // unopened and its disposal is up to the caller.
            SqlConnectionStringBuilder csb = new SqlConnectionStringBuilder(_connectionString);
            csb.Pooling = false;
            return new SqlConnection(csb.ToString());
        }

        public SqlConnection CreateNewAsynchronousProcessingNonPooledSqlConnection()
        {
            // Same as the method above, with asynchronous processing also enabled.
            SqlConnectionStringBuilder csb = new SqlConnectionStringBuilder(_connectionString) { AsynchronousProcessing = true, Pooling = false };
            return new SqlConnection(csb.ToString());
        }

        private void JogConnection()
        {
            CheckForDisposal();
            // Replacement is allowed only in per-command mode without a transaction, because
            // swapping an open or transactional connection would drop the caller's session.
            if (_shouldBeClosed && !IsTransactionPending)
            {
                if (_connection.State != ConnectionState.Closed) { _connection.Close(); }
                _connection.Dispose();
                _connection = new SqlConnection(_connectionString);
            }
            else if (IsTransactionPending) { throw new InvalidOperationException(DoNotTranslate.ErrorMessage_ConnectionCannotBeJogged); }
            else { throw new InvalidOperationException(DoNotTranslate.ErrorMessage_ConnectionIsCurrentlyOpen); }
        }

        private bool ShouldRetryAfterJog(SqlException e)
        {
            bool returnValue;
            ProviderExceptionReason exceptionReason = DetermineExeptionReason(e);

            // Diagnostics are traced for unclassified errors numbered below 50000, which excludes
            // user-defined RAISERROR messages; the trace does not affect the return value.
            if (exceptionReason == ProviderExceptionReason.Other && e.Number < 50000)
            {
                Trace.TraceError(
                    "ManagedConnection.ShouldRetryAfterJog:\n  Errors.Count     : {0}\n  Errors[0].Message: {1}\n  Errors[0].Class  : {2}\n  Errors[0].Number : {3}\n  Errors[0].State  : {4}\n  this._shouldBeClosed is {5}\n  Stack trace follows:\n{6}",
                    e.Errors.Count,
                    e.Errors[0].Message,
                    e.Errors[0].Class,
                    e.Errors[0].Number,
                    e.Errors[0].State,
                    _shouldBeClosed,
                    new StackTrace(true).ToString());
            }
            // A dead pooled connection is retried only in per-command mode, matching the condition
            // JogConnection requires.
            returnValue = (exceptionReason == ProviderExceptionReason.DeadPooledConnection && _shouldBeClosed);

            return returnValue;
        }
        private void SetupConnection()
        {
            // Opens only in per-command mode when closed and no transaction is pending; an
            // explicitly opened connection is used as it is.
            if (_shouldBeClosed && IsClosed && !IsTransactionPending) { _connection.Open(); _isTemporarilyOpen = true; }
        }
        private void TearDownConnection()
        {
            if (_isTemporarilyOpen) { _connection.Close(); _isTemporarilyOpen = false; }
        }

        internal static ProviderExceptionReason DetermineExeptionReason(SqlException e)
        {
            // A single error with class 20, state 0 and one of the four listed numbers counts as a
            // dead pooled connection; for example, Number 10054 with Class 20 but State 1 falls
            // through to Other.
            if (e.Errors.Count == 1 && e.Class == 20 && (e.Number == 4 || e.Number == 11 || e.Number == 233 || e.Number == 10054) && e.State == 0) { return ProviderExceptionReason.DeadPooledConnection; }
            // A lone error numbered -2 is classed as Timeout, which ShouldRetryAfterJog does not
            // retry.
            if (e.Errors.Count == 1 && e.Number == -2) { return ProviderExceptionReason.Timeout; }
            return ProviderExceptionReason.Other;
        }
    }
}
