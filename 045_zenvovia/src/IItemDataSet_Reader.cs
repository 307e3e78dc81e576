/*
 * Contract for obtaining a SQL connection, client list key and database path.
 */
using System;
using System.Data.SqlClient;
namespace zenvovia
{
    public interface IItemDataSet_Reader
    {
        System.Data.SqlClient.SqlConnection sql_connection();
        Int64 client_list_key();
        DBPath data_path();
    };
}
