/*
 * Keeps file-transfer and file-transfer-file status columns in line with the values computed by
 * the vv_File_Transfer_Status and vv_File_Transfer_File_Status views, and records notification
 * events when a status moves to certain values. Each scheduler builds a violation query from the
 * proposed changes and returns early if there is none. Otherwise it registers a deferred integrity
 * test that loads the mismatched rows, compares each stored value with its correct_* counterpart
 * and creates recorded events. It then overwrites the stored values and, if anything changed,
 * queues a triggered update whose failure raises a constraint violation. Both schedulers share the
 * context's MonitoredEvents and RecordedEvents tables.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.Server.TableModules.Notifications;
using static TelveTro.PracticeSchema.TableModules.MonitoredEvent;
using static TelveTro.PracticeSchema.TableModules.RecordedEvent;

namespace TelveTro.PracticeSchema.Server.TableModules.Constraints
{
   /// <summary>
   /// Holds the constraint schedulers for file transfers; its methods are static and keep no state
   /// of their own beyond what the context carries.
   /// </summary>
   [ContainsConstraintSchedulers]
   internal class FileTransferEventConstraints
   {
      /// <summary>
      /// Reconciles File_Transfer rows (status, completion date, file count, total size) and
      /// records ReadyForDownload and Complete notifications; changes to transfer files or events
      /// schedule this test.
      /// </summary>
      [SchedulesTestOf("File_Transfer_File")]
      [SchedulesTestOf("File_Transfer_Event")]
      [MayScheduleChangesTo("File_Transfer")]
      public static void ModifyFileTransferState(CommonRequestContext context, DataSet changes)
      {
         // Only a server table-module context carries the monitored and recorded event tables used
         // below; any other context makes the scheduler a no-op.
         if (!(context is ServerTableModuleContext stmc)) return;
         // The FileTransferKey column is added only when absent because the RecordedEvents DataSet
         // is shared by every call in the request; it tags completion events so the check at the
         // Complete case can skip a transfer already notified in this transaction.
         RecordedEvent.InitializeRecordedEventDataSet(stmc.RecordedEvents);
         var rec = stmc.RecordedEvents.Tables["Recorded_Event"];
         if (!rec.Columns.Contains("FileTransferKey")) rec.Columns.Add("FileTransferKey", typeof(int));
         // Each relationship joins the view's FileTransferKey to the event, file or transfer
         // entity, so a proposed change in any of those tables can select the transfers to
         // recheck.
         var descriptor = new ConstraintViolationQueryDescriptor(new PhysicalTableReference("vv_File_Transfer_Status"),
            new EntityRelationship(Fields.FileTransferKey, FileTransferEventEntity.Instance), 
            new EntityRelationship(Fields.FileTransferKey, FileTransferFileEntity.Instance), 
            new EntityRelationship(Fields.FileTransferKey, FileTransferEntity.Instance));
            
         var violationQuery = descriptor.GetViolationQueryFilteredByProposedChanges(changes, nameof(ModifyFileTransferState));
         // A null query means the proposed changes touch no checked transfer; the cast to object
         // forces a reference comparison, bypassing any == overload on the query type.
         if ((object)violationQuery == null) return;

         // The test runs later, not now, so it reads the database state at that point; the closure
         // keeps descriptor, violationQuery and stmc.
         context.AddIntegrityConstraintTest(() =>
         {
            DataSet chg = new DataSet() { Locale = CultureInfo.InvariantCulture };
            // Only these five columns come from the entity schema; the filled query also supplies
            // the correct_* columns that the loop reads and copies back.
            FileTransferEntity.Instance.FillSchema(chg,
               FileTransferEntity.FileTransferKey, FileTransferEntity.FileTransferStatusKey,
               FileTransferEntity.CompleteDateUtc, FileTransferEntity.FileCount, FileTransferEntity.TotalFileSize);
            var tbl = chg.Tables["File_Transfer"];
            var adapter = context.DataService.CreateDataAdapter(chg, "File_Transfer");
            adapter.FillFromQuery(chg, violationQuery);
            var rows = tbl.AsEnumerable();
            // No mismatched rows leaves nothing to notify or update, and no triggered action is
            // registered.
            if (!rows.Any()) return;
            var mon = stmc.MonitoredEvents;
            // Loads the File_Transfer class of monitored events into the shared table before the
            // lookups by event type below.
            LoadMonitoredEvents(context.DataService, mon, new NameValuePair(EventClassTypeEntity.EventClassTypeKey,
               EventClassType.File_Transfer));
            var rev = stmc.RecordedEvents;
            // Copied before the loop overwrites the rows, so the failure callback reports the rows
            // as they were loaded, with their stored values.
            var violations = tbl.Copy();
            foreach (var row in rows)
            {
               // Equals compares the boxed cell values, so DBNull on one side and a key on the
               // other counts as a change; notifications are raised only when the status itself
               // differs.
               if (!Equals(row[FileTransferEntity.FileTransferStatusKey],
                     row["correct_file_transfer_status_KEY"]))
               {
                  int ftKey = row.Field<int>(FileTransferEntity.FileTransferKey);
                  // A null correct status matches no case below, so no event is created, but the
                  // columns are still overwritten.
                  var newState = (FileTransferStatus?)row.Field<int?>("correct_file_transfer_status_KEY");
                  switch (newState)
                  {
                     case FileTransferStatus.ReadyForDownload:
                        // Ready notifications are created only when exactly one Ready monitored
                        // event is configured; zero or several skip them silently.
                        var mevts = GetMonitoredEventRows(stmc.MonitoredEvents, EventType.Ready);
                        if (mevts.Count() == 1)
                        { 
                           var expr = FileTransferNotificationsExpressions.FilesReadyForDownloadNotificationExpression(new[] { ftKey });
                           var mevt = mevts[0];
                           var data = context.DataService.QueryTable(expr);
                           // One recorded event is created per recipient row the query returns, so
                           // a transfer with three recipients yields three events.
                           foreach (DataRow recipientRow in data.Rows)
                           {
                              var toType = (ContactType?)recipientRow.Field<int?>(Fields.ContactTypeKey.Name);
                              // A null contact type selects the shorter message without the client
                              // fields (three values instead of five).
                              var info =  toType.HasValue
                                 ? new RecordedEventDetailsInfo
                                 {
                                    ResourceString = "Notification_FileTransfer_FilesReadyWithClient",
                                    Values = new object[]
                                    {
                                       recipientRow[Fields.Subject.Name], recipientRow.Field<string>("staff__description"), 
                                       recipientRow[Fields.FileAs.Name], EnumLanguageResolver.GetInstance(toType.Value), 
                                       recipientRow.Field<string>("of_contact__description")
                                    }
                                 }
                                 : new RecordedEventDetailsInfo
                                 {
                                    ResourceString = "Notification_FileTransfer_FilesReady",
                                    Values = new object[]
                                    {
                                       recipientRow[Fields.Subject.Name], recipientRow.Field<string>("staff__description"), 
                                       recipientRow[Fields.FileAs.Name]
                                    }
                                 };
                              // A missing client key is passed as 0.
                              int? clientKey = recipientRow.Field<int?>(Fields.ClientKey.Name);
                              RecordedEvent.CreateRecordedEventData2(mon, mevt.Field<int>(MonitoredEventEntity.MonitoredEventKey.ColumnName), 
                                 stmc.RecordedEvents, clientKey??0, 
                                 1, recipientRow, null, context.DataService, null, info);
                           }
                        }
                        break;
                     case FileTransferStatus.Complete:
                        var mevtsc = GetMonitoredEventRows(stmc.MonitoredEvents, EventType.Completed);
                        // Like the Ready case, completion needs exactly one Completed monitored
                        // event.
                        if (mevtsc.Count()!=1) break;
                        var mevtc = mevtsc[0];
                        // First, check to see if there is already an event created in this transaction.
                        var ft = DataSetToolsInPractice.RowsOfTable(rev, "Recorded_Event").Where(z => z.Field<int?>("FileTransferKey") == ftKey);
                        // A recorded event already tagged with this transfer key means the
                        // completion was recorded earlier in the same transaction, so a second one
                        // is not added.
                        if (ft.Any()) break;
                        var exp = FileTransferNotificationsExpressions.FileTransferCompletedNotificationExpression(new[] { ftKey });
                        // QueryRow yields one recipient row; null means no recipient, so no event
                        // is recorded.
                        var rw = context.DataService.QueryRow(exp);
                        if (rw == null) break;
                        var ct = (ContactType?)rw.Field<int?>(Fields.ContactTypeKey.Name);
                        // Unlike the Ready branch, the contact type's description is localized and
                        // then passed through the glossary before use.
                        var ir = ct.HasValue
                           ? new RecordedEventDetailsInfo
                           {
                              ResourceString = "Notification_FileTransferCompleted",
                              Values = new object[]
                              {
                                 rw[Fields.Subject.Name], 
                                 rw.Field<string>("staff__description"), rw[Fields.FileAs.Name],
                                 context.DataService.GetGlossaryTerms().Translate(EnumerationExtensions.GetDescription(context.DataService.GetLanguageInfo(), ct.Value)), 
                                 rw.Field<string>("of_contact__description")
                              }
                           }
                           : new RecordedEventDetailsInfo
                           {
                              ResourceString = "Notification_FileTransferCompleted_WithoutClient",
                              Values = new object[]
                              {
                                 rw[Fields.Subject.Name], 
                                 rw.Field<string>("staff__description"), rw[Fields.FileAs.Name]
                              }
                           };
                        var completionClientKey = rw.Field<int?>(Fields.ClientKey.Name);
                        var newEvts = RecordedEvent.CreateRecordedEventData2(stmc.MonitoredEvents, 
                           mevtc.Field<int>(MonitoredEventEntity.MonitoredEventKey.ColumnName), 
                           stmc.RecordedEvents, completionClientKey??0, 1, rw, null, context.DataService, null, ir);
                        // Only the first returned event row is tagged with the transfer key; the
                        // break ends the loop after one row, which is enough for the check above
                        // to find it.
                        foreach (DataRow er in newEvts)
                        {
                           er["FileTransferKey"]= ftKey;
                           break;
                        }
                        break;
                  }
               }
               // Every loaded row takes all four correct values, whether or not its status
               // differed, because the row may be listed for a date, count or size mismatch alone.
               row[FileTransferEntity.CompleteDateUtc] = row["correct_complete_date_utc"];
               row[FileTransferEntity.FileTransferStatusKey] = row["correct_file_transfer_status_KEY"];
               row[FileTransferEntity.FileCount] = row["correct_file_count"];
               row[FileTransferEntity.TotalFileSize] = row["correct_total_file_size"];
            }
            // HasChanges gates the update, so if no cell was written no triggered action is
            // queued.
            if (chg.HasChanges())
            {
               // The triggered action writes chg back; if the update fails, the callback formats
               // the first row error into the localized message and throws a constraint violation
               // built from the copied rows.
               context.AddTriggeredAction(chg, failedUpdateSet =>
               {
                  var msg = StringFormatter.Format(
                     ServerStrings.FileTransferEventConstraints_ModifyStateError(context.DataService.LanguageProvider.Language),
                     DataSetTools.GetFirstError(failedUpdateSet));
                  descriptor.BuildAndThrowDataConstraintViolation(violations, msg);
               });
            }
         });
      }

      /// <summary>
      /// Reconciles File_Transfer_File download status and signature status, recording Downloaded,
      /// Signed and Rejected notifications; changes to transfers or transfer events schedule it.
      /// </summary>
      [SchedulesTestOf("File_Transfer")]
      [SchedulesTestOf("File_Transfer_Event")]
      [MayScheduleChangesTo("File_Transfer_File")]
      public static void ModifyFileTransferFileStatus(CommonRequestContext context, DataSet changes)
      {
         // As in the other scheduler, non-server contexts do nothing.
         if (!(context is ServerTableModuleContext stmc)) return;
         var descriptor = new ConstraintViolationQueryDescriptor(new PhysicalTableReference("vv_File_Transfer_File_Status"),
            new EntityRelationship(Fields.FileTransferFileKey, FileTransferEventEntity.Instance),
            new EntityRelationship(Fields.FileTransferFileKey, FileTransferFileEntity.Instance)
            );
         var violationQuery = descriptor.GetViolationQueryFilteredByProposedChanges(changes, nameof(ModifyFileTransferFileStatus));
         // Nothing to check when the proposed changes select no transfer file.
         if ((object)violationQuery == null) return;
         context.AddIntegrityConstraintTest(() =>
         {
            // The test fills only the key and two status columns from the entity schema; the
            // correct_* columns come from the view query.
            DataSet chg = new DataSet() { Locale = CultureInfo.InvariantCulture };
            FileTransferFileEntity.Instance.FillSchema(chg,
               FileTransferFileEntity.FileTransferFileKey, FileTransferFileEntity.FileTransferFileStatusKey,
               FileTransferFileEntity.FileTransferFileSignatureStatusKey);
            var tbl = chg.Tables["File_Transfer_File"];
            var adapter = context.DataService.CreateDataAdapter(chg, "File_Transfer_File");
            adapter.FillFromQuery(chg, violationQuery);
            var rows = tbl.AsEnumerable();
            // An empty result means every file already matches its computed statuses.
            if (!rows.Any()) return;

            var mon = stmc.MonitoredEvents;
            LoadMonitoredEvents(context.DataService, mon, new NameValuePair(EventClassTypeEntity.EventClassTypeKey,
               EventClassType.File_Transfer));
            var rev = stmc.RecordedEvents;  
            // Taken before the rows are overwritten, for the failure callback.
            var violations = tbl.Copy();
            // Captured once and used both for contact tokens and for the error message text.
            var languageInfo = context.DataService.LanguageProvider.Language;
            foreach (var row in rows)
            {
               if (!Equals(row[FileTransferFileEntity.FileTransferFileStatusKey],
                     row["correct_file_transfer_file_status_KEY"]))
               {
                  // Only a change to Downloaded produces an event; every other target status just
                  // gets copied back below.
                  switch (row.Field<FileTransferFileStatus>("correct_file_transfer_file_status_KEY"))
                  {
                     case FileTransferFileStatus.Downloaded:
                        var mevts = GetMonitoredEventRows(mon, EventType.Downloaded);
                        // Here any number of Downloaded monitored events is accepted and the first
                        // one is used, unlike the exactly-one rule for transfer-level events.
                        if (mevts.Any())
                        {
                           int rwKey = row.Field<int>(FileTransferFileEntity.FileTransferFileKey);
                           var expr = FileTransferNotificationsExpressions.FileDownloadedNotificationExpression(new[] { rwKey });
                           var mevt = mevts[0];
                           var rw = context.DataService.QueryRow(expr);
                           if (rw != null)
                           {
                              var toType = (ContactType?)rw.Field<int?>(Fields.ContactTypeKey.Name);
                              var codeType = rw.Field<FileTransferType>(Fields.FileTransferTypeKey.Name);
                              // For a Send transfer the first value is the staff description; for
                              // any other type it is the contact's FileAs name.
                              var calledFor = codeType == FileTransferType.Send
                                 ? rw["staff__description"].ToString()
                                 : rw[Fields.FileAs.Name].ToString();
                              // With a contact type the message gets seven values, including the
                              // contact token; without it, five.
                              RecordedEventDetailsInfo evtDetails = null;
                              if (toType.HasValue)
                                 evtDetails = new RecordedEventDetailsInfo
                                 {
                                    ResourceString = "Notification_FileTransferDownloadedWithClient",
                                    Values = new object[]
                                    {
                                       calledFor, 
                                       rw[Fields.FileName.Name], rw[Fields.Subject.Name], 
                                       rw.Field<string>("staff__description"), GetContactToken(languageInfo, toType.Value),
                                       rw.Field<string>("of_contact__description"), rw[Fields.FileAs.Name]
                                    }
                                 };
                              else
                                 evtDetails =  new RecordedEventDetailsInfo
                                 {
                                    ResourceString = "Notification_FileTransferDownloaded",
                                    Values = new object[]
                                    {
                                       calledFor, rw[Fields.FileName.Name], rw[Fields.Subject.Name], 
                                       rw.Field<string>("staff__description"), rw[Fields.FileAs.Name]
                                    }
                                 };
                              var clientKey = rw.Field<int?>(Fields.ClientKey.Name);
                              // The client key falls back to 0 when the recipient row has none.
                              RecordedEvent.CreateRecordedEventData2(
                                 mon, mevt.Field<int>(MonitoredEventEntity.MonitoredEventKey.ColumnName),
                                 rev, clientKey??0, 1, rw, null, context.DataService, 
                                 null, evtDetails);
                           }
                        }
                        break;
                  }
               }

               // Checked independently of the download status, so one row can record both a
               // download and a signature event.
               if (!Equals(row[FileTransferFileEntity.FileTransferFileSignatureStatusKey], row["correct_file_transfer_file_signature_status_KEY"]))
               {
                  // Signed sets both the flag and the key; Rejected sets only the key; any other
                  // status leaves rwKey null, so no event is recorded.
                  bool signed = false;
                  int? rwKey = null;
                  switch ((FileTransferFileSignatureStatus?)row.Field<int?>("correct_file_transfer_file_signature_status_KEY"))
                  {
                     case FileTransferFileSignatureStatus.Signed:
                        signed = true;
                        rwKey = row.Field<int>(FileTransferFileEntity.FileTransferFileKey);
                        break;
                     case FileTransferFileSignatureStatus.Rejected:
                        rwKey = row.Field<int>(FileTransferFileEntity.FileTransferFileKey);
                        break;
                  }
                  // Both signing and rejection use the Signed monitored event and differ only in
                  // resource string and in the final argument.
                  var mevts = GetMonitoredEventRows(mon, EventType.Signed);
                  // Needs at least one Signed monitored event and a key from the switch above; the
                  // first event is used.
                  if (mevts.Count()>0 && rwKey!=null)
                  {
                     var mevt = mevts[0];
                     var expr = FileTransferNotificationsExpressions.FileSignedOrRejectedNotificationExpression(new[] { rwKey.Value });
                     var rw = context.DataService.QueryRow(expr);
                     if (rw != null)
                     {
                        var toType = (ContactType?)rw.Field<int?>(Fields.ContactTypeKey.Name);
                        RecordedEventDetailsInfo evtDetails = null;
                        // The with-contact variant adds the contact token and the contact
                        // description to the four file values.
                        if (toType.HasValue)
                           evtDetails = new RecordedEventDetailsInfo
                           {
                              ResourceString = signed ? "Notification_FileTransfer_FileSigned_WithClient"
                                 : "Notification_FileTransfer_FileRejected_WithClient",
                              Values = new object[]
                              {
                                 rw.Field<string>(Fields.FileAs.Name), rw.Field<string>(Fields.FileName.Name), rw.Field<string>(Fields.Subject.Name), rw.Field<string>(Fields.Description.Name),
                                 GetContactToken(languageInfo, toType.Value), rw.Field<string>("of__contact_description")
                              }
                           };
                        else
                           evtDetails = new RecordedEventDetailsInfo
                           {
                              ResourceString = signed ? "Notification_FileTransfer_FileSigned" 
                                 : "Notification_FileTransfer_FileRejected",
                              Values = new object[]
                              {
                                 rw.Field<string>(Fields.FileAs.Name), rw.Field<string>(Fields.FileName.Name), rw.Field<string>(Fields.Subject.Name), rw.Field<string>(Fields.Description.Name)
                              }
                           };
                        var clientKey =rw.Field<int?>(Fields.ClientKey.Name);
                        // The trailing argument is true only for a rejection.
                        RecordedEvent.CreateRecordedEventData2(
                           mon, mevt.Field<int>(MonitoredEventEntity.MonitoredEventKey.ColumnName),
                           rev, clientKey??0, 1, rw, null, context.DataService,  
                           null, evtDetails, !signed);
                     }
                  }
               }
               // Both statuses are overwritten for every loaded row, even when only one of them
               // differed.
               row[FileTransferFileEntity.FileTransferFileStatusKey] = row["correct_file_transfer_file_status_KEY"];
               row[FileTransferFileEntity.FileTransferFileSignatureStatusKey] = row["correct_file_transfer_file_signature_status_KEY"];
            }
            if (chg.HasChanges())
            {
               // Same failure handling as the transfer scheduler, with the message language
               // captured before the loop.
               context.AddTriggeredAction(chg, failedUpdateSet =>
               {
                  var msg = StringFormatter.Format(
                     ServerStrings.FileTransferEventConstraints_ModifyStateError(languageInfo),
                     DataSetTools.GetFirstError(failedUpdateSet));
                  descriptor.BuildAndThrowDataConstraintViolation(violations, msg);
               });
            }
         });
      }

      /// <summary>
      /// Client, Office and Staff become fixed angle-bracket tokens; any other contact type falls
      /// back to its description in the given language, which is the only use of languageInfo.
      /// </summary>
      static string GetContactToken(CultureInfo languageInfo, ContactType contactType)
      {
         switch (contactType)
         {
            case ContactType.Client:
               return "<Client>";
            case ContactType.Office:
               return "<Office>";
            case ContactType.Staff:
               return "<Staff>";
            default:
               return EnumerationExtensions.GetDescription(languageInfo, contactType);
         }
      }
   }
}
