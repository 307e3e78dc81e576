using TelveTro.Common;
using TelveTro.Common.Schema;
using TelveTro.Common.SchemaUpdateTools;
using TelveTro.PracticeSchema.Enumerations;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using StringTools = TelveTro.Common.StringTools;

namespace TelveTro.PracticeSchema.Online
{
	/// <summary>
	/// This class will take a connected SqlConnection and database that has a prior version of the Practice Manager schema and upgrade it to the current version.
	/// </summary>
	public partial class DatabaseUpdater
	{
		#region Private Methods

		/// <summary>
		/// Makes every index in the correct schema exist under its correct name. An index with the
		/// same definition but another name is renamed instead of rebuilt, and a name clash is
		/// moved aside with a "_rogue" suffix first. Extra indexes are reported, never dropped,
		/// unless they duplicate a definition that was kept.
		/// </summary>
		private void AddAllMissingIndexes(DataSet correctSchemaInfo, DataSet currentSchemaInfo)
		{
			using (var command = CreateCommand())
			{
				command.CommandTimeout = Environment.SqlCommandTimeoutSeconds;
				command.CommandType = CommandType.Text;
				// Both lists are materialised once so that the ReferenceEquals tests below compare
				// the same IndexInfo instances on every pass.
				List<IndexInfo> correctList = IndexInfo.FromSchemaDataSet(correctSchemaInfo).ToList();
				List<IndexInfo> currentList = IndexInfo.FromSchemaDataSet(currentSchemaInfo).ToList();

				var comparer = IndexInfo.IndexNameComparer.Default;

				foreach (IndexInfo correctIndex in correctList)
				{
					// One progress tick for each correct index, whether or not any SQL runs for
					// it.
					this.IndicateProgress(false, OnlineStrings.DatabaseUpdater_AddingIndexes(this._languageProvider.Language));

					// An index with the same name might already exist.
					IndexInfo existingIndex = currentList.FirstOrDefault(current => comparer.Equals(correctIndex, current));

					//// The database may have a different index name than what the next version has, but with the same index details,  so we need to track this index, too.
					var existingIndexesWithSameDefinition = currentList.Where(current =>
						correctIndex.TableSchema == current.TableSchema &&
						correctIndex.TableName == current.TableName &&
						correctIndex.Clustered == current.Clustered &&
						correctIndex.Unique == current.Unique &&
						correctIndex.KeyColumns == current.KeyColumns &&
						correctIndex.IncludedColumns == FormatAndSortIncludedColumnNames(current.IncludedColumns)).ToList();
					IndexInfo bestMatchByDefinition = null;

					// If there is more than one index with the given definition, then prefer the one with the exact same name.  Failing that (or scenarios where the number
					// of matches is 2+), the first one will be preferred.
					foreach (IndexInfo existingIndexWithDefinition in existingIndexesWithSameDefinition)
					{
						// The "|| null" part makes the first match the default. A later match
						// replaces it only when its name equals the wanted name exactly (ordinal,
						// case-sensitive).
						if (correctIndex.IndexName.Equals(existingIndexWithDefinition.IndexName, StringComparison.Ordinal) || bestMatchByDefinition == null)
						{
							bestMatchByDefinition = existingIndexWithDefinition;
						}
					}

					// This also runs when no index matches by definition (bestMatchByDefinition is
					// null). In that case the index with the wanted name has the wrong shape and
					// is renamed out of the way so that CREATE INDEX below does not collide with
					// it.
					if (null != existingIndex && !ReferenceEquals(existingIndex, bestMatchByDefinition))
					{
						// If the best match is on a different, then rename the index with the same name, because we're going to rename the better
						// match to have the right name.
						string oldName = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", existingIndex.TableSchema, existingIndex.TableName, existingIndex.IndexName);
						// sp_rename needs a three-part "schema.table.index" name for the old name,
						// but only the bare index name for the new one.
						RenameObject(command, "INDEX", oldName, existingIndex.IndexName + "_rogue");
					}
					if (null != bestMatchByDefinition)
					{
						// There may be more than one index with the same definition!
						foreach (IndexInfo anExistingIndexWithSameDefinition in existingIndexesWithSameDefinition.Where(index => !ReferenceEquals(index, bestMatchByDefinition)))
						{
							// RenameObject can leave the command set to StoredProcedure when an
							// earlier pass renamed, so text mode is set again before each DROP.
							command.CommandType = CommandType.Text;
							command.CommandText = string.Format(CultureInfo.InvariantCulture, @"DROP INDEX ""{2}"" ON ""{0}"".""{1}"";", correctIndex.TableSchema, correctIndex.TableName, anExistingIndexWithSameDefinition.IndexName);
							Environment.LogInfo("Dropping index " + anExistingIndexWithSameDefinition.IndexName);
							ExecuteTextNonQuery(command);
						}

						// If the best match is has the wrong name, then rename it.
						if (!ReferenceEquals(existingIndex, bestMatchByDefinition))
						{
							// Renaming the best match to the correct name is safe only because any
							// index already holding that name was renamed to "_rogue" above.
							string oldName = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}", correctIndex.TableSchema, correctIndex.TableName, bestMatchByDefinition.IndexName);
							RenameObject(command, "INDEX", oldName, correctIndex.IndexName);
						}
					}
					else
					{
						// Unique and Clustered are written into the SQL as they are. They must
						// already hold keyword text such as "UNIQUE"/"" and
						// "CLUSTERED"/"NONCLUSTERED", not booleans.
						command.CommandText = string.Format(CultureInfo.InvariantCulture,
							@"CREATE {3} {4} INDEX {2} ON {0}.{1} ({5})", correctIndex.TableSchema, correctIndex.TableName, correctIndex.IndexName,
								// This line is a little weird so that we can maintain the db update scripts format that developers are already used to,
								// (Non)Unique(Non)Clustered CREATE NONCLUSTERED INDEX [[name]] ON [[schemaName]].[[tableName]]
							correctIndex.Unique, correctIndex.Clustered, correctIndex.KeyColumns);

						// INCLUDE is appended only when there are included columns. An empty
						// "INCLUDE ()" is invalid T-SQL.
						if (!string.IsNullOrEmpty(correctIndex.IncludedColumns))
							command.CommandText += " INCLUDE (" + correctIndex.IncludedColumns + ")";
						Environment.LogInfo(command.CommandText);
						ExecuteTextNonQuery(command);
					}

					// The description is applied in every branch (kept, renamed or created), so it
					// always tracks the correct schema.
					command.SetExtendedProperty("MS_Description", correctIndex.Comment, "SCHEMA", correctIndex.TableSchema, "TABLE", correctIndex.TableName, "INDEX", correctIndex.IndexName);
				}

				// AddAllMissingIndexes has added everything it can. Now it is time to verify that there aren't any leftovers that
				// shouldn't be there.
				CheckForExtraIndexes(command, correctList);
			}
		}

