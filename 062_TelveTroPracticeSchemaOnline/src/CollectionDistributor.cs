/*
 * Splits an amount applied to an invoice across the invoice's open billing parts, in proportion to
 * what each part still owes, and inserts the resulting shares into SQL Server. DistributeLEAToBDC
 * turns each billing decision row into up to five parts: bill amount, surcharge, sales tax,
 * service tax, and discount with its sign flipped. It proposes a share for each part, rounds the
 * shares to cents, and nudges single cents until they sum to the applied amount. It then regroups
 * the shares into one Billing_Decision_Collection row per ledger and sheet entry.
 * DistributeBDCToBDTC takes such collection rows and spreads each nonzero sales or service tax
 * amount over the matching taxing authority rows with the same algorithm. Both write a DataTable
 * as XML and hand it to the caller's executor for an OPENXML insert, and they report detected
 * problems through the optional error recorder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.Online
{
	/// <summary>
	/// Stateless helpers: the database work goes through the ExecuteNonQuerySql delegate the caller
	/// passes in, so the connection and transaction belong to the caller.
	/// </summary>
	static class CollectionDistributor
	{
		#region General

		/// <summary>
		/// Distributes appliedAmount over every open part of billingDecisionTable and inserts one
		/// Billing_Decision_Collection row per ledger and sheet entry touched. The insert is
		/// skipped when the amount is zero, when nothing is open, or when the rounding correction
		/// gives up.
		/// </summary>
		public static void DistributeLEAToBDC
		(
			ExecuteNonQuerySql executor,
			int ledgerEntryKey,
			int collectionSourceLedgerEntryKey,
			decimal appliedAmount,
			DataTable billingDecisionTable,
			ErrorMessageRecorder errorMessageRecorder
		)
		{
			// A zero application has nothing to distribute, so no rows are written and the
			// executor is not called.
			if (appliedAmount.Equals(decimal.Zero))
			{
				return;
			}

			// Gather up the distribution columns to a list
			var distributions = new List<Distribution>(billingDecisionTable.Rows.Count * 5);
			// The sum counts discounts as negative. For example, bill 100 and discount 10, both
			// uncollected, give a sum of 90.
			var sumOfUncollected = CreateDistributions(billingDecisionTable, distributions);

			// make sure we have something to which to distribute collection
			if ((distributions.Count == 0) || sumOfUncollected.Equals(decimal.Zero))
			{
				// The error is flagged as critical, and the method returns before building or
				// inserting anything. This also avoids dividing by a zero sum below.
				errorMessageRecorder?.Invoke(
					"COLLECTION DISTRIBUTION: A receipt is applied to an invoice that should not be able to have anything applied to it (there are no open billing decision records).",
					StringFormatter.Format("See SELECT * FROM dbo.Ledger_Entry_Application WHERE from__ledger_entry_KEY = {0} AND to__ledger_entry_KEY = {1}", ledgerEntryKey.ToString(CultureInfo.InvariantCulture), collectionSourceLedgerEntryKey.ToString(CultureInfo.InvariantCulture)),
					true);
				return;
			}

			// propose collections to be distributed by normalizing the uncollected amount from zero to the amount of this collection application
			var totalProposedCollected = 0.0m; // will track the rounding issue
			foreach (var distribution in distributions)
			{
				// Each part's share of the open total, scaled to the applied amount. For example,
				// applying 90 against bill 100 and discount 10 (stored as −10) gives 100/90×90 =
				// 100 for the bill and −10/90×90 = −10 for the discount.
				var proposedCollection = (distribution.Invoiced - distribution.Collected) / sumOfUncollected * appliedAmount;
				// The user is not allowed to collect more than invoiced; so do not allow the distribution to report that though; although this does mess up the "math" in total.
				var distributed = distribution.TrySetProposedCollection(proposedCollection);
				// A share rejected for over-collecting is capped at what remains on that part. If
				// the signs disagree, the part keeps its prior proposal, which is zero for a new
				// Distribution.
				if (!distributed && (Math.Sign(proposedCollection) == Math.Sign(distribution.Invoiced - distribution.Collected)))
				{
					// the user is trying to collect more than normailized; so distribute all that remains
					distribution.ProposedCollection = distribution.Invoiced - distribution.Collected;
				}
				// Capping can leave this total short of appliedAmount. The correction loop below
				// then has to find the missing cents on other parts.
				totalProposedCollected += distribution.ProposedCollectionRounded;
			}

			// address any rounding issues if needed
			if (totalProposedCollected != appliedAmount)
			{
				decimal roundingAdjustment;
				// Over-collection removes one cent at a time, starting with the parts whose error
				// is most negative, meaning they were rounded up the most.
				if (totalProposedCollected > appliedAmount)
				{
					roundingAdjustment = -0.01m;
					distributions.Sort((a, b) => a.ProposedCollectionRoundingError.CompareTo(b.ProposedCollectionRoundingError));
				}
				else
				{
					// Under-collection adds one cent at a time, starting with the parts that were
					// rounded down the most.
					roundingAdjustment = 0.01m;
					distributions.Sort((a, b) => b.ProposedCollectionRoundingError.CompareTo(a.ProposedCollectionRoundingError));
				}
				// Counts how many whole cents the total is off, capped to fit an int. For example,
				// three parts of 33.333… against 100.00 total 99.99, which gives 1.
				var maxCursorLap = (int)Math.Min(int.MaxValue, decimal.Truncate(Math.Abs(totalProposedCollected - appliedAmount) * 100));
				while (totalProposedCollected != appliedAmount)
				{
					// The post-decrement allows maxCursorLap + 1 passes over the list before
					// giving up. When it gives up, no collection is inserted for this application.
					if (maxCursorLap-- < 0)
					{
						errorMessageRecorder?.Invoke
						(
							StringFormatter.Format("COLLECTION DISTRIBUTION: Failed to resolve rounding issues when attempting to distribute ${0} collection; collection was not distributed.", Formatter.FormatCurrency(appliedAmount, CultureInfo.InvariantCulture)),
							StringFormatter.Format("SELECT * FROM dbo.Ledger_Entry_Application WHERE from__ledger_entry_KEY = {0} AND to__ledger_entry_KEY = {1}", ledgerEntryKey.ToString(CultureInfo.InvariantCulture), collectionSourceLedgerEntryKey.ToString(CultureInfo.InvariantCulture)),
							true
						);
						return;
					}
					// Each accepted cent moves the total by exactly one cent. Parts that would
					// become over-collected are skipped, so a single pass can move the total by
					// fewer cents than there are parts.
					foreach (var distribution in distributions)
					{
						// the user is not allowed to collect more than invoiced; so do not allow the distribution to report that though; although this does mess up the "math" in total.
						if (distribution.TrySetProposedCollection(distribution.ProposedCollectionRounded + roundingAdjustment))
						{
							totalProposedCollected += roundingAdjustment;
							if (totalProposedCollected == appliedAmount)
							{
								// Stops as soon as the target is hit, so later parts in the sorted
								// order keep their rounded value.
								break;
							}
						}
					}
				}
			}

			// Create the Billing_Decision_Collection rows over which to post
			var billingDecisionCollection = CreateBillingDecisionCollectionRows(distributions, collectionSourceLedgerEntryKey);
			// Attribute mapping makes WriteXml emit each column as an XML attribute. This matches
			// the attribute-centric flag 1 passed to OPENXML in the query.
			foreach (DataColumn column in billingDecisionCollection.Columns)
			{
				column.ColumnMapping = MappingType.Attribute;
			}
			var stringWriter = new StringBuilder();
			using (var writer = new StringWriter(stringWriter, CultureInfo.InvariantCulture))
			{
				// A DataTable outside a DataSet is written under a DocumentElement root, with one
				// element named after the table per row. The OPENXML path depends on that, so
				// renaming the table would break the insert.
				billingDecisionCollection.WriteXml(writer);
			}
			// The whole XML document goes to the server as a single NText parameter, so all rows
			// are inserted by one statement.
			var billingDecisionCollectionParameter = new SqlParameter("@doc", SqlDbType.NText)
			{
				Value = stringWriter.ToString()
			};

			// Parses @doc, inserts every Billing_Decision_Collection element as a row with the
			// amounts cast to decimal(9,2), and then frees the parsed document handle.
			const string BILLING_DECISION_COLLECTION_QUERY = @"
DECLARE @idoc int;
EXEC sp_xml_preparedocument @idoc OUTPUT, @doc;
INSERT INTO dbo.Billing_Decision_Collection
(
	ledger_entry_KEY,
	sheet_entry_KEY,
	collection_source__ledger_entry_KEY,
	collection_source__sheet_entry_KEY,
	bill_amount_collected,
	surcharge_collected,
	discount_collected,
	sales_tax_collected ,
	service_tax_collected  ,
	collected
)
SELECT
	ledger_entry_KEY,
	sheet_entry_KEY,
	collection_source__ledger_entry_KEY,
	collection_source__sheet_entry_KEY,
	bill_amount_collected,
	surcharge_collected,
	discount_collected,
	sales_tax_collected ,
	service_tax_collected ,
	collected
FROM 
	OPENXML (@idoc, '/DocumentElement/Billing_Decision_Collection',1) WITH 
	(
		ledger_entry_KEY  int,
		sheet_entry_KEY int,
		collection_source__ledger_entry_KEY int,
		collection_source__sheet_entry_KEY int,
		bill_amount_collected decimal(9,2),
		surcharge_collected decimal(9,2),
		discount_collected decimal(9,2),
		sales_tax_collected decimal(9,2),
		service_tax_collected decimal(9,2),
		collected decimal(9,2)
	);
EXEC sp_xml_removedocument @idoc;";

			// Execute the insert query passing the xml document as a parameter
			executor(
				BILLING_DECISION_COLLECTION_QUERY,
				new[] { billingDecisionCollectionParameter }
			);
		}

		/// <summary>
		/// Spreads the sales and service tax in the given collection rows over the taxing authority
		/// rows for the same sheet entry. All resulting rows are gathered into one table and
		/// inserted together.
		/// </summary>
		public static void DistributeBDCToBDTC
		(
			ExecuteNonQuerySql executor,
			int ledgerEntryKey,
			int collectionSourceLedgerEntryKey,
			DataTable billingDecisionCollectionTable,
			DataTable billingDecisionTaxingAuthorityTable,
			ErrorMessageRecorder errorMessageRecorder
		)
		{
			// make sure we have something to which to distribute collection
			if (billingDecisionTaxingAuthorityTable.Rows.Count == 0)
			{
				// Without any taxing authority rows there is nowhere to put tax, so nothing is
				// inserted and no error is recorded.
				return;
			}

			// distribute sales_tax_collected and service_tax_collected for all parts
			var taxTypeKeyColumnNames = new[]
			{
				new KeyValuePair<string, int>("sales_tax_collected", 1),
				new KeyValuePair<string, int>("service_tax_collected", 2),
			};
			// This table is shared by every call of the private overload below, which appends its
			// rows here before the single insert at the end.
			var bdtcTable = new DataTable("Billing_Decision_Tax_Collection") { Locale = CultureInfo.InvariantCulture };
			bdtcTable.Columns.AddRange(new[]
			{
				new DataColumn("ledger_entry_KEY", typeof(int)),
				new DataColumn("sheet_entry_KEY", typeof(int)),
				new DataColumn("taxing_authority_KEY", typeof(int)),
				new DataColumn("amount_collected", typeof(decimal)),
				new DataColumn("collection_source__ledger_entry_KEY", typeof(int)),
				new DataColumn("collection_source__sheet_entry_KEY", typeof(int))
			});
			foreach (DataColumn column in bdtcTable.Columns)
			{
				// These columns are written as attributes for the attribute-centric OPENXML read,
				// the same as in the collection insert.
				column.ColumnMapping = MappingType.Attribute;
			}
			// Only collection rows carrying some tax need authority rows.
			var expression = "sales_tax_collected <> 0.00 or service_tax_collected <> 0.00";
			var taxedCollectionRows = billingDecisionCollectionTable.Select(expression, string.Empty);
			foreach (var taxedCollectionRow in taxedCollectionRows)
			{
				var sheetEntryKey = (int)taxedCollectionRow["sheet_entry_KEY"];

				// two passes: (1) sales_tax_collected, (2) service_tax_collected
				foreach (var taxTypeKeyColumn in taxTypeKeyColumnNames)
				{
					// The column names match the ones written by
					// CreateBillingDecisionCollectionRows, where discount is already flipped back
					// to positive.
					var applyThisAmount = (decimal)taxedCollectionRow[taxTypeKeyColumn.Key];
					if (applyThisAmount != decimal.Zero)
					{
						// The ledger key is the method argument, not the collection row's value.
						// The key-value pair supplies the taxing authority type: 1 for sales tax,
						// 2 for service tax.
						expression = string.Format(new DataSetExpressionFormatter(), "ledger_entry_KEY = {0} and sheet_entry_KEY = {1} and taxing_authority_type_KEY = {2}", ledgerEntryKey, sheetEntryKey, taxTypeKeyColumn.Value);
						var billingDecisionTaxingAuthorityView = new DataView(billingDecisionTaxingAuthorityTable, expression, string.Empty, DataViewRowState.CurrentRows);
						// A failure inside this call only drops the rows for this one tax amount.
						// Rows from other amounts are still inserted.
						DistributeBDCToBDTC(ledgerEntryKey, collectionSourceLedgerEntryKey, applyThisAmount, billingDecisionTaxingAuthorityView, errorMessageRecorder, bdtcTable);
					}
				}
			}

			var stringWriter = new StringBuilder();
			using (var writer = new StringWriter(stringWriter, CultureInfo.InvariantCulture))
			{
				bdtcTable.WriteXml(writer);
			}
			var bdtcParameter = new SqlParameter("@doc", SqlDbType.NText)
			{
				Value = stringWriter.ToString()
			};

			// Same OPENXML pattern as the collection insert, but the element path and columns are
			// those of Billing_Decision_Tax_Collection.
			const string BILLING_DECISION_TAX_COLLECTION_QUERY = @"
DECLARE @idoc int;
EXEC sp_xml_preparedocument @idoc OUTPUT, @doc;
INSERT INTO dbo.Billing_Decision_Tax_Collection
(
	ledger_entry_KEY,
	sheet_entry_KEY,
	taxing_authority_KEY,
	collection_source__ledger_entry_KEY,
	collection_source__sheet_entry_KEY,
	amount_collected
)
SELECT
	ledger_entry_KEY,
	sheet_entry_KEY,
	taxing_authority_KEY,
	collection_source__ledger_entry_KEY,
	collection_source__sheet_entry_KEY,
	amount_collected
FROM 
	OPENXML (@idoc, '/DocumentElement/Billing_Decision_Tax_Collection',1) WITH 
	(
		ledger_entry_KEY  int,
		sheet_entry_KEY int,
		taxing_authority_KEY int,
		collection_source__ledger_entry_KEY int,
		collection_source__sheet_entry_KEY int,
		amount_collected decimal(9,2)
	);
EXEC sp_xml_removedocument @idoc;";

			// Execute the insert query passing the xml document as a parameter
			executor(
				BILLING_DECISION_TAX_COLLECTION_QUERY,
				new[] { bdtcParameter }
			);
		}

		/// <summary>
		/// Runs the same proportional split and cent correction as DistributeLEAToBDC, but for one
		/// tax amount over one view of taxing authority rows. It appends rows to bdtcTable instead
		/// of inserting them itself.
		/// </summary>
		private static void DistributeBDCToBDTC
		(
			int ledgerEntryKey,
			int collectionSourceLedgerEntryKey,
			decimal appliedAmount,
			DataView billingDecisionTaxingAuthorityView,
			ErrorMessageRecorder errorMessageRecorder,
			DataTable bdtcTable
		)
		{
			if (appliedAmount.Equals(decimal.Zero))
			{
				return;
			}

			// Gather up the distribution columns to a list
			var distributions = new List<Distribution>(billingDecisionTaxingAuthorityView.Count);
			// Each authority row yields at most one part, based on its amount and amount_collected
			// columns, with no sign flip.
			var sumOfUncollected = CreateBdtaDistributions(billingDecisionTaxingAuthorityView, distributions);

			// make sure we have something to which to distribute collection
			if ((distributions.Count == 0) || sumOfUncollected.Equals(decimal.Zero))
			{
				errorMessageRecorder?.Invoke(
					"COLLECTION DISTRIBUTION: A receipt is applied to tax on an item on an invoice that should not be able to have anything applied to tax on it (there are no open Billing_Decision_Taxing_Authority records).",
					StringFormatter.Format("See SELECT * FROM dbo.Ledger_Entry_Application WHERE from__sheet_entry_KEY = {0} AND to__sheet_entry_KEY = {1}", ledgerEntryKey.ToString(CultureInfo.InvariantCulture), collectionSourceLedgerEntryKey.ToString(CultureInfo.InvariantCulture)),
					true);
				return;
			}

			// propose collections to be distributed by normalizing the uncollected amount from zero to the amount of this collection application
			var totalProposedCollected = 0.0m; // will track the rounding issue
			foreach (var distribution in distributions)
			{
				// Each authority's share of the open tax, scaled to the tax being applied. For
				// example, authorities with 6 and 2 open receiving 4 get 3 and 1.
				var proposedCollection = (distribution.Invoiced - distribution.Collected) / sumOfUncollected * appliedAmount;
				// The user is not allowed to collect more than invoiced; so do not allow the distribution to report that though; although this does mess up the "math" in total.
				var distributed = distribution.TrySetProposedCollection(proposedCollection);
				if (!distributed && (Math.Sign(proposedCollection) == Math.Sign(distribution.Invoiced - distribution.Collected)))
				{
					// the user is trying to collect more than normailized; so distribute all that remains
					distribution.ProposedCollection = distribution.Invoiced - distribution.Collected;
				}
				totalProposedCollected += distribution.ProposedCollectionRounded;
			}

			// address any rounding issues if needed
			if (totalProposedCollected != appliedAmount)
			{
				decimal roundingAdjustment;
				if (totalProposedCollected > appliedAmount)
				{
					roundingAdjustment = -0.01m;
					distributions.Sort((a, b) => a.ProposedCollectionRoundingError.CompareTo(b.ProposedCollectionRoundingError));
				}
				else
				{
					roundingAdjustment = 0.01m;
					distributions.Sort((a, b) => b.ProposedCollectionRoundingError.CompareTo(a.ProposedCollectionRoundingError));
				}
				// As in DistributeLEAToBDC, this caps the correction at the number of cents the
				// total is off, plus one final pass.
				var maxCursorLap = (int)Math.Min(int.MaxValue, decimal.Truncate(Math.Abs(totalProposedCollected - appliedAmount) * 100));
				while (totalProposedCollected != appliedAmount)
				{
					if (maxCursorLap-- < 0)
					{
						errorMessageRecorder?.Invoke
						(
							StringFormatter.Format("COLLECTION DISTRIBUTION: Failed to resolve rounding issues when attempting to distribute ${0} tax collection; collection was not distributed.", appliedAmount.ToString(CultureInfo.InvariantCulture)),
							StringFormatter.Format("SELECT * FROM dbo.Ledger_Entry_Application WHERE from__sheet_entry_KEY = {0} AND to__sheet_entry_KEY = {1}", ledgerEntryKey.ToString(CultureInfo.InvariantCulture), collectionSourceLedgerEntryKey.ToString(CultureInfo.InvariantCulture)),
							true
						);
						// Returning here leaves bdtcTable without rows for this tax amount.
						return;
					}
					foreach (var distribution in distributions)
					{
						// the user is not allowed to collect more than invoiced; so do not allow the distribution to report that though; although this does mess up the "math" in total.
						if (distribution.TrySetProposedCollection(distribution.ProposedCollectionRounded + roundingAdjustment))
						{
							totalProposedCollected += roundingAdjustment;
							if (totalProposedCollected == appliedAmount)
							{
								break;
							}
						}
					}
				}
			}

			// Create the Billing_Decision_Tax_Collection rows over which to post
			foreach (var distribution in distributions)
			{
				// Adds one row per authority part, including parts whose rounded share is zero.
				var row = bdtcTable.NewRow();
				row["ledger_entry_KEY"] = distribution.BillingDecisionRow["ledger_entry_KEY"];
				row["sheet_entry_KEY"] = distribution.BillingDecisionRow["sheet_entry_KEY"];
				row["collection_source__ledger_entry_KEY"] = collectionSourceLedgerEntryKey;
				// The source sheet entry is recorded as the same sheet entry being collected.
				row["collection_source__sheet_entry_KEY"] = distribution.BillingDecisionRow["sheet_entry_KEY"];
				row["taxing_authority_KEY"] = distribution.BillingDecisionRow["taxing_authority_KEY"];
				row["amount_collected"] = distribution.ProposedCollectionRounded;
				bdtcTable.Rows.Add(row);
			}
		}

		/// <summary>
		/// One open amount on one source row. Amounts are sign-adjusted, so discounts appear as
		/// negative Invoiced and Collected values. Only ProposedCollection changes during
		/// distribution.
		/// </summary>
		private class Distribution
		{
			/// <summary>
			/// The invoiced column this part came from. CreateBillingDecisionCollectionRows appends
			/// "_collected" to its name to pick the output column.
			/// </summary>
			public readonly DataColumn Column;
			public readonly DataRow BillingDecisionRow;
			public readonly decimal Invoiced;
			public decimal Collected;
			/// <summary>
			/// Backing value for ProposedCollection, left at zero until a proposal is accepted.
			/// </summary>
			public decimal _proposedCollection;

			public Distribution(DataRow billingDecisionRow, DataColumn column, decimal invoiced, decimal collected)
			{
				this.BillingDecisionRow = billingDecisionRow;
				this.Column = column;
				this.Invoiced = invoiced;
				this.Collected = collected;
			}

			/// <summary>
			/// Returns false and leaves the current proposal unchanged when the value breaks a rule
			/// in CheckProposedCollection.
			/// </summary>
			public bool TrySetProposedCollection(decimal value)
			{
				if (CheckProposedCollection(value, false))
				{
					ProposedCollection = value;
					return true;
				}
				return false;
			}

			/// <summary>
			/// Unlike TrySetProposedCollection, the setter throws ArgumentOutOfRangeException for a
			/// value that breaks the rules.
			/// </summary>
			public decimal ProposedCollection
			{
				get { return _proposedCollection; }
				set { CheckProposedCollection(value, true); _proposedCollection = value; }
			}

			/// <summary>
			/// Enforces the rules for a proposal. A part invoiced at zero accepts only zero. A
			/// positive part rejects a value above Invoiced − Collected. A negative part rejects a
			/// value below it. For example, Invoiced −10 with Collected 0 accepts −10 but rejects
			/// −11.
			/// </summary>
			private bool CheckProposedCollection(decimal value, bool shouldThrow)
			{
				if ((Invoiced == decimal.Zero) && (value != decimal.Zero))
				{
					if (shouldThrow)
					{
						throw new ArgumentOutOfRangeException("value", "value can only be zero if this part was invoiced for zero.");
					}
					else
					{
						return false;
					}
				}
				if ((Invoiced > decimal.Zero) && (Invoiced - Collected - value) < decimal.Zero)
				{
					if (shouldThrow)
					{
						throw new ArgumentOutOfRangeException("value", "The requested value would cause this part to be over-collected.");
					}
					else
					{
						return false;
					}
				}
				if ((Invoiced < decimal.Zero) && (Invoiced - Collected - value) > decimal.Zero)
				{
					if (shouldThrow)
					{
						throw new ArgumentOutOfRangeException("value", "The requested value would cause this part to be over-collected.");
					}
					else
					{
						return false;
					}
				}
				return true;
			}

			/// <summary>
			/// Positive when the value was rounded down and negative when it was rounded up. The
			/// correction loop sorts on this.
			/// </summary>
			public decimal ProposedCollectionRoundingError
			{
				get { return (ProposedCollection - ProposedCollectionRounded); }
			}

			public decimal ProposedCollectionRounded
			{
				// Midpoint values round away from zero, so 0.125 becomes 0.13 and −0.125 becomes
				// −0.13.
				get { return decimal.Round(ProposedCollection, 2, MidpointRounding.AwayFromZero); }
			}

			public override string ToString()
			{
				return string.Format(CultureInfo.InvariantCulture, "Column:{0}, Invoiced:{1}, Collected:{2}, ProposedCollection:{3}, ProposedCollectionRoundingError:{4}", Column, Invoiced, Collected, ProposedCollection, ProposedCollectionRoundingError);
			}
		}

		/// <summary>
		/// Builds the parts from the rows visible in the view and returns their total open amount.
		/// The column lookups use the underlying table.
		/// </summary>
		private static decimal CreateBdtaDistributions(DataView billingDecisionTable, List<Distribution> distributions)
		{
			var sumOfUncollected = 0.0m;

			var columns = billingDecisionTable.Table.Columns;
			var billAmountColumn = columns["amount"];
			var colectedColumn = columns["amount_collected"];

			foreach (DataRowView row in billingDecisionTable)
			{
				AddDistribution(ref sumOfUncollected, distributions, row.Row, billAmountColumn, colectedColumn, decimal.One);
			}

			return sumOfUncollected;
		}

		/// <summary>
		/// Each row can contribute up to five parts, which matches the list capacity the caller
		/// reserves. Discount is added with sign −1, so its open amount reduces the returned sum.
		/// </summary>
		private static decimal CreateDistributions(DataTable billingDecisionTable, List<Distribution> distributions)
		{
			var sumOfUncollected = 0.0m;

			var columns = billingDecisionTable.Columns;
			var billAmountColumn = columns["bill_amount"];
			var surchargeColumn = columns["surcharge"];
			var salesTaxColumn = columns["sales_tax"];
			var serviceTaxColumn = columns["service_tax"];
			var discountColumn = columns["discount"];
			var billAmountCollectedColumn = columns["bill_amount_collected"];
			var surchargeCollectedColumn = columns["surcharge_collected"];
			var salesTaxCollectedColumn = columns["sales_tax_collected"];
			var serviceTaxCollectedColumn = columns["service_tax_collected"];
			var discountCollectedColumn = columns["discount_collected"];

			foreach (DataRow row in billingDecisionTable.Rows)
			{
				AddDistribution(ref sumOfUncollected, distributions, row, billAmountColumn, billAmountCollectedColumn, decimal.One);
				AddDistribution(ref sumOfUncollected, distributions, row, surchargeColumn, surchargeCollectedColumn, decimal.One);
				AddDistribution(ref sumOfUncollected, distributions, row, salesTaxColumn, salesTaxCollectedColumn, decimal.One);
				AddDistribution(ref sumOfUncollected, distributions, row, serviceTaxColumn, serviceTaxCollectedColumn, decimal.One);
				AddDistribution(ref sumOfUncollected, distributions, row, discountColumn, discountCollectedColumn, decimal.MinusOne);
			}

			return sumOfUncollected;
		}

		private static void AddDistribution(ref decimal sumOfUncollected, List<Distribution> distributions, DataRow row, DataColumn column, DataColumn collectedColumn, decimal sign)
		{
			// Parts with a zero invoiced value are skipped entirely, so they get no share and no
			// output column value.
			var value = (decimal)row[column] * sign;
			if (value != decimal.Zero)
			{
				// The collected value is scaled by the same sign as the invoiced value, so their
				// difference stays consistent for discounts.
				var collectedValue = (decimal)row[collectedColumn] * sign;
				distributions.Add(new Distribution(row, column, value, collectedValue));
				sumOfUncollected += (value - collectedValue);
			}
		}

		/// <summary>
		/// Regroups the per-part shares into one row per ledger and sheet entry. The source ledger
		/// entry is filled from the column default.
		/// </summary>
		private static DataTable CreateBillingDecisionCollectionRows(List<Distribution> distributions, int sourceLedgerEntryKey)
		{
			var table = new DataTable("Billing_Decision_Collection") { Locale = CultureInfo.InvariantCulture };

			var bill_amount_collected = new DataColumn("bill_amount_collected", typeof(decimal));
			var surcharge_collected = new DataColumn("surcharge_collected", typeof(decimal));
			var sales_tax_collected = new DataColumn("sales_tax_collected", typeof(decimal));
			var service_tax_collected = new DataColumn("service_tax_collected", typeof(decimal));
			var discount_collected = new DataColumn("discount_collected", typeof(decimal));
			var collected = new DataColumn("collected", typeof(decimal));

			var ledger_entry_KEY = new DataColumn("ledger_entry_KEY", typeof(int));
			var sheet_entry_KEY = new DataColumn("sheet_entry_KEY", typeof(int));
			var collection_source__sheet_entry_KEY = new DataColumn("collection_source__sheet_entry_KEY", typeof(int));
			var collection_source__ledger_entry_KEY = new DataColumn("collection_source__ledger_entry_KEY", typeof(int))
			{
				DefaultValue = sourceLedgerEntryKey,
			};

			// these columns must exactly match the Billing_Decision_Collection schema
			table.Columns.AddRange(new[] {
				ledger_entry_KEY,
				sheet_entry_KEY,
				bill_amount_collected,
				surcharge_collected,
				sales_tax_collected,
				service_tax_collected,
				discount_collected,
				collected,
				collection_source__ledger_entry_KEY,
				collection_source__sheet_entry_KEY
			});
			// The composite key lets Rows.Find below merge the up to five parts of the same source
			// row into one output row.
			table.PrimaryKey = new[] { ledger_entry_KEY, sheet_entry_KEY };

			foreach (var distribution in distributions)
			{
				// The source billing decision rows must carry columns with these same key names.
				var sheetKey = (int)distribution.BillingDecisionRow[sheet_entry_KEY.ColumnName];
				var ledgerKey = (int)distribution.BillingDecisionRow[ledger_entry_KEY.ColumnName];
				var row = table.Rows.Find(new object[] { ledgerKey, sheetKey });
				if (row == null)
				{
					row = table.NewRow();
					row[ledger_entry_KEY] = ledgerKey;
					row[sheet_entry_KEY] = sheetKey;
					row[collection_source__sheet_entry_KEY] = sheetKey;
					table.Rows.Add(row);
				}
				// For example, a part from bill_amount writes to bill_amount_collected. A discount
				// part writes its still-negative share to discount_collected.
				row[distribution.Column.ColumnName + "_collected"] = distribution.ProposedCollectionRounded;
			}

			// make sure there is no nulls and calculate collected column
			foreach (DataRow row in table.Rows)
			{
				// A column stays null when its part had a zero invoiced value and was never
				// distributed, so it is set to zero before the total is computed.
				if (row.IsNull(bill_amount_collected))
				{
					row[bill_amount_collected] = decimal.Zero;
				}
				if (row.IsNull(surcharge_collected))
				{
					row[surcharge_collected] = decimal.Zero;
				}
				if (row.IsNull(sales_tax_collected))
				{
					row[sales_tax_collected] = decimal.Zero;
				}
				if (row.IsNull(service_tax_collected))
				{
					row[service_tax_collected] = decimal.Zero;
				}
				if (row.IsNull(discount_collected))
				{
					row[discount_collected] = decimal.Zero;
				}
				else
				{
					// Restores the discount to a positive amount, undoing the −1 sign applied in
					// CreateDistributions.
					row[discount_collected] = -(decimal)row[discount_collected];
				}
				// Discount reduces the total. For example, bill 100 and discount 10 give collected
				// 90.
				row[collected] = (decimal)row[bill_amount_collected] + (decimal)row[surcharge_collected] + (decimal)row[sales_tax_collected] + (decimal)row[service_tax_collected] - (decimal)row[discount_collected];
			}

			return table;
		}

		/// <summary>
		/// Receives a user-facing message, a diagnostic message with a lookup query, and a flag
		/// that marks the problem as critical.
		/// </summary>
		internal delegate void ErrorMessageRecorder(String userMessage, String systemMessage, bool critical);
		/// <summary>
		/// Runs one SQL statement with its parameters. The caller decides the connection and
		/// transaction it runs on.
		/// </summary>
		internal delegate void ExecuteNonQuerySql(string sql, SqlParameter[] parameters);


		#endregion

	}
}
