/*
 * Delegate shape for running a data-access script and returning a data reader.
 */
using System.Data;
using System.Data.Common;

namespace TelveTro.Common.DataAccess.Server
{
	public delegate IDataReader DataAccessScriptReaderExecutor(DbCommand cmd, params object[] args);
}
