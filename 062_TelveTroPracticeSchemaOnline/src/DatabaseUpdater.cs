/*
 * Brings a practice database forward through versioned schema steps and can render the update path
 * as a Graphviz DOT diagram. GetDiagram walks the update actions and branch transitions from a
 * starting version and emits edges, merge arrows and highlighted branch-start nodes. The
 * 3003.0.202 and 3003.0.211 steps run embedded SQL batches in a fixed order, then a row-by-row
 * distribution pass. That pass hands each row to CollectionDistributor, which writes back through
 * a delegate that reuses the caller's command. Both passes report a percent and a time-remaining
 * estimate built by FormatTimeRemainingString.
 */
namespace TelveTro.PracticeSchema.Online {
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.SqlClient;
	using System.Diagnostics;
	using System.Globalization;
	using System.Linq;
	using System.Runtime.ExceptionServices;
	using System.Security.Policy;
	using System.Text;
	using TelveTro.Common;
	using TelveTro.Common.SchemaUpdateTools;
	using TelveTro.PracticeSchema.Enumerations;

	public partial class DatabaseUpdater {
		public const string CorrectVersion = "3014.0.128";
		private readonly Action<int, string> ReportProgress;
		internal readonly Func<bool> CancelRequested;
		private readonly IUpdateEnvironment Environment;
		private readonly SqlConnection _connection;
		private SqlTransaction _transaction;
		private readonly string _userName;
		private readonly int _staffKey;
		private readonly DatabaseUpdateReason _reason;
		private readonly ILanguageProvider _languageProvider;
		private readonly IFormatProvider _formatProvider;
		private int _step;
		private int _totalSteps;
		private int _meterSectionStart;
		private const string CheckConstraintTableName = "CheckConstraints";
		private const string ForeignKeyConstraintTableName = "ForeignKeyConstraints";
		private const string IndexTableName = "Indexes";
		private const string ObjectTableName = "Objects";
		private const string RoutineTableName = "Routines";
		private const string UniqueConstraintTableName = "UniqueConstraints";
		private const string ViewTableName = "Views";

		/// <summary>
		/// Builds DOT text as a string. It does not draw anything or touch the database.
		/// </summary>
		public static string GetDiagram(Version startingVersion, string brandId) {
			// A null start becomes version 0.0, so the filters below keep every action and every
			// branch transition.
			startingVersion = startingVersion ?? new Version();
			var buffer = new StringBuilder();
			var updateActions = new UpdateActionCollection();
			// Keeps actions whose result is at or beyond the start. For a start of 3003.0.202, the
			// action producing 3003.0.202 stays, so the edge into the starting node from its
			// predecessor is still drawn.
			foreach (var action in GetUpdateActions(DatabaseUpdateReason.Normal, brandId).Where(u => u.AfterVersion >= startingVersion)) {
				updateActions.Add(action);
			}
			// Materialized with ToArray because the transitions are enumerated twice, once for
			// edges and once for the green node block.
			var branchTransitions = BranchTransitions().Where(t => new Version(t.FirstVersionOfNextBranch) >= startingVersion).ToArray();
			// Opens the graph, makes nodes boxes and adds a legend label. The doubled backslash
			// writes a literal \n, which DOT reads as a line break inside the label.
			buffer.AppendLine("digraph Schema {\r\n\tnode [shape=box];\r\n\tlabel = \"Solid arrows are the normal external path. Dotted arrows are internal development paths. \\nBlue inverse dotted arrows point to the source of an update merged between schema branches.\";\r\n");
			foreach (UpdateAction action in updateActions) {
				// One solid edge per action, written with the invariant culture so version text
				// does not vary by locale.
				buffer.AppendFormat(CultureInfo.InvariantCulture, "\t\"{0}\"->\"{1}\";", action.BeforeVersion, action.AfterVersion);
				// The merge arrow needs a merge source strictly later than the start. This is
				// tighter than the at-or-after filter on AfterVersion, so a merge source equal to
				// the start gets no blue arrow.
				if (action.MergeAfterVersion != null && action.MergeAfterVersion > startingVersion) {
					buffer.AppendFormat(CultureInfo.InvariantCulture, " \"{0}\"->\"{1}\" [arrowhead=invdot,weight=0,style=dashed,color=blue];", action.MergeAfterVersion, action.AfterVersion);
				}
				buffer.AppendLine();
			}
			foreach (var branchTransition in branchTransitions) {
				buffer.AppendLine();
				buffer.AppendLine($"\t// Possible transitions to the branch starting {branchTransition.FirstVersionOfNextBranch}");
				foreach (var priorVersion in branchTransition.AcceptableLastVersionsOfLastBranch) {
					// A gray dotted edge is written only when updateActions.Contains accepts the
					// prior branch version.
					if (updateActions.Contains(new Version(priorVersion))) {
						buffer.AppendLine(StringFormatter.Format("\t\"{0}\"->\"{1}\" [style=dotted,color=gray];", priorVersion, branchTransition.FirstVersionOfNextBranch));
					}
				}
			}
			// The rank=same line is emitted inside a DOT comment, so first-in-branch nodes are
			// only colored green and not forced onto one rank.
			buffer.AppendLine("\r\n\t{");
			buffer.AppendLine("\t\t// First-in-Branch");
			buffer.AppendLine("\t\t//rank = same;");
			foreach (var branchTransition in branchTransitions) {
				buffer.AppendLine(StringFormatter.Format("\t\t\"{0}\" [style=filled,fillcolor=green];", branchTransition.FirstVersionOfNextBranch));
			}
			buffer.AppendLine("\t}");
			buffer.AppendLine("}");
			return buffer.ToString();
		}

