/*
 * Converts stored local create and update timestamps to UTC during a schema update, and holds
 * single-script steps named for 3012 service packs. ConvertCreateAndUpdateDatesToUtc builds an
 * ordered list of actions that share the session temp table #CalendarDates, so they must all run
 * on the same connection. The table is created and filled with every distinct non-null date from
 * the given tables. ConvertCalendarDatesToUtc then gives each date a UTC value, and the values are
 * written back before the table is dropped. Last, the columns and their defaults are renamed with
 * a _utc suffix.
 */
using System;
using System.Data.SqlClient;
using System.Data.Common;
using TelveTro.Common;
using TelveTro.Common.SchemaUpdateTools;
using System.Xml;
using System.Text;
using System.IO;
using System.Data;
using TelveTro.PracticeSchema.Enumerations;
using System.Linq;

namespace TelveTro.PracticeSchema.Online
{
	public partial class DatabaseUpdater
	{
		static partial class Series3013
		{
			/// <summary>
			/// Each UpdateTo method here runs one embedded script only when HasBeenInStep returns
			/// false; the first label always matches the script's number and the second is the
			/// number just before it.
			/// </summary>
			private static void UpdateTo194(SqlCommand command)
			{
				if (!HasBeenInStep(command, "3012.10.101", "3012.10.100"))
				{
					ExecuteBatch(command, "ServicePacks.V3012_10.101.sql");
				}
			}

			private static void UpdateTo118(SqlCommand command)
			{
				if (!HasBeenInStep(command, "3012.5.103", "3012.5.102"))
				{
					ExecuteBatch(command, "ServicePacks.V3012_5.103.sql");
				}
			}

			private static void UpdateTo122(SqlCommand command)
			{
				if (!HasBeenInStep(command, "3012.5.105", "3012.5.104"))
				{
					ExecuteBatch(command, "ServicePacks.V3012_5.105.sql");
				}
			}

			private static void UpdateTo123(SqlCommand command)
			{
				if (!HasBeenInStep(command, "3012.5.106", "3012.5.105"))
				{
					ExecuteBatch(command, "ServicePacks.V3012_5.106.sql");
				}
			}

			private static void UpdateTo124(SqlCommand command)
			{
				if (!HasBeenInStep(command, "3012.5.107", "3012.5.106"))
				{
					ExecuteBatch(command, "ServicePacks.V3012_5.107.sql");
				}
			}
			
			private static void UpdateTo128(SqlCommand command)
			{
				if (!HasBeenInStep(command, "3012.5.111", "3012.5.110"))
				{
					ExecuteBatch(command, "ServicePacks.V3012_5.111.sql");
				}
			}

			private static void UpdateTo133(SqlCommand command)
			{
				if (!HasBeenInStep(command, "3012.5.116", "3012.5.115"))
				{
					ExecuteBatch(command, "ServicePacks.V3012_5.116.sql");
				}
			}

			private static void UpdateTo134(SqlCommand command)
			{
				if (!HasBeenInStep(command, "3012.5.117", "3012.5.116"))
				{
					ExecuteBatch(command, "ServicePacks.V3012_5.117.sql");
				}
			}

			private static void UpdateTo135(SqlCommand command)
			{
				if (!HasBeenInStep(command, "3012.5.118", "3012.5.117"))
				{
					ExecuteBatch(command, "ServicePacks.V3012_5.118.sql");
				}
			}

