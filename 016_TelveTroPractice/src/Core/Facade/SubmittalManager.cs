/*
 * Coordinates electronic payment submittals for ledger entries and records their outcomes.
 * SubmittalManager is a process-wide singleton that holds up to five LedgerEntrySubmittalMonitor
 * objects in a list, and access to that list is locked in Submit and CancelAll. Outcomes reach
 * listeners through the ResponseReceived event, which AnnounceSubmittalResponseReceived raises
 * with a SubmittalEventArgs. GetTransactionResults asks the credit card service about an entry,
 * maps the reply with GetSubmittalStatusFromTransaction and saves it with
 * UpdateLedgerEntrySubmittalRecords. CleanupOrphanedSubmittalRequests resets entries still marked
 * Submitting whose app lock it can take.
 */
namespace TelveTro.Practice.Core.Facade
{
	using System;
	using System.Collections.Generic;
	using System.Data;

	using TelveTro.Common;
	using TelveTro.Common.Log;
	using TelveTro.Practice.Core.Facade.CreditCardProcessing;

	using TelveTro.Common.DataService;
	using TelveTro.Common.Services;
	using System.Net;
	using System.Web.Services.Protocols;
	using TelveTro.Common.WebService;

	using PracticeSchema;
	using PracticeSchema.Enumerations;

	/// <summary>
	/// Payload for ResponseReceived; every property has a private setter, so values are fixed by
	/// the constructor.
	/// </summary>
	public class SubmittalEventArgs : EventArgs
	{
		public SubmittalEventArgs(int ledgerEntryKey, SubmittalStatus status, bool notAuthenticated, Label label, Guid clientGuid, string clientId, string galsaVelscription, decimal amount, string orderNumber)
		{
			LedgerEntryKey = ledgerEntryKey;
			Status = status;
			NotAuthenticated = notAuthenticated;
			Label = label;
			ClientGuid = clientGuid;
			ClientId = clientId;
			GalsaVelscription = galsaVelscription;
			Amount = amount;
			OrderNumber = orderNumber;
        }

		public int LedgerEntryKey
		{
			get;
			private set;
		}

		public SubmittalStatus Status
		{
			get;
			private set;
		}

		public Guid ClientGuid
		{
			get;
			private set;
		}

		public decimal Amount
		{
			get;
			private set;
		}

		public string OrderNumber
		{
			get;
			private set;
		}

		public string ClientId
		{
			get;
			private set;
		}

		public string GalsaVelscription
		{
			get;
			private set;
		}

		public bool NotAuthenticated
		{
			get;
			private set;
		}

		public Label Label
		{
			get;
			private set;
		}
	}

	public class SubmittalManager
	{
		public delegate void ResponseReceivedHandler(SubmittalEventArgs e, object caller);

		public event ResponseReceivedHandler ResponseReceived;

		/// <summary>
		/// Created eagerly, once per process; the constructor is private, so Instance is the only
		/// way to reach it.
		/// </summary>
		private static readonly SubmittalManager _instance = new SubmittalManager();
		/// <summary>
		/// Active and finished monitors; the Submit limit counts finished ones too until they are
		/// pruned.
		/// </summary>
		readonly List<LedgerEntrySubmittalMonitor> _monitors = new List<LedgerEntrySubmittalMonitor>();

		private SubmittalManager()
		{ }

		public static SubmittalManager Instance
		{
			get { return _instance; }
		}

		/// <summary>
		/// Prunes at most one finished monitor per call; the break is required because removing
		/// inside foreach makes the next iteration throw. If five monitors remain, it returns the
		/// busy message and submits nothing. For example, with five monitors of which two are done,
		/// one is removed, leaving four, and the new monitor becomes the fifth. The monitor is
		/// added inside the lock but submits outside it, so a slow submittal does not block other
		/// callers.
		/// </summary>
		public string Submit(object caller, int ledgerEntryKey, Label label, decimal amount, Guid clientGuid, string clientId, string galsaVelscription)
		{
			LedgerEntrySubmittalMonitor monitor;
			lock (_monitors)
			{
				foreach (LedgerEntrySubmittalMonitor m in _monitors)
				{
					if (m.Done)
					{
						_monitors.Remove(m);
						break;
					}
				}

				if (_monitors.Count == 5)
				{
					return StringFormatter.Format(FacadeStrings.ElectronicPaymentService_BusyMessage,
						new[] { BrandManager.GetString("CS_Payment", Formatter.CurrentUICulture) });
				}

				monitor = new LedgerEntrySubmittalMonitor(caller);
				_monitors.Add(monitor);
			}
			return monitor.Submit(ledgerEntryKey, label, amount, clientGuid, clientId, galsaVelscription);
		}

