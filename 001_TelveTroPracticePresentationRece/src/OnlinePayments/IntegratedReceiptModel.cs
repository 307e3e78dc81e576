/*
 * Loads outstanding online payments from the online bill-pay service into a bindable list of rows,
 * keeping only payments whose client GUID matches a client the current user may enter receipts
 * for. SaveSelected writes each selected row as an approved and posted ledger entry linked to an
 * online-payment row, with one data-service update per receipt. When credit-card processing is
 * enabled, it also adds a submittal record parsed from the row's transaction XML. Receipts that
 * saved are then confirmed back to the service, and each of their invoice payments is applied
 * against that invoice's open balance. Failures do not stop the loops; they build up as text in
 * Error, which callers read after RefreshData or SaveSelected.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Xml.Serialization;
using TelveTro.Common;
using TelveTro.Common.Log;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Core.Facade.OnlineBillPay;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;

namespace TelveTro.Practice.Presentation.ReceiptEntry.OnlinePayments
{
	/// <summary>
	///     Model for the data on the Integrated receipt screen.
	/// </summary>
	public class IntegratedReceiptModel : IDisposable
	{
		public const string OnlinePaymentBandKey = "IntegratedReceiptRow";
		public const string OnlineInvoiceBandKey = "InvoicePayments";
		private string _error = string.Empty;

		/// <summary>
		///     Creates a new instance of the <see cref="IntegratedReceiptModel" /> class.
		/// </summary>
		public IntegratedReceiptModel()
		{
			Receipts = new BindingList<IntegratedReceiptRow>();
		}

		~IntegratedReceiptModel()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			// Finalization is suppressed before Dispose(true) runs, so the finalizer will not also
			// call Dispose(false) for this object.
			GC.SuppressFinalize(this);
			Dispose(true);
		}

		protected void Dispose(bool disposing)
		{
		}

		public BindingList<IntegratedReceiptRow> Receipts { get; private set; }

		public string Error
		{
			get { return _error; }
		}

		/// <summary>
		/// Clears the rows and the error before reloading, so Error reflects only this load; if the
		/// service call fails, the list stays empty.
		/// </summary>
		public void RefreshData()
		{
			Receipts.Clear();
			_error = null;
			LoadReceipts();
		}

		/// <summary>
		/// The row class raises no change notifications, so ResetBindings is what makes a bound
		/// grid show the new Selected values.
		/// </summary>
		public void SelectAll()
		{
			foreach(var row in Receipts)
			{
				row.Selected = true;
			}

			Receipts.ResetBindings();
		}

		public void DeselectAll()
		{
			foreach(var row in Receipts)
			{
				row.Selected = false;
			}

			Receipts.ResetBindings();
		}

		/// <summary>
		/// Rows are saved one at a time, so a failed receipt does not block the others; only
		/// receipts that saved are confirmed to the portal and have invoice payments applied.
		/// </summary>
		public void SaveSelected(int bankAccountKey, DateTime controlDate)
		{
			_error = null;

			var savedReceipts = new List<IntegratedReceiptRow>();

			//publish the receipts to the practice system
			var receiptDataSet = InvariantCulture.NewDataSet();
			// The schema is built once and reused for every selected receipt; Clear below empties
			// the rows but keeps the tables and relations.
			LedgerEntryEntity.Instance.FillSchema(receiptDataSet, false);
			OnlinePaymentEntity.Instance.FillSchema(receiptDataSet, false);
			OnlinePaymentEntity.Instance.AddRelations(receiptDataSet);
			LedgerEntrySubmittalEntity.Instance.FillSchema(receiptDataSet, false);
			LedgerEntrySubmittalEntity.Instance.AddRelations(receiptDataSet);

			var currentCulture = Formatter.CurrentCulture;
			var atLeastOneReceiptSelected = false;
			foreach (var receipt in Receipts)
			{
				//if this receipt is selected
				if (receipt.Selected)
				{
					atLeastOneReceiptSelected = true;
					// Removes the previous receipt's rows so each Update sends only this receipt's
					// ledger entry, online payment and submittal rows.
					receiptDataSet.Clear();

					AddReceiptToDataSet(receiptDataSet, receipt, bankAccountKey, controlDate);

					//Create a 'Live' submittal row for the current Credit Card transaction
					//only if we are enabling CC processing for this firm
					if (FirmSettings.Instance.EnableCreditCardProcessing)
					{
						xdoc xDoc;
						// A parse failure skips the receipt entirely: it is not saved, confirmed
						// or allocated. A null TransactionResults throws out of SaveSelected
						// instead.
						if (TryParseTransactionResults(receipt.TransactionResults, out xDoc))
						{
							ReceiptEntryFacade.CreateAcceptedSubmittalRecord
								(
								receiptDataSet,
								xDoc.responsecode,
								xDoc.errorcode,
								xDoc.approvalcode,
								xDoc.transactionid,
								xDoc.details.ordernumber,
								xDoc.errordesc,
								xDoc.response
								);
						}
						else
						{
							Logger.Error(StringFormatter.Format(Strings.IntegratedReceiptModel_CCSaveXDocError, receipt.TransactionResults));
							_error += StringFormatter.Format(Strings.IntegratedReceiptModel_CCParseError,
							                                "<Client>",
							                                receipt.ClientId,
							                                Formatter.FormatCurrencyWithoutSymbol(receipt.PaymentAmount, currentCulture),
							                                Environment.NewLine);

							//invalid entry, skip to the next record
							continue;
						}
					}
					


					// A receipt that fails here stays out of savedReceipts, and its message is
					// appended after any earlier ones.
					var result = ServiceManager.CurrentDataService.Update(receiptDataSet);
					if (result.HasErrors)
					{
						_error += StringFormatter.Format(Strings.IntegratedReceiptModel_ReceiptNotSaved,
							"<Client>",
							receipt.ClientId,
							Formatter.FormatCurrencyWithoutSymbol(receipt.PaymentAmount, currentCulture),
							DataSetTools.GetFirstError(result));
						continue;
					}

					savedReceipts.Add(receipt);
				}
			}

			// This check runs only after the loop. When nothing was selected, Error is replaced
			// with a single message and nothing is sent to the portal.
			if (!atLeastOneReceiptSelected)
			{
				_error = Strings.IntegratedReceiptModel_NoReceiptsSelected;
				return;
			}

			//Now that they've been saved to the system, remove them from the portal
			RemoveOnlinePaymentFromPortal(savedReceipts);

			//if the payment can be associated to an invoice, apply the payment
			var allocationsDataSet = InvariantCulture.NewDataSet();
			LedgerEntryEntity.Instance.FillSchema(allocationsDataSet, false);
			LedgerEntryApplicationEntity.Instance.FillSchema(allocationsDataSet, false);
			// The table reference is taken once and stays valid, because allocationsDataSet.Clear
			// removes rows but not tables.
			var applicationTable = allocationsDataSet.Tables["Ledger_Entry_Application"];
			var errorLog = new StringCollection();
			foreach (var receipt in savedReceipts)
			{
				// Finds the ledger entry saved above for this receipt through the online payment
				// GUID that AddReceiptToDataSet stored next to its key.
				var transaction = PracticeSchema.Entities.OnlinePayment
					.DropAllBut(Fields.LedgerEntryKey, Fields.OnlinePaymentGuid)
					.Join(PracticeSchema.Entities.LedgerEntry.DropAllBut(Fields.LedgerEntryKey), Fields.LedgerEntryKey)
					.Restrict(Fields.OnlinePaymentGuid.In(receipt.OnlinePaymentGuid));

				var result = ServiceManager.CurrentDataService.QueryRow(transaction);
				var receiptLedgerEntryKey = (int)result["ledger_entry_KEY"];

				foreach (var invoice in receipt.InvoicePayments)
				{
					// Zero or negative invoice amounts are logged and not applied.
					if (invoice.PaymentAmount <= 0)
					{
						errorLog.Add(StringFormatter.Format(Strings.IntegratedReceiptModel_AmountNotApplied, Formatter.FormatInteger(invoice.InvoiceNumber), Formatter.FormatCurrencyWithoutSymbol(invoice.PaymentAmount, currentCulture)));
						continue;
					}

					allocationsDataSet.Clear();

					var invoiceTransaction = PracticeSchema.Entities.OnlineInvoice
						.DropAllBut(Fields.LedgerEntryKey, Fields.OnlineInvoiceGuid)
						.Join(PracticeSchema.Entities.LedgerEntry.DropAllBut(Fields.LedgerEntryKey, Fields.LiveOpenAmount), Fields.LedgerEntryKey)
						.Restrict(Fields.OnlineInvoiceGuid.In(invoice.OnlineInvoiceGuid));

					var invoiceResult = ServiceManager.CurrentDataService.QueryRow(invoiceTransaction);
					if (invoiceResult == null)
					{
						errorLog.Add(StringFormatter.Format(Strings.IntegratedReceiptModel_InvoiceDNEError, Formatter.FormatInteger(invoice.InvoiceNumber)));
						continue;
					}

					// The invoice's current open amount caps what can be applied to it.
					var invoiceBalance = (decimal)invoiceResult[Fields.LiveOpenAmount.Name];

					//There should be no chance of overpaying an invoice anymore...this is just a fall back..
					if (invoiceBalance <= 0)
						continue;

					var invoiceLedgerEntryKey = (int)invoiceResult["ledger_entry_KEY"];
					// Both the invoice and receipt ledger entries are merged in, so the
					// application row and the entries it joins are saved in one update.
					allocationsDataSet.Merge(ServiceManager.CurrentDataService.GetByKey("Ledger_Entry", "ledger_entry_KEY", invoiceLedgerEntryKey));

					//Add the receipt to the data set so that they will save together.
					allocationsDataSet.Merge(ServiceManager.CurrentDataService.GetByKey("Ledger_Entry", "ledger_entry_KEY", receiptLedgerEntryKey));

					var row = applicationTable.NewRow();
					// The application runs from the invoice entry to the receipt entry.
					row[LedgerEntryApplicationEntity.FromLedgerEntryKey] = invoiceLedgerEntryKey;
					row[LedgerEntryApplicationEntity.ToLedgerEntryKey] = receiptLedgerEntryKey;
					// Applies the smaller of payment and balance. For example, paying 150 against
					// a balance of 100 applies 100, while paying 40 against 100 applies 40.
					row[LedgerEntryApplicationEntity.AppliedAmount] = Math.Min(invoice.PaymentAmount, invoiceBalance);
					applicationTable.Rows.Add(row);

					var allocationResult = ServiceManager.CurrentDataService.Update(allocationsDataSet);
					if (allocationResult.HasErrors)
					{
						errorLog.Add(StringFormatter.Format(Strings.IntegratedReceiptModel_GenericInvoiceError, Formatter.FormatInteger(invoice.InvoiceNumber), DataSetTools.GetFirstError(allocationResult)));
						continue;
					}
				}
			}

			// Allocation messages are added after any save or portal messages, one per line.
			if (errorLog.Count > 0)
			{
				foreach (var error in errorLog)
				{
					_error += error + Environment.NewLine;
				}
			}
		}

		/// <summary>
		/// Confirms all successfully saved payments in one service call. An OnlineBillPayException
		/// replaces the whole Error text with its message.
		/// </summary>
		private void RemoveOnlinePaymentFromPortal(List<IntegratedReceiptRow> selectedReceipts)
		{
			var onlineBillPayService = new OnlineBillPayService(ServiceManager.CurrentDataService.License.FirmId);
			try
			{
				onlineBillPayService.ConfirmOnlinePaymentsAccepted(selectedReceipts.ConvertAll(r => r.OnlinePayment));
			}
			catch (OnlineBillPayException onlineBillPayException)
			{
				_error = onlineBillPayException.Message;
			}
		}

		/// <summary>
		/// Throws on null input. Returns false when the XML is malformed or the result is not
		/// an xdoc.
		/// </summary>
		private static bool TryParseTransactionResults(string transactionResults, out xdoc xDoc)
		{
			if (transactionResults == null)
			{
				throw new ArgumentNullException("transactionResults");
			}

			var xmlReader = new StringReader(transactionResults);
			var serializer = new XmlSerializer(typeof (xdoc));
			try
			{
				// XmlSerializer reports malformed XML as an InvalidOperationException, which is
				// turned into a false result here.
				xDoc = serializer.Deserialize(xmlReader) as xdoc;
			}
			catch (InvalidOperationException)
			{
				xDoc = null;
			}

			return xDoc != null;
		}

		///<summary>
		///	Populates data grid with any outstanding online payments.
		///</summary>
		private void LoadReceipts()
		{
			// On a service failure, Error joins the outer and inner messages with a blank line
			// between them, and no rows are added.
			var onlineBillPayService = new OnlineBillPayService(ServiceManager.CurrentDataService.License.FirmId);
			List<OnlinePayment> onlinePayments;
			try
			{
				_error = null;
				onlinePayments =
					new List<OnlinePayment>(onlineBillPayService.ReceiveOnlinePayments());
			}
			catch (OnlineBillPayException onlineBillPayException)
			{
				_error = onlineBillPayException.Message + Environment.NewLine + Environment.NewLine + onlineBillPayException.InnerException.Message;
				return;
			}

			foreach (var payment in onlinePayments)
			{
				// Every loaded row gets the same reference text, built from a resource format and
				// a branded name.
				var receipt = new IntegratedReceiptRow(payment)
				{
					RefNumber = StringFormatter.Format(Strings.IntegratedReceiptModel_NetClientCSPayment, 
					BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture))
				};

				// Payments whose client is not found or not visible to the user are dropped
				// without any error message.
				if (InitializeReceipt(receipt))
				{
					Receipts.Add(receipt);
				}
			}
		}

		private static bool InitializeReceipt(IntegratedReceiptRow receipt)
		{
			// Matches the payment's client GUID, limits the match by office security for the
			// receipt-entry privilege, and keeps only the key, GUID and description columns.
			var select = PracticeSchema.Entities.Client
				.Restrict(PracticeSchema.Fields.ClientGuid == receipt.ClientGuid)
				.Restrict(PracticeSchema.TableModules.Staff.OfficeSecurityRestriction(ServiceManager.CurrentAuthorization, Privileges.CSP_Data_Receipt_Enter_MOSO, Fields.OfficeKey, null))
				.DropAllBut(Fields.ClientKey, Fields.ClientGuid, Fields.Description);

			var result = ServiceManager.CurrentDataService.QueryRow(select);
			if (result == null)
			{
				return false;
			}

			receipt.ClientKey = (int) result["client_KEY"];
			receipt.GalsaVelscription = (string) result["description"];

			// ControlDate is set for display only; SaveSelected writes the controlDate argument to
			// the ledger row instead.
			receipt.ControlDate = DateTime.Today;
			var entryDate = receipt.PaymentDate;
			// Drops the time of day, so a payment made at 14:35 becomes midnight of the same day.
			var paymentDate = new DateTime(entryDate.Year, entryDate.Month, entryDate.Day);
			receipt.PaymentDate = paymentDate;

			// Every loaded row is typed as a credit-card receipt with the id "CC".
			receipt.Type = LedgerEntryType.CreditCardReceipt;
			receipt.TypeId = "CC";

			return true;
		}

		private static void AddReceiptToDataSet(DataSet dataSet, IntegratedReceiptRow receipt, int bankAccountKey, DateTime controlDate)
		{
			// SET UP LEDGER ENTRY ROW
			var row = dataSet.Tables["Ledger_Entry"].NewRow();
			// The key is allocated before saving so the online payment row below can reference it
			// in the same update.
			row["ledger_entry_KEY"] = ServiceManager.CurrentDataService.AllocateUniqueIdentifier(LedgerEntryEntity.Instance);
			// Receipts are stored as negative amounts: a payment of 250.00 is written as -250.00.
			row["amount"] = -1 * receipt.PaymentAmount;
			row["bank_account_KEY"] = bankAccountKey;
			row["control_date"] = controlDate;
			row["ledger_entry_type_KEY"] = receipt.Type;
			row["client_KEY"] = receipt.ClientKey;
			row["comments"] = receipt.Comment;
			row["entry_date"] = receipt.PaymentDate;
			row["reference"] = receipt.RefNumber;
			dataSet.Tables["Ledger_Entry"].Rows.Add(row);
			// The row is approved and posted under the current staff key with today's date before
			// the data set is sent.
			PracticeSchema.TableModules.LedgerEntry.ApproveAndPostLedgerEntryRow(ServiceManager.CurrentDataService.Authorization.StaffKey, row, DateTime.Today);

			//Create the online receipt row...needed to create the application records.
			var onlinePaymentRow = dataSet.Tables["Online_Payment"].NewRow();
			// This row links the payment GUID to the new ledger entry key, which is how
			// SaveSelected later finds the receipt's entry.
			onlinePaymentRow[OnlinePaymentEntity.LedgerEntryKey] = row["ledger_entry_KEY"];
			onlinePaymentRow[OnlinePaymentEntity.OnlinePaymentGuid] = receipt.OnlinePaymentGuid;
			dataSet.Tables["Online_Payment"].Rows.Add(onlinePaymentRow);
		}
	}
}