		/// <summary>
		/// Reads the index list again from the database after all changes and logs any index whose
		/// name is not in the correct set. Comparison is by name only, through IndexNameComparer,
		/// so "_rogue" renames show up here.
		/// </summary>
		private static void CheckForExtraIndexes(SqlCommand command, IEnumerable<IndexInfo> correctInfo)
		{
			var schemaInfo = new DataSet { Locale = CultureInfo.InvariantCulture };
			DatabaseUpdater.RefreshCurrentSchemaInfoForIndexes(command, schemaInfo);

			// populate the list of current indices
			var comparer = IndexInfo.IndexNameComparer.Default;
			var sb = new StringBuilder();

			foreach (IndexInfo info in IndexInfo.FromSchemaDataSet(schemaInfo).Except(correctInfo, comparer))
			{
				sb.AppendLine(info.IndexName);
			}

			// if issues were found, log them
			if (sb.Length > 0)
			{
				string message = "Extra indexes have been found in the database:\r\n" + sb;

				// The issue is logged with userVisible false, so extra indexes are recorded but
				// never shown to the user.
				DatabaseUpdater.IndicateUpdateIssue(command, CorrectVersion, message, false);
			}
		}

		/// <summary>
		/// Runs sp_rename on a shared command. It clears that command's parameters both before and
		/// after, so callers must not rely on parameters surviving this call. CommandType is put
		/// back afterwards.
		/// </summary>
		private void RenameObject(SqlCommand command, string objectType, string oldName, string newName)
		{
			SqlParameterCollection parameters = command.Parameters;
			CommandType cmdType = command.CommandType;

			// set up the parameters for renaming....

			command.CommandType = CommandType.StoredProcedure;

			parameters.Clear();
			// The lengths follow sp_rename's own parameter types: nvarchar(776) for a multi-part
			// name, sysname (128) for the new name, and varchar(13) for the object type.
			parameters.Add("@objname", SqlDbType.NVarChar, 776).Value = oldName;
			parameters.Add("@newname", SqlDbType.NVarChar, 128).Value = newName;
			parameters.Add("@objtype", SqlDbType.VarChar, 13).Value = objectType;
			command.CommandText = "sp_rename";

			Environment.LogInfo("Renaming index " + oldName + " to " + newName);
			ExecuteTextNonQuery(command);

			parameters.Clear();

			command.CommandType = cmdType;
		}

		/// <summary>
		/// Adds every unique constraint listed in the correct schema without checking whether it
		/// already exists. Callers must have dropped existing unique constraints first, or the
		/// ALTER fails on a name clash.
		/// </summary>
		private void AddAllUniqueConstraints(DataSet correctSchemaInfo)
		{
			using (var sqlcmd = CreateCommand())
			{
				sqlcmd.CommandTimeout = Environment.SqlCommandTimeoutSeconds;
				sqlcmd.CommandType = CommandType.Text;
				foreach (DataRow row in correctSchemaInfo.Tables[UniqueConstraintTableName].Rows)
				{
					// read our parameters from the row
					string schema = CoalesceMissingOrNull(row, "CONSTRAINT_SCHEMA", "dbo");
					string tableName = row["TABLE_NAME"].ToString();
					string constraintName = row["CONSTRAINT_NAME"].ToString();
					// A missing CLUSTERED column means NONCLUSTERED, and a missing schema means
					// dbo.
					string clustered = CoalesceMissingOrNull(row, "CLUSTERED","NONCLUSTERED");
					string columnNames = row["COLUMN_NAMES"].ToString();
					string comment = CoalesceMissingOrNull(row, "COMMENT", string.Empty);

					// indicate out progress
					this.IndicateProgress(true, OnlineStrings.DatabaseUpdater_AddingUniqueConstraints(this._languageProvider.Language));

					// add the constraint
					sqlcmd.CommandText = string.Format(CultureInfo.InvariantCulture, @"alter table {0}.{1} with check add constraint {2} unique {3} ( {4} )",
															schema, tableName, constraintName, clustered, columnNames);
					ExecuteTextNonQuery(sqlcmd);

					if (!String.IsNullOrEmpty(comment))
					{
						sqlcmd.CommandText = @"exec sp_addextendedproperty 'MS_Description', @comment, 'user', @schema, 'table', @table_name, 'constraint', @constraint_name";
						sqlcmd.Parameters.AddWithValue("@comment", comment);
						sqlcmd.Parameters.AddWithValue("@schema", schema);
						sqlcmd.Parameters.AddWithValue("@table_name", tableName);
						sqlcmd.Parameters.AddWithValue("@constraint_name", constraintName);
						ExecuteTextNonQuery(sqlcmd);
						// Parameters are cleared on each pass because the next row reuses the same
						// command and adds the same names again.
						sqlcmd.Parameters.Clear();
					}
				}
			}
		}

