/*
 * Manages Billing_Decision rows: it caches column descriptors, adds rows, and spreads
 * invoice-level discount, surcharge and tax amounts over rows, rounding each share to two places
 * and adding what rounding leaves over to the last row handled so the shares total the given
 * amount. ApplyTaxes rebuilds each decision's Billing_Decision_Taxing_Authority rows through
 * BillingDecisionTaxHelper, taxing BillAmount plus Surcharge minus Discount, so it reads values
 * the surcharge and discount methods write. ApplySurcharges works per invoice in two passes:
 * SimpleUpdateOfBillingDecisionSurcharge sets per-row surcharges and gathers flat-amount
 * engagements into EngagementSurcharge pools, which ApplySurchargesToRow then splits across their
 * rows.
 */
#region Using Directives

using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using TelveTro.Common;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using Math = TelveTro.Common.MathTools;

#endregion

namespace TelveTro.PracticeSchema.TableModules
{
	/// <summary>
	/// Provides methods for accessing and manipulating Billing Decision information
	/// </summary>
	/// <remarks>
	/// .
	/// <para>
	/// Data Source: Dynamics Database
	/// </para>
	/// <para>
	/// Table Name: [Billing_Decision]
	/// </para>
	/// <para>
	/// Schema File: [TelveTro.PracticeSchema]/[TelveTro.PracticeSchema]/DataSchemas/DynamicsDataSchema.xsd
	/// </para>
	/// .
	/// </remarks>
	[PublicAPI]
    public class BillingDecision : TableModuleBase
	{

		#region Constructors

		/// <summary>
		/// Constructor - 
		/// </summary>
		public BillingDecision([NotNull] DataSet data, [NotNull] IDataService dataService)
			: base(data, "Billing_Decision", dataService)
		{}

		#endregion

		#region Properties

		#region Column Descriptor Accessors

		/// <summary>
		/// Returns a KeyColumnDescriptor describing the Sheet Entry Key column of this Billing Decision Table
		/// </summary>
		[NotNull]
		public static KeyColumnDescriptor SheetEntryKeyColumnDescriptor
		{
			get
			{
				// Built on first read and kept in a static field, so all instances and the
				// ColumnDescriptors collection share this one descriptor; the other descriptor
				// properties below follow the same pattern.
				if (_sheetEntryKeyColumnDescriptor == null)
				{
					_sheetEntryKeyColumnDescriptor = new KeyColumnDescriptor(BillingDecisionEntity.SheetEntryKeyColumnDescriptor, false, false, true, "Sheet_Entry");
				}
				return _sheetEntryKeyColumnDescriptor;
			}
		}

		/// <summary>
		/// Returns a KeyColumnDescriptor describing the Invoice Key column of this Billing Decision Table
		/// </summary>
		[NotNull]
		public static KeyColumnDescriptor InvoiceKeyColumnDescriptor
		{
			get
			{
				if (_invoiceKeyColumnDescriptor == null)
				{
					_invoiceKeyColumnDescriptor = new KeyColumnDescriptor(BillingDecisionEntity.InvoiceKeyColumnDescriptor, false, false, true, "Invoice");
				}
				return _invoiceKeyColumnDescriptor;
			}
		}

		/// <summary>
		/// Returns a DecimalColumnDescriptor describing the BilledAmount column of this Billing Decision Table
		/// </summary>
		[NotNull]
		public static DecimalColumnDescriptor BilledAmountColumnDescriptor
		{
			get
			{
				if (_billedAmountColumnDescriptor == null)
				{
					// Wraps the entity's BillAmount descriptor, so the BilledAmount name here maps
					// to the BillAmount column; like the other decimal descriptors it passes
					// decimal.MinValue and decimal.MaxValue.
					_billedAmountColumnDescriptor = new DecimalColumnDescriptor(BillingDecisionEntity.BillAmountColumnDescriptor, false, false, decimal.MinValue, decimal.MaxValue, false);
				}
				return _billedAmountColumnDescriptor;
			}
		}

		/// <summary>
		/// Returns a DecimalColumnDescriptor describing the Adjustment column of this Billing Decision Table
		/// </summary>
		[NotNull]
		public static DecimalColumnDescriptor AdjustmentColumnDescriptor
		{
			get
			{
				if (_adjustmentColumnDescriptor == null)
				{
					_adjustmentColumnDescriptor = new DecimalColumnDescriptor(BillingDecisionEntity.AdjustmentColumnDescriptor, false, false, decimal.MinValue, decimal.MaxValue, false);
				}
				return _adjustmentColumnDescriptor;
			}
		}

		/// <summary>
		/// Returns a DecimalColumnDescriptor describing the UnitsClosed column of this Billing Decision Table
		/// </summary>
		[NotNull]
		public static DecimalColumnDescriptor UnitsClosedColumnDescriptor
		{
			get
			{
				if (_unitsClosedColumnDescriptor == null)
				{
					_unitsClosedColumnDescriptor = new DecimalColumnDescriptor(BillingDecisionEntity.UnitsClosedColumnDescriptor, false, false, decimal.MinValue, decimal.MaxValue, false);
				}
				return _unitsClosedColumnDescriptor;
			}
		}

		/// <summary>
		/// Returns a DecimalColumnDescriptor describing the Surcharge column of this Billing Decision Table
		/// </summary>
		[NotNull]
		public static DecimalColumnDescriptor SurchargeColumnDescriptor
		{
			get
			{
				if (_surchargeColumnDescriptor == null)
				{
					_surchargeColumnDescriptor = new DecimalColumnDescriptor(BillingDecisionEntity.SurchargeColumnDescriptor, false, false, decimal.MinValue, decimal.MaxValue, false);
				}
				return _surchargeColumnDescriptor;
			}
		}

		/// <summary>
		/// Returns a DecimalColumnDescriptor describing the Discount column of this Billing Decision Table
		/// </summary>
		[NotNull]
		public static DecimalColumnDescriptor DiscountColumnDescriptor
		{
			get
			{
				if (_discountColumnDescriptor == null)
				{
					_discountColumnDescriptor = new DecimalColumnDescriptor(BillingDecisionEntity.DiscountColumnDescriptor, false, false, decimal.MinValue, decimal.MaxValue, false);
				}
				return _discountColumnDescriptor;
			}
		}
        #endregion

