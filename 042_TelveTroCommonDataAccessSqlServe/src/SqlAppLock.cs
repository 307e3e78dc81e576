using System;
using System.Data;
using System.Data.SqlClient;
using TelveTro.Common;
using TelveTro.Common.DataService;
using JetBrains.Annotations;

namespace TelveTro.Common.DataAccess.SqlServer {
    /// <summary>
    /// A DataService app lock based on a SQL <see cref="SqlConnection"/> and for the SQL dialect,
    /// using a dedicated SQL connection obtained through pooling.
    /// </summary>
    public sealed class SqlAppLock : Disposable, IAppLock {
        private readonly SqlConnection _connection;
        private readonly SqlTransaction _transaction;
        private readonly string _resourceName;
        private readonly AppLockMode _lockMode;
        private readonly string _lockOwner;
        private readonly CommandBehavior _behavior;
        private bool _disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="SqlAppLock"/> class.
        /// </summary>
        /// <param name="resourceName">The name of the resource being locked.</param>
        /// <param name="lockMode">The mode in which the resource has been locked.</param>
        /// <param name="connection">A dedicated connection to the application database.</param>
        /// <param name="transaction">The local SQL transaction owning the lock or <see langword="null"/> if the lock is was formed for session purposes.</param>
        /// <param name="behavior">Generic adornments (like <see cref="SqlConnection"/> closing) that make this lock different subtly with
        /// the same lock behavior and timeouts.</param>
        /// <param name="lockOwner">The lock owner.</param>
        private SqlAppLock(string resourceName, AppLockMode lockMode, SqlConnection connection, [CanBeNull] SqlTransaction transaction, CommandBehavior behavior, string lockOwner) {
            _resourceName = resourceName;
            _lockMode = lockMode;
            _connection = connection;
            _transaction = transaction;
            _behavior = behavior;
            _lockOwner = lockOwner;
        }

        /// <summary>Common implementation for public <see cref="SqlAppLock"/> obtainment methods.</summary>
        /// <param name="resourceName">The resource name.</param>
        /// <param name="lockMode">The AppLockMode.</param>
        /// <param name="connection">The database connection.</param>
        /// <param name="transaction">The optional database transaction.</param>
        /// <param name="lockTimeout">The lock timeout in seconds.</param>
        /// <param name="behavior">The command behavior.</param>
        /// <returns></returns>
        private static SqlAppLock ObtainCore(string resourceName, AppLockMode lockMode, SqlConnection connection, SqlTransaction transaction, int lockTimeout, CommandBehavior behavior) {
            if (resourceName == null) { throw new ArgumentNullException("resourceName"); }
            // sp_getapplock takes resource names of at most 255 characters, and an empty name is
            // refused here before the server is asked.
            if (resourceName.Length <= 0 || resourceName.Length > 255) { throw new ArgumentException(InvariantCulture.Format(DoNotTranslate.ErrorFormat_ParameterLengthOutOfRange, resourceName.Length), "resourceName"); }
            if (connection == null) { throw new ArgumentNullException("connection"); }
            // The owner decides lifetime: a transaction lock ends with the transaction, a session
            // lock stays until it is released or the connection closes.
            string lockOwner = transaction != null ? "Transaction" : "Session";
            using (SqlCommand command = connection.CreateCommand()) {
                SqlParameter lockAcquisitionStatus = new SqlParameter("@return", SqlDbType.Int);
                lockAcquisitionStatus.Direction = ParameterDirection.ReturnValue;
                command.Transaction = transaction;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "sp_getapplock";
                // The lock mode is sent by its enum name, so AppLockMode names must match the mode
                // strings sp_getapplock accepts.
                command.Parameters.AddRange(new[] {
                    new SqlParameter("@Resource", resourceName),
                    new SqlParameter("@LockMode", lockMode.ToString()),
                    new SqlParameter("@LockOwner", lockOwner),
                    new SqlParameter("@LockTimeout", lockTimeout),
                    lockAcquisitionStatus
                });
                command.ExecuteNonQuery();
                int status = InvariantCulture.ToInt32(lockAcquisitionStatus.Value);
                // A return of 0 means granted at once and 1 means granted after waiting; every
                // negative code, such as a timeout, cancel or deadlock, becomes an
                // AppLockException.
                if (status != 0 && status != 1) { throw new AppLockException(); }
            }
            return new SqlAppLock(resourceName, lockMode, connection, transaction, behavior, lockOwner);
        }

