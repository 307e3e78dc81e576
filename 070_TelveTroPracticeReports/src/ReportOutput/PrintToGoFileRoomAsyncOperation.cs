/*
 * Runs in the background to send each already-exported report file to a GoFileRoom drawer, and
 * records a result for each report on its print info. SetState must supply the reports, export
 * type and owner form before DoWork runs. DoWork opens an authenticated session and reads the
 * firm's GoFileRoom settings; if either is unavailable, every report fails with one shared
 * message. PrintToGoFileRoom then picks a mapping for each report and resolves and validates its
 * index values. It then either uploads the file or opens a manual filing dialog on the UI thread,
 * and Errors afterward gathers the failure messages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Common.ProgressDialog;
using TelveTro.Common.ProgressIndicator;
using TelveTro.Practice.AppCommon.Constants;
using TelveTro.Practice.Integration.GoFileRoom;
using TelveTro.Practice.Reports.Properties;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;

namespace TelveTro.Practice.Reports.ReportOutput
{
	internal class PrintToGoFileRoomAsyncOperation : AsyncOperation
	{
		public PrintToGoFileRoomAsyncOperation(ISynchronizeInvoke target) : base(target)
		{
		}

		protected override void DoWork()
		{
			if (_reports == null)
				throw new InvalidOperationException(DoNotTranslate.Error_SetStateMustBeCalledPriorToThisPoint);

			IGoFileRoomSession gfr;

			try
			{
				// The lambda lets session setup poll for cancellation. A WebException here means
				// no report can be filed, so each report gets the same session error.
				gfr = Utilities.CreateAuthenticatedSession(_parent,
					null,
					() => CancelRequested);
			}
			catch (WebException e)
			{
				var msg = StringFormatter.Format(ReportStrings.Error_GoFileRoomCouldNotCreateSession,
					ReportUtility.BrandGoFileRoom);

				foreach (var report in _reports)
					report.PrintInfo.GoFileRoomResult = new(msg);

				Logger.Warning(e);
				return;
			}

			// Each report gets the same message as in the exception case, so Errors yields it once
			// per report.
			if (gfr == null)
			{
				// Most likely a user error, don't need to log the exception
				var msg = StringFormatter.Format(ReportStrings.Error_GoFileRoomCouldNotCreateSession,
					ReportUtility.BrandGoFileRoom);

				foreach (var report in _reports)
					report.PrintInfo.GoFileRoomResult = new(msg);

				Logger.Warning(msg);
				return;
			}

			// The firm's stored GoFileRoom configuration holds both mapping XML documents and the
			// manual filing flag that PrintToGoFileRoom unpacks. Without it nothing can be mapped,
			// so every report fails.
			var settingsXml = ServiceManager.CurrentDataService.QueryScalar(Entities.Firm.DropAllBut(Fields.GofileroomConfiguration)) as string;
			if (string.IsNullOrEmpty(settingsXml))
			{
				var msg = StringFormatter.Format(ReportStrings.Error_GoFileRoomCouldNotPrint,
					ReportUtility.BrandGoFileRoom);

				foreach (var report in _reports)
					report.PrintInfo.GoFileRoomResult = new(msg);

				Logger.Warning(msg);
				return;
			}

			PrintToGoFileRoom(gfr, settingsXml);
		}

		/// <summary>
		/// Evaluated lazily on each enumeration from the current results. Reports with no result,
		/// such as those sent to the manual filing dialog, are skipped, and so are successful ones,
		/// leaving only failure messages.
		/// </summary>
		[NotNull]
		public IEnumerable<string> Errors => _reports.Select(report => new
		                                                          {
			                                                          report,
			                                                          result = report.PrintInfo.GoFileRoomResult
		                                                          })
			.Where(c => c.result != null && !c.result.Success)
			.Select(c => c.result.Message);

		/// <summary>
		/// Every argument is checked before any field is assigned, so a rejected call leaves
		/// earlier state unchanged. The two PDF portfolio email types are refused with
		/// NotSupportedException.
		/// </summary>
		public void SetState(IEnumerable<CachedGeneratedReport> reports,
			ReportExportType exportType,
			Form parent)
		{
			if (reports == null)
			{
				throw new ArgumentNullException(nameof(reports));
			}

			if (exportType == ReportExportType.EmailPdfPortfolio ||
			    exportType == ReportExportType.EmailPdfPortfolioWithDetails)
			{
				throw new NotSupportedException(
					InvariantCulture.Format(DoNotTranslate.ErrorFormat_IsNotSupported, exportType));
			}

			if (parent == null)
			{
				throw new ArgumentNullException(nameof(parent));
			}

			_reports = reports;
			_exportType = exportType;
			_parent = parent;
		}

		/// <summary>
		/// Matches ShowGfrPrintDialog's signature so the worker thread can re-invoke that method
		/// through Target.Invoke.
		/// </summary>
		private delegate void ShowGfrPrintDialogDelegate(
			string drawerId,
			byte[] fileBytes,
			IEnumerable<IndexMapping> indexesAndValues);

		private ReportExportType _exportType;
		private Form _parent;
		private IEnumerable<CachedGeneratedReport> _reports = new List<CachedGeneratedReport>();

		/// <summary>
		/// Builds a multi-line validation report: a header with the report title and a blank line.
		/// Each failing mapping then adds a tab-indented line naming the index and value, followed
		/// by a tab-indented line with its error. Only an int client key triggers the client id
		/// lookup and the closing hint to check that client's mapping; any other key leaves the id
		/// as unknown and omits the hint.
		/// </summary>
		private static string GenerageErrorMessage(string reportTitle,
			object clientKey,
			IEnumerable<KeyValuePair<IndexMapping, string>> mappingsAndErrors)
		{
			// Assume we don't know the client
			var clientId = ReportUtility.AngleBrackets_Unknown;

			// If we know the client...
			var clientKeyAsInt = clientKey is int ? (int?) clientKey : null;
			if(clientKeyAsInt != null)
			{
				// Look up the client's client id
				clientId = Utilities.GetClientId(clientKeyAsInt.Value, 
					ServiceManager.CurrentDataService);
				// If we don't know the client's client id...
				if(string.IsNullOrEmpty(clientId))
				{
					// Use "unknown"
					clientId = ReportUtility.AngleBrackets_Unknown;
				}
			}

			var errorMessage = new StringBuilder();
			errorMessage.Append(StringFormatter.Format(
				ReportStrings.ErrorFormat_GoFileRoomPrintErrorsEncountered,
				reportTitle));
			errorMessage.Append(Environment.NewLine);
			errorMessage.Append(Environment.NewLine);

			var brandGoFileRoom = ReportUtility.BrandGoFileRoom;

			foreach(var mapItem in mappingsAndErrors)
			{
				errorMessage.Append("\t" + StringFormatter.Format(
					ReportStrings.ErrorFormat_GoFileRoomIndexCannotBeAssigned,
					mapItem.Key.Index.DisplayName,
					mapItem.Key.IndexValue.Value,
					brandGoFileRoom));
				errorMessage.Append(Environment.NewLine);
				errorMessage.Append("\t" + mapItem.Value);
				errorMessage.Append(Environment.NewLine);
			}

			if(clientKeyAsInt != null)
			{
				errorMessage.Append("\t" + StringFormatter.Format(
					ReportStrings.ErrorFormat_GoFileRoomVerifyIndexMapping,
					ReportUtility.BrandProductName,
					clientId,
					brandGoFileRoom));
			}

			return errorMessage.ToString();
		}

		/// <summary>
		/// Produces one formatted name-and-value line per mapping, each ending in a newline, for
		/// the upload success and failure messages. An empty sequence gives an empty string.
		/// </summary>
		private static string GetIndexesAndValuesText(IEnumerable<IndexMapping> indexesAndValues)
		{
			var sb = new StringBuilder();

			foreach(var mapping in indexesAndValues)
			{
				sb.Append(StringFormatter.Format(
					ReportStrings.MessageFormat_GoFileRoomIndexNameAndValue,
					mapping.Index.DisplayName,
					mapping.IndexValue.Value));

				sb.Append(Environment.NewLine);
			}

			return sb.ToString();
		}

		private void PrintToGoFileRoom(IGoFileRoomSession gfr,
			string settingsXml)
		{
			string personalClientKeyXml;
			string commercialClientKeyXml;
			bool manualFilingExportName;

			// Splits the firm settings into the mapping XML for personal clients, the mapping XML
			// for commercial clients, and the flag that sends personal clients to the manual
			// filing dialog even when validation passes.
			Utilities.UnpackMappingXml(settingsXml,
				out personalClientKeyXml,
				out commercialClientKeyXml,
				out manualFilingExportName);

			// totalCount counts the reports reached so far. percentComplete is reported before
			// each report is processed, so it shows progress through the earlier ones: with four
			// reports the updates read 0, 25, 50 and 75.
			var totalCount = 0;
			var percentComplete = 0;
			var brandGoFileRoom = ReportUtility.BrandGoFileRoom;

			foreach (var report in _reports)
			{
				totalCount++;
				OnProgressChanged(new ProgressIndicatorChangedEventArgs(percentComplete,
					StringFormatter.Format(ReportStrings.MessageFormat_ProgressPrintingToGoFileRoom,
						report.ReportTitle,
						brandGoFileRoom)));

				// Only an int client key selects the commercial mapping; any other key, including
				// null, is handled as a personal client.
				var isPerson = !(report.ClientKey is int);
				string mappingXml;

				if(isPerson)
				{
					mappingXml = personalClientKeyXml;
				}
				else
				{
					mappingXml = commercialClientKeyXml;
				}

				// A missing mapping fails this report and returns, so the remaining reports in the
				// batch are not attempted and keep no result.
				if (string.IsNullOrEmpty(mappingXml))
				{
					var msgMapXml = StringFormatter.Format(ReportStrings.Error_GoFileRoomCouldNotFindIndexMapping,
						brandGoFileRoom);

					report.PrintInfo.GoFileRoomResult = new(msgMapXml);
					Logger.Warning(msgMapXml);
					return;
				}

				// The mapping XML is loaded into a DataSet. Its Mapping table drives index value
				// resolution, and its drawer table supplies the target drawer id.
				var mappingDataSet = InvariantCulture.NewDataSet(null);
				mappingDataSet.ReadXml(new MemoryStream(Encoding.UTF8.GetBytes(mappingXml)));
				var mappingTable = mappingDataSet.Tables["Mapping"];

				// Only one export file can be printed at a time
				var path = report.PrintInfo.GetTempFilePaths(ReportExportDestination.File)[0];
				// Only the first temporary path is used. An empty path, or a file missing from
				// disk, fails this report and ends the batch in the same way as the mapping check.
				if (string.IsNullOrEmpty(path))
				{
					var msgNoFindFile = ReportStrings.Error_CouldNotAccessTemporaryFileLocation;

					report.PrintInfo.GoFileRoomResult = new(msgNoFindFile);
					Logger.Warning(msgNoFindFile);
					return;
				}

				if (!File.Exists(path))
				{
					var msgNoFindFile = StringFormatter.Format(ReportStrings.ErrorFormat_CouldNotFindExpectedTemporaryFile,
						path);

					report.PrintInfo.GoFileRoomResult = new(msgNoFindFile);
					Logger.Warning(msgNoFindFile);
					return;
				}

				var fileBytes = File.ReadAllBytes(path);

				// Without a drawer id the file can be neither uploaded nor shown in the dialog, so
				// the report fails.
				var drawerId = Utilities.GetDrawerInfo(mappingDataSet.Tables[Strings.DrawerTable._TableName]).Key;
				if (string.IsNullOrEmpty(drawerId))
				{
					var msgNoFindFile = StringFormatter.Format(ReportStrings.Error_GoFileRoomCouldNotReadDrawer,
						brandGoFileRoom);

					report.PrintInfo.GoFileRoomResult = new(msgNoFindFile);
					Logger.Warning(msgNoFindFile);
					return;
				}

				var validationErrorMessage = string.Empty;
				var errorsEncountered = false;
				var mapsAndErrors = new List<KeyValuePair<IndexMapping, string>>();

				// The resolved values are copied into a list because validation compares each
				// value against the full set.
				var resolvedValues = new List<IndexMapping>(
					Utilities.GetResolvedIndexValues(ServiceManager.CurrentDataService,
						gfr,
						mappingTable,
						report.ClientKey,
						report.ReportDate,
						report.ReportTitle,
						drawerId));

				foreach(var value in resolvedValues)
				{
					// validationErrorMessage is shared by ref across iterations. Each failure is
					// copied into mapsAndErrors at once, so each value keeps the message that
					// belongs to it.
					if(!Utilities.ValidateIndexValue(gfr, drawerId, value, resolvedValues, ref validationErrorMessage))
					{
						Logger.Warning(validationErrorMessage);
						errorsEncountered = true;
						mapsAndErrors.Add(new(value, validationErrorMessage));
					}
				}

				// On validation errors, a personal client's file goes to the manual filing dialog
				// and its result stays unset. A commercial client's report is failed with the
				// composed message.
				if(errorsEncountered)
				{
					var errorMessage = GenerageErrorMessage(report.ReportTitle,
						report.ClientKey,
						mapsAndErrors);
					Logger.Info(errorMessage);

					if(isPerson)
					{
						ShowGfrPrintDialog(drawerId, fileBytes, resolvedValues);
					}
					else
					{
						report.PrintInfo.GoFileRoomResult = new(errorMessage);
					}
				}
				else if(isPerson && manualFilingExportName)
				{
					ShowGfrPrintDialog(drawerId, fileBytes, resolvedValues);
				}
				else
				{
					string result;
					try
					{
						// The server reply is XML, parsed below for the new document id or for an
						// error message.
						result = gfr.UploadFile(drawerId, resolvedValues, fileBytes, _exportType);
					}
					catch(WebException ex)
					{
						// A web failure during upload marks this report as failed, and the batch
						// moves on to the next report.
						Logger.Warning(ex);
						report.PrintInfo.GoFileRoomResult = new(StringFormatter.Format(
							ReportStrings.ErrorFormat_GoFileRoomUploadFailed,
							report.ReportTitle ?? string.Empty,
							brandGoFileRoom) + Environment.NewLine + ex.Message);
						// continue skips the progress update at the end of the loop, so that
						// update is repeated here before moving on.
						percentComplete = Convert.ToInt32(Convert.ToDecimal(totalCount) / Convert.ToDecimal(_reports.Count()) * 100);
						continue;
					}

					// Verify result
					var uploadedId = GoFileRoomXml.ParseUploadFile(result);
					var indexesAndValuesText = GetIndexesAndValuesText(resolvedValues);
					var forReport = string.IsNullOrEmpty(report.ReportTitle) ? string.Empty : report.ReportTitle;

					// An empty parsed id means the upload was refused. The failure text lists the
					// attempted indexes, then the server's error message.
					if (string.IsNullOrEmpty(uploadedId))
					{
						var failureMessage = StringFormatter.Format(
							ReportStrings.ErrorFormat_GoFileRoomUploadFailed,
							forReport,
							brandGoFileRoom) + 
							Environment.NewLine +
							indexesAndValuesText +
							Environment.NewLine +
							Environment.NewLine +
							GoFileRoomXml.ParseErrorMessage(result);

						Logger.Warning(failureMessage);
						report.PrintInfo.GoFileRoomResult = new(failureMessage);
					}
					else
					{
						var resultsText = StringFormatter.Format(
							ReportStrings.MessageFormat_GoFileRoomUploadSucceeded,
							forReport,
							uploadedId,
							brandGoFileRoom) +
							Environment.NewLine +
							indexesAndValuesText;

						// This result form carries the drawer and the uploaded id along with the
						// success text.
						report.PrintInfo.GoFileRoomResult = new(drawerId, uploadedId, resultsText);
						Logger.Info(resultsText);
					}
				}

				// Decimal division keeps the fraction that integer division would drop: after 1 of
				// 3 reports, 1/3*100 = 33.33, which converts to 33.
				percentComplete = Convert.ToInt32(Convert.ToDecimal(totalCount) / Convert.ToDecimal(_reports.Count()) * 100);
			}
		}

		private void ShowGfrPrintDialog(string drawerId,
			byte[] fileBytes,
			IEnumerable<IndexMapping> indexesAndValues)
		{
			// The dialog needs the UI thread. From the worker, Target.Invoke runs this method
			// again on that thread and blocks until it returns, so the loop waits for the user to
			// close the dialog.
			if (Target.InvokeRequired)
			{
				Target.Invoke(new ShowGfrPrintDialogDelegate(ShowGfrPrintDialog),
					drawerId,
					fileBytes,
					indexesAndValues);
				return;
			}

			// The form is shown modally over the parent given to SetState and disposed when
			// closed. Its file extension comes from the export type.
			using(var form = new GoFileRoomPrintForm())
			{
				form.StartPosition = FormStartPosition.CenterParent;
				form.DrawerId = drawerId;
				form.FileBytes = fileBytes;
				form.FileExtension = ReportExportTypes.GetFileExtension(_exportType);
				form.IndexesAndValues = indexesAndValues;
				form.ShowDialog(_parent);
			}
		}
	}
}
