#region Using Directives

using System;
using System.Data;

using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinEditors;

using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;

#endregion

namespace TelveTro.Practice.Presentation.ReceiptEntry
{
	/// <summary>
	/// Grid for the adjustment tab of receipt entry; it hides receipt rows and rows from other
	/// control dates, and keeps receipt-only entry types out of the type list.
	/// </summary>
	public class AdjustmentEntryGrid : ReceiptAdjustmentEntryGridBase
	{
		/// <summary>
		/// Saved settings are cleared before the layout is built and restored at the end, so the
		/// fixed column order below is set first and the user's saved layout is then laid over it.
		/// </summary>
		protected override void OnInitializeLayout(
			InitializeLayoutEventArgs e)
		{
			//remove any modifications to the layout
			this.GridSettings = null;

			//let the base class do its thing
			base.OnInitializeLayout(e);

			//get the ledger entry band
			UltraGridBand ledgerEntryBand = e.Layout.Bands["Ledger_Entry"];

			//set the position of the columns
            ledgerEntryBand.Columns["InvoiceSearch"].Header.VisiblePosition = 0;
			// Positions run 0 to 13 with no gaps; a column that is added or removed needs the
			// numbers after it shifted.
			ledgerEntryBand.Columns["entry_date"].Header.VisiblePosition = 1;
            ledgerEntryBand.Columns["client__client_id"].Header.VisiblePosition = 2;
            ledgerEntryBand.Columns["client__description"].Header.VisiblePosition = 3;
            ledgerEntryBand.Columns["ledger_entry_type_KEY"].Header.VisiblePosition = 4;
            ledgerEntryBand.Columns["ledger_entry_type__description"].Header.VisiblePosition = 5;
            ledgerEntryBand.Columns["bank_account_KEY"].Header.VisiblePosition = 6;
            ledgerEntryBand.Columns["bank_account__description"].Header.VisiblePosition = 7;
			ledgerEntryBand.Columns["reference"].Header.VisiblePosition = 8;
			ledgerEntryBand.Columns["amount"].Header.VisiblePosition = 9;
            ledgerEntryBand.Columns["AppliedButton"].Header.VisiblePosition = 10;
            ledgerEntryBand.Columns["live_closed_amount"].Header.VisiblePosition = 11;
            ledgerEntryBand.Columns["comments"].Header.VisiblePosition = 12;
            ledgerEntryBand.Columns["internal_comments"].Header.VisiblePosition = 13;
            
			//after we're done, adjust the column widths
			AdjustColumnWidths(7);

			//reapply custom layout settings, if any
			this.GridSettings = new CommonGridSettings("AdjustmentEntryGrid");
		}

		protected override void OnInitializeRow(
			InitializeRowEventArgs e)
		{
			//call base class first
			base.OnInitializeRow(e);

			//only in the ledger entry band that's not the add row
			if (e.Row.Band.Key == "Ledger_Entry" &&
				!e.Row.IsAddRow &&
				!e.Row.IsTemplateAddRow)
			{
				//do not show receipts in the adjustment grid
				object ledgerEntryTypeKeyValue = e.Row.Cells["ledger_entry_type_KEY"].Value;
				// A null, DBNull or empty key means no type has been picked yet, so the row stays
				// visible.
				if (ledgerEntryTypeKeyValue != null
					&& ledgerEntryTypeKeyValue != DBNull.Value
					&& ledgerEntryTypeKeyValue.ToString().Length > 0)
				{
					// The unboxing cast needs the cell to hold a value the enum can unbox from; a
					// string or a different boxed integer type would throw here.
					LedgerEntryType ledgerEntryTypeKey = (LedgerEntryType)
						ledgerEntryTypeKeyValue;

					if (ledgerEntryTypeKey.IsReceipt())
					{
						e.Row.Hidden = true;
					}
				}

				//do not show entries from other control dates
				object controlDate = e.Row.Cells["control_date"].Value;
				// Rows without a control date are kept, and only rows dated on a different control
				// date are hidden.
				if (controlDate != null
					&& controlDate != DBNull.Value
					&& controlDate.ToString().Length > 0
					&& this.ControlDate != (DateTime) controlDate)
				{
					e.Row.Hidden = true;
				}
			}
		}