        #endregion

        #region Methods

        #region Add New Methods

        /// <summary>
        /// Creates a row in this module's own Table with both keys, BillAmount and Adjustment set;
        /// every other column keeps its DataTable default. The row is already added to Table when
        /// returned, so later edits to it change the live table.
        /// </summary>
        public DataRow AddNew(int sheetEntryKey, int invoiceKey, Decimal billedAmount, Decimal billedAdjustment)
		{
			DataRow dataRow = Table.NewRow();
			dataRow[BillingDecisionEntity.SheetEntryKey] = sheetEntryKey;
			dataRow[BillingDecisionEntity.InvoiceKey] = invoiceKey;
			dataRow[BillingDecisionEntity.BillAmount] = billedAmount;
			dataRow[BillingDecisionEntity.Adjustment] = billedAdjustment;
			Table.Rows.Add(dataRow);

			return dataRow;
		}

		#endregion

		/// <summary>
		///  Distributes the discount amount associated with a invoice across all billing decision records associated with the invoice
		/// </summary>
		public void DistributeDiscount(DataTable billingDecisionTable, int invoiceKey, Decimal discountAmount)
		{
			Decimal calculatedDiscountTotal = 0;

			// A negative discount is rejected before any row is changed.
			if (discountAmount < 0)
			{
				throw new ArgumentException("Discount amount can not be negative.");
			}

			// Sums BillAmount over only this invoice's rows; the same filter then selects the rows
			// to update, so the total and the rows always agree.
			string computeString = string.Format("SUM({0})", BillingDecisionEntity.BillAmount);
			string filterString  = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", BillingDecisionEntity.InvoiceKey, invoiceKey);

			// An invoice with no rows yields 0 here and the loop below runs zero times, so nothing
			// is changed.
			Decimal invoiceTotal = ComputeValue(billingDecisionTable, computeString, filterString);

			Decimal billAmount;
			DataRow lastUpdate = null;

			foreach (DataRow billingDecisionRow in billingDecisionTable.Select(filterString))
			{
				billAmount = (Decimal)billingDecisionRow[BillingDecisionEntity.BillAmount];

				// A zero invoice total would divide by zero, so every row then gets 0 and the
				// remainder step below hands the whole discount to the last row.
				if (invoiceTotal != 0)
				{
					// Each row's share follows its part of the invoice total; a negative
					// BillAmount gives a negative share.
					billingDecisionRow[BillingDecisionEntity.Discount] = Math.Round((billAmount / invoiceTotal) * discountAmount, 2);
				}
				else
				{
					billingDecisionRow[BillingDecisionEntity.Discount] = 0;
				}

				lastUpdate = billingDecisionRow;
				// The stored, already rounded value is read back, so the running total matches
				// exactly what the rows hold.
				calculatedDiscountTotal += (Decimal)billingDecisionRow[BillingDecisionEntity.Discount];
			}

			// Rounding can leave the shares off by cents; the difference goes to the last row
			// Select returned. Example: 10.00 over three rows of 100 gives 3.33 each, total 9.99,
			// so the last row becomes 3.34.
			if (lastUpdate != null)
			{
				Decimal remainder = discountAmount - calculatedDiscountTotal;
				lastUpdate[BillingDecisionEntity.Discount] = (Decimal)lastUpdate[BillingDecisionEntity.Discount] + remainder;
			}
		}

		/// <summary>
		/// Distributes the surcharge amount associated with an invoice across all billing decision records associated with the invoice
		/// </summary>
		public void DistributeSurcharge(DataTable billingDecisionTable, int invoiceKey, Decimal amount)
		{
			Decimal calculatedSurchargeTotal = 0;

			Decimal average = 0;
			Decimal billAmount;
			DataRow lastUpdate = null;

			if (amount < 0)
			{
				throw new ArgumentException("Surcharge amount can not be negative.");
			}

			string computeString = string.Format("SUM({0})", BillingDecisionEntity.BillAmount);
			string filterString = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", BillingDecisionEntity.InvoiceKey, invoiceKey);

			Decimal invoiceTotal = ComputeValue(billingDecisionTable, computeString, filterString);

			DataRow[] billingDecisionRows = billingDecisionTable.Select(filterString);
			// The even split is only computed when rows exist, which keeps it from dividing by
			// zero.
			if (billingDecisionRows.Length != 0)
			{
				average = Math.Round(amount / billingDecisionRows.Length, 2);
			}

			foreach (DataRow billingDecisionRow in billingDecisionRows)
			{
				billAmount = (Decimal)billingDecisionRow[BillingDecisionEntity.BillAmount];

				// Same proportional split as DistributeDiscount, but a zero invoice total splits
				// evenly instead: 10.00 over three rows gives 3.33 each, and the remainder step
				// raises the last one to 3.34.
				if (invoiceTotal != 0)
				{
					billingDecisionRow[BillingDecisionEntity.Surcharge] = Math.Round((billAmount / invoiceTotal) * amount, 2);
				}
				else
				{
					billingDecisionRow[BillingDecisionEntity.Surcharge] = average;
				}

				lastUpdate = billingDecisionRow;
				calculatedSurchargeTotal += (Decimal)billingDecisionRow[BillingDecisionEntity.Surcharge];
			}

			// Forces the stored surcharges to total exactly amount, whatever the rounding did.
			if (lastUpdate != null)
			{
				Decimal remainder = amount - calculatedSurchargeTotal;
				lastUpdate[BillingDecisionEntity.Surcharge] = (Decimal)lastUpdate[BillingDecisionEntity.Surcharge] + remainder;
			}
		}