		/// <summary>
		/// Picks minutes when the rounded minute count is positive, otherwise seconds, otherwise an
		/// empty string. Convert.ToInt32 rounds half to even: 90 s is 1.5 min, which gives 2
		/// minutes; 89 s gives 1 minute; 29 s gives 0 minutes and falls through to 29 seconds. Zero
		/// or negative spans yield an empty string.
		/// </summary>
		private string FormatTimeRemainingString(TimeSpan remaining) {
			var formatMinutes = OnlineStrings.DatabaseUpdater_MinutesRemaining(_languageProvider.Language);
			var formatSeconds = OnlineStrings.DatabaseUpdater_SecondsRemaining(_languageProvider.Language);
			var minutes = Convert.ToInt32(remaining.TotalMinutes);
			if (minutes > 0) {
				return StringFormatter.Format(formatMinutes, Formatter.FormatInteger(minutes, _formatProvider, true));
			} else {
				var seconds = Convert.ToInt32(remaining.TotalSeconds);
				if (seconds > 0) {
					return StringFormatter.Format(formatSeconds, Formatter.FormatInteger(seconds, _formatProvider, true));
				} else {
					return string.Empty;
				}
			}
		}

		/// <summary>
		/// The batch order matters. The pre-distribution script runs before the C# distribution
		/// pass and the post-distribution script after it. Issues raised by CollectionDistributor
		/// go to IndicateUpdateIssue under this version, with the user and system messages joined
		/// by a newline.
		/// </summary>
		private string UpdateTo_3003_0_202(SqlCommand command) {
			var errorMessageRecorder = new CollectionDistributor.ErrorMessageRecorder((userMessage, systemMessage, critical) => IndicateUpdateIssue(command, "3003.0.202", userMessage + System.Environment.NewLine + systemMessage, critical));
			IndicateProgress(false, "Updating to 3003.0.202a");
			ExecuteBatch(command, "ServicePacks.V3003_0.202_FixIT257906.sql");
			IndicateProgress(false, "Updating to 3003.0.202b");
			ExecuteBatch(command, "ServicePacks.V3003_0.202_FixIT272731.sql");
			IndicateProgress(false, "Updating to 3003.0.202c");
			ExecuteBatch(command, "ServicePacks.V3003_0.202.sql");
			IndicateProgress(false, "Updating to 3003.0.202d");
			ExecuteBatch(command, "ServicePacks.V3003_0.202_PreDistribution.sql");
			UpdateTo_3003_0_202_PerformDistribution(command, errorMessageRecorder);
			IndicateProgress(false, "Updating to 3003.0.202e");
			ExecuteBatch(command, "ServicePacks.V3003_0.202_PostDistribution.sql");
			return SimpleUpdate(command, null, "3003.0.202");
		}

