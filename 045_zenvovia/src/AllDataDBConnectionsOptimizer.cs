using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace zenvovia
{
    /// <summary>
    /// Opens a connection to each of the first data databases of a data location before a procedure
    /// that reads across them runs, so their pooled connections are ready; connections_opened counts
    /// those that opened (it stops at the first database that cannot be opened). Dispose closes them.
    /// </summary>
    public sealed class AllDataDBConnectionsOptimizer : IDisposable
    {
        private readonly List<SqlConnection> m_connections = new List<SqlConnection>();

        public AllDataDBConnectionsOptimizer(SQLConnector connector, int dataDatabaseCount)
        {
            for (int i = 0; i < dataDatabaseCount; ++i)
            {
                SqlConnection conn = new SqlConnection(connector.ConnectionString_DataDB(connector.dbpath.data_database(i)));
                try
                {
                    conn.Open();
                }
                catch (SqlException)
                {
                    conn.Dispose();
                    break;
                }
                m_connections.Add(conn);
            }
        }

        public int connections_opened
        {
            get { return m_connections.Count; }
        }

        public void Dispose()
        {
            foreach (SqlConnection conn in m_connections)
                conn.Dispose();
            m_connections.Clear();
        }
    }
}
