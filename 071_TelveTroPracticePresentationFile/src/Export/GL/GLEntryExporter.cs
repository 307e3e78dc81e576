/*
 * Exports general-ledger entries for a date range into an export folder under the application data
 * path. It writes two files: an XML GL transaction, which comes with a separate fixed client XML
 * file, and a quoted fixed-width text file. Export runs the work on the calling thread, and
 * ExportAsync hands it to an internal BackgroundWorker; both go through DoWork and return at once
 * if the worker is already busy. DoWork loads entries from the service, writes each entry to both
 * files and reports a Result per entry as progress. Worker events are forwarded as
 * ExportProgressChanged and ExportCompleted, and one shared lock guards starting, cancelling and
 * disposing.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Xml;
using TelveTro.Common;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;
using JetBrains.Annotations;
using Strings = TelveTro.Practice.Presentation.File.FileStrings;


namespace TelveTro.Practice.Presentation.File.Export.GL
{
	public class GLEntryExporter : Component
	{
		/// <summary>
		/// Per-entry outcome, passed as the user state of each progress report.
		/// </summary>
		public class Result
		{
			public Result(
				[NotNull] GLEntry entry,
				bool success,
				[NotNull] string message)
			{
				_entry = entry;
				_success = success;
				_message = message;

				// On a new instance _errorType is still None here, so any unsuccessful result
				// starts as General. Callers may overwrite it afterwards through ErrorType, as
				// DoWork does for long accounts.
				if ((!success) && _errorType == ErrorType.None)
				{
					_errorType = ErrorType.General;
				}
			}

			[NotNull]
			public GLEntry Entry
			{
				get { return _entry; }
			}

			public bool Success
			{
				get { return _success; }
			}

			[NotNull]
			public string Message
			{
				get { return _message; }
			}

			public ErrorType ErrorType
			{
				get { return _errorType; }
				set { _errorType = value; }
			}

			[NotNull] private readonly GLEntry _entry;
			private readonly bool _success;
			[NotNull] private readonly string _message;
			private ErrorType _errorType;
		}

		public enum ErrorType
		{
			None,
			General,
			/// <summary>
			/// GL Account has been truncated based on maximum export limit
			/// </summary>
			TruncatedAccount
		}
		#region Component Constructors and Dispose
		/// <summary>
		/// Enables progress and cancellation once, and routes the worker's events to the handlers
		/// below, which raise the public events.
		/// </summary>
		public GLEntryExporter()
		{
			this._worker.WorkerReportsProgress = true;
			this._worker.WorkerSupportsCancellation = true;
			this._worker.DoWork += this.Worker_DoWork;
			this._worker.ProgressChanged += this.Worker_ProgressChanged;
			this._worker.RunWorkerCompleted += this.Worker_RunWorkerCompleted;
		}

		public event AsyncCompletedEventHandler ExportCompleted;

		public event ProgressChangedEventHandler ExportProgressChanged;
		#endregion

		#region Public Properties
		/// <summary>
		/// Gets a value indicating whether this <see cref="GLEntryExporter"/> is busy.
		/// </summary>
		/// <value><c>true</c> if busy; otherwise, <c>false</c>.</value>
		public bool IsBusy
		{
			get 
			{ 
				lock (this._lock)
				{
					return this._worker.IsBusy;
				}
			}
		}
		#endregion

		#region Public Functions
		/// <summary>
		/// Runs the export synchronously while holding the lock, so a concurrent Export,
		/// ExportAsync or IsBusy call waits until it finishes; exceptions propagate to the caller.
		/// </summary>
		public void Export(
			DateTime? startDate,
			DateTime? endDate,
			IExportGLEntryService service)
		{
			lock (this._lock)
			{
				if (this._worker.IsBusy)
				{
					return;
				}

				this.DoWork(new DoWorkEventArgs(new ExportArgument(startDate, endDate, service)));
			}
		}

		public void ExportAsync(
			DateTime? startDate,
			DateTime? endDate,
			IExportGLEntryService service)
		{
			lock (this._lock)
			{
				if (this._worker.IsBusy)
				{
					return;
				}

				// Returns at once; the work continues in Worker_DoWork and ends in
				// Worker_RunWorkerCompleted.
				this._worker.RunWorkerAsync(new ExportArgument(startDate, endDate, service));
			}
		}
		public void CancelExportAsync()
		{
			CancelExportAsync(false);
		}

		/// <summary>
		/// When asked to wait, it polls _isWorking once per second while still holding the lock, so
		/// other locked members block until Worker_DoWork has left DoWork.
		/// </summary>
		public void CancelExportAsync(bool waitUntilCancelled)
		{
			lock (this._lock)
			{
				if (this._worker.IsBusy)
				{
					this._worker.CancelAsync();

					if (waitUntilCancelled)
					{
						while (this._isWorking)
						{
							Thread.Sleep(1000 /* 1 second */);
						}
					}
				}
			}
		}
		#endregion

		#region Protected Functions
		/// <summary>
		/// Cancels and waits for any running export before disposing the worker. The worker is
		/// disposed only if it is no longer busy, and _disposed stops a second pass.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && !this._disposed)
			{
				lock (this._lock)
				{
					this.CancelExportAsync(true);

					if (!this._worker.IsBusy)
					{
						this._worker.Dispose();
					}

					this._disposed = true;
				}
			}

			base.Dispose(disposing);
		}

		protected virtual void OnExportCompleted(AsyncCompletedEventArgs e)
		{
			if (this.ExportCompleted != null)
			{
				this.ExportCompleted(this, e);
			}
		}

		protected virtual void OnExportProgressChanged(ProgressChangedEventArgs e)
		{
			if (this.ExportProgressChanged != null)
			{
				this.ExportProgressChanged(this, e);
			}
		}
		#endregion

		#region Private Functions
		/// <summary>
		/// Shared by both paths. The cancellation checks only take effect while the worker is
		/// running, so a synchronous Export always runs to the end. A wrong argument type or a
		/// missing date throws before any file is opened.
		/// </summary>
		private void DoWork(DoWorkEventArgs e)
		{
			if (e == null)
			{
				return;
			}

			if (this._worker.IsBusy && this._worker.CancellationPending)
			{
				e.Cancel = true;
				return;
			}

			var argument = e.Argument as ExportArgument;
			if (argument == null)
			{
				throw new ArgumentException(Strings.GLEntryExporter_InvalidArguementTypeException);
			}

			if (!argument.StartDate.HasValue)
			{
				throw new ArgumentException(Strings.GLEntryExporter_NullStartDateException, "e");
			}

			if (!argument.EndDate.HasValue)
			{
				throw new ArgumentException(Strings.GLEntryExporter_NullEndDateException, "e");
			}

			IExportGLEntryService service = argument.Service;
			service.LoadEntries(argument.StartDate.Value, argument.EndDate.Value);

			ExportGLEntryOptionsInfo options = service.FindOptions();
			IEnumerable<GLEntryExportType> types = service.FindEntryTypesByMethod(options.AccountingMethod);
			// Counts entries across all types, so the percentage below tracks how many entries
			// are done.
			int totalCount = types.Sum(t => service.FindEntries(t).Count());
			int count = 0;

			try
			{
				// Opening the XML writer also writes SimpleClient.xml first; all files are
				// overwritten on each export.
				using (XmlWriter xmlWriter = OpenXmlWriter(argument.EndDate.Value))
				using (TextWriter textWriter = OpenTextWriter())
				{
					foreach (GLEntryExportType type in types)
					{
						foreach (GLEntry entry in service.FindEntries(type))
						{
							// break leaves only the inner loop, but each later type stops on its
							// first entry, so the XML is still closed normally and the files keep
							// what was written before cancellation.
							if (this._worker.IsBusy && this._worker.CancellationPending)
							{
								e.Cancel = true;
								break;
							}

							string description = service.FindEntryDescription(entry.Type);
							// count is the number of entries already handled, so the XML
							// DisplayOrder starts at 1.
							WriteEntry(entry, description, count, xmlWriter);
							WriteEntry(entry, description, textWriter);
							count++;

							bool validEntry = true;
							var errorType = ErrorType.None;

							// The journal restricts the GL Account to 11 characters
							if (entry.Account.Length > 11)
							{
								// The entry is still written; the text line keeps only the first
								// 11 characters, and the result flags this with TruncatedAccount.
								validEntry = false;
								errorType = ErrorType.TruncatedAccount;
							}

							var result = new Result(entry, validEntry, string.Empty);

							if (!validEntry)
							{
								result.ErrorType = errorType;
							}

							// Percentage of entries done. Example: 5 of 10 gives 50.
							// totalCount of zero cannot divide here because the loop
							// body never runs.
							this._worker.ReportProgress((int)((decimal)count * 100m / (decimal)totalCount),
								result);
						}
					}

					// Closes the GLTransaction and IntegrationData elements left open by
					// OpenXmlWriter; disposing the writer then finishes the file.
					CloseXmlWriter(xmlWriter);
				}
			}
			catch (UnauthorizedAccessException ex)
			{
				// File-system failures while creating or writing the export files are wrapped in
				// ApplicationException, with the original as inner exception. In the async path
				// they reach ExportCompleted as the error.
				throw new ApplicationException(Strings.GLEntryExporter_ExportUnauthorizedAccessException, ex);
			}
			catch (IOException ex)
			{
				throw new ApplicationException(Strings.GLEntryExporter_ExportIoException, ex);
			}
		}

		[NotNull]
		private static TextWriter OpenTextWriter()
		{
			string path = GetTextFilePath();
			// false overwrites any existing file of the same name.
			return new StreamWriter(path, false);
		}

		[NotNull]
		private static string GetXmlPathAndFileName(
			[NotNull] string fileName)
		{
			string path = GetOrCreateExportPath();
			return Path.Combine(path, fileName);
		}

		/// <summary>
		/// Writes a fixed client description file beside the transaction XML, replacing any earlier
		/// copy; only the timestamp changes between runs.
		/// </summary>
		private static void CreateSimpleClientFile()
		{
			string simpleClientPathAndFile = GetXmlPathAndFileName("SimpleClient.xml");
			var simpleClientSettings = new XmlWriterSettings
			{
				Encoding = Encoding.UTF8,
				Indent = true,
			};

			using (XmlWriter writer = XmlWriter.Create(simpleClientPathAndFile, simpleClientSettings))
			{
				writer.WriteStartDocument(true);
				writer.WriteStartElement(
					"IntegrationData", "http://integration.example/PracticeCS/IntegrationData/SimpleClient.xsd");
				writer.WriteElementString("ApplicationID", "PracticeCS");
				writer.WriteElementString(
					"DateTime", DateTime.Now.ToString("s", CultureInfo.InvariantCulture));
				writer.WriteElementString("UserID", "PracticeCS");
				writer.WriteStartElement("SimpleClient");
				writer.WriteElementString("ClientID", "PCSJE");
				writer.WriteElementString("Description", "Practice CS Journal Entry");
				writer.WriteElementString("BusinessCity", "Sampleville");
				writer.WriteElementString("BusinessStateAbbreviation", "MI");
				writer.WriteEndElement();
				writer.WriteEndElement();
				writer.WriteEndDocument();
			}
		}

		[NotNull]
		private static XmlWriter OpenXmlWriter(
			DateTime toDate)
		{
			CreateSimpleClientFile();

			// The file name carries the end date as month, day and two-digit year, so exports with
			// the same end date overwrite each other.
			string xmlFileName = StringFormatter.Format(
				"Trans.PCSJE GL{0}.xml",
				toDate.ToString("MMddyy", CultureInfo.InvariantCulture));
			string xmlPathAndFile = GetXmlPathAndFileName(xmlFileName);
			var xmlSettings = new XmlWriterSettings
			{
				Encoding = Encoding.UTF8,
				Indent = true,
			};
			// Returns with the GLTransaction element still open, so DoWork can append one
			// GLTransactionDistribution per entry. CloseXmlWriter must be called to finish it.
			XmlWriter xmlWriter = XmlWriter.Create(xmlPathAndFile, xmlSettings);
			string transactionDate = toDate.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);

			xmlWriter.WriteStartDocument(true);
			xmlWriter.WriteStartElement(
				"IntegrationData", "http://integration.example/PracticeCS/IntegrationData/GLTransaction.xsd");
			xmlWriter.WriteElementString("ApplicationID", "PracticeCS");
			xmlWriter.WriteElementString(
				"DateTime",
				DateTime.Now.ToString("s", CultureInfo.InvariantCulture));
			xmlWriter.WriteElementString("UserID", "PracticeCS");
			xmlWriter.WriteStartElement("GLTransaction");
			xmlWriter.WriteElementString("Reference", "PCS1");
			xmlWriter.WriteElementString("Date", transactionDate);
			xmlWriter.WriteElementString("Description", "Practice CS Journal Entry");
			xmlWriter.WriteElementString("PeriodDate", transactionDate);
			xmlWriter.WriteElementString("Type", "Journal Entry");
			xmlWriter.WriteStartElement("JournalEntryInformation");
			xmlWriter.WriteElementString("JournalEntrySubType", "Regular");
			xmlWriter.WriteEndElement();
			xmlWriter.WriteElementString("Journal", "General");

			return xmlWriter;
		}

		private static void WriteEntry(
			[NotNull] GLEntry entry,
			[NotNull] string description,
			int count,
			[NotNull] XmlWriter writer)
		{
			// Entries with neither amount get no XML element but still get a text line.
			if ((!entry.CreditAmount.HasValue) &&
				(!entry.DebitAmount.HasValue))
			{
				return;
			}

			// Credits are written as negatives and debits as positives: a credit of 50 gives -50.
			// If both are set, the credit wins.
			decimal amount = entry.CreditAmount.HasValue
				? decimal.MinusOne * entry.CreditAmount.Value
				: entry.DebitAmount.Value;
			writer.WriteStartElement("GLTransactionDistribution");
			writer.WriteElementString("Account", entry.Account);
			writer.WriteElementString("Amount", amount.ToString(CultureInfo.InvariantCulture));
			writer.WriteElementString("Description", description);
			writer.WriteElementString("DisplayOrder", (count + 1).ToString(CultureInfo.InvariantCulture));
			writer.WriteEndElement();
		}

		private static void CloseXmlWriter(
			[NotNull] XmlWriter writer)
		{
			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndDocument();
		}

		[NotNull]
		private static string GetTextFilePath()
		{
			string exportPath = GetOrCreateExportPath();
			string fileName = "g99999";

			// The month of PeriodBeginDate picks one letter, a for January through l for December.
			// For March the index is 2, so the name becomes g99999c0.glt.
			int monthIndex =
				FirmSettings.Instance.PeriodBeginDate.Month - 1;
			fileName += "abcdefghijkl"[monthIndex];

			fileName += "0.glt";

			return Path.Combine(
				exportPath,
				fileName);
		}

		[NotNull]
		private static string GetOrCreateExportPath()
		{
			// Creates the folder on first use, so callers can write into the returned path
			// directly.
			string exportPath = Path.Combine(AppConfigFile.AppDataPath, "Data\\Export");

			if (!Directory.Exists(exportPath))
			{
				Directory.CreateDirectory(exportPath);
			}

			return exportPath;
		}


		private static void WriteEntry(
			GLEntry entry,
			string description,
			TextWriter writer)
		{
			writer.WriteLine(GetEntryLine(entry, description));
		}

		private static string GetEntryLine(
			GLEntry entry,
			string description)
		{
			// Fields: end date as MMddyy, period left-aligned in 2 characters, account padded to
			// 11 characters directly followed by the description padded to 110, then the quoted
			// net amount.
			const string LineFormat =
				"\"GJCSP1,{0},{1,-2:G},{2,-11:G}{3,-110:G}\"{4}\"";

			// Date and period come from the firm's period end date, not from the export range.
			DateTime date = FirmSettings.Instance.PeriodEndDate;
			int period = date.Month;

			// The net amount is debit minus credit, with a missing amount taken as zero. Debit 100
			// alone gives 100, and credit 40 alone gives -40.
			return StringFormatter.Format(
				LineFormat,
				date.ToString("MMddyy", CultureInfo.InvariantCulture),
				period.ToString(CultureInfo.InvariantCulture),
				entry.Account.Substring(0, Math.Min(11, entry.Account.Length)),
				description,
				((entry.DebitAmount ?? 0m) - (entry.CreditAmount ?? 0m))
					.ToString(CultureInfo.InvariantCulture));
		}
		#endregion

		#region Private JobHandlers
		/// <summary>
		/// Cancellation is checked before Error, and Result is read only in the last branch,
		/// because RunWorkerCompletedEventArgs.Result throws when the work was cancelled or failed.
		/// </summary>
		private void Worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			AsyncCompletedEventArgs args;
			if (e.Cancelled)
			{
				args = new AsyncCompletedEventArgs(null, true, null);
			}
			else if (e.Error != null)
			{
				args = new AsyncCompletedEventArgs(e.Error, false, null);
			}
			else
			{
				args = new AsyncCompletedEventArgs(null, false, e.Result);
			}

			this.OnExportCompleted(args);
		}

		private void Worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
		{
			this.OnExportProgressChanged(e);
		}

		/// <summary>
		/// _isWorking marks the time spent inside DoWork for CancelExportAsync(true); finally
		/// clears it even when DoWork throws.
		/// </summary>
		private void Worker_DoWork(object sender, DoWorkEventArgs e)
		{
			this._isWorking = true;

			try
			{
				this.DoWork(e);
			}
			finally
			{
				this._isWorking = false;
			}
		}
		#endregion

		#region Private Sub-Classes
		/// <summary>
		/// Immutable bundle of the dates and the service, handed to DoWork through
		/// DoWorkEventArgs.Argument.
		/// </summary>
		private class ExportArgument
		{
			private readonly IExportGLEntryService _service;
			private readonly DateTime? _startDate;
			private readonly DateTime? _endDate;
			public ExportArgument(
				DateTime? startDate,
				DateTime? endDate,
				IExportGLEntryService service)
			{
				this._startDate = startDate;
				this._endDate = endDate;
				this._service = service;
			}

			public DateTime? StartDate
			{
				get { return _startDate; }
			}

			public DateTime? EndDate
			{
				get { return _endDate; }
			}

			public IExportGLEntryService Service
			{
				get { return _service; }
			}
		}
		#endregion

		#region Fields
		private bool _disposed;
		/// <summary>
		/// Set and cleared only by Worker_DoWork, and polled by CancelExportAsync(true).
		/// </summary>
		private bool _isWorking;
		private readonly BackgroundWorker _worker = new BackgroundWorker();
		/// <summary>
		/// Guards the busy check before starting the worker, as well as cancellation and disposal;
		/// IsBusy takes it too.
		/// </summary>
		private readonly object _lock = new object();
		#endregion
	}
}