		/// <summary>
		/// Distributes a given tax amount acrossing the tax authorities associated with a tax area based on each authorities tax rate.
		/// </summary>
		public void DistributeTaxAmount(DataRow[] billingDecisionTaxingAuthorities, Decimal calculatedTotal, Decimal amount)
		{
			Decimal calculatedAmount;
			// Holds the sum of the tax Amount values written so far.
			Decimal calculatedSurchargeTotal = 0.0M;
			Decimal average = 0.0M;

			if (amount < 0)
			{
				throw new ArgumentException("Tax amount can not be negative.");
			}

			// Even split, used only when calculatedTotal is 0; computed only when rows exist so it
			// never divides by zero.
			if (billingDecisionTaxingAuthorities.Length != 0)
			{
				average = Math.Round(amount / billingDecisionTaxingAuthorities.Length, 2);
			}

			DataRow lastUpdate = null;
			foreach (DataRow billingDecisionTaxRow in billingDecisionTaxingAuthorities)
			{
				calculatedAmount = (Decimal)billingDecisionTaxRow[BillingDecisionTaxingAuthorityEntity.CalculatedAmount];

				//Inidicate that the tax amount was calculated by the accounting package.
				billingDecisionTaxRow[BillingDecisionTaxingAuthorityEntity.AmountIsOverridden] = true;

				// calculatedTotal comes from the caller and is not checked against the rows'
				// CalculatedAmount values; the remainder step still makes the stored amounts total
				// exactly amount. Example: 7.00 over calculated amounts 2 and 4 with total 6 gives
				// 2.33 and 4.67.
				if (calculatedTotal != 0.0M)
				{
					billingDecisionTaxRow[BillingDecisionTaxingAuthorityEntity.Amount] = Math.Round(amount * (calculatedAmount / calculatedTotal), 2);
				}
				else
				{
					billingDecisionTaxRow[BillingDecisionTaxingAuthorityEntity.Amount] = average;
				}

				lastUpdate = billingDecisionTaxRow;
				calculatedSurchargeTotal += (Decimal)billingDecisionTaxRow[BillingDecisionTaxingAuthorityEntity.Amount];
			}

			if (lastUpdate != null)
			{
				Decimal remainder = amount - calculatedSurchargeTotal;
				lastUpdate[BillingDecisionTaxingAuthorityEntity.Amount] = (Decimal)lastUpdate[BillingDecisionTaxingAuthorityEntity.Amount] + remainder;
			}
		}

		/// <summary>
		/// Calculates the taxes of every billing decision from the tax area of its engagement and the rates of that area's taxing authorities.
		/// </summary>
		public void ApplyTaxes(DataSet billingData)
		{
			// All seven tables must be present under these exact names; passing 0 as the client
			// key makes the other overload process every billing decision.
			if (	billingData.Tables.Contains("Billing_Decision")
				 && billingData.Tables.Contains("Sheet_Entry")
				 && billingData.Tables.Contains("Engagement")
				 && billingData.Tables.Contains("Activity")
				 && billingData.Tables.Contains("Taxing_Authority")
				 && billingData.Tables.Contains("Tax_Area_Taxing_Authority")
				 && billingData.Tables.Contains("Billing_Decision_Taxing_Authority"))
			{
				ApplyTaxes(0,
									 billingData.Tables["Billing_Decision"],
									 billingData.Tables["Sheet_Entry"],
									 billingData.Tables["Engagement"],
									 billingData.Tables["Activity"],
									 billingData.Tables["Taxing_Authority"],
									 billingData.Tables["Tax_Area_Taxing_Authority"],
									 billingData.Tables["Billing_Decision_Taxing_Authority"]);
			}
			else
			{
				throw new ArgumentException("The billingData parameter did not contain all the required tables.");
			}
		}

