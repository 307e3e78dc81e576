/*
 * Opens the billing detail screen for the invoice behind a report row. AddFormulas registers the
 * invoice-key formula with the report and takes the enabled flag from invoice-billing security.
 * BuildDrillDown clones this template and evaluates the key for the current data row. Show loads
 * that invoice, works out its principal client and editability, and links to DetailBillingScreen,
 * or shows a message when the invoice cannot be found. A static Show reaches the same screen from
 * a ledger entry drill-down by looking up the invoice that owns that ledger entry.
 */
using TelveTro.Practice.Reports.Custom;

namespace TelveTro.Practice.Reports.DrillDown
{
	#region Using Directives

	using TelveTro.Common;
	using TelveTro.Practice.Core.Facade;
	using TelveTro.Practice.Billing;
	using TelveTro.Practice.Reports.ReportViewer;
	using TelveTro.PracticeSchema;
	using TelveTro.PracticeSchema.Enumerations;
	using TelveTro.PracticeSchema.TableModules;
	using System;
	using System.Data;
	using System.Diagnostics.CodeAnalysis;
	using System.Windows.Forms;
	using TelveTro.Common.DataService;
	using DrillDownTextBox = DataDynamics.ActiveReports.TextBox;

	#endregion
	#region File Summary
	//=======================================================
	//
	//
	// Class: DrillDownToInvoice
	//
	//
	// Summary: This class is the drill down representation of
	// going to an Invoice from a report control
	//
	//=======================================================
	#endregion

	[SuppressMessage("Microsoft.Design", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "This object is used by an external query from APEX")]
	internal class DrillDownToInvoice : DrillDownBase
	{
		#region Private members
		/// <summary>
		/// Set in the field initializer, so every instance, clones included, carries the same
		/// formula text, and Value stays empty until EvaluateFormula or a direct assignment fills
		/// it.
		/// </summary>
		private readonly LinkInfoParameter _invoiceKey = new LinkInfoParameter("[Key(Invoice)]");
		#endregion

		#region Constructors
		internal DrillDownToInvoice()
			: base(DrillDownClass.DrillDownToInvoice)
		{
		}

		private DrillDownToInvoice(DrillDownToInvoice copy)
			: base(copy)
		{
		}
		#endregion

		#region Public Interface
		public override void AddFormulas(CustomReport customReport, DrillDownTextBox textBox)
		{
			this.ValidateDrillDownType(customReport);
			LinkInfoParameter.AddFormula(this._invoiceKey, customReport);
			this.DrillDownEnabled = customReport.DrillDownSecurity.ActionsInvoiceBilling;
		}

		public override DrillDownBase BuildDrillDown(TelveTro.Practice.Reports.Custom.CustomReport customReport)
		{
			DrillDownToInvoice drillDownClone = new DrillDownToInvoice(this);
			LinkInfoParameter.EvaluateFormula(drillDownClone._invoiceKey, customReport);
			drillDownClone.SetDrillDownGuid();

			return drillDownClone;
		}
		#endregion

