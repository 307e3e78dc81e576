/*
 * Brings practice databases up to the current schema and creates new ones. Update checks
 * NeedsUpdate twice, first with the caller's settings and again on a connection with standardized
 * settings. It then runs DatabaseUpdater inside a local operation that the current
 * BlockingExecutor runs, or that runs inline with console progress when nothing started it.
 * CreateDatabase issues CREATE and ALTER DATABASE, runs the create script in one transaction,
 * commits, and then calls Update to bring the new catalog current. On any exception it drops the
 * catalog.
 */
using System;
using System.Data;
using System.Data.Common;
using System.IO;
using System.Threading;
using TelveTro.PracticeSchema.TableModules;
using System.Data.SqlClient;
using TelveTro.Common;

namespace TelveTro.PracticeSchema.Online
{
	internal static class DatabaseUpdateHelper
	{
		public static bool Update(SqlConnectionStringBuilder builder, string userName, ILanguageProvider languageProvider, IFormatProvider formatProvider) => Update(builder, userName, DatabaseUpdateReason.Normal, languageProvider, formatProvider);

		private static bool Update(SqlConnectionStringBuilder connectionString, string userName, DatabaseUpdateReason reason, ILanguageProvider languageProvider, IFormatProvider formatProvider)
		{
			var environment = new UpdateEnvironment(BrandManager.GetProductName(languageProvider.Language), BrandManager.BrandId);
			using (SqlConnection connection = new SqlConnection(connectionString.ToString()))
			{
				connection.Open();
				if (!DatabaseUpdater.NeedsUpdate(connection, environment))
				{
					return false;
				}
			}

			// create a new connection with standardized settings
			connectionString.Pooling = false;
			// These settings are written into the caller's builder, so the caller sees them after
			// the call.
			connectionString.PersistSecurityInfo = true;
			connectionString.AsynchronousProcessing = true;
			connectionString.ConnectTimeout = environment.ExtendedSqlCommandTimeoutSeconds;
			
			using (SqlConnection connection = new SqlConnection(connectionString.ToString()))
			{
				connection.Open();
				if (!DatabaseUpdater.NeedsUpdate(connection, environment))
				{
					return false;
				}

				// wait for updater to block
				CancellationTokenSource cts = new CancellationTokenSource();
				bool updated = false;
				Exception? exception = null;
				int operationStarted = 0;
				int operationEnded = 0;
				void operation(ReportProgress report)
				{
					// The counters let the code after the executor call tell what happened: 0
					// starts means the operation never ran, and any end count other than exactly 1
					// means it did not finish before Invoke returned.
					if (Interlocked.Increment(ref operationStarted) > 1)
					{
						throw new InvalidOperationException("The update operation was started multiple times.");
					}
					try
					{
						var updater = new DatabaseUpdater(connection, userName, reason, environment, (percentComplete, statusMessage) => report(percentComplete, statusMessage), () => cts.IsCancellationRequested, languageProvider, formatProvider);
						updated = updater.Update(false);
					}
					catch (Exception ex)
					{
						// The exception is kept so that it is rethrown below even if the executor
						// does not pass it on.
						exception = ex;
						throw;
					}
					finally
					{
						Interlocked.Increment(ref operationEnded);
					}
				}
				BlockingExecutor.Current?.Invoke(operation, cts);

				// display simple progress report
				string? lastMessage = null;
				int lastPercent = 0;
				// When there is no current executor, or the executor did not start the operation,
				// it runs on this thread and prints a line only when the percent or the message
				// changes.
				if (operationStarted == 0)
				{
					operation((percentComplete, statusMessage) =>
					{
						if (lastPercent != percentComplete || lastMessage != statusMessage)
						{
							Console.WriteLine("{0}%: {1}", percentComplete, statusMessage);
							lastPercent = percentComplete;
							lastMessage = statusMessage;
						}
					});
				}

				if (operationEnded != 1)
				{
					throw new InvalidOperationException("The update operation needs to block while executing.");
				}

				if (exception != null)
				{
					switch (exception)
					{
						// A failed database check surfaces as DatabaseFileIntegrityException with
						// the same message and inner exception.
						case DatabaseCheckFailedException de:
							throw new DatabaseFileIntegrityException(exception.Message, exception.InnerException);
						default:
							throw exception;
					}
				}
				return updated;
			}
		}

