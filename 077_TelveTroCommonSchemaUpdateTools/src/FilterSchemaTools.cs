using System;
using System.Data.Common;

namespace TelveTro.Common.SchemaUpdateTools {
	/// <summary>
	/// Each method clears parameters first because the scripts run as plain text batches on the
	/// caller's command.
	/// </summary>
	public static class FilterSchemaTools {
		/// <summary>
		/// Creates version 1.0 of the filter schema.
		/// </summary>
		/// <param name="command">The DbCommand object
		/// used to create all the objects.</param>
		public static void InstallFilterSchema001(DbCommand command) {
			if (command == null) { throw new ArgumentNullException(nameof(command)); }

			command.Parameters.Clear();
			// The script name is relative to the assembly's resource prefix, so renaming the
			// embedded file breaks this call.
			SchemaTools.ExecutePrivateScript(command, "SQL.InstallFilterSchema001.sql");
		}

		/// <summary>
		/// Updates version 1.0 of the filter schema to version 2.0.
		/// </summary>
		/// <param name="command">The DbCommand object
		/// used to create all the objects.</param>
		public static void UpdateFilterSchema001To002(DbCommand command) {
			if (command == null) { throw new ArgumentNullException(nameof(command)); }

			command.Parameters.Clear();
			// Expects the version 1.0 objects to exist; run only after InstallFilterSchema001.
			SchemaTools.ExecutePrivateScript(command, "SQL.UpdateFilterSchema001To002.sql");
		}
	}
}
