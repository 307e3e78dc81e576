/*
 * Static SQL helpers: a string-literal quoter and a factory for a command bound to one catalog,
 * whose connection is closed when the command is disposed.
 */
using System;
using System.Data.SqlClient;

internal static class Sql
{
    public static string QuoteString(string text)
    {
        // Unlike Script.QuoteString, this adds the N'…' wrapper itself, so it's becomes N'it''s'.
        return "N'" + text.Replace("'", "''") + "'";
    }

    public static SqlCommand CreateCommandForCatalog(string connectionString, string catalog)
    {
        var cnn = new SqlConnection(connectionString);
        cnn.Open();
        cnn.ChangeDatabase(catalog);
        var result = cnn.CreateCommand();
        result.CommandTimeout = 1200;
        result.CommandType = System.Data.CommandType.Text;
        // The command owns its connection: disposing the command runs this handler, which disposes
        // the connection.
        result.Disposed += DisposeConnectionOnCommandDisposed;

        return result;
    }

    private static void DisposeConnectionOnCommandDisposed(object sender, EventArgs args)
    {
        var command = (SqlCommand)sender;
        var cnn = command.Connection;
        // Moving the session to master first keeps a pooled connection from staying in the catalog
        // after it is released.
        cnn.ChangeDatabase("master");
        cnn.Dispose();
    }

}
