/*
 * Provides two nested helpers for the updater: the ordered update steps of the 3014 schema series,
 * and an index description read from a schema DataSet. The steps start at 3013.5.173 and end at
 * CorrectVersion. Each step either only names a version, runs embedded SQL resources, or runs code
 * actions on the shared SqlCommand. IndexInfo turns each row of the index table into checked text
 * fields, and IndexNameComparer matches those fields by schema, table and index name alone.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.Online
{
	public partial class DatabaseUpdater
	{
		private static class Series3014
		{
			internal static IEnumerable<IUpdateAction> GetUpdates(DatabaseUpdateReason reason, string brandId)
			{
				// Entries are listed in ascending target-version order; only the first entry names
				// its starting version with From.
				return new IUpdateAction[]
				{
					UpdateSchema.From("3013.5.173").To("3014.0.100"),
					UpdateSchema.To("3014.0.101").ByRunning(new Action<SqlCommand>[]
					{
						command =>
						{
							// brandId is captured by the lambda and tested when the action runs;
							// for any other brand this step runs no SQL.
							if (brandId == "DPM")
							{
								UpdateAction.Resource("ServicePacks.V3014_0.101.sql").Invoke(command);
							}
						}
					}),
					UpdateSchema.To("3014.0.102").ByRunning(new[] { "ServicePacks.V3014_0.102.sql" }),
					UpdateSchema.To("3014.0.103").ByRunning(new[] { "ServicePacks.V3014_0.103.sql" }),
					UpdateSchema.To("3014.0.104"),
					UpdateSchema.To("3014.0.105").ByRunning(new[] { "ServicePacks.V3014_0.105.sql" }),
					UpdateSchema.To("3014.0.106").ByRunning(new[] { "ServicePacks.V3014_0.106.sql" }),
					UpdateSchema.To("3014.0.107").ByRunning(new[] { "ServicePacks.V3014_0.107.sql" }),
					UpdateSchema.To("3014.0.108").ByRunning(new[] { "ServicePacks.V3014_0.108.sql" }),
					UpdateSchema.To("3014.0.109"),
					UpdateSchema.To("3014.0.110").ByRunning(new[] { "ServicePacks.V3014_0.110.sql" }),
					UpdateSchema.To("3014.0.111").ByRunning(new[] { "ServicePacks.V3014_0.111.sql" }),
					UpdateSchema.To("3014.0.112").ByRunning(new[] { "ServicePacks.V3014_0.112.sql" }),
					UpdateSchema.To("3014.0.113"),
					UpdateSchema.To("3014.0.114"),
					UpdateSchema.To("3014.0.115").ByRunning(new Action<SqlCommand>[] { PopulateReportDefinitionUpdateList }),
					UpdateSchema.To("3014.0.116"),
					UpdateSchema.To("3014.0.117"),
					UpdateSchema.To("3014.0.118").ByRunning(new[] { "ServicePacks.V3014_0.118.sql" }),
					UpdateSchema.To("3014.0.119"),
					UpdateSchema.To("3014.0.120"),
					UpdateSchema.To("3014.0.121").ByRunning(new Action<SqlCommand>[]
					{
						SqlSchemaTools.DropColumn("Custom_Value", "custom_field_type_KEY"),
						SqlSchemaTools.DropColumn("Custom_Value", "custom_field_slot"),
						SqlSchemaTools.DropColumn("Custom_Value", "custom_value_as_checkbox"),
						SqlSchemaTools.DropColumn("Custom_Value", "custom_value_as_number"),
						SqlSchemaTools.DropColumn("Custom_Value", "custom_value_as_date"),
						SqlSchemaTools.DropColumn("Custom_Value", "custom_value__staff_KEY"),
						SqlSchemaTools.DropColumn("Custom_Value", "custom_value__custom_grouping_KEY"),
						SqlSchemaTools.DropColumn("History_Of_Custom_Value", "custom_field_type_KEY"),
						SqlSchemaTools.DropColumn("History_Of_Custom_Value", "custom_field_slot"),
						SqlSchemaTools.DropColumn("History_Of_Custom_Value", "custom_value_as_checkbox"),
						SqlSchemaTools.DropColumn("History_Of_Custom_Value", "custom_value_as_number"),
						SqlSchemaTools.DropColumn("History_Of_Custom_Value", "custom_value_as_date"),
						SqlSchemaTools.DropColumn("History_Of_Custom_Value", "custom_value__staff_KEY"),
						SqlSchemaTools.DropColumn("History_Of_Custom_Value", "custom_value__custom_grouping_KEY"),
						UpdateAction.Resource("ServicePacks.V3014_0.121.sql")
					}),
					UpdateSchema.To("3014.0.122"),
					UpdateSchema.To("3014.0.123").ByRunning(new[] { "ServicePacks.V3014_0.123.sql" }),
					UpdateSchema.To("3014.0.124"),
					UpdateSchema.To("3014.0.125"),
					UpdateSchema.To("3014.0.126"),
					UpdateSchema.To("3014.0.127").ByRunning(new[] { "ServicePacks.V3014_0.127.sql" }),
					UpdateSchema.To(CorrectVersion).ByRunning(new[] { "ServicePacks.V3014_0.128.sql" })
				};
			}
		}

		private class IndexInfo
		{
			public static IEnumerable<IndexInfo> FromSchemaDataSet(DataSet correctSchemaInfo)
			{
				// Select is deferred, so rows are read and checked only when the result is
				// enumerated, and each enumeration builds new objects; a bad row throws at that
				// point.
				return correctSchemaInfo.Tables[IndexTableName].Rows.Cast<DataRow>().Select(row => new IndexInfo(row));
			}

			private IndexInfo(DataRow row)
			{
				// Each value is read through CoalesceMissingOrNull, with dbo, NONCLUSTERED or
				// empty text passed for a missing or null column.
				TableSchema = CoalesceMissingOrNull(row, "TABLE_SCHEMA", "dbo");
				TableName = CoalesceMissingOrNull(row, "TABLE_NAME", string.Empty);
				IndexName = CoalesceMissingOrNull(row, "INDEX_NAME", string.Empty);
				Clustered = CoalesceMissingOrNull(row, "CLUSTERED", "NONCLUSTERED");
				// The comparison is exact and case-sensitive, so "clustered" in lower case throws.
				if (Clustered != "CLUSTERED" && Clustered != "NONCLUSTERED")
				{
					throw new InvalidOperationException("Only 'CLUSTERED' or 'NONCLUSTERED' is allowed.");
				}
				Unique = CoalesceMissingOrNull(row, "UNIQUE", string.Empty);
				// Unique must be exactly "UNIQUE" or empty.
				if (Unique != "UNIQUE" && Unique.Length != 0)
				{
					throw new InvalidOperationException("Only 'UNIQUE' or '' is allowed.");
				}
				KeyColumns = CoalesceMissingOrNull(row, "KEY_COLUMNS", string.Empty);
				IncludedColumns = CoalesceMissingOrNull(row, "INCLUDED_COLUMNS", string.Empty);
				Comment = CoalesceMissingOrNull(row, "COMMENT", string.Empty);
			}

			public string TableSchema { get; private set; }

			public string TableName { get; private set; }

			public string IndexName { get; private set; }

			public string Clustered { get; private set; }

			public string Unique { get; private set; }

			public string KeyColumns { get; private set; }

			public string IncludedColumns { get; private set; }

			public string Comment { get; private set; }

			/// <summary>
			/// Identity is schema, table and index name only; columns, uniqueness and comment are
			/// ignored, so two definitions of the same index compare equal.
			/// </summary>
			internal class IndexNameComparer : IEqualityComparer<IndexInfo>
			{
				/// <summary>
				/// The private constructor leaves this as the single shared instance.
				/// </summary>
				public static readonly IndexNameComparer Default = new IndexNameComparer();

				private IndexNameComparer()
				{
				}

				public bool Equals(IndexInfo x, IndexInfo y)
				{
					if (ReferenceEquals(x, y))
					{
						return true;
					}
					if (x == null || y == null)
					{
						return false;
					}
					// Ordinal, case-sensitive string equality on each of the three names.
					return object.Equals(x.TableSchema, y.TableSchema) && object.Equals(x.TableName, y.TableName) && object.Equals(x.IndexName, y.IndexName);
				}

				public int GetHashCode(IndexInfo obj)
				{
					// Combines the same three fields that Equals compares, so equal items hash
					// alike; the multiplication wraps on overflow in the default unchecked
					// context.
					int hash = obj.TableSchema.GetHashCode();
					hash = hash * 397 ^ obj.TableName.GetHashCode();
					hash = hash * 397 ^ obj.IndexName.GetHashCode();
					return hash;
				}
			}
		}
	}
}
