/*
 * Manages SQL Server database locations, each made of one index database and one or more data
 * databases whose names the index database lists. Every public operation opens its own connection
 * through open_connection, which returns null and fills an error string instead of throwing, and
 * most operations report 1 or 0 with exception text in an out parameter. Creation runs CREATE
 * DATABASE outside any ambient transaction, then builds schema objects from embedded .sql
 * resources inside a new transaction, and drops the new databases again if a step throws. Schema
 * upgrades replay version-numbered update scripts. A hot-refresh check compares MD5 hashes of the
 * embedded script sets with values stored in the Database_Property table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using System.Transactions;
using System.Data.SqlClient;
using System.Data;
using System.Security.Cryptography;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Text;

namespace zenvovia
{
	/// <summary>
	/// Exposed to COM with an automatically generated dual interface. State lives only in constants
	/// and two format strings, so each call stands on its own and needs no setup call first.
	/// </summary>
	[ClassInterface(ClassInterfaceType.AutoDual)]
	public class DBDataLocation : cabioifc.IDBDataLocation
	{
		#region Constants

		/// <summary>
		/// The size and growth figures are in MB and go to alter_database_settings. A size is
		/// applied only when the file is currently smaller; growth is always set.
		/// </summary>
		private const int   index_database_init_size_mb          = 8;
		private const int   index_database_growth_mb             = 64;
		private const int   index_database_log_init_size_mb      = 8;
		private const int   index_database_log_growth_mb         = 64;
		private const int   data_database_init_size_mb           = 8;
		private const int   data_database_growth_mb              = 64;
		private const int   data_database_log_init_size_mb       = 8;
		private const int   data_database_log_growth_mb          = 64;
		/// <summary>
		/// Used as the from_version for freshly created databases, so only update scripts with a
		/// version ordinally greater than this one run on them.
		/// </summary>
		private const string initial_version_                    = "2007.0.1.3";
		/// <summary>
		/// Written into every backup set by backup_database and compared by restore_database, which
		/// refuses any backup file whose sets carry a different description.
		/// </summary>
		private const string backup_description_                 = "FileCabinet Database Location Backup";
		/// <summary>
		/// Equals 3.75 * 1024 * 1024 * 1024 bytes, the same figure the SQL in
		/// reaching_max_size_limit uses. It serves as the threshold when the server returns none.
		/// </summary>
		private const long  express_index_database_db_threshold_size_ = 4026531840L;
		#endregion Constants

		#region COM interface

		public SByte list(
			string firmID,
			string instance,
			out string[] dbroot_strings,
			out string error
			)
		{
			// The output array and rc start empty and 0, so a null connection or an exception
			// still gives callers a non-null array.
			SByte rc = 0;
			dbroot_strings = new string[]{ };
			try
			{
				using (SqlConnection conn = open_connection(instance, out error))
				{
					if (conn != null)
					{
						// SQL SUBSTRING is 1-based, so start 5 skips the four-character "fcs_"
						// prefix. With a firm ID in virtual office it also skips "#id#_". For firm
						// "42" the prefix "fcs_#42#_" is 9 characters and the start is 5+3+2=10.
						// The EXISTS clause keeps only names that have a database starting with
						// "fcsd", then anything, then "_" plus the same remainder, so index
						// databases without a matching data database are left out.
						string sql = @"SELECT SUBSTRING([D].[name],"
										+ (5 + ((firmID.Length > 0) && DBPath.inVirtualOffice()
										       ? (3 + firmID.Length)
										       : 0)).ToString()
										+ ",LEN([D].[name])) FROM [sys].[databases] AS [D] WHERE"
										+ @"	[D].[name] LIKE @name_pattern ESCAPE '!' AND "
										+ @"EXISTS (SELECT 1 FROM [sys].[databases] AS [D2] WHERE [D2].[name] LIKE 'fcsd%!_' +SUBSTRING([D].[name],5,LEN([D].[name])) ESCAPE '!')";
						// '!' is the ESCAPE character, so "!_" matches a literal underscore rather
						// than any single character. The trailing '%' matches the rest of the
						// name.
						string name_pattern = "fcs!_" + ((firmID.Length > 0) && DBPath.inVirtualOffice() ? ("#" + firmID + "#!_") : "") + "%";
						using (var cmd = new AsyncSqlCommand(sql, conn))
						{
							cmd.Parameters.AddWithValue("@name_pattern", name_pattern);
							DataSet ds = new DataSet();
							cmd.Fill(ds);
							DataTable dt = ds.Tables[0];
							List<string> dt_set = new List<string>(dt.Rows.Count);
							foreach (DataRow row in dt.Rows)
							{
								dt_set.Add((string) row[0]);
							}
							dbroot_strings = dt_set.ToArray();
							// Success is set only after the query ran. A null connection leaves rc
							// at 0 with the error text from open_connection.
							rc = 1;
						}
					}
				}
			}
			catch (Exception ex)
			{
				error = ex.ToString();
				rc = 0;
			}
			return rc;
		}

		public SByte alias(
			string firmID,
			string instance,
			string databaseRoot,
			out string alias,
			out string error)
		{
			SByte rc = 0;
			alias = "";
			try
			{
				// Connects directly to the index database, where the stored procedure lives.
				using (SqlConnection conn = open_connection(instance, DBPath.index_database(databaseRoot, firmID), out error))
				{
					if (conn != null)
					{
						string sql = "dp_Database_data_location_alias_get";
						using (var cmd = new AsyncSqlCommand(sql, conn))
						{
							cmd.CommandType = CommandType.StoredProcedure;
							object return_value = cmd.ExecuteScalar();

							// A null scalar leaves alias empty and rc at 0. In that case error may
							// be empty, because open_connection succeeded.
							if (return_value != null)
							{
								alias = (string) return_value;
								rc = 1;
							}
						}
					}
				}
			}
			catch (Exception ex)
			{
				error = ex.ToString();
				rc = 0;
			}
			return rc;
		}

		public SByte create(
			string firmID,
			string user_name,
			string alias,
			string instance,
			ref string databaseRoot,
			out string error)
		{
			SByte rc = 0;
			bool index_database_created = false;
			bool data_database_created = false;
			try
			{
				// databaseRoot is a ref parameter, so the caller receives the normalized root that
				// all later database names are built from.
				databaseRoot = DBPath.fix_database_name(databaseRoot);

				// Suppress keeps CREATE DATABASE out of any ambient transaction, since SQL Server
				// does not allow that statement inside a multi-statement transaction.
				using (new TransactionScope(TransactionScopeOption.Suppress))
				{
					using (SqlConnection conn = open_connection(instance, out error))
					{
						if (conn != null)
						{
							// Each created flag is set immediately after its CREATE succeeds, so
							// the catch block drops exactly the databases this call made.
							new AsyncSqlCommand("CREATE DATABASE " + DBPath.index_database(databaseRoot, firmID), conn).ExecuteNonQuery();
							index_database_created = true;
							alter_database_settings(conn, DBPath.index_database(databaseRoot, firmID), index_database_init_size_mb, index_database_growth_mb, index_database_log_init_size_mb, index_database_log_growth_mb);
							// add_users works on the connection's current database, so the switch
							// into the new database must come before it.
							conn.ChangeDatabase(DBPath.index_database(databaseRoot, firmID));
							add_users(conn);

							// The first data database always uses index 0. create_data_database
							// picks later indexes.
							new AsyncSqlCommand("CREATE DATABASE " + DBPath.data_database(databaseRoot, firmID, 0), conn).ExecuteNonQuery();
							data_database_created = true;
							alter_database_settings(conn, DBPath.data_database(databaseRoot, firmID, 0), data_database_init_size_mb, data_database_growth_mb, data_database_log_init_size_mb, data_database_log_growth_mb);
							conn.ChangeDatabase(DBPath.data_database(databaseRoot, firmID, 0));
							add_users(conn);
						}
					}
				}
				// Schema objects and properties are added in a new transaction, so a failure rolls
				// all of them back. The databases themselves were created outside it and are
				// removed only by the catch block.
				using (TransactionScope tx = new TransactionScope(TransactionScopeOption.RequiresNew, SQLConnector.TransactionTimeSpan_))
				{
					using (SqlConnection conn = open_connection(instance, DBPath.index_database(databaseRoot, firmID), out error))
					{
						// This early return exits with rc 0 and the error from open_connection. It
						// does not pass through the catch block or the DBPath.reset call at the
						// end.
						if (conn == null)
							return rc;
						
						// Update scripts run after the base tables and before constraints and
						// foreign keys, so those scripts see the tables as already updated. Views,
						// procedures, service broker objects and triggers come last.
						add_dbo(conn, "fcs", "tables");
						add_schema_changes(conn, initial_version_, "fcs");
						add_dbo(conn, "fcs", "constraints");
						add_dbo(conn, "fcs", "foreign_keys");
						add_stateless_dbos(conn, "fcs");

						conn.ChangeDatabase(DBPath.data_database(databaseRoot, firmID, 0));
						add_dbo(conn, "fcsd", "tables");
						add_schema_changes(conn, initial_version_, "fcsd");
						add_dbo(conn, "fcsd", "constraints");
						add_dbo(conn, "fcsd", "foreign_keys");
						add_stateless_dbos(conn, "fcsd");

            // The alias, version and data-database properties are stored in the index database, so
            // the connection must switch back first.
            conn.ChangeDatabase(DBPath.index_database(databaseRoot, firmID));
						set_alias_property(conn, user_name, alias);
						set_version_property(conn, user_name);
						set_data_database_property(conn, user_name, DBPath.data_database(databaseRoot, firmID, 0));

						// Records the current script hash and build for every object type, so a
						// later can_connect finds no difference and skips the hot refresh.
						schemaCheck_set_properties(conn, user_name, "tables");
						schemaCheck_set_properties(conn, user_name, "constraints");
						schemaCheck_set_properties(conn, user_name, "foreign_keys");
						schemaCheck_set_properties(conn, user_name, "views");
						schemaCheck_set_properties(conn, user_name, "procedures");
						schemaCheck_set_properties(conn, user_name, "servicebroker");
						schemaCheck_set_properties(conn, user_name, "triggers");
						
						// Without Complete, disposing the scope rolls back every object and
						// property added in this phase.
						tx.Complete();
					}
				}
				rc = 1;
			}
			catch (Exception ex)
			{
				error = ex.ToString();

				// Cleanup errors are swallowed, so error keeps the text of the original failure.
				if (index_database_created || data_database_created)
				{
					try
					{
						string err2;
						using (SqlConnection conn = open_connection(instance, out err2))
						{
							if (index_database_created)
							{
								new AsyncSqlCommand("DROP DATABASE " + DBPath.index_database(databaseRoot, firmID), conn).ExecuteNonQuery();
							}
							if (data_database_created)
							{
								new AsyncSqlCommand("DROP DATABASE " + DBPath.data_database(databaseRoot, firmID, 0), conn).ExecuteNonQuery();
							}
						}
					}
					catch (Exception)
					{
					}
				}
			}
			// Reached after success and after a caught failure alike.
			DBPath.reset();
			return rc;
		}
			
		/// <summary>
		/// Returns the name of the new data database, or rethrows after dropping the database if it
		/// was already created.
		/// </summary>
		public string create_data_database(
			DBPath dbpath,
			string user_name)
		{
			bool data_database_created = false;
			string database = null;
			try
			{
				string error;
				using (new TransactionScope(TransactionScopeOption.Suppress))
				{
					DataSet ds = new DataSet();
					using (SqlConnection conn = open_connection(dbpath.instance(), dbpath.index_database(), out error))
					{
						if ((conn == null) || (error.Length != 0))
							throw new Exception(error);
						// The existing data databases are read from the index database, so a name
						// already in use is never chosen.
						new AsyncSqlCommand("select * from mtf_Database_data_list_get()", conn).Fill(ds);
					}
					string column_name = ds.Tables[0].Columns[0].ColumnName;
					int idx = 0;
					// Tries data_database(0), data_database(1), and so on until a name is absent
					// from the list. If indexes 0 and 1 are listed, the loop stops at index 2.
					do
					{
						database = dbpath.data_database(idx++);
					}
					while (ds.Tables[0].Select(column_name + " = '" + database + "'").Length != 0);

					// CREATE DATABASE needs a connection that is not bound to a database, so a
					// second connection is opened without one.
					using (SqlConnection conn = open_connection(dbpath.instance(), out error))
					{
						if ((conn == null) || (error.Length != 0))
							throw new Exception(error);
						new AsyncSqlCommand("CREATE DATABASE " + database, conn).ExecuteNonQuery();
						data_database_created = true;
						alter_database_settings(conn, database, data_database_init_size_mb, data_database_growth_mb, data_database_log_init_size_mb, data_database_log_growth_mb);
						conn.ChangeDatabase(database);
						add_users(conn);
					}
				}
				// Object creation and property writes share one new transaction. The CREATE above
				// stays outside it.
				using (TransactionScope tx = new TransactionScope(TransactionScopeOption.RequiresNew, SQLConnector.TransactionTimeSpan_))
				{
					using (SqlConnection conn = open_connection(dbpath.instance(), database, out error))
					{
						if ((conn == null) || (error.Length != 0))
							throw new Exception(error);

						add_dbo(conn, "fcsd", "tables");
						add_schema_changes(conn, initial_version_, "fcsd");
						add_dbo(conn, "fcsd", "constraints");
						add_dbo(conn, "fcsd", "foreign_keys");
						add_stateless_dbos(conn, "fcsd");

						// Properties live in the index database. copy_database_properties passes
						// the new database name to the index's copy procedure.
						conn.ChangeDatabase(dbpath.index_database());
						copy_database_properties(conn, database);
						set_data_database_property(conn, user_name, database);
						
						tx.Complete();
					}
				}
				return database;
			}
			catch (Exception ex)
			{
				if (data_database_created)
				{
					try
					{
						string err2;
						using (SqlConnection conn = open_connection(dbpath.instance(), out err2))
						{
							new AsyncSqlCommand("DROP DATABASE " + database, conn).ExecuteNonQuery();
						}
					}
					catch (Exception)
					{
					}
				}
				// The original exception is rethrown after the cleanup attempt, and any cleanup
				// error is swallowed.
				throw ex;
			}
		}

		public SByte drop(
			string firmID,
			string user_name,
			string instance,
			string databaseRoot,
			out string error)
		{
			SByte rc = 0;
			try
			{
				// The list of data databases lives in the index database, so it must be read
				// before the index database is dropped.
				DataSet ds = new DataSet();
				using (SqlConnection conn = open_connection(instance, DBPath.index_database(databaseRoot, firmID), out error))
				{
					if ((conn == null) || (error.Length != 0))
						throw new Exception(error);
					new AsyncSqlCommand("select * from mtf_Database_data_list_get()", conn).Fill(ds);
				}
				using (SqlConnection conn = open_connection(instance, out error))
				{
					if ((conn == null) || (error.Length != 0))
						throw new Exception(error);
					// SINGLE_USER WITH ROLLBACK IMMEDIATE disconnects other sessions and rolls
					// back their work, so the DROP that follows can proceed. The index database is
					// dropped first, then each listed data database.
					new AsyncSqlCommand("ALTER DATABASE " + DBPath.index_database(databaseRoot, firmID) + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE;DROP DATABASE " + DBPath.index_database(databaseRoot, firmID), conn).ExecuteNonQuery();
					foreach (DataRow row in ds.Tables[0].Rows)
					{
						// A failing drop ends the loop, and any databases later in the list stay
						// in place while rc is 0.
						new AsyncSqlCommand("ALTER DATABASE " + (string) row[0] + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE;DROP DATABASE " + (string) row[0], conn).ExecuteNonQuery();
					}
				}
				rc = 1;
			}
			catch (Exception ex)
			{
				error = ex.ToString();
				rc = 0;
			}
			return rc;
		}

		public SByte can_connect(
			string firmID,
			string user_name,
            string instance,
			string databaseRoot,
			out string error,
			out SByte error_bad_version)
		{
			SByte rc = 0;
			error_bad_version = 0;
			// The program's schema version is the leading run of digits and dots on the first
			// matching line of the embedded version text. For "2010.1.0.5 notes" the result is
			// "2010.1.0.5".
			string program_version = Regex.Match(Properties.Resources._schema_version_txt, @"^([0-9.]+)", RegexOptions.Multiline).Groups[1].ToString();
			try
			{
				using (SqlConnection conn = open_connection(instance, DBPath.index_database(databaseRoot, firmID), out error))
				{
					if (conn != null)
					{
						AsyncSqlCommand cmd = new AsyncSqlCommand("dp_Database_can_connect", conn);
						cmd.CommandType = CommandType.StoredProcedure;
						cmd.Parameters.AddWithValue("@firm_id", firmID);
						cmd.Parameters.AddWithValue("@user_name", user_name);
						cmd.Parameters.AddWithValue("@version", program_version);
						// The procedure reports why access was refused through this output
						// parameter, sized to the maximum VARCHAR length.
						System.Data.SqlClient.SqlParameter error_param = cmd.Parameters.Add("@error", SqlDbType.VarChar, Int32.MaxValue);
						error_param.Direction = ParameterDirection.Output;
						// Any non-null scalar counts as access granted. Otherwise the procedure's
						// @error output is used.
						rc = (SByte) ((cmd.ExecuteScalar() != null) ? 1 : 0);
						if (rc == 0)
						{
							error = (string) error_param.Value;
							if (error.Length != 0)
							{
								// Rewrites the procedure's mismatch message into the localized
								// resource format, passing the database name, the database version
								// and the program version.
								Match match = Regex.Match(error, @"^Database (.*) version (.*) doesn't match program version " + program_version);
								if (match.Success)
								{
									error = string.Format(Properties.Resources.dbdatalocation_version_mismatch, match.Groups[1].ToString(), match.Groups[2].ToString(), program_version);
								}
							}
						}
						// With no message from the procedure, a generic message naming the index
						// database and program version is used.
						if ((rc == 0) && (error.Length == 0))
						{
							error = string.Format(Properties.Resources.dbdatalocation_database_not_accessible, DBPath.index_database(databaseRoot, firmID), program_version);
						}
						// error_bad_version is set whenever the procedure refused access, whatever
						// the message was.
						if (rc == 0)
						{
							error_bad_version = 1;
						}
					}
					// rc is nonzero only when a connection was open. After a successful check,
					// outdated scripted objects are refreshed and the service broker is enabled.
					// An exception in either step turns the result back into 0.
					if (rc != 0)
					{
						schemaCheck_hotRefresh(conn, user_name);
						enable_service_broker(conn);
					}
				}
			}
			catch (Exception ex) 
			{ 
				error = ex.ToString();
				rc = 0;
			}
			return rc;
		}

		public void show_error(string error_msg, string context) {
			// Shows a modal message box titled with the application name, so it blocks the calling
			// thread until dismissed.
			MessageBox.Show(string.Format(Properties.Resources.dbdatalocation_show_error, context, error_msg), ApplicationInfo.applicationName());
		}

		public void size(
			string firmID,
			string instance,
			string databaseRoot,
			out long db_size)
		{
			// Stays 0 when the connection or query fails before the loop, because all exceptions
			// are swallowed.
			db_size = 0;
			try
			{
				string err;
				System.Data.DataSet result = new System.Data.DataSet();
				using (SqlConnection conn = open_connection(instance, DBPath.index_database(databaseRoot, firmID), out err))
				{
					if ((conn == null) || (err.Length != 0))
						throw new Exception();
					new AsyncSqlCommand("dp_Database_sizes", conn)
					{
						CommandType = CommandType.StoredProcedure
					}.Fill(result);
				}
				foreach (DataRow row in result.Tables[0].Rows)
				{
					// Each row's size column is read as int and summed across every row the
					// procedure returns. The total is then scaled by 1024.
					db_size += (int) row["size"];
				}
				if (db_size > 0)
				{
					db_size = (db_size * 1024);
				}
			}

			catch (Exception) { }
		}

		public void schema_version(out string version) {
			// Uses the same first-line version pattern as can_connect and set_version_property.
			Match match = Regex.Match(Properties.Resources._schema_version_txt, @"^([0-9.]+)", RegexOptions.Multiline);
			version = match.Groups[1].ToString();
		}

		public void schema_version_sprocs(string firmID, string dbpath_string, out string version) {
			version = "";
			try
			{
				// Builds the database path from one combined string and the firm ID, then reads
				// the build stored for procedures. A missing property falls back as described in
				// schemaCheck_dbVersion.
				DBPath dbpath = new DBPath(dbpath_string, firmID);
				string err;
				using (SqlConnection conn = open_connection(dbpath.instance(), dbpath.index_database(), out err))
				{
					if ((conn == null) || (err.Length != 0))
						throw new Exception();
					version = schemaCheck_dbVersion(conn, "procedures", schemaCheck_hotSchemaBRevProperty("procedures"));
				}
			}
			catch (Exception) { }
		}
    
		private void enable_service_broker(SqlConnection indexConn) {
			try {
				// Pooled connections are cleared before the procedure runs. Any failure is
				// swallowed so it cannot fail can_connect.
				SqlConnection.ClearAllPools();
				new AsyncSqlCommand("dp_Database_enable_service_broker", indexConn) { CommandType = CommandType.StoredProcedure }.ExecuteNonQuery();
			} catch (Exception) { }
		}
    
		public void dotnet_framework_version(out string version) {
			// Reports the running common language runtime version, not the target framework.
			version = Environment.Version.ToString();
		}

		public void schema_version_zenvovia(out string version) {
			// Reports this assembly's version, the same value the hot-refresh properties compare
			// against.
			System.Version v = Assembly.GetExecutingAssembly().GetName().Version;
			version = v.ToString();
		}

		public SByte reaching_max_size_limit(
			string firmID,
			string instance,
			string databaseRoot)
		{
			SByte rc = 0;
			try
			{
				string err;
				using (SqlConnection conn = open_connection(instance, DBPath.index_database(databaseRoot, firmID), out err))
				{
					if (conn != null)
					{
						//first check the version and the size on the server, if Express Edition, also determine the Express limit
						string sql = @"IF CHARINDEX('Express Edition',@@version) > 0 " +
							"SELECT @size = 8*1024*CAST(SUM([A].[total_pages]) AS BIGINT) " +
							"FROM [sys].[partitions] AS [P] " +
							"JOIN [sys].[allocation_units] AS [A] ON [P].[partition_id] = [A].container_id " +
							"LEFT JOIN [sys].[internal_tables] AS [IT] ON [P].[object_id] = [IT].[object_id]; " +
							"DECLARE @prod_version DECIMAL(4,2) " +
							"SET @prod_version = CAST(SERVERPROPERTY('ProductVersion') AS varchar(4)) " +
							"IF (@prod_version >= 10) " +
							"BEGIN " +
							"IF (@prod_version = 10.0) " +
							"SET @threshold_size = 3.75 * 1024 * 1024 * 1024 " +
							"ELSE " +
							"SET @threshold_size = 9.75 * 1024 * 1024 * 1024 " +
							"END " +
							"ELSE " +
							"SET @threshold_size = 3.75 * 1024 * 1024 * 1024 " +
							"";
						using (var cmd = new AsyncSqlCommand(sql, conn))
						{
							SqlParameter size = cmd.Parameters.Add("@size", SqlDbType.BigInt);
							size.Direction = ParameterDirection.Output;
							SqlParameter threshold_size = cmd.Parameters.Add("@threshold_size", SqlDbType.BigInt);
							threshold_size.Direction = ParameterDirection.Output;
							cmd.ExecuteNonQuery();

							// A NULL size means the server is not Express Edition, so the limit
							// check is skipped and rc stays 0.
							if (size.Value != null && size.Value.GetType() != typeof(System.DBNull))
							{
								long threshold = DBDataLocation.express_index_database_db_threshold_size_;
								if (threshold_size.Value != null && threshold_size.Value.GetType() != typeof(System.DBNull))
								{
									threshold = (long)threshold_size.Value;
								}

								// Returns 1 only when the used size is strictly above the
								// threshold. Any exception yields 0.
								if ((long) size.Value > threshold)
								{
									rc = 1;
								}
							}
						}
					}
				}
			}

			catch (Exception) { }

			return rc;
		}

		public void db_schema_version(
			string firmID,
			string instance,
			string databaseRoot,
			out string version
			)
		{
			version = "";
			string error;
			// Exceptions from the version procedure are not caught here and propagate to the
			// caller. Only a failed connection yields an empty version.
			using (SqlConnection conn = open_connection(instance, DBPath.index_database(databaseRoot, firmID), out error))
			{
				if ((conn == null) || (error.Length != 0))
				{
					return;
				}
	
				version = db_schema_version(conn);
			}
		}

		public SByte update_schema(
			string firmID,
			string instance,
			string databaseRoot,
			string user_name,
			out string error)
		{
			error = "";
			try 
            {
                // Required joins a caller's ambient transaction if one exists. When no upgrade is
                // needed, Complete is never called, the scope rolls back nothing, and the method
                // still returns 1.
                using (TransactionScope tx = new TransactionScope(TransactionScopeOption.Required, SQLConnector.TransactionTimeSpan_))
				{
					using (SqlConnection conn = open_connection(instance, DBPath.index_database(databaseRoot, firmID), out error))
					{
						if ((conn == null) || (error.Length != 0))
						{
							return 0;
						}
						string program_db_version;
						schema_version(out program_db_version);
						string actual_db_version = db_schema_version(conn);
						// Versions compare ordinally, character by character, so "2009.1.0.3" is
						// below "2010.0.0.0". An empty database version skips the upgrade
						// entirely.
						if ((actual_db_version.Length > 0) && (string.CompareOrdinal(actual_db_version, program_db_version) < 0))
						{
							// Object types that hold no data are dropped before update scripts run
							// and rebuilt afterwards, first in the index database and then in each
							// data database.
							drop_stateless_dbos(conn);
							add_schema_changes(conn, actual_db_version, "fcs");
							add_stateless_dbos(conn, "fcs");
							DataSet ds = new DataSet();
							new AsyncSqlCommand("select * from mtf_Database_data_list_get()", conn).Fill(ds);
							foreach (DataRow row in ds.Tables[0].Rows)
							{
								// Names that fail validation come back null and are skipped, so
								// their database is not upgraded.
								string dbname = DatabaseNameValidator.ValidateDatabaseName(row[0].ToString());
								if (dbname != null)
								{
									VeracodeWaldos.ChangeDatabaseForConnection(conn, dbname);
									drop_stateless_dbos(conn);
									add_schema_changes(conn, actual_db_version, "fcsd");
									add_stateless_dbos(conn, "fcsd");
								}
							}
							// The version property is written only after every database has been
							// upgraded, so it still holds the old version if any step throws.
							conn.ChangeDatabase(DBPath.index_database(databaseRoot, firmID));
							set_version_property(conn, user_name);
							tx.Complete();
						}
					}
				}
            } 
			catch (Exception ex) 
			{
				error = ex.ToString();
                return 0;
			}
			return 1;
		}

		public void when_last_accessed(
			string firmID,
			string instance,
			string databaseRoot,
			out DateTime when
			)
		{
			// Stays at the default DateTime, 0001-01-01, when the property row is missing or any
			// error occurs.
			when = new DateTime();
			try
			{
				string error;
				using (SqlConnection conn = open_connection(instance, DBPath.index_database(databaseRoot, firmID), out error))
				{
					if ((conn == null) || (error.Length != 0))
                        return;
					
					string sql = @"SELECT [DP].[update_date] FROM [Database_Property] as [DP] WHERE [DP].[property_name] = 'Last Accessed'";
					var cmd = new AsyncSqlCommand(sql, conn);
					object return_value = cmd.ExecuteScalar();
					if (return_value != null)
					{
						when = (DateTime) return_value;
					}
				}
			}
			catch (Exception) { }
		}

		public void shrink_database(
			string firmID,
			string instance,
			string databaseRoot,
			out string logData)
		{
			StringBuilder strb = new StringBuilder();
			logData = "";
			try
			{
				using (SqlConnection conn = open_connection(instance, DBPath.index_database(databaseRoot, firmID), out string error))
				{
					if ((conn == null) || (error.Length != 0))
					{
                        return;
                    }
					DataSet ds = new DataSet();
					// Each listed database is shrunk in turn, with sp_spaceused output captured
					// before and after.
					new AsyncSqlCommand("select * from mtf_Database_index_data_list_get()", conn).Fill(ds);
					foreach (DataRow row in ds.Tables[0].Rows)
					{
						string dbname = DatabaseNameValidator.ValidateDatabaseName(row[0].ToString());
						if (dbname != null)
						{
							VeracodeWaldos.ChangeDatabaseForConnection(conn, dbname);
							if (strb.Length > 0)
								strb.Append("\r\n");
							strb.Append(get_space_used_string(conn));
							DataSet result = new DataSet();
							// DBCC SHRINKDATABASE treats 0 as the current database, which is why
							// the connection switches into each database first.
							new AsyncSqlCommand("DBCC SHRINKDATABASE (0)", conn).Fill(result);

							// Now format the results as clear text
							if (result.Tables.Count > 0 && result.Tables[0].Rows.Count > 0)
							{
								foreach (DataRow result_row in result.Tables[0].Rows)
								{
									// The result columns are read by position: database id, file
									// id, current size, minimum size, used pages and estimated
									// pages.
									strb.Append("\r\nDbId: " + result_row[0]
										  + "\r\nFileId: " + result_row[1]
										  + "\r\nCurrentSize: " + result_row[2]
										  + "\r\nMinimumSize: " + result_row[3]
										  + "\r\nUsedPages: " + result_row[4]
										  + "\r\nEstimatedPages: " + result_row[5]
										  + "\n");
								}
								strb.Append("\r\n" + get_space_used_string(conn));
							}
						}
					}
				}
			}
            catch (Exception) { }
			// Assigned after the catch, so a failure partway through still returns the log
			// collected up to that point.
			logData = strb.ToString();
		}

		public SByte backup_database(
			string firmID,
			string instance,
			string databaseRoot,
			string alias,
			string filename,
			out string error)
		{
			error = "";
			try
			{
				DataSet ds = new DataSet();
				using (SqlConnection conn = open_connection(instance, DBPath.index_database(databaseRoot, firmID), out error))
				{
					if ((conn == null) || (error.Length != 0))
					{
						return 0;
					}
					// The data-database list is read from the index database before the backup
					// connection is opened without a database.
					new AsyncSqlCommand("select * from mtf_Database_data_list_get()", conn).Fill(ds);
				}
				using (SqlConnection conn2 = open_connection(instance, out error))
				{
					if ((conn2 == null) || (error.Length != 0))
					{
						return 0;
					}
					// The index database is written first WITH INIT, which overwrites the file.
					// Each data database is then appended to the same file without INIT, so set
					// positions follow this order. All sets share the alias as their name and the
					// fixed description.
					AsyncSqlCommand cmd = new AsyncSqlCommand("BACKUP DATABASE " + DBPath.index_database(databaseRoot, firmID) + " TO DISK = @filename WITH DESCRIPTION = '" + DBDataLocation.backup_description_ + "', NAME = @alias, INIT, SKIP;", conn2);
					cmd.Parameters.AddWithValue("@filename", filename ?? "");
					cmd.Parameters.AddWithValue("@alias", alias ?? "");
					foreach (DataRow row in ds.Tables[0].Rows)
					{
						cmd.CommandText += "BACKUP  DATABASE " + row[0].ToString() + " TO DISK = @filename WITH DESCRIPTION = '" + DBDataLocation.backup_description_ + "', NAME = @alias, SKIP;";
					}
					cmd.ExecuteNonQuery();
				}
			}
			catch (Exception ex) 
			{
				error = ex.ToString();
                return 0;
			}
			return 1;
		}
		
		public SByte restore_database(
			string firmID,
			string instance,
			string filename,
			out string alias,
			out string error)
		{
			error = "";
			alias = "";
			try 
			{
                using (SqlConnection conn = open_connection(instance, out error))
                {
                    if ((conn == null) || (error.Length != 0))
                    {
                        return 0;
                    }
                    SqlConnection.ClearAllPools();
                    DataSet ds = new DataSet();
                    // HEADERONLY returns one row per backup set with its position, name,
                    // description and source database. The second SELECT becomes a second result
                    // table.
                    AsyncSqlCommand header_cmd = new AsyncSqlCommand("RESTORE HEADERONLY FROM DISK = @filename;SELECT COALESCE(SERVERPROPERTY('InstanceName'),'MSSQLSERVER')", conn);
                    header_cmd.Parameters.AddWithValue("@filename", filename ?? "");
                    header_cmd.Fill(ds);
                    ds.Tables[1].Rows[0][0].ToString();
                    // The server's default data and log folders are used to relocate files. When
                    // either is empty, files restore to the paths stored in the backup.
                    string data_path = DatabaseServerInfo.ServerDefaultDataPath(conn);
                    string log_path = DatabaseServerInfo.ServerDefaultLogPath(conn);
                    foreach (DataRow row in ds.Tables[0].Rows)
                    {
                        // A foreign set stops the restore and returns 0. Sets earlier in the file
                        // have already been restored by then.
                        if (row["BackupDescription"].ToString() != DBDataLocation.backup_description_)
                        {
                            error = string.Format(Properties.Resources.dbdatalocation_invalid_backup_file, filename, ApplicationInfo.applicationName());
                            return 0;
                        }
                        string dbname = DatabaseNameValidator.ValidateDatabaseName(row["DatabaseName"].ToString());
                        if (dbname != null)
                        {
                            if (alias.Length == 0)
                            {
                                // The alias comes from the name of the first set that restores.
                                alias = row["BackupName"].ToString();
                            }
                            // FILE selects the set by its position in the file. REPLACE overwrites
                            // an existing database of the same name.
                            string sql = "RESTORE DATABASE " + dbname + " FROM DISK = @filename WITH FILE = " + row["Position"].ToString() + ", REPLACE";
                            if (data_path.Length > 0 && log_path.Length > 0)
                            {
                                DataSet filelist_ds = new DataSet();
                                AsyncSqlCommand filelist_cmd = new AsyncSqlCommand("RESTORE FILELISTONLY FROM DISK = @filename WITH FILE=" + row["Position"].ToString(), conn);
                                filelist_cmd.Parameters.AddWithValue("@filename", filename ?? "");
                                filelist_cmd.Fill(filelist_ds);
                                foreach (DataRow file_row in filelist_ds.Tables[0].Rows)
                                {
                                    if (file_row["Type"].ToString() == "D")
                                    {
                                        // Data files ("D") go to the default data folder as
                                        // <logical name>.mdf and log files ("L") to the default
                                        // log folder as <logical name>.ldf. Other file types get
                                        // no MOVE clause.
                                        sql = sql + ", MOVE " + sql_string_literal(file_row["LogicalName"]?.ToString()) + " TO " + sql_string_literal(data_path + "\\" + file_row["LogicalName"]?.ToString() + ".mdf");
                                    }
                                    else if (file_row["Type"].ToString() == "L")
                                    {
                                        sql = sql + ", MOVE " + sql_string_literal(file_row["LogicalName"]?.ToString()) + " TO " + sql_string_literal(log_path + "\\" + file_row["LogicalName"]?.ToString() + ".ldf");
                                    }
                                }
                            }
                            AsyncSqlCommand restore_cmd = new AsyncSqlCommand(sql + "", conn);
                            restore_cmd.Parameters.AddWithValue("@filename", filename ?? "");
                            restore_cmd.ExecuteNonQuery();
                            VeracodeWaldos.ChangeDatabaseForConnection(conn, dbname);
                            // After each restore, ownership passes to the fixed owner login. The
                            // application user is then dropped and recreated with db_owner
                            // membership by add_users.
                            AsyncSqlCommand changeowner_cmd = new AsyncSqlCommand("sys.sp_changedbowner", conn) { CommandType = CommandType.StoredProcedure };
                            changeowner_cmd.Parameters.AddWithValue("@loginame", "TelveTroFileCabinetCsDatabaseOwner");
                            changeowner_cmd.Parameters.AddWithValue("@map", "false");
                            changeowner_cmd.ExecuteNonQuery();
                            new AsyncSqlCommand("DROP USER TelveTroFileCabinetCsApplication", conn).ExecuteNonQuery();
                            add_users(conn);
                        }
                    }
                }
			}

			catch (Exception ex) 
			{ 
				error = ex.ToString();
				return 0;
			}
			return 1;
		}

		#endregion COM interface

		#region Private methods

		public static void lock_create_data_database(SqlConnection conn) {
			// TABLOCK with XLOCK takes an exclusive lock on the whole Database_Lock table. The
			// lock is held until the surrounding transaction ends.
			new AsyncSqlCommand("select * from Database_Lock with(tablock,xlock)", conn).ExecuteNonQuery();
		}

		private static string sql_string_literal(string value) {
			// Quotes a value as a T-SQL string literal by doubling embedded quotes. O'Brien
			// becomes 'O''Brien', and null becomes ''.
			return "'" + (value ?? "").Replace("'", "''") + "'";
		}

		private void add_users(SqlConnection conn) {
			// Creates the application user in the connection's current database, so callers switch
			// databases first. CREATE USER fails if the user already exists.
			new AsyncSqlCommand("CREATE USER TelveTroFileCabinetCsApplication", conn).ExecuteNonQuery();
			AsyncSqlCommand sprole_cmd = new AsyncSqlCommand("sys.sp_addrolemember", conn) {
				CommandType = CommandType.StoredProcedure
			};
			sprole_cmd.Parameters.AddWithValue("@rolename",   "db_owner");
			sprole_cmd.Parameters.AddWithValue("@membername", "TelveTroFileCabinetCsApplication");
			sprole_cmd.ExecuteNonQuery();
		}

		/// <summary>
		/// Every manifest resource is opened as a resource set. Entries whose key ends in
		/// __&lt;database_type&gt;_&lt;dbo_type&gt;.sql, or __all_&lt;dbo_type&gt;.sql for both
		/// database kinds, are collected and run in the order found. Unlike md5_dbo, no sort is
		/// applied.
		/// </summary>
		private void add_dbo(SqlConnection conn, string database_type, string dbo_type) {
			List<string> sql_queue = new List<string>();

			// Find all resources specific to the passed in database_type and dbo_type, add them to a list
			foreach (string resource_name in Assembly.GetExecutingAssembly().GetManifestResourceNames()) {
				ResourceSet resources = new ResourceSet(Assembly.GetExecutingAssembly().GetManifestResourceStream(resource_name));
				foreach (DictionaryEntry resource in resources) {
					string name = (string) resource.Key;
					if (name.EndsWith("__"
					                 + database_type + "_"
								     + dbo_type + ".sql")
						|| name.EndsWith("__all_" + dbo_type + ".sql")) {
						sql_queue.Add((string) resource.Value);
					}
				}
			}

			// Run all the needed SQL in the designated order
			foreach (string sql in sql_queue) {
				executeResource(conn, sql);
			}
		}

		/// <summary>
		/// Hashes the scripts of one object type for both database kinds together. Keys are sorted
		/// first so the hash does not depend on enumeration order. Each script is encoded as UTF-16
		/// before it is hashed. A key found in two resource files makes Dictionary.Add throw.
		/// </summary>
		private byte[] md5_dbo(string dbo_type) {
			// Find all resources specific to the passed in dbo_type, add them to a dictionary of key->value, where key is the resource name
			Dictionary<string, string> sql_dictionary = new Dictionary<string, string>();
			foreach (string resource_name in Assembly.GetExecutingAssembly().GetManifestResourceNames()) {
				ResourceSet resources = new ResourceSet(Assembly.GetExecutingAssembly().GetManifestResourceStream(resource_name));
				foreach (DictionaryEntry resource in resources) {
					string name = (string) resource.Key;
					if (name.EndsWith("__fcs_"  + dbo_type + ".sql")
						|| name.EndsWith("__fcsd_" + dbo_type + ".sql")
						|| name.EndsWith("__all_" + dbo_type + ".sql")) {
						sql_dictionary.Add(name, (string) resource.Value);
					}
				}
			}

			// Create a list of all resource names in the dictionary, ordered by resource name
			string[] sql_queue = new string[sql_dictionary.Count];
			sql_dictionary.Keys.CopyTo(sql_queue, 0);
			Array.Sort(sql_queue);

			// Write all resources to a stream
			MemoryStream stream = new MemoryStream();
			foreach (string sql in sql_queue) {
				UnicodeEncoding uniEncoding = new UnicodeEncoding();
				byte[] data = uniEncoding.GetBytes(sql_dictionary[sql]);
				stream.Write(data, 0, data.Length);
			}

			// Get MD5 hash of stream
			stream.Seek(0, SeekOrigin.Begin);
			MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
			return md5.ComputeHash(stream);
		}

		private void add_stateless_dbos(SqlConnection conn, string database_type) {
			// These four object types are the ones update_schema drops and rebuilds around update
			// scripts, and the hot refresh covers three of them.
			add_dbo(conn, database_type, "views");
			add_dbo(conn, database_type, "procedures");
			add_dbo(conn, database_type, "servicebroker");
			add_dbo(conn, database_type, "triggers");
		}

		private void executeResource(SqlConnection conn, string resourceName) {
			// The server does not understand GO, so the script text passed in resourceName is
			// split at lines starting with GO. "A\nGO\nB" runs A and B as separate batches, and
			// blank pieces are skipped.
			string[] statements = Regex.Split(resourceName, @"^\s*GO\b", RegexOptions.Multiline);
			foreach (string statement in statements) {
				if (statement.Trim().Length != 0)
					new AsyncSqlCommand(statement, conn).ExecuteNonQuery();
			}
		}

		private void add_schema_changes(SqlConnection conn, string from_version, string database_type) {
			SortedDictionary<string, List<string>> schemaupd_sql = new SortedDictionary<string, List<string>>();
			string program_db_version;
			schema_version(out program_db_version);

			// Find all resources specific to the passed in database_type, add them to a dictionary of key->value, where key is the version
			foreach (string resource_name in Assembly.GetExecutingAssembly().GetManifestResourceNames()) {
				ResourceSet resources = new ResourceSet(Assembly.GetExecutingAssembly().GetManifestResourceStream(resource_name));
				foreach (DictionaryEntry resource in resources) {
					string name = (string) resource.Key;
					if (name.EndsWith("__" + database_type + "_schemaupd.sql")
						|| name.EndsWith("__all_schemaupd.sql")) {
						// The version is taken from the start of the key.
						// "2008_1_0_2_x__fcs_schemaupd.sql" gives "2008.1.0.2". A key without that
						// prefix yields "", which never compares above from_version, so its script
						// is skipped.
						string version =
							Regex.Match(
								name,  @"^[1-9][0-9]{3}_[0-9]_[0-9]_[0-9]",
								RegexOptions.Multiline).Value;
						version = version.Replace('_', '.');
						// A script runs only if its version is above from_version and at or below
						// the program version. With from "2007.0.1.3", "2007.0.1.3" is excluded
						// and "2007.0.2.0" included.
						if ((string.CompareOrdinal(from_version, version) < 0)
							&& (string.CompareOrdinal(version, program_db_version) <= 0)) {
							if (!schemaupd_sql.ContainsKey(version)) {
								schemaupd_sql[version] = new List<string>();
                            }
							schemaupd_sql[version].Add((string) resource.Value);
						}
					}
				}
			}

			// Run the needed SQL in the order of the versions
			foreach (List<string> sql_list in schemaupd_sql.Values) {
				foreach (string sql in sql_list) {
					executeResource(conn, sql);
				}
			}
		}

		private void drop_stateless_dbos(SqlConnection conn) {
			string sql = Properties.Resources.drop_stateless_dbos_sql;
			// The drop script is optional, and a null resource skips the step.
			if (sql != null) {
				executeResource(conn, sql);
			}
		}

		private void database_property_all_ins_upd(SqlConnection conn, string user_name, string property_name, string property_value) {
			// Writes one named property through the index's insert-or-update procedure, tagged
			// with user, machine and assembly details.
			AsyncSqlCommand cmd = new AsyncSqlCommand("dp_Database_property_all_ins_upd", conn) { CommandType = CommandType.StoredProcedure };
			cmd.Parameters.AddWithValue("@user_name",               user_name);
			cmd.Parameters.AddWithValue("@machine_name",            System.Environment.MachineName);
			cmd.Parameters.AddWithValue("@client_application_name", "FileCabinet CS");
			cmd.Parameters.AddWithValue("@server_application_name", Assembly.GetCallingAssembly().FullName);
			cmd.Parameters.AddWithValue("@property_name", property_name);
			cmd.Parameters.AddWithValue("@value",         property_value);
			cmd.ExecuteNonQuery();
		}

		private void set_alias_property(SqlConnection conn, string user_name, string alias) {
			AsyncSqlCommand cmd = new AsyncSqlCommand("dp_Database_data_location_alias_ins_upd", conn) {
				CommandType = CommandType.StoredProcedure
			};
			cmd.Parameters.AddWithValue("@user_name", user_name);
			cmd.Parameters.AddWithValue("@machine_name", System.Environment.MachineName);
			cmd.Parameters.AddWithValue("@client_application_name", "FileCabinet CS");
			cmd.Parameters.AddWithValue("@server_application_name", Assembly.GetCallingAssembly().FullName);
			cmd.Parameters.AddWithValue("@alias", alias);
			cmd.ExecuteNonQuery();
		}

		private void set_version_property(SqlConnection conn, string user_name) {
			// Stores the program's schema version from the embedded text, the same value that
			// can_connect and update_schema compare against.
			Match match = Regex.Match(Properties.Resources._schema_version_txt, @"^([0-9.]+)", RegexOptions.Multiline);
			string version = match.Groups[1].ToString();
			AsyncSqlCommand cmd = new AsyncSqlCommand("dp_Database_version_ins_upd", conn) {
				CommandType = CommandType.StoredProcedure
			};
			cmd.Parameters.AddWithValue("@user_name", user_name);
			cmd.Parameters.AddWithValue("@machine_name", System.Environment.MachineName);
			cmd.Parameters.AddWithValue("@client_application_name", "FileCabinet CS");
			cmd.Parameters.AddWithValue("@server_application_name", Assembly.GetCallingAssembly().FullName);
			cmd.Parameters.AddWithValue("@version", version);
			cmd.ExecuteNonQuery();
		}

		private void set_data_database_property(SqlConnection conn, string user_name, string data_database) {
			AsyncSqlCommand cmd = new AsyncSqlCommand("dp_Database_Property_ins_upd", conn) {
				CommandType = CommandType.StoredProcedure
			};
			cmd.Parameters.AddWithValue("@db", data_database);
			cmd.Parameters.AddWithValue("@user_name", user_name);
			cmd.Parameters.AddWithValue("@machine_name", System.Environment.MachineName);
			cmd.Parameters.AddWithValue("@client_application_name", "FileCabinet CS");
			cmd.Parameters.AddWithValue("@server_application_name", Assembly.GetCallingAssembly().FullName);
			cmd.Parameters.AddWithValue("@property_name", "Data database created");
			cmd.Parameters.AddWithValue("@value", data_database);
			cmd.ExecuteNonQuery();
		}

		private void copy_database_properties(SqlConnection conn, string target_database) {
			AsyncSqlCommand cmd = new AsyncSqlCommand("dp_Database_Property_copy", conn) {
				CommandType = CommandType.StoredProcedure
			};
			cmd.Parameters.AddWithValue("@db", target_database);
			cmd.ExecuteNonQuery();
		}

		private SqlConnection open_connection(string server, out string error) {
            return open_connection(server, null, out error);
        }
		
		private SqlConnection open_connection(string instance, string database, out string error) {
			// On success error is empty, so callers can test both the null connection and
			// error.Length.
			error = "";

			//make sure instance doesn't contain malicious code to execute on the connection, as instance names are legally 
			//  allowed to have a ';' char in them, we need to go further and restrict the use of single and double quotes too
			if (instance.Contains(";") || instance.Contains("\"") || instance.Contains("'"))
			{
				error = Properties.Resources.dbdatalocation_invalid_instance_name;
				return null;
			}

			SqlConnection conn = null;

			// Transaction Binding=Explicit Unbind is added only when SQLConnector reports it can
			// be used.
			string connString = "Data Source=" + instance +
				   ";MultipleActiveResultSets=True;Connection Reset=true;Asynchronous Processing=true;user id=TelveTroFileCabinetCsDatabaseOwner" +
				   ";password=YOUR_DATABASE_PASSWORD;" +
				   (SQLConnector.canUseTransactionBinding() ? "Transaction Binding=Explicit Unbind;" : "");
			try 
			{
				conn = new SqlConnection(connString);

				conn.Open();
				if (database != null) {
					// The database name is checked against sys.databases before ChangeDatabase. A
					// missing database yields null and a localized message naming the database and
					// instance, rather than an exception.
					var cmd = new AsyncSqlCommand("SELECT 1 FROM [sys].[databases] WHERE [name]=@name", conn);
					cmd.Parameters.AddWithValue("@name", database);
					if (cmd.ExecuteScalar() == null) {
						error = String.Format(Properties.Resources.dbdatalocation_invalid_database, database, instance);
						conn = null;
					}

					if (conn != null)
					{
						conn.ChangeDatabase(database);
					}
				}
			}
			catch (Exception ex) 
			{ 
				conn  = null; 
				error = ex.ToString();
			}

            // Any connection not left open is also reported as null, so callers only ever receive
            // an open connection.
            if (conn != null && conn.State != ConnectionState.Open)
            {
                conn = null;
            }
			return conn;
		}

		/// <summary>
		/// {2} is either empty or the size clause, which ends in its own comma so the FILEGROWTH
		/// clause follows correctly.
		/// </summary>
		private readonly string _alterDBCommandString = @"ALTER DATABASE {0} MODIFY FILE (NAME = {1},{2} FILEGROWTH = {3}MB)";
		private readonly string _alterSizeCommandString = @" SIZE = {0}MB,";
		private void alter_database_settings(SqlConnection conn, string database, int database_init_file_size_mb, int database_file_growth_mb, int logfile_init_file_size_mb, int logfile_file_growth_mb) {
			// Sizes in sys.database_files are counted in 8 KB pages. The data file's logical name
			// is expected to equal the database name, and the log's to be the name plus "_log".
			AsyncSqlCommand cmd = new AsyncSqlCommand("SELECT name, size FROM [" + database + "].sys.database_files", conn);
			int loadedDBSizeMB = 0;
			int loadedLogSizeMB = 0;
			string logName = database + "_log";
			using (SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.SingleResult))
			{
			    try
			    {
			        // Reading stops once both files are found. A file not found keeps size 0, so
			        // the SIZE clause is then always included.
			        while ((loadedDBSizeMB == 0 || loadedLogSizeMB == 0) && dr.Read())
			        {
			            string name = dr.GetString(0);
			            if (String.Compare(name, database, true) == 0)
			            {
			                loadedDBSizeMB = dr.GetInt32(1);
			            }
			            else if (String.Compare(name, logName, true) == 0)
			            {
			                loadedLogSizeMB = dr.GetInt32(1);
			            }
			        }
			    }
			    catch (Exception)
			    {
					//since the DB has been created, and the rest of this method is non-essential, eat any exceptions here.
			    }
			}
				
			// 1024 pages give 1024*8/1024 = 8 MB, not below 8, so SIZE is omitted. 512 pages give
			// 4 MB, so SIZE = 8MB is added. MODIFY FILE cannot shrink a file, so a smaller target
			// is never sent.
			new AsyncSqlCommand(string.Format(_alterDBCommandString, database,database, loadedDBSizeMB * 8 /*each page is 8k*/ / 1024/*from kB to mB*/ < database_init_file_size_mb ? string.Format(_alterSizeCommandString, database_init_file_size_mb) : "", database_file_growth_mb), conn).ExecuteNonQuery();
			new AsyncSqlCommand(string.Format(_alterDBCommandString, database,logName,   loadedLogSizeMB * 8 /*each page is 8k*/ / 1024/*from kB to mB*/ < logfile_init_file_size_mb ?  string.Format(_alterSizeCommandString, logfile_init_file_size_mb) : "", logfile_file_growth_mb), conn).ExecuteNonQuery();
			// Simple recovery mode is set for every database configured here.
			new AsyncSqlCommand("ALTER DATABASE " + database + " SET RECOVERY SIMPLE ", conn).ExecuteNonQuery();
		}

		private string get_space_used_string(SqlConnection conn) {
			StringBuilder strb = new StringBuilder();
			DataSet result = new DataSet();
			// sp_spaceused returns two result sets: the first holds name, size and unallocated
			// space, and the second holds reserved, data, index and unused space. Each is
			// formatted only if present.
			new AsyncSqlCommand("exec sp_spaceused", conn).Fill(result);
			// Format results
			if (result.Tables.Count > 0 && result.Tables[0].Rows.Count > 0)
			{
				DataRow row = result.Tables[0].Rows[0];
				strb.Append("database_name: "
					  + row[0]
					  + "\r\ndatabase_size: "
					  + row[1]
					  + "\r\nunallocated space: "
					  + row[2]
					  + "\r\n");
			}
			if (result.Tables.Count > 1 && result.Tables[1].Rows.Count > 0)
			{
				DataRow row = result.Tables[1].Rows[0];
				strb.Append("reserved: "
					  + row[0]
					  + "\r\ndata: "
					  + row[1]
					  + "\r\nindex_size: "
					  + row[2]
					  + "\r\nunused: "
					  + row[3]
					  + "\r\n");
			}
			return strb.ToString();
		}

		private string db_schema_version(SqlConnection conn)
		{
			string sql = "dp_Database_version_get";
			AsyncSqlCommand cmd = new AsyncSqlCommand(sql, conn) 
			{
				CommandType = CommandType.StoredProcedure
			};
			object return_value = cmd.ExecuteScalar();
			if (return_value != null)
			{
				// A NULL value comes back as DBNull, whose ToString gives "", the same result as a
				// missing row.
				return return_value.ToString();
			}
			return "";
		}

		private string schemaCheck_hotSchemaMd5Property(string dbo_type) {
			// Builds property names such as "HotSchema MD5:views". The paired Build/Rev name holds
			// the assembly version that last wrote the hash.
			return "HotSchema MD5:" + dbo_type;
		}

		private string schemaCheck_hotSchemaBRevProperty(string dbo_type) {
			return "HotSchema Build/Rev:" + dbo_type;
		}

		private string schemaCheck_dbVersion(SqlConnection indexConn, string dbo_type, string dbProperty) {
			// TABLOCKX with HOLDLOCK keeps the property table exclusively locked until the
			// transaction ends, so concurrent refresh checks serialize.
			AsyncSqlCommand cmd = new AsyncSqlCommand(@"SELECT [property_value] FROM [Database_Property] WITH(TABLOCKX,HOLDLOCK) WHERE [property_name]=@property_name", indexConn);
			cmd.Parameters.AddWithValue("@property_name", dbProperty);
			object value = cmd.ExecuteScalar();
			// A missing or non-string value falls back to fixed defaults: set hash strings for the
			// procedures, triggers and views MD5 properties, "2006.1.0.0" for their Build/Rev
			// properties, and "" for anything else.
			if ((value == null) || (value.GetType() != typeof(System.String))) {
				if (dbProperty == schemaCheck_hotSchemaMd5Property("procedures")) {
					value = "2155a23cc39a1ae644000d841a9fd0c0";
				} else if (dbProperty == schemaCheck_hotSchemaMd5Property("triggers")) {
					value = "53f6d8910350e4a552602c1664d32700";
				} else if (dbProperty == schemaCheck_hotSchemaMd5Property("views")) {
					value = "00000000000000000000000000000000";
				} else if ((dbProperty == schemaCheck_hotSchemaBRevProperty("procedures"))
					       || (dbProperty == schemaCheck_hotSchemaBRevProperty("triggers"))
					       || (dbProperty == schemaCheck_hotSchemaBRevProperty("views"))) {
					value = "2006.1.0.0";
				} else {
					value = "";
				}
			}
			return value.ToString();
		}

		private bool schemaCheck_hotRefreshNeeded(SqlConnection indexConn, string dbo_type) {
			string current_md5 = schemaCheck_dbVersion(indexConn, dbo_type, schemaCheck_hotSchemaMd5Property(dbo_type));
			string build_rev = schemaCheck_dbVersion(indexConn, dbo_type, schemaCheck_hotSchemaBRevProperty(dbo_type));
			StringBuilder build_md5 = new StringBuilder();
			foreach (byte b in md5_dbo(dbo_type)) {
				build_md5.AppendFormat("{0:x2}", b);
			}
			Version szBuildRev = Assembly.GetExecutingAssembly().GetName().Version;
			// A refresh is needed only when the stored hash differs from the built-in scripts and
			// the stored build is older than the running assembly. A newer client with identical
			// scripts, or an older client, leaves objects alone. A stored build that is not a
			// version string makes the Version constructor throw.
			if ((build_md5.ToString() != current_md5)
				&& (new Version(build_rev).CompareTo(szBuildRev) < 0)) {
				return true;
			}
			return false;
		}

		private void schemaCheck_hotRefresh(SqlConnection indexConn, string user_name) {
			string[] dbo_types = { "views", "procedures", "triggers" };
			bool update_needed = false;
			// All three types are checked, with no short-circuit, before any work starts.
			foreach (string dbo_type in dbo_types) {
				update_needed |= schemaCheck_hotRefreshNeeded(indexConn, dbo_type);
			}
			if (update_needed) {
				using (TransactionScope tx = new TransactionScope(TransactionScopeOption.Required, SQLConnector.TransactionTimeSpan_)) {
					// A separate connection runs the refresh inside its own transaction. Once a
					// connection has been opened, its ConnectionString normally omits the
					// password, so the password is appended again.
					using (SqlConnection conn = new SqlConnection(indexConn.ConnectionString + ";password=YOUR_DATABASE_PASSWORD;")) {
						conn.Open();
						conn.ChangeDatabase(indexConn.Database);

						foreach (string dbo_type in dbo_types) {
							// Each type is rechecked inside the transaction, where the locking
							// read in schemaCheck_dbVersion holds the property table. Index
							// scripts run first, then data scripts in each listed database, then
							// the connection returns to the index to record the new properties.
							if (schemaCheck_hotRefreshNeeded(conn, dbo_type)) {
								DataSet ds = new DataSet();
								new AsyncSqlCommand("select * from mtf_Database_data_list_get()", conn).Fill(ds);

								add_dbo(conn, "fcs", dbo_type);
								foreach (DataRow row in ds.Tables[0].Rows) {
									conn.ChangeDatabase(row[0].ToString());
									add_dbo(conn, "fcsd", dbo_type);
								}

								conn.ChangeDatabase(indexConn.Database);
								schemaCheck_set_properties(conn, user_name, dbo_type);
							}
						}
						
						tx.Complete();
					}
				}
			}
		}

		private void schemaCheck_set_properties(SqlConnection conn, string user_name, string dbo_type) {
			StringBuilder build_md5 = new StringBuilder();
			// Each hash byte is written as two lowercase hex digits, giving 32 characters for MD5.
			// This matches the format schemaCheck_hotRefreshNeeded compares.
			foreach (byte b in md5_dbo(dbo_type)) {
				build_md5.AppendFormat("{0:x2}", b);
			}
			database_property_all_ins_upd(conn, user_name,
				schemaCheck_hotSchemaMd5Property(dbo_type),
				build_md5.ToString()
			);
			database_property_all_ins_upd(conn, user_name,
				schemaCheck_hotSchemaBRevProperty(dbo_type),
				Assembly.GetExecutingAssembly().GetName().Version.ToString()
			);
		}

		#endregion Private methods
	}
}
