/*
 * Opens sessions against the DraleRen services and wraps each document, folder and client call so
 * that failures come back in one shape. The static constructor runs once per process. It fixes the
 * service address for the brand and one program-instance Guid that every session shares.
 * CreateSession builds a Security service from the stored token, retrying on some web failures,
 * and each workflow method then runs one service call through PerformSolbenorMethod. That helper
 * turns any exception into a RestServiceException, which most methods return inside a
 * DraleRenResult. The Clients, Processes, Documents and Folders helpers are created on first use,
 * all around the session's single Security.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Authentication;
using System.Text;
using TelveTro.Common;
using TelveTro.Common.Log;
using TelveTro.Common.WebService.RestServices;
using JetBrains.Annotations;
using DraleRen;
using DraleRen.MelvabexCore;
using DraleRen.CoreServices;
using DraleRen.DocumentsServices;
using DraleRen.DTOs.CoreServices.Responses;
using DraleRen.DTOs.DocumentsServices.Enumerations;
using DraleRen.DTOs.DocumentsServices.Responses;
using DraleRen.DTOs.SecurityServices.Responses;
using DraleRen.SecurityServices;
using CyvaVio.Authenticator.Desktop;

namespace TelveTro.Practice.Integration.SolbenorDocs
{
    #region DraleRenSession

    /// <summary>
    /// A session is a Security service plus lazily built helpers around it. Only CreateSession can
    /// produce one, because the constructor is private.
    /// </summary>
    public class DraleRenSession
    {
        /// <summary>
        /// Public, settable length limits for callers that build folder and file names. Nothing in
        /// this class checks names against them.
        /// </summary>
        public static int FolderLevel1NameMaxLength = 100;
        public static int FolderLevel2NameMaxLength = 150;
        public static int FileNameMaxLength = 255;

        /// <summary>
        /// CreateSession treats this status exactly like 401 Unauthorized, so an expired password
        /// becomes Rejected instead of being retried.
        /// </summary>
        public const HttpStatusCode NonstandardStatusCodeForExpiredPassword = (HttpStatusCode)419;

        /// <summary>
        /// Set once by the constructor. Every service helper below is built around this same
        /// instance, so they all share its token.
        /// </summary>
        private readonly Security _securityService;

        /// <summary>
        /// Each of these stays null until its property is first read, and is then reused for the
        /// session's lifetime.
        /// </summary>
        private Clients _clientsService;
        private Processes _processesService;
        private Documents _documentsService;
        private Folders _foldersService;

        /// <summary>
        /// Assigned only in the static constructor and passed to every CreateSecurityService call.
        /// Every session in the process therefore presents the same id.
        /// </summary>
        private static readonly Guid _pcidForProgramInstance;

        #region Current architectural constraint: only one client gets to use DraleRen at a time

        static DraleRenSession()
        {
            // The brand picks the service address before any session exists; InitializeSolbenor sets
            // a static address, so every session in the process uses the same one.
            if (BrandManager.BrandId == "DT")
            {
                InitializeSolbenor(PracticeSchema.PracticeAppConfigFile.SolbenorWebServiceCAUrl);
            }
            else if (BrandManager.BrandId == "DPM")
            {
                InitializeSolbenor(PracticeSchema.PracticeAppConfigFile.SolbenorWebServiceUKUrl);
            }
            else
            {
                InitializeSolbenor(PracticeSchema.PracticeAppConfigFile.SolbenorWebServiceUrl);
            }

            // The Guid is made after the address is set, but neither step depends on the other.
            _pcidForProgramInstance = Guid.NewGuid();
        }

        private DraleRenSession(Security securityService)
        {
            _securityService = securityService;
        }

        /// <summary>
        /// Builds log and error text that still shows missing values. A null or empty separator
        /// falls back to ", ", a null part becomes "(null)" and an empty part becomes "(empty)".
        /// For example, JoinSafely(" ", "AddDocument", null, "") gives "AddDocument (null)
        /// (empty)". Every part appends non-empty text, so the separator appears between each pair
        /// of parts.
        /// </summary>
        private static string JoinSafely(string separator, params string[] parts)
        {
            StringBuilder sb = new StringBuilder();
            string theSeparator = String.IsNullOrEmpty(separator) ? ", " : separator;

            foreach (string part in parts)
            {
                //make sure we always have a separator between the rows;
                if (sb.Length > 0)
                {
                    sb.Append(theSeparator);
                }

                if (!String.IsNullOrEmpty(part))
                {
                    sb.Append(part);
                }
                else
                {
                    if (part == null)
                    {
                        sb.Append("(null)");
                    }
                    else
                    {
                        sb.Append("(empty)");
                    }
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Directory separators are not in GetInvalidPathChars, so a nested name such as "1 -
        /// Supplied Data/2021" can pass here. A null folderName throws on ToCharArray.
        /// </summary>
        public static  bool FolderContainsIllegalCharacters(string folderName)
        {
            return new string(Path.GetInvalidPathChars()).IndexOfAny(folderName.ToCharArray()) != -1;
        }

        /// <summary>
        /// Unlike the folder check, GetInvalidFileNameChars includes the directory separators. A
        /// name such as "a/b" is therefore reported as illegal.
        /// </summary>
        public static bool FilenameContainsIllegalCharacters(string fileName)
        {
            return new string(Path.GetInvalidFileNameChars()).IndexOfAny(fileName.ToCharArray()) != -1;
        }

        /// <summary>
        /// Reads only the license flag, with no call to the service, so true does not mean a login
        /// will succeed.
        /// </summary>
        public static bool IsDraleRenAvailable()
        {
            return HasDraleRenBeenActivated();
        }
        #endregion

        /// <summary>
        /// The second id is always passed as null and the token comes from
        /// Configure.GetSolbenorToken(false). Any exception from CreateSecurityService propagates
        /// to CreateSession, which decides whether to retry.
        /// </summary>
        private static DraleRenSession CreateSessionCore()
        {        
            Guid? pcid = null;
            string solbenorToken = Configure.GetSolbenorToken(false);
            Security securityService = Security.CreateSecurityService(_pcidForProgramInstance, pcid, solbenorToken);
            return new DraleRenSession(securityService);
        }

        private static void InitializeSolbenor(string address)
        {
            // This is a static address on MelvabexConsumer, so changing it affects every consumer
            // in the process, not just one session.
            MelvabexConsumer.Address = address;
        }

        [NotNull]
        public static DraleRenSessionCreateResult CreateSession()
        {
            // Up to ten attempts with no delay between them. Only a MelvaBexWebException whose
            // status is neither 401 nor 419 is logged and retried. AuthenticationException and
            // 401/419 return Rejected at once, and other exception types escape the loop. Ten
            // straight web failures give Error with a null session.
            const int maxtries = 10;
            for (int attempt = 0; attempt < maxtries; attempt++)
            {
                try
                {
                    DraleRenSession createdSession = CreateSessionCore();
                    return new DraleRenSessionCreateResult(DraleRenSessionCreateResult.ResultType.Success, createdSession);
                }
                catch (AuthenticationException)
                {
                    return new DraleRenSessionCreateResult(DraleRenSessionCreateResult.ResultType.Rejected, null);
                }
                catch (MelvaBexWebException e)
                {
                    // The status code of an inner UsefulHttpRequestException takes precedence over
                    // the outer exception's own status.
                    var innerHttp = e.InnerException as UsefulHttpRequestException;
                    HttpStatusCode code = innerHttp != null ? innerHttp.StatusCode : e.HttpStatusCode;

                    if (code == HttpStatusCode.Unauthorized || code == NonstandardStatusCodeForExpiredPassword)
                    {
                        return new DraleRenSessionCreateResult(DraleRenSessionCreateResult.ResultType.Rejected, null);
                    }

                    TelveTro.Common.Log.Logger.Error("Error logging into DraleRen: " + e.Message);
                }
            }

            return new DraleRenSessionCreateResult(DraleRenSessionCreateResult.ResultType.Error, null);
        }

        private static bool HasDraleRenBeenActivated()
        {
            return PracticeSchema.ServiceManager.CurrentDataService.License.IsDraleRenEnabled;
        }

        #region Workflow Methods

        /// <summary>
        /// Throws ArgumentException for a null or empty clientId. Service failures are not caught
        /// here and reach the caller as RestServiceException. The result is the Id of the first
        /// client whose Code equals clientId exactly (case-sensitive), or null.
        /// </summary>
        public string FindClient(string clientId)
        {
            if (String.IsNullOrEmpty(clientId))
            {
                throw new ArgumentException("clientId");
            }

            List<ClientWithExpansionV3Dto> res = null;
            SessionBindings bindings = null;

            string description = "FindClient " + clientId;

            PerformSolbenorMethod(description, delegate
            {
                // The bindings must be fetched first, because the next call reads CompanyId from
                // their ApplicationConfiguration.
                bindings = Security.GetSessionBindings();
            } );
            
            PerformSolbenorMethod(description, delegate 
            {
                // If GetClients returns anything other than a List of this type, the "as" cast
                // yields null, and the method reports that no client was found.
                res = Clients.GetClients(bindings.ApplicationConfiguration["CompanyId"], clientId) as List<ClientWithExpansionV3Dto>;
            /* Leave GetClients deprecated (vs moving to GetClientsWithPagination)
             * due to acceptance of small risk in the near time and desire to avoid increasing
             * complexity by moving to GetClientsWithPagination().  We may not find client unless
             * the unfiltered result set is sized below the limit returned by the web service (100),
             * however relevance of client fetching pagination is negligible for use cases impacted
             * by this change in the near term. */
            } );

            if (res == null || res.Count == 0)
            {
                return null;
            }

            ClientWithExpansionV3Dto client = res.Find(delegate(ClientWithExpansionV3Dto c) { return c.Code == clientId; });
            return client != null ? client.Id : null;
        }

        /// <summary>
        /// Failures come back in DraleRenResult.Exception instead of being thrown. A
        /// RestServiceException is returned as-is; anything else is logged and wrapped. On success,
        /// Data holds the UploadClientDocumentV2ResponseDto from ClientUpload.
        /// </summary>
        public DraleRenResult FindOrCreateCPF(string clientName, string clientId, string projectName, string folderName, string entityType, string nationalIdentityKind, string nationalIdentity, string emailAddress)
        {
            UploadClientDocumentV2ResponseDto res = new UploadClientDocumentV2ResponseDto();
            string description = JoinSafely(" ", "FindOrCreateCPF", clientId, projectName, folderName);

            try
            {
                PerformSolbenorMethod(description, delegate
                {
                    res = Processes.ClientUpload(clientName, clientId, projectName, folderName, null, null, 1900, ProjectProductTypes.Tax, entityType, nationalIdentityKind, nationalIdentity, emailAddress);
                });
            }
            catch (RestServiceException ex)
            {
                return new DraleRenResult { Exception = ex };
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new DraleRenResult { Exception = new RestServiceException(ex.Message) };
            }

            return new DraleRenResult {Data = res};
        }

        /// <summary>
        /// Same flow as the overload above, but without name, entity type, identity or email. Here
        /// the description is built inside the try.
        /// </summary>
        public DraleRenResult FindOrCreateCPF(string clientId, string projectName, string folderName)
        {
            UploadClientDocumentV2ResponseDto res = new UploadClientDocumentV2ResponseDto();
            try
            {
                string description = JoinSafely(" ", "FindOrCreateCPF", clientId, projectName, folderName);
                PerformSolbenorMethod(description, delegate
                {
                    res = Processes.ClientUpload(clientId, projectName, folderName, null, null, 1900, ProjectProductTypes.Tax);
                });
            }
            catch (RestServiceException ex)
            {
                return new DraleRenResult { Exception = ex };
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new DraleRenResult { Exception = new RestServiceException(ex.Message) };
            }

            return new DraleRenResult { Data = res };
        }

        /// <summary>
        /// Two steps: ClientUpload with entity "INDIVIDUAL" and identity kind "US-SSN" (identity
        /// and email null), then AddDocument into the returned container. An upload failure returns
        /// its RestServiceException. Otherwise AddDocument's own result, success or failure, is
        /// returned unchanged.
        /// </summary>
        public DraleRenResult FindOrCreateCPFThenAddDocument(string clientName, string clientId, string projectName, string folderName, string fileName, string filePath)
        {
            string description = JoinSafely(" ", "FindOrCreateCPFTheAddDoc", clientId, projectName, folderName, filePath, fileName);

            try
            {
                // The container type stays "folders" even when the id chosen below is the project
                // id.
                string containerType = "folders";
                UploadClientDocumentV2ResponseDto res = null;

                try
                {
                    PerformSolbenorMethod(description, delegate {res = Processes.ClientUpload(clientName, clientId, projectName, folderName, null, null, 1900, ProjectProductTypes.Tax, "INDIVIDUAL", "US-SSN", null, null); });
                }
                catch (RestServiceException ex)
                {
                    return new DraleRenResult { Exception = ex, Data = null };
                }

                // The folder id wins when present. For example, FolderId null and ProjectId "P1"
                // gives "P1". If ClientUpload returned null, this line throws, and the outer catch
                // logs and wraps the error.
                string containerId = res.FolderId ?? res.ProjectId;
                
                return AddDocument(containerType, containerId, fileName, filePath);
            }          
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new DraleRenResult { Exception = new RestServiceException(ex.Message) };
            }                      
        }

        /// <summary>
        /// On success, Data holds the Document returned by the service. Failures follow the same
        /// Exception pattern as FindOrCreateCPF.
        /// </summary>
        public DraleRenResult AddDocument(string containerType, string containerId, string name, string filePath)
        {
            string description = JoinSafely(" ", "AddDocument", containerType, containerId, name, filePath);
            Document res = null;

            try
            {
                PerformSolbenorMethod(description, delegate
                {
                    res = Documents.AddDocument(containerType, containerId, name, filePath);
                });
            }
            catch (RestServiceException ex)
            {
                return new DraleRenResult { Exception = ex };
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new DraleRenResult { Exception = new RestServiceException(ex.Message) };
            }

            return new DraleRenResult { Data = res };
        }

        public DraleRenResult UpdateDocument(string containerType, string containerId, string documentId, string fileName, string filePath)
        {
            // The description leaves out documentId, so error messages from this call do not
            // identify which document was being replaced.
            string description = JoinSafely(" ", "UpdateDocument", containerType, containerId, fileName, filePath);           
            Document res = null;

            try
            {
                PerformSolbenorMethod(description, delegate
                {
                    res = Documents.UpdateDocument(containerType, containerId, documentId, fileName, filePath);
                });
            }
            catch (RestServiceException ex)
            {
                return new DraleRenResult { Exception = ex };
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new DraleRenResult { Exception = new RestServiceException(ex.Message) };
            }

            return new DraleRenResult { Data = res };
        }

        /// <summary>
        /// A RestServiceException is swallowed and false is returned, so callers cannot tell "not
        /// found" apart from a failed call.
        /// </summary>
        public bool DocumentExists(string containerType, string containerId, string name)
        {
            string description = JoinSafely(" ", "DocumentExists", containerType, containerId, name);           
            bool res = false;

            try
            {
                PerformSolbenorMethod(description, delegate
                {
                    // This should be a single name as we are only searching for one name, but we gave it the list anyway.
                    res = Documents.DocumentExists(containerType, containerId, new List<string> {name});
                });
            }
            catch (RestServiceException)
            {
            }

            return res;
        }

        /// <summary>
        /// On success, Data carries whatever string Documents.GetIdIfDocumentExists returned for
        /// the name.
        /// </summary>
        public DraleRenResult GetIdIfDocumentExists(string containerType, string containerId, string name)
        {
            string description = JoinSafely(" ", "GetIdIfDocumentExists", containerType, containerId, name);
            string documentId = null;

            try
            {
                PerformSolbenorMethod(description, delegate
                {
                    documentId = Documents.GetIdIfDocumentExists(containerType, containerId, name);
                });
            }
            catch (RestServiceException ex)
            {
                return new DraleRenResult { Exception = ex };
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new DraleRenResult { Exception = new RestServiceException(ex.Message) };
            }

            return new DraleRenResult { Data = documentId };
        }

        /// <summary>
        /// Returns null when the call fails, because the RestServiceException is swallowed. Callers
        /// should check for null before enumerating.
        /// </summary>
        public IEnumerable<Folder> GetFolders()
        {
            IEnumerable<Folder> folders = null;

            try {
                PerformSolbenorMethod("GetFolders", delegate {
                    folders = Folders.GetFolders();
                });
            }
            catch (RestServiceException) {
            }

            return folders;
        }

        /// <summary>
        /// Returns null on a failed call, the same way GetFolders does. No error details reach the
        /// caller.
        /// </summary>
        public Folder AddFolder(string containerType, string containerId, string folderName)
        {

            string description = JoinSafely(" ", "AddFolder", containerType, containerId, folderName);
            Folder res = null;
            try
            {
                PerformSolbenorMethod(description, delegate
                {
                 res = Folders.AddFolder(containerType, containerId, folderName);
                });
            }
            catch (RestServiceException)
            {
            }
            return res;
        }

        /// <summary>
        /// Determines whether a folder exists.
        /// </summary>
        /// <param name="containerType">Either "companies" or "folders".</param>
        /// <param name="containerId">If containerType is "companies", containerId is the Client Company ID (200000039040)"; if containerType is "folders", containerId is the folder ID (5155610).</param>
        /// <param name="folderName">The full path to the folder (example: 1 - Supplied Data/1 - Tax Records/1 - Fed/2021).</param>
        /// <returns></returns>
        public DraleRenResult FolderExists(string containerType, string containerId, string folderName)
        {
            string description = JoinSafely(" ", "FolderExists", containerType, containerId, folderName);
            ExistsJson res = null;

            try
            {
                PerformSolbenorMethod(description, delegate
                {
                    // Only one name is sent, so only the first ExistsJson in the reply is used.
                    res = Folders.FolderExists(containerType, containerId, new List<string> { folderName }).FirstOrDefault();
                });
            }
            catch (RestServiceException ex)
            {
                return new DraleRenResult { Exception = ex };
            }

            // Data is the folder id when the service reports that the folder exists, otherwise
            // null.
            return new DraleRenResult { Data = res.Exists ? res.Id : null };
        }
        #region workflow properties        

        /// <summary>
        /// Asks Security on every read, with no caching. Callers use this to decide whether to
        /// replace the session.
        /// </summary>
        public bool IsStillValid
        {
            get
            {
                return Security.CurrentTokenIsValid();
            }
        }

        #endregion
        #endregion

        #region mechanism methods

        /// <summary>
        /// Runs one service call and converts every failure into RestServiceException. A
        /// MelvaBexWebException wrapping a UsefulHttpRequestException becomes "Error " +
        /// description plus the response status code. For example, a 404 during "AddDocument
        /// folders 12 a.pdf" yields "Error AddDocument folders 12 a.pdf" with 404. Other web
        /// exceptions keep only their message, and any other exception is rethrown the same way.
        /// </summary>
        private static void PerformSolbenorMethod(string description, Action solbenorFunction)
        {
            try
            {
                solbenorFunction();
            }
            catch (MelvaBexWebException web)
            {
                var draleRenException = web.InnerException as UsefulHttpRequestException;
                if (draleRenException == null)
                {
                    throw new RestServiceException(web.Message);
                }

                throw new RestServiceException("Error " + description, null, draleRenException.RelatedHttpResponse.StatusCode);
            }
            catch (Exception ex)
            {
                throw new RestServiceException(ex.Message);
            }
        }

        #endregion

        #region Workflow Properties

        /// <summary>
        /// Every helper below is built from this property, so all of them use the token held by
        /// this session.
        /// </summary>
        private Security Security
        {
            get { return _securityService; }
        }

        private Clients Clients
        {
            get
            {
                // The helper is created on first access and then reused. Processes, Documents and
                // Folders follow the same pattern.
                if (_clientsService == null)
                {
                    _clientsService = new Clients(Security);
                }

                return _clientsService;
            }
        }
        private Processes Processes
        {
            get
            {
                if (_processesService == null)
                {
                    _processesService = new Processes(Security);
                }

                return _processesService;
            }
        }

        private Documents Documents
        {
            get
            {
                if (_documentsService == null)
                {
                    _documentsService = new Documents(Security);
                }

                return _documentsService;
            }
        }

        private Folders Folders
        {
            get
            {
                if (_foldersService == null)
                {
                    _foldersService = new Folders(Security);
                }

                return _foldersService;
            }
        }
        #endregion

        #region helpers

        /// <summary>
        /// Formats a date as MM-dd-yyyy with zero-padded month and day. For example, 7 March 2021
        /// gives "03-07-2021". A null date gives an empty string, and the year is not padded.
        /// </summary>
        public static string GetSolbenorStringFromDate(DateTime? date)
        {
            string solbenorString = string.Empty;

            if (date == null)
            {
                return solbenorString;
            }

            if (date.Value.Month < 10)
            {
                solbenorString += "0";
            }

            solbenorString += InvariantCulture.ToString(date.Value.Month) + "-";

            if (date.Value.Day < 10)
            {
                solbenorString += "0";
            }

            solbenorString += InvariantCulture.ToString(date.Value.Day) + "-";

            solbenorString += InvariantCulture.ToString(date.Value.Year);

            return solbenorString;
        }

        #endregion
    }

    #endregion

}
