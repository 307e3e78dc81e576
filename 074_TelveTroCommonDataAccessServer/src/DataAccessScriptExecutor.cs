/*
 * Delegate shape for running a data-access script against a command with arguments.
 */
using System.Data.Common;

namespace TelveTro.Common.DataAccess.Server
{
	public delegate void DataAccessScriptExecutor(DbCommand cmd, params object[] args);
}