		/// <summary>
		/// Calculates the taxes of the billing decisions (of the given client, or of all clients when the key is 0) from the tax area
		/// of their engagements and the rates of that area's taxing authorities.
		/// </summary>
		public void ApplyTaxes(int clientKEY,
									 DataTable billingDecisionTable,
									 DataTable sheetEntryTable,
									 DataTable engagementTable,
									 DataTable activityTable,
									 DataTable taxAuthorityTable,
									 DataTable taxAreaTaxingAuthorityTable,
									 DataTable billingDecisionTaxingAuthority)
		{
			Decimal amount;
			DataRow sheetEntry = null;
			DataRow engagement = null;
			DataRow taxingAuthority = null;

			BillingDecisionTaxHelper taxRows;

			// Select() returns an array of the rows, so the loop walks a fixed set of billing
			// decisions.
			foreach (DataRow billingDecision in billingDecisionTable.Select())
			{
				int billingDecisionKey = (int) billingDecision[BillingDecisionEntity.BillingDecisionKey];
				// The helper loads this decision's existing tax rows, all unmatched; any still
				// unmatched when RemoveExtraRows runs are deleted.
				taxRows = new BillingDecisionTaxHelper(billingDecisionTaxingAuthority, billingDecisionKey);

				// Taxable base is BillAmount plus Surcharge minus Discount; all three must hold
				// decimals, since a DBNull value makes the cast throw.
				amount = (Decimal) billingDecision[BillingDecisionEntity.BillAmount] + (Decimal) billingDecision[BillingDecisionEntity.Surcharge] - (Decimal) billingDecision[BillingDecisionEntity.Discount];

				// Rows.Find looks up by primary key, so the sheet entry table, and the engagement,
				// activity and taxing authority tables below, need one.
				sheetEntry = sheetEntryTable.Rows.Find((int) billingDecision[BillingDecisionEntity.SheetEntryKey]);
				if (sheetEntry == null)
				{
					throw new ArgumentException("A Sheet Entry Key in the Billing Decision Table provided does not exist in the Sheet Entry Table provided.");
				}
				int sheetEntryClientKey = (int) sheetEntry[SheetEntryEntity.ClientKey];

				// Decisions of other clients are skipped before RemoveExtraRows, so their existing
				// tax rows stay untouched.
				if (clientKEY != 0 && sheetEntryClientKey != clientKEY)
					continue;

				engagement = engagementTable.Rows.Find((int) sheetEntry[SheetEntryEntity.EngagementKey]);
				if (engagement == null)
				{
					throw new ArgumentException("A Engagement Key in the Sheet Entry Table provided does not exist in the Engagement Table provided.");
				}

				// With no tax area, or when the activity charges neither tax, no Tax call is made
				// and RemoveExtraRows then deletes every existing tax row of this decision.
				if (!engagement[EngagementEntity.TaxAreaKey].Equals(DBNull.Value))
				{
					DataRow activity = activityTable.Rows.Find((int) sheetEntry[SheetEntryEntity.ActivityKey]);
					if (activity == null)
					{
						throw new ArgumentException("A Activity Key in the SheetEntry Table provided does not exist in the Activity Table provided.");
					}

					bool taxSales = (bool) activity[ActivityEntity.ChargeSalesTax];
					bool taxService = (bool) activity[ActivityEntity.ChargeServiceTax];

					int taxAreaKEY = (int) engagement[EngagementEntity.TaxAreaKey];

					if (taxSales | taxService)
					{
						// Get the taxes for this area
						foreach (DataRow taxAreaTaxingAuthority in taxAreaTaxingAuthorityTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", TaxAreaTaxingAuthorityEntity.TaxAreaKey, taxAreaKEY)))
						{
							int taxingAuthorityKey = (int) taxAreaTaxingAuthority[TaxAreaTaxingAuthorityEntity.TaxingAuthorityKey];
							taxingAuthority = taxAuthorityTable.Rows.Find(taxingAuthorityKey);

							if (taxingAuthority == null)
							{
								throw new ArgumentException("A Taxing Authority Key in the Tax Area Taxing Authority Table provided does not exist in the Taxing Authority Table provided.");
							}

							TaxingAuthorityType taxAuthorityType = (TaxingAuthorityType) taxingAuthority[TaxingAuthorityEntity.TaxingAuthorityTypeKey];

							// && binds tighter than ||: sales tax applies District authorities and
							// service tax applies Fee authorities; authorities of any other type
							// add nothing.
							if (taxSales && taxAuthorityType == TaxingAuthorityType.District || taxService && taxAuthorityType == TaxingAuthorityType.Fee)
							{
								// Example: a base of 150.00 at rate 0.06 gives 9.00. A result of 0
								// is ignored by Tax, so an existing row for that authority ends up
								// deleted.
								Decimal taxAmount = amount*(Decimal) taxingAuthority[TaxingAuthorityEntity.Rate];
								taxAmount = Math.Round(taxAmount, 2);
								taxRows.Tax(taxingAuthorityKey, taxAmount);
							}
						}
					}
				}

				// Runs for every decision of the selected client, even when nothing was taxed.
				taxRows.RemoveExtraRows();
			}
		}

		#region Surcharge

		/// <summary>
		/// Performs a simple update of the surcharge for the row passed to it using the surcharge method and rate or amount
		/// found into the engagement and activity rows related to that row.  This method also ties into an ArrayList that contains
		/// Engagement Code "pools" for surcharges that will be performed later (Fixed Rate per Bill based surcharges).
		/// </summary>
		/// <param name="engagementFixedRateSurcharges">The ArrayList reference to store fixed per rate bill based surcharges for a later date.</param>
		/// <param name="billingDecisionRow">The billing decision row that you wish to update.</param>
		/// <param name="sheetEntryTable">The sheetEntryTable that contains the sheet entry rows that relate to billing decision row.</param>
		/// <param name="engagementTable">The engagementTable that contains the engagement rows that relate to billing decision row.</param>
		/// <param name="activityTable">The activityTable that contains the activity rows that relate to billing decision row.</param>
		private void SimpleUpdateOfBillingDecisionSurcharge(ref ArrayList engagementFixedRateSurcharges, DataRow billingDecisionRow, DataTable sheetEntryTable, DataTable engagementTable, DataTable activityTable)
		{
			decimal surchargeAmount = (Decimal) 0.0;

			// Every billing decision must reference a sheet entry present in the given table.
			DataRow sheetEntryRow = sheetEntryTable.Rows.Find((int) billingDecisionRow[BillingDecisionEntity.SheetEntryKey]);
			if (sheetEntryRow == null)
			{
				throw new ArgumentException("A Sheet Entry Key in the Billing Decision Table provided does not exist in the Sheet Entry Table provided.");
			}

			// Non-billable entries return before any write, so their Surcharge keeps whatever
			// value it already had.
			if (IsSheetEntryRowNonBillable(sheetEntryRow, activityTable))
			{
				return;
			}

			int engagementKey = (int)sheetEntryRow[SheetEntryEntity.EngagementKey];
			DataRow engagementRow = engagementTable.Rows.Find(engagementKey);
			if (engagementRow == null)
			{
				throw new ArgumentException("A Engagement Key in the SheetEntry Table provided does not exist in the Engagement Table provided.");
			}

			// Surcharge is either Activity or Engagement Rate based
			if ((int)engagementRow[EngagementEntity.EngagementSurchargeMethodKey] == 2)
			{

				DataRow activityRow = activityTable.Rows.Find((int)sheetEntryRow[SheetEntryEntity.ActivityKey]);
				if (activityRow == null)
				{
					throw new ArgumentException("A Activity Key in the SheetEntry Table provided does not exist in the Activity Table provided.");
				}

				// A zero BillAmount skips both formulas, as does an activity method other than the
				// two handled; either way 0 is written below.
				if ((decimal)billingDecisionRow[BillingDecisionEntity.BillAmount] != (decimal)0.0)
				{
					// Fixed Amount per unit
					if ((ActivitySurchargeMethod)activityRow[ActivityEntity.ActivitySurchargeMethodKey] == ActivitySurchargeMethod.PerUnit)
					{
						// Per unit: BillAmount times the activity's SurchargeRate, e.g. 120 × 0.05
						// = 6.00.
						surchargeAmount = (decimal)billingDecisionRow[BillingDecisionEntity.BillAmount]
							* (decimal)activityRow[ActivityEntity.SurchargeRate];
					}
						// Rate per Unit of the Unbilled Services
					else if ((ActivitySurchargeMethod)activityRow[ActivityEntity.ActivitySurchargeMethodKey] == ActivitySurchargeMethod.Percent
                        && (SheetEntryType)sheetEntryRow[SheetEntryEntity.SheetEntryTypeKey] != SheetEntryType.ProgressBilling 
                        && sheetEntryRow[SheetEntryEntity.Units] != DBNull.Value)
					{
						// Percent: the part of the entry's Amount being billed net of Adjustment,
						// times its Units and the rate. Example: bill 120, adjustment 20, amount
						// 200, units 10, rate 1.5 gives (100/200) × 10 × 1.5 = 7.50. A zero sheet
						// entry Amount makes the decimal division throw DivideByZeroException.
						surchargeAmount = (((decimal)billingDecisionRow[BillingDecisionEntity.BillAmount] - (decimal)billingDecisionRow[BillingDecisionEntity.Adjustment])
							/ (decimal)sheetEntryRow[SheetEntryEntity.Amount])
							* (decimal)sheetEntryRow[SheetEntryEntity.Units]
							* (decimal)activityRow[ActivityEntity.SurchargeRate];
					}
				}

				// Written for every decision that reaches this branch, rounded to two places.
				billingDecisionRow[BillingDecisionEntity.Surcharge] = Math.Round(surchargeAmount, 2);
			}
			else if ((EngagementSurchargeMethod)engagementRow[EngagementEntity.EngagementSurchargeMethodKey] == EngagementSurchargeMethod.FlatAmount)
			{
				int count = 0;

				// Linear search for this engagement's pool; count ends equal to Count when none
				// exists.
				for (count = 0; count < engagementFixedRateSurcharges.Count; count++)
				{
					if (((EngagementSurcharge)engagementFixedRateSurcharges[count]).EngagementKey == (int)engagementRow[EngagementEntity.EngagementKey])
					{
						break;
					}
				}

				if (count < engagementFixedRateSurcharges.Count)
				{
					((EngagementSurcharge)engagementFixedRateSurcharges[count])
						.AddBillingDecisionKey((int)billingDecisionRow[BillingDecisionEntity.BillingDecisionKey],
															 (decimal)billingDecisionRow[BillingDecisionEntity.BillAmount],
															 (decimal) sheetEntryRow[SheetEntryEntity.LiveOpenAmount]);
				}
				else
				{
					// A new pool takes the engagement's SurchargeAmount. The Surcharge column is
					// not written here but in the second pass of ApplySurchargesToRow; engagements
					// with any other method write nothing at all.
					engagementFixedRateSurcharges
						.Add(new EngagementSurcharge((int)engagementRow[EngagementEntity.EngagementKey],
						(decimal)engagementRow[EngagementEntity.SurchargeAmount],
						(int)billingDecisionRow[BillingDecisionEntity.BillingDecisionKey],
						(decimal)billingDecisionRow[BillingDecisionEntity.BillAmount],
						(decimal)sheetEntryRow[SheetEntryEntity.LiveOpenAmount]));
				}
			}
		}

		/// <summary>
		/// Returns true if this row should not be billed.  False if it can be billed.
		/// </summary>
		/// <param name="sheetEntryRow">The sheet entry row</param>
		/// <param name="activityTable">The activity table that contains the activity rows</param>
		/// <returns>True if this row should not be billed.  False if it can be billed.</returns>
		private static bool IsSheetEntryRowNonBillable(DataRow sheetEntryRow, DataTable activityTable)
		{
			// can't bill a null activity
			if (sheetEntryRow[SheetEntryEntity.ActivityKey].Equals(DBNull.Value))
			{
				return true;
				
			}
			
			// can't bill unbillable rows
            return Activity.GetActivityClass((int)sheetEntryRow[SheetEntryEntity.ActivityKey], activityTable) == ActivityClass.NonBillable;
		}

		/// <summary>
		/// Applies the Surcharge to an invoice row.
		/// </summary>
		private void ApplySurchargesToRow(int clientKEY, DataRow invoiceRow, DataTable billingDecisionTable, DataTable sheetEntryTable, DataTable engagementTable, DataTable activityTable)
		{
			// Filters on the invoice's client, whereas ApplyTaxes checks each sheet entry's
			// client; 0 means every client.
			int invoiceClientKEY = (int) invoiceRow[InvoiceEntity.ClientKey];

			if (clientKEY != 0 && invoiceClientKEY != clientKEY)
				return;

			DataRow[] billingDecisionRows = billingDecisionTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", BillingDecisionEntity.InvoiceKey, invoiceRow[InvoiceEntity.InvoiceKey]));
			// Pools live only for this invoice, so a flat engagement amount is split per invoice.
			ArrayList engagementFixedRateSurcharges = new ArrayList();

			foreach (DataRow billingDecisionRow in billingDecisionRows)
			{
				SimpleUpdateOfBillingDecisionSurcharge(ref engagementFixedRateSurcharges, billingDecisionRow, sheetEntryTable, engagementTable, activityTable);
			}

			// Look through the list of bill based surcharges and calculate the totals and update the rows (if they exist)

			// We need to find out how much Progress billing is involved for the later use when the negative bill items are intermixed
			// with the positive bill items stored here - ALL Accrual Types MUST be Progress for this to be true.

			if (engagementFixedRateSurcharges.Count == 0)
				return;

			// Computed once per invoice and shared by every pool: the subtract path lowers it as
			// positive rows take their share, and its final step reads what is left.
			decimal progressSurchargeTotal = GetProgressSurchargeTotal(billingDecisionRows, sheetEntryTable, engagementTable);
			DataRow lastUpdate = null;

			foreach (EngagementSurcharge surcharge in engagementFixedRateSurcharges)
			{
				decimal fixedRateSurchargeTotal = 0.0M;

				bool negateSurcharge = false;
				bool subtractSurcharge = false;

				// ProgressBillAmountTotal sums only negative bills, so this sum is the pool's net
				// bill amount; a positive net selects the negate path, otherwise the subtract
				// path.
				if (surcharge.PositiveBillAmountTotal + surcharge.ProgressBillAmountTotal > 0)
				{
					negateSurcharge = true;
					subtractSurcharge = false;
				}
				else
				{
					negateSurcharge = false;
					subtractSurcharge = true;
				}

				for (int i = 0; i < surcharge.BillingDecisionCount; i++)
				{

					// The keys come from rows of this invoice whose sheet entries the first pass
					// already found.
					DataRow billingDecisionRow = billingDecisionTable.Rows.Find(surcharge.GetBillingDecisionKey(i));
					DataRow sheetEntryRow = sheetEntryTable.Rows.Find((int)billingDecisionRow[BillingDecisionEntity.SheetEntryKey]);
					decimal billAmount = (decimal)billingDecisionRow[BillingDecisionEntity.BillAmount];

					decimal surchargePercent = 0.00M;
					decimal calculatedSurchargeAmount = 0;

					if (surcharge.NegativeBillingDecisionCount > 0)
					{
						if (negateSurcharge)
						{
							// negate any negative billing decision record
							if (billAmount < 0)
							{
								// A negative row's factor is -(BillAmount / LiveOpenAmount) of the
								// flat SurchargeAmount; a zero LiveOpenAmount gives 0.
								decimal liveOpenAmount = (decimal)sheetEntryRow[SheetEntryEntity.LiveOpenAmount];
								if (liveOpenAmount != 0)
								{
									surchargePercent = -(billAmount / liveOpenAmount);
								}
								else
								{
									surchargePercent = 0;
								}

								calculatedSurchargeAmount = Math.Round(surchargePercent * surcharge.SurchargeAmount, 2);

							}
							else
							{
								// add any positive to base percent on all (including the positive offsets)
								decimal totalBillableAmount = surcharge.PositiveBillAmountTotal;

								if (billAmount != 0)
								{
									// Positive rows share SurchargeAmount plus
									// NegativeSurchargeTotal by their part of
									// PositiveBillAmountTotal. Example: SurchargeAmount 30, bills
									// 200 and -50 (live open 100): NegativeSurchargeTotal is -15,
									// the negative row gets 15.00 and the positive row 200/200 ×
									// 15 = 15.00, total 30.
									surchargePercent = billAmount / totalBillableAmount;
								}
								else
								{
									// A zero bill uses PositiveBillAmountTotal divided by the
									// decision count as its factor.
									surchargePercent = (totalBillableAmount / surcharge.BillingDecisionCount);
								}

								calculatedSurchargeAmount = Math.Round(surchargePercent * (surcharge.NegativeSurchargeTotal + surcharge.SurchargeAmount), 2);
							}
						}
						else
						{
							if (billAmount < 0)
							{
								decimal liveOpenAmount = (decimal)sheetEntryRow[SheetEntryEntity.LiveOpenAmount];
								if (liveOpenAmount != 0)
								{
									surchargePercent = -(billAmount / liveOpenAmount);
								}
								else
								{
									surchargePercent = 0;
								}

								calculatedSurchargeAmount = Math.Round(surchargePercent * surcharge.SurchargeAmount, 2);
							}
							else
							{
								decimal totalBillableAmount = surcharge.PositiveBillAmountTotal;

								if (billAmount != 0)
								{
									surchargePercent = billAmount / totalBillableAmount;
								}
								else
								{
									surchargePercent = (totalBillableAmount / surcharge.BillingDecisionCount);
								}

								// In the subtract path positive rows take their part of
								// NegativeSurchargeTotal only.
								calculatedSurchargeAmount = Math.Round(surchargePercent * (surcharge.NegativeSurchargeTotal), 2);

								if (billAmount > 0)
								{
									// Each positive share is taken off the invoice-wide
									// progressSurchargeTotal, which the final step then uses.
									progressSurchargeTotal -= calculatedSurchargeAmount;
								}
							}
						}
					}
					else
					{
						// set all to positive
						if (billAmount != 0)
						{
							if (billAmount < 0)
							{
								surchargePercent = -1;
							}
							else
							{
								// With no negative rows each factor is the bill over
								// PositiveBillAmountTotal. Example: SurchargeAmount 50 over bills
								// 100 and 300 gives 12.50 and 37.50.
								surchargePercent = billAmount / surcharge.PositiveBillAmountTotal;
							}
						}
						else
						{
							// A zero bill uses TotalBillAmount divided by the decision count as
							// its factor.
							surchargePercent = surcharge.TotalBillAmount / surcharge.BillingDecisionCount;
						}

						calculatedSurchargeAmount = Math.Round(surchargePercent * surcharge.SurchargeAmount, 2);
					}

					fixedRateSurchargeTotal += calculatedSurchargeAmount;
					billingDecisionRow[BillingDecisionEntity.Surcharge] = calculatedSurchargeAmount;
					// lastUpdate ends as the pool's last decision, which absorbs the final
					// correction.
					lastUpdate = billingDecisionRow;

				}

				// In the negate path the correction is SurchargeAmount minus what was assigned, so
				// the pool totals exactly SurchargeAmount.
				if (surcharge.NegativeBillingDecisionCount > 0)
				{
					if (negateSurcharge)
					{
						fixedRateSurchargeTotal = surcharge.SurchargeAmount - fixedRateSurchargeTotal;
					}
					else if (subtractSurcharge)
					{
						if (surcharge.PositiveBillingDecisionCount > 0)
						{
							// The subtract path replaces the correction outright: with positive
							// rows it is what is left of progressSurchargeTotal, otherwise
							// NegativeSurchargeTotal minus it.
							fixedRateSurchargeTotal = progressSurchargeTotal;
						}
						else
						{
							fixedRateSurchargeTotal = surcharge.NegativeSurchargeTotal - progressSurchargeTotal;
						}
					}
					else
					{
						fixedRateSurchargeTotal = 0.0M;
					}

				}
				else if (!(surcharge.TotalBillAmount == 0) || !(surcharge.AbsoluteBillAmount == 0))
				{
					// Skipped when every bill in the pool is zero, since the absolute total is
					// then zero too.
					fixedRateSurchargeTotal = surcharge.SurchargeAmount - fixedRateSurchargeTotal;
				}

				// A zero correction is not written.
				if (fixedRateSurchargeTotal != 0 && lastUpdate != null)
				{
					lastUpdate[BillingDecisionEntity.Surcharge] = (decimal)lastUpdate[BillingDecisionEntity.Surcharge] + fixedRateSurchargeTotal;
				}
			}
		}

		/// <summary>
		/// Sums, over decisions whose engagement method key is 3 and whose sheet entry is
		/// ProgressBilling with a nonzero LiveOpenAmount, BillAmount / LiveOpenAmount of the
		/// engagement's SurchargeAmount. Missing sheet entry or engagement rows are skipped here
		/// rather than throwing, unlike the other lookups in this class.
		/// </summary>
		private static decimal GetProgressSurchargeTotal(DataRow[] billingDecisionRows, DataTable sheetEntryTable, DataTable engagementTable)
		{
			if (billingDecisionRows == null || billingDecisionRows.Length == 0)
			{
				return 0.0M;
			}

			decimal progressSurchargeTotal = 0.0M;
			foreach(DataRow billingDecisionRow in billingDecisionRows)
			{
				DataRow sheetEntryRow = sheetEntryTable.Rows.Find(billingDecisionRow[BillingDecisionEntity.SheetEntryKey]);
				if (sheetEntryRow != null)
				{
					DataRow engagementRow = engagementTable.Rows.Find((int)sheetEntryRow[SheetEntryEntity.EngagementKey]);
					if (engagementRow != null)
					{
						if ((int)engagementRow[EngagementEntity.EngagementSurchargeMethodKey] == 3
							&& (int)sheetEntryRow[SheetEntryEntity.SheetEntryTypeKey] == (int)SheetEntryType.ProgressBilling
							&& (decimal)sheetEntryRow[SheetEntryEntity.LiveOpenAmount] != 0)
						{
							progressSurchargeTotal
								+= (((decimal)billingDecisionRow[BillingDecisionEntity.BillAmount]) / (decimal)sheetEntryRow[SheetEntryEntity.LiveOpenAmount])
								* ((decimal)engagementRow[EngagementEntity.SurchargeAmount]);
						}
					}
				}
			}
			return progressSurchargeTotal;
		}

		/// <summary>
		/// Each invoice row is handled on its own; invoices of other clients or without billing
		/// decisions change nothing.
		/// </summary>
		public void ApplySurcharges(int clientKEY, DataTable billingDecisionTable, DataTable invoiceTable, DataTable sheetEntryTable, DataTable engagementTable, DataTable activityTable)
		{
			foreach (DataRow invoiceRow in invoiceTable.Rows)
			{
				ApplySurchargesToRow(clientKEY, invoiceRow, billingDecisionTable, sheetEntryTable, engagementTable, activityTable);
			}
		}
		#endregion

		/// <summary>
		/// Computes a value that meets the filter provided from the DataTable 
		/// </summary>
		/// <param name="dt">The table with the rows to be computed.</param>
		/// <param name="computeString">The compute string to use (i.e. SUM(Field))</param>
		/// <param name="filter">The filter to use to determine what row to use in the computation.</param>
		private static Decimal ComputeValue(DataTable dt, string computeString, string filter)
		{
			// DataTable.Compute returns DBNull when no row passes the filter, which becomes 0;
			// otherwise the result is cast to decimal.
			object resultObject = dt.Compute(computeString, filter);

			if (resultObject == null || resultObject == System.DBNull.Value)
			{
				return 0;
			}
			else
			{
				return (decimal)resultObject;
			}
		}

		/// <summary>
		/// Pool of one invoice's billing decisions under one flat-amount engagement;
		/// AddBillingDecisionKey keeps the running totals ApplySurchargesToRow reads to split
		/// SurchargeAmount.
		/// </summary>
		private class EngagementSurcharge
		{
			private int _engagementKey;

			private decimal _surchargeAmount;
			private decimal _totalBillAmount;
			private decimal _absoluteBillAmount;

			/// <summary>
			/// Counts are held as decimal; callers only compare them with zero.
			/// </summary>
			private decimal _negativeCount;
			private decimal _positiveCount;

			/// <summary>
			/// For each negative bill, adds (bill / live amount) × _surchargeAmount.
			/// </summary>
			private decimal _negativeSurchargeTotal;
		    /// <summary>
		    /// Collects only negative bill amounts.
		    /// </summary>
		    private decimal _progressBillAmountTotal;
			private decimal _positiveBillAmountTotal;

			private ArrayList _billingDecisionKeys = new ArrayList();

			/// <summary>
			/// Leaves the surcharge amount at 0, so negative bills added through this instance add
			/// nothing to NegativeSurchargeTotal.
			/// </summary>
			public EngagementSurcharge() 
			{}

			public EngagementSurcharge(int engagementKey, decimal surchargeAmount, int billingDecisionKey, decimal billAmount, decimal sheetEntryLiveAmount) 
			{
				_engagementKey = engagementKey;
				_surchargeAmount = surchargeAmount;
				// _surchargeAmount is set before this call because a negative bill's share is
				// computed from it.
				AddBillingDecisionKey(billingDecisionKey, billAmount, sheetEntryLiveAmount);
			}

			public int EngagementKey
			{
				get { return _engagementKey; }
			}

			public decimal SurchargeAmount
			{
				get { return _surchargeAmount; }
			}

			public decimal TotalBillAmount
			{
				get { return _totalBillAmount; }
			}

			public decimal AbsoluteBillAmount
			{
				get { return _absoluteBillAmount; }
			}

			public int BillingDecisionCount
			{
				get { return _billingDecisionKeys.Count; }
			}

			public decimal NegativeBillingDecisionCount
			{
				get { return _negativeCount; }
			}

			public decimal PositiveBillingDecisionCount
			{
				get { return _positiveCount; }
			}

			public decimal NegativeSurchargeTotal
			{
				get { return _negativeSurchargeTotal; }
			}

			public decimal ProgressBillAmountTotal
			{
				get { return _progressBillAmountTotal; }
			}

			public decimal PositiveBillAmountTotal
			{
				get { return _positiveBillAmountTotal; }
			}

			public void AddBillingDecisionKey(int billingDecisionKey, decimal billAmount, decimal sheetEntryLiveAmount)
			{
				_billingDecisionKeys.Add(billingDecisionKey);
				_totalBillAmount += billAmount;
				_absoluteBillAmount += System.Math.Abs(billAmount);

				// A zero bill counts as positive.
				if (billAmount < 0 )
				{
					_negativeCount++;

					_progressBillAmountTotal += billAmount;

					// A zero live amount adds nothing instead of dividing by zero.
					if (sheetEntryLiveAmount != 0)
					{
						_negativeSurchargeTotal += (billAmount / sheetEntryLiveAmount) * _surchargeAmount;
					}
					else
					{
						_negativeSurchargeTotal += 0;
					}
				}
				else
				{
					_positiveBillAmountTotal += billAmount;
					_positiveCount++;
				}
			}

			/// <summary>
			/// index runs from 0 to BillingDecisionCount - 1, in the order keys were added.
			/// </summary>
			public int GetBillingDecisionKey(int index)
			{
				return (int)_billingDecisionKeys[index];
			}


		}

		/// <summary>
		/// Tracks one decision's tax rows: the constructor loads existing rows unmatched, Tax
		/// matches or adds rows, RemoveExtraRows deletes those left unmatched. The struct holds
		/// references, so copies share the same list and table.
		/// </summary>
		private struct BillingDecisionTaxHelper
		{
			private int _billingDecisionKey;
			private DataTable _billingDecisionTaxingAuthority;
			private ArrayList _taxRows;

			public BillingDecisionTaxHelper(DataTable billingDecisionTaxingAuthorityTable, int billingDecisionKey)
			{
				string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", BillingDecisionTaxingAuthorityEntity.BillingDecisionKey, billingDecisionKey);

				_billingDecisionKey = billingDecisionKey;
				_billingDecisionTaxingAuthority = billingDecisionTaxingAuthorityTable;

				// Get existing ones - mark them for update
				DataRow[] existingTax = billingDecisionTaxingAuthorityTable.Select(filter);

				_taxRows = new ArrayList(existingTax.Length);
				foreach (DataRow taxRow in existingTax)
				{
					_taxRows.Add(new MatchRow(taxRow, false));
				}
			}

			public void Tax(int taxingAuthorityKey, decimal amount)
			{
				// A zero amount is ignored, so an existing row for that authority stays unmatched
				// and is deleted later.
				if (amount != 0)
				{
					foreach (MatchRow taxingAuthorityRow in _taxRows)
					{
						// Only the first row with this authority key is matched; further existing
						// rows for it are deleted later, and a repeat call for the same key
						// overwrites this same row.
						if ((int) taxingAuthorityRow.Row[BillingDecisionTaxingAuthorityEntity.TaxingAuthorityKey] == taxingAuthorityKey)
						{
							// Resets both amounts and clears AmountIsOverridden, replacing any
							// split made earlier by DistributeTaxAmount.
							taxingAuthorityRow.Row[BillingDecisionTaxingAuthorityEntity.Amount] = amount;
							taxingAuthorityRow.Row[BillingDecisionTaxingAuthorityEntity.CalculatedAmount] = amount;
							taxingAuthorityRow.Row[BillingDecisionTaxingAuthorityEntity.AmountIsOverridden] = false;

							taxingAuthorityRow.Match = true;
							return;
						}
					}

					// None of the existing ones worked - insert a new one
					AddTaxRow(taxingAuthorityKey, amount);

				}
			}

			private void AddTaxRow(int taxingAuthorityKey, decimal amount)
			{
				DataRow billingDecisionTaxingAuthorityRow = _billingDecisionTaxingAuthority.NewRow();

				billingDecisionTaxingAuthorityRow[BillingDecisionTaxingAuthorityEntity.Amount] = amount;
				billingDecisionTaxingAuthorityRow[BillingDecisionTaxingAuthorityEntity.CalculatedAmount] = amount;
				billingDecisionTaxingAuthorityRow[BillingDecisionTaxingAuthorityEntity.AmountIsOverridden] = false;
				billingDecisionTaxingAuthorityRow[BillingDecisionTaxingAuthorityEntity.BillingDecisionKey] = _billingDecisionKey;
				billingDecisionTaxingAuthorityRow[BillingDecisionTaxingAuthorityEntity.TaxingAuthorityKey] = taxingAuthorityKey;
				_billingDecisionTaxingAuthority.Rows.Add(billingDecisionTaxingAuthorityRow);

				// New rows enter the list already matched, so RemoveExtraRows keeps them.
				_taxRows.Add(new MatchRow(billingDecisionTaxingAuthorityRow, true));
			}

			public void RemoveExtraRows()
			{
				foreach (MatchRow taxRow in _taxRows)
				{
					if (!taxRow.Match)
					{
						// DataRow.Delete removes a row added since the last AcceptChanges outright
						// and marks other rows Deleted until changes are accepted.
						taxRow.Row.Delete();
					}
				}
			}
		}

		#endregion

		#region FieldBindings

		/// <summary>
		/// Caches behind the descriptor properties; each stays null until its property is first
		/// read.
		/// </summary>
		static private KeyColumnDescriptor _sheetEntryKeyColumnDescriptor;
		static private KeyColumnDescriptor _invoiceKeyColumnDescriptor;
		static private DecimalColumnDescriptor _billedAmountColumnDescriptor;
		static private DecimalColumnDescriptor _adjustmentColumnDescriptor;
		static private DecimalColumnDescriptor _unitsClosedColumnDescriptor;
		static private DecimalColumnDescriptor _surchargeColumnDescriptor;
		static private DecimalColumnDescriptor _discountColumnDescriptor;

		static private ColumnDescriptorCollection _columnDescriptors;

		#endregion


		public override ColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// Built once through the properties, so any descriptor not yet created is created
				// here; the array order is the collection's order.
				if (_columnDescriptors == null)
				{
					_columnDescriptors = new ColumnDescriptorCollection(
						new IColumnDescriptor[]
							{
								SheetEntryKeyColumnDescriptor,
								InvoiceKeyColumnDescriptor,
								BilledAmountColumnDescriptor,
								AdjustmentColumnDescriptor,
								UnitsClosedColumnDescriptor,
								SurchargeColumnDescriptor,
								DiscountColumnDescriptor
							}
						);
				}
				return _columnDescriptors;
			}
		}
	}
}