		/// <summary>
		/// Sets up a reusable insert that copies every collection row for one invoice/check pair
		/// with all amounts negated. The NSF ledger entry replaces the check as the collection
		/// source, and update__staff_KEY is 0. The three parameters are handed back through out so
		/// the caller can assign values per row and re-execute the prepared statement.
		/// </summary>
		private static void PrepareNSFDistributionCommand(SqlCommand command, out SqlParameter nsfInvKey, out SqlParameter nsfChkKey, out SqlParameter nsfNsfKey) {
			// Clears any parameters cloned from the source command so only these three remain.
			command.Parameters.Clear();
			nsfInvKey = command.Parameters.Add("@inv__ledger_entry_KEY", SqlDbType.Int);
			nsfChkKey = command.Parameters.Add("@chk__ledger_entry_KEY", SqlDbType.Int);
			nsfNsfKey = command.Parameters.Add("@nsf__ledger_entry_KEY", SqlDbType.Int);
			command.CommandType = CommandType.Text;
			command.CommandText = "insert into\r\n\tdbo.Billing_Decision_Collection\r\n(\r\n\tsheet_entry_KEY\r\n\t, ledger_entry_KEY\r\n\t, collection_source__sheet_entry_KEY\r\n\t, collection_source__ledger_entry_KEY\r\n\t, bill_amount_collected\r\n\t, surcharge_collected\r\n\t, discount_collected\r\n\t, sales_tax_collected\r\n\t, service_tax_collected\r\n\t, collected\r\n\t, update__staff_KEY\r\n)\r\nselect \r\n\tsheet_entry_KEY\r\n\t, ledger_entry_KEY\r\n\t, collection_source__sheet_entry_KEY\r\n\t, @nsf__ledger_entry_KEY\r\n\t, -bill_amount_collected\r\n\t, -surcharge_collected\r\n\t, -discount_collected\r\n\t, -sales_tax_collected\r\n\t, -service_tax_collected\r\n\t, -collected\r\n\t, 0\r\nfrom\r\n\tdbo.Billing_Decision_Collection as BDC\r\nwhere\r\n\tBDC.collection_source__ledger_entry_KEY = @chk__ledger_entry_KEY\r\nand\r\n\tBDC.ledger_entry_KEY = @inv__ledger_entry_KEY";
			command.Prepare();
		}