		/// <summary>
		/// The progress total must equal the number of IndicateProgress(true, …) calls made during
		/// the update. Adding or removing a counted step elsewhere needs a matching change here.
		/// The current tables are counted as well as the correct ones, which suggests their
		/// constraints, routines and views each get a step.
		/// </summary>
		private static int GetTotalSteps(DataSet currentSchemaInfo, DataSet correctSchemaInfo)
		{
			int result = 0;
			foreach (string name in _assembly.GetManifestResourceNames())
			{
				if (ResourceIsScriptedObject(name))
				{
					// checked arithmetic makes an overflow throw instead of wrapping into a
					// negative step count.
					result = checked(result + 1);
				}
			}

			return checked(result + CheckConstraints.All().Count()
				+ correctSchemaInfo.Tables[ForeignKeyConstraintTableName].Rows.Count
				+ correctSchemaInfo.Tables[UniqueConstraintTableName].Rows.Count
				+ currentSchemaInfo.Tables[CheckConstraintTableName].Rows.Count
				+ currentSchemaInfo.Tables[ForeignKeyConstraintTableName].Rows.Count
				+ currentSchemaInfo.Tables[UniqueConstraintTableName].Rows.Count
				+ currentSchemaInfo.Tables[RoutineTableName].Rows.Count
				+ currentSchemaInfo.Tables[ViewTableName].Rows.Count);
		}

		private static void AddStandardChart(SqlCommand command, string ownerTableName, string description, string chart, string version)
		{
			command.Parameters.Clear();
			command.CommandText = GetResourceString("Schema.ReportChartAddStandardChart.sql");
			command.Parameters.AddWithValue("@owner_table_name", ownerTableName);
			command.Parameters.AddWithValue("@description", description);
			command.Parameters.AddWithValue("@chart", chart);
			command.Parameters.AddWithValue("@version", version);
			command.ExecuteNonQuery();
			command.Parameters.Clear();
		}

		private static void UpdateStandardCharts(SqlCommand command, string version)
		{
			command.Parameters.Clear();
			command.CommandText = GetResourceString("Schema.ReportChartUpdateStandardCharts.sql");
			command.Parameters.AddWithValue("@version", version);
			command.ExecuteNonQuery();
			command.Parameters.Clear();
		}

		private static void AddReportDefinition(SqlCommand command, int type, int category, string description, string layoutName, Guid licenseGuid,
									Guid subreportGuid, string productId)
		{
			command.Parameters.Clear();
			// Only Form and Letter report types can be inserted; any other value throws before
			// anything reaches the database.
			bool isForm = type == (int)ReportType.Form;
			bool isLetter = type == (int)ReportType.Letter;

			/////
			// Make sure the type is OK
			/////
			if (!isForm && !isLetter)
			{
				throw new NotSupportedException();
			}

			command.CommandText = GetResourceString("Schema.ReportDefinitionInsertReport.sql");
			command.Parameters.AddWithValue("@report_type", type);
			command.Parameters.AddWithValue("@report_category", category);
			command.Parameters.AddWithValue("@report_description", description);
			command.Parameters.AddWithValue("@layout_name", layoutName);
			command.Parameters.AddWithValue("@license_guid", licenseGuid);
			command.Parameters.AddWithValue("@subreport_guid", subreportGuid);
			command.Parameters.AddWithValue("@product_id", productId);
			command.ExecuteNonQuery();

			command.Parameters.Clear();
		}

		private static void AddReportDefinitionVersion2(SqlCommand command, int type, int category, string description, string layoutName, Guid licenseGuid,
									Guid subreportGuid, string productCode)
		{
			command.Parameters.Clear();
			bool isForm = type == (int)ReportType.Form;
			bool isLetter = type == (int)ReportType.Letter;

			if (!isForm && !isLetter)
			{
				throw new ArgumentException("report type is invalid");
			}

			// This is the same as AddReportDefinition but uses the V2 script, which takes a
			// product code instead of a product id, and throws ArgumentException instead of
			// NotSupportedException for a bad type.
			command.CommandText = GetResourceString("Schema.ReportDefinitionInsertReport_V2.sql");
			command.Parameters.AddWithValue("@report_type", type);
			command.Parameters.AddWithValue("@report_category", category);
			command.Parameters.AddWithValue("@report_description", description);
			command.Parameters.AddWithValue("@layout_name", layoutName);
			command.Parameters.AddWithValue("@license_guid", licenseGuid);
			command.Parameters.AddWithValue("@subreport_guid", subreportGuid);
			command.Parameters.AddWithValue("@product_code", productCode);
			command.ExecuteNonQuery();

			command.Parameters.Clear();
		}

		private static void PopulateReportDefinitionUpdateList(SqlCommand command)
		{
			command.Parameters.Clear();
			command.CommandText = GetResourceString("Schema.ReportDefinitionUpdateList.sql");
			// Unlike its siblings, this leaves the parameter collection as it is after executing.
			command.ExecuteNonQuery();
		}

		private void CheckForCancelRequest()
		{
			// Polled between steps. Cancelling throws, so callers rely on the surrounding
			// transaction to roll back work that is half done.
			if (this.CancelRequested.Invoke())
			{
				throw new DatabaseUpdateCanceledException
				{
					Kind = DatabaseUpdateCanceledExceptionKind.UpdateCanceled
				};
			}
		}

		#endregion Private Methods

		#region Internal Methods

