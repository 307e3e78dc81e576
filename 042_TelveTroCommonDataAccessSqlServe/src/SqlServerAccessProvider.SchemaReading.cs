using System.Data;

using TelveTro.Common.DataAccess.SqlServer.Properties;

namespace TelveTro.Common.DataAccess.SqlServer
{
  /// <summary>
  /// Support for databases under SQL Server.
  /// </summary>
  public partial class SqlServerAccessProvider
  {
    /// <summary>
    /// Reads the schema from the database.
    /// </summary>
    /// <param name="connection">The connection on which to execute the query.</param>
    /// <returns>An <see cref="IDataReader"/> that can be used to iterate over schema rows.</returns>
    public static IDataReader ReadSchema(IDbConnection connection)
    {
      // The query text comes from the resources, so the shape of the schema rows is set there, not
      // here.
      var queryText = Resources.SchemaMetadataQuery;

      // Disposing the command does not close the reader it returned; the caller owns the reader
      // and its connection.
      using (var command = connection.CreateCommand())
      {
        command.CommandType = CommandType.Text;
        command.CommandText = queryText;
        return command.ExecuteReader();
      }
    }
  }
}
