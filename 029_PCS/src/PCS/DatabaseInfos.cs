/*
 * Finds the database catalogs on a SQL Server instance that need a schema update and orders them
 * by recent user activity. Build first lists catalog names from master.sys.databases, filtered by
 * the caller's wildcards. It then opens each catalog, reads its stored version property, and keeps
 * the catalogs below the fixed target version, or equal to it when schema scrubbing is requested.
 * Catalogs whose version cannot be read are dropped. Each kept catalog also gets a last-access
 * time from its session table, and the list is sorted newest first.
 */
using TelveTro.Common;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace PCS
{
    internal static class DatabaseInfos
    {
        internal static IList<DatabaseInfo> Build(ConvertDatabaseCommandParameters parameters)
        {
            var databaseNames = GetDatabaseNames(parameters.ConnectionString, parameters.Wildcards);

            return GetDatabasesToUpdateExclusively(parameters.ConnectionString, parameters.Scrubschema, databaseNames);
        }

        private static IList<string> GetDatabaseNames(string connectionString, IEnumerable<string> wildcards)
        {
            // The 1=1 clause lets every later filter be appended the same way, with a leading AND.
            var query = @"select name 
from master.sys.databases with (NOLOCK)
where 1=1 ";

            var i = 0;

            using (var command = Sql.CreateCommandForCatalog(connectionString, "master"))
            {
                foreach (var wildcard in wildcards)
                {
                    if (wildcard.Length > 0)
                    {
                        var p = "@p" + i++;
                        command.Parameters.AddWithValue(p, wildcard);

                        query = query + "AND LOWER(name) LIKE LOWER(" + p + ") ";
                    }
                }

                // i stays 0 when no non-empty wildcard was given, so a default name pattern is
                // applied instead. An empty or all-blank wildcard list therefore never selects
                // every database.
                if (i <= 0)
                {
                    query += " AND name LIKE 'CSP[_][0-9]%[_]%' ";
                }

                query += "ORDER BY name";
                command.CommandText = query;

                var list = new List<string>();

                using (var reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        list.Add(reader.GetString(0));
                    }
                }

                return list;
            }
        }

        private static IList<DatabaseInfo> GetDatabasesToUpdateExclusively(
            string connectionString,
            bool scrubschema,
            IList<string> catalogNames)
        {
            // A catalog qualifies when its version is below this target, or equal to it when
            // scrubschema is set. For example, 3014.0.127 always qualifies, 3014.0.128 qualifies
            // only with scrubschema, and any higher version never does.
            var version = new Version("3014.0.128");

            var list = new List<DatabaseInfo>();

            foreach (var catalogName in catalogNames)
            {
                var databaseVersion = GetVersion(catalogName, connectionString);

                if (databaseVersion != null && (databaseVersion < version || databaseVersion <= version && scrubschema))
                {
                    list.Add(new DatabaseInfo(catalogName, databaseVersion, GetLastAccess(catalogName, connectionString)));
                }
            }

            // Sorts descending by LastAccess so the most recently used catalogs come first.
            // Catalogs with no session dates carry DateTime.MinValue and end up last.
            Comparison<DatabaseInfo> comparison = (x, y) => y.LastAccess.CompareTo(x.LastAccess);

            list.Sort(comparison);

            return list;
        }

        /// <summary>
        /// Returns null when the property row is missing, when its value is not a string, or when
        /// the query raises a SqlException, such as for a catalog without that table. The caller
        /// then skips the catalog.
        /// </summary>
        private static Version GetVersion(string catalogName, string connectionString)
        {
            try
            {
                using (var command = Sql.CreateCommandForCatalog(connectionString, catalogName))
                {
                    command.CommandText =
                        "select property_value from dbo.Database_Property with (NOLOCK) where property_name = N'TelveTro Practice Database Version'";
                    var o = command.ExecuteScalar();

                    if (o is string)
                    {
                        return new Version((string)o);
                    }
                }
            }
            catch (SqlException)
            {
            }

            return null;
        }

        /// <summary>
        /// Reads the latest login and logout times from the session table through output parameters
        /// and returns the later of the two. A NULL max leaves that value at DateTime.MinValue, so
        /// a catalog with no sessions returns MinValue.
        /// </summary>
        private static DateTime GetLastAccess(string catalog, string connectionString)
        {
            using (var command = Sql.CreateCommandForCatalog(connectionString, catalog))
            {
                // READPAST skips rows locked by other sessions instead of blocking on them. The
                // batch sets READ COMMITTED first because READPAST is not accepted under every
                // isolation level.
                command.CommandText =
                    "SET TRANSACTION ISOLATION LEVEL READ COMMITTED; select @login_date = max(login_date), @logout_date = max(logout_date) from dbo.User_Session with (READPAST)";

                var login_date = new SqlParameter("@login_date", SqlDbType.DateTime);
                login_date.Direction = ParameterDirection.Output;
                var logout_date = new SqlParameter("@logout_date", SqlDbType.DateTime);
                logout_date.Direction = ParameterDirection.Output;

                command.Parameters.Add(login_date);
                command.Parameters.Add(logout_date);

                command.ExecuteNonQuery();

                var login = DateTime.MinValue;
                var logout = DateTime.MinValue;
                if (login_date.Value is DateTime)
                {
                    login = (DateTime)login_date.Value;
                }
                if (logout_date.Value is DateTime)
                {
                    logout = (DateTime)logout_date.Value;
                }

                if (login > logout)
                {
                    return login;
                }
                else
                {
                    return logout;
                }
            }
        }
    }
}
