/*
 * Sends the user from a report row to the screen that owns its ledger entry: invoices go to
 * billing detail, service charges to the service charge screen, and every other type to receipt
 * entry. AddFormulas picks formula texts from the report's primary table and registers them.
 * BuildDrillDown clones the template, evaluates control date, ledger entry key and entry type for
 * the current row, and enables the link from the security flag matching that type. Show dispatches
 * on the evaluated type, and a public static Show does the same from a ledger entry DataRow
 * without any formulas.
 */
using TelveTro.Practice.Reports.Custom;

namespace TelveTro.Practice.Reports.DrillDown
{
	#region Using Directives

	using System;
	using System.Data;
	using TelveTro.Common;
	using TelveTro.PracticeSchema.Enumerations;
	using DrillDownTextBox = DataDynamics.ActiveReports.TextBox;

	#endregion
	#region File Summary
	//=======================================================
	//
	//
	// Class: DrillDownToLedgerEntry
	//
	//
	// Summary: This class is the drill down representation of
	// go drilling down to the ledger entry that is the source
	// data for the particular line.
	//
	//=======================================================
	#endregion
	public class DrillDownToLedgerEntry : DrillDownBase
	{
		/// <summary>
		/// These stay null until Initialize runs in AddFormulas or the static Show fills them, so
		/// BuildDrillDown and Show depend on one of those happening first.
		/// </summary>
		LinkInfoParameter _controlDate;
		LinkInfoParameter _ledgerEntryKey;
		LinkInfoParameter _ledgerEntryTypeKey;

		#region Constructors

		internal DrillDownToLedgerEntry()
			: base(DrillDownClass.DrillDownToLedgerEntry)
		{
		}

		private DrillDownToLedgerEntry(DrillDownToLedgerEntry copy)
			: base(copy)
		{
			// Clone copies only the formula text, so each clone starts with empty values for
			// EvaluateFormula to fill.
			this._controlDate = LinkInfoParameter.Clone(copy._controlDate);
			this._ledgerEntryKey = LinkInfoParameter.Clone(copy._ledgerEntryKey);
			this._ledgerEntryTypeKey = LinkInfoParameter.Clone(copy._ledgerEntryTypeKey);
		}
		#endregion

		#region Public Interface
		public override void AddFormulas(CustomReport customReport, DrillDownTextBox textBox)
		{
			this.ValidateDrillDownType(customReport);

			// Each supported primary table reaches the ledger entry through a different report
			// path; for example Ledger_Entry gives the key formula [Key(Ledger Entry)] and the
			// type formula [Key(Ledger Entry ledger entry type(Ledger Entry))]. Any other table is
			// rejected.
			switch (customReport.CustomLayout.SourceData.PrimaryTable)
			{
				case "Ledger_Entry":
					this.Initialize("Ledger Entry");
					break;
				case "Ledger_Entry_Application":
					this.Initialize("Ledger Entry Application from  ledger entry(Ledger Entry Application)");
					break;
				case "Accounts_Receivable_Detail":
					this.Initialize("Accounts Receivable Detail ledger entry(Accounts Receivable Detail)");
					break;
				case "Billing_Decision_Collection":
					this.Initialize("Billing Decision Collection collection source  ledger entry(Billing Decision Collection)");
					break;
				case "Ledger_Entry_Taxing_Authority_Summary":
					this.Initialize("Ledger Entry Taxing Authority Summary ledger entry(Ledger Entry Taxing Authority Summary)");
					break;
				default:
					throw new InvalidOperationException(DoNotTranslate.Error_DrillDownUnexpectedPrimaryTable);
			}

			LinkInfoParameter.AddFormula(_controlDate, customReport);
			LinkInfoParameter.AddFormula(_ledgerEntryKey, customReport);
			LinkInfoParameter.AddFormula(_ledgerEntryTypeKey, customReport);
		}

