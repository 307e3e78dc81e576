/*
 * Adds SqlCommand helpers that read or replace a SQL Server extended property on the caller's
 * command, and that run a long non-query while reporting progress and honouring cancellation. Both
 * public progress methods build a percent function and hand it to the private overload. That
 * overload starts the command asynchronously, polls once a second and cancels the command on any
 * failure. One percent source asks the server for the session's percent_complete; the other
 * extrapolates from an estimated duration.
 */
using TelveTro.Common;
using TelveTro.Common.SchemaUpdateTools;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;

namespace TelveTro.PracticeSchema.Online
{
	internal static class SqlCommandExtensions
	{
		/// <summary>
		/// Returns null when no property matches or its value is not a string, since ExecuteScalar
		/// yields null for no row and the as cast turns DBNull and other types into null.
		/// </summary>
		public static string GetExtendedProperty(this SqlCommand command, string name, string level0type, string level0name, string level1type, string level1name, string level2type, string level2name)
		{
			var totalParameters = command.Parameters;
			var totalCommandType = command.CommandType;
			command.CommandType = CommandType.Text;
			totalParameters.Clear();
			totalParameters.Add("@name", SqlDbType.NVarChar, 128).Value = name;
			// A null level argument is sent as SQL NULL, which fn_listextendedproperty takes as
			// that level being unused.
			totalParameters.Add("@level0type", SqlDbType.VarChar, 128).Value = level0type ?? (object)DBNull.Value;
			totalParameters.Add("@level0name", SqlDbType.NVarChar, 128).Value = level0name ?? (object)DBNull.Value;
			totalParameters.Add("@level1type", SqlDbType.VarChar, 128).Value = level1type ?? (object)DBNull.Value;
			totalParameters.Add("@level1name", SqlDbType.NVarChar, 128).Value = level1name ?? (object)DBNull.Value;
			totalParameters.Add("@level2type", SqlDbType.VarChar, 128).Value = level2type ?? (object)DBNull.Value;
			totalParameters.Add("@level2name", SqlDbType.NVarChar, 128).Value = level2name ?? (object)DBNull.Value;

			command.CommandText = @"SELECT value FROM fn_listextendedproperty(
	@name
	, @level0type
	, @level0name
	, @level1type
	, @level1name
	, @level2type
	, @level2name)";
			var result = command.ExecuteScalar() as string;
			// Parameters are cleared and the command type restored so the caller can reuse the
			// command; CommandText still holds this query.
			totalParameters.Clear();
			command.CommandType = totalCommandType;
			return result;
		}

		public static void SetExtendedProperty(this SqlCommand command, string name, string value, string level0type, string level0name, string level1type, string level1name, string level2type, string level2name)
		{
			var totalParameters = command.Parameters;
			var totalCommandType = command.CommandType;
			command.CommandType = CommandType.Text;
			totalParameters.Clear();
			totalParameters.Add("@name", SqlDbType.NVarChar, 128).Value = name;
			totalParameters.Add("@value", SqlDbType.Variant).Value = value;
			totalParameters.Add("@level0type", SqlDbType.VarChar, 128).Value = level0type ?? (object)DBNull.Value;
			totalParameters.Add("@level0name", SqlDbType.NVarChar, 128).Value = level0name ?? (object)DBNull.Value;
			totalParameters.Add("@level1type", SqlDbType.VarChar, 128).Value = level1type ?? (object)DBNull.Value;
			totalParameters.Add("@level1name", SqlDbType.NVarChar, 128).Value = level1name ?? (object)DBNull.Value;
			totalParameters.Add("@level2type", SqlDbType.VarChar, 128).Value = level2type ?? (object)DBNull.Value;
			totalParameters.Add("@level2name", SqlDbType.NVarChar, 128).Value = level2name ?? (object)DBNull.Value;

			// Dropping an existing property first turns the add into an upsert, as
			// sp_addextendedproperty fails on a name that already exists.
			command.CommandText = @"IF(EXISTS(SELECT * FROM fn_listextendedproperty(
	@name
	, @level0type
	, @level0name
	, @level1type
	, @level1name
	, @level2type
	, @level2name)))
BEGIN
	EXEC sp_dropextendedproperty 
		@name = @name
		, @level0type = @level0type
		, @level0name = @level0name
		, @level1type = @level1type
		, @level1name = @level1name
		, @level2type = @level2type
		, @level2name = @level2name
END

EXEC sp_addextendedproperty 
	@name = @name
	, @value = @value
	, @level0type = @level0type
	, @level0name = @level0name
	, @level1type = @level1type
	, @level1name = @level1name
	, @level2type = @level2type
	, @level2name = @level2name
