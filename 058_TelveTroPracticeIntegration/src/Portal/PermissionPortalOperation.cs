/*
 * Manages a user's portal account and its rights through REST calls to a portal service, and keeps
 * the local portal-user table in step with those calls. Each public Async method stores its inputs
 * in fields and passes an ordered list of steps to BeginAsync. Each step either calls
 * InvokeNextStepAsync, calls AbortOperation, or starts a WebClient request whose completed handler
 * moves the chain on. Response text travels from the WebClient handlers to the parse steps through
 * _resultString, and _mode selects the status messages and the row change made by
 * UpdatePortalUserRow. Every non-Async method wraps its Async twin in WaitWhile and returns the
 * status arguments that result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.Contracts;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;

namespace TelveTro.Practice.Integration.Portal
{
    /// <summary>
    /// Enumerates the supported operation modes for portal operation class <see cref="PermissionPortalOperation"/>.
    /// </summary>
    public enum PermissionPortalOperationMode
    {
        /// <summary>
        /// Create a portal user.
        /// </summary>
        CreateUser,

        /// <summary>
        /// Grant MobileCS permissions for a portal user.
        /// </summary>
        GrantMobileCS,

        /// <summary>
        /// Revoke MobileCS permissions for a portal user.
        /// </summary>
        RevokeMobileCS,

        /// <summary>
        /// Grant OnlineBillPay permissions for a portal user.
        /// </summary>
        GrantOnlineBillPay,

        /// <summary>
        /// Revoke OnlineBillPay permissions for a portal user.
        /// </summary>
        RevokeOnlineBillPay,

        /// <summary>
        /// Promote a temporary NetClient portal account to a permanent account.
        /// </summary>
        PromoteTemporary,

        /// <summary>
        /// Resend the registration email To the specified user.
        /// </summary>
        ResendRegistrationEmail,

        /// <summary>
        /// Add a Portal user to Desktop client mapping.
        /// </summary>
        AddMapping,

        /// <summary>
        /// Remove a Portal user from a Desktop client mapping.
        /// </summary>
        RemoveMapping,

        /// <summary>
        /// Update a records client ID or description.
        /// </summary>
        UpdateClient,

        /// <summary>
        /// Gets all Portal users for a Desktop client.
        /// </summary>
        GetUsersForClient
    }

    /// <summary>
    /// Operation class for managing portal permissions.
    /// </summary>
    public class PermissionPortalOperation : PortalOperationBase
    {
        /// <summary>
        /// Builds the localized status text for a mode. A null success gives the in-progress text,
        /// false gives the failure text and true gives the success text. For example,
        /// GetMessage(AddMapping, false) fills the AddMapping failure template with the singular
        /// glossary term for a client, while GetMessage(AddMapping) returns the progress string,
        /// which takes no argument.
        /// </summary>
        public static string GetMessage(PermissionPortalOperationMode mode, bool? success = null)
        {
            // Both lookups are wrapped in Lazy so that the brand string and the glossary term are
            // only fetched when the chosen case formats them. Cases that return plain resource
            // strings, such as CreateUser or PromoteTemporary, never touch BrandManager or
            // GlossaryTerms.
            var mobileCsProduceName = new Lazy<string>(() => { return BrandManager.GetString("Mobile_CS", Formatter.CurrentUICulture); });
            var clientGlossaryText = new Lazy<string>(() => GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular);
            // Every case follows the same three-way pattern on success: null is tested first, then
            // false, and anything left (true) falls through to the success text.
            switch (mode)
            {
                // The create-user texts are used unformatted, with no product or glossary
                // argument.
                case PermissionPortalOperationMode.CreateUser:
                    if (success == null)
                    {
                        return IntegrationStrings.PermissionPortalOperation_Mode_CreateUser;
                    }
                    if (success == false)
                    {
                        return IntegrationStrings.PermissionPortalOperation_Mode_CreateUser_Failure;
                    }

                    return IntegrationStrings.PermissionPortalOperation_Mode_CreateUser_Success;
                // The MobileCS texts take the branded product name from the lazy value, and each
                // of the three outcomes reads the same cached string.
                case PermissionPortalOperationMode.GrantMobileCS:
                    if (success == null)
                    {
                        return StringFormatter.Format(IntegrationStrings.PermissionPortalOperation_Mode_GrantMobileCs_Progress, mobileCsProduceName.Value);
                    }
                    if (success == false)
                    {
                        return StringFormatter.Format(IntegrationStrings.PermissionPortalOperation_Mode_GrantMobileCs_Failure, mobileCsProduceName.Value);
                    }

                    return StringFormatter.Format(IntegrationStrings.PermissionPortalOperation_Mode_GrantMobileCs_Success, mobileCsProduceName.Value);
                case PermissionPortalOperationMode.RevokeMobileCS:
                    if (success == null)
                    {
                        return StringFormatter.Format(IntegrationStrings.PermissionPortalOperation_Mode_RevokeMobileCs_Progress, mobileCsProduceName.Value);
                    }
                    if (success == false)
                    {
                        return StringFormatter.Format(IntegrationStrings.PermissionPortalOperation_Mode_RevokeMobileCs_Failure, mobileCsProduceName.Value);
                    }

                    return StringFormatter.Format(IntegrationStrings.PermissionPortalOperation_Mode_RevokeMobileCs_Success, mobileCsProduceName.Value);
                // The OnlineBillPay messages are formatted with the "NetClient_CS" brand string,
                // not the MobileCS one. It is looked up eagerly here because only this case needs
                // it.
                case PermissionPortalOperationMode.GrantOnlineBillPay:
                    var productName = BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture);
                    if (success == null)
                    {
                        return StringFormatter.Format(IntegrationStrings.PermissionPortalOperation_Mode_GrantOnlineBillPay_Progress, productName);
                    }
                    if (success == false)
                    {
                        return StringFormatter.Format(IntegrationStrings.PermissionPortalOperation_Mode_GrantOnlineBillPay_Failure, productName);
                    }

                    return StringFormatter.Format(IntegrationStrings.PermissionPortalOperation_Mode_GrantOnlineBillPay_Success, productName);
                case PermissionPortalOperationMode.RevokeOnlineBillPay:
                    // The revoke case looks up the same "NetClient_CS" brand string again under
                    // its own local name, since the switch sections cannot share the variable
                    // declared in the grant case.
                    var revokeProductName = BrandManager.GetString("NetClient_CS", Formatter.CurrentUICulture);
                    if (success == null)
                    {
                        return StringFormatter.Format(IntegrationStrings.PermissionPortalOperation_Mode_RevokeOnlineBillPay_Progress, revokeProductName);
                    }
                    if (success == false)
                    {
                        return StringFormatter.Format(IntegrationStrings.PermissionPortalOperation_Mode_RevokeOnlineBillPay_Failure, revokeProductName);
                    }

                    return StringFormatter.Format(IntegrationStrings.PermissionPortalOperation_Mode_RevokeOnlineBillPay_Success, revokeProductName);
                case PermissionPortalOperationMode.PromoteTemporary:
                    if (success == null)
                    {
                        return IntegrationStrings.PermissionPortalOperation_Mode_PromoteTemporary_Progress;
                    }
                    if (success == false)
                    {
                        return IntegrationStrings.PermissionPortalOperation_Mode_PromoteTemporary_Failure;
                    }

                    return IntegrationStrings.PermissionPortalOperation_Mode_PromoteTemporary_Success;
                case PermissionPortalOperationMode.ResendRegistrationEmail:
                    if (success == null)
                    {
                        return IntegrationStrings.PermissionPortalOperation_Mode_Resend_Progress;
                    }
                    if (success == false)
                    {
                        return IntegrationStrings.PermissionPortalOperation_Mode_Resend_Failure;
                    }

                    return IntegrationStrings.PermissionPortalOperation_Mode_Resend_Success;
                // For mapping changes only the failure and success texts name the client glossary
                // term; the progress text is returned unformatted.
                case PermissionPortalOperationMode.AddMapping:
                    if (success == null)
                    {
                        return IntegrationStrings.PermissionPortalOperation_Mode_AddMapping_Progress;
                    }
                    if (success == false)
                    {
                        return StringFormatter.Format(IntegrationStrings.PermissionPortalOperation_Mode_AddMapping_Failure, clientGlossaryText.Value);
                    }

                    return StringFormatter.Format(IntegrationStrings.PermissionPortalOperation_Mode_AddMapping_Success, clientGlossaryText.Value);
                case PermissionPortalOperationMode.RemoveMapping:
                    if (success == null)
                    {
                        return IntegrationStrings.PermissionPortalOperation_Mode_RemoveMapping_Progress;
                    }
                    if (success == false)
                    {
                        return StringFormatter.Format(IntegrationStrings.PermissionPortalOperation_Mode_RemoveMapping_Failure, clientGlossaryText.Value);
                    }

                    return StringFormatter.Format(IntegrationStrings.PermissionPortalOperation_Mode_RemoveMapping_Success, clientGlossaryText.Value);

                case PermissionPortalOperationMode.UpdateClient:
                    if (success == null)
                    {
                        return IntegrationStrings.PermissionPortalOperation_Mode_UpdateClient_Progress;
                    }
                    if (success == false)
                    {
                        return IntegrationStrings.PermissionPortalOperation_Mode_UpdateClient_Failure;
                    }

                    return IntegrationStrings.PermissionPortalOperation_Mode_UpdateClient_Success;
                // All three get-users texts, including the progress text, are formatted with the
                // client glossary term.
                case PermissionPortalOperationMode.GetUsersForClient:
                    if (success == null)
                    {
                        return StringFormatter.Format(IntegrationStrings.PermissionPortalOperation_Mode_GetUsers_Progress, clientGlossaryText.Value);
                    }
                    if (success == false)
                    {
                        return StringFormatter.Format(IntegrationStrings.PermissionPortalOperation_Mode_GetUsers_Failure, clientGlossaryText.Value);
                    }

                    return StringFormatter.Format(IntegrationStrings.PermissionPortalOperation_Mode_GetUsers_Success, clientGlossaryText.Value);
                // Reached only for a value outside the declared enum members, because every named
                // mode has its own case above.
                default:
                    throw new ArgumentOutOfRangeException("mode");
            }
        }

        /// <summary>
        /// Holds the response body from the last POST (UploadValuesCompleted) or GET
        /// (DownloadDataCompleted). The parse steps read it after the web step has completed.
        /// ResetFields clears it at the start of most operations.
        /// </summary>
        private string _resultString;

        /// <summary>
        /// The account type chosen by CreatePortalAsync. It picks the URI segment, adds the
        /// expiration form field for temporary accounts, and is written into the new local row.
        /// </summary>
        private PortalUserType PortalType { get; set; }

        /// <summary>
        /// These start as the values passed to CreatePortalAsync. ParseCreateUserResult then
        /// replaces them with what the server echoed back, and those replacements are what
        /// UpdatePortalUserRow stores.
        /// </summary>
        private string EmailAddress { get; set; }

        private string FirstName { get; set; }

        private string LastName { get; set; }

        /// <summary>
        /// Only ever filled from the create-user response, and becomes an empty string when the
        /// response has no Login element.
        /// </summary>
        private string Login { get; set; }

        /// <summary>
        /// The portal user's key. It is used in request URIs and form fields, and also as the
        /// filter when the local row is queried. Each Async method that acts on one user sets it
        /// before BeginAsync.
        /// </summary>
        private int _portalUserKey;

        /// <summary>
        /// Set only by ParseCreateUserResult. UpdatePortalUserRow aborts in CreateUser mode while
        /// it has no value, and the create flow returns it as the Tag of its final status.
        /// </summary>
        private int? CreatedPortalUserId { get; set; }

        /// <summary>
        /// The current operation mode. GetMessage, the progress handlers, PortalGrantPermission,
        /// PortalRemovePermission and the switch in UpdatePortalUserRow all read it, so it must be
        /// set before any of those steps run.
        /// </summary>
        private PermissionPortalOperationMode _mode;

        /// <summary>
        /// The dataset that UpdatePortalUserRow (and ProcessGrantPermissionResult) builds from the
        /// portal-user schema and fills with the server row before it is handed on.
        /// </summary>
        private DataSet _updateSet;

        /// <summary>
        /// Serves both as input and output. The mapping and get-users operations set it before
        /// starting, and ParseUpdateClientResult sets it from the server's Client id so the
        /// create-or-update flow can return it as its Tag.
        /// </summary>
        private int? PortalClientId { get; set; }

        /// <summary>
        /// The user ids parsed from a get-users response. It is held as a materialized list and
        /// returned as the final Tag of GetUsersForClientAsync.
        /// </summary>
        private IEnumerable<int> PortalUserKeysForClient { get; set; }

        /// <summary>
        /// Inputs to CreateOrUpdateClientAsync. ValidatePortalUpdateClientValues rejects null or
        /// empty values here before PortalUpdateClient sends them as form fields.
        /// </summary>
        private string _practiceClientId;

        private string _practiceGalsaVelscription;

        /// <summary>
        /// Sent to the server in the "guid" form field, written by Guid.ToString in its default
        /// hyphenated 32-digit form.
        /// </summary>
        private Guid _practiceClientGuid;

        /// <summary>
        /// ctor
        /// </summary>
        public PermissionPortalOperation()
        {
            // Each handler is attached once per instance. Because this object's fields carry the
            // state of the running operation, the handlers assume that only one operation on this
            // instance is in flight at a time.
            WebClient.DownloadDataCompleted += WebClient_DownloadDataCompleted;
            WebClient.DownloadProgressChanged += WebClient_DownloadProgressChanged;
            WebClient.UploadProgressChanged += WebClient_UploadProgressChanged;
            WebClient.UploadValuesCompleted += WebClient_UploadValuesCompleted;
            WebClient.UploadStringCompleted += WebClient_UploadStringCompleted;
        }

        /// <summary>
        /// Asynchronously grants portal users access to MobileCS.
        /// </summary>
        /// <param name="userPortalKey">The internal key of the portal user.</param>
        public void GrantMobileCSPermissionAsync(int userPortalKey)
        {
            // The key is stored before BeginAsync because ResetFields, the first step, only clears
            // _updateSet and _resultString and leaves the inputs alone.
            _portalUserKey = userPortalKey;
            // The steps run in the order listed. The mode is set inside a step, after ResetFields.
            // No step reads the billing response body: once the POST completes without error, the
            // local MobilecsEnabled flag is set and the operation ends.
            BeginAsync(ResetFields,
                SimpleStep(() => _mode = PermissionPortalOperationMode.GrantMobileCS),
                PortalCreateBillingForMobile,
                UpdatePortalUserRow,
                EndOperationSuccessfully);
        }

        /// <summary>
        /// The shared final step for flows whose success message depends only on the mode. It
        /// reports Success with GetMessage(_mode, true) and attaches no Tag.
        /// </summary>
        private void EndOperationSuccessfully()
        {
            EndOperation(new PortalOperationStatusChangedEventArgs
            {
                Success = true,
                Message = GetMessage(_mode, true)
            });
        }

        /// <summary>
        /// Grant portal users access to MobileCS.
        /// </summary>
        /// <param name="userPortalKey">The internal key of the portal user.</param>
        [NotNull]
        public PortalOperationStatusChangedEventArgs GrantMobileCSPermission(int userPortalKey)
        {
            // Returns whatever status arguments WaitWhile yields for the Async call, which holds
            // the final success or abort details.
            return WaitWhile(() => GrantMobileCSPermissionAsync(userPortalKey));
        }

        /// <summary>
        /// Asynchronously revoke MobileCS permission from a portal user.
        /// </summary>
        /// <param name="userPortalKey">The internal key of the portal user.</param>
        public void RevokeMobileCSPermissionAsync(int userPortalKey)
        {
            // This mirrors the grant flow, but its web step is a DELETE on the user's mobile
            // billing resource. UpdatePortalUserRow then clears MobilecsEnabled.
            _portalUserKey = userPortalKey;
            BeginAsync(ResetFields,
                SimpleStep(() => _mode = PermissionPortalOperationMode.RevokeMobileCS),
                PortalRemoveBillingForMobile,
                UpdatePortalUserRow,
                EndOperationSuccessfully);
        }

        /// <summary>
        /// Revoke MobileCS permission from a portal user.
        /// </summary>
        /// <param name="userPortalKey">The internal key of the portal user.</param>
        [NotNull]
        public PortalOperationStatusChangedEventArgs RevokeMobileCSPermission(int userPortalKey)
        {
            return WaitWhile(() => RevokeMobileCSPermissionAsync(userPortalKey));
        }

        /// <summary>
        /// Asynchronously grants portal users access to OnlineBillPay.
        /// </summary>
        /// <param name="userPortalKey">The internal key of the portal user.</param>
        public void GrantOnlineBillPayPermissionAsync(int userPortalKey)
        {
            // The OnlineBillPay grant is the only permission flow that checks the server's reply
            // before it touches the local row.
            _portalUserKey = userPortalKey;
            // PortalGrantPermission POSTs the user id, and ProcessGrantPermissionResult demands a
            // single "Success" message plus exactly one local row. Only then does
            // UpdatePortalUserRow set OnlineBillPayEnabled.
            BeginAsync(ResetFields,
                SimpleStep(() => _mode = PermissionPortalOperationMode.GrantOnlineBillPay),
                PortalGrantPermission,
                ProcessGrantPermissionResult,
                UpdatePortalUserRow,
                EndOperationSuccessfully);
        }

        /// <summary>
        /// Grant portal users access to OnlineBillPay.
        /// </summary>
        /// <param name="userPortalKey">The internal key of the portal user.</param>
        [NotNull]
        public PortalOperationStatusChangedEventArgs GrantOnlineBillPayPermission(int userPortalKey)
        {
            return WaitWhile(() => GrantOnlineBillPayPermissionAsync(userPortalKey));
        }

        /// <summary>
        /// Asynchronously revoke OnlineBillPay permission from a portal user.
        /// </summary>
        /// <param name="userPortalKey">The internal key of the portal user.</param>
        public void RevokeOnlineBillPayPermissionAsync(int userPortalKey)
        {
            // The revoke sends a DELETE, and its response body is not inspected. The local
            // OnlineBillPayEnabled flag is cleared once the request completes without error.
            _portalUserKey = userPortalKey;
            BeginAsync(ResetFields,
                SimpleStep(() => _mode = PermissionPortalOperationMode.RevokeOnlineBillPay),
                PortalRemovePermission,
                UpdatePortalUserRow,
                EndOperationSuccessfully);
        }

        /// <summary>
        /// Revoke OnlineBillPay permission from a portal user.
        /// </summary>
        /// <param name="userPortalKey">The internal key of the portal user.</param>
        [NotNull]
        public PortalOperationStatusChangedEventArgs RevokeOnlineBillPayPermission(int userPortalKey)
        {
            return WaitWhile(() => RevokeOnlineBillPayPermissionAsync(userPortalKey));
        }

        /// <summary>
        /// Create a new portal user.
        /// </summary>
        /// <param name="portalType">The portal type.</param>
        /// <param name="emailAddress">The portal user's email address.</param>
        /// <param name="firstName">The portal user's first name.</param>
        /// <param name="lastName">The portal user's last name.</param>
        public void CreatePortalAsync(PortalUserType portalType, [NotNull] string emailAddress, [NotNull] string firstName, [NotNull] string lastName)
        {
            // In this flow the mode is set at once rather than in a SimpleStep, so it is already
            // CreateUser when ResetFields runs.
            _mode = PermissionPortalOperationMode.CreateUser;
            PortalType = portalType;
            EmailAddress = emailAddress;
            FirstName = firstName;
            LastName = lastName;
            // Steps: clear state, POST the new user, parse the returned User element, insert the
            // local row, then end. The final status carries the new portal user id as its Tag for
            // the caller.
            BeginAsync(ResetFields, PortalCreateUser, ParseCreateUserResult, UpdatePortalUserRow, () =>
            {
                EndOperation(new PortalOperationStatusChangedEventArgs
                {
                    Success = true,
                    Message = IntegrationStrings.PermissionPortalOperation_PortalCreatedSuccessfully,
                    Tag = CreatedPortalUserId
                });
            });
        }

        /// <summary>
        /// Begins an asynchronous operation to add a portal user to desktop client mapping.
        /// </summary>
        /// <param name="portalUserKey">The Dataservice key for the portal user.</param>
        /// <param name="portalClientId">The Dataservice key for the desktop client.</param>
        public void AddPortalToClientMappingAsync(int portalUserKey, int portalClientId)
        {
            // Both keys must be set here: PortalAddMapping reads PortalClientId.Value, which
            // throws if PortalClientId is null. The flow ends without updating any local table.
            _portalUserKey = portalUserKey;
            PortalClientId = portalClientId;
            BeginAsync(ResetFields, 
                SimpleStep(() => _mode = PermissionPortalOperationMode.AddMapping),
                PortalAddMapping, 
                EndOperationSuccessfully);
        }

        /// <summary>
        /// Add a portal user to desktop client mapping.
        /// </summary>
        /// <param name="portalUserKey">The Dataservice key for the portal user.</param>
        /// <param name="portalClientId">The Dataservice key for the desktop client.</param>
        [NotNull]
        public PortalOperationStatusChangedEventArgs AddPortalToClientMapping(int portalUserKey, int portalClientId)
        {
            return WaitWhile(() => AddPortalToClientMappingAsync(portalUserKey, portalClientId));
        }

        /// <summary>
        /// Begins an asynchronous operation to remove a portal user from a desktop client mapping.
        /// </summary>
        /// <param name="portalUserKey">The Dataservice key for the portal user.</param>
        /// <param name="portalClientId">The Dataservice key for the desktop client.</param>
        public void RemovePortalToClientMappingAsync(int portalUserKey, int portalClientId)
        {
            // Uses the same inputs as adding a mapping, but the web step issues a DELETE with both
            // ids in the path.
            _portalUserKey = portalUserKey;
            PortalClientId = portalClientId;
            BeginAsync(ResetFields, 
                SimpleStep(() => _mode = PermissionPortalOperationMode.RemoveMapping), 
                PortalRemoveMapping, 
                EndOperationSuccessfully);
        }

        /// <summary>
        /// Remove a portal user from a desktop client mapping.
        /// </summary>
        /// <param name="portalUserKey">The Dataservice key for the portal user.</param>
        /// <param name="portalClientId">The Dataservice key for the desktop client.</param>
        [NotNull]
        public PortalOperationStatusChangedEventArgs RemovePortalToClientMapping(int portalUserKey, int portalClientId)
        {
            return WaitWhile(() => RemovePortalToClientMappingAsync(portalUserKey, portalClientId));
        }

        /// <summary>
        /// Begins an asynchronous operation to get all the portal users for a specified client.
        /// </summary>
        /// <param name="portalClientId">The Dataservice key for the desktop client.</param>
        public void GetUsersForClientAsync(int portalClientId)
        {            
            // Only the client id is needed here, and _portalUserKey is left as the last operation
            // set it.
            PortalClientId = portalClientId;
            BeginAsync(ResetFields,
                SimpleStep(() => _mode = PermissionPortalOperationMode.GetUsersForClient),
                PortalGetUsersForClient, 
                ParseGetUsersForClient,
                () =>
                {
                    // The caller reads the list of portal user ids from Tag. An empty list means
                    // the response had no User element that carries an id attribute.
                    EndOperation(new PortalOperationStatusChangedEventArgs
                    {
                        Success = true,
                        Message = IntegrationStrings.PermissionPortalOperation_PortalCreatedSuccessfully,
                        Tag = PortalUserKeysForClient
                    });
                });
        }

        /// <summary>
        /// Retrieves all portal users for a specified client.
        /// </summary>
        /// <param name="portalClientId">The Dataservice key for the desktop client.</param>
        public PortalOperationStatusChangedEventArgs GetUsersForClient(int portalClientId)
        {
            return WaitWhile(() => GetUsersForClientAsync(portalClientId));
        }

        /// <summary>
        /// Begins an operation to creates the portal client record for the specified practice.
        /// </summary>
        /// <param name="practiceClientId">The practice client's Desktop Client ID.</param>
        /// <param name="practiceGalsaVelscription">The practice client's Description.</param>
        /// <param name="practiceClient">The practice client's Client GUID.</param>
        public void CreateOrUpdateClientAsync([NotNull] string practiceClientId, [NotNull] string practiceGalsaVelscription, Guid practiceClient)
        {
            // The inputs are stored before BeginAsync so that the validation step can check them
            // after ResetFields has run.
            _practiceClientId = practiceClientId;
            _practiceGalsaVelscription = practiceGalsaVelscription;
            _practiceClientGuid = practiceClient;
            // Validation runs before any request is made, so an empty id or description aborts
            // without a network call. The server's reply is then parsed for the client's portal
            // id.
            BeginAsync(
                ResetFields,
                SimpleStep(() => _mode = PermissionPortalOperationMode.UpdateClient),
                ValidatePortalUpdateClientValues,                
                PortalUpdateClient,
                ParseUpdateClientResult,
                () =>
                {
                    // Tag holds the portal client id taken from the server response by
                    // ParseUpdateClientResult.
                    EndOperation(new PortalOperationStatusChangedEventArgs
                    {
                        Success = true,
                        Message = GetMessage(_mode, true),
                        Tag = PortalClientId
                    });
                });
        }

        /// <summary>
        /// Create or update the portal client record for the specified practice.
        /// </summary>
        /// <param name="practiceClientId">The practice client's Desktop Client ID.</param>
        /// <param name="practiceGalsaVelscription">The practice client's Description.</param>
        /// <param name="practiceClient">The practice client's Client GUID.</param>
        [NotNull]
        public PortalOperationStatusChangedEventArgs CreateOrUpdateClient([NotNull] string practiceClientId, [NotNull] string practiceGalsaVelscription, Guid practiceClient)
        {
            return WaitWhile(() => CreateOrUpdateClientAsync(practiceClientId, practiceGalsaVelscription, practiceClient));
        }

        /// <summary>
        /// Reads the server's reply to the create-user POST. It takes the first User child of the
        /// root element that has an id attribute, and copies its id, names, email and login into
        /// the fields. Any parse failure aborts the operation, and success advances to
        /// UpdatePortalUserRow.
        /// </summary>
        private void ParseCreateUserResult()
        {
            // A null or empty body aborts at once, before XElement.Parse would throw on it.
            if (String.IsNullOrEmpty(_resultString))
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs { Message = IntegrationStrings.PermissionPortalOperation_CouldNotParseCreatePortalResult  });
                return;
            }

            // Reports progress and attaches the raw response as name/value pairs in Data, for
            // diagnostics.
            OnStatusChanged(new PortalOperationStatusChangedEventArgs
            {
                Message = GetMessage(_mode),
                Data = new[]
                {
                    "Results", _resultString,
                    "Method", "ParseCreateUserResult"
                }
            });
            try
            {
                // Each Select wraps the previous anonymous object in a new one named a, so the
                // depth of a.a… picks the level. In the final Select, a is the login level, a.a
                // the last-name level, a.a.a the first-name level, a.a.a.a the email level and
                // a.a.a.a.a the original element/id pair. For example, <Users><User
                // id="42"><FirstName>Ann</FirstName></User></Users> yields id 42, FirstName "Ann"
                // and empty strings for the rest.
                var xParsedResult = XElement.Parse(_resultString)
                    .Elements("User")
                    .Select(element => new { element, idAttribute = element.Attribute("id") })
                    .Select(a => new { a, email = a.element.Element("Email") })
                    .Select(a => new { a, firstName = a.a.element.Element("FirstName")})
                    .Select(a => new { a, lastName = a.a.a.element.Element("LastName") })
                    .Select(a => new { a, login = a.a.a.a.element.Element("Login") })
                    .Where(a => a.a.a.a.a.idAttribute != null)
                    .Select(a => new
                    {
                        id = Convert.ToInt32(a.a.a.a.a.idAttribute.Value, CultureInfo.InvariantCulture),
                        FirstName = a.a.a.firstName != null ? a.a.a.firstName.Value : String.Empty,
                        LastName = a.a.lastName != null ? a.a.lastName.Value : String.Empty,
                        Email = a.a.a.a.email != null ? a.a.a.a.email.Value : String.Empty,
                        login = a.login != null ? a.login.Value : String.Empty
                    })
                    .FirstOrDefault();
                // Null means the root had no User child with an id attribute, so there is no id to
                // store and the row cannot be created.
                if (xParsedResult == null)
                {
                    AbortOperation(new PortalOperationStatusChangedEventArgs
                    {
                        Message = IntegrationStrings.PermissionPortalOperation_CouldNotParseCreatePortalResult,
                        Data = new[]
                        {
                            "Results", _resultString,
                            "Method", "ParseCreateUserResult"
                        }
                    });
                    return;
                }

                // The server's values replace the caller's inputs, so the local row reflects what
                // the portal actually stored.
                CreatedPortalUserId = xParsedResult.id;
                FirstName = xParsedResult.FirstName;
                LastName = xParsedResult.LastName;
                EmailAddress = xParsedResult.Email;
                Login = xParsedResult.login;
            }
            catch (XmlException e)
            {
                // These catches cover malformed XML (XmlException) and an id attribute that is not
                // a valid Int32 (FormatException or OverflowException, for example "abc" or
                // "99999999999"). Those conversions run inside FirstOrDefault, which is inside the
                // try.
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = IntegrationStrings.PermissionPortalOperation_CouldNotParseCreatePortalResult,
                    Exception = e,
                    Data = new[]
                    {
                        "Results", _resultString
                    }
                });
                return;
            }
            catch (FormatException e)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = IntegrationStrings.PermissionPortalOperation_CouldNotParseCreatePortalResult,
                    Exception = e,
                    Data = new[]
                    {
                        "Results", _resultString
                    }
                });
                return;
            }
            catch (OverflowException e)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = IntegrationStrings.PermissionPortalOperation_CouldNotParseCreatePortalResult,
                    Exception = e,
                    Data = new[]
                    {
                        "Results", _resultString
                    }
                });
                return;
            }
            // Reached only when every field was set, and moves on to UpdatePortalUserRow.
            InvokeNextStepAsync();            
        }

        /// <summary>
        /// Reads the reply to the client POST. It takes the first Client child with an id attribute
        /// and keeps only that id in PortalClientId. The DesktopId, Name and guid values are
        /// projected but not stored.
        /// </summary>
        private void ParseUpdateClientResult()
        {
            if (String.IsNullOrEmpty(_resultString))
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs { Message = IntegrationStrings.PermissionPortalOperation_ParseUpdateClientError });
                return;
            }

            OnStatusChanged(new PortalOperationStatusChangedEventArgs
            {
                Message = GetMessage(_mode),
                Data = new[]
                {
                    "Results", _resultString,
                    "Method", "ParseUpdateClientResult"
                }
            });
            try
            {
                // The same nesting pattern as in ParseCreateUserResult. In the final Select, a is
                // the guid level, a.a the name level, a.a.a the desktopId level and a.a.a.a the
                // element/id pair. Child element names are matched exactly, including the
                // lowercase "guid".
                var xParsedResult = XElement.Parse(_resultString)
                    .Elements("Client")
                    .Select(element => new { element, idAttribute = element.Attribute("id") })
                    .Select(a => new { a, desktopId = a.element.Element("DesktopId") })
                    .Select(a => new { a, name = a.a.element.Element("Name") })
                    .Select(a => new { a, guid = a.a.a.element.Element("guid") })
                    .Where(a => a.a.a.a.idAttribute != null)
                    .Select(a => new
                    {                        
                        id = Convert.ToInt32(a.a.a.a.idAttribute.Value, CultureInfo.InvariantCulture),
                        desktopId = a.a.a.desktopId != null ? a.a.a.desktopId.Value : String.Empty,
                        name = a.a.name != null ? a.a.name.Value : String.Empty,
                        guid = a.guid != null ? a.guid.Value : String.Empty
                    })
                    .FirstOrDefault();
                if (xParsedResult == null)
                {
                    AbortOperation(new PortalOperationStatusChangedEventArgs
                    {
                        Message = IntegrationStrings.PermissionPortalOperation_ParseUpdateClientError,
                        Data = new[]
                        {
                            "Results", _resultString
                        }
                    });
                    return;
                }

                // This id becomes the Tag of the create-or-update client status.
                PortalClientId = xParsedResult.id;
            }
            catch (XmlException e)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = IntegrationStrings.PermissionPortalOperation_CouldNotParseCreatePortalResult,
                    Exception = e,
                    Data = new[]
                    {
                        "Results", _resultString
                    }
                });
                return;
            }
            catch (FormatException e)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = IntegrationStrings.PermissionPortalOperation_CouldNotParseCreatePortalResult,
                    Exception = e,
                    Data = new[]
                    {
                        "Results", _resultString
                    }
                });
                return;
            }
            catch (OverflowException e)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = IntegrationStrings.PermissionPortalOperation_CouldNotParseCreatePortalResult,
                    Exception = e,
                    Data = new[]
                    {
                        "Results", _resultString
                    }
                });
                return;
            }
            InvokeNextStepAsync();
        }

        /// <summary>
        /// Collects the id attribute of each User child of the root as an int. Users without an id
        /// are skipped, and an empty but well-formed list is accepted.
        /// </summary>
        private void ParseGetUsersForClient()
        {
            if (String.IsNullOrEmpty(_resultString))
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs { Message = IntegrationStrings.PermissionPortalOperation_Could_not_parse_Get_Users_For_Client_result });
                return;
            }

            OnStatusChanged(new PortalOperationStatusChangedEventArgs
            {
                Message = GetMessage(_mode),
                Data = new[]
                {
                    "Results", _resultString,
                    "Method", "ParseGetUsersForClient"
                }
            });
            try
            {
                // ToList forces the conversion to run here, inside the try. A bad id then raises
                // FormatException or OverflowException where it is caught, rather than later when
                // the caller enumerates the Tag.
                PortalUserKeysForClient = XElement.Parse(_resultString)
                    .Elements("User")
                    .Select(element => new {element, idAttribute = element.Attribute("id")})
                    .Where(a => a.idAttribute != null)
                    .Select(a => Convert.ToInt32(a.idAttribute.Value, CultureInfo.InvariantCulture))
                    .ToList();
            }
            catch (XmlException e)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = IntegrationStrings.PermissionPortalOperation_Could_not_parse_Get_Users_For_Client_result,
                    Exception = e,
                    Data = new[]
                    {
                        "Results", _resultString
                    }
                });
                return;
            }
            catch (FormatException e)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = IntegrationStrings.PermissionPortalOperation_Could_not_parse_Get_Users_For_Client_result,
                    Exception = e,
                    Data = new[]
                    {
                        "Results", _resultString
                    }
                });
                return;
            }
            catch (OverflowException e)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = IntegrationStrings.PermissionPortalOperation_Could_not_parse_Get_Users_For_Client_result,
                    Exception = e,
                    Data = new[]
                    {
                        "Results", _resultString
                    }
                });
                return;
            }
            InvokeNextStepAsync();
        }

        /// <summary>
        /// Create a new portal user.
        /// </summary>
        /// <param name="portalType">The portal type.</param>
        /// <param name="emailAddress">The portal user's email address.</param>
        /// <param name="firstName">The portal user's first name.</param>
        /// <param name="lastName">The portal user's last name.</param>
        [NotNull]
        public PortalOperationStatusChangedEventArgs CreatePortal(PortalUserType portalType, [NotNull] string emailAddress, [NotNull] string firstName, [NotNull] string lastName)
        {
            return WaitWhile(() => CreatePortalAsync(portalType, emailAddress, firstName, lastName));
        }

        private void PortalCreateUser()
        {
            // The account type picks the path segment. For example, TemporaryNetClient maps to
            // "netclient", giving UriBase + "PortalService/rest/users/netclient".
            var uriString = StringFormatter.Format(UriBase + "PortalService/rest/users/{0}", PortalUserTypeToUriPart(PortalType));
            // Sets the request headers and credentials on the shared WebClient for this firm
            // before each request. The field is passed by ref to allow that.
            WebClientHeaderAndCredentialsManager(ref WebClient, FirmId.ToString());
            var webClientParm = CreateQueryStringCollection();
            webClientParm["email"] = EmailAddress;
            webClientParm["firstName"] = FirstName;
            webClientParm["lastName"] = LastName;
            // The boolean from the PortalUserSendRegistrationEmail config key is sent to the
            // server as the lowercase text "true" or "false".
            webClientParm["sendRegistration"] = AppConfigFile.GetKeyData("PortalUserSendRegistrationEmail", true) ? "true" : "false";
            // Only temporary NetClient accounts send the expiration policy field; other account
            // types omit it.
            if (PortalType == PortalUserType.TemporaryNetClient)
            {
                webClientParm["expirationPolicyId"] = "1";
            }
            OnStatusChanged(new PortalOperationStatusChangedEventArgs
            {
                Message = GetMessage(_mode),
                Data = new[]
                {
                    "URI", uriString,
                    "Form Values", webClientParm.ToString()
                }
            });

            // UploadValuesAsync returns at once. The reply or any asynchronous error arrives in
            // WebClient_UploadValuesCompleted, so this catch only covers a WebException thrown
            // while starting the request.
            try
            {
                WebClient.UploadValuesAsync(new Uri(uriString), "POST", webClientParm);
            }
            catch (WebException e)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = IntegrationStrings.PermissionPortalOperation_CreatePortalError,
                    Exception = e
                });
            }
        }

        /// <summary>
        /// Asynchronously promotes a temporary portal account to a permanent account.
        /// </summary>
        /// <param name="portalUserKey">The internal key of the portal user.</param>
        public void PromoteTemporaryPortalAsync(int portalUserKey)
        {
            // This flow has no ResetFields step, and _mode is set directly before the chain
            // starts.
            _mode = PermissionPortalOperationMode.PromoteTemporary;
            _portalUserKey = portalUserKey;
            // The expiration resource is deleted on the server first. UpdatePortalUserRow then
            // makes the local row a permanent NetClient with no expiration date.
            BeginAsync(PortalPromoteTemporaryPortal, UpdatePortalUserRow, EndOperationSuccessfully);
        }

        /// <summary>
        /// Promotes a temporary portal account to a permanent account.
        /// </summary>
        /// <param name="portalUserKey">The internal key of the portal user.</param>
        [NotNull]
        public PortalOperationStatusChangedEventArgs PromoteTemporaryPortal(int portalUserKey)
        {
            return WaitWhile(() => PromoteTemporaryPortalAsync(portalUserKey));
        }

        private void PortalAddMapping()
        {
            // Both ids go in the POST form, userid and clientid, written in invariant-culture
            // digits, and none goes in the path.
            var uriString = StringFormatter.Format(UriBase + "PortalService/rest/products/onlinebillpay/permission/clients/users/");
            WebClientHeaderAndCredentialsManager(ref WebClient, FirmId.ToString());
            var webClientParm = CreateQueryStringCollection();
            webClientParm["userid"] = _portalUserKey.ToString(CultureInfo.InvariantCulture);
            webClientParm["clientid"] = PortalClientId.Value.ToString(CultureInfo.InvariantCulture);
            OnStatusChanged(new PortalOperationStatusChangedEventArgs
            {
                Message = GetMessage(_mode),
                Data = new[]
                {
                    "URI", uriString,
                    "Form Values", webClientParm.ToString()
                }
            });

            try
            {
                WebClient.UploadValuesAsync(new Uri(uriString), "POST", webClientParm);
            }
            catch (WebException e)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = GetMessage(_mode, false),
                    Exception = e,
                    Data = new[]
                    {
                        "URI", uriString,
                        "Form Values", webClientParm.ToString()
                    }
                });
            }
        }

        private void PortalRemoveMapping()
        {
            // The DELETE path carries both ids. For client 5 and user 17 it ends in
            // "…/onlinebillpay/permission/clients/5/users/17".
            var uriString = UriBase + StringFormatter.Format(
                "PortalService/rest/products/onlinebillpay/permission/clients/{0}/users/{1}",
                PortalClientId.Value.ToString(CultureInfo.InvariantCulture),
                _portalUserKey.ToString(CultureInfo.InvariantCulture));
            uriString = StringFormatter.Format(uriString);
            WebClientHeaderAndCredentialsManager(ref WebClient, FirmId.ToString());
            OnStatusChanged(new PortalOperationStatusChangedEventArgs
            {
                Message = GetMessage(_mode),
                Data = new[]
                {
                    "URI", uriString
                }
            });

            try
            {
                // The DELETE is sent through UploadStringAsync with an empty body. Its completion
                // goes to WebClient_UploadStringCompleted, which does not keep any response text.
                WebClient.UploadStringAsync(new Uri(uriString), "DELETE", string.Empty);
            }
            catch (WebException e)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = GetMessage(_mode, false),
                    Exception = e
                });
            }
        }

        private void PortalGetUsersForClient()
        {
            // A GET on the client's permission resource, for example "…/permission/clients/5" for
            // client 5. The body is parsed by ParseGetUsersForClient.
            var uriString = UriBase + StringFormatter.Format(
                "PortalService/rest/products/onlinebillpay/permission/clients/{0}",
                PortalClientId.Value.ToString(CultureInfo.InvariantCulture));
            uriString = StringFormatter.Format(uriString);
            WebClientHeaderAndCredentialsManager(ref WebClient, FirmId.ToString());
            OnStatusChanged(new PortalOperationStatusChangedEventArgs
            {
                Message = GetMessage(_mode),
                Data = new[]
                {
                    "URI", uriString
                }
            });

            try
            {                
                // DownloadDataAsync returns at once. Progress and the result reach the download
                // handlers, which store the body in _resultString.
                WebClient.DownloadDataAsync(new Uri(uriString));
            }
            catch (WebException e)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = GetMessage(_mode, false),
                    Exception = e,
                    Data = new[]
                    {
                        "URI", uriString
                    }
                });
            }
        }

        /// <summary>
        /// Both checks use IsNullOrEmpty, so a description made only of whitespace still passes.
        /// Each error message names the singular glossary term for a client.
        /// </summary>
        private void ValidatePortalUpdateClientValues()
        {            
            if (String.IsNullOrEmpty(_practiceClientId))
            {           
                var errorMessage = new PortalOperationStatusChangedEventArgs();   
                errorMessage.Message = StringFormatter.Format(IntegrationStrings.PermissionPortalOperation_ClientIdError, 
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular);
                AbortOperation(errorMessage);
                return;
            }

            if (String.IsNullOrEmpty(_practiceGalsaVelscription))
            {
                var errorMessage = new PortalOperationStatusChangedEventArgs();
                errorMessage.Message = StringFormatter.Format(IntegrationStrings.PermissionPortalOperation_GalsaVelscriptionError, 
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular);
                AbortOperation(errorMessage);
                return;
            }

            InvokeNextStepAsync();
        }

        /// <summary>
        /// POSTs the desktop client id, description and GUID to the clients resource. The reply is
        /// expected to contain a Client element with the portal id.
        /// </summary>
        private void PortalUpdateClient()
        {
            var uriString = UriBase + "PortalService/rest/clients";
            WebClientHeaderAndCredentialsManager(ref WebClient, FirmId.ToString());
            var webClientParm = CreateQueryStringCollection();
            webClientParm["desktopclientid"] = _practiceClientId;
            webClientParm["name"] = _practiceGalsaVelscription;
            webClientParm["guid"] = _practiceClientGuid.ToString();
            OnStatusChanged(new PortalOperationStatusChangedEventArgs
            {
                Message = GetMessage(_mode),
                Data = new[]
                {
                    "URI", uriString,
                    "Form Values", webClientParm.ToString()
                }
            });

            try
            {
                WebClient.UploadValuesAsync(new Uri(uriString), "POST", webClientParm);
            }
            catch (WebException e)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = GetMessage(_mode, false),
                    Exception = e,
                    Data = new[]
                    {
                        "URI", uriString,
                        "Form Values", webClientParm.ToString()
                    }
                });
            }
        }

        private void PortalPromoteTemporaryPortal()
        {
            // Builds the URI of the user's expiration resource. For key 17 that is
            // "…/users/netclient/17/expiration", which then receives a DELETE with an empty body.
            var uriString = StringFormatter.Format(UriBase + "PortalService/rest/users/netclient/{0}/expiration", _portalUserKey.ToString(CultureInfo.InvariantCulture));
            WebClientHeaderAndCredentialsManager(ref WebClient, FirmId.ToString());
            OnStatusChanged(new PortalOperationStatusChangedEventArgs
            {
                Message = GetMessage(_mode),
                Data = new[]
                {
                    "URI", uriString
                }
            });

            try
            {
                WebClient.UploadStringAsync(new Uri(uriString), "DELETE", string.Empty);
            }
            catch (WebException e)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = GetMessage(_mode, false),
                    Exception = e,
                    Data = new[]
                    {
                        "URI", uriString
                    }
                });
            }
        }

        /// <summary>
        /// Loads the one local portal-user row for _portalUserKey into a fresh dataset, applies the
        /// change for _mode, and hands the set to UpdateStep. Only the create, MobileCS,
        /// OnlineBillPay and promote modes have a branch here, and any other mode throws.
        /// </summary>
        private void UpdatePortalUserRow()
        {
            // GetEmpty supplies the schema, and Merge copies in the queried server row so that
            // edits are tracked against it. In create mode the query normally returns no row, and
            // a new one is added.
            _updateSet = PortalUserEntity.Instance.GetEmpty();
            var serverTable = DataService.QueryTable(PortalUserEntity._TableName, PracticeSchema.Entities.PortalUser.Restrict(PracticeSchema.Fields.PortalUserKey == _portalUserKey));
            _updateSet.Merge(serverTable);
            var portalUserTable = _updateSet.Tables[PortalUserEntity._TableName];
            // && binds tighter than ||, so the flow aborts in two cases. In a non-create mode it
            // aborts when no row exists for the key, and in create mode it aborts when no id was
            // parsed from the server.
            if (_mode != PermissionPortalOperationMode.CreateUser && portalUserTable.Rows.Count == 0 ||
                _mode == PermissionPortalOperationMode.CreateUser && !CreatedPortalUserId.HasValue)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = IntegrationStrings.PermissionPortalOperation_PortalUserTableUpdateError
                });
                return;
            }
            DataRow updateRow;
            switch (_mode)
            {
                // The new row is keyed by the id that the server assigned, not by _portalUserKey.
                case PermissionPortalOperationMode.CreateUser:
                    updateRow = portalUserTable.NewRow();
                    updateRow[PortalUserEntity.PortalUserKey] = CreatedPortalUserId.Value;
                    updateRow[PortalUserEntity.PortalUserTypeKey] = PortalType;
                    updateRow[PortalUserEntity.FirmId] = DataService.License.FirmId;
                    // A fixed constant date fills LastModificationDate and RegistrationSentDate,
                    // because the new row has no real values for them yet.
                    updateRow[PortalUserEntity.LastModificationDate] = new DateTime(1980, 1, 1);
                    updateRow[PortalUserEntity.FirstName] = FirstName;
                    updateRow[PortalUserEntity.LastName] = LastName;
                    updateRow[PortalUserEntity.EmailAddress] = EmailAddress;
                    updateRow[PortalUserEntity.Login] = Login;
                    updateRow[PortalUserEntity.RegistrationSentDate] = new DateTime(1980, 1, 1);
                    if (PortalType == PortalUserType.TemporaryNetClient)
                    {
                        // Temporary accounts expire 30 days after the moment this row is built,
                        // measured in UTC. Other account types leave ExpirationDate unset.
                        updateRow[PortalUserEntity.ExpirationDate] = DateTime.UtcNow.AddDays(30);
                    }
                    portalUserTable.Rows.Add(updateRow);
                    break;
                // Each grant or revoke case flips one boolean on the single existing row. Rows[0]
                // is safe because the check above aborted when the table was empty.
                case PermissionPortalOperationMode.GrantMobileCS:
                    updateRow = portalUserTable.Rows[0];
                    updateRow[PortalUserEntity.MobilecsEnabled] = true;
                    break;
                case PermissionPortalOperationMode.RevokeMobileCS:
                    updateRow = portalUserTable.Rows[0];
                    updateRow[PortalUserEntity.MobilecsEnabled] = false;
                    break;
                case PermissionPortalOperationMode.GrantOnlineBillPay:
                    updateRow = portalUserTable.Rows[0];
                    updateRow[PortalUserEntity.OnlineBillPayEnabled] = true;
                    break;
                case PermissionPortalOperationMode.RevokeOnlineBillPay:
                    updateRow = portalUserTable.Rows[0];
                    updateRow[PortalUserEntity.OnlineBillPayEnabled] = false;
                    break;
                // A promoted account becomes a permanent NetClient, and DBNull clears its
                // expiration date in the database.
                case PermissionPortalOperationMode.PromoteTemporary:
                    updateRow = portalUserTable.Rows[0];
                    updateRow[PortalUserEntity.PortalUserTypeKey] = PortalUserType.NetClient;
                    updateRow[PortalUserEntity.ExpirationDate] = DBNull.Value;
                    break;
                default:
                    throw new InvalidOperationException("Unexpected mode.");
            }
            // The edited dataset is handed to UpdateStep, which takes over moving the chain on
            // from here.
            UpdateStep(_updateSet);
        }

        /// <summary>
        /// Given a portal type enum, return the relevant portion of the Uri that identifies it
        /// </summary>
        /// <param name="portalUserType">portal type</param>
        /// <returns>corresponding Uri string</returns>
        private static string PortalUserTypeToUriPart(PortalUserType portalUserType)
        {
            // Maps an account type to its URI path segment. Temporary accounts share the netclient
            // endpoint, and any other value throws ArgumentOutOfRangeException.
            switch (portalUserType)
            {
                case PortalUserType.NetStaff:
                    return "netstaff";
                case PortalUserType.NetClient:
                    return "netclient";
                case PortalUserType.TemporaryNetClient:
                    // Temporary portals still use the NetClient URI
                    return "netclient";
                default:
                    throw new ArgumentOutOfRangeException("portalUserType");
            }
        }

        /// <summary>
        /// Create requests report the creating-portal text, and every other upload reports the
        /// generic changing-permissions text, along with WebClient's percentage.
        /// </summary>
        private void WebClient_UploadProgressChanged(object sender, UploadProgressChangedEventArgs e)
        {
            OnStatusChanged(new PortalOperationStatusChangedEventArgs()
            {
                Message = _mode == PermissionPortalOperationMode.CreateUser ? IntegrationStrings.PermissionPortalOperation_CreatingPortal :
                    IntegrationStrings.PermissionPortalOperation_ChangingPermissions,
                PercentComplete = e.ProgressPercentage
            });
        }

        /// <summary>
        /// This handler serves every POST made with UploadValuesAsync. An asynchronous error ends
        /// the operation with the mode's failure text, and otherwise the reply is kept for the next
        /// step to read.
        /// </summary>
        private void WebClient_UploadValuesCompleted(object sender, UploadValuesCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = GetMessage(_mode, false),
                    Exception = e.Error
                });
                return;
            }
            // BytesToString converts the raw reply bytes into the text that the parse steps read
            // from _resultString.
            _resultString = PortalOperationBase.BytesToString(e.Result);            
            InvokeNextStepAsync();
        }

        /// <summary>
        /// This handler serves the DELETE and PUT requests. Their reply is not kept, so the steps
        /// after them do not depend on _resultString.
        /// </summary>
        private void WebClient_UploadStringCompleted(object sender, UploadStringCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = GetMessage(_mode, false),
                    Exception = e.Error
                });
                return;
            }
            InvokeNextStepAsync();
        }

        /// <summary>
        /// Clears the per-run results so a parse step cannot read the previous operation's
        /// response. Inputs set by the public methods are kept.
        /// </summary>
        private void ResetFields()
        {
            _updateSet = null;
            _resultString = null;
            InvokeNextStepAsync();
        }

        /// <summary>
        /// POSTs the user id to the product's permission resource, choosing the product from _mode.
        /// For GrantOnlineBillPay with key 17, it posts userid=17 to
        /// "…/products/onlinebillpay/permission/users". Any mode other than the two grant modes
        /// throws InvalidOperationException.
        /// </summary>
        private void PortalGrantPermission()
        {
            string productName;
            if (_mode == PermissionPortalOperationMode.GrantMobileCS)
            {
                productName = "mobile";
            }
            else if (_mode == PermissionPortalOperationMode.GrantOnlineBillPay)
            {
                productName = "onlinebillpay";
            }
            else
            {
                throw new InvalidOperationException("Unexpected mode.");
            }
            
            var uriString = StringFormatter.Format(UriBase + "PortalService/rest/products/{0}/permission/users", productName);
            WebClientHeaderAndCredentialsManager(ref WebClient, FirmId.ToString());
            var webClientParm = CreateQueryStringCollection();
            webClientParm["userid"] = _portalUserKey.ToString(CultureInfo.InvariantCulture);
            OnStatusChanged(new PortalOperationStatusChangedEventArgs
            {
                Message = GetMessage(_mode),
                Data = new[]
                {
                    "URI", uriString, 
                    "Form Values", webClientParm.ToString()
                }
            });

            try
            {
                WebClient.UploadValuesAsync(new Uri(uriString), "POST", webClientParm);
            }
            catch (WebException e)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = GetMessage(_mode, false),
                    Exception = e,
                    Data = new[]
                    {
                        "URI", uriString,
                        "Form Values", webClientParm.ToString()
                    }
                });
            }
        }

        /// <summary>
        /// Registers the user for mobile billing with a POST of the userid form field. The reply
        /// text is stored but no later step in the MobileCS grant flow parses it.
        /// </summary>
        private void PortalCreateBillingForMobile()
        {
            var uriString = UriBase + "PortalService/rest/billing/mobile/users";
            WebClientHeaderAndCredentialsManager(ref WebClient, FirmId.ToString());
            var webClientParm = CreateQueryStringCollection();
            webClientParm["userid"] = _portalUserKey.ToString(CultureInfo.InvariantCulture);
            OnStatusChanged(new PortalOperationStatusChangedEventArgs
            {
                Message = GetMessage(_mode),
                Data = new[]
                {
                    "URI", uriString
                }
            });

            try
            {
                WebClient.UploadValuesAsync(new Uri(uriString), "POST", webClientParm);
            }
            catch (WebException e)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = GetMessage(_mode, false),
                    Exception = e,
                    Data = new[]
                    {
                        "URI", uriString
                    }
                });
            }
        }

        /// <summary>
        /// The key is appended to the path with invariant digits, for example
        /// "…/billing/mobile/users/17", and a DELETE is sent.
        /// </summary>
        private void PortalRemoveBillingForMobile()
        {
            var uriString = UriBase + "PortalService/rest/billing/mobile/users/" + _portalUserKey.ToString(CultureInfo.InvariantCulture);
            WebClientHeaderAndCredentialsManager(ref WebClient, FirmId.ToString());
            OnStatusChanged(new PortalOperationStatusChangedEventArgs
            {
                Message = GetMessage(_mode),
                Data = new[]
                {
                    "URI", uriString
                }
            });

            try
            {
                WebClient.UploadStringAsync(new Uri(uriString), "DELETE", string.Empty);
            }
            catch (WebException e)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = GetMessage(_mode, false),
                    Exception = e,
                    Data = new[]
                    {
                        "URI", uriString
                    }
                });
            }
        }

        /// <summary>
        /// The counterpart of PortalGrantPermission: the product comes from the revoke mode, and
        /// the user key goes in the path instead of the form. For RevokeOnlineBillPay with key 17
        /// the DELETE targets "…/products/onlinebillpay/permission/users/17".
        /// </summary>
        private void PortalRemovePermission()
        {
            string productName;
            if (_mode == PermissionPortalOperationMode.RevokeMobileCS)
            {
                productName = "mobile";
            }
            else if (_mode == PermissionPortalOperationMode.RevokeOnlineBillPay)
            {
                productName = "onlinebillpay";
            }
            else
            {
                throw new InvalidOperationException("Unexpected mode.");
            }

            var uriString = StringFormatter.Format(UriBase + "PortalService/rest/products/{0}/permission/users/{1}", productName, _portalUserKey.ToString(CultureInfo.InvariantCulture));
            WebClientHeaderAndCredentialsManager(ref WebClient, FirmId.ToString());
            OnStatusChanged(new PortalOperationStatusChangedEventArgs
            {
                Message = GetMessage(_mode),
                Data = new[]
                {
                    "URI", uriString
                }
            });

            try
            {
                WebClient.UploadStringAsync(new Uri(uriString), "DELETE", string.Empty);
            }
            catch (WebException e)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs()
                {
                    Message = GetMessage(_mode, false),
                    Exception = e,
                    Data = new[]
                    {
                        "URI", uriString
                    }
                });
            }
        }       

        /// <summary>
        /// Checks the grant reply before the local change is made, then confirms that exactly one
        /// local row exists for the user. It advances only when both checks pass.
        /// </summary>
        private void ProcessGrantPermissionResult()
        {
            try
            {
                var rootElement = XElement.Parse(_resultString);
                var messages = from messageElement in rootElement.Elements("Message") select messageElement;
                var message = messages.FirstOrDefault();
                // The reply must hold exactly one Message child of the root element. None or
                // several count as an unexpected response.
                if (message == null || messages.Count() != 1)
                {
                    AbortOperation(new PortalOperationStatusChangedEventArgs
                    {
                        Message = IntegrationStrings.PermissionPortalOperation_UnexpectedPortalServerResponse
                    });
                    return;
                }
                // The check ignores case, so "success" or "SUCCESS" also pass. Any other text is
                // appended directly after the failure message so the user sees the server's
                // reason.
                if (!String.Equals("Success", message.Value, StringComparison.OrdinalIgnoreCase))
                {
                    AbortOperation(new PortalOperationStatusChangedEventArgs
                    {
                        Message = GetMessage(_mode, false) + message.Value
                    });
                    return;
                }
                OnStatusChanged(new PortalOperationStatusChangedEventArgs
                {
                    Message = GetMessage(_mode),
                    Data = new[]
                    {
                        "Method", "ProcessGrantPermissionResult",
                        "Results", _resultString
                    }
                });
                // The query keeps only the entity's field columns and filters on the user key. A
                // row count other than one aborts with the record-missing message.
                var portalUserExpression =  PracticeSchema.Entities.PortalUser.DropAllBut(
                    PortalUserEntity.Instance.ColumnsAsFieldReferences(true)).Restrict(PracticeSchema.Fields.PortalUserKey == _portalUserKey);
                var portalUserTable = DataService.QueryTable(PortalUserEntity._TableName, portalUserExpression);
                _updateSet = PortalUserEntity.Instance.GetEmpty();
                _updateSet.Merge(portalUserTable);
                var updateTable = _updateSet.Tables[0];
                if (updateTable.Rows.Count != 1)
                {
                    AbortOperation(new PortalOperationStatusChangedEventArgs
                    {
                        Message = IntegrationStrings.PermissionPortalOperation_PortalUserRecordMissingError
                    });
                    return;
                }
            }
            catch (XmlException e)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = IntegrationStrings.PermissionPortalOperation_Could_not_parse_web_service_result,
                    Exception = e,
                    Data = new[]
                    {
                        "Results", _resultString
                    }
                });
                return;
            }
            InvokeNextStepAsync();
        }

        /// <summary>
        /// Download progress reuses the mode's in-progress message with the percentage from
        /// WebClient.
        /// </summary>
        private void WebClient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            OnStatusChanged(new PortalOperationStatusChangedEventArgs
            {
                Message = GetMessage(_mode),
                PercentComplete = e.ProgressPercentage
            });
        }

        /// <summary>
        /// This handler serves the GET issued by PortalGetUsersForClient. An error ends the
        /// operation with the mode's failure text, and otherwise the body is stored and the chain
        /// advances to parsing.
        /// </summary>
        private void WebClient_DownloadDataCompleted(object sender, DownloadDataCompletedEventArgs e)
        {
            if (e.Error != null)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = GetMessage(_mode, false),
                    Exception = e.Error
                });
                return;
            }            
            // ISO-8859-1 maps each byte to exactly one character, so decoding cannot fail on any
            // byte sequence.
            _resultString = Encoding.GetEncoding("ISO-8859-1").GetString(e.Result);
            InvokeNextStepAsync();
        }

        /// <summary>
        /// Resend an existing registration email.
        /// </summary>
        /// <param name="portalUserKey">The internal key of the portal user.</param>
        public void ResendRegistration(int portalUserKey)
        {
            // Unlike the other sync wrappers, this one discards the status that WaitWhile returns,
            // so callers cannot see whether the resend succeeded.
            WaitWhile(() => ResendRegistrationAsync(portalUserKey));
        }

        /// <summary>
        /// Resend an existing registration email.
        /// </summary>
        /// <param name="portalUserKey">The internal key of the portal user.</param>
        public void ResendRegistrationAsync(int portalUserKey)
        {
            // The mode is set at once, and ResetFields then clears leftover results before the
            // PUT.
            _mode = PermissionPortalOperationMode.ResendRegistrationEmail;
            _portalUserKey = portalUserKey;
            BeginAsync(ResetFields, PortalResendRegistration, EndOperationSuccessfully);
        }

        /// <summary>
        /// Sends a PUT with an empty body to "…/users/registration/{key}". The reply is not parsed:
        /// completion without error ends the operation successfully.
        /// </summary>
        private void PortalResendRegistration()
        {
            var uriString = StringFormatter.Format(UriBase + "PortalService/rest/users/registration/{0}", _portalUserKey.ToString(CultureInfo.InvariantCulture));
            WebClientHeaderAndCredentialsManager(ref WebClient, FirmId.ToString());
            OnStatusChanged(new PortalOperationStatusChangedEventArgs
            {
                Message = GetMessage(_mode),
                Data = new[]
                {
                    "URI", uriString
                }
            });

            try
            {
                WebClient.UploadStringAsync(new Uri(uriString), "PUT", string.Empty);
            }
            catch (WebException e)
            {
                AbortOperation(new PortalOperationStatusChangedEventArgs
                {
                    Message = GetMessage(_mode, false),
                    Exception = e,
                    Data = new[]
                    {
                        "URI", uriString
                    }
                });
            }
        }
    }
}