		/// <summary>
		/// Builds the default row for a new entry from the control date and the bank preferences,
		/// then blanks out any default type that counts as an adjustment.
		/// </summary>
		protected override DataRow GetDefaultValues()
		{
			//let the fill default values method do its magic
			DataRow row = this.DataFacade.FillDefaultValues(
				this.ControlDate,
				UserPreferences.Instance.ReceiptEntryAdjustmentBankHide,
				UserPreferences.Instance.ReceiptEntryAdjustmentBankAccountKey);

			//one more thing to do, clear the ledger entry type
			//if it is an adjustment type
			if (row["ledger_entry_type_KEY"] != DBNull.Value)
			{
				// This cast also requires the stored value to be boxed as the enum or its
				// underlying type.
				LedgerEntryType ledgerEntryType = (LedgerEntryType)
					row["ledger_entry_type_KEY"];

				if (ledgerEntryType.IsAdjustment())
				{
					// Blanking the type makes the user choose the kind of adjustment instead of
					// taking the default.
					row["ledger_entry_type_KEY"] = DBNull.Value;
				}
			}

			//all done
			return row;
		}

		/// <summary>
		/// Adds conditions to the base filter so the four receipt-only types cannot be chosen in
		/// the type drop-down.
		/// </summary>
		protected override void FilterLedgerEntryType(
			UltraGridBand ledgerEntryTypeBand)
		{
			//let the base class apply its filter first
			base.FilterLedgerEntryType(ledgerEntryTypeBand);

			//get the ledger entry type column filter
			ColumnFilter ledgerEntryTypeFilter = ledgerEntryTypeBand.ColumnFilters[
				LedgerEntryTypeEntity.LedgerEntryTypeKey];

			//select all the invalid entries and add them to the filter
			FilterCondition condition = ledgerEntryTypeFilter.FilterConditions.Add(
				FilterComparisionOperator.NotEquals,
				LedgerEntryType.InitialFee);
			// Every condition gets the same "SYSTEM_RECEIPT" tag, which marks it as one of these
			// receipt exclusions.
			condition.Tag = Common.InvariantCulture.Format(
				"{0}_RECEIPT",
				"SYSTEM");

			condition = ledgerEntryTypeFilter.FilterConditions.Add(
				FilterComparisionOperator.NotEquals,
				LedgerEntryType.AdvancedPayment);
			condition.Tag = Common.InvariantCulture.Format(
				"{0}_RECEIPT",
				"SYSTEM");

			condition = ledgerEntryTypeFilter.FilterConditions.Add(
				FilterComparisionOperator.NotEquals,
				LedgerEntryType.LegacyCompletedPayment);
			condition.Tag = Common.InvariantCulture.Format(
				"{0}_RECEIPT",
				"SYSTEM");
			
			condition = ledgerEntryTypeFilter.FilterConditions.Add(
				FilterComparisionOperator.NotEquals,
				LedgerEntryType.LegacyAdvancedPayment);
			condition.Tag = Common.InvariantCulture.Format(
				"{0}_RECEIPT", 
				"SYSTEM");
		}

		#region Overridden Properties

		/// <summary>
		/// Filter text for previous entries, in the form "key NOT IN (a, b, c, d, e, f)". It leaves
		/// out the four receipt types and the two adjustment types.
		/// </summary>
		protected override string PreviousEntryFilter
		{
			get
			{
				return
					Common.InvariantCulture.Format(
						"{0} NOT IN ({1}, {2}, {3}, {4}, {5}, {6})",
						LedgerEntryTypeEntity.LedgerEntryTypeKey,
						(int) LedgerEntryType.AdvancedPayment,
						(int) LedgerEntryType.InitialFee,
						(int) LedgerEntryType.LegacyCompletedPayment,
						(int) LedgerEntryType.Adjustment,
						(int) LedgerEntryType.NonTreatmentAdjustment,
						(int) LedgerEntryType.LegacyAdvancedPayment);
			}
		}
		#endregion
		#region IUserPreferencesHandler Members

		/// <summary>
		/// Applies the bank column preferences after the base class has run, so these values take
		/// priority.
		/// </summary>
		public override void HandleUserPreferences()
		{
			//call the base class method first
			base.HandleUserPreferences();

			//get the current layout
			UltraGridLayout layout = this.DisplayLayout;

			//iterate through the bands setting their tab stops
			foreach(UltraGridBand band in layout.Bands)
			{
				string key = band.Key;
				switch (key)
				{
					case "Ledger_Entry":
						foreach (UltraGridColumn column in band.Columns)
						{
							switch (column.Key)
							{
								case "bank_account__description":
									column.TabStop = false;
									// The bank description column never takes a tab stop; only its
									// visibility follows the preference.
									column.Hidden = UserPreferences.Instance.ReceiptEntryAdjustmentBankDescriptionHide;
									break;
								case "bank_account_KEY":
									// The bank key column can stay visible but still be skipped
									// when tabbing, because the skip and hide preferences are
									// separate.
									column.TabStop = !UserPreferences.Instance.ReceiptEntryAdjustmentBankSkip;
									column.Hidden = UserPreferences.Instance.ReceiptEntryAdjustmentBankHide;
									break;
							}
						}
						break;
				}
			}
		}

		#endregion
	}
}
