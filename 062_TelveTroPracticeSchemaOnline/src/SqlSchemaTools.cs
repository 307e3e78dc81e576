/*
 * Drops a dbo table column together with the objects that would block the drop, and adds small
 * string helpers. Each drop can be run at once on a command or wrapped as an Action<SqlCommand> to
 * run later, for example by an update action. Both drops do nothing when the column is absent, and
 * both leave the command's parameters empty afterwards.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace TelveTro.PracticeSchema.Online
{
    internal class SqlSchemaTools
    {
        /// <summary>
        /// Returns a deferred drop that captures the names and runs on whatever command it is later
        /// given.
        /// </summary>
        internal static Action<SqlCommand> DropColumn(string tableName, string columnName)
        {
            return command => DropColumn(command, tableName, columnName);
        }

        /// <summary>
        /// Dependencies go first because ALTER TABLE DROP COLUMN fails while statistics, indexes or
        /// constraints still reference the column.
        /// </summary>
        internal static void DropColumn(SqlCommand command, string tableName, string columnName)
        {
            DropColumnDependencies(command, tableName, columnName);

            command.Parameters.Clear();
            command.Parameters.Add(new SqlParameter("tableName", SqlDbType.NVarChar, 128)).Value = tableName;
            command.Parameters.Add(new SqlParameter("columnName", SqlDbType.NVarChar, 128)).Value = columnName;

            command.CommandType = CommandType.Text;
            // Table and column names cannot be parameters in DDL, so the statement is built as
            // dynamic SQL with QUOTENAME around each name.
            command.CommandText = @"
IF EXISTS(SELECT * FROM sys.columns WHERE name = @columnName AND object_id = OBJECT_ID(@tableName))
BEGIN

	DECLARE @sql nvarchar(4000);
	SET @sql = N'ALTER TABLE dbo.' + QUOTENAME(@tableName) + ' DROP COLUMN ' + QUOTENAME(@columnName) + ';';
	EXECUTE (@sql);
END
";
            command.ExecuteNonQuery();
            command.Parameters.Clear();
        }

        internal static Action<SqlCommand> DropColumnDependencies(string tableName, string columnName)
        {
            return command => DropColumnDependencies(command, tableName, columnName);
        }

        internal static void DropColumnDependencies(SqlCommand command, string tableName, string columnName)
        {
            command.Parameters.Clear();
            command.Parameters.Add(new SqlParameter("tableName", SqlDbType.NVarChar, 128)).Value = tableName;
            command.Parameters.Add(new SqlParameter("columnName", SqlDbType.NVarChar, 128)).Value = columnName;

			command.CommandType = CommandType.Text;
			// The cursor gathers drop statements for user-created statistics, for indexes on the
			// column (primary key and unique ones as constraint drops) and for its default
			// constraints, then executes each one in turn.
			command.CommandText = @"
IF EXISTS(SELECT * FROM sys.columns WHERE name = @columnName AND object_id = OBJECT_ID(@tableName))
BEGIN

	DECLARE csr INSENSITIVE CURSOR FOR

		SELECT command_order, command_text
		FROM
		(
			select 
				1 as command_order,
				N'DROP STATISTICS dbo.' + QUOTENAME(T.name) + '.' + QUOTENAME(S.name) + ';' AS command_text
			from sys.stats AS S
			INNER JOIN sys.stats_columns AS SC ON SC.object_id = S.object_id AND SC.stats_id = S.stats_id
			INNER JOIN sys.columns AS C ON C.object_id = SC.object_id AND C.column_id = SC.column_id
			INNER JOIN sys.tables AS T ON T.object_id = C.object_id
			WHERE T.schema_id = SCHEMA_ID('dbo')
			AND T.name = @tableName
			AND C.name = @columnName
			AND S.user_created = 1

		UNION

			SELECT DISTINCT 
				2 as command_order,
				CASE WHEN (i.is_primary_key = 1 OR i.is_unique_constraint = 1) THEN
					N'ALTER TABLE dbo.' + QUOTENAME(T.name) + ' DROP CONSTRAINT ' + QUOTENAME(i.name) + ';'
				ELSE
					N'DROP INDEX ' + QUOTENAME(i.name) + ' ON dbo.' + QUOTENAME(T.name) + ';'
				END AS command_text
			FROM sys.indexes AS i 
			INNER JOIN sys.index_columns AS ic ON ic.object_id = i.object_id AND ic.index_id = i.index_id
			INNER JOIN sys.columns AS c ON c.object_id = ic.object_id AND c.column_id = ic.column_id
			INNER JOIN sys.tables AS T ON T.object_id = c.object_id
			WHERE T.schema_id = SCHEMA_ID('dbo')
			AND T.name = @tableName
			AND c.name = @columnName

		UNION

			SELECT DISTINCT
				3 as command_order,
				N'ALTER TABLE dbo.' + QUOTENAME(T.name) + ' DROP CONSTRAINT ' + QUOTENAME(DC.name) + ';' AS command_text
			FROM sys.tables AS T
			INNER JOIN sys.columns AS C ON C.object_id = T.object_id
			INNER JOIN sys.default_constraints AS DC ON DC.parent_object_id = C.object_id AND DC.parent_column_id = C.column_id
			WHERE T.schema_id = SCHEMA_ID('dbo')
			AND T.name = @tableName
			AND C.name = @columnName

		) AS C
	
	FOR READ ONLY;

	OPEN csr;
	DECLARE @command_order int;
	DECLARE @sql nvarchar(4000);
	WHILE(1=1)
	BEGIN
		FETCH NEXT FROM csr INTO @command_order, @sql;
		if(@@FETCH_STATUS <> 0)
			BREAK;
	
		EXEC (@sql);
	END
	CLOSE csr;
	DEALLOCATE csr;
END
";
            command.ExecuteNonQuery();
            command.Parameters.Clear();
        }
    }

	internal static class StringTools
	{
		/// <summary>
		/// Example: Truncate("abcdef", 3) gives "abc"; a string no longer than maxLength is
		/// returned unchanged.
		/// </summary>
		public static string Truncate(string input, int maxLength)
		{
			if (input == null)
				throw new ArgumentNullException("input");
			if (maxLength < 0)
				throw new ArgumentOutOfRangeException("maxLength", "maxLength must be non-negative.");
			return input.Length > maxLength ? input.Substring(0, maxLength) : input;
		}

		/// <summary>
		/// Returns the index of the first differing character, or the shorter length when one
		/// string is a prefix of the other: "abcd" and "abxd" give 2, "abc" and "abcde" give 3.
		/// </summary>
		public static int FindFirstDifference(string first, string second)
		{
			var minLength = Math.Min(first.Length, second.Length);
			for (var i = 0; i < minLength; i++)
			{
				if (first[i] != second[i])
					return i;
			}
			return minLength;
		}
	}
}
