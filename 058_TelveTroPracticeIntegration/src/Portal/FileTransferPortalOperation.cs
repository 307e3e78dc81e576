/*
 * Sends files, or a request for files, to a contact through the portal's easy_file_upload REST
 * endpoints and records the transfer as database rows. Each public entry method stores its inputs,
 * clears per-run state, builds an in-memory DataSet holding the File_Transfer and
 * File_Transfer_File schemas, and hands an ordered list of step methods to BeginAsync. Every step
 * either calls InvokeNextStepAsync itself or starts a WebClient call whose completion handler
 * does. The handlers and UploadFile put the server's XML reply into ResultXml, and the parse step
 * that follows reads it, so each request step must stay ahead of its parse step. Parse steps add
 * rows to UpdateSet, and CommitDatabaseRows hands the whole set to UpdateStep; any failure calls
 * AbortOperation and ends the chain by not advancing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Web;
using System.Xml;
using System.Xml.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;
using ICSharpCode.SharpZipLib.Zip;

namespace TelveTro.Practice.Integration.Portal
{
    /// <summary>
    /// Implementation of the <see cref="PortalOperationBase"/> that provides portal file transfer functionality
    /// for a service plan.
    /// </summary>
    public class FileTransferPortalOperation : PortalOperationBase
    {
        /// <summary>
        /// Set once Dispose(bool) has run its cleanup, so a later call skips detaching handlers and
        /// deleting files again.
        /// </summary>
        private bool _disposed;

        #region Properties

        /// <summary>
        /// Chooses between the send path and the file request path; read by ValidateInput and
        /// PortalCreateFolder and stored on the File_Transfer row.
        /// </summary>
        private FileTransferType FileTransferType { get; set; }

        /// <summary>
        /// Contact key of the sending staff member, read from the from-user query and written to
        /// the File_Transfer row.
        /// </summary>
        private int StaffContactKey { get; set; }

        /// <summary>
        /// Recipient contact; restricts the to-user query and fills ContactContactKey on the
        /// File_Transfer row.
        /// </summary>
        private int ContactKey { get; set; }

        /// <summary>
        /// Optional; written to the File_Transfer row only when it has a value, otherwise that
        /// column keeps whatever the new row holds.
        /// </summary>
        private int? OfContactKey { get; set; }

        /// <summary>
        /// Doubles as the portal folder name. DisambiguateSubject rewrites it when folder creation
        /// gets a conflict, and the rewritten value is what is stored in the row and sent in the
        /// message.
        /// </summary>
        private string Subject { get; set; }

        private string Body { get; set; }

        /// <summary>
        /// When false, the message call sends portalOnly=True.
        /// </summary>
        private bool BodyInEmail { get; set; }

        /// <summary>
        /// Each tuple holds the local file location (must be a file Uri), the name used for the zip
        /// entry and for the signature lookup, and whether that file needs a signature. Null for
        /// file requests. Validation, zipping and the signature step each enumerate it separately,
        /// so it must yield the same items every time.
        /// </summary>
        private IEnumerable<Tuple<Uri, string, bool>> Files { get; set; }

        /// <summary>
        /// Set by CreateTemporaryFolder; null when no folder was made, which DeleteTemporaryFiles
        /// treats as nothing to delete.
        /// </summary>
        private string TemporaryDirectory { get; set; }

        /// <summary>
        /// Location of the zip built inside TemporaryDirectory and streamed by PortalUploadFile.
        /// </summary>
        private Uri ZipFile { get; set; }

        /// <summary>
        /// Folder id returned by the server; used in every later URL and as the FileTransferKey of
        /// all rows in UpdateSet.
        /// </summary>
        private int PortalFileTransferId { get; set; }

        /// <summary>
        /// Portal user of the sending staff member, from the first row of the from-user query.
        /// </summary>
        private int StaffPortalUserKey { get; set; }

        /// <summary>
        /// Portal user of the recipient; sent as recipientUserId and used in the message URL.
        /// </summary>
        private int ToPortalUserKey { get; set; }

        /// <summary>
        /// Raw reply of the last portal call, written by the values completion handler or by
        /// UploadFile and consumed by the parse step that follows.
        /// </summary>
        private string ResultXml { get; set; }

        /// <summary>
        /// Holds the single File_Transfer row and its File_Transfer_File rows until
        /// CommitDatabaseRows passes them on together.
        /// </summary>
        private DataSet UpdateSet { get; set; }
        
        /// <summary>
        /// Number of times an attempt was made to create a folder in Portal
        /// </summary>
        private int PortalCreateFolderRetryCount { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="FileTransferPortalOperation"/> class.
        /// </summary>
        public FileTransferPortalOperation()
        {
            // The handlers are attached once per instance and shared by every WebClient call the
            // steps make; the UserState token passed with each call is how the values handler
            // tells folder creation apart from message creation. Dispose detaches them.
            WebClient.UploadProgressChanged += WebClient_UploadProgressChanged;
            WebClient.UploadValuesCompleted += WebClient_UploadValuesCompleted;
            WebClient.UploadStringCompleted += WebClient_UploadStringCompleted;
        }

        #endregion

        #region Methods

        #region Public Methods

        /// <summary>
        /// Send file transfer files for the specified staff, contact and users asynchronously.
        /// </summary>
        /// <param name="staffKey">The staff key.</param>
        /// <param name="toContactKey">To contact key.</param>
        /// <param name="ofContactKey">
        /// of contact key. can be null if the person is employeeLess or staff is contact is same as contact 
        /// </param>
        /// <param name="subject">The subject.</param>
        /// <param name="body">The body.</param>
        /// <param name="sendBodyInEmail">Indicates if the body text is to be included in the email.</param>
        /// <param name="files">The files.</param>
        public void SendFilesAsync(int staffKey, int toContactKey, int? ofContactKey, string subject, string body, bool sendBodyInEmail,
            IEnumerable<Tuple<Uri, string, bool>> files)
        {
            // Store info
            FileTransferType = FileTransferType.Send;
            // Inputs live on the instance because the step methods take no arguments and read
            // everything from these properties.
            StaffKey = staffKey;
            ContactKey = toContactKey;
            OfContactKey = ofContactKey;
            Subject = subject;
            Body = body;
            BodyInEmail = sendBodyInEmail;
            Files = files;

            // Reset state
            PortalFileTransferId = 0;
            // Clears results of any earlier run on this instance so a stale folder id, directory
            // or XML reply is not reused.
            TemporaryDirectory = null;
            ResultXml = null;
            // Retry numbering starts at 1; DisambiguateSubject moves it to 2 on the first
            // conflict.
            PortalCreateFolderRetryCount = 1;
            // A fresh DataSet with invariant culture; FillSchema adds the tables and columns that
            // CreateCreateFolderRow and ParseUploadFileResult fill by name.
            UpdateSet = new DataSet { Locale = CultureInfo.InvariantCulture };
            FileTransferEntity.Instance.FillSchema(UpdateSet, false);
            FileTransferFileEntity.Instance.FillSchema(UpdateSet, false);

            // Order matters: the folder reply waits in ResultXml while the temporary folder and
            // zip are built, then ParseCreateFolderResult reads it. PortalUploadFile needs the
            // folder id, ParseUploadFileResult must add file rows before
            // PortalUploadSignatureRequests finds them by name, and CommitDatabaseRows comes after
            // every portal call has succeeded.
            BeginAsync(
                ValidateInput,
                QueryPortalUserData,
                PortalCreateFolder,
                CreateTemporaryFolder,
                CreateZipFile,
                ParseCreateFolderResult,
                PortalUploadFile,
                ParseUploadFileResult,
                PortalUploadSignatureRequests,
                PortalCreateMessage,
                ParseCreateMessageResult,
                CommitDatabaseRows,
                SimpleStep(DeleteTemporaryFiles),
                Complete
            );
        }

        /// <summary>
        /// Send file requests for the specified staff and contact asynchronously.
        /// </summary>
        /// <param name="staffKey">The staff key.</param>
        /// <param name="toContactKey">To contact key.</param>
        /// <param name="ofContactKey">
        /// of contact key. can be null if the person is employeeLess or staff is contact is same as contact 
        /// </param>
        /// <param name="subject">The subject.</param>
        /// <param name="body">The body.</param>
        /// <param name="bodyInEmail">Indicates if the body text is to be included in the email.</param>
        public void SendFileRequestAsync(int staffKey, int toContactKey, int? ofContactKey, string subject, string body,
            bool bodyInEmail)
        {
            // Store info
            FileTransferType = FileTransferType.FileRequest;
            // Same setup as SendFilesAsync but with Files cleared, so validation skips the file
            // checks and no zip or upload steps are run.
            StaffKey = staffKey;
            ContactKey = toContactKey;
            OfContactKey = ofContactKey;
            Subject = subject;
            Body = body;
            BodyInEmail = bodyInEmail;
            Files = null;

            // Reset state
            PortalFileTransferId = 0;
            TemporaryDirectory = null;
            ResultXml = null;
            PortalCreateFolderRetryCount = 1;
            UpdateSet = new DataSet { Locale = CultureInfo.InvariantCulture };
            FileTransferEntity.Instance.FillSchema(UpdateSet, false);
            FileTransferFileEntity.Instance.FillSchema(UpdateSet, false);

            // Without file steps the folder reply is parsed right away; the File_Transfer row
            // keeps FileCount and TotalFileSize at 0, and the folder is created with
            // isRequest=true.
            BeginAsync(
                ValidateInput,
                QueryPortalUserData,
                PortalCreateFolder,
                ParseCreateFolderResult,
                PortalCreateMessage,
                ParseCreateMessageResult,
                CommitDatabaseRows,
                SimpleStep(DeleteTemporaryFiles),
                Complete
            );
        }
        #endregion

        #region Step Methods

        private void CreateTemporaryFolder()
        {
            // Uses the shared helper with the FTUp prefix and the error text for a failure; a null
            // result makes the step return without advancing, which ends the chain.
            TemporaryDirectory = CreateTemporaryFolder("FTUp",
                Strings.FileTransferPortalOperation_ErrorWhileCreatingTempDirectory);
            if (TemporaryDirectory == null)
                return;

            InvokeNextStepAsync();
        }

        private void QueryPortalUserData()
        {
            // Resolves the sending staff member to their contact and that contact's portal user:
            // restrict Staff by StaffKey, keep only the contact key, join Contact, keep contact
            // and portal user keys, then join PortalUser. DropAllBut limits the columns carried
            // into each join.
            Expression fromPortalUserExpression = Entities.Staff
                .Restrict(Fields.StaffKey == StaffKey)
                .DropAllBut(Fields.ContactKey)
                .Join(Entities.Contact, Fields.ContactKey)
                .DropAllBut(Fields.ContactKey, Fields.PortalUserKey)
                .Join(Entities.PortalUser, Fields.PortalUserKey)
                ;

            // The recipient's portal user, found by joining Contact to PortalUser and restricting
            // to ContactKey.
            Expression toPortalUserExpression = Entities.Contact
                .Join(Entities.PortalUser, Fields.PortalUserKey)
                .Restrict(Fields.ContactKey == ContactKey);

            // Both queries go out in one QueryTables call, and each result table is named after
            // its TableQuery.
            DataSet sqlResult = DataService
                .QueryTables(new[] {
                    new TableQuery("fromPortalQuery", fromPortalUserExpression),
                    new TableQuery("toPortalQuery", toPortalUserExpression) });

            DataTable fromPortalUserTable = sqlResult.Tables["fromPortalQuery"];
            // A staff member whose contact has no portal user yields no rows, so the transfer
            // would have no sender; the operation aborts, with the glossary's contact term in the
            // message.
            if (fromPortalUserTable.Rows.Count == 0)
            {
                PortalOperationStatusChangedEventArgs abortMessage = new PortalOperationStatusChangedEventArgs();
                abortMessage.Message = StringFormatter.Format(
                    Strings.FileTransferPortalOperation_FromContactDoesNotHaveAssociatePortal,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ContactSingular).Singular);

                // AbortOperation reports the message; returning without InvokeNextStepAsync ends
                // the chain.
                AbortOperation(abortMessage);
                return;
            }

            DataTable toPortalUserTable = sqlResult.Tables["toPortalQuery"];
            // Likewise, a recipient without a portal user aborts before anything is sent to the
            // portal.
            if (toPortalUserTable.Rows.Count == 0)
            {
                PortalOperationStatusChangedEventArgs abortMessage = new PortalOperationStatusChangedEventArgs();
                abortMessage.Message = StringFormatter.Format(
                    Strings.FileTransferPortalOperation_ToContactDoesNotHaveAssociatePortal,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ContactSingular).Singular);

                AbortOperation(abortMessage);
                return;
            }

            // Only the first row of each result is used.
            DataRow fromPortalUserRow = fromPortalUserTable.Rows[0];
            StaffPortalUserKey = fromPortalUserRow.Field<int>(PortalUserEntity.PortalUserKey);
            // contact_KEY is read by its literal column name, the contact column kept by the
            // DropAllBut calls.
            StaffContactKey = fromPortalUserRow.Field<int>("contact_KEY");
            ToPortalUserKey = toPortalUserTable.Rows[0].Field<int>(PortalUserEntity.PortalUserKey);

            InvokeNextStepAsync();
        }

        /// <summary>
        /// Completion handler for both UploadValuesAsync calls, folder creation and message
        /// creation. On success it stores the decoded reply in ResultXml and advances, which runs
        /// the step listed after the one that started the call.
        /// </summary>
        private void WebClient_UploadValuesCompleted(object sender, UploadValuesCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                PortalOperationStatusChangedEventArgs abortMessage = new PortalOperationStatusChangedEventArgs
                {
                    Message = Strings.FileTransferPortalOperation_CouldNotUploadDataToServer,
                    Exception = e.Error,
                };

                // Only folder creation answered with HTTP 409 Conflict is retried; every other
                // error, including one with no response code, falls through to the abort below.
                if (abortMessage.ResponseCode.HasValue &&
                    abortMessage.ResponseCode.Value != HttpStatusCode.Unauthorized)
                {
                    string value = e.UserState as string;
                    if (!string.IsNullOrEmpty(value) && "PortalCreateFolder".Equals(value,StringComparison.OrdinalIgnoreCase))
                    {
                        if (abortMessage.ResponseCode.Value == HttpStatusCode.Conflict)
                        {
                            // Retry cap from the FileTransferRetryMax key, with 100 passed as the
                            // default. PortalCreateFolderRetryCount starts at 1 and grows by 1 per
                            // conflict, so with 100 the subjects numbered 2 through 100 are tried,
                            // and a conflict seen at count 100 aborts.
                            int maxOffset = AppConfigFile.GetKeyData("FileTransferRetryMax", 100);

                            if (PortalCreateFolderRetryCount >= maxOffset)
                            {
                                PortalOperationStatusChangedEventArgs eArgs =
                                    new PortalOperationStatusChangedEventArgs
                                    {
                                        Message = IntegrationStrings.FileTransferPortalOperation_RetryLimitError,
                                    };
                                AbortOperation(eArgs);
                                return;
                            }

                            // Renames the subject, then calls Reset and InvokeNextStepAsync and
                            // returns without touching ResultXml.
                            DisambiguateSubject();
                            Reset();
                            InvokeNextStepAsync();
                            return;
                        }
                    }
                }

                AbortOperation(abortMessage);
                return;
            }

            // BytesToString turns the response bytes into the XML text that the following parse
            // step reads.
            ResultXml = BytesToString(e.Result);
            InvokeNextStepAsync();
        }

        /// <summary>
        /// Completion handler for the signature request POST, the only UploadStringAsync call; on
        /// success it reports the upload and advances to PortalCreateMessage.
        /// </summary>
        private void WebClient_UploadStringCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = Strings.FileTransferPortalOperation_CouldNotUploadFileSignature,
                    Exception = e.Error
                });
                return;
            }

            OnStatusChanged(new PortalOperationStatusChangedEventArgs
            {
                Message = Strings.FileTransferPortalOperation_UploadedFileSignature
            });

            InvokeNextStepAsync();
        }

        /// <summary>
        /// Relays the WebClient's upload progress as a status event, using the percentage the
        /// WebClient reports.
        /// </summary>
        private void WebClient_UploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
        {
            OnStatusChanged(new PortalOperationStatusChangedEventArgs
            {
                Message = Strings.FileTransferPortalOperation_UploadedDataToFileTransferServer,
                PercentComplete = e.ProgressPercentage
            });
        }

        /// <summary>
        /// First step of both chains. Subject and body must be non-empty for either type; a send
        /// also needs at least one file, with every Uri non-null and a file Uri, so http or other
        /// schemes abort here. Each failure aborts and returns without advancing.
        /// </summary>
        private void ValidateInput()
        {
            OnStatusChanged(new PortalOperationStatusChangedEventArgs
            {
                Message = Strings.FileTransferPortalOperation_ValidatingInputs,
            });

            if (string.IsNullOrEmpty(Subject))
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = Strings.FileTransferPortalOperation_SubjectMustBeSpecified,
                });
                return;
            }

            if (string.IsNullOrEmpty(Body))
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = Strings.FileTransferPortalOperation_BodyMustBeSpecified,
                });
                return;
            }

            if (FileTransferType == FileTransferType.Send)
            {
                if (Files == null || !(Files.Any()))
                {
                    AbortOperation(new PortalOperationStatusChangedEventArgs
                    {
                        Message = Strings.FileTransferPortalOperation_AtLeastOneFileMustBeSpecified,
                    });
                    return;
                }

                if (Files.Any(fileInfo => (fileInfo.Item1 == null || !fileInfo.Item1.IsFile)))
                {
                    AbortOperation(new PortalOperationStatusChangedEventArgs
                    {
                        Message = Strings.FileTransferPortalOperation_AtleastOneFileIsNotValid,
                    });
                    return;
                }
            }
            InvokeNextStepAsync();
        }

        /// <summary>
        /// Streams each selected file into one new zip in the temporary folder in 32 KB chunks,
        /// reporting per-file percent after each chunk, then checks that the zip exists and is
        /// within the size limit.
        /// </summary>
        private void CreateZipFile()
        {
            OnStatusChanged(new PortalOperationStatusChangedEventArgs
            {
                Message = Strings.FileTransferPortalOperation_CreatingTempFolder,
            });

            try
            {
                string temporaryDirectory = TemporaryDirectory;
                // The GUID name keeps zips from separate runs apart, and FileMode.CreateNew below
                // fails rather than overwrite an existing file.
                ZipFile = new Uri(Path.Combine(temporaryDirectory, Guid.NewGuid().ToString() + ".zip"));
                using (ZipOutputStream zipOutputStream = new ZipOutputStream(new FileStream(ZipFile.LocalPath, FileMode.CreateNew)))
                {
                    // Zip64 extensions are switched off, so the archive is written without them.
                    zipOutputStream.UseZip64 = UseZip64.Off;
                    foreach (Tuple<Uri, string, bool> fileData in Files)
                    {
                        Uri fileLocation = fileData.Item1;
                        string uploadFileName = fileData.Item2;

                        OnStatusChanged(new PortalOperationStatusChangedEventArgs
                        {
                            Message = Strings.FileTransferPortalOperation_CompressingFiles,
                        });

                        // The entry name is the tuple's upload name, not the local file name; the
                        // signature step later finds rows by this same name.
                        zipOutputStream.PutNextEntry(new ZipEntry(uploadFileName));
                        long amountCopied = 0;
                        using (FileStream uploadFileStream = new FileStream(fileLocation.LocalPath, FileMode.Open, FileAccess.Read))
                        {
                            FileInfo fileInfo = new FileInfo(fileLocation.LocalPath);
                            int readLength;
                            byte[] buffer = new byte[32768];
                            while ((readLength = uploadFileStream.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                if (UserCanceled)
                                {
                                    InvokeNextStepAsync();
                                    return;
                                }

                                zipOutputStream.Write(buffer, 0, readLength);
                                amountCopied += readLength;
                                // Per-file progress: for a 65536-byte file, the first 32768-byte
                                // chunk gives 50 and the second 100. An empty file never enters
                                // the loop, so the division never sees a zero length.
                                int percentComplete = Convert.ToInt32(Convert.ToDouble(amountCopied)/
                                                                      Convert.ToDouble(fileInfo.Length)*100);

                                PortalOperationStatusChangedEventArgs zipStatusMessage =
                                    new PortalOperationStatusChangedEventArgs();
                                zipStatusMessage.Message = StringFormatter.Format(
                                    Strings.FileTransferPortalOperation_CompressingFileWithStatusCompleted,
                                    uploadFileName,
                                    Formatter.Format(percentComplete, NumberStyle.Percent, Formatter.CurrentCulture, 0, true));
                                zipStatusMessage.PercentComplete = percentComplete;
                                OnStatusChanged(zipStatusMessage);
                            }
                        }

                        // Each entry is closed before the next PutNextEntry; Finish then completes
                        // the archive before the stream is disposed.
                        zipOutputStream.CloseEntry();
                    }
                    zipOutputStream.Finish();
                }

                // Checked after the using block, so the output stream has been closed when the
                // size is read.
                FileInfo fileInformation = new FileInfo(ZipFile.OriginalString);
                if (!fileInformation.Exists)
                {
                    AbortOperation(new PortalOperationStatusChangedEventArgs
                    {
                        Message = Strings.FileTransferPortalOperation_CouldNotCompress,
                    });
                    return;
                }

                // Zips larger than 2^31 bytes (2 GB) are refused before any upload starts.
                if (fileInformation.Length > 2147483648)
                {
                    AbortOperation(new PortalOperationStatusChangedEventArgs
                    {
                        Message = Strings.FileTransferPortalOperation_FileTransferLessThen2GBSize,
                    });
                    return;
                }
            }
            catch (ZipException zipException)
            {
                // Every caught exception type gets the same message; only the attached exception
                // differs.
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = Strings.FileTransferPortalOperation_CouldNotCreateZIPFile,
                    Exception = zipException
                });
                return;
            }
            catch (InvalidOperationException invalidOperationException)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = Strings.FileTransferPortalOperation_CouldNotCreateZIPFile,
                    Exception = invalidOperationException
                });
                return;
            }
            catch (IOException ioException)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = Strings.FileTransferPortalOperation_CouldNotCreateZIPFile,
                    Exception = ioException
                });
                return;
            }
            catch (UnauthorizedAccessException unauthorizedAccessException)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = Strings.FileTransferPortalOperation_CouldNotCreateZIPFile,
                    Exception = unauthorizedAccessException
                });
                return;
            }
            catch (SecurityException secException)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = Strings.FileTransferPortalOperation_CouldNotCreateZIPFile,
                    Exception = secException
                });
                return;
            }
            catch (NotSupportedException notSupportedException)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = Strings.FileTransferPortalOperation_CouldNotCreateZIPFile,
                    Exception = notSupportedException
                });
                return;
            }

            // Reached only when the zip exists and is within the limit.
            InvokeNextStepAsync();
        }

        /// <summary>
        /// Starts the folder create POST. It does not advance itself;
        /// WebClient_UploadValuesCompleted does when the reply arrives.
        /// </summary>
        private void PortalCreateFolder()
        {
            OnStatusChanged(new PortalOperationStatusChangedEventArgs
            {
                Message = Strings.FileTransferPortalOperation_CreateFileTransferPortalFolder,
            });

            NameValueCollection queryCollection = CreateQueryStringCollection();
            // The subject becomes the folder name, so a name clash on the portal comes back as a
            // conflict that the values handler retries with a renamed subject.
            queryCollection["folderName"] = Subject;
            queryCollection["recipientUserId"] = ToPortalUserKey.ToString(CultureInfo.InvariantCulture);
            if (FileTransferType == FileTransferType.FileRequest)
            {
                // Only file requests send isRequest; sends leave the parameter out.
                queryCollection["isRequest"] = "true";
            }

            string queryUrl = Path.Combine(UriBase, "rest/easy_file_upload/v2/folders");
            try
            {
                // When credentials can't be set, the step returns without starting a request or
                // advancing.
                if (!SetWebClientCredential(WebClient.Headers))
                    return;

                // Asks the portal for XML, the format ParseCreateFolderResult reads.
                WebClient.Headers["Accept"] = "application/xml";
                // A null method lets WebClient use its default POST; the PortalCreateFolder token
                // travels as UserState so the completion handler can apply the conflict retry to
                // this call alone.
                WebClient.UploadValuesAsync(
                    new Uri(queryUrl),
                    null,
                    queryCollection,
                    "PortalCreateFolder"
                );
            }
            catch (WebException exception)
            {
                // Errors thrown while starting the call are reported here; errors from the request
                // itself arrive in the completion handler.
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = Strings.FileTransferPortalOperation_CouldNotConnectToServerCreateFileTransfer,
                    Exception = exception
                });
            }

        }

        /// <summary>
        /// Reads the folder id from the create reply, taken from the id attribute of the first
        /// Folder child of the root element. An empty reply, a missing id or XML that won't parse
        /// each abort, with the reply attached when there is one.
        /// </summary>
        private void ParseCreateFolderResult()
        {
            OnStatusChanged(new PortalOperationStatusChangedEventArgs
            {
                Message = Strings.FileTransferPortalOperation_AnalyzingCreateFileTranfer,
            });

            if (string.IsNullOrEmpty(ResultXml))
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = Strings.FileTransferPortalOperation_UnExpectedEmptyFolderCreated,
                });
                return;
            }

            try
            {
                XAttribute idAttribute =
                    (from idElement in XElement.Parse(ResultXml).Elements("Folder")
                        from attribute in idElement.Attributes()
                        where attribute.Name == "id"
                        select attribute).FirstOrDefault();
                if (idAttribute == null)
                {
                    AbortOperation(new PortalOperationStatusChangedEventArgs
                    {
                        Message = Strings.FileTransferPortalOperation_CouldNotDetermineFileTranferID,
                        AdditionalMessage = ResultXml
                    });

                    return;
                }

                // Invariant culture, so the id parses the same whatever the user's locale.
                PortalFileTransferId = Convert.ToInt32(idAttribute.Value, CultureInfo.InvariantCulture);
            }
            catch (XmlException parseException)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = Strings.FileTransferPortalOperation_CouldNotParseFolder,
                    Exception = parseException,
                    AdditionalMessage = ResultXml
                });
                return;
            }

            // The File_Transfer row is created only once the id is known, because the id is its
            // key.
            CreateCreateFolderRow();

            InvokeNextStepAsync();
        }

        /// <summary>
        /// Builds the single File_Transfer row; ParseUploadFileResult later finds it as Rows[0] and
        /// overwrites its count and size.
        /// </summary>
        private void CreateCreateFolderRow()
        {
            DataTable fileTransferTable = UpdateSet.Tables["File_Transfer"];
            DataRow fileTransferRow = fileTransferTable.NewRow();

            fileTransferRow.SetField(FileTransferEntity.Body, Body);
            fileTransferRow.SetField(FileTransferEntity.FileTransferKey, PortalFileTransferId);
            fileTransferRow.SetField(FileTransferEntity.FileTransferTypeKey, FileTransferType);
            fileTransferRow.SetField(FileTransferEntity.StaffContactKey, StaffContactKey);
            fileTransferRow.SetField(FileTransferEntity.StaffPortalUserKey, StaffPortalUserKey);
            fileTransferRow.SetField(FileTransferEntity.Subject, Subject);
            fileTransferRow.SetField(FileTransferEntity.ContactContactKey, ContactKey);
            if (OfContactKey != null)
            {
                fileTransferRow.SetField(FileTransferEntity.OfContactKey, OfContactKey.Value);
            }
            fileTransferRow.SetField(FileTransferEntity.ContactPortalUserKey, ToPortalUserKey);
            // A new transfer starts as WaitingForFiles with zero files and zero bytes, and a file
            // request keeps those values.
            fileTransferRow.SetField(FileTransferEntity.FileTransferStatusKey, FileTransferStatus.WaitingForFiles);
            fileTransferRow.SetField(FileTransferEntity.FileCount, 0);
            fileTransferRow.SetField(FileTransferEntity.TotalFileSize, 0);
            DateTime dateUtc = DateTime.UtcNow;
            // Expiry is 30 days ahead at midnight: a UtcNow of day D at 15:42 gives day D+30 at
            // 00:00, since only year, month and day are kept.
            DateTime defaultLastDate = dateUtc.AddDays(30);
            fileTransferRow.SetField(FileTransferEntity.ExpirationDateUtc, new DateTime(defaultLastDate.Year,
                defaultLastDate.Month, defaultLastDate.Day));
            fileTransferRow.SetField(FileTransferEntity.FileTransferCreateDateUtc, dateUtc);

            fileTransferTable.Rows.Add(fileTransferRow);
        }

        /// <summary>
        /// Turns the upload reply into one File_Transfer_File row per File element, each marked
        /// Uploaded with no signature required, and totals their sizes onto the File_Transfer row.
        /// </summary>
        private void ParseUploadFileResult()
        {
            OnStatusChanged(new PortalOperationStatusChangedEventArgs
            {
                Message = Strings.FileTransferPortalOperation_AnalyzingUploadFile,
            });

            if (string.IsNullOrEmpty(ResultXml))
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = Strings.FileTransferPortalOperation_UnExpectedEmptyUploadFileResult,
                });
                return;
            }

            try
            {
                // Each File element supplies an integer id attribute and Name and Size children.
                // The XML is parsed once when the query is built, but the projection runs again
                // for the foreach after Any.
                var fileResult = from fileElement in XElement.Parse(ResultXml).Elements("File")
                                 select new
                                 {
                                     FileKey = (int)fileElement.Attribute("id"),
                                     Name = (string)fileElement.Element("Name"),
                                     FileSize = (int)fileElement.Element("Size")
                                 };

                // A reply with no File elements aborts, so no transfer is saved without file rows.
                if (!fileResult.Any())
                {
                    AbortOperation(new PortalOperationStatusChangedEventArgs
                    {
                        Message = Strings.FileTransferPortalOperation_FilesUploadedWithWrongPortalServer,
                        AdditionalMessage = ResultXml
                    });
                    return;
                }

                DataTable fileTransferFileTable = UpdateSet.Tables["File_Transfer_File"];
                int totalFileSize = 0;
                foreach (var fileDetail in fileResult)
                {
                    DataRow fileTransferFileRow = fileTransferFileTable.NewRow();
                    fileTransferFileRow.SetField(FileTransferFileEntity.FileTransferKey, PortalFileTransferId);
                    fileTransferFileRow.SetField(FileTransferFileEntity.FileTransferFileKey, fileDetail.FileKey);
                    fileTransferFileRow.SetField(FileTransferFileStatusEntity.FileTransferFileStatusKey, FileTransferFileStatus.Uploaded);
                    fileTransferFileRow.SetField(FileTransferFileEntity.FileName, fileDetail.Name);
                    fileTransferFileRow.SetField(FileTransferFileEntity.FileTransferFileSignatureStatusKey, FileTransferFileSignatureStatus.NotRequired);
                    fileTransferFileRow.SetField(FileTransferFileEntity.FileSize, fileDetail.FileSize);
                    fileTransferFileTable.Rows.Add(fileTransferFileRow);

                    // Sizes are summed as int; for example, files of 1200 and 800 bytes give
                    // TotalFileSize 2000 and FileCount 2.
                    totalFileSize = totalFileSize + fileDetail.FileSize;
                }

                // Rows[0] is the row added by CreateCreateFolderRow.
                DataRow fileTransferRow = UpdateSet.Tables["File_Transfer"].Rows[0];
                fileTransferRow.SetField(FileTransferEntity.TotalFileSize, totalFileSize);
                fileTransferRow.SetField(FileTransferEntity.FileCount, fileTransferFileTable.Rows.Count);
            }
            catch (XmlException parseException)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = Strings.FileTransferPortalOperation_CouldNotParseUploadFileResults,
                    Exception = parseException,
                    AdditionalMessage = ResultXml
                });
                return;
            }

            InvokeNextStepAsync();
        }

        /// <summary>
        /// Posts the zip to the folder's files endpoint. UploadFile blocks and leaves the reply in
        /// ResultXml, so success advances straight to ParseUploadFileResult.
        /// </summary>
        private void PortalUploadFile()
        {
            OnStatusChanged(new PortalOperationStatusChangedEventArgs
            {
                Message = Strings.FileTransferPortalOperation_SendingFiles,
            });

            string url = Path.Combine(UriBase,
                StringFormatter.Format("rest/easy_file_upload/v2/folders/{0}/files/",
                    PortalFileTransferId.ToString(CultureInfo.InvariantCulture)));

            // On false, UploadFile has already called AbortOperation or, on cancel,
            // InvokeNextStepAsync, so nothing more is done here.
            if (UploadFile(url, ZipFile.LocalPath))
            {
                InvokeNextStepAsync();
            }
        }

        /// <summary>
        /// Sends the file as a hand-built multipart/form-data POST on its own HttpWebRequest
        /// instead of the shared WebClient, reporting percent sent per 4 KB chunk, then reads the
        /// reply synchronously into ResultXml. Returns true only after the reply is read; every
        /// caught error aborts and returns false.
        /// </summary>
        private bool UploadFile([NotNull]string url, [NotNull]string file)
        {
            try
            {
                FileInfo fileInfo = new FileInfo(file);
                long totalToReceive = fileInfo.Length;

                // The boundary is the GUID's 32 hex digits followed by the current tick count in
                // hex.
                String boundary = Guid.NewGuid().ToString("N", CultureInfo.InvariantCulture)
                                  + DateTime.Now.Ticks.ToString("x", CultureInfo.InvariantCulture);

                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(url);
                httpWebRequest.ContentType = "multipart/form-data; boundary=" + boundary;
                httpWebRequest.Method = "POST";
                httpWebRequest.SendChunked = true;
                httpWebRequest.Accept = "application/xml";
                httpWebRequest.KeepAlive = true;
                httpWebRequest.PreAuthenticate = true;
                // With write buffering off, the written bytes are not collected in memory before
                // sending; the maximum timeouts leave long uploads without a practical time limit.
                httpWebRequest.AllowWriteStreamBuffering = false;
                httpWebRequest.ContentLength = totalToReceive;
                httpWebRequest.Timeout=Int32.MaxValue;
                httpWebRequest.ReadWriteTimeout= Int32.MaxValue;

                // Credentials go onto this request's own headers, since it doesn't use the
                // WebClient.
                if (!SetWebClientCredential(httpWebRequest.Headers))
                    return false;

                //Start upload
                using (Stream requestStream = httpWebRequest.GetRequestStream())
                {
                    // Closing boundary written after the file bytes: CRLF, two dashes, the
                    // boundary, two dashes.
                    const string headerTemplate = "\r\n--{0}--";

                    StringBuilder stringBuilder = new StringBuilder();
                    // Preamble: a blank line, the opening boundary, part headers naming field
                    // file1 with file name file1.zip, then the blank line that ends the part
                    // headers.
                    stringBuilder.AppendLine();
                    stringBuilder.AppendLine("--" + boundary);
                    stringBuilder.AppendLine("content-disposition: form-data; name=\"file1\"; filename=\"file1.zip\"");
                    stringBuilder.AppendLine("content-type: binary");
                    stringBuilder.AppendLine();

                    //Write body
                    string bodyMessage = stringBuilder.ToString();
                    byte[] body = Encoding.ASCII.GetBytes(bodyMessage);
                    requestStream.Write(body, 0, body.Length);

                    long totalSent = 0;
                    using (FileStream uploadFileStream = new FileStream(file, FileMode.Open, FileAccess.Read))
                    {
                        byte[] buffer = new byte[4096];
                        int bytesRead;
                        while ((bytesRead = uploadFileStream.Read(buffer, 0, buffer.Length)) != 0)
                        {
                            // On cancel the method advances the chain itself and returns false, so
                            // PortalUploadFile does not advance a second time.
                            if (UserCanceled)
                            {
                                InvokeNextStepAsync();
                                return false;
                            }

                            totalSent += bytesRead;
                            requestStream.Write(buffer, 0, bytesRead);
                            // Percent of file bytes sent, for example 4096 of 16384 gives 25; the
                            // multipart header and footer bytes are not counted.
                            int percentage =
                                Convert.ToInt32(Convert.ToDouble(totalSent)/Convert.ToDouble(totalToReceive)*100);
                            OnStatusChanged(new PortalOperationStatusChangedEventArgs
                            {
                                Message = StringFormatter.Format(
                                    Strings.FileTransferPortalOperation_StatusOfSendingFiles,
                                    Formatter.Format(percentage, NumberStyle.Percent, Formatter.CurrentCulture, 0, true)),
                                PercentComplete = percentage
                            });
                        }
                        uploadFileStream.Close();
                    }

                    //Append an end to the message
                    string footerMessage = StringFormatter.Format(headerTemplate, boundary);
                    var footer = Encoding.ASCII.GetBytes(footerMessage);
                    requestStream.Write(footer, 0, footer.Length);
                    requestStream.Close();

                    OnStatusChanged(new PortalOperationStatusChangedEventArgs
                    {
                        Message = Strings.FileTransferPortalOperation_FileVerficationWaiting,
                    });

                    // GetResponse blocks until the server answers the upload.
                    using (WebResponse response = httpWebRequest.GetResponse())
                    {
                        using (var responseStream = response.GetResponseStream())
                        {
                            if (responseStream == null)
                            {
                                // A null response stream becomes an IOException so the IOException
                                // handler below aborts as for other I/O errors.
                                throw new IOException(Strings.FileTransferPortalOperation_CouldNotGetFileUploadResponse);
                            }
                            StreamReader reader = new StreamReader(responseStream);
                            // Overwrites the folder reply with the upload reply that
                            // ParseUploadFileResult reads next.
                            ResultXml = reader.ReadToEnd();
                            OnStatusChanged(new PortalOperationStatusChangedEventArgs
                            {
                                Message = Strings.FileTransferPortalOperation_FilesSendSuccessfully
                            });
                            return true;
                        }
                    }
                }
            }
            catch (WebException webException)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = Strings.FileTransferPortalOperation_CouldNotSendFiles,
                    Exception = webException
                });
                return false;
            }
            catch (SecurityException securityException)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = Strings.FileTransferPortalOperation_CouldNotSendFiles,
                    Exception = securityException
                });
                return false;
            }
            catch (ProtocolViolationException violationException)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = Strings.FileTransferPortalOperation_CouldNotSendFiles,
                    Exception = violationException
                });
                return false;
            }
            catch (IOException ioException)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = Strings.FileTransferPortalOperation_CouldNotSendFiles,
                    Exception = ioException
                });
                return false;
            }
            catch (UnauthorizedAccessException authorizedAccessException)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = Strings.FileTransferPortalOperation_CouldNotSendFiles,
                    Exception = authorizedAccessException
                });
                return false;
            }
            catch (InvalidOperationException invalidOperationException)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = Strings.FileTransferPortalOperation_CouldNotSendFiles,
                    Exception = invalidOperationException
                });
                return false;
            }
            catch (OutOfMemoryException memoryException)
            {
                // Running out of memory gets its own message about file size; all other caught
                // errors share the generic send failure message.
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = Strings.FileTransferPortalOperation_FileIsTooLargeCouldNotSendFile,
                    Exception = memoryException
                });
                return false;
            }
            catch (NotSupportedException notSupportedException)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = Strings.FileTransferPortalOperation_CouldNotSendFiles,
                    Exception = notSupportedException
                });
                return false;
            }
        }

        /// <summary>
        /// Posts the subject and body as a message to the recipient on the folder. The reply comes
        /// back through WebClient_UploadValuesCompleted under the PortalCreateMessage token, so a
        /// conflict here is not retried.
        /// </summary>
        private void PortalCreateMessage()
        {
            OnStatusChanged(new PortalOperationStatusChangedEventArgs
            {
                Message = Strings.FileTransferPortalOperation_FinalizingFileTransfer
            });

            string url = Path.Combine(UriBase,
                StringFormatter.Format("rest/easy_file_upload/v2/folders/{0}/users/{1}/message/",
                    PortalFileTransferId.ToString(CultureInfo.InvariantCulture),
                    ToPortalUserKey.ToString(CultureInfo.InvariantCulture)));

            NameValueCollection queryCollection = CreateQueryStringCollection();
            queryCollection["subject"] = Subject;
            queryCollection["body"] = Body;
            // portalOnly is the inverse of BodyInEmail: true becomes the string False and false
            // becomes True.
            queryCollection["portalOnly"] = (!BodyInEmail).ToString(CultureInfo.InvariantCulture);

            WebClient.Headers["Accept"] = "application/xml";

            WebClient.UploadValuesAsync(new Uri(url), "POST", queryCollection, "PortalCreateMessage");
        }

        /// <summary>
        /// Marks the rows of files flagged for signature as Required and posts their server file
        /// ids as a form body; it depends on ParseUploadFileResult having created those rows.
        /// </summary>
        private void PortalUploadSignatureRequests()
        {
            OnStatusChanged(new PortalOperationStatusChangedEventArgs
            {
                Message = Strings.FileTransferPortalOperation_SendingSignatureRequests
            });

            Uri uri =
                new Uri(Path.Combine(UriBase,
                    StringFormatter.Format("rest/easy_file_upload/v2/folders/{0}/require-signatures",
                        PortalFileTransferId.ToString(CultureInfo.InvariantCulture))));

            DataTable fileTransferFileTable = UpdateSet.Tables["File_Transfer_File"];
            // Making FileName the primary key lets Rows.Find look rows up by the tuple's upload
            // name, and it requires the names already in the table to be unique and not null.
            fileTransferFileTable.PrimaryKey = new[]
                {
                    fileTransferFileTable
                        .Columns[FileTransferFileEntity.FileName]
                };

            StringBuilder queryStringBuilder = new StringBuilder();
            foreach (Tuple<Uri, string, bool> fileInfo in Files)
            {
                if (fileInfo.Item3)
                {
                    // Each flagged upload name must match a Name from the upload reply, because
                    // the row found here is used directly.
                    DataRow fileTransferFileRow = fileTransferFileTable.Rows.Find(fileInfo.Item2);
                    fileTransferFileRow.SetField(
                        FileTransferFileEntity.FileTransferFileSignatureStatusKey,
                        FileTransferFileSignatureStatus.Required);

                    string fileTransferFileKey =
                        fileTransferFileRow.Field<int>(FileTransferFileEntity.FileTransferFileKey)
                            .ToString(CultureInfo.InvariantCulture);
                    // For file keys 12 and 15 this builds
                    // &requireSignature[]=12&requireSignature[]=15; only the key is URL-encoded.
                    queryStringBuilder.Append(
                        StringFormatter.Format("&requireSignature[]={0}",
                            HttpUtility.UrlEncode(fileTransferFileKey)));
                }
            }

            // With no flagged files the body stays empty, and the POST is still sent, so the chain
            // goes on through the string handler.
            if (queryStringBuilder.Length > 0)
            {
                // remove the leading & from the string so 
                // it can be posted in request body for upload. 
                queryStringBuilder.Remove(0, 1);
            }

            WebClient.Headers.Add("Charset", "text/html; charset=UTF-8");
            // The body is form-encoded, so the content type says so.
            WebClient.Headers.Add("Content-Type", "application/x-www-form-urlencoded");
            // Completion is reported through WebClient_UploadStringCompleted, which advances to
            // PortalCreateMessage.
            WebClient.UploadStringAsync(uri, "POST", queryStringBuilder.ToString(), "PortalUploadSignatureRequests");
        }

        private void ParseCreateMessageResult()
        {
            // Result to this call is just the message key, which we don't need for this scenario.
            InvokeNextStepAsync();
        }

        /// <summary>
        /// Passes the File_Transfer row and its file rows to UpdateStep in one DataSet; this method
        /// does not call InvokeNextStepAsync itself.
        /// </summary>
        private void CommitDatabaseRows()
        {
            OnStatusChanged(new PortalOperationStatusChangedEventArgs
            {
                Message = Strings.FileTransferPortalOperation_LoadingFileTranfer,
            });

            UpdateStep(UpdateSet);
        }

        /// <summary>
        /// Last step: reports success and does not advance further.
        /// </summary>
        private void Complete()
        {
            OnStatusChanged(new PortalOperationStatusChangedEventArgs
            {
                Message = Strings.FileTransferPortalOperation_FileTranferSent,
                Success = true
            });
        }

        #endregion

        /// <summary>
        /// Tries to add a sequence number to the subject to avoid the duplicate subject name
        /// on portal. The server expects the subject value as 
        /// indexing a postfix or prefix subject name with a parenthesis and a number
        /// </summary>
        private void DisambiguateSubject()
        {
            // Format string taking the base subject and the sequence number as its two arguments.
            string sequencePrefix = IntegrationStrings.FileTransferPortalOperation_Subject;

            // After the first rename, cuts the subject before its last '(' and drops one more
            // character; for example "Tax (2)" has its last '(' at index 4, so Substring(0, 3)
            // gives "Tax".
            if (PortalCreateFolderRetryCount != 1)
                Subject = Subject.Substring(0, Subject.LastIndexOf('(') - 1);

            // On the first conflict the count goes from 1 to 2, so the first renamed subject
            // carries 2.
            PortalCreateFolderRetryCount++;
            Subject = StringFormatter.Format(sequencePrefix, Subject, Formatter.FormatInteger(PortalCreateFolderRetryCount));    
        }

        /// <summary>
        /// Runs as a chain step and from Dispose. Each path is checked before deleting, so it does
        /// nothing when no folder or zip was made; the zip sits inside the temporary folder, so the
        /// second check usually finds it gone.
        /// </summary>
        private void DeleteTemporaryFiles()
        {
            string temporaryDirectory = TemporaryDirectory;
            if (!String.IsNullOrEmpty(temporaryDirectory) && Directory.Exists(temporaryDirectory))
                DeleteDirectory(temporaryDirectory);

            Uri zipFile = ZipFile;
            if (zipFile == null)
                return;

            if (!String.IsNullOrEmpty(zipFile.OriginalString) && File.Exists(zipFile.OriginalString))
                DeleteFile(zipFile.OriginalString);
        }

        /// <summary>
        /// Runs base disposal first, then, if not yet done for this instance, detaches the three
        /// WebClient handlers and removes temporary files.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (_disposed)
                return;

            WebClient.UploadProgressChanged -= WebClient_UploadProgressChanged;
            WebClient.UploadValuesCompleted -= WebClient_UploadValuesCompleted;
            WebClient.UploadStringCompleted -= WebClient_UploadStringCompleted;

            DeleteTemporaryFiles();
            _disposed = true;
            Dispose();
        }
        #endregion
    }
}