		public override DrillDownBase BuildDrillDown(TelveTro.Practice.Reports.Custom.CustomReport customReport)
		{
			DrillDownToLedgerEntry drillDownClone = new DrillDownToLedgerEntry(this);
			LinkInfoParameter.EvaluateFormula(drillDownClone._controlDate, customReport);
			LinkInfoParameter.EvaluateFormula(drillDownClone._ledgerEntryKey, customReport);
			LinkInfoParameter.EvaluateFormula(drillDownClone._ledgerEntryTypeKey, customReport);

			DrillDownSecurity security = customReport.DrillDownSecurity;

			/* NOTE: Originally, the ledger entry drilldown would always be from one of the reports set to a 
			 * drilldown security of ActionsAccountingEntry, however adding this report POA&M forced us to 
			 * change this area to further check the ledger entry type key to figure out where to restrict 
			 * the drill down to. */

			LedgerEntryType entryType = (LedgerEntryType)drillDownClone._ledgerEntryTypeKey.Value;
			// Invoice entries use invoice-billing security, service charges use service-charge
			// security, and all other types fall back to receipt-entry security, matching the
			// three branches of Show.
			drillDownClone.DrillDownEnabled = entryType == LedgerEntryType.Invoice ? security.ActionsInvoiceBilling
				: (entryType == LedgerEntryType.ServiceCharge ? security.ActionsServiceCharge : security.ActionsReceiptEntry);

			drillDownClone.SetDrillDownGuid();

			return drillDownClone;
		}
		#endregion

		#region Private Interface
		private void Initialize(string ledgerEntry)
		{
			this._controlDate = new LinkInfoParameter(StringFormatter.Format("[Ledger Entry control date({0})]", ledgerEntry));
			this._ledgerEntryKey = new LinkInfoParameter(StringFormatter.Format("[Key({0})]", ledgerEntry));
			this._ledgerEntryTypeKey = new LinkInfoParameter(StringFormatter.Format("[Key(Ledger Entry ledger entry type({0}))]", ledgerEntry));
		}
		#endregion

		#region Internal Interface
		/// <summary>
		/// Read by DrillDownToInvoice.Show to find the invoice that owns this ledger entry.
		/// </summary>
		internal object LedgerEntryKeyValue
		{
			get { return this._ledgerEntryKey.Value; }
		}

		internal void Show(System.Windows.Forms.Control control)
		{
			// Unboxing to the enum needs the evaluated value to be a boxed int or a boxed
			// LedgerEntryType.
			LedgerEntryType ledgerEntryType = (LedgerEntryType)this._ledgerEntryTypeKey.Value;

			if (ledgerEntryType == LedgerEntryType.Invoice)
			{
				DrillDownToInvoice.Show(control, this);
			}
			else if (ledgerEntryType == LedgerEntryType.ServiceCharge)
			{
				DrillDownToScreenLink.ShowServiceCharge(control, this._controlDate.Value, (int)this._ledgerEntryKey.Value);
			}
			else
			{
				// The last argument is the receipt entry tab index: 0 for receipt types and 1 for
				// all others.
				DrillDownToScreenLink.ShowReceiptEntry(control, this._controlDate.Value, (int)this._ledgerEntryKey.Value, ledgerEntryType.IsReceipt() ? 0 : 1);
			}
		}

		/// <summary>
		/// Builds parameters with no formula straight from the row's control_date, ledger_entry_KEY
		/// and ledger_entry_type_KEY columns, so this path needs no report at all.
		/// </summary>
		public static void Show(System.Windows.Forms.Control control, DataRow ledgerEntryRow)
		{
			DrillDownToLedgerEntry drillDown = new DrillDownToLedgerEntry()
			{
				_controlDate = new LinkInfoParameter() { Value = ledgerEntryRow["control_date"] },
				_ledgerEntryKey = new LinkInfoParameter() { Value = ledgerEntryRow["ledger_entry_KEY"] },
				_ledgerEntryTypeKey = new LinkInfoParameter() { Value = ledgerEntryRow["ledger_entry_type_KEY"] },
			};

			drillDown.Show(control);
		}
		#endregion
	}
}
