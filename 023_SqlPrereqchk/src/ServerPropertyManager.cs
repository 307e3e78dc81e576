/*
 * Reads a SQL Server SERVERPROPERTY value as text from a named instance, giving null on any
 * failure. GetStringProperty opens a new connection through Connection and disposes it after one
 * parameterized scalar query.
 */
using System.Data;
using System.Data.SqlClient;

namespace SqlPrereqchk
{
    [System.Runtime.InteropServices.ComVisible(true)]
    public class ServerPropertyManager
    {
        private const string dbcre_login = "app_db_login";
        private const string dbcre_login_pwd = "<password>";

        /// <summary>
        /// Opens before returning, so callers get a live connection or an exception; the
        /// five-second connect timeout bounds waiting on an unreachable instance.
        /// </summary>
        private SqlConnection Connection(string instance)
        {
            var connection =
                new SqlConnection("Data Source=" + instance +
                								";MultipleActiveResultSets=True;Connection Reset=true;Asynchronous Processing=true;Connect Timeout=5;user id=" +
                                                dbcre_login + ";password=" + dbcre_login_pwd + ";");
            connection.Open();
            return connection;
        }

        public string GetStringProperty(string instance, string propertyName)
        {
            try
            {
                using (var cn = Connection(instance))
                {
                    if (cn.State != System.Data.ConnectionState.Open) return null;
                    string sql = "select CAST(SERVERPROPERTY(@propertyName) AS varchar(128))";
                    using (var cmd = new SqlCommand(sql, cn))
                    {
                        cmd.Parameters.Add(new SqlParameter("@propertyName", SqlDbType.NVarChar, 128)
                        {
                            Value = (object)propertyName ?? System.DBNull.Value
                        });
                        // A property the server doesn't know casts to NULL, which comes back as
                        // DBNull; the string cast then throws and the catch yields null.
                        return (string)cmd.ExecuteScalar();
                    }
                }
            }
            catch
            {
                // ignore, instance is not available, or insufficient permissions
            }
            return null;
        }
    }
}