		/// <summary>
		/// Runs two read queries, then loops over invoice applications. For each one it loads
		/// billing decisions, distributes the applied amount and, when an NSF link exists for the
		/// pair, inserts the negating collection rows.
		/// </summary>
		private void UpdateTo_3003_0_202_PerformDistribution(SqlCommand command, CollectionDistributor.ErrorMessageRecorder errorMessageRecorder) {
			var dataSet = new DataSet {
				Locale = CultureInfo.InvariantCulture
			};
			// Loads applications from invoices (type 1) to any entry that is not an NSF (type 6).
			// These rows drive the loop below.
			command.CommandText = "SELECT \r\n\tLEA.from__ledger_entry_KEY\r\n\t, LEA.to__ledger_entry_KEY\r\n\t, applied_amount\r\nfrom\r\n\tdbo.Ledger_Entry_Application as LEA\r\ninner join \r\n\tdbo.Ledger_Entry as LEF \r\non \r\n\tLEF.ledger_entry_KEY = LEA.from__ledger_entry_KEY\r\ninner join \r\n\tdbo.Ledger_Entry as LET\r\non \r\n\tLET.ledger_entry_KEY = LEA.to__ledger_entry_KEY\r\nwhere \r\n\tLEF.ledger_entry_type_KEY = 1 /* 1=INV */\r\nand\r\n\tLET.ledger_entry_type_KEY <> 6 /* 6=NSF */";
			using (var adapter = new SqlDataAdapter(command)) {
				adapter.Fill(dataSet, "LEA");
			}
			var leaDataTable = dataSet.Tables["LEA"];
			// Finds invoices applied to an NSF entry where that NSF entry is itself applied to a
			// check (type 4). This yields invoice, check and NSF key triples.
			command.CommandText = "SELECT \r\n\tLEA.from__ledger_entry_KEY as inv__ledger_entry_KEY\r\n\t, LEC.ledger_entry_KEY as chk__ledger_entry_KEY\r\n\t, LEA.to__ledger_entry_KEY as nsf__ledger_entry_KEY\r\nfrom\r\n\tdbo.Ledger_Entry_Application as LEA\r\ninner join \r\n\tdbo.Ledger_Entry as LEF \r\non \r\n\tLEF.ledger_entry_KEY = LEA.from__ledger_entry_KEY\r\ninner join \r\n\tdbo.Ledger_Entry as LET\r\non \r\n\tLET.ledger_entry_KEY = LEA.to__ledger_entry_KEY\r\ninner join \r\n\tdbo.Ledger_Entry_Application as LEA_Check\r\non \r\n\tLEA_Check.from__ledger_entry_KEY = LET.ledger_entry_KEY\r\ninner join\r\n\tdbo.Ledger_Entry as LEC\r\non\r\n\tLEC.ledger_entry_KEY = LEA_Check.to__ledger_entry_KEY\r\nwhere \r\n\tLEF.ledger_entry_type_KEY = 1 /* 1=INV */\r\nand\r\n\tLET.ledger_entry_type_KEY = 6 /* 6=NSF */\r\nand\r\n\tLEC.ledger_entry_type_KEY = 4 /* 4=CHK */";
			using (var adapter = new SqlDataAdapter(command)) {
				// A fresh DataSet so the NSF table is filled apart from the LEA table, which
				// leaTableData still holds.
				dataSet = new DataSet {
					Locale = CultureInfo.InvariantCulture
				};
				adapter.Fill(dataSet, "NSF");
			}
			var nsfDataTable = dataSet.Tables["NSF"];
			// The composite key on invoice and check makes the Rows.Find lookup below possible.
			// Setting it fails if the query returned the same pair twice.
			nsfDataTable.PrimaryKey = new[] {
				nsfDataTable.Columns["inv__ledger_entry_KEY"],
				nsfDataTable.Columns["chk__ledger_entry_KEY"]
			};
			// A clone gives the NSF insert its own prepared text, because executeNonQuerySql keeps
			// overwriting the text and parameters of command.
			var nsfCommand = command.Clone();
			PrepareNSFDistributionCommand(nsfCommand, out var nsfInvKeyParameter, out var nsfChkKeyParameter, out var nsfNsfKeyParameter);
			var leaRowCount = leaDataTable.Rows.Count;
			// An empty LEA table skips the whole loop, which also keeps the percent math away from
			// a zero row count.
			if (leaRowCount > 0) {
				var leaCount = 0;
				// CollectionDistributor issues its writes through this delegate. Each call
				// replaces the shared command's text and parameters before executing.
				CollectionDistributor.ExecuteNonQuerySql executeNonQuerySql = (sql, parameters) => {
					command.CommandText = sql;
					command.Parameters.Clear();
					command.Parameters.AddRange(parameters);
					command.ExecuteNonQuery();
				};
				var ledgerKeyParameter = new SqlParameter("ledger_entry_KEY", SqlDbType.Int);
				var reportedPercent = -1M;
				var startTime = DateTime.Now;
				// Progress is reported at least every 15 seconds even when the rounded percent has
				// not moved.
				var nextReportTime = startTime.AddSeconds(15);
				// The select is prepared once with a single parameter. The adapter is then reused
				// for every row, with only the parameter value changing.
				using (var selectCommand = command.Clone()) {
					selectCommand.Parameters.Clear();
					selectCommand.Parameters.Add(ledgerKeyParameter);
					selectCommand.CommandText = GetResourceString("ServicePacks.V3003_0.202_SelectForDistribution.sql");
					selectCommand.Prepare();
					using (var adapter = new SqlDataAdapter(selectCommand)) {
						foreach (DataRow leaRow in leaDataTable.Rows) {
							var fromKey = (int)leaRow["from__ledger_entry_KEY"];
							var toKey = (int)leaRow["to__ledger_entry_KEY"];
							ledgerKeyParameter.Value = fromKey;
							// A new DataSet per row so billing decision rows from earlier invoices
							// do not pile up in the table passed to the distributor.
							dataSet = new DataSet {
								Locale = CultureInfo.InvariantCulture
							};
							adapter.Fill(dataSet, "Billing_Decision");
							var bdDataTable = dataSet.Tables["Billing_Decision"];
							CollectionDistributor.DistributeLEAToBDC(executeNonQuerySql, fromKey, toKey, (decimal)leaRow["applied_amount"], bdDataTable, errorMessageRecorder);
							// Looks the pair up as invoice and toKey, with toKey acting as the
							// check key. A hit means that check was reversed by an NSF, so its
							// collections for this invoice are negated.
							var nsfRow = nsfDataTable.Rows.Find(new object[] { fromKey, toKey });
							if (nsfRow != null) {
								nsfInvKeyParameter.Value = fromKey;
								nsfChkKeyParameter.Value = toKey;
								nsfNsfKeyParameter.Value = nsfRow["nsf__ledger_entry_KEY"];
								nsfCommand.ExecuteNonQuery();
							}
							++leaCount;
							var currentTime = DateTime.Now;
							// Fraction done, rounded to two places with midpoints away from zero.
							// For example, 37 of 400 is 0.0925, which becomes 0.09. A message is
							// sent when this value changes or when the 15-second timer expires.
							var percent = Math.Round(leaCount / (decimal)leaRowCount, 2, MidpointRounding.AwayFromZero);
							if (reportedPercent != percent || currentTime > nextReportTime) {
								string progressMessage = string.Empty;
								try {
									nextReportTime = currentTime.AddSeconds(15);
									reportedPercent = percent;
									var elapsedTime = DateTime.Now - startTime;
									// Total time is estimated as elapsed time divided by the
									// fraction done. With 60 s elapsed after 100 of 400 rows, the
									// total is 240 s, so 180 s remain and "3 minutes" is shown.
									var totalEstimatedTime = new TimeSpan(0, 0, Convert.ToInt32(elapsedTime.TotalSeconds / (leaCount / (double)leaRowCount)));
									var estimatedTimeRemaining = totalEstimatedTime - elapsedTime;
									var formatPercentComplete = OnlineStrings.DatabaseUpdater_DistributingReceipts(_languageProvider.Language);
									progressMessage = StringFormatter.Format(formatPercentComplete, Formatter.FormatPercent(percent, _formatProvider), FormatTimeRemainingString(estimatedTimeRemaining));
								} catch { }
								IndicateProgress(false, progressMessage);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Has the same shape as the 3003.0.202 step: one batch, a distribution pass, then
		/// SimpleUpdate records the version.
		/// </summary>
		private string UpdateTo_3003_0_211(SqlCommand command) {
			var errorMessageRecorder = new CollectionDistributor.ErrorMessageRecorder((userMessage, systemMessage, critical) => IndicateUpdateIssue(command, "3003.0.211", userMessage + System.Environment.NewLine + systemMessage, critical));
			IndicateProgress(false, "Updating to 3003.0.211a");
			ExecuteBatch(command, "ServicePacks.V3003_0.211.sql");
			UpdateTo_3003_0_211_PerformDistribution(command, errorMessageRecorder);
			return SimpleUpdate(command, null, "3003.0.211");
		}

		/// <summary>
		/// Re-splits collected tax for each ledger entry and collection source pair whose stored
		/// sales or service tax totals differ from its tax collection rows. It reloads the pair's
		/// collections and taxing authorities and passes them to DistributeBDCToBDTC.
		/// </summary>
		private void UpdateTo_3003_0_211_PerformDistribution(SqlCommand command, CollectionDistributor.ErrorMessageRecorder errorMessageRecorder) {
			var dataSet = new DataSet {
				Locale = CultureInfo.InvariantCulture
			};
			// Sums tax collections by authority type, with 1 counted as sales and 2 as service. A
			// collection with no tax rows compares against 0.00, so any nonzero stored tax selects
			// it. Distinct yields one row per pair.
			command.CommandText = "\r\nselect distinct\r\n\tBDC.ledger_entry_KEY\r\n\t, BDC.collection_source__ledger_entry_KEY\r\nfrom \r\n\tdbo.Billing_Decision_Collection as BDC\r\nleft outer join\r\n\t(\r\n\t\tselect\r\n\t\t\tBDTC.sheet_entry_KEY\r\n\t\t\t, BDTC.ledger_entry_KEY\r\n\t\t\t, BDTC.collection_source__ledger_entry_KEY\r\n\t\t\t, sum(case when TA.taxing_authority_type_KEY = 1 then amount_collected else 0 end) as sales_tax_collected\r\n\t\t\t, sum(case when TA.taxing_authority_type_KEY = 2 then amount_collected else 0 end) as service_tax_collected\r\n\t\tfrom\r\n\t\t\tdbo.Billing_Decision_Tax_Collection as BDTC\r\n\t\tinner join\r\n\t\t\tdbo.Taxing_Authority as TA\r\n\t\ton\r\n\t\t\tTA.taxing_authority_KEY = BDTC.taxing_authority_KEY\r\n\t\tgroup by\r\n\t\t\tBDTC.sheet_entry_KEY\r\n\t\t\t, BDTC.ledger_entry_KEY\r\n\t\t\t, BDTC.collection_source__ledger_entry_KEY\r\n\t) as BDTC\r\non\r\n\tBDC.ledger_entry_KEY = BDTC.ledger_entry_KEY\r\nand\r\n\tBDC.sheet_entry_KEY = BDTC.sheet_entry_KEY\r\nand\r\n\tBDC.collection_source__ledger_entry_KEY = BDTC.collection_source__ledger_entry_KEY\r\nwhere\r\n\tBDC.sales_tax_collected <> coalesce(BDTC.sales_tax_collected, 0.00)\r\nor\r\n\tBDC.service_tax_collected <> coalesce(BDTC.service_tax_collected, 0.00)";
			using (var adapter = new SqlDataAdapter(command)) {
				adapter.Fill(dataSet, "LEA");
			}
			var billingDecisionCollectionDataTable = dataSet.Tables["LEA"];
			var rowCount = billingDecisionCollectionDataTable.Rows.Count;
			if (rowCount > 0) {
				var count = 0;
				CollectionDistributor.ExecuteNonQuerySql executeNonQuerySql = (sql, parameters) => {
					command.CommandText = sql;
					command.Parameters.Clear();
					command.Parameters.AddRange(parameters);
					command.ExecuteNonQuery();
				};
				// These parameter objects are reused across iterations. They are cleared and
				// re-added every pass because executeNonQuerySql clears the same command's
				// parameter list.
				var ledgerKeyParameter = new SqlParameter("ledger_entry_KEY", SqlDbType.Int);
				var collectionSourceLedgerKeyParameter = new SqlParameter("collection_source__ledger_entry_KEY", SqlDbType.Int);
				var reportedPercent = -1M;
				var startTime = DateTime.Now;
				foreach (DataRow row in billingDecisionCollectionDataTable.Rows) {
					var ledgerKey = (int)row["ledger_entry_KEY"];
					var collectionSourceLedgerKey = (int)row["collection_source__ledger_entry_KEY"];
					ledgerKeyParameter.Value = ledgerKey;
					collectionSourceLedgerKeyParameter.Value = collectionSourceLedgerKey;
					command.Parameters.Clear();
					command.Parameters.Add(ledgerKeyParameter);
					command.Parameters.Add(collectionSourceLedgerKeyParameter);
					// Returns two result sets. The first holds every collection row for the pair,
					// since its mismatch filter is commented out in the SQL. The second holds the
					// entry's taxing authority amounts with collected sums, limited to activity
					// class 1 and excluding progress-billing entries whose invoiced amount is
					// negative.
					command.CommandText = "\r\nselect \r\n\tBDC.ledger_entry_KEY\r\n\t, BDC.sheet_entry_KEY\r\n\t, BDC.sales_tax_collected\r\n\t, BDC.service_tax_collected\r\n\t, BDC.collection_source__ledger_entry_KEY\r\n\t, BDC.collection_source__sheet_entry_KEY\r\nfrom \r\n\tdbo.Billing_Decision_Collection as BDC\r\nleft outer join\r\n\t(\r\n\t\tselect\r\n\t\t\tBDTC.sheet_entry_KEY\r\n\t\t\t, BDTC.ledger_entry_KEY\r\n\t\t\t, sum(case when TA.taxing_authority_type_KEY = 1 then amount_collected else 0 end) as sales_tax_collected\r\n\t\t\t, sum(case when TA.taxing_authority_type_KEY = 2 then amount_collected else 0 end) as service_tax_collected\r\n\t\tfrom\r\n\t\t\tdbo.Billing_Decision_Tax_Collection as BDTC\r\n\t\tinner join\r\n\t\t\tdbo.Taxing_Authority as TA\r\n\t\ton\r\n\t\t\tTA.taxing_authority_KEY = BDTC.taxing_authority_KEY\r\n\t\tgroup by\r\n\t\t\tBDTC.sheet_entry_KEY\r\n\t\t\t, BDTC.ledger_entry_KEY\r\n\t) as BDTC\r\non\r\n\tBDC.ledger_entry_KEY = BDTC.ledger_entry_KEY\r\nand\r\n\tBDC.sheet_entry_KEY = BDTC.sheet_entry_KEY\r\nwhere\r\n\tBDC.ledger_entry_KEY = @ledger_entry_KEY\r\nand\r\n\tBDC.collection_source__ledger_entry_KEY = @collection_source__ledger_entry_KEY\r\n--and\r\n--\t(\r\n--\t\tBDC.sales_tax_collected <> coalesce(BDTC.sales_tax_collected, 0.00)\r\n--\tor\r\n--\t\tBDC.service_tax_collected <> coalesce(BDTC.service_tax_collected, 0.00)\r\n--\t)\r\n\r\n\r\n\r\nselect\r\n\tBDTA.amount\r\n\t, coalesce(BDTC.amount_collected, 0.00) as amount_collected\r\n\t, BDTA.ledger_entry_KEY\r\n\t, BDTA.sheet_entry_KEY\r\n\t, BDTA.taxing_authority_KEY\r\n\t, TA.taxing_authority_type_KEY\r\nfrom\r\n\tdbo.Billing_Decision_Taxing_Authority as BDTA\r\ninner join\r\n\tdbo.Taxing_Authority as TA\r\non\r\n\tTA.taxing_authority_KEY = BDTA.taxing_authority_KEY\r\ninner join\r\n\tdbo.Billing_Decision as BD\r\non\r\n\tBD.ledger_entry_KEY = BDTA.ledger_entry_KEY\r\nand\r\n\tBD.sheet_entry_KEY = BDTA.sheet_entry_KEY\r\ninner join\r\n\tdbo.Sheet_Entry as SHE\r\non\r\n\tSHE.sheet_entry_KEY = BDTA.sheet_entry_KEY\r\ninner join\r\n\tdbo.Ledger_Entry as LE\r\non\r\n\tLE.ledger_entry_KEY = BDTA.ledger_entry_KEY\r\ninner join\r\n\tdbo.Activity as A\r\non\r\n\tA.activity_KEY = SHE.activity_KEY\r\nleft outer join\r\n\t(\r\n\t\tselect \r\n\t\t\tledger_entry_KEY\r\n\t\t\t, sheet_entry_KEY\r\n\t\t\t, taxing_authority_KEY\r\n\t\t\t, sum(amount_collected) as amount_collected\r\n\t\tfrom\r\n\t\t\tdbo.Billing_Decision_Tax_Collection\r\n\t\tgroup by\r\n\t\t\tledger_entry_KEY\r\n\t\t\t, sheet_entry_KEY\r\n\t\t\t, taxing_authority_KEY\r\n\t) as BDTC\r\non\r\n\tBDTC.sheet_entry_KEY = BDTA.sheet_entry_KEY\r\nand\r\n\tBDTC.ledger_entry_KEY = BDTA.ledger_entry_KEY\r\nand\r\n\tBDTC.taxing_authority_KEY = BDTA.taxing_authority_KEY\r\nwhere\r\n\tA.activity_class_KEY = 1 /* 1 == Billable */\r\nand\r\n\tnot (SHE.sheet_entry_type_KEY = 2 /* 2 == ProgressBilling */ and BD.invoiced < 0)\r\nand\r\n\tBDTA.ledger_entry_KEY = @ledger_entry_KEY";
					dataSet = new DataSet {
						Locale = CultureInfo.InvariantCulture
					};
					using (var adapter = new SqlDataAdapter(command)) {
						// Maps the adapter's default result names, Table and Table1, to the names
						// the distributor call reads.
						adapter.TableMappings.Add("Table", "Billing_Decision_Collection");
						adapter.TableMappings.Add("Table1", "Billing_Decision_Taxing_Authority");
						adapter.Fill(dataSet);
					}
					CollectionDistributor.DistributeBDCToBDTC(executeNonQuerySql, ledgerKey, collectionSourceLedgerKey, dataSet.Tables["Billing_Decision_Collection"], dataSet.Tables["Billing_Decision_Taxing_Authority"], errorMessageRecorder);
					++count;
					// Unlike the 3003.0.202 pass there is no 15-second timer. A message is sent
					// only when the rounded percent changes, so at most about one hundred messages
					// go out.
					var percent = Math.Round(count / (decimal)rowCount, 2, MidpointRounding.AwayFromZero);
					if (reportedPercent != percent) {
						string progressMessage = string.Empty;
						try {
							reportedPercent = percent;
							var elapsedTime = DateTime.Now - startTime;
							var totalEstimatedTime = new TimeSpan(0, 0, Convert.ToInt32(elapsedTime.TotalSeconds / (count / (double)rowCount)));
							var estimatedTimeRemaining = totalEstimatedTime - elapsedTime;
							var formatPercentComplete = OnlineStrings.DatabaseUpdater_DistributingTax(_languageProvider.Language);
							progressMessage = StringFormatter.Format(formatPercentComplete, Formatter.FormatPercent(percent, _formatProvider), FormatTimeRemainingString(estimatedTimeRemaining));
						} catch { }
						IndicateProgress(false, progressMessage);
					}
				}
			}
		}
	}
}