			/// <summary>
			/// The steps come back as separate delegates in a fixed order. The temp table made by
			/// the first step is filled, converted and read by the next three and dropped by the
			/// fifth, and the renames assume the data is already converted. An empty tableNames
			/// still creates and drops the temp table.
			/// </summary>
			private static Action<SqlCommand>[] ConvertCreateAndUpdateDatesToUtc(string[] tableNames)
			{
				var culture = System.Globalization.CultureInfo.InvariantCulture;

				return new Action<SqlCommand>[]
				{
					command =>
					{
						command.CommandType = System.Data.CommandType.Text;
						// calendar_date is the primary key, so each local value is stored once and
						// can be joined back exactly.
						command.CommandText = @"
CREATE TABLE #CalendarDates (
	calendar_date datetime not null primary key, 
	calendar_date_utc datetime null
);";

						command.ExecuteNonQuery();
					},
					command =>
					{
						// Both columns are checked separately, so a table with only one of them
						// still contributes dates. The not exists filter keeps the primary key
						// from rejecting a date already taken from an earlier table or from the
						// other column; select distinct removes repeats within one column.
						Array.ForEach(
							tableNames,
							tableName =>
							{
								// The insert is wrapped in exec so the outer batch still compiles
								// for a table that lacks the column; the IF then skips it.
								command.CommandText =
									string.Format(
										culture,
										@"

IF EXISTS(SELECT * FROM sys.columns WHERE name = N'{1}' AND object_id = OBJECT_ID(N'{0}'))
begin
	exec('insert into #CalendarDates (calendar_date)
			select distinct
				X.{1} as calendar_date
			from 
				dbo.{0} as X
			where X.{1} is not null and not exists (select calendar_date from #CalendarDates as C where X.{1} = C.calendar_date)
		 ');
end
",
										tableName,
										"update_date") +
									string.Format(
										culture,
										@"

IF EXISTS(SELECT * FROM sys.columns WHERE name = N'{1}' AND object_id = OBJECT_ID(N'{0}'))
begin
	exec('insert into #CalendarDates (calendar_date)
			select distinct
				X.{1} as calendar_date
			from 
				dbo.{0} as X
			where X.{1} is not null and not exists (select calendar_date from #CalendarDates as C where X.{1} = C.calendar_date)
		 ');
end
",
										tableName,
										"create_date");

								command.ExecuteNonQuery();
							}
						);
					},
					ConvertCalendarDatesToUtc,
					command =>
					{
						Array.ForEach(
							tableNames,
							tableName =>
							{
								// Both columns are set in one statement when both exist. Rows
								// whose date is null find no match in the join and are left
								// unchanged.
								command.CommandText =
									string.Format(
										culture,
										@"
IF EXISTS(SELECT * FROM sys.columns WHERE name = N'update_date' AND object_id = OBJECT_ID(N'{0}'))
   AND EXISTS(SELECT * FROM sys.columns WHERE name = N'create_date' AND object_id = OBJECT_ID(N'{0}'))
begin
	EXEC('update
				X
			set
				update_date = C.calendar_date_utc,
				create_date = C2.calendar_date_utc
			from
				dbo.{0} as X
			left join
				#CalendarDates as C on C.calendar_date = X.update_date
			left join
				#CalendarDates as C2 on C2.calendar_date = X.create_date
		 ');
end
ELSE IF EXISTS(SELECT * FROM sys.columns WHERE name = N'update_date' AND object_id = OBJECT_ID(N'{0}'))
begin
	EXEC('update
				X
			set
				update_date = C.calendar_date_utc
			from
				dbo.{0} as X
			inner join
				#CalendarDates as C on C.calendar_date = X.update_date
		 ');
end
ELSE IF EXISTS(SELECT * FROM sys.columns WHERE name = N'create_date' AND object_id = OBJECT_ID(N'{0}'))
begin
	EXEC('update
				X
			set
				create_date = C.calendar_date_utc
			from
				dbo.{0} as X
			inner join
				#CalendarDates as C on C.calendar_date = X.create_date
		 ');
end",
										tableName);

								command.ExecuteNonQuery();
							}
						);
					},
					command =>
					{
						command.CommandText = @"DROP TABLE #CalendarDates;";

						command.ExecuteNonQuery();
					},
					command =>
					{
						// The rename is guarded by an exists check on the old column name, so
						// running this step again on an already renamed table does nothing.
						Array.ForEach(
							tableNames,
							tableName =>
							{
								command.CommandText =
									string.Format(
										culture,
										@"
IF EXISTS(SELECT * FROM sys.columns WHERE name = N'{1}' AND object_id = OBJECT_ID(N'{0}'))
begin
	EXEC sp_rename N'dbo.{0}.{1}', N'{1}_utc', 'COLUMN';
end
",
										tableName,
										"update_date") +
									string.Format(
										culture,
										@"
IF EXISTS(SELECT * FROM sys.columns WHERE name = N'{1}' AND object_id = OBJECT_ID(N'{0}'))
begin
	EXEC sp_rename N'dbo.{0}.{1}', N'{1}_utc', 'COLUMN';
end
",
										tableName,
										"create_date");

								command.ExecuteNonQuery();
							}
						);
					},
					command =>
					{
						Array.ForEach(
							tableNames,
							tableName =>
							{
								// Only a default named DF_<table>__<column> is replaced, by one on
								// the renamed column using getutcdate(); defaults with any other
								// name are left as they are.
								command.CommandText =
									string.Format(
										culture,
										@"
IF EXISTS(SELECT * FROM sys.default_constraints WHERE name = N'DF_{0}__{1}')
begin
	exec('ALTER TABLE [dbo].[{0}] DROP CONSTRAINT [DF_{0}__{1}]');
	exec('ALTER TABLE [dbo].[{0}] ADD CONSTRAINT [DF_{0}__{1}_utc]  DEFAULT (getutcdate()) FOR [{1}_utc]');
end
",
										tableName,
										"update_date") +
									string.Format(
										culture,
										@"
IF EXISTS(SELECT * FROM sys.default_constraints WHERE name = N'DF_{0}__{1}')
begin
	exec('ALTER TABLE [dbo].[{0}] DROP CONSTRAINT [DF_{0}__{1}]');
	exec('ALTER TABLE [dbo].[{0}] ADD CONSTRAINT [DF_{0}__{1}_utc]  DEFAULT (getutcdate()) FOR [{1}_utc]');
end
",
										tableName,
										"create_date");

								command.ExecuteNonQuery();
							}
						);
					}
				};
			}

			/// <summary>
			/// Moves a time forward an hour at a time until the zone accepts it, then converts. In
			/// a zone whose clocks jump from 01:00 to 02:00, 01:30 is invalid, 02:30 is valid, and
			/// the UTC of 02:30 is returned. Ambiguous times are not adjusted here.
			/// </summary>
			private static DateTime ConvertTimeToUtcEvenIfInvalid(DateTime local, TimeZoneInfo sourceTimeZone)
			{
				var up = local;

				for (; ; up = up.AddHours(1.0D))
				{
					if (!sourceTimeZone.IsInvalidTime(up)) break;

					var offset = (local - up).Duration();

					// The cap is tested after each failed candidate, so at most four values are
					// tried: local and one, two and three hours later.
					if (offset.TotalHours >= 3.0D) break;
				}

				if (sourceTimeZone.IsInvalidTime(up))
				{
					// No candidate was valid, so the original ticks are returned relabelled as UTC
					// with no offset applied.
					return new DateTime(local.Ticks, DateTimeKind.Utc);
				}

				return TimeZoneInfo.ConvertTimeToUtc(up, sourceTimeZone);
			}

			/// <summary>
			/// A missing row and a null value both end up as null after the as-string cast, and
			/// then the zone of the machine running the update is used.
			/// </summary>
			private static TimeZoneInfo GetConversionTimeZone(SqlCommand command)
			{
				command.CommandType = CommandType.Text;
				command.CommandText =
					"select property_value from dbo.Database_Property where property_name = 'Conversion Majority Time Zone Id'";

				var state = command.ExecuteScalar() as string;
				if (state != null)
				{
					// First throws InvalidOperationException when no installed zone has exactly
					// this id.
					return TimeZoneInfo.GetSystemTimeZones().First(tz => tz.Id == state);
				}

				return TimeZoneInfo.Local;
			}

			/// <summary>
			/// Fills calendar_date_utc in batches of up to 10,000, stopping on the first pass that
			/// reads no rows. With 25,000 dates the passes read 10,000, 10,000, 5,000 and then 0
			/// rows.
			/// </summary>
			private static void ConvertCalendarDatesToUtc(SqlCommand command)
			{
				var sourceTimeZone = GetConversionTimeZone(command);

				while (true)
				{
					var count = 0;
					var xmlText = new StringBuilder();

					command.CommandText = "SELECT TOP 10000 calendar_date FROM #CalendarDates WHERE calendar_date_utc IS NULL;";

					using (var reader = command.ExecuteReader())
					{
						using (var writer = XmlWriter.Create(xmlText, new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true }))
						{
							writer.WriteStartElement("data");

							while (reader.Read())
							{
								var local = reader.GetDateTime(0);
								var utc = ConvertTimeToUtcEvenIfInvalid(local, sourceTimeZone);

								writer.WriteStartElement("r");

								// A fixed invariant format with milliseconds lets SQL's value()
								// cast read both values back regardless of culture, so local still
								// equals calendar_date in the join.
								writer.WriteAttributeString("local", local.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff", System.Globalization.CultureInfo.InvariantCulture));
								writer.WriteAttributeString("utc", utc.ToString("yyyy'-'MM'-'dd'T'HH':'mm':'ss'.'fff", System.Globalization.CultureInfo.InvariantCulture));

								writer.WriteEndElement();

								++count;
							}

							writer.WriteEndElement();
						}
					}

					if (count == 0)
					{
						return;
					}

					command.CommandText = @"WITH X AS 
(
	SELECT 
		N.r.value('./@local', 'datetime') AS local
		, N.r.value('./@utc', 'datetime') AS utc
	FROM 
		@x.nodes('/data/r') AS N(r) 
)

UPDATE U SET 
calendar_date_utc = X.utc
FROM #CalendarDates AS U
JOIN X
ON U.calendar_date = X.local";

					// The command is shared, so parameters are cleared before adding @x and again
					// after the update so later steps do not send it.
					command.Parameters.Clear();

					var xmlParameter = command.Parameters.Add("@x", SqlDbType.Xml);
					xmlParameter.Value = xmlText.ToString();

					command.ExecuteNonQuery();

					command.Parameters.Clear();
				}
			}
		}
	}
}
