/*
 * Runs the maintenance steps around a schema update and lists the 3006-series update chain. These
 * steps add white-space check constraints, rewrite dbo.Table_Information from TableInfo.All,
 * refresh metadata and statistics, and check, back up and repair the database. Most steps run on
 * commands from CreateCommand(), which are bound to _connection and _transaction. Statistics run
 * on a separate connection with no open transaction, and the integrity check uses a command whose
 * transaction is null. Progress goes through IndicateProgress or a meter section: SetMeterSection
 * fixes a range, and IndicateProgressPercentOfBase(100) fills it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml;

using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;

using SchemaTools = TelveTro.Common.SchemaUpdateTools.SchemaTools;
using WhiteSpaceExclusion = TelveTro.Common.SchemaUpdateTools.WhiteSpaceExclusion;
using WhiteSpaceOptions = TelveTro.Common.SchemaUpdateTools.WhiteSpaceOptions;

namespace TelveTro.PracticeSchema.Online
{
	public partial class DatabaseUpdater
	{
        /// <summary>
        /// Reflection details of this updater's own assembly, worked out once when the type is
        /// first initialized.
        /// </summary>
        private static readonly Type _type = typeof(DatabaseUpdater);
        private static readonly Assembly _assembly = _type.Assembly;
        private static readonly string _assemblyName = _assembly.GetName().Name;

        /// <summary>
        /// Seven session SET option names, wrapped read-only so no caller can change the shared
        /// list.
        /// </summary>
        private static readonly ReadOnlyCollection<string> SetOptionList =
            new ReadOnlyCollection<string>(
                new string[] { "ARITHABORT", "CONCAT_NULL_YIELDS_NULL", "QUOTED_IDENTIFIER", "ANSI_NULLS", "ANSI_PADDING", "ANSI_WARNINGS", "NUMERIC_ROUNDABORT" });

		/// <summary>
		/// Lazily yields the fixed exclusions first, and only then runs the catalog query. The
		/// query keeps char-family columns (names ending in "char") in non-shipped dbo tables named
		/// History_Of_*, and leaves out *_sortable columns. The P.system_type_id = P.user_type_id
		/// condition joins each column only to its built-in type row, so alias types sharing that
		/// system type do not repeat the column. Every exclusion allows both leading and trailing
		/// white space.
		/// </summary>
		private static IEnumerable<WhiteSpaceExclusion> GetWhiteSpaceExclusions(SqlCommand command)
		{
			// Include fixed exclusions.
			foreach (string exclusionColumnName in WhitespaceExclusions.GetExclusions())
			{
				// Enumeration includes both types of whitespace, LTRIM and RTRIM, which is appropriate here.
				yield return new WhiteSpaceExclusion(exclusionColumnName, WhiteSpaceOptions.Allow, WhiteSpaceOptions.Allow);
			}

			// Include user defined table exclusions.
			DataTable exclusionList = QueryTable(
				command,
				@"select 
	S.name + '.' + T.name + '.' + C.name as FULL_COLUMN_NAME
from
	sys.columns as C
inner join
	sys.tables as T
on
	T.object_id = C.object_id
inner join
	sys.schemas as S
on
	T.schema_id = S.schema_id
inner join
	sys.types as P
on
	P.system_type_id = C.system_type_id
and
	P.system_type_id = P.user_type_id
where
	S.name = 'dbo'
and
	T.name like 'History[_]Of[_]%' -- Exclude tables from the common schema.
and 
	T.is_ms_shipped = 0
and 
	C.name not like '%[_]sortable'  -- The sortable columns require leading spaces.
and
	P.name like '%char'
order by
	S.name
	, T.name
	, C.name");
			// Column 0 holds "schema.table.column". For example, column C of dbo.History_Of_T
			// gives "dbo.History_Of_T.C".
			foreach (DataRow exclusion in exclusionList.Rows)
			{
				// Enumeration includes both types of whitespace, LTRIM and RTRIM, which is appropriate here.
				yield return new WhiteSpaceExclusion(exclusion[0].ToString(), WhiteSpaceOptions.Allow, WhiteSpaceOptions.Allow);
			}
		}

		/// <summary>
		/// Adds the white-space check constraints to the schema, with all exclusions passed in.
		/// Percentage progress goes to the progress display, and each warning is recorded as an
		/// update issue against the given version. The elapsed time is logged.
		/// </summary>
		private void AddWhiteSpaceCheckConstraints(SqlCommand command, string version)
		{
			IndicateProgress(false, OnlineStrings.DatabaseUpdater_CheckingWhiteSpace(_languageProvider.Language));
			Stopwatch whiteSpaceStopwatch = Stopwatch.StartNew();
			// ToList runs the lazy exclusion query to the end now, so its use of the command is
			// finished before the same command goes to SchemaTools.
			List<WhiteSpaceExclusion> exclusions = GetWhiteSpaceExclusions(command).ToList();
			SchemaTools.AddWhiteSpaceCheckConstraints(
				command,
				exclusions,
				(col, percent) =>
					{
                        // The percent is divided by 100 for FormatPercent, which takes a fraction;
                        // for example, 45 becomes 0.45 and is shown as a percentage.
                        IndicateProgress(false, StringFormatter.Format(OnlineStrings.DatabaseUpdater_CheckingWhiteSpacePercentage(_languageProvider.Language), Formatter.FormatPercent(percent / 100m, _formatProvider)));
					},
				(warning) =>
					IndicateUpdateIssue(
						command,
						version,
						warning,
						true));
			Environment.LogInfo("Checking white space took " + whiteSpaceStopwatch.ElapsedMilliseconds + " ms.");
		}

		/// <summary>
		/// Replaces every row of dbo.Table_Information with the entries of TableInfo.All. The
		/// entries are serialized as one XML document and sent as a single parameter, so one batch
		/// does the delete and the insert. If TableInfo.All is empty, the XML has no r elements and
		/// the table ends up empty.
		/// </summary>
		private static void PoplateTableInformation(SqlCommand command)
		{
			StringBuilder x = new StringBuilder();

			// The XML is built as a string and sent without a declaration; only the Info root and
			// its r children are needed.
			XmlWriterSettings xws = new XmlWriterSettings { OmitXmlDeclaration = true };
			using (XmlWriter w = XmlWriter.Create(x, xws))
			{
				w.WriteStartElement("Info");

				// Rows are written in key order. An entry with key 5, name "Client" and alias "C"
				// becomes <r key="5" name="Client" default_alias="C"/>.
				foreach (TableInfo i in
					TableInfo.All.OrderBy(
						(i) => i.TableInformationKey))
				{
					w.WriteStartElement("r");
					w.WriteAttributeString(
						"key",
						i.TableInformationKey.ToString(CultureInfo.InvariantCulture));
					w.WriteAttributeString(
						"name",
						i.Name);
					w.WriteAttributeString(
						"default_alias",
						i.DefaultAlias);
					w.WriteEndElement();
				}

				w.WriteEndElement();
			}

			// Parameters left over from earlier use of this shared command are cleared, so only @x
			// is sent with this batch.
			command.Parameters.Clear();
			// The semicolon after DELETE is needed, because a WITH common table expression must
			// start a new statement. nodes('/Info/r') turns each r element into one row, and its
			// attributes are read as int and nvarchar(128).
			command.CommandText = @"DELETE dbo.Table_Information;

WITH X AS 
(
	SELECT 
		N.r.value('./@key', 'int') AS table_information_KEY
		, N.r.value('./@name', 'nvarchar(128)') AS name
		, N.r.value('./@default_alias', 'nvarchar(128)') AS default_alias
	FROM 
		@x.nodes('/Info/r') AS N(r) 
)

INSERT INTO dbo.Table_Information (table_information_KEY, name, default_alias)
SELECT table_information_KEY, name, default_alias FROM X;";
			// Typed as Xml, so the server parses the string as an xml value that nodes() can
			// query.
			SqlParameter p = command.Parameters.Add("@x", SqlDbType.Xml);
			p.Value = x.ToString();
			command.ExecuteNonQuery();

			// Resets the command so the next step on it starts with no parameters and no text.
			command.Parameters.Clear();
			command.CommandText = string.Empty;
		}

		/// <summary>
		/// Refreshes the schema metadata through SchemaTools on the given command and logs how long
		/// it took.
		/// </summary>
		private void UpdateMetadata(SqlCommand command)
		{
			IndicateProgress(false, OnlineStrings.DatabaseUpdater_UpdatingMetadata(_languageProvider.Language));
			Stopwatch metadataStopwatch = Stopwatch.StartNew();
			SchemaTools.UpdateMetadata(command, true);
			Environment.LogInfo("Updating metadata took " + metadataStopwatch.ElapsedMilliseconds + " ms.");
		}

		/// <summary>
		/// Creates a command on the updater's current connection and transaction. The caller
		/// disposes it.
		/// </summary>
		private SqlCommand CreateCommand()
		{
			return CreateCommand(_connection, _transaction);
		}

		private SqlCommand CreateCommand(SqlConnection connection, SqlTransaction transaction)
		{
			// The empty text is a placeholder; each caller sets CommandText before it executes.
			SqlCommand command = new SqlCommand(string.Empty, connection, transaction);
			command.CommandTimeout = Environment.SqlCommandTimeoutSeconds;
			return command;
		}

		/// <summary>
		/// Needs a connection with no pending transaction, as its parameter name says; the command
		/// made here is not enlisted in one. Statistics are updated first and usage second, each
		/// with its own progress message. Both use the extended timeout, because they can take
		/// longer than normal commands.
		/// </summary>
		private void UpdateStatistics(SqlConnection connectionWithoutAnOpenTransaction)
		{
			using (SqlCommand commandWithoutAnOpenTransaction = connectionWithoutAnOpenTransaction.CreateCommand())
			{
				commandWithoutAnOpenTransaction.CommandTimeout = Environment.ExtendedSqlCommandTimeoutSeconds;
				commandWithoutAnOpenTransaction.CommandType = CommandType.Text;

				IndicateProgress(false, OnlineStrings.DatabaseUpdater_UpdatingStatistics(_languageProvider.Language));
				SchemaTools.UpdateStatistics(commandWithoutAnOpenTransaction);

				IndicateProgress(false, OnlineStrings.DatabaseUpdater_UpdatingUsage(_languageProvider.Language));
				SchemaTools.UpdateUsage(commandWithoutAnOpenTransaction);
			}
		}

		/// <summary>
		/// Makes a copy-only full backup of the current database beside its first data file, with
		/// the extended timeout. Progress and cancellation go through
		/// ExecuteNonQueryWithProgressReport.
		/// </summary>
		private void CreateAutomaticBackup()
		{
			using (SqlCommand command = this.CreateCommand())
			{
				command.CommandTimeout = Environment.ExtendedSqlCommandTimeoutSeconds;

				// The target is the physical path of the lowest-numbered ROWS file (type 0),
				// trimmed, with ".AutomaticUpdateBackup.bdf" added. For example, D:\Data\Firm.mdf
				// gives D:\Data\Firm.mdf.AutomaticUpdateBackup.bdf. COPY_ONLY keeps this backup
				// out of the regular backup sequence.
				command.CommandText =
@"DECLARE @dbName sysname;
DECLARE @fileName nvarchar(260);
SELECT @dbName = DB_NAME();
SELECT TOP 1 @fileName = LTRIM(RTRIM(physical_name)) + '.AutomaticUpdateBackup.bdf' FROM sys.database_files WHERE type = 0 ORDER BY file_id;
BACKUP DATABASE @dbName TO DISK = @fileName WITH COPY_ONLY;";
				command.ExecuteNonQueryWithProgressReport(OnlineStrings.DatabaseUpdater_CreatingAutomaticBackup(_languageProvider.Language), this.IndicateProgressPercentOfBase, this.CancelRequested, this._languageProvider, this._formatProvider);
			}
		}

		/// <summary>
		/// Check the integrity of the database and repair if possible.
		/// </summary>
		private void CheckBackupAndRepair(string version, StringWriter messageWriter)
		{
			// A new firm gets no check, backup or repair at all.
			if (_reason != DatabaseUpdateReason.NewFirm)
			{
				DatabaseChecker checker = new DatabaseChecker(this, this.Environment, this._connection.Database, version, messageWriter, _languageProvider, _formatProvider);
				// A null transaction is passed here, so the check and repair do not run inside
				// _transaction.
				using (SqlCommand command = this.CreateCommand(this._connection, null))
				{
					command.CommandTimeout = Environment.ExtendedSqlCommandTimeoutSeconds;

					// The meter runs from 0 to 300: 0–100 for the check, then either 100–200
					// backup and 200–300 repair, or 100–300 backup alone. Each step ends by
					// reporting 100 percent of its section.
					this.SetMeterSection(0, 100);
					checker.Check(command);
					this.IndicateProgressPercentOfBase(100, string.Empty);

					// If repair is required, back up the database and repair it.
					if (checker.NeedsRepair)
					{
						this.SetMeterSection(100, 200);
						// The backup is taken before Repair, so a copy exists before repair
						// changes anything. A repair backup is made even when
						// SkipAutomaticUpdateBackup is set.
						this.CreateAutomaticBackup();
						this.IndicateProgressPercentOfBase(100, string.Empty);

						this.SetMeterSection(200, 300);
						checker.Repair(command);
						this.IndicateProgressPercentOfBase(100, string.Empty);
					}
					else if (!Environment.SkipAutomaticUpdateBackup)
					{
						// At the user's option, if repair is not required still back up the database.
						this.SetMeterSection(100, 300);
						this.CreateAutomaticBackup();
						this.IndicateProgressPercentOfBase(100, string.Empty);
					}
				}
			}
		}

        /// <summary>
        /// The 3006 update chain. The first entry moves from 3005.0.171 to 3006.0.100, and each
        /// later entry names only its target, so it continues from the version before it. Entries
        /// with no ByRunning carry no action of their own, and the order of the list is the upgrade
        /// order.
        /// </summary>
        private static class Series3006
        {
            /// <summary>
            /// Builds a new array on each call. Version 3006.0.115 runs its resource script first
            /// and then UpdateTo115. Version 3006.0.128 runs the SchemaTools common-schema step
            /// instead of a script.
            /// </summary>
            public static IEnumerable<IUpdateAction> GetUpdates()
            {
                return new IUpdateAction[]
                {
						UpdateSchema.From("3005.0.171").To("3006.0.100"),
						UpdateSchema.To("3006.0.101").ByRunning(UpdateTo101),
						UpdateSchema.To("3006.0.102").ByRunning("ServicePacks.V3006_0.102.sql"),
						UpdateSchema.To("3006.0.103").ByRunning("ServicePacks.V3006_0.103.sql"),
						UpdateSchema.To("3006.0.104"),
						UpdateSchema.To("3006.0.105").ByRunning("ServicePacks.V3006_0.105.sql"),
						UpdateSchema.To("3006.0.106").ByRunning("ServicePacks.V3006_0.106.sql"),
						UpdateSchema.To("3006.0.107"),
						UpdateSchema.To("3006.0.108").ByRunning("ServicePacks.V3006_0.108.sql"),
						UpdateSchema.To("3006.0.109").ByRunning("ServicePacks.V3006_0.109.sql"),
						UpdateSchema.To("3006.0.110"),
						UpdateSchema.To("3006.0.111").ByRunning("ServicePacks.V3005_0.171.sql"),
						UpdateSchema.To("3006.0.112").ByRunning("ServicePacks.V3006_0.112.sql"),
						UpdateSchema.To("3006.0.113").ByRunning("ServicePacks.V3006_0.113.sql"),
						UpdateSchema.To("3006.0.114").ByRunning("ServicePacks.V3006_0.114.sql"),
						UpdateSchema.To("3006.0.115").ByRunning(
							UpdateAction.Resource("ServicePacks.V3006_0.115.sql"),
							UpdateTo115),
						UpdateSchema.To("3006.0.116").ByRunning("ServicePacks.V3006_0.116.sql"),
						UpdateSchema.To("3006.0.117").ByRunning("ServicePacks.V3006_0.117.sql"),
						UpdateSchema.To("3006.0.118").ByRunning("ServicePacks.V3006_0.118.sql"),
						UpdateSchema.To("3006.0.119").ByRunning("ServicePacks.V3006_0.119.sql"),
						UpdateSchema.To("3006.0.120"),
						UpdateSchema.To("3006.0.121").ByRunning("ServicePacks.V3006_0.121.sql"),
						UpdateSchema.To("3006.0.122").ByRunning("ServicePacks.V3006_0.122.sql"),
						UpdateSchema.To("3006.0.123"),
						UpdateSchema.To("3006.0.124").ByRunning("ServicePacks.V3006_0.124.sql"),
						UpdateSchema.To("3006.0.125").ByRunning("ServicePacks.V3006_0.125.sql"),
						UpdateSchema.To("3006.0.126").ByRunning("ServicePacks.V3006_0.126.sql"),
						UpdateSchema.To("3006.0.127").ByRunning("ServicePacks.V3006_0.127.sql"),
						UpdateSchema.To("3006.0.128").ByRunning(SchemaTools.UpdateCommonSchema002To003),
						UpdateSchema.To("3006.0.129").ByRunning("ServicePacks.V3006_0.129.sql"),
						UpdateSchema.To("3006.0.130"),
						UpdateSchema.To("3006.0.131").ByRunning("ServicePacks.V3006_0.131.sql"),
						UpdateSchema.To("3006.0.132").ByRunning("ServicePacks.V3006_0.132.sql"),
						UpdateSchema.To("3006.0.133").ByRunning("ServicePacks.V3006_0.133.sql"),
						UpdateSchema.To("3006.0.134").ByRunning("ServicePacks.V3006_0.134.sql"),
						UpdateSchema.To("3006.0.135").ByRunning("ServicePacks.V3006_0.135.sql"),
						UpdateSchema.To("3006.0.136"),
						UpdateSchema.To("3006.0.137").ByRunning("ServicePacks.V3006_0.137.sql"),
						UpdateSchema.To("3006.0.138"),
						UpdateSchema.To("3006.0.139").ByRunning("ServicePacks.V3006_0.139.sql"),
						UpdateSchema.To("3006.0.140").ByRunning("ServicePacks.V3006_0.140.sql"),
						UpdateSchema.To("3006.0.141").ByRunning("ServicePacks.V3006_0.141.sql"),
						UpdateSchema.To("3006.0.142").ByRunning("ServicePacks.V3006_0.142.sql"),
						UpdateSchema.To("3006.0.143").ByRunning("ServicePacks.V3006_0.143.sql"),
						UpdateSchema.To("3006.0.144").ByRunning("ServicePacks.V3006_0.144.sql"),
						UpdateSchema.To("3006.0.145").ByRunning("ServicePacks.V3006_0.145.sql"),
						UpdateSchema.To("3006.0.146").ByRunning("ServicePacks.V3006_0.146.sql"),
						UpdateSchema.To("3006.0.147"),
						UpdateSchema.To("3006.0.148").ByRunning("ServicePacks.V3006_0.148.sql"),
						UpdateSchema.To("3006.0.149"),
						UpdateSchema.To("3006.0.150"),
						UpdateSchema.To("3006.0.151").ByRunning("ServicePacks.V3006_0.151.sql"),
						UpdateSchema.To("3006.0.152").ByRunning("ServicePacks.V3006_0.152.sql"),
						UpdateSchema.To("3006.0.153").ByRunning("ServicePacks.V3006_0.153.sql"),
						UpdateSchema.To("3006.0.154").ByRunning("ServicePacks.V3006_0.154.sql"),
						UpdateSchema.To("3006.0.155").ByRunning("ServicePacks.V3006_0.155.sql"),
						UpdateSchema.To("3006.0.156").ByRunning("ServicePacks.V3006_0.156.sql"),
						UpdateSchema.To("3006.0.157"),
						UpdateSchema.To("3006.0.158"),
						UpdateSchema.To("3006.0.159").ByRunning("ServicePacks.V3006_0.159.sql"),
						UpdateSchema.To("3006.0.160"),
						UpdateSchema.To("3006.0.161").ByRunning("ServicePacks.V3006_0.161.sql"),
						UpdateSchema.To("3006.0.162").ByRunning("ServicePacks.V3006_0.162.sql"),
						UpdateSchema.To("3006.0.163").ByRunning("ServicePacks.V3006_0.163.sql"),
						UpdateSchema.To("3006.0.164").ByRunning("ServicePacks.V3006_0.164.sql"),
						UpdateSchema.To("3006.0.165"),
						UpdateSchema.To("3006.0.166"),
						UpdateSchema.To("3006.0.167").ByRunning("ServicePacks.V3006_0.167.sql"),
						UpdateSchema.To("3006.0.168"),
						UpdateSchema.To("3006.0.169").ByRunning("ServicePacks.V3006_0.169.sql"),
						UpdateSchema.To("3006.0.170").ByRunning("ServicePacks.V3006_0.170.sql"),
						UpdateSchema.To("3006.0.171").ByRunning("ServicePacks.V3006_0.171.sql"),
						UpdateSchema.To("3006.0.172").ByRunning("ServicePacks.V3006_0.172.sql"),
						UpdateSchema.To("3006.0.173").ByRunning("ServicePacks.V3006_0.173.sql"),
						UpdateSchema.To("3006.0.174").ByRunning("ServicePacks.V3006_0.174.sql"),
						UpdateSchema.To("3006.0.175").ByRunning("ServicePacks.V3006_0.175.sql"),
						UpdateSchema.To("3006.0.176").ByRunning(UpdateTo176),
						UpdateSchema.To("3006.0.177").ByRunning("ServicePacks.V3006_0.177.sql"),
						UpdateSchema.To("3006.0.178"),
                };
            }

            /// <summary>
            /// Adds unique identifier schema 2, creates one counter per listed table, and finally
            /// transfers the counter values from schema 1 to schema 2. The transfer comes last, so
            /// all the counters it fills already exist.
            /// </summary>
            private static void UpdateTo101(SqlCommand command)
            {
                SchemaTools.AddUniqueIdentifierSchema2(command);

                SchemaTools.CreateUniqueIdentifierCounter(command, "Accruable_Benefit_Allowance_By_Month");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Accruable_Benefit_Allowance_By_Staff_Level");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Address");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Benefit");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Benefit_Factor");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Client");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Client_Shortcut");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Client_Shortcut_Group");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Credit_Card");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Custom_Formula");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Custom_Portlet");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Dashboard_Layout");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Datasharing_Group");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Datasharing_Path");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Email_Address");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Feed_Channel");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Feed_Channel_Item");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Feed_Channel_Item_Enclosure");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Feed_Channel_Item_Staff_Read");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Firm_Shortcut");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Firm_Shortcut_Group");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Integration_Sheet_Entry");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Interaction");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Observed_Holiday");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Outlook_Contact_Synchronization_Folder");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Outlook_Contact_Synchronization_Profile");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Outlook_Index_Folder_Firm");
                // This call names the key column explicitly; the other calls use the shorter form.
                SchemaTools.CreateUniqueIdentifierCounter(command, "Outlook_Item", "interaction_KEY");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Outlook_Store");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Project_Template_Definition_Imported");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Report_Image");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Sheet_Entry");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Staff_Benefit");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Staff_Benefit_Entry");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Staff_Shortcut");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Staff_Shortcut_Group");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Staff_Target_Range");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Staff_Target_Range_Day");

                SchemaTools.TransferUniqueIdentifierCounterValues1To2(command);
            }

            /// <summary>
            /// Runs after the 3006.0.115 resource script. It creates counters for the schedule
            /// tables and the two template-assignment tables, then sets the command type back to
            /// Text for whichever action uses the command next.
            /// </summary>
            private static void UpdateTo115(SqlCommand command)
            {
                SchemaTools.CreateUniqueIdentifierCounter(command, "Schedule_Item");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Schedule_Item_Pool");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Schedule_Item_Assignment");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Schedule_Entry");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Scheduled_Benefit");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Scheduled_Benefit_Approved");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Scheduled_Phone_Call_Contact");

                SchemaTools.CreateUniqueIdentifierCounter(command, "Project_Template_Assignment");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Task_Template_Assignment");
                command.CommandType = CommandType.Text;
            }

            /// <summary>
            /// Rebuilds only the two template-assignment counters from 3006.0.115; the other seven
            /// counters made there are left alone. Each drop comes before its create, so the create
            /// starts with no counter of that name.
            /// </summary>
            private static void UpdateTo176(SqlCommand command)
            {
                // The old code in 3006.0.115 did not drop the unique identifier counter first.
                SchemaTools.DropUniqueIdentifierCounter(command, "Project_Template_Assignment");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Project_Template_Assignment");
                SchemaTools.DropUniqueIdentifierCounter(command, "Task_Template_Assignment");
                SchemaTools.CreateUniqueIdentifierCounter(command, "Task_Template_Assignment");
                // Sets the shared command back to Text before the next action reuses it.
                command.CommandType = CommandType.Text;
            }
        }
	}
}