		/// <summary>
		/// Creates a new catalog, runs the create script on it and updates it to the current schema
		/// </summary>
		/// <param name="newCatalogName">The name of the catalog to create.</param>
		public static void CreateDatabase(string newCatalogName, SqlConnection connection, string defaultDataPath, string defaultLogPath, ILanguageProvider languageProvider, IFormatProvider formatProvider, bool isManagedInstance = true)
		{
			using SqlCommand command = new SqlCommand();
			command.CommandTimeout = AppConfigFile.ExtendedSqlCommandTimeoutSeconds;
			command.Connection = connection;
			command.CommandType = CommandType.Text;
			// Closing brackets are doubled, so a]b becomes [a]]b].
			string quotedCatalogName = QuoteIdentifier(newCatalogName);

			string createSql = StringFormatter.Format(
				@"CREATE DATABASE
        {0}", quotedCatalogName);
			// File names, sizes and growth are given only outside a managed instance, and quotes
			// in the paths are doubled for the SQL string literal.
			if (!isManagedInstance)
			{
				createSql += StringFormatter.Format(
						@"
ON
PRIMARY (
        NAME = PracticeCsData
        , FILENAME = '{0}.mdf'
        , SIZE = 15 MB
        , MAXSIZE = UNLIMITED
        , FILEGROWTH = 10 %
)
LOG ON (
        NAME = PracticeCsLog
        , FILENAME = '{1}_log.ldf'
        , SIZE = 10 MB
        , MAXSIZE = UNLIMITED
        , FILEGROWTH = 100 MB
)", Path.Combine(defaultDataPath, newCatalogName).Replace("'", "''"), Path.Combine(defaultLogPath, newCatalogName).Replace("'", "''"));
			}
			// The case-sensitive, accent-sensitive collation applies to both forms of the
			// statement.
			command.CommandText = createSql + @"
COLLATE
        Latin1_General_CS_AS";
			command.ExecuteNonQuery();

			// set db options
			try
			{
				command.CommandText = StringFormatter.Format(
						@"ALTER DATABASE
        {0}
SET
          ANSI_NULLS              ON
        , ANSI_PADDING            ON
        , ANSI_WARNINGS           ON
        , ARITHABORT              ON
        , CONCAT_NULL_YIELDS_NULL ON
        , QUOTED_IDENTIFIER       ON
        , NUMERIC_ROUNDABORT      OFF
" + (!isManagedInstance ? ", AUTO_CLOSE OFF" : "") + @"
        , AUTO_CREATE_STATISTICS  ON
        , AUTO_SHRINK             OFF
        , AUTO_UPDATE_STATISTICS  ON
" + (!isManagedInstance ? ", RECOVERY SIMPLE" : ""), quotedCatalogName);

				command.ExecuteNonQuery();

				command.CommandText = "USE " + quotedCatalogName;
				command.ExecuteNonQuery();

				// add roles
				command.CommandText = "execute sp_addrole 'practice_reporter'";
				command.ExecuteNonQuery();

				command.CommandText = "execute sp_addrole 'practice_trusted_service'";
				command.ExecuteNonQuery();

				// #tmpErrors lives for the session, so it records a failed transaction across the
				// separate batches that follow on this connection.
				command.CommandText = @"IF EXISTS (SELECT * FROM tempdb..sysobjects WHERE id=OBJECT_ID('tempdb..#tmpErrors')) DROP TABLE #tmpErrors";
				command.ExecuteNonQuery();

				command.CommandText = "CREATE TABLE #tmpErrors (Error int)";
				command.ExecuteNonQuery();

				command.CommandText = @"SET XACT_ABORT ON";
				command.ExecuteNonQuery();

				command.CommandText = @"SET TRANSACTION ISOLATION LEVEL SERIALIZABLE";
				command.ExecuteNonQuery();

				command.CommandText = @"BEGIN TRANSACTION";
				command.ExecuteNonQuery();

				DatabaseUpdater.ExecuteCreateScript(command);

				command.CommandText = @"IF @@ERROR<>0 AND @@TRANCOUNT>0 ROLLBACK TRANSACTION";
				command.ExecuteNonQuery();

				// If the script's transaction was rolled back, a row is recorded and a new
				// transaction is begun so that the next ROLLBACK has one to end.
				command.CommandText = @"IF @@TRANCOUNT=0 BEGIN INSERT INTO #tmpErrors (Error) SELECT 1 BEGIN TRANSACTION END";
				command.ExecuteNonQuery();

				command.CommandText = @"IF EXISTS (SELECT * FROM #tmpErrors) ROLLBACK TRANSACTION";
				command.ExecuteNonQuery();

				command.CommandText = @"select @@TRANCOUNT";
				var tranCount = command.ExecuteScalar();
				// A count of 0 means the work was rolled back, and the method then returns without
				// committing, updating or dropping the catalog.
				if ((int)tranCount > 0)
				{
					command.CommandText = @"COMMIT TRANSACTION";
					command.ExecuteNonQuery();
					// The schema update runs on its own connection to the new catalog, as user
					// ADMIN with reason NewFirm.
					Update(new SqlConnectionStringBuilder(connection.ConnectionString) { InitialCatalog = newCatalogName }, "ADMIN", DatabaseUpdateReason.NewFirm, languageProvider, formatProvider);
				}
			}
			catch (Exception)
			{
				// handle cleanup in the event of exception to avoid leaving behind incompletely generated database
				command.CommandText = "use tempdb";
				command.ExecuteNonQuery();
				command.CommandText = "drop database " + quotedCatalogName;
				command.ExecuteNonQuery();
				throw;
			}
		}

		// Wraps a database name in brackets so it can be used safely in SQL text
		private static string QuoteIdentifier(string name) => "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
	}
}
