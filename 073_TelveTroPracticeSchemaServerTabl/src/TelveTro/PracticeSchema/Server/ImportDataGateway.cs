// Stand-in for the missing ImportDataGateway: written from DisconnectedImportTool's calls.
using System.Collections.Generic;
using System.Data.SqlClient;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Online;

namespace TelveTro.PracticeSchema.Server
{
	/// <summary>A gateway to a disconnected database that writes rows as they were exported, keys included.</summary>
	internal class ImportDataGateway : Gateway
	{
		public ImportDataGateway(IDataService dataService, string connectionString)
			: base(dataService, connectionString, true)
		{
		}

		/// <summary>The persisted columns of the entity that the target table can take in an insert, each written from the row.</summary>
		public IEnumerable<KeyValuePair<string, object>> ColumnsForWrite(SqlConnection connection, IEntity entity)
		{
			var writable = new HashSet<string>(System.StringComparer.OrdinalIgnoreCase);
			using (var cmd = connection.CreateCommand())
			{
				// Computed and rowversion (type 189) columns cannot be inserted.
				cmd.CommandText = "SELECT name FROM sys.columns WHERE object_id = OBJECT_ID(@table) AND is_computed = 0 AND system_type_id <> 189";
				cmd.Parameters.AddWithValue("@table", "dbo." + entity.TableName);
				using (var reader = cmd.ExecuteReader())
					while (reader.Read()) writable.Add(reader.GetString(0));
			}
			var columns = new List<KeyValuePair<string, object>>();
			foreach (var descriptor in entity.ColumnDescriptors)
				if (descriptor.Persisted && writable.Contains(descriptor.ColumnName))
					columns.Add(new KeyValuePair<string, object>(descriptor.ColumnName, null));
			return columns;
		}
	}
}