		/// <summary>
		/// Loads only submittals whose status is Submitting, and returns at once if none exist.
		/// </summary>
		public static void CleanupOrphanedSubmittalRequests()
		{
			DataSet ds = LedgerEntrySubmittalEntity.Instance.GetEmpty();

			LedgerEntrySubmittalResultEntity.Instance.FillSchema(ds, false);
			LedgerEntrySubmittalEntity.Instance.AddRelations(ds);
			LedgerEntrySubmittalResultEntity.Instance.AddRelations(ds);

			var adapter = ServiceManager.CurrentDataService.CreateDataAdapter(ds, LedgerEntrySubmittalEntity._TableName);
			adapter.Fill(ds, new FieldReference("submittal_status_KEY") == (int)SubmittalStatus.Submitting);

			DataTable submittalTable = ds.Tables[LedgerEntrySubmittalEntity._TableName];
			if (submittalTable.Rows.Count <= 0)
			{
				return;
			}

			DataTable submittalResultTable = ds.Tables[LedgerEntrySubmittalResultEntity._TableName];
			var appLocks = new Dictionary<int, IAppLock>();

			try
			{
				foreach (DataRow row in submittalTable.Rows)
				{
					int ledgerEntryKey = (int)row["ledger_entry_KEY"];
					// An entry whose lock cannot be taken is skipped and left unchanged.
					try
					{
						IAppLock lck = LedgerEntrySubmittalMonitor.ObtainAppLock(ledgerEntryKey);
						appLocks.Add(ledgerEntryKey, lck);
					}
					catch (AppLockException) { }
				}

				if (appLocks.Count == 0)
				{
					return;
				}

				// For each locked entry, sets the status back to NotAttempted, blanks the result
				// fields and marks the result timed out. The dataset is saved once per key.
				foreach (var k in appLocks.Keys)
				{
					DataRow[] submittalRows = submittalTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "ledger_entry_KEY", k));
					if (submittalRows.Length == 0)
					{
						continue;
					}
					submittalRows[0]["submittal_status_KEY"] = (int)SubmittalStatus.NotAttempted;

					DataRow[] resultRows = submittalResultTable.Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "ledger_entry_KEY", k));
					if(resultRows.Length > 0)
					{
						resultRows[0]["errorcode"] = string.Empty;
						resultRows[0]["errordesc"] = string.Empty;
						resultRows[0]["responsecode"] = string.Empty;
						resultRows[0]["response"] = string.Empty;
						resultRows[0]["approvalcode"] = string.Empty;
						resultRows[0]["transactionid"] = string.Empty;
						resultRows[0]["timed_out"] = true;
					}

