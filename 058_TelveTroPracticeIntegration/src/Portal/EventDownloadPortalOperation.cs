/*
 * Downloads file transfer events from a portal web service and records them in the local database
 * as file transfer event rows, file rows and interactions. DownloadEventsAsync queues a fixed
 * chain of steps on the base class. Each step either calls InvokeNextStepAsync or aborts the
 * chain, except the download step, which hands off through the WebClient completion event. The
 * steps share state through instance fields: the integration application key, the latest stored
 * event date, the downloaded text, the parsed event list and the data sets built for the update.
 * Database writes run under an exclusive application lock, and the server's poll interval is
 * returned as the Tag of the final status.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Common.WebService;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using String = System.String;

namespace TelveTro.Practice.Integration.Portal
{
	/// <summary>
	/// A portal operation to download file transfer events.
	/// </summary>
	public class EventDownloadPortalOperation : PortalOperationBase
	{
		/// <summary>
		/// Latest EventDateUtc already stored, or null when none is found; PortalGetEvents sends it
		/// as the "from" filter so the request only covers later events.
		/// </summary>
		private DateTime? _cacheAge = null;
		/// <summary>
		/// Value of the response root's pollInterval attribute, or null; reset at the start of each
		/// run and handed out by Complete as the status Tag.
		/// </summary>
		private int? _serverMandatedDelay = null;

		/// <summary>
		/// Response body as text, set by the completion handler and parsed separately by
		/// ParseEvents and ParseAndUpdatePollInterval.
		/// </summary>
		private string _downloadedData = null;

		/// <summary>
		/// Makes Dispose detach the handlers and call the base only on its first call.
		/// </summary>
		private bool _disposed = false;

		/// <summary>
		/// Instantiates a <see cref="EventDownloadPortalOperation"/> instance.
		/// </summary>
		public EventDownloadPortalOperation()
		{
			// The chain depends on DownloadDataCompleted to continue after PortalGetEvents, so
			// these handlers must stay attached until Dispose removes them.
			WebClient.DownloadProgressChanged += WebClient_DownloadProgressChanged;
			WebClient.DownloadDataCompleted += WebClient_DownloadDataCompleted;
		}

		/// <summary>
		/// Rows to write, built by PrepareUpdateSet; CommitEvents replaces it with the update
		/// result when some rows fail.
		/// </summary>
		private DataSet UpdateSet { get; set; } = null;
		/// <summary>
		/// Rows already stored that relate to the downloaded events, filled by QueryExistingData
		/// under the table names PrepareUpdateSet reads.
		/// </summary>
		private DataSet ExistingData { get; set; } = null;

		/// <summary>
		/// Cached across runs of the same instance, so the lookup or insert happens only while it
		/// has no value.
		/// </summary>
		private int? IntegrationApplicationKey { get; set; }


		#region Background steps
		/// <summary>
		/// Parsed events, refilled by ParseEvents and read by every database step that follows.
		/// </summary>
		private readonly List<EventInfo> _events = new List<EventInfo>();

		/// <summary>
		/// One parsed portal event; ParseEvents keeps only events that have an id, a recognised
		/// type, a user id and a folder id.
		/// </summary>
		private class EventInfo
		{
			// ReSharper disable once InconsistentNaming
			public int PortalEventId { get; set; }
			/// <summary>
			/// Null when the event names no file, as with folder level events.
			/// </summary>
			public int? FileTransferFileKey { get; set; }
			public int FileTransferKey { get; set; }
			public FileTransferEventType EventType { get; set; }
			/// <summary>
			/// Null when the Date element is missing; CreateInteraction then adds no interaction
			/// for the event.
			/// </summary>
			public DateTime? Date { get; set; }
			public string IPAddress { get; set; }
			public string Label { get; set; }
			public int? FileSize { get; set; }
			public int PortalUserKey { get; set; }

			/// <summary>
			/// Used in the status message for events whose transfer is not in the database; a
			/// missing date prints as DateTime.MinValue and a missing label as "Unknown".
			/// </summary>
			public override string ToString()
			{
				const string format = "{0} at {1}: file_transfer_KEY:{2}, file_transfer_file_KEY:{3}, portal_user_KEY:{4}, label:{5}";
				return TelveTro.Common.StringFormatter.Format(format,
					EnumCache.GetEnumDescription(EventType),
					Date.GetValueOrDefault(DateTime.MinValue).ToString("u", CultureInfo.InvariantCulture),
					Formatter.FormatInteger(FileTransferKey, CultureInfo.InvariantCulture),
					Formatter.FormatInteger(FileTransferFileKey, CultureInfo.InvariantCulture),
					Formatter.FormatInteger(PortalUserKey, CultureInfo.InvariantCulture),
					Label ?? "Unknown");
			}
		}

		/// <summary>
		/// Starts downloading file transfer events in a background thread.
		/// </summary>
		public void DownloadEventsAsync()
		{
			// Clearing these keeps a previous run's update set and poll interval from leaking into
			// this run's result.
			UpdateSet = null;
			_serverMandatedDelay = null;

			// Order matters: the key and cache age must be known before the request, events must
			// be parsed before the database update, and Complete must run last. PortalGetEvents
			// does not advance the chain itself; the completion handler does that after a
			// successful download.
			BeginAsync(
				QueryIntegrationApplicationKey,
				QueryCacheAge,
				PortalGetEvents,
				ParseEvents,
				UpdateDatabase,
				ParseAndUpdatePollInterval,
				Complete
				);
		}

		/// <summary>
		/// Syncronously downloads file transfer events.
		/// </summary>
		/// <returns>
		/// A <see cref="PortalOperationStatusChangedEventArgs"/> instance
		/// describing how the operation ended.
		/// </returns>
		[NotNull]
		public PortalOperationStatusChangedEventArgs DownloadEvents()
		{
			// Runs the same chain as DownloadEventsAsync and uses WaitWhile to block until it
			// ends.
			return WaitWhile(DownloadEventsAsync);
		}

		/// <summary>
		/// Finds the integration application row with the fixed description and inserts one if none
		/// exists. The key is later written into every interaction, and CreateInteraction skips
		/// events while it is missing.
		/// </summary>
		private void QueryIntegrationApplicationKey()
		{
			if (!IntegrationApplicationKey.HasValue)
			{
				var message = Strings.EventDownloadPortalOperation_FindingPortalIntegration;
				OnStatusChanged(new PortalOperationStatusChangedEventArgs { Message = message });
				// The "as int?" cast yields null both when no row matches and when the scalar is
				// not an int, and either case leads to the insert below.
				IntegrationApplicationKey = DataService.QueryScalar(
					Entities.IntegrationApplication
						.Restrict(Fields.Description == "NetFirm CS")
						.DropAllBut(Fields.IntegrationApplicationKey)) as int?;

				if (!IntegrationApplicationKey.HasValue)
				{
					// Builds a one-row set holding only the description; the generated key is read
					// back from the set the update returns.
					var emptySet = IntegrationApplicationEntity.Instance.GetEmpty();
					var newRow = emptySet.Tables[0].NewRow();
					newRow.SetField(IntegrationApplicationEntity.Description, "NetFirm CS");
					emptySet.Tables[0].Rows.Add(newRow);
					OnStatusChanged(new PortalOperationStatusChangedEventArgs { Message = Strings.EventDownloadPortalOperation_AddingPortalIntegration });

					var set = DataService.Update(emptySet);
					if (set.HasErrors)
					{
						// Aborting without InvokeNextStepAsync stops the chain, so no download
						// takes place without a key.
						AbortOperation(new PortalOperationStatusChangedEventArgs
						{
							Message = StringFormatter.Format(Strings.EventDownloadPortalOperation_CouldNotAddNetFirmCSAsIntegrationApp, BrandManager.GetString("NetFirm_CS", Formatter.CurrentUICulture)),
							ResultSet = set
						});
						return;
					}

					// ReSharper disable once PossibleInvalidCastException
					IntegrationApplicationKey = (int)set.Tables[0].Rows[0][IntegrationApplicationEntity.IntegrationApplicationKey];
				}

				// Reports the key that was found or created, reusing the first status message.
				OnStatusChanged(new PortalOperationStatusChangedEventArgs
				{
					Message = message,
					AdditionalMessage = IntegrationApplicationKey.ToString()
				});
			}

			// Runs whether or not a lookup happened, including when the key was cached from an
			// earlier run.
			InvokeNextStepAsync();
		}

		/// <summary>
		/// Summarizes FileTransferEvent with no grouping fields, so the query yields a single row
		/// holding the maximum EventDateUtc.
		/// </summary>
		private void QueryCacheAge()
		{
			OnStatusChanged(new PortalOperationStatusChangedEventArgs { Message = Strings.EventDownloadPortalOperation_FindingLastKnownEvent });

			var eventsTable = Entities.FileTransferEvent.SummarizeBy(Enumerable.Empty<FieldReference>(),
				Fields.EventDateUtc.DefinedAs(Expression.Max(Fields.EventDateUtc)));

			var scalar = DataService.QueryScalar(eventsTable);

			// Null when there are no stored events or the scalar is not a DateTime, which makes
			// PortalGetEvents request the history without a filter.
			_cacheAge = scalar as DateTime?;

			InvokeNextStepAsync();
		}

		private void PortalGetEvents()
		{
			OnStatusChanged(new PortalOperationStatusChangedEventArgs { Message = Strings.EventDownloadPortalOperation_DownloadingFileTransferEvents });

			// The placeholder takes the firm id from the current data service's license, formatted
			// as an invariant integer.
			const string format = "PortalService/rest/data/easy_file_upload/{0}/history";
			string uriString = UriBase + StringFormatter.Format(format,
				Formatter.FormatInteger(ServiceManager.CurrentDataService.License.FirmId, CultureInfo.InvariantCulture));
			if (_cacheAge.HasValue)
			{
				// The "s" format gives yyyy-MM-ddTHH:mm:ss with no zone, so the appended Z marks
				// the stored value as UTC.
				uriString += "?from=" + _cacheAge.Value.ToString("s", CultureInfo.InvariantCulture) + "Z";
			}
			else
			{
				// With no cache age the path ends in a slash and carries no query string.
				uriString += "/";
			}

			// Applies headers and credentials to the shared WebClient before each request, passing
			// the firm id.
			WebClientHeaderAndCredentialsManager(ref WebClient, FirmId.ToString());
			// DownloadDataAsync only starts the transfer. The result arrives in
			// WebClient_DownloadDataCompleted, so this method must not call InvokeNextStepAsync
			// itself.
			try
			{
				// Async

				WebClient.DownloadDataAsync(new Uri(uriString));
			}
			catch (WebException aWebException)
			{
				// Catches only a WebException raised while starting the request; errors during the
				// transfer arrive through the completion event's Error.
				AbortOperation(new PortalOperationStatusChangedEventArgs
				{
					Message = Strings.EventDownloadPortalOperation_CouldNotDownloadFileTransferEvent,
					Exception = aWebException
				});
			}
		}

		/// <summary>
		/// Relays the WebClient progress percentage as a status update while the download runs.
		/// </summary>
		private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs aDownloadProgressChangedEventArgs)
		{
			OnStatusChanged(new PortalOperationStatusChangedEventArgs
			{
				Message = Strings.EventDownloadPortalOperation_DownloadingPortalEvents,
				PercentComplete = aDownloadProgressChangedEventArgs.ProgressPercentage
			});
		}

		/// <summary>
		/// Decides whether the chain aborts or continues once the download ends. Error is checked
		/// before Cancelled, and only a download with neither flag reaches the parsing steps.
		/// </summary>
		private void WebClient_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs aDownloadDataCompletedEventArgs)
		{
			if (aDownloadDataCompletedEventArgs.Error != null)
			{
				// Wrapping the error in status args lets the code read its ResponseCode and
				// ResponseRetryAfter values below.
				var webServiceStaus = new PortalOperationStatusChangedEventArgs { Exception = aDownloadDataCompletedEventArgs.Error };

				// Detect 503 Unavailable With Retry-After
				if (webServiceStaus.ResponseCode.HasValue)
				{
					int ratePolicyDelayApplied;
					// Only a 503 whose Retry-After header is an integer gets this abort. For
					// example, "120" aborts with Tag 120 and the header in Data; a value that
					// fails TryParse falls through to the generic abort.
					if (webServiceStaus.ResponseCode.Value == HttpStatusCode.ServiceUnavailable && webServiceStaus.ResponseRetryAfter != null &&
						Int32.TryParse(webServiceStaus.ResponseRetryAfter, NumberStyles.Integer, CultureInfo.InvariantCulture, out ratePolicyDelayApplied))
					{
						AbortOperation(new PortalOperationStatusChangedEventArgs
						{
							Message = StringFormatter.Format(Strings.EventDownloadPortalOperation_PortalServerUnavailable, webServiceStaus.ResponseRetryAfter),
							Data = new[] {"Retry-After", webServiceStaus.ResponseRetryAfter},
							Tag = ratePolicyDelayApplied
						});
						return;
					}
				}

				// Reached by any other error, including a 503 without a usable Retry-After.
				AbortOperation(new PortalOperationStatusChangedEventArgs
				{
					Message = Strings.EventDownloadPortalOperation_ErrorWhileDownloading,
					Exception = aDownloadDataCompletedEventArgs.Error
				});
			}
			else if (aDownloadDataCompletedEventArgs.Cancelled)
			{
				AbortOperation(new PortalOperationStatusChangedEventArgs
				{
					Message = Strings.EventDownloadPortalOperation_CancelledDownloading
				});
			}
			else
			{
				OnStatusChanged(new PortalOperationStatusChangedEventArgs
				{
					Message = Strings.EventDownloadPortalOperation_DownloadedFileTranfer
				});

				// Converts the body with the base class's BytesToString and stores it for both
				// parsing steps.
				_downloadedData = BytesToString(aDownloadDataCompletedEventArgs.Result);

				InvokeNextStepAsync();
			}
		}

		/// <summary>
		/// Queries, prepares and commits under an exclusive application lock named after this
		/// operation, so runs holding the same lock name cannot write events at the same time. When
		/// no lock is returned, or AppLockException is thrown and logged at info level, the
		/// database work is skipped but the chain still continues.
		/// </summary>
		private void UpdateDatabase()
		{
			// Using directive is required for proper scope and
			// dispose of the lock.
			try
			{
				using (var appLock = DataService.ObtainAppLock("EventDownloadPortalOperation", AppLockMode.Exclusive, 100))
				{
					if (appLock != null)
					{
						// Process the file transfer events.
						QueryExistingData();
						PrepareUpdateSet();
						CommitEvents();
					}
				}
			}
			catch (AppLockException aE)
			{
				Logger.Info(aE);
			}

			// Called on every path so the poll interval step and Complete still run when nothing
			// was written.
			InvokeNextStepAsync();
		}

		/// <summary>
		/// Turns the downloaded XML into EventInfo entries before UpdateDatabase reads them.
		/// </summary>
		private void ParseEvents()
		{
			OnStatusChanged(new PortalOperationStatusChangedEventArgs { Message = Strings.EventDownloadPortalOperation_ParsingEvents });

			try
			{
				// Clearing first means that when Parse throws, the list is empty and holds no
				// events from an earlier run.
				_events.Clear();

				// The root is expected to hold Event children, each with an id attribute and child
				// elements named below.
				XElement root = XElement.Parse(_downloadedData);

				// Events with no id attribute, a Type that TranslateEventKind does not map, or no
				// UserId or FolderId are dropped. FolderId becomes FileTransferKey. For example,
				// Type "Created" with a FileId gives FileCreated, and without one gives
				// FolderCreated.
				_events.AddRange(
					from eventElement in root.Elements("Event")
					let eventElementId = eventElement.Attribute("id")
					let typeElement = eventElement.Element("Type")
					let dateElement = eventElement.Element("Date")
					let folderElement = eventElement.Element("FolderId")
					let fileElement = eventElement.Element("FileId")
					let fileId = fileElement == null ? null : Convert.ToInt32(fileElement.Value, CultureInfo.InvariantCulture) as int?
					let ipAddressElement = eventElement.Element("IPAddress")
					let userIdElement = eventElement.Element("UserId")
					let labelElement = eventElement.Element("Label")
					let fileSizeElement = eventElement.Element("FileSize")
					let eventType = TranslateEventKind(typeElement.Value, fileId.HasValue)
					let userId = userIdElement == null ? null : Convert.ToInt32(userIdElement.Value, CultureInfo.InvariantCulture) as int?
					let fileTransferElement = folderElement == null ? null : Convert.ToInt32(folderElement.Value, CultureInfo.InvariantCulture) as int?
					where eventElementId != null && eventType != null && userId != null && fileTransferElement != null
					select
					new EventInfo
					{
						// Parsed with the invariant culture and adjusted to UTC so it matches the
						// UTC column it is stored in.
						Date = dateElement == null ? null : DateTime.Parse(dateElement.Value, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal),
						EventType = eventType.Value,
						FileSize = fileSizeElement == null ? null : Convert.ToInt32(fileSizeElement.Value, CultureInfo.InvariantCulture),
						FileTransferFileKey = fileId,
						FileTransferKey = fileTransferElement.Value,
						IPAddress = ipAddressElement == null ? null : ipAddressElement.Value,
						Label = labelElement == null ? null : labelElement.Value,
						PortalEventId = (int)eventElement.Attribute("id"),
						PortalUserKey = userId.Value,
					});
			}
			catch (XmlException aXmlException)
			{
				// When the text is not well-formed XML, the list stays empty, a warning is
				// reported and the chain continues rather than aborting.
				OnStatusChanged(new PortalOperationStatusChangedEventArgs
				{
					Message = Strings.EventDownloadPortalOperation_ParsingEvents,
					Exception = aXmlException,
					Data = new[] { "Warning", Strings.EventDownloadPortalOperation_CouldNotParseSomeFileTranferEvents }
				});
			}

			InvokeNextStepAsync();
		}

		/// <summary>
		/// Parses the same response again to read the server's poll interval from the root element.
		/// </summary>
		private void ParseAndUpdatePollInterval()
		{
			OnStatusChanged(new PortalOperationStatusChangedEventArgs
			{
				Message = Strings.EventDownloadPortalOperation_ParsingEvents,
				AdditionalMessage = Strings.EventDownloadPortalOperation_ParsingPoolIntervel
			});

			try
			{
				XElement root = XElement.Parse(_downloadedData);
				// Reset inside the try so a missing or non-integer attribute leaves null.
				_serverMandatedDelay = null;

				XAttribute attribute = root.Attribute("pollInterval");
				// For example, pollInterval="60000" stores 60000, while "abc" leaves null.
				if (attribute != null && Int32.TryParse(attribute.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int delayMilliSeconds))
				{
					_serverMandatedDelay = delayMilliSeconds;
				}
			}
			catch (XmlException aXmlException)
			{
				// A parse failure here is only a warning; the chain still reaches Complete, which
				// then reports a null Tag.
				OnStatusChanged(new PortalOperationStatusChangedEventArgs
				{
					Message = Strings.EventDownloadPortalOperation_ParsingEvents,
					Exception = aXmlException,
					Data = new[] { "Warning", Strings.EventDownloadPortalOperation_CouldNotParsePollInterval }
				});
			}

			InvokeNextStepAsync();
		}

		/// <summary>
		/// Builds in-memory key tables from the events and joins each entity against them, fetching
		/// all six related tables in one QueryTables call.
		/// </summary>
		private void QueryExistingData()
		{
			OnStatusChanged(new PortalOperationStatusChangedEventArgs { Message = Strings.EventDownloadPortalOperation_QueryingExistingFileTransfer });

			// One column of distinct transfer keys used as the join filter for FileTransfer.
			var fileTranfer = new DataTable { Locale = CultureInfo.InvariantCulture };
			fileTranfer.Columns.Add(FileTransferEntity.FileTransferKey, typeof(int));

			foreach (var fileTransferKey in _events.Select(anEvent => anEvent.FileTransferKey).Distinct())
			{
				fileTranfer.Rows.Add(fileTransferKey);
			}

			// Keeps only the columns used later: the type for the FileCreated check, and the
			// contact keys and subject for interactions.
			var fileTransferQueryExpression = Entities.FileTransfer
				.Join(new Expression(fileTranfer), Fields.FileTransferKey)
				.DropAllBut(Fields.FileTransferKey,
					Fields.FileTransferTypeKey,
					Fields.StaffContactKey,
					Fields.ContactContactKey,
					Fields.OfContactKey,
					Fields.Subject,
					Fields.Body);


			// Portal event ids are added without Distinct, unlike the other key tables.
			var fileTransferEvents = new DataTable {Locale = CultureInfo.InvariantCulture};
			fileTransferEvents.Columns.Add(FileTransferEventEntity.PortalEventId, typeof(int));

			foreach (var eventId in _events.Select(anEvent => anEvent.PortalEventId))
			{
				fileTransferEvents.Rows.Add(eventId);
			}

			// Loads the stored events matching the downloaded portal ids, with every column except
			// the changeset keys.
			var fileTransferEventQueryExpression = Entities.FileTransferEvent
				.Join(new Expression(fileTransferEvents), Fields.PortalEventId)
				.Drop(Fields.CreateChangesetKey, Fields.UpdateChangesetKey);

			// Only events that name a file contribute keys here.
			var fileTransferFiles = DataSetToolsInPractice.ToDataTable(FileTransferFileEntity.FileTransferFileKey, _events
				.Where(anEvent => anEvent.FileTransferFileKey.HasValue)
				.Select(anEvent => anEvent.FileTransferFileKey.Value)
				.Distinct());

			var fileTransferFileQueryExpression = Entities.FileTransferFile
				.Join(new Expression(fileTransferFiles), Fields.FileTransferFileKey)
				.Drop(Fields.CreateChangesetKey, Fields.UpdateChangesetKey);

			var portalUser = new DataTable { Locale = CultureInfo.InvariantCulture };
			portalUser.Columns.Add(PortalUserEntity.PortalUserKey, typeof(int));

			foreach (var portalUserKey in _events.Select(anEvent => anEvent.PortalUserKey).Distinct())
			{
				portalUser.Rows.Add(portalUserKey);
			}

			var portalUserQueryExpression = Entities.PortalUser
				.Join(new Expression(portalUser), Fields.PortalUserKey)
				.Drop(Fields.CreateChangesetKey, Fields.UpdateChangesetKey);

			// For each stored event whose PortalEventId is among the downloaded ids, this picks
			// the lowest linked InteractionKey, so at most one existing interaction per event is
			// loaded.
			var minimumDateExpression = Entities.Interaction
				.Join(Entities.FileTransferEvent
						.Restrict(Fields.PortalEventId
							.In(new Expression(DataSetToolsInPractice.ToDataTable(_events.Select(anEvent => anEvent.PortalEventId))))
						)
						.DropAllBut(Fields.FileTransferEventKey),
						Fields.FileTransferEventKey
				)
				.SummarizeBy(new FieldReference[] { Fields.FileTransferEventKey },
					Fields.InteractionKey.DefinedAs(Expression.Min(Fields.InteractionKey))
				)
				.DropAllBut(Fields.InteractionKey);

			// Fetches the full columns of the interactions chosen above.
			var interactionQueryExpression = Entities.Interaction
				.Join(minimumDateExpression, Fields.InteractionKey)
				.DropAllBut(InteractionEntity.Instance.ColumnsAsFieldReferences(true));

			// PriorResult("Interaction") refers to the Interaction table from this same batch, so
			// only contacts of the loaded interactions are fetched. This relies on the Interaction
			// query appearing earlier in the batch under that name.
			var interactionContactQueryExpression = Entities.InteractionContact
				.Join(Expression.PriorResult("Interaction", Fields.InteractionKey).DropAllBut(Fields.InteractionKey), Fields.InteractionKey)
				.DropAllBut(InteractionContactEntity.Instance.ColumnsAsFieldReferences(true));

			// These table names are the keys PrepareUpdateSet and the summary status look up.
			ExistingData = DataService.QueryTables(new TableQuery[]
			{
				new TableQuery("File_Transfer", fileTransferQueryExpression),
				new TableQuery("File_Transfer_Event", fileTransferEventQueryExpression),
				new TableQuery("File_Transfer_File", fileTransferFileQueryExpression),
				new TableQuery("Portal_User", portalUserQueryExpression),
				new TableQuery("Interaction", interactionQueryExpression),
				new TableQuery("Interaction_Contact", interactionContactQueryExpression)
			});

			// Need to map file transfer at least.
			var fileTransferTable = ExistingData.Tables["File_Transfer"];
			// Gives the table a primary key so PrepareUpdateSet can find rows with Rows.Find by
			// transfer key.
			fileTransferTable.PrimaryKey = new[] { fileTransferTable.Columns[FileTransferEntity.FileTransferKey] };

			// Need to map file transfer events at least.
			fileTransferEvents = ExistingData.Tables["File_Transfer_Event"];
			// Keyed by FileTransferEventKey here; PrepareUpdateSet keys its own copy by
			// PortalEventId instead.
			fileTransferEvents.PrimaryKey = new[] { fileTransferEvents.Columns[FileTransferEventEntity.FileTransferEventKey] };

			// Need to map file transfer file at least.
			fileTransferFiles = ExistingData.Tables["File_Transfer_File"];
			fileTransferFiles.PrimaryKey = new[] { fileTransferFiles.Columns[FileTransferFileEntity.FileTransferFileKey] };

			// Reports how many downloaded events matched existing rows in each table.
			OnStatusChanged(new PortalOperationStatusChangedEventArgs
			{
				Message = Strings.EventDownloadPortalOperation_QueryingExistingFileTransfer,
				Data = new[]
				{
					"Downloaded Events", _events.Count.ToString(CultureInfo.InvariantCulture),
					"File Transfers to update", ExistingData.Tables["File_Transfer"].Rows.Count.ToString(CultureInfo.InvariantCulture),
					"File Transfer Events to update", ExistingData.Tables["File_Transfer_Event"].Rows.Count.ToString(CultureInfo.InvariantCulture),
					"File Transfer Files to update", ExistingData.Tables["File_Transfer_File"].Rows.Count.ToString(CultureInfo.InvariantCulture),
					"Associated Portal Users", ExistingData.Tables["Portal_User"].Rows.Count.ToString(CultureInfo.InvariantCulture)
				}
			});
		}

		/// <summary>
		/// Builds one data set holding the schemas and existing rows of the file, event,
		/// interaction and contact tables. For each event it updates a matching row or adds a new
		/// one. Events whose transfer is not stored are reported and skipped.
		/// </summary>
		private void PrepareUpdateSet()
		{
			var message = Strings.EventDownloadPortalOperation_PreparingToUpdateFileTransferEvents;
			OnStatusChanged(new PortalOperationStatusChangedEventArgs { Message = message });

			// Each GetEmpty merge brings in a table's schema before that table's existing rows are
			// merged.
			UpdateSet = FileTransferFileEntity.Instance.GetEmpty();

			UpdateSet.Merge(ExistingData.Tables["File_Transfer_File"]);
			UpdateSet.Merge(FileTransferEventEntity.Instance.GetEmpty());
			UpdateSet.Merge(ExistingData.Tables["File_Transfer_Event"]);
			UpdateSet.Merge(InteractionEntity.Instance.GetEmpty());
			UpdateSet.Merge(ExistingData.Tables["Interaction"]);
			UpdateSet.Merge(InteractionContactEntity.Instance.GetEmpty());
			UpdateSet.Merge(ExistingData.Tables["Interaction_Contact"]);

			var fileTransferTable = UpdateSet.Tables["File_Transfer_File"];
			var fileTransferEvents = UpdateSet.Tables["File_Transfer_Event"];
			// Keying by PortalEventId makes a repeated download of the same event update its
			// stored row instead of adding a duplicate.
			fileTransferEvents.PrimaryKey = new[]
			{
				fileTransferEvents.Columns[FileTransferEventEntity.PortalEventId],
			};
			var existingtransferTable = ExistingData.Tables["File_Transfer"];

			var interactions = UpdateSet.Tables["Interaction"];
			// Keyed by FileTransferEventKey, so there is at most one interaction per event,
			// matching the lowest-key selection in QueryExistingData.
			interactions.PrimaryKey = new[]
			{
				interactions.Columns[InteractionEntity.FileTransferEventKey],
			};

			var interactionContacts = UpdateSet.Tables["Interaction_Contact"];
			// The three-part key allows one contact row per interaction, contact and role.
			interactionContacts.PrimaryKey = new[]
			{
				interactionContacts.Columns[InteractionContactEntity.InteractionKey],
				interactionContacts.Columns[InteractionContactEntity.ContactKey],
				interactionContacts.Columns[InteractionContactEntity.InteractionAssociationKey],
			};

			foreach (var info in _events)
			{
				// Uses the primary key set in QueryExistingData; a null result means the transfer
				// is not in this database.
				var fileTransferRow = existingtransferTable.Rows.Find(info.FileTransferKey);
				if (fileTransferRow != null)
				{
					// File rows are written only for FileCreated events that carry a file id and
					// belong to a transfer of type Send.
					if (info.EventType == FileTransferEventType.FileCreated &&
						info.FileTransferFileKey != null &&
						fileTransferRow.Field<FileTransferType>(FileTransferEntity.FileTransferTypeKey) == FileTransferType.Send)
					{
						// Updates the stored file row when there is one, otherwise fills a new
						// detached row and adds it below.
						var fileTransferFileRow = fileTransferTable.Rows.Find(info.FileTransferFileKey.Value) ?? fileTransferTable.NewRow();

						fileTransferFileRow.SetField(FileTransferFileEntity.FileTransferFileKey, info.FileTransferFileKey);
						fileTransferFileRow.SetField(FileTransferFileEntity.FileTransferKey, info.FileTransferKey);
						fileTransferFileRow.SetField(FileTransferFileEntity.FileName, info.Label);
						fileTransferFileRow.SetField(FileTransferFileEntity.FileTransferFileStatusKey, FileTransferFileStatus.Uploaded);
						fileTransferFileRow.SetField(FileTransferFileEntity.FileTransferFileSignatureStatusKey, FileTransferFileSignatureStatus.NotRequired);
						fileTransferFileRow.SetField(FileTransferFileEntity.SourceMachineName, String.Empty);
						fileTransferFileRow.SetField(FileTransferFileEntity.FileSize, info.FileSize);

						if (fileTransferFileRow.RowState == DataRowState.Detached)
						{
							fileTransferTable.Rows.Add(fileTransferFileRow);
						}
					}

					// Same find-or-create pattern, matched on PortalEventId through the primary
					// key set above.
					var fileTransferEventRow = fileTransferEvents.Rows.Find(info.PortalEventId) ?? fileTransferEvents.NewRow();

					fileTransferEventRow.SetField(FileTransferEventEntity.PortalEventId, info.PortalEventId);
					fileTransferEventRow.SetField(FileTransferEventEntity.FileTransferFileKey, info.FileTransferFileKey);
					fileTransferEventRow.SetField(FileTransferEventEntity.FileTransferKey, info.FileTransferKey);
					fileTransferEventRow.SetField(FileTransferEventEntity.FileTransferEventTypeKey, info.EventType);
					fileTransferEventRow.SetField(FileTransferEventEntity.EventDateUtc, info.Date);
					fileTransferEventRow.SetField(FileTransferEventEntity.PortalUserKey, info.PortalUserKey);
					fileTransferEventRow.SetField(FileTransferEventEntity.Label, info.Label);
					fileTransferEventRow.SetField(FileTransferEventEntity.IPAddress, info.IPAddress);

					// Only a new row gets a freshly allocated FileTransferEventKey; existing rows
					// keep theirs, and CreateInteraction uses that key to find the event's
					// interaction.
					if (fileTransferEventRow.RowState == DataRowState.Detached)
					{
						fileTransferEventRow.SetField(FileTransferEventEntity.FileTransferEventKey,
							DataService.AllocateUniqueIdentifier(FileTransferEventEntity.Instance));
						fileTransferEvents.Rows.Add(fileTransferEventRow);
					}

					// Runs after the event row has its key, since the interaction stores it and is
					// found by it.
					CreateInteraction(
						existingtransferTable,
						info,
						fileTransferEventRow,
						interactions,
						interactionContacts
						);
				}
				else
				{
					// The event is only reported, and no rows are written for it.
					OnStatusChanged(new PortalOperationStatusChangedEventArgs
					{
						Message = message,
						AdditionalMessage = StringFormatter.Format(Strings.EventDownloadPortalOperation_FoundEventNotInCurrentDatabase, info.ToString())
					});
				}
			}
		}

		/// <summary>
		/// Finds or creates the event's interaction and its originator, recipient and optional "of"
		/// contact rows. It returns early when the transfer is not matched exactly once, the
		/// integration key is missing or the event has no date. An unmapped event type also returns
		/// early; already stored rows may then have been changed, but no new row is added.
		/// </summary>
		private void CreateInteraction(
			DataTable transferTable,
			EventInfo eventInfo,
			DataRow eventRow,
			DataTable interactionTable,
			DataTable interactionContactTable
			)
		{
			// Identify the FileTransfer that this event was sent to.

			const string expressionFormat = "{0:@} = {1}";

			// Selects transfer rows whose key equals the event's transfer key, using a filter
			// string built by DataSetExpressionFormatter.
			var correspondingTransferRows = transferTable.Select(string.Format(new TelveTro.Common.DataSetExpressionFormatter(), expressionFormat, FileTransferEntity.FileTransferKey, eventInfo.FileTransferKey));

			if (correspondingTransferRows.Length != 1 || !IntegrationApplicationKey.HasValue || !eventInfo.Date.HasValue)
			{
				return;
			}

			var transferRow = correspondingTransferRows[0];

			// Staff and contact keys are read as non-nullable ints, while the "of" contact is
			// optional.
			var staffContactKey = transferRow.Field<int>(FileTransferEntity.StaffContactKey);
			var contactContactKey = transferRow.Field<int>(FileTransferEntity.ContactContactKey);
			var ofContactKey = transferRow.Field<int?>(FileTransferEntity.OfContactKey);

			// Looks up by the event key, which is the primary key set on this table in
			// PrepareUpdateSet.
			var interactionRow = interactionTable.Rows.Find(eventRow.Field<int>(FileTransferEventEntity.FileTransferEventKey)) ?? interactionTable.NewRow();

			// A new interaction needs its key now, because the contact rows below are keyed by it.
			if (interactionRow.RowState == DataRowState.Detached)
			{
				interactionRow.SetField(InteractionEntity.InteractionKey, DataService.AllocateUniqueIdentifier(InteractionEntity.Instance));
			}

			var interactionKey = interactionRow.Field<int>(InteractionEntity.InteractionKey);


			interactionRow.SetField(InteractionEntity.InteractionTypeKey, InteractionType.FileTransfer);

			// Searches by the composite key, with the role cast to int to match the key column.
			var interactionStaffToInteractionContactRow = interactionContactTable.Rows.Find(new object[] { interactionKey, staffContactKey, (int)InteractionAssociation.Originator }) ?? interactionContactTable.NewRow();

			interactionStaffToInteractionContactRow.SetField(InteractionContactEntity.InteractionKey, interactionKey);
			interactionStaffToInteractionContactRow.SetField(InteractionContactEntity.ContactKey, staffContactKey);

			interactionStaffToInteractionContactRow.SetField(InteractionContactEntity.InteractionAssociationKey, InteractionAssociation.Originator);


			var interactionContactToInteractionContactRow = interactionContactTable.Rows.Find(new object[] { interactionKey, contactContactKey, (int)InteractionAssociation.Recipient }) ?? interactionContactTable.NewRow();

			interactionContactToInteractionContactRow.SetField(InteractionContactEntity.InteractionKey, interactionKey);
			interactionContactToInteractionContactRow.SetField(InteractionContactEntity.ContactKey, contactContactKey);
			interactionContactToInteractionContactRow.SetField(InteractionContactEntity.InteractionAssociationKey, InteractionAssociation.Recipient);


			DataRow interactionOfContactToInteractionContactRow = null;
			if (ofContactKey.HasValue)
			{
				// Created only when the transfer has an "of" contact.
				interactionOfContactToInteractionContactRow = interactionContactTable.Rows.Find(new object[] { interactionKey, ofContactKey, (int)InteractionAssociation.Of }) ?? interactionContactTable.NewRow();

				interactionOfContactToInteractionContactRow.SetField(InteractionContactEntity.InteractionKey, interactionKey);
				interactionOfContactToInteractionContactRow.SetField(InteractionContactEntity.ContactKey, ofContactKey);
				interactionOfContactToInteractionContactRow.SetField(InteractionContactEntity.InteractionAssociationKey, InteractionAssociation.Of);
			}

			interactionRow.SetField(InteractionEntity.StaffKey, staffContactKey);
			interactionRow.SetField(InteractionEntity.ForContactKey, contactContactKey);
			interactionRow.SetField(InteractionEntity.EntryDateUtc, eventInfo.Date.Value);
			// get the original subject from the file transfer row and trim it down to what the column can return
			var subject = (transferRow[FileTransferEntity.Subject] as string ?? String.Empty).Trim();
			// Cuts the subject to the column's Precision; for example, with a precision of 100 a
			// 130-character subject keeps its first 100 characters.
			interactionRow.SetField(InteractionEntity.Subject, subject.Substring(0, subject.Length > InteractionEntity.Subject.Precision ? InteractionEntity.Subject.Precision : subject.Length));

			interactionRow.SetField(InteractionEntity.PriorityKey, 999);
			interactionRow.SetField(InteractionEntity.IntegrationApplicationKey, IntegrationApplicationKey.Value);

			interactionRow.SetField(InteractionEntity.FileTransferEventKey, eventRow.Field<int>(FileTransferEventEntity.FileTransferEventKey));

			// Maps each handled event type to a fixed subtype key; any other type leaves through
			// the default branch.
			switch (eventInfo.EventType)
			{
				case FileTransferEventType.FolderCreated:
					interactionRow.SetField(InteractionEntity.InteractionSubtypeKey, 7);
					break;
				case FileTransferEventType.FileCreated:
					interactionRow.SetField(InteractionEntity.InteractionSubtypeKey, 8);
					break;
				case FileTransferEventType.Downloaded:
					interactionRow.SetField(InteractionEntity.InteractionSubtypeKey, 13);
					break;
				case FileTransferEventType.SignatureRequestAccepted:
					interactionRow.SetField(InteractionEntity.InteractionSubtypeKey, 14);
					break;
				case FileTransferEventType.SignatureRequestRejected:
					interactionRow.SetField(InteractionEntity.InteractionSubtypeKey, 15);
					break;
				case FileTransferEventType.Expired:
					interactionRow.SetField(InteractionEntity.InteractionSubtypeKey, 17);
					break;
				case FileTransferEventType.Deleted:
					interactionRow.SetField(InteractionEntity.InteractionSubtypeKey, 9);
					break;
				case FileTransferEventType.Emailed:
					interactionRow.SetField(InteractionEntity.InteractionSubtypeKey, 12);
					break;
				case FileTransferEventType.FileRequestReady:
					interactionRow.SetField(InteractionEntity.InteractionSubtypeKey, 11);
					break;
				// Returns before Body is set and before any detached row is added to a table.
				default:
					return;
			}

			// Produces "<type description>: <label>"; a null label leaves the text ending in ": ".
			interactionRow.SetField(InteractionEntity.Body, EnumCache.GetEnumDescription(eventInfo.EventType) + ": " + eventInfo.Label);

			// Detached rows are added only here, so every early return above leaves new rows out
			// of the tables.
			if (interactionRow.RowState == DataRowState.Detached)
			{
				interactionTable.Rows.Add(interactionRow);
			}

			if (interactionStaffToInteractionContactRow.RowState == DataRowState.Detached)
			{
				interactionContactTable.Rows.Add(interactionStaffToInteractionContactRow);
			}

			if (interactionContactToInteractionContactRow.RowState == DataRowState.Detached)
			{
				interactionContactTable.Rows.Add(interactionContactToInteractionContactRow);
			}

			if (interactionOfContactToInteractionContactRow != null && interactionOfContactToInteractionContactRow.RowState == DataRowState.Detached)
			{
				interactionContactTable.Rows.Add(interactionOfContactToInteractionContactRow);
			}
		}

		/// <summary>
		/// Matches the portal's type text case-insensitively. "Created" splits into file and folder
		/// creation by whether a file id is present, and any unknown text returns null, which makes
		/// ParseEvents drop the event.
		/// </summary>
		private static FileTransferEventType? TranslateEventKind([NotNull] string podEventType, bool hasFileId)
		{
			if (podEventType.Equals("Created", StringComparison.OrdinalIgnoreCase))
			{
				// NOTE:  use the 'upload' event to flag that the 'created' event indicates a file which is sent.

				return hasFileId ? FileTransferEventType.FileCreated : FileTransferEventType.FolderCreated;
			}
			if (podEventType.Equals("Downloaded", StringComparison.OrdinalIgnoreCase))
			{
				return FileTransferEventType.Downloaded;
			}
			if (podEventType.Equals("Signed", StringComparison.OrdinalIgnoreCase))
			{
				return FileTransferEventType.SignatureRequestAccepted;
			}
			if (podEventType.Equals("Rejected", StringComparison.OrdinalIgnoreCase))
			{
				return FileTransferEventType.SignatureRequestRejected;
			}
			if (podEventType.Equals("Expired", StringComparison.OrdinalIgnoreCase))
			{
				return FileTransferEventType.Expired;
			}
			if (podEventType.Equals("Deleted", StringComparison.OrdinalIgnoreCase))
			{
				return FileTransferEventType.Deleted;
			}
			if (podEventType.Equals("Emailed", StringComparison.OrdinalIgnoreCase))
			{
				return FileTransferEventType.Emailed;
			}
			if (podEventType.Equals("RequestReady", StringComparison.OrdinalIgnoreCase))
			{
				return FileTransferEventType.FileRequestReady;
			}

			return null;
		}

		/// <summary>
		/// Writes UpdateSet and stops on success, when no changes remain or when the user cancels.
		/// Rows that fail are logged, reported and removed, and the pass repeats with what remains
		/// of the result set.
		/// </summary>
		private void CommitEvents()
		{
			string[] messageData =
			{
				"Downloaded Events", _events.Count.ToString(CultureInfo.InvariantCulture),
				"File Transfer File commit count", UpdateSet.Tables["File_Transfer_File"].Rows.Count.ToString(CultureInfo.InvariantCulture),
				"File Transfer Events commit count", UpdateSet.Tables["File_Transfer_Event"].Rows.Count.ToString(CultureInfo.InvariantCulture)
			};

			var message = Strings.EventDownloadPortalOperation_UpdatingFileTransferEventsInfo;
			OnStatusChanged(new PortalOperationStatusChangedEventArgs { Message = message, Data = messageData });

			// For example, when 2 of 10 changed rows fail, both are logged and removed, and the
			// next pass sends the remaining rows of the result again.
			while (!UserCanceled)
			{
				if (!UpdateSet.HasChanges())
				{
					OnStatusChanged(new PortalOperationStatusChangedEventArgs { Message = message, AdditionalMessage = Strings.EventDownloadPortalOperation_NoChangesToCommit });
					return;
				}

				var result = DataService.Update(UpdateSet);

				if (result.HasErrors)
				{
					OnStatusChanged(new PortalOperationStatusChangedEventArgs
					{
						Message = Strings.EventDownloadPortalOperation_UpdatingFileTransferEventsInfo,
						AdditionalMessage = Strings.EventDownloadPortalOperation_SomeFileTransferEvnetsCouldNotCommittedToDatabaseTryAgain,
						ResultSet = result
					});

					foreach (DataTable table in result.Tables)
					{
						DataRow[] errors = table.GetErrors();
						if (errors.Length <= 0)
						{
							continue;
						}

						foreach (var row in errors)
						{
							// Uses the row's RowError, or when that is blank, the error of its
							// first column in error.
							var errorMessage = Strings.EventDownloadPortalOperation_CouldNotCommitPortalEventData + (String.IsNullOrWhiteSpace(row.RowError) ? row.GetColumnError(row.GetColumnsInError().First()) : row.RowError);

							Logger.Error(errorMessage);
							OnStatusChanged(new PortalOperationStatusChangedEventArgs { Message = errorMessage });

							// Removing the row from the result keeps it out of the next pass.
							table.Rows.Remove(row);
						}
					}

					// Continues with the result set after clearing its errors, so the next
					// HasChanges check and update see only the rows that remain.
					UpdateSet = result;
					DataSetTools.ClearErrors(UpdateSet);
				}
				else
				{
					OnStatusChanged(new PortalOperationStatusChangedEventArgs
					{
						Message = message,
						AdditionalMessage = Strings.EventDownloadPortalOperation_DataServiceUpdated
					});

					break;
				}
			}
		}

		/// <summary>
		/// Ends the chain successfully, passing the parsed poll interval, or null, as the Tag.
		/// </summary>
		private void Complete()
		{
			EndOperation(new PortalOperationStatusChangedEventArgs
			{
				Message = Strings.EventDownloadPortalOperation_SuccessfullyRetrievedFileTransferEvents,
				Tag = _serverMandatedDelay
			});
		}


		#endregion Background steps

		/// <summary>
		/// Detaches the WebClient handlers once, then defers to the base disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}

			WebClient.DownloadDataCompleted -= WebClient_DownloadDataCompleted;
			WebClient.DownloadProgressChanged -= WebClient_DownloadProgressChanged;

			_disposed = true;

			base.Dispose(disposing);
		}
	}
}