";
			command.ExecuteNonQuery();
			totalParameters.Clear();
			command.CommandType = totalCommandType;
		}

		public static int ExecuteNonQueryWithProgressReport(this SqlCommand workerCommand, string text,
			Action<int, string> reportProgress, Func<bool> cancelRequested, ILanguageProvider languageProvider, IFormatProvider formatProvider)
		{
			var workerConnection = workerCommand.Connection;
			var connectionBuilder = new SqlConnectionStringBuilder(workerConnection.ConnectionString);

			reportProgress(-1, text);

			// If either AsynchronousProcessing or PersistSecurityInfo aren't set, then the status command won't work.
			// In such a case the command is executed without a status connection.
			if (!connectionBuilder.AsynchronousProcessing || !connectionBuilder.PersistSecurityInfo)
				return workerCommand.ExecuteNonQuery();

			// Progress is read through a separate connection built from the same connection
			// string, because the worker's own connection is busy with the running command.
			using (var statusConnection = new SqlConnection(connectionBuilder.ToString()))
			{
				using (var statusCommand = statusConnection.CreateCommand())
				{
					statusConnection.Open();

					Func<long, int> calculatePercent = elapsedMilliseconds =>
					{
						// When the request has ended there is no row, so null and values of zero
						// or below give 0 and the caller reports the bare text; a value of 42.6
						// rounds to 43.
						var percentComplete = statusCommand.ExecuteScalar();
						if (percentComplete != null)
						{
							var percentCompleteSingle = Convert.ToSingle(percentComplete, CultureInfo.InvariantCulture);
							if (percentCompleteSingle > 0)
								return Convert.ToInt32(percentCompleteSingle);
						}
						return 0;
					};

					// The session id is read on the worker connection, with its transaction,
					// before the worker command starts, so the status query can later target
					// exactly that request.
					statusCommand.Connection = workerCommand.Connection;
					statusCommand.Transaction = workerCommand.Transaction;
					statusCommand.CommandTimeout = workerCommand.CommandTimeout;
					statusCommand.CommandText = "SELECT @@SPID;";
					var sessionId = (short)statusCommand.ExecuteScalar();

					statusCommand.Connection = statusConnection;
					statusCommand.Transaction = null;
					statusCommand.Parameters.Add(new SqlParameter("@session_id", SqlDbType.SmallInt)).Value = sessionId;
					statusCommand.CommandText = "select percent_complete from sys.dm_exec_requests where session_id = @session_id";

					return workerCommand.ExecuteNonQueryWithProgressReport(text, reportProgress, cancelRequested, calculatePercent, languageProvider, formatProvider);
				}
			}
		}

		public static int ExecuteNonQueryWithEstimatedProgressReport(this SqlCommand workerCommand, string text,
			Action<int, string> reportProgress, Func<bool> cancelRequested, long estimatedMilliseconds, ILanguageProvider languageProvider, IFormatProvider formatProvider)
		{
			// Example: an estimate of 60000 ms at 15000 ms elapsed gives 1500000 / 60000 = 25;
			// past the estimate the divisor becomes the elapsed time, so the result stays at 100.
			Func<long, int> calculatePercent = elapsedMilliseconds =>
				Convert.ToInt32(checked(elapsedMilliseconds * 100) / Math.Max(estimatedMilliseconds, elapsedMilliseconds));

			return workerCommand.ExecuteNonQueryWithProgressReport(text, reportProgress, cancelRequested, calculatePercent, languageProvider, formatProvider);
		}

		private static int ExecuteNonQueryWithProgressReport(this SqlCommand workerCommand, string text,
			Action<int, string> reportProgress, Func<bool> cancelRequested, Func<long, int> calculatePercent, ILanguageProvider languageProvider, IFormatProvider formatProvider)
		{
			var stopwatch = Stopwatch.StartNew();
			var workerConnection = workerCommand.Connection;
			var connectionBuilder = new SqlConnectionStringBuilder(workerConnection.ConnectionString);

			reportProgress(-1, text);

			// Without AsynchronousProcessing BeginExecuteNonQuery cannot be used, so the command
			// runs synchronously with no progress or cancellation.
			if (!connectionBuilder.AsynchronousProcessing)
				return workerCommand.ExecuteNonQuery();

			var result = workerCommand.BeginExecuteNonQuery();
			try
			{
				// WaitOne returns true as soon as the command finishes, ending the loop; otherwise
				// each second checks for cancellation and reports progress.
				while (!result.IsCompleted && !result.AsyncWaitHandle.WaitOne(1000))
				{
					if (cancelRequested())
						throw new DatabaseUpdateCanceledException { Kind = DatabaseUpdateCanceledExceptionKind.UpdateCanceled };

					var percent = calculatePercent(stopwatch.ElapsedMilliseconds);
					// The percent is passed to FormatPercent as a fraction, so 25 becomes 0.25.
					if (percent > 0)
						reportProgress(percent, StringFormatter.Format(OnlineStrings.SqlCommandExtensions_PercentComplete(languageProvider.Language), new[] { Formatter.FormatPercent((decimal)percent / 100, formatProvider), text }));
					else
						reportProgress(percent, text);
				}
			}
			catch (DatabaseUpdateCanceledException)
			{
				// The running server command is cancelled before rethrowing so it does not keep
				// executing after control leaves.
				workerCommand.Cancel();
				throw;
			}
			catch (Exception)
			{
				workerCommand.Cancel();
				throw;
			}

			// EndExecuteNonQuery returns the affected row count and rethrows any error the server
			// raised.
			return workerCommand.EndExecuteNonQuery(result);
		}
	}
}
