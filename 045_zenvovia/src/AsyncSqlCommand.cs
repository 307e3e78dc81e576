/*
 * Runs SQL commands asynchronously and polls for completion, so that after 30 seconds a worker
 * thread can show a warning form that lets the user cancel the query. Outside an ambient
 * transaction each execute method first lowers the session's deadlock priority, retries when SQL
 * Server reports error 1205, and restores the earlier priority in a finally block. ExecuteScalar
 * is built on ExecuteReader. A cancelled query makes ExecuteReader return null and ExecuteNonQuery
 * return 0, and the cancel choice travels back from the form thread in an AsyncThreadParameter.
 */
using System;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using System.Threading;
using System.Windows.Forms;
using System.Transactions;

namespace zenvovia
{
	/// <summary>
	/// Carries the command and its pending result into thread_proc and brings the user's cancel
	/// choice back; waitForCompletion reads cancelled only after that thread has ended.
	/// </summary>
	public class AsyncThreadParameter
	{
		public AsyncThreadParameter(AsyncSqlCommand cmd, IAsyncResult result) { m_sqlcmd = cmd; m_async_result = result; }
		private AsyncSqlCommand m_sqlcmd;
		private IAsyncResult m_async_result;
		private bool m_cancelled;
		public AsyncSqlCommand sqlCommand { get { return m_sqlcmd; } }
		public IAsyncResult asyncResults { get { return m_async_result; } }
		public bool cancelled
		{
			get { return m_cancelled; }
			set { m_cancelled = value; }
		}
	}

	/// <summary>
	/// Wraps a SqlCommand, running it asynchronously so that long running queries can be cancelled by the user.
	/// This is not thread safe.
	/// </summary>
	public class AsyncSqlCommand : IDisposable, IEquatable<AsyncSqlCommand>
	{
		public AsyncSqlCommand(string cmdText, SqlConnection connection)
		{
			m_sqlcmd = new SqlCommand(cmdText, connection);
			m_sqlcmd.CommandTimeout = 0;		// wait until the query finishes, no time limit
		}

		public SqlConnection Connection
		{
			get { return m_sqlcmd.Connection; }
			set { m_sqlcmd.Connection = value; }
		}
		public string CommandText
		{
			get { return m_sqlcmd.CommandText; }
			set { m_sqlcmd.CommandText = value; }
		}
		public CommandType CommandType
		{
			get { return m_sqlcmd.CommandType; }
			set { m_sqlcmd.CommandType = value; }
		}
		public SqlParameterCollection Parameters
		{
			get { return m_sqlcmd.Parameters; }
		}
		public Object ExecuteScalar()
		{
			Object result = null;
			// SingleRow limits the reader to one row; a null reader means the user cancelled, and
			// a result with no rows also yields null.
			SqlDataReader paramQueryResults = ExecuteReader(CommandBehavior.SingleRow);
			if (null == paramQueryResults)
				return result;
			if (paramQueryResults.Read())
				result = paramQueryResults[0];
			paramQueryResults.Close();
			return result;
		}
		public int ExecuteNonQuery()
		{
			m_timeStarted = DateTime.Now;

			// Inside an ambient transaction the priority is left alone and a deadlock is rethrown
			// rather than retried.
			bool outsideTransaction = (null == Transaction.Current);
			SqlCommand restorePriority = null;
			try
			{
				if (outsideTransaction)
					restorePriority = lowerDeadlockPriority(m_sqlcmd.Connection);

				// Loops only to retry error 1205; each pass returns, breaks after a cancel, or
				// throws.
				while (true)
				{
					try
					{
						long start = FileCabinet_Counters.begin_sql();
						IAsyncResult async_result = m_sqlcmd.BeginExecuteNonQuery();
						bool completed = waitForCompletion(async_result);
						FileCabinet_Counters.end_sql(start);
						if(completed)
							return m_sqlcmd.EndExecuteNonQuery(async_result);
						break;
									// A return in the try statement will trigger the get results once we've lowered priority again
					}
					catch (SqlException deadlock_err)
					{
						if (deadlock_err.Number != 1205)
							throw deadlock_err;
						if (!outsideTransaction)
							throw deadlock_err;
					}
				}
			}
			finally
			{
				if (null != restorePriority)
					restorePriority.ExecuteNonQuery();
			}
			// Reached only after a cancel, once the finally block has restored the priority.
			return 0;
		}
		public SqlDataReader ExecuteReader(CommandBehavior behavior)
		{
			m_timeStarted = DateTime.Now;

			bool outsideTransaction = (null == Transaction.Current);
			SqlCommand restorePriority = null;
			try
			{
				if (outsideTransaction)
					restorePriority = lowerDeadlockPriority(m_sqlcmd.Connection);

				while (true)
				{
					try
					{
						long start = FileCabinet_Counters.begin_sql();
						IAsyncResult async_result = m_sqlcmd.BeginExecuteReader(behavior);
						bool completed = waitForCompletion(async_result);
						FileCabinet_Counters.end_sql(start);
						if (completed)
							return m_sqlcmd.EndExecuteReader(async_result);
						break;
									// A return in the try statement will trigger the get results once we've lowered priority again
					}
					catch (SqlException deadlock_err)
					{
						if (deadlock_err.Number != 1205)
							throw deadlock_err;
						if (!outsideTransaction)
							throw deadlock_err;
					}
				}
			}
			finally
			{
				if (null != restorePriority)
					restorePriority.ExecuteNonQuery();
			}
			// Null tells callers such as ExecuteScalar that the user cancelled.
			return null;
		}
		/// <summary>
		/// Fills synchronously through the adapter, so unlike the execute methods it never shows
		/// the cancel form, though it lowers priority and retries deadlocks the same way.
		/// </summary>
		public int Fill(SqlDataAdapter da, System.Data.DataSet ds)
		{
			da.SelectCommand = m_sqlcmd;

			bool outsideTransaction = (null == Transaction.Current);
			SqlCommand restorePriority = null;
			long start;
			try
			{
				if (outsideTransaction)
					restorePriority = lowerDeadlockPriority(m_sqlcmd.Connection);

				while (true)
				{
					try
					{
						start = FileCabinet_Counters.begin_sql();
						int fill_ret = da.Fill(ds);
						FileCabinet_Counters.end_sql(start);
						return fill_ret;
					}
					catch (SqlException deadlock_err)
					{
						if (deadlock_err.Number != 1205)
							throw deadlock_err;
						if (!outsideTransaction)
							throw deadlock_err;
					}
				}
			}
			finally
			{
				if (null != restorePriority)
					restorePriority.ExecuteNonQuery();
			}
		}
		public int Fill(DataSet ds) { return Fill(new SqlDataAdapter(), ds); }

