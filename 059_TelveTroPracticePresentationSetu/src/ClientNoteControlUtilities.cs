namespace TelveTro.Practice.Presentation.Setup {
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Windows.Forms;
    using Setup;

    using ClientNoteManagement.Forms;
    using ClientNoteManagement.Interop;

    using JetBrains.Annotations;

    using TelveTro.Common;
    using TelveTro.Common.DataService;
    using TelveTro.Common.Datasharing;
    using TelveTro.Common.DataSharing;
    using TelveTro.Common.Log;
    using TelveTro.Common.Settings;
    using TelveTro.Practice.Datasharing;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.Enumerations;

    /// <summary>
    /// Contains methods designed to ease working with 
    /// <see cref="ClientNoteControl"/> forms.
    /// </summary>
    public static class ClientNoteControlUtilities {
        /// <summary>
        /// Creates and returns a new <see cref="ClientNoteControl"/>
        /// instance configured with standard settings.
        /// </summary>
        /// <returns>
        /// A new <see cref="ClientNoteControl"/> instance.
        /// </returns>
        [NotNull]
        public static ClientNoteControl CreateClientNoteControl() {
            ClientNoteControl clientNoteControl = new ClientNoteControl {
                AutoSize = true,
                ClientFye = DateTime.MinValue,
                ClientId = null,
                ClientName = null,
                Dock = DockStyle.Fill,
                HostAppName = null,
                HostAppPath = null,
                Location = new System.Drawing.Point(16, 104),
                Name = "clientNoteControl",
                OleManager = null,
                Size = new System.Drawing.Size(493, 331),
                TabIndex = 2,
                Tin = null,
            };

            return clientNoteControl;
        }

        /// <summary>
        /// Loads a client into the given <see cref="ClientNoteControl"/>
        /// (assumed to have been initially constructed and configured via 
        /// <see cref="CreateClientNoteControl"/>).
        /// </summary>
        /// <param name="control">
        /// A <see cref="ClientNoteControl"/> instance.
        /// </param>
        /// <param name="readOnly">
        /// <c>true</c> to put <paramref name="control"/> in read-only mode;
        /// otherwise, <c>false</c>.
        /// </param>
        /// <param name="dataService">
        /// A <see cref="ICommonDataService"/> instance.
        /// </param>
        /// <param name="pathGroup">
        /// An <see cref="IPathGroup"/> instance used to notify
        /// partner apps using Datasharing of the the client load.
        /// May be <c>null</c>.
        /// </param>
        /// <param name="clientId">
        /// The record_ID for the client to be loaded.
        /// </param>
        /// <param name="clientName">
        /// The name of the client to be loaded.
        /// </param>
        /// <param name="clientEinSsn">
        /// The client_EIN_SSN of the client to be loaded.
        /// </param>
        /// <param name="comments">
        /// The comments associated with the client.
        /// </param>
        /// <param name="clientNoteData">
        /// The client_note_data associated with the client.
        /// </param>
        /// <returns>
        /// <c>true</c> if the client was loaded; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="control"/> was <c>null</c>.
        /// <br/>-or-<br/>
        /// <paramref name="dataService"/> was <c>null</c>.
        /// </exception>
        public static bool LoadClient([NotNull] ClientNoteControl control, bool readOnly, [NotNull] ICommonDataService dataService, [CanBeNull] IPathGroup pathGroup, [CanBeNull] string clientId, [CanBeNull] string clientName, [CanBeNull] string clientEinSsn, [CanBeNull] string comments, [CanBeNull] string clientNoteData) {
            if (control == null) {
                throw new ArgumentNullException("control");
            }
            if (dataService == null) {
                throw new ArgumentNullException("dataService");
            }

            // With no path group supplied, a default rooted at the Datasharing path is built, so
            // datasharing still has a path group to use.
            IPathGroup effectivePathGroup =
                pathGroup ??
                new PathGroup(
                    DatasharingLogicBase.Instance.DatasharingPath,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null,
                    null);

            object datasharingHandle = null;
            
            // Passing null for client ID or name disables client note
            // data sharing.
            if (!String.IsNullOrEmpty(clientId) && !String.IsNullOrEmpty(clientName)) {
                // This replaces any path groups already set on the shared Datasharing application
                // with this single one before the handle is created.
                TelveTro.Common.Datasharing.DatasharingApplication.Instance.PathGroups = new List<IPathGroup> { effectivePathGroup };
                datasharingHandle =
                    DatasharingService.CreateHandleForClientNoteControl(
                        effectivePathGroup,
                        clientId,
                        clientName,
                        null);

                // Only the COM object inside a WCisClient is handed to the control; any other
                // handle type becomes null and datasharing is turned off.
                WCisClient datasharingNoteHandle = datasharingHandle as WCisClient;
                datasharingHandle = datasharingNoteHandle == null
                    ? null
                    : datasharingNoteHandle.ComObject;
            }

            if (datasharingHandle == null) {
                Logger.Info("Client notes will not be datashared. oleManager instance for the ClientNoteControl not instantiated.");
            }

            // Ensure we don't pass null explicitly for the client note data.
            string hostAppPath = System.Windows.Forms.Application.ExecutablePath;
            // Client note data takes precedence over comments; when both are null or empty an
            // empty string is passed, never null.
            string clientNoteDataOrCommentsParam =
                !String.IsNullOrEmpty(clientNoteData)
                    ? clientNoteData
                    : (comments ?? String.Empty);

            // The EIN/SSN is never written to the log; only whether it was null is recorded.
            string loggedEinSsn = clientEinSsn == null ? "<null>" : "<redacted>";

            Logger.Info(String.Format(CultureInfo.InvariantCulture, "Calling IClientNoteControl.Initialize() with the following parameters: '{0}', '{1}', '{2}', '{3}'.", hostAppPath ?? "<null>", datasharingHandle ?? "<null>", loggedEinSsn, clientNoteDataOrCommentsParam ?? "<null>"));
            try {
                control.Initialize(
                    hostAppPath,
                    datasharingHandle,
                    clientEinSsn,
                    clientNoteDataOrCommentsParam);

                // The UI language is set only after Initialize succeeds; a failure in either call
                // makes the load return false.
                string uiCulture = Common.Formatter.CurrentUICulture.Name;
                control.setPreferredUILanguage(uiCulture);
                
                Logger.Info(String.Format(CultureInfo.InvariantCulture, "Called IClientNoteControl.Initialize() with the following parameters: '{0}', '{1}', '{2}', '{3}'.", hostAppPath ?? "<null>", datasharingHandle ?? "<null>", loggedEinSsn, clientNoteDataOrCommentsParam ?? "<null>"));
            }
            catch (Exception ex) {
                Logger.Error(ex);

                // Do not allow the client note to be used.
                return false;
            }

            // ReadOnly is set after Initialize, so the mode applies to the content that was just
            // loaded.
            control.ReadOnly = readOnly;
            Logger.Info(String.Format(CultureInfo.InvariantCulture, "Set IClientNoteControl.ReadOnly to {0}", readOnly));

            // Partner apps are added only when both the EIN/SSN and the client ID are non-empty.
            if (!String.IsNullOrEmpty(clientEinSsn) && !String.IsNullOrEmpty(clientId)) {
                // Make client notes available to the partner applications.
                foreach (string partnerAppPath in DatasharingSync.GetPartnerAppPaths()) {
                    Logger.Info(String.Format(CultureInfo.InvariantCulture, "Attempting to add partner app '{0}' to ClientNoteControl.", partnerAppPath ?? String.Empty));
                    // A failure to add one partner app is logged as a warning and the rest are
                    // still tried; it does not fail the load.
                    try {
                        control.AddPartnerAppPath(partnerAppPath);
                        Logger.Info(String.Format(CultureInfo.InvariantCulture, "Added partner app '{0}' to ClientNoteControl.", partnerAppPath ?? String.Empty));
                    }
                    catch (Exception ex) {
                        Logger.Warning(ex);
                        Logger.Info(String.Format(CultureInfo.InvariantCulture, "Could not add partner app '{0}' to ClientNoteControl: {1}.", partnerAppPath ?? String.Empty, ex));
                    }
                }
            }

            Logger.Info("Calling IClientNoteControl.Display()");
            // Display runs last, after read-only mode and partner apps are configured; a failure
            // here also returns false.
            try {
                control.Display();
                Logger.Info("Called IClientNoteControl.Display()");
            }
            catch (Exception ex) {
                Logger.Error(ex);

                // Do not allow the client note to be used.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Updates the client note and client note hosting application data
        /// (client_note_data) in the data repository if the client note control
        /// reports a change due to user edit.
        /// </summary>
        /// <param name="noteControl">
        /// An <see cref="IClientNoteControl"/> instance (assumed to have been
        /// correctly initialized/loaded via <see cref="LoadClient"/>).
        /// </param>
        /// <param name="clientKey">
        /// The client_KEY of the client to be updated.
        /// </param>
        public static void UpdateClientNoteData([NotNull] IClientNoteControl noteControl, int clientKey) {
            // Nothing is written unless the control reports a user change and the current user has
            // the client memo edit role.
            if (!noteControl.getChanged() || !ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Client_Memo_Edit)) {
                return;
            }

            IDataService dataService = ServiceManager.CurrentDataService;

            DataTable clientData = dataService
                .QueryTable(
                    "Client",
                    Entities.Client
                        .DropAllBut(Fields.ClientKey, Fields.Comments, Fields.ClientNoteData)
                        .Restrict(Fields.ClientKey == clientKey));
            
            // A client key that matches no row leaves the repository unchanged and gives no
            // warning.
            if (clientData.Rows.Count > 0) {
                // The schema is filled before the merge so the merged row has the typed columns
                // that the update expects.
                DataSet clientDataSet = new DataSet { Locale = CultureInfo.InvariantCulture };
                ClientEntity.Instance.FillSchema(
                    clientDataSet,
                    ClientEntity.ClientKeyColumnDescriptor,
                    ClientEntity.CommentsColumnDescriptor,
                    ClientEntity.ClientNoteDataColumnDescriptor);

                clientDataSet.Merge(clientData);
                DataRow clientRow = clientDataSet.Tables["Client"].Rows[0];
                // client_note_data holds the host app settings, and comments holds the plain-text
                // note, so reads that use only comments stay in step with the edit.
                clientRow["client_note_data"] = noteControl.getHostAppSettings();
                clientRow["comments"] = noteControl.getClientNoteData("plain");
                clientRow.EndEdit();

                DataSet updateResults = dataService.Update(clientDataSet);
                // A failed update is logged only and is not thrown, so the caller is never told
                // the save failed.
                if (updateResults.HasErrors) {
                    Logger.Warning(String.Format(CultureInfo.InvariantCulture, "Could not update client_note_data for client_KEY {0}: {1}", clientKey, DataSetTools.GetFirstError(updateResults) ?? "Unspecified error."));
                }
            }
        }

        /// <summary>
        /// Retrieves the client note (comments) and hosting application 
        /// settings (client_note_data) from the data repository for
        /// the specified client.
        /// </summary>
        /// <param name="dataService">
        /// An <see cref="ICommonDataService"/> implementation used to 
        /// retrieve the results.
        /// </param>
        /// <param name="clientKey">
        /// The client_KEY of the client for which the client note
        /// and hosting application settings should be retrieved.
        /// </param>
        /// <returns>
        /// A tuple whose first element is the client note (comments) and
        /// whose second element is the client note hosting application settings
        /// (client_note_data).  Both are null if the client is not found.
        /// </returns>
        public static Tuple<string, string> GetClientNotes([NotNull] ICommonDataService dataService, int clientKey) {
            DataRow clientRow =
                dataService.QueryRow(
                    Entities.Client
                        .Restrict(Fields.ClientKey == clientKey)
                        .DropAllBut(Fields.Comments, Fields.ClientNoteData));

            // When the client exists, a DBNull in either column is returned as null.
            if (clientRow != null) {
                return Tuple.Create(
                    clientRow["comments"] as string,
                    clientRow["client_note_data"] as string);
            }

            // No matching client gives a tuple of two nulls, never a null tuple.
            return new Tuple<string, string>(null, null);
        }
    }
}