        /// <summary>Obtains an application-defined lock.</summary>
        /// <param name="resourceName">The resource name.</param>
        /// <param name="lockMode">The AppLockMode.</param>
        /// <param name="connection">The database connection.</param>
        /// <param name="lockTimeout">The lock timeout in seconds.</param>
        /// <returns></returns>
        public static SqlAppLock Obtain(string resourceName, AppLockMode lockMode, SqlConnection connection, int lockTimeout) {
            return ObtainCore(resourceName, lockMode, connection, null, lockTimeout, CommandBehavior.Default);
        }
        internal static SqlAppLock Obtain(string resourceName, AppLockMode lockMode, string connectionString, int lockTimeout) {
            // Pooling is turned off because a session lock lives on the connection, and that
            // connection is kept open by this lock for its whole lifetime.
            SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder(connectionString) {Pooling = false};      //  Persisting a connection externally.
            SqlConnection connection = new SqlConnection(builder.ToString());
            try {
                connection.Open();
                // CloseConnection makes release close the connection this method opened; the other
                // overloads leave the caller's connection open.
                return ObtainCore(resourceName, lockMode, connection, null, lockTimeout, CommandBehavior.CloseConnection);
            } catch {
                connection.Dispose();
                throw;
            }
        }
        /// <summary>Obtains an application-defined lock.</summary>
        /// <param name="resourceName">The resource name.</param>
        /// <param name="lockMode">The AppLockMode.</param>
        /// <param name="transaction">The database transaction.</param>
        /// <param name="lockTimeout">The lock timeout in seconds.</param>
        /// <returns></returns>
        public static SqlAppLock Obtain(string resourceName, AppLockMode lockMode, SqlTransaction transaction, int lockTimeout) {
            // The lock runs on the transaction's connection, so the transaction must still be live
            // and attached to one.
            return ObtainCore(resourceName, lockMode, transaction.Connection, transaction, lockTimeout, CommandBehavior.Default);
        }

        /// <summary>Performs tasks defined by unmanaged resource release.</summary>
        /// <param name="disposing">Whether the release is occurring by external notification (<see langword="true"/>) or a finalizer (<see langword="false"/>).</param>
        protected override void Dispose(bool disposing) {
            try {
                // Release is sent to the server only on an explicit dispose; a finalizer run sends
                // nothing, since the connection may already be gone.
                if (disposing && !_disposed) {
                    // The flag is set before the release call, so a failing release is not tried
                    // again by a second Dispose.
                    _disposed = true;
                    ReleaseCore();
                }
            } finally { base.Dispose(disposing); }
        }

        /// <summary>Provides a detailed report of the parameters of the lock.</summary>
        /// <returns>A <see cref="string"/> representation of the lock.</returns>
        public override string ToString() { return ResourceName + " (" + LockMode + ")"; }

        /// <summary>Gets the lock mode for this app lock.</summary>
        /// <value></value>
        public AppLockMode LockMode { get { return _lockMode; } }
        /// <summary>Gets the owner for this app lock.</summary>
        /// <value></value>
        public string LockOwner { get { return _lockOwner; } }
        /// <summary>Gets the resource name for this app lock.</summary>
        /// <value></value>
        public string ResourceName { get { return _resourceName; } }

        /// <summary>
        /// Provides a summary of lock validity at the instant of the invocation.
        /// </summary>
        /// <remarks>This method provides an accurate, point-in-time event only.  Because app
        /// locks are provideer-isolating, it is possible that another connection or session could
        /// re-obtain this lock at any time after the answer is reported.</remarks>
        /// <returns><see langword="true"/> if the lock is concurrently held, otherwise <see langword="false"/>.</returns>
        public bool Validate() {
            using (SqlCommand command = _connection.CreateCommand()) {
                // APPLOCK_MODE returns a mode name such as NoLock, so the value is read back as a
                // string through an output parameter.
                SqlParameter lockValidityStatus = new SqlParameter("@return", SqlDbType.NVarChar, 128);
                lockValidityStatus.Direction = ParameterDirection.Output;
                command.Transaction = _transaction;
                command.CommandType = CommandType.Text;
                // The database principal must be public, the one sp_getapplock uses when none is
                // given, or the mode of this lock would not be found.
                command.CommandText = InvariantCulture.Format("SELECT @return = APPLOCK_MODE('public', @Resource, @LockOwner)");
                command.Parameters.AddRange(new[]{new SqlParameter("@Resource", _resourceName), new SqlParameter("@LockOwner", _lockOwner), lockValidityStatus});
                try {
                    command.ExecuteNonQuery();
                    return !"NoLock".Equals(lockValidityStatus.Value);
                } catch (SqlException x) { throw new AppLockException(DoNotTranslate.ErrorMessage_ExceptionCheckingForLock, x); }
            }
        }
        /// <summary>
        /// Releases the application lock.
        /// </summary>
        public void Release() { Dispose(); }

        /// <summary>Internal implementation for <see cref="Release()"/>.</summary>
        private void ReleaseCore() {
            using (SqlCommand command = _connection.CreateCommand()) {
                // The release must use the same owner and transaction as the acquire, or the
                // server does not find the lock.
                command.Transaction = _transaction;        //  Null when constructed with a null transaction.
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "sp_releaseapplock";
                SqlParameter lockReleaseStatus = new SqlParameter("@return", SqlDbType.Int);
                lockReleaseStatus.Direction = ParameterDirection.ReturnValue;
                command.Parameters.AddRange(new[] {new SqlParameter("@Resource", ResourceName),
                    new SqlParameter("@LockOwner", LockOwner),
                    lockReleaseStatus});
                command.ExecuteNonQuery();
                // If the release fails, the exception is thrown before the close, so a connection
                // this lock opened stays open.
                if (InvariantCulture.ToInt32(lockReleaseStatus.Value) != 0) { throw new AppLockException(); }
                if ((_behavior & CommandBehavior.CloseConnection) == CommandBehavior.CloseConnection) { _connection.Close(); }
            }
        }
    }
}
