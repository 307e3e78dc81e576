/*
 * Tells whether SERVERPROPERTY('EngineEdition') returns 5 or 8 on the provider's database and
 * caches the answer in a static field for the rest of the process. The provider overload opens its
 * own connection only when nothing is cached yet. The command overload overwrites the caller's
 * command text and type and needs a connection that is already open.
 */
using TelveTro.Common.DataAccess.Server;
using System.Data;
using System.Data.Common;

namespace TelveTro.PracticeSchema.Server
{
	public static class ManagedAzureCheckerServer
	{
		static bool? _runningInManagedAzure = null;

		public static bool RunningInManagedAzure(IDataAccessProvider provider)
		{
			if (_runningInManagedAzure.HasValue)
			{
				return _runningInManagedAzure.Value;
			}
			using (var connection = provider.CreateConnection(provider.ConnectionString))
			{
				using (var command = connection.CreateCommand())
				{
					connection.Open();
					return RunningInManagedAzure(command);
				}
			}
		}

		public static bool RunningInManagedAzure(IDbCommand command)
		{
			if (_runningInManagedAzure.HasValue)
			{
				return _runningInManagedAzure.Value;
			}
			command.CommandText = "SELECT SERVERPROPERTY('EngineEdition');";
			command.CommandType = CommandType.Text;

			var engineEdition = (int)command.ExecuteScalar();

			_runningInManagedAzure = (engineEdition == 5) || (engineEdition == 8);
			return _runningInManagedAzure.Value;
		}
	}
}