		/// <summary>
		/// Get a string resource with an exact match of this file.
		/// </summary>
		/// <param name="manifestResourceName">The name of the resource to get</param>
		/// <returns>a text reader to read the given resource</returns>
		internal static TextReader GetResourceReader(string manifestResourceName)
		{
			if (manifestResourceName == null)
			{
				throw new ArgumentNullException(nameof(manifestResourceName));
			}

			// Names that already start with the assembly name are looked up as they are. Other
			// names are resolved relative to _type's namespace, so "Schema.X.sql" maps to
			// "<namespace of _type>.Schema.X.sql".
			Stream stream = manifestResourceName.StartsWith(_assemblyName, StringComparison.Ordinal)
								? _assembly.GetManifestResourceStream(manifestResourceName)
								: _assembly.GetManifestResourceStream(_type, manifestResourceName);
			if (stream == null)
			{
				throw new ArgumentException("Resource " + manifestResourceName + " does not exist.", nameof(manifestResourceName));
			}

			// The StreamReader owns the resource stream, so disposing the reader also closes the
			// stream.
			return new StreamReader(stream);
		}

		/// <summary>
		/// Read a complete string out of an embedded resource
		/// </summary>
		/// <param name="manifestResourceName">The name of the resource to be read (case sensitive)</param>
		/// <returns>The string contained in the resource</returns>
		private static string GetResourceString(string manifestResourceName)
		{
			using (TextReader reader = GetResourceReader(manifestResourceName))
			{
				return reader.ReadToEnd();
			}
		}

		/// <summary>
		/// Execute a batch of commands from an embedded resource.  Commands are separated by "GO" just like for Microsoft SQL Server tools.  Any line beginning with,
		/// perhaps after some white space, "/*" will assume that the command has a multi-line comment and the determination of "GO" will be delayed until the matching "*/"
		/// pair is encountered.
		/// </summary>
		/// <param name="command">The command to use for the execution</param>
		/// <param name="reader">The TextReader to read commands from</param>
		/// <param name="resourceName">The resource name for error messages</param>
		/// <exception cref="ArgumentNullException">Either <paramref name="command"/> or <paramref name="reader"/> is not set</exception>
		private static void ExecuteBatchFromReader(IDbCommand command, TextReader reader, string resourceName)
		{
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}
			if (reader == null)
			{
				throw new ArgumentNullException(nameof(reader));
			}


			int commentLevel = 0;
			int lineCount = 1;
			StringBuilder commands = new StringBuilder();
			string line = reader.ReadLine();
			while (line != null)
			{
				string trimLine = line.Trim();

				if (trimLine.StartsWith("/*", StringComparison.Ordinal))
				{
					commentLevel = checked(commentLevel + 1);
				}

				// Lines inside a comment are not appended at all. A comment that spans several
				// lines is therefore removed from the SQL sent to the server, while the "GO" lines
				// inside it are ignored.
				if (commentLevel == 0)
				{
					// OK, we aren't in a comment.  Check if this line is a "GO"
					if (trimLine.Equals("GO", StringComparison.OrdinalIgnoreCase))
					{
						// Yes.  Execute the command.
						command.CommandText = commands.ToString();

						// Consecutive GO lines, or a GO at the very start, produce an empty batch
						// that is skipped rather than sent.
						if (command.CommandText.Length > 0)
						{
							// lineCount is the line of the GO that ends the batch, not the line
							// where the batch starts. Error messages point to the end of the
							// failing batch.
							ExecuteBatchCommand(command, lineCount, resourceName);
						}

						// Reset the stringBuilder for the next command.
						commands = new StringBuilder();
					}
					else
					{
						commands.AppendLine(line);
					}
				}

				if (commentLevel > 0 && trimLine.EndsWith("*/", StringComparison.Ordinal))
				{
					commentLevel = checked(commentLevel - 1);
				}

				line = reader.ReadLine();
				lineCount = checked(lineCount + 1);
			}

