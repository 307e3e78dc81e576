using System.Data;
using TelveTro.Common.DataAccess.Server;

namespace TelveTro.PracticeSchema.Online
{
	/// <summary>
	/// 	Utility used to check if a <see cref="IDataAccessProvider"/> is using database running as Azure Managed.
	/// </summary>
	/// <remarks>
	/// 	<para>This check cannot be called from within SQL Server (i.e. from within a stored procedure).  Instead, it can
	/// 		usually check the <i>SERVERPROPERTY('EngineEdition')</i> value instead to see what 'moniker' to enable in
	/// 		the queries.</para>
	/// </remarks>
	public static class ManagedAzureCheckerOnline
	{
		#region Fields
		/// <summary>
		/// The result is cached for the whole process after the first query. Later calls return it
		/// even for a different provider or server.
		/// </summary>
		private static bool? _runningInManagedAzure;
		#endregion

		#region Methods
		/// <summary>
		/// 	Performs a some logic to check if the <see cref="IDataAccessProvider"/> is using database running as Azure Managed.
		/// </summary>
		/// <param name = "provider">the provider being checked.</param>
		/// <returns>True if is using Azure Managed, false otherwise.</returns>
		public static bool RunningInManagedAzure(IDataAccessProvider provider)
		{
			if (_runningInManagedAzure.HasValue)
			{
				return _runningInManagedAzure.Value;
			}
			// The cast throws unless the provider also implements IServerAccessProvider.
			using (var connection = ((IServerAccessProvider)provider).CreateConnection(provider.ConnectionString))
			{
				using (var command = connection.CreateCommand())
				{
					// The connection is opened here, since the overload below expects a connected
					// command.
					connection.Open();
					return RunningInManagedAzure(command);
				}
			}
		}

		/// <summary>
		/// 	Performs a some logic to check if the (connected) <see cref="IDbCommand"/> is using database running as Azure Managed.
		/// </summary>
		/// <param name = "command">the command being checked.</param>
		/// <returns>True if is using Azure Managed, false otherwise.</returns>
		public static bool RunningInManagedAzure(IDbCommand command)
		{
			if (_runningInManagedAzure.HasValue)
			{
				return _runningInManagedAzure.Value;
			}
			//SQL Server will return the following values for 'SERVERPROPERTY('EngineEdition')':
			//	1 == Personal or Desktop Engine (Not available in SQL Server 2005 (9.x) and later versions.)
			//	2 == Standard (This is returned for Standard, Web, and Business Intelligence.)
			//	3 == Enterprise (This is returned for Evaluation, Developer, and Enterprise editions.)
			//	4 == Express (This is returned for Express, Express with Tools, and Express with Advanced Services)
			//	5 == SQL Database
			//	6 == Microsoft Azure Synapse Analytics
			//	8 == Azure SQL Managed Instance
			//	9 == Azure SQL Edge
			//source: https://docs.microsoft.com/en-us/sql/t-sql/functions/serverproperty-transact-sql?view=sql-server-2016#propertyname
			//the engine edition codes 5 and 8 are treated as Azure Managed
			command.CommandText = "SELECT SERVERPROPERTY('EngineEdition');";
			command.CommandType = CommandType.Text;
			// The direct cast assumes an int result; SERVERPROPERTY returns sql_variant, so a null
			// or a different type would throw.
			var edition = (int)command.ExecuteScalar();
			_runningInManagedAzure = (edition == 5 || edition == 8);
			return _runningInManagedAzure.Value;
		}
		#endregion
	}
}