		#region Internal Interface
		internal void Show(Control control)
		{
			int invoiceKey = ValidateKeyValue(this._invoiceKey.Value, DoNotTranslate.Error_DrillDownInvalidInvoiceKey);

			// use BillingReviewInvoicesFacade because it has an invoices table
			BillingReviewInvoicesFacade invoices = new BillingReviewInvoicesFacade();
			invoices.Initialize();
			invoices.Load(invoiceKey);

			// A null row means the load found no invoice with this key, and the user gets a
			// message rather than an error.
			DataRow row = invoices.Tables["Invoice"].Rows.Find(invoiceKey);
			if (row == null)
			{
				HandleDeletedInvoice(control, invoiceKey);
			}
			else
			{
				// find the principal client key
				int clientKey = ValidateKeyValue(row["client_KEY"], DoNotTranslate.Error_DrillDownInvalidInvoiceClientKey);
				// An invoice whose client cannot be found raises InconsistentDataException rather
				// than being reported as deleted; the first matching row supplies the principal's
				// id and description.
				DataRow[] clientRows = invoices.GetClientInformation(clientKey);
				if (clientRows.Length == 0)
				{
					throw new InconsistentDataException(CurrentCulture.Format(ReportStrings.ErrorFormat_DrillDownInvoiceClientMissing, invoiceKey, clientKey));
				}
				DataRow clientRow = clientRows[0];

				// check if it's a bill-to-principal invoice so we can mark it read-only
				bool billToPrincipal = invoices.CheckForBillToPrincipal(invoiceKey, clientKey, null);
				// Bill-to-principal invoices are always opened read-only, and only the others ask
				// the facade for their editability, so this check has to come before
				// GetInvoiceEditability.
				InvoiceEditability editability = billToPrincipal ? InvoiceEditability.ReadOnly : invoices.GetInvoiceEditability(invoiceKey);
				
				// The detail billing screen gets its target as a single-row table: invoice key,
				// principal client key, client id, client description and editability.
				DataTable infoTable = InvariantCulture.NewDataTable("InvoiceInfo");
				infoTable.Columns.Add("InvoiceKey", typeof(int));
				infoTable.Columns.Add("PrincipalClientKey", typeof(int));
				infoTable.Columns.Add("PrincipalId", typeof(string));
				infoTable.Columns.Add("PrincipalSort", typeof(string));
				infoTable.Columns.Add("Editability", typeof(InvoiceEditability));
				DataRow infoRow = infoTable.NewRow();
				infoRow["InvoiceKey"] = invoiceKey;
				infoRow["PrincipalClientKey"] = clientKey;
				infoRow["PrincipalId"] = clientRow["client_id"];
				infoRow["PrincipalSort"] = clientRow["description"];
				infoRow["Editability"] = editability;
				infoTable.Rows.Add(infoRow);
				
				BillingLinkInfo linkInfo = new BillingLinkInfo();
				linkInfo.InvoiceInfoTable = infoTable;
				DrillDownToScreenLink.DoLink(control, typeof(TelveTro.Practice.Billing.DetailBilling.DetailBillingScreen), linkInfo);
			}
		}

		internal static void Show(Control control, DrillDownToLedgerEntry drillDown)
		{
			// A ledger entry key, not an invoice key, identifies the row here, and the invoice is
			// found by querying Invoice for that ledger entry key.
			int ledgerEntryKey = ValidateKeyValue(drillDown.LedgerEntryKeyValue, DoNotTranslate.Error_DrillDownInvalidLedgerEntryKey);

			DataRow invoiceRow = ServiceManager.CurrentDataService.QueryRow(
				Entities.Invoice.Restrict(Fields.LedgerEntryKey == ledgerEntryKey));
			if (invoiceRow == null)
			{
				HandleDeletedInvoice(control, ledgerEntryKey);
			}
			else
			{
				DrillDownToInvoice invoiceDrillDown = new DrillDownToInvoice();
				// A fresh instance is filled directly, without formulas, and then reuses the
				// instance Show, which loads the invoice again through the facade.
				invoiceDrillDown._invoiceKey.Value = invoiceRow["invoice_KEY"];
				invoiceDrillDown.Show(control);
			}
		}

		private static int ValidateKeyValue(object keyValue, string errorMessage)
		{
			// Only an exact boxed int passes, for example DBNull.Value or a boxed long is
			// rejected, so the cast below cannot throw InvalidCastException and callers get the
			// keyed error message instead.
			if (!(keyValue is int))
			{
				throw new ArgumentException(errorMessage);
			}

			return (int)keyValue;
		}

		private static void HandleDeletedInvoice(Control control, int invoiceKey)
		{
			ReportUtility.ShowInformationMessageBox(control, CurrentCulture.Format(ReportStrings.ErrorFormat_DrillDownInvoiceMissing, invoiceKey));

			// Only a MultiReportViewer host is told about the message box; any other control just
			// gets the message.
			MultiReportViewer viewer = control as MultiReportViewer;
			if (viewer != null)
			{
				viewer.DrilledDownToModalDialog();
			}
		}
		#endregion
	}
}