			// Execute whatever remains after the last GO
			if (commands.Length > 0)
			{
				// Text left over while still inside a comment means the script is malformed. A
				// script that ends inside a comment but has no trailing text passes without error.
				if (commentLevel > 0)
				{
					Debug.Assert(false, "command script " + resourceName + " ends without closing a comment.");
					throw new Exception("command script " + resourceName + " ends without closing a comment.");
				}

				command.CommandText = commands.ToString();
				ExecuteBatchCommand(command, lineCount, resourceName);
			}
		}

		/// <summary>
		/// Execute a batch of commands loaded from the given string.  Commands are separated by "GO" just like for Microsoft SQL Server tools.  Any line beginning with,
		/// perhaps after some white space, "/*" will assume that the command has a multi-line comment and the determination of "GO" will be delayed until the matching "*/"
		/// pair is encountered.
		/// </summary>
		/// <param name="command">The command to use for the execution</param>
		/// <param name="manifestResourceName">the name of the embedded resource that contains the commands to execute</param>
		/// <exception cref="ArgumentNullException">either <paramref name="command"/> or <paramref name="manifestResourceName"/> is not set</exception>
		internal static void ExecuteBatch(DbCommand command, string manifestResourceName)
		{
			if (command == null)
			{
				throw new ArgumentNullException(nameof(command));
			}

			if (manifestResourceName == null)
			{
				throw new ArgumentNullException(nameof(manifestResourceName));
			}

			using (TextReader reader = GetResourceReader(manifestResourceName))
			{
				ExecuteBatchFromReader(command, reader, manifestResourceName);
			}
		}

		/// <summary>
		/// Execute a single batch command.
		/// </summary>
		/// <param name="command"></param>
		/// <param name="lineNumber">the line number of the command</param>
		/// <param name="manifestResourceName">the name of the embedded resource that contains the command to execute</param>
		private static void ExecuteBatchCommand(IDbCommand command, int lineNumber, string manifestResourceName)
		{
			try
			{
				command.ExecuteNonQuery();
			}
			catch (SqlException e)
			{
				// Only SqlException is wrapped. The message adds the resource line and the full
				// batch text so a failure can be traced back to the script.
				throw new ApplicationException("Database schema update failed at line " + lineNumber + " of " + manifestResourceName + ":\r\n" +
								"(" + e.Message + ")\r\n" +
								command.CommandText, e);
			}
		}
		#endregion Internal Methods

		// ReSharper disable once InconsistentNaming

		private void Connection_InfoMessage(object sender, SqlInfoMessageEventArgs e)
		{
			this.Environment.LogInfo(e.Message);
		}

		/// <summary>
		/// Update a DB from "3000.0.122" (Version 7.2.0 released in version 16.0.0 Service Pack 4) to "3000.0.123".
		/// </summary>
		/// <param name="command">The command to use for the update.</param>
		/// <returns>The new version number, a constant value.</returns>
		private string UpdateTo_3000_0_123(SqlCommand command)
		{
			// Do the SQL updates
			ExecuteBatch(command, "ServicePacks.V3000_0.123.sql");

			// SHA1 is used here only to fill the hash_code column. The hex string must match
			// whatever else writes that column.
			SHA1CryptoServiceProvider crypto = new SHA1CryptoServiceProvider();

			// Do the hash of images.  This is... rather slow and rarely done, but is required for all previous users.
			Dictionary<int, string> toMigrate = new Dictionary<int, string>();
			// Every key and hash is collected first and written afterwards, because the connection
			// cannot run UPDATEs while this reader is still open on it.
			command.CommandText = "SELECT report_image_KEY, report_image FROM dbo.Report_Image";
			using (SqlDataReader reader = command.ExecuteReader())
			{
				while (reader != null && reader.Read())
				{
					// GetBytes with a null buffer returns the total length. The value is narrowed
					// to int, so an image larger than 2 GB would overflow here.
					byte[] image = new byte[Convert.ToInt32(reader.GetBytes(1, 0, null, 0, int.MaxValue))];
					reader.GetBytes(1, 0, image, 0, image.Length);
					byte[] hash = crypto.ComputeHash(image);
					// A 20-byte SHA1 hash becomes 40 lowercase hex characters, two per byte: a
					// byte of 0x0A gives "0a".
					StringBuilder hashBuilder = new StringBuilder(40);
					for (int i = 0; i < hash.Length; ++i)
					{
						hashBuilder.Append(hash[i].ToString("x2", CultureInfo.InvariantCulture));
					}

					toMigrate.Add(reader.GetInt32(0), hashBuilder.ToString());
				}
			}

			// Only do updates when necessary
			if (toMigrate.Count > 0)
			{
				SqlParameter keyValue = new SqlParameter("@report_image_KEY", SqlDbType.Int);
				// No length is set, so the size is inferred from each value assigned. Each hash is
				// 40 characters.
				SqlParameter hashValue = new SqlParameter("@hash_code", SqlDbType.VarChar);
				command.CommandText = "UPDATE dbo.Report_Image SET hash_code = @hash_code WHERE report_image_KEY = @report_image_KEY";
				// The parameters are created once and reused, and only their values change on each
				// row.
				command.Parameters.AddRange(new SqlParameter[] { hashValue, keyValue });
				foreach (KeyValuePair<int, string> hash in toMigrate)
				{
					keyValue.Value = hash.Key;
					hashValue.Value = hash.Value;
					command.ExecuteNonQuery();
				}
				command.Parameters.Clear();
			}

			// Give the new version number, meaning 16.0.0, Service Pack 5
			return SimpleUpdate(command, null, "3000.0.123");
		}

		#region DEBUG functions

		/// <summary>
		/// Tell the database that there is an issue performing the upgrade or a post-upgrade issue has been detected.  This will ultimately help
		/// track bugs.
		/// </summary>
		/// <param name="cmd">A working command ready to execute</param>
		/// <param name="version">The version number using which the new version is detected</param>
		/// <param name="change">What is the issue?</param>
		/// <param name="userVisible">True if the user needs to know about this</param>
		/// <exception cref="System.ArgumentOutOfRangeException">version is not a valid version number</exception>
		private static void IndicateUpdateIssue(SqlCommand cmd, string version, string change, bool userVisible)
		{
			// The Version constructor throws for a bad string and never returns null, so a
			// malformed version surfaces as that constructor's exception rather than
			// ArgumentOutOfRangeException.
			if (new Version(version) == null)
			{
				throw new ArgumentOutOfRangeException(nameof(version));
			}

			cmd.CommandText = "INSERT INTO dbo.Update_Data_Change_Log (version, change, user_visible) VALUES (@version, @change, @user_visible);";
			cmd.Parameters.Clear();
			// NVarChar(19) is the declared size for the version text.
			cmd.Parameters.Add("@version", SqlDbType.NVarChar, 19).Value = version;

			/////
			// Some older systems store the "change" column as NTEXT instead of NVARCHAR(MAX). All updates coming after 3009.0.129
			// (the release version of the new "Update_Data_Change_Log" field) should now be in NVARCHAR(MAX).
			/////
			if (new Version(version) < new Version("3009.0.129"))
			{
				cmd.Parameters.Add("@change", SqlDbType.NText).Value = change;
			}
			else
			{
				// A size of -1 maps to NVARCHAR(MAX).
				cmd.Parameters.Add("@change", SqlDbType.NVarChar, -1).Value = change;
			}
			// The flag is stored as a single character, "Y" or "N".
			cmd.Parameters.Add("@user_visible", SqlDbType.VarChar, 1).Value = userVisible ? "Y" : "N";
			cmd.ExecuteNonQuery();
			cmd.Parameters.Clear();
			// The command text is cleared so that a caller reusing the command cannot run this
			// INSERT again by accident.
			cmd.CommandText = string.Empty;
		}

		/// <summary>
		///  Use this method to make sure that the schema doesn't contain rogue changes.
		/// </summary>
		[Conditional("DEBUG")]
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This function does not need to be maintainable because it is only ever developer-run.")]
		private void ValidateSchema()
		{
			this.IndicateProgress(false, OnlineStrings.DatabaseUpdater_ValidatingSchema(this._languageProvider.Language));

			var SchemaViolationResources = new[] {
				"ReservedWordAndNameCheck",
				"DefaultConstraintNameCheck",
				"IndexNameCheck",
				"MissingReferentialConstraints",
				"CheckDataTypes",
			};

			DataSet violations = new DataSet("SchemaViolations") { Locale = CultureInfo.InvariantCulture };

			foreach (string resourceName in SchemaViolationResources)
			{
				// Each validation script returns result sets of violations. Only tables with rows
				// are kept, so a clean script adds nothing to the DataSet.
				using (SqlCommand cmd = new SqlCommand(GetResourceString("SchemaValidation." + resourceName + ".sql"), this._connection, this._transaction))
				using (SqlDataReader reader = cmd.ExecuteReader(CommandBehavior.SingleResult))
				{
					int ndx = 0;
					// Later result sets of the same script are named with a numeric suffix, such
					// as "IndexNameCheck1", to keep DataTable names unique within the DataSet.
					do
					{
						// DataTable.Load can advance to the next result set itself and may close
						// the reader once the last one is consumed. That is why IsClosed is
						// checked before NextResult.
						DataTable t = new DataTable(resourceName + (ndx > 0 ? ndx.ToString(CultureInfo.InvariantCulture) : ""))
						{ Locale = CultureInfo.InvariantCulture };
						ndx = checked(ndx + 1);
						t.Load(reader, LoadOption.OverwriteChanges);
						if (t.Rows.Count > 0)
						{
							violations.Tables.Add(t);
						}
					} while (!reader.IsClosed && reader.NextResult());
				}
			}

			if (violations.Tables.Count > 0)
			{
				InvalidOperationException ok = new InvalidOperationException("Some database schema is not valid.");
				ok.Data["SchemaValidationProblems"] = violations.GetXml();
				// When a debugger is attached it breaks here so the violation XML can be inspected
				// before the exception unwinds.
				if (Debugger.IsAttached)
				{
					Debugger.Break();
				}

				throw ok;
			}
		}

		/// <summary>
		/// Generate DataSets from the CheckConstaints, ForeignKeyConstraints and UniqueConstraints classes and compare them with the same object loaded from XML.
		/// </summary>
		/// <param name="defined"></param>
		[Conditional("DEBUG")]
		private static void ValidateConstraintsXml(DataSet defined)
		{
			// Verify that there are no rogue tables in our definition
			StringBuilder errors = new StringBuilder();

			// Create another dataset so that we can save an updated copy of the constraints
			DataSet preferred = new DataSet(defined.DataSetName) { Locale = CultureInfo.InvariantCulture };
			string[] validTableNames = new[] { ForeignKeyConstraintTableName, IndexTableName, UniqueConstraintTableName };
			foreach (string unexpected in defined.Tables.Cast<DataTable>().Select(t => t.TableName).Except(validTableNames))
			{
				errors.AppendLine("Constraints.xml contains unknown table " + unexpected);
			}

			// Sort and verify the check constraints
			string lastConstraint = "";
			foreach (var constraint in CheckConstraints.All())
			{
				// The order is strictly ascending (InvariantCulture), so a duplicate name is
				// reported too.
				if (string.Compare(lastConstraint, constraint.ConstraintName, StringComparison.InvariantCulture) >= 0)
				{
					errors.AppendLine(constraint.ConstraintName + " is not in alphabetical order, it is swapped with " + lastConstraint);
				}

				lastConstraint = constraint.ConstraintName;

				string constraintName = constraint.ConstraintName;
				// The expected shape is "CK_<table>__<column>[$suffix]". The column part is taken
				// from the name and must appear in brackets within the check clause. For example,
				// CK_Patient__age$min requires "[age]".
				string shouldBegin = string.Format(CultureInfo.InvariantCulture, "CK_{0}__", constraint.TableName);

				// 128 is SQL Server's identifier limit, so the expected prefix is cut to match
				// names the server itself would have cut.
				if (shouldBegin.Length > 128)
				{
					shouldBegin = shouldBegin.Substring(0, 128);
				}

				if (!constraintName.StartsWith(shouldBegin, StringComparison.Ordinal))
				{
					errors.AppendLine(string.Format(CultureInfo.InvariantCulture, "Check Constraint name doesn't start with {0}. -- {1}", shouldBegin, constraintName));
				}

				shouldBegin = constraintName.Substring(shouldBegin.Length);
				int dollarNdx = shouldBegin.IndexOf('$');
				if (dollarNdx >= 0)
				{
					shouldBegin = shouldBegin.Substring(0, dollarNdx);
				}

				shouldBegin = "[" + shouldBegin + "]"; // column names are explicitly in []
				if (!constraint.CheckClause.Contains(shouldBegin))
				{
					errors.AppendLine(StringFormatter.Format("CHECK_CLAUSE of {0} doesn't contain column name {1}. -- {2}",
						constraintName, shouldBegin, constraint.CheckClause));
				}
			}

			string tableName = ForeignKeyConstraintTableName;
			DataTable definedTable = defined.Tables[tableName];
			DataTable correctTable = definedTable.Clone(); // tables in datasets cannot be added to two separate data sets
			preferred.Tables.Add(correctTable);
			VerifyConstraintNames(errors, tableName, definedTable, preferred);

			tableName = UniqueConstraintTableName;
			definedTable = defined.Tables[tableName];
			correctTable = definedTable.Clone(); // tables in datasets cannot be added to two separate data sets
			preferred.Tables.Add(correctTable);
			foreach (DataRow row in definedTable.Select("", "CONSTRAINT_NAME"))
			{
				string constraintName = row["CONSTRAINT_NAME"].ToString();
				// A unique name is "UK_<table>$<col1>$<col2>". For example, table Visit with "a,
				// b" gives UK_Visit$a$b.
				string shouldBe = string.Format(CultureInfo.InvariantCulture, "UK_{0}${1}", row["TABLE_NAME"], row["COLUMN_NAMES"].ToString().Replace(", ", "$"));

				if (shouldBe.Length > 128)
				{
					shouldBe = shouldBe.Substring(0, 128);
				}

				if (shouldBe != constraintName)
				{
					errors.AppendLine(StringFormatter.Format("Constraint name isn't in the correct format.  {0} should be {1}", constraintName, shouldBe));
				}

				DataRow newRow = preferred.Tables[tableName].NewRow();
				foreach (DataColumn column in preferred.Tables[tableName].Columns)
				{
					newRow[column] = row[column.ColumnName];
				}

				newRow.Table.Rows.Add(newRow);
			}

			// Errors only throw in an interactive session. A non-interactive debug run collects
			// them and ignores them.
			if (!System.Environment.UserInteractive || errors.Length <= 0)
			{
				return;
			}

			throw new InvalidOperationException(errors.ToString());
		}

		/// <summary>
		/// Verify that the objects in the given definition have the correct constraint name
		/// </summary>
		/// <param name="errors">a place to put errors it it finds any</param>
		/// <param name="tableName">the table name associated with this foreign key</param>
		/// <param name="definedTable">the table object as defined in the constraints.xml file</param>
		/// <param name="preferred">an alternate data set in which to store a copy of the rows</param>
		private static void VerifyConstraintNames(StringBuilder errors, string tableName, DataTable definedTable, DataSet preferred)
		{
			foreach (DataRow row in definedTable.Select(string.Empty, "CONSTRAINT_NAME"))
			{
				string constraintName = row["CONSTRAINT_NAME"].ToString();
				// A foreign key name is "FK_<table>__<referenced table>__<col1>__<col2>", cut to
				// 128 characters.
				string shouldBe = StringFormatter.Format("FK_{0}__{1}__{2}", row.Field<string>("CONSTRAINT_TABLE_NAME"), row.Field<string>("UNIQUE_CONSTRAINT_TABLE_NAME"), row["CONSTRAINT_COLUMN_NAME"].ToString().Replace(", ", "__"));

				if (shouldBe.Length > 128)
				{
					shouldBe = shouldBe.Substring(0, 128);
				}

				if (shouldBe != constraintName)
				{
					errors.AppendLine(StringFormatter.Format("Constraint name isn't in the correct format. {0} should be {1}", constraintName, shouldBe));
				}

				DataRow newRow = preferred.Tables[tableName].NewRow();
				foreach (DataColumn column in preferred.Tables[tableName].Columns)
				{
					newRow[column] = row[column.ColumnName];
				}

				newRow.Table.Rows.Add(newRow);
			}
		}

		/// <summary>
		/// Check the index names of the definition and copy the index rows into the preferred data set.
		/// </summary>
		/// <param name="defined"></param>
		/// <param name="preferred"></param>
		[Conditional("DEBUG")]
		private static void ValidateConstraintsXmlIndexes(DataSet defined, DataSet preferred)
		{
			StringBuilder errors = new StringBuilder();

			string tableName = IndexTableName;
			DataTable definedTable = defined.Tables[tableName];
			DataTable correctTable = definedTable.Clone(); // tables in datasets cannot be added to two separate data sets
			preferred.Tables.Add(correctTable);
			foreach (DataRow row in definedTable.Select(string.Empty, "INDEX_NAME"))
			{
				string indexName = row["INDEX_NAME"].ToString();
				string keyColumns = row["KEY_COLUMNS"].ToString();
				string includedColumns = row["INCLUDED_COLUMNS"].ToString();
				// Sort directions are removed from the key columns. For example, "a ASC, b DESC"
				// gives "a$b", and the name becomes IX_<table>$a$b.
				string concat = keyColumns.Replace(" ASC, ", "$").Replace(" DESC, ", "$");
				// clean up the end
				if (concat.EndsWith(" ASC", StringComparison.Ordinal))
				{
					concat = concat.Substring(0, concat.Length - 4);
				}
				else if (concat.EndsWith(" DESC", StringComparison.Ordinal))
				{
					concat = concat.Substring(0, concat.Length - 5);
				}

				string shouldBe = string.Format(CultureInfo.InvariantCulture, "IX_{0}${1}", row["TABLE_NAME"], concat);

				// Included columns go at the end
				if (!String.IsNullOrEmpty(includedColumns))
				{
					string sortedEnding = FormatAndSortIncludedColumnNames(includedColumns);
					if (!includedColumns.Equals(sortedEnding, StringComparison.Ordinal))
					{
						errors.Append(StringFormatter.Format("{0} should have included columns sorted by name: {1}.\r\n\r\n", indexName, sortedEnding));
					}

					// Included columns are added after "@". For example, "x, y" adds "@x@y".
					shouldBe += "@" + includedColumns.Replace(", ", "@");
				}

				if (shouldBe.Length > 128)
				{
					// When a name is too long and has more than three "@" marks, the included
					// columns are replaced by a plain "@@@" marker instead of being cut.
					if ((from c in shouldBe.ToCharArray()
						 where c == '@'
						 select c).Count() > 3)
					{
						shouldBe = shouldBe.Substring(0, shouldBe.IndexOf("@", StringComparison.Ordinal)) + "@@@";
					}
					else
					{
						shouldBe = shouldBe.Substring(0, 128);
					}
				}

				// Either the "$" form or the same name with "$" replaced by "__" is accepted.
				string newIndexName = shouldBe.Replace("$", "__");
				if (indexName != shouldBe && indexName != newIndexName)
				{
					errors.Append(StringFormatter.Format("{0} should be {1}\r\n\r\n", indexName, shouldBe));
				}

				DataRow newRow = preferred.Tables[tableName].NewRow();
				foreach (DataColumn column in preferred.Tables[tableName].Columns)
				{
					newRow[column] = row[column.ColumnName];
				}

				newRow.Table.Rows.Add(newRow);
			}
		}

		/// <summary>
		/// Compare the Defined and Temporary Preferred Data sets that we generated in the above functions and locate the line of the first difference.
		/// </summary>
		/// <param name="defined"></param>
		/// <param name="preferred"></param>
		/// <remarks>It's kinda annoying that the datasets themselves don't implement the IEquatable interface.</remarks>
		[Conditional("DEBUG")]
		private static void CompareConstraintsDataSet(DataSet defined, DataSet preferred)
		{
			string correctXml = preferred.GetXml();
			string definedXml = defined.GetXml();
			if (!correctXml.Equals(definedXml, StringComparison.Ordinal))
			{
				int firstDifference = StringTools.FindFirstDifference(correctXml, definedXml);
				int lineCount = 0;
				for (int i = firstDifference; i > 0; i = checked(i - 1))
				{
					if (definedXml[i] == '\n')
					{
						lineCount = checked(lineCount + 1);
					}
				}
			}
		}

		/// <summary>
		/// Iterate over all scripted objects and assert that none of them are trying to set database-wide options.
		/// </summary>
		private static void VerifyScripts()
		{
			foreach (string name in _assembly.GetManifestResourceNames())
			{
				// if the resource is not a scripted object, it won't have any set flags.
				if (!ResourceIsScriptedObject(name))
				{
					continue;
				}

				VerifyThatScriptDoesNotChangeSetOptions(name);
			}
		}

		/// <summary>
		/// Verify that a scripted object does not contain an attempt to change a SET option.
		/// </summary>
		/// <param name="resourceName">the resource that has the full name of the scripted object</param>
		/// <exception cref="InvalidOperationException">The string contains a "SET *" command, which is not supported in scripted objects.</exception>
		private static void VerifyThatScriptDoesNotChangeSetOptions(string resourceName)
		{
			string scriptDefinition = GetResourceString(resourceName);

			foreach (string option in SetOptionList)
			{
				// A match at index 0 is not counted because of "> 0". The exception message
				// contains the whole script text, not the resource name.
				if (scriptDefinition.IndexOf(option, StringComparison.OrdinalIgnoreCase) > 0)
				{
					throw new InvalidOperationException("Scripts are not allowed to modify SET options.  Option " + option + " specified in " + scriptDefinition + ".");
				}
			}
		}

		#endregion DEBUG functions

		#region Support Object Functions

		/// <summary>
		/// This will either create or remove support objects, depending upon the version we are installing.
		/// </summary>
		/// <param name="command">the command to use in the update</param>
		/// <param name="endVersion">the version being installed</param>
		private void UpdateSupportObjects(IDbCommand command, Version endVersion)
		{
			// This removes the support objects whose end version has been passed
			foreach (SupportObject ob in this._supportObjects)
			{
				// This first pass removes objects that are in place and whose EndVersion is now
				// below the target. Removal runs before creation so that a new object cannot
				// overlap an old one.
				if (!ob.InPlace || ob.EndVersion >= endVersion)
				{
					continue;
				}

				using (StringReader reader = new StringReader(ob.EndScript))
				{
					ExecuteBatchFromReader(command, reader, "SupportObject");
				}
				ob.InPlace = false;
			}

			// This only applies the support object specified by the current version
			foreach (SupportObject ob in this._supportObjects)
			{
				// This pass creates objects whose window [BeginVersion, EndVersion] contains the
				// target and that are not yet in place. InPlace stops the same object from being
				// created twice across successive version steps.
				if (ob.InPlace || ob.BeginVersion > endVersion || ob.EndVersion < endVersion)
				{
					continue;
				}

				using (StringReader reader = new StringReader(ob.BeginScript))
				{
					ExecuteBatchFromReader(command, reader, "SupportObject");
				}
				ob.InPlace = true;
			}
		}

		/// <summary>
		/// Removes support objects that are still in place before we leave.
		/// </summary>
		/// <param name="command">the command to use to instantiate the foregoing</param>
		private void RemoveSupportObjects(IDbCommand command)
		{
			// show the user that we are going to try and clean up support objects.
			this.IndicateProgress(false, OnlineStrings.DatabaseUpdater_RemovingSupportObjects(this._languageProvider.Language));

			// This only removes the support objects
			foreach (var ob in
					this._supportObjects.Where(ob => ob.InPlace))
			{
				// InPlace is cleared only after the end script succeeds. If it fails, the object
				// stays marked in place.
				using (StringReader reader = new StringReader(ob.EndScript))
				{
					ExecuteBatchFromReader(command, reader, "SupportObject");
				}
				ob.InPlace = false;
			}
		}
		#endregion Support Object Functions
	}
}