					DataSetTools.ClearErrors(ds);
					ServiceManager.CurrentDataService.Update(ds);
				}
			}
			finally
			{
				foreach (var v in appLocks.Keys)
				{
					appLocks[v].Release();
				}
			}
		}

		/// <summary>
		/// Locks the list first and then each monitor, so no monitor is added or removed while the
		/// cancels run.
		/// </summary>
		public void CancelAll()
		{
			lock (_monitors)
			{
				foreach (var m in _monitors)
				{
					lock (m)
					{
						m.Cancel();
					}
				}
			}
		}

		/// <summary>
		/// Returns true only while an unfinished monitor exists for that ledger entry.
		/// </summary>
		public bool Submitting(int ledgerEntryKey)
		{
			foreach (LedgerEntrySubmittalMonitor m in _monitors)
			{
				if(m.LedgerEntryKey == ledgerEntryKey && !m.Done)
				{
					return true;
				}
			}

			return false;
		}

		public static void AnnounceSubmittalResponseReceived(int ledgerEntryKey,
			SubmittalStatus status, bool notAuthenticated, Label label, object caller, 
			Guid clientGuid, string clientId, string galsaVelscription, decimal amount, string orderNumber)
		{
			// The event is raised on the singleton, so static callers reach the same subscribers
			// as Instance.
			_instance.ResponseReceived(new SubmittalEventArgs(ledgerEntryKey, status, notAuthenticated, label, clientGuid, clientId, galsaVelscription, amount, orderNumber), caller);
		}

		/// <summary>
		/// Returns null when the service gives no transaction document, which happens for return
		/// codes 1, 500 and any unlisted code; no records are updated in that case. A SOAP or web
		/// exception is saved as a communications failure with status NotAttempted. Any other
		/// exception is rethrown.
		/// </summary>
		public static SubmittalStatus? GetTransactionResults(int firmId, int ledgerEntryKey)
		{
			try
			{
				var transactionResult = CreditCardService.Instance.GetTransactionResult(firmId, ReceiptEntryFacade.GetOrderNumber(ledgerEntryKey));
				var returnObject = new PaymentInfoResponse { LedgerEntryKey = ledgerEntryKey };

				switch (transactionResult.returnCode)
				{
					case 0:
						returnObject.InterceptReturnObject = transactionResult.xdoc;
						returnObject.Succeeded = true;
						break;
					case 1:
						returnObject.Succeeded = false;
						break;
					case 500: // internal server error for authentication errors
						returnObject.ErrorMessage = FacadeStrings.ElectronicPaymentService_AuthenticationFailure;
						returnObject.Succeeded = false;
						break;
				}
				// The amount is copied whatever the return code, but it affects only the object
				// built here.
				returnObject.Amount = transactionResult.amount;

				if (returnObject.InterceptReturnObject == null)
				{
					return default(SubmittalStatus?);
				}

				var status = GetSubmittalStatusFromTransaction(returnObject.InterceptReturnObject);
				UpdateLedgerEntrySubmittalRecords(returnObject, status);
				return status;
			}
			catch (Exception ex)
			{
				if (ex is SoapException || ex is WebException)
				{
					var returnObject = new PaymentInfoResponse { LedgerEntryKey = ledgerEntryKey };
					returnObject.ErrorMessage = FacadeStrings.ElectronicPaymentService_CommunicationsFailure;
					returnObject.Succeeded = false;
					UpdateLedgerEntrySubmittalRecords(returnObject, SubmittalStatus.NotAttempted);
					return SubmittalStatus.NotAttempted;
				}
				throw;
			}
		}

		/// <summary>
		/// A nonzero error code always gives NotAttempted. Otherwise response code 1 gives
		/// Submitted, 0 gives Processed, and every other code gives NotAttempted.
		/// </summary>
		internal static SubmittalStatus GetSubmittalStatusFromTransaction(xdoc xdoc)
		{
			SubmittalStatus status;
			if (xdoc.errorcode == 0)
			{
				if (xdoc.responsecode == 1)
				{
					status = SubmittalStatus.Submitted;
				}
				else if (xdoc.responsecode == 0)
				{
					status = SubmittalStatus.Processed; // processed
				}
				else if (xdoc.responsecode == -84)
				{
					status = SubmittalStatus.NotAttempted; // duplicate transaction
				}
				else if (xdoc.responsecode == -37)
				{
					status = SubmittalStatus.NotAttempted; // Authentication failure - Invalid username or password. if not authenticated, then the user should try to authenticate again.
				}
				else
				{
					status = SubmittalStatus.NotAttempted;
				}
			}
			else
			{
				status = SubmittalStatus.NotAttempted;
			}
			return status;
		}

		/// <summary>
		/// Loads the submittal rows and result rows for one ledger entry. It reuses the first
		/// result row, or creates one if none exists. A submittal row for the entry must already
		/// exist, or the index into submittalRows throws.
		/// </summary>
		internal static void UpdateLedgerEntrySubmittalRecords(PaymentInfoResponse returnObject, SubmittalStatus status)
		{
			DataSet ds = LedgerEntrySubmittalEntity.Instance.GetEmpty();

			LedgerEntrySubmittalResultEntity.Instance.FillSchema(ds, false);
			LedgerEntrySubmittalEntity.Instance.AddRelations(ds);
			LedgerEntrySubmittalResultEntity.Instance.AddRelations(ds);

			var adapter = ServiceManager.CurrentDataService.CreateDataAdapter(ds, LedgerEntrySubmittalEntity._TableName);
			DataTable resultTable = ds.Tables[LedgerEntrySubmittalResultEntity._TableName];
			DataTable submittalTable = ds.Tables[LedgerEntrySubmittalEntity._TableName];
			adapter.Fill(ds, Fields.LedgerEntryKey == returnObject.LedgerEntryKey);

			DataRow dr;
			if (resultTable.Rows.Count == 0)
			{
				dr = resultTable.NewRow();
				dr["ledger_entry_KEY"] = returnObject.LedgerEntryKey;
			}
			else
			{
				dr = resultTable.Rows[0];
			}

			DataRow[] submittalRows = submittalTable.Select(string.Format(new DataSetExpressionFormatter(), "ledger_entry_KEY = {0}", returnObject.LedgerEntryKey));
			DataRow submittalRow = submittalRows[0];
			submittalRow[LedgerEntrySubmittalEntity.SubmittalStatusKey] = (int)status;

			// Submittal Result Column Values
			int responsecode = 0;
			// These defaults are stored when there is no transaction document, such as after a
			// communications failure: response code 0 and error code -9999.
			int errorcode = -9999;
			string approvalcode = string.Empty;
			string transactionid = string.Empty;
			// The error message is truncated to the column's MaxLength so the update does not fail
			// on length.
			string errordesc = !string.IsNullOrEmpty(returnObject.ErrorMessage) ? ReceiptEntryFacade.TruncateIfNeeded(returnObject.ErrorMessage, resultTable.Columns["errordesc"].MaxLength, "errordesc") : string.Empty;
			string response = string.Empty;

			if (returnObject.InterceptReturnObject != null)
			{
				// Submittal Result Column Values
				approvalcode = !string.IsNullOrEmpty(returnObject.InterceptReturnObject.approvalcode) ? returnObject.InterceptReturnObject.approvalcode : string.Empty;
				transactionid = !string.IsNullOrEmpty(returnObject.InterceptReturnObject.transactionid) ? returnObject.InterceptReturnObject.transactionid : string.Empty;
				responsecode = returnObject.InterceptReturnObject.responsecode;
				errorcode = returnObject.InterceptReturnObject.errorcode;
				errordesc = !string.IsNullOrEmpty(returnObject.InterceptReturnObject.errordesc) ? ReceiptEntryFacade.TruncateIfNeeded(returnObject.InterceptReturnObject.errordesc, resultTable.Columns[LedgerEntrySubmittalResultEntity.Errordesc].MaxLength, LedgerEntrySubmittalResultEntity.Errordesc) : string.Empty;
				response = !string.IsNullOrEmpty(returnObject.InterceptReturnObject.response) ? ReceiptEntryFacade.TruncateIfNeeded(returnObject.InterceptReturnObject.response, resultTable.Columns[LedgerEntrySubmittalResultEntity.Response].MaxLength, LedgerEntrySubmittalResultEntity.Response) : string.Empty;
			}

			// The label is saved with the new status before the result row is written.
			if (returnObject.Label != null)
			{
				returnObject.Label.Save(ServiceManager.CurrentDataService, status, returnObject.LedgerEntryKey);
			}

			dr[LedgerEntrySubmittalResultEntity.Errorcode] = errorcode;
			dr[LedgerEntrySubmittalResultEntity.Errordesc] = errordesc;
			dr[LedgerEntrySubmittalResultEntity.Responsecode] = responsecode;
			dr[LedgerEntrySubmittalResultEntity.Response] = response;
			dr[LedgerEntrySubmittalResultEntity.Approvalcode] = approvalcode;
			dr[LedgerEntrySubmittalResultEntity.Transactionid] = transactionid;
			// TimedOut takes its value from the response's CommunicationsError flag.
			dr[LedgerEntrySubmittalResultEntity.TimedOut] = returnObject.CommunicationsError;

			// A row made by NewRow stays detached until it is added, and only an added row is
			// inserted by Update.
			if (resultTable.Rows.Count == 0)
			{
				resultTable.Rows.Add(dr);
			}

			if (dr.RowState == DataRowState.Detached)
			{
				resultTable.Rows.Add(dr);
			}

			// Save errors are logged rather than thrown, so the caller carries on without seeing
			// them.
			DataSet schemaErrors = ServiceManager.CurrentDataService.Update(ds);
			if (schemaErrors.HasErrors)
			{
				Logger.Error("Updating Credit Card or ACH transaction failed for the following reason. The user most likely did not see any errors. See method SubmittalManager.UpdateLedgerEntrySubmittalRecords: " + DataSetTools.GetFirstError(schemaErrors));
			}

			// Auto-approve and post happen only for Submitted, and only after the records are
			// saved.
			if (status == SubmittalStatus.Submitted)
			{
				ReceiptEntryFacade.AutoApproveAndPost(returnObject.LedgerEntryKey);
			}
		}
	}
}
