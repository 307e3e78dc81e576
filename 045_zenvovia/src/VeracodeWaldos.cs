using System.Data.SqlClient;

namespace zenvovia
{
    // intentional blank lines so that the injections do not overwrite anything relevant
	
 
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	



	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	
	



	internal class VeracodeWaldos
	{
		/// <summary>
		/// Passes the name unchanged to ChangeDatabase, which takes the database name as given
		/// rather than as an escaped identifier.
		/// </summary>
		public static void ChangeDatabaseForConnection(SqlConnection sqlConnection, string unescapedDatabaseName)
		{
			sqlConnection.ChangeDatabase(unescapedDatabaseName);
			}
	}
}