		/// <summary>
		/// Set by the execute methods and handed to the warning form as the start time.
		/// </summary>
		private DateTime m_timeStarted;

		// return true if completed, else return false if cancelled
		private bool waitForCompletion(IAsyncResult async_result)
		{
			bool cancelled = false;
			// Once more than 30000 ms have passed, this thread starts thread_proc and spins until
			// it ends; thread_proc returns only after the query has completed, so the outer loop
			// then exits.
			int ticksStarted = Environment.TickCount;
			while (!async_result.IsCompleted)
			{
				if (Environment.TickCount - ticksStarted > 30 * 1000)
				{
					AsyncThreadParameter threadParameter = new AsyncThreadParameter(this, async_result);
					Thread t = new Thread(thread_proc);
					t.Start(threadParameter);
					do { } while (t.IsAlive);
					cancelled = threadParameter.cancelled;
					// falls out the while loop when the query asyncResults are complete or
					// if the user decides to cancel
				}
			}
			return !cancelled;
		}

		/// <summary>
		/// Builds the form's details text: the command, each parameter as name=value with a null
		/// value written as "null", then the connection string.
		/// </summary>
		static private string buildDetailsString(AsyncSqlCommand asc)
		{
			string details = string.Format(Resources.asyncsqlcmd_commandString, asc.CommandText);
			if (0 < asc.Parameters.Count)
			{
				details += ("\n" + Resources.asyncsqlcmd_parametersString);
				foreach (SqlParameter p in asc.Parameters)
					details += ("\n     " + p.ToString() + "=" + (null == p.Value ? "null" : p.Value.ToString()));
			}
			details += ("\n" + string.Format(Resources.asyncsqlcmd_connectionString, asc.Connection.ConnectionString));
			return details;
		}
		/// <summary>
		/// Runs on its own thread so the warning form gets a message loop while the caller
		/// busy-waits. Once the user closes the form with Cancel, Cancel is called on the command
		/// on every pass until the query reports completion. If the form is still open at the end,
		/// operationCompleted is called and the thread waits for the user to close it.
		/// </summary>
		public static void thread_proc(object async_thread_param)
		{
			AsyncThreadParameter param = (AsyncThreadParameter)async_thread_param;
			LongOpWarningMsgForm msg_form = new LongOpWarningMsgForm();
			msg_form.details = buildDetailsString(param.sqlCommand);
			msg_form.timeStarted = param.sqlCommand.m_timeStarted;
			msg_form.Show();					// show non-modal
			bool cancelled = false;
			while (!param.asyncResults.IsCompleted)
			{
				if(cancelled)
				{
					param.sqlCommand.m_sqlcmd.Cancel();
				}
				else if (!msg_form.Visible)
				{
					if (msg_form.DialogResult == System.Windows.Forms.DialogResult.Cancel)
					{
						cancelled = true;
						param.sqlCommand.m_sqlcmd.Cancel();		// cancel the pending connection
					}
				}
				Application.DoEvents();			// process Windows messages to keep form alive
			}
			if (msg_form.Visible)
			{
				msg_form.operationCompleted();

				while (msg_form.Visible)
				{
					Application.DoEvents();		// process Windows messages to keep form alive
				}
			}
			param.cancelled = cancelled;
		}

		/// <summary>
		/// Reads the session's current deadlock priority and sets it to LOW in one batch. It
		/// returns a command that sets the priority back to the value read, which callers run in
		/// their finally block.
		/// </summary>
		private SqlCommand lowerDeadlockPriority(SqlConnection conn)
		{
			SqlCommand getCurrentDeadlockPriority = new SqlCommand("SELECT DEADLOCK_PRIORITY FROM sys.dm_exec_sessions WHERE SESSION_ID=@@spid; SET DEADLOCK_PRIORITY LOW", conn);
			object currentDeadlockPriority = getCurrentDeadlockPriority.ExecuteScalar();

			SqlCommand deadlockPriorityCommand = new SqlCommand("SET DEADLOCK_PRIORITY @priority", m_sqlcmd.Connection);
			deadlockPriorityCommand.Parameters.AddWithValue("@priority", currentDeadlockPriority);

			return deadlockPriorityCommand;
		}

		public void Dispose()
		{
			m_sqlcmd.Dispose();
		}

		/// <summary>
		/// Only the command text is compared, so commands with different parameters count as equal;
		/// add_unique_cmd relies on this.
		/// </summary>
		public bool Equals(AsyncSqlCommand other)
		{
			return m_sqlcmd.CommandText == other.CommandText;
		}

		private SqlCommand m_sqlcmd;
	}
}
