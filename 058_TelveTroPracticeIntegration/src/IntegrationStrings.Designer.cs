namespace TelveTro.Practice.Integration {
    /// <summary>Represents access to strings in the TelveTro.Practice.Integration project. </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class IntegrationStrings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal IntegrationStrings() {
        }
        
        /// <summary>Returns the cached ResourceManager instance used by this class.</summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if ((resourceMan == null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TelveTro.Practice.Integration.IntegrationStrings", typeof(IntegrationStrings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>Overrides the current thread's CurrentUICulture property for all resource lookups using this strongly typed resource class.</summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string FileAndFolderPortalOperation_CouldNotDeleteFolder {
            get {
                return ResourceManager.GetString("FileAndFolderPortalOperation_CouldNotDeleteFolder", resourceCulture);
            }
        }
        
        public static string FileAndFolderPortalOperation_CouldNotDownloadFile {
            get {
                return ResourceManager.GetString("FileAndFolderPortalOperation_CouldNotDownloadFile", resourceCulture);
            }
        }
        
        public static string FileAndFolderPortalOperation_CouldNotResendNotification {
            get {
                return ResourceManager.GetString("FileAndFolderPortalOperation_CouldNotResendNotification", resourceCulture);
            }
        }
        
        public static string FileAndFolderPortalOperation_DeleteFileTransfer {
            get {
                return ResourceManager.GetString("FileAndFolderPortalOperation_DeleteFileTransfer", resourceCulture);
            }
        }
        
        public static string FileAndFolderPortalOperation_DeletingFileTransfer {
            get {
                return ResourceManager.GetString("FileAndFolderPortalOperation_DeletingFileTransfer", resourceCulture);
            }
        }
        
        public static string FileAndFolderPortalOperation_DownloadFileComplete {
            get {
                return ResourceManager.GetString("FileAndFolderPortalOperation_DownloadFileComplete", resourceCulture);
            }
        }
        
        public static string FileAndFolderPortalOperation_DownloadingFile {
            get {
                return ResourceManager.GetString("FileAndFolderPortalOperation_DownloadingFile", resourceCulture);
            }
        }
        
        public static string FileAndFolderPortalOperation_DownloadingFileNoName {
            get {
                return ResourceManager.GetString("FileAndFolderPortalOperation_DownloadingFileNoName", resourceCulture);
            }
        }
        
        public static string FileAndFolderPortalOperation_FileDownloaded {
            get {
                return ResourceManager.GetString("FileAndFolderPortalOperation_FileDownloaded", resourceCulture);
            }
        }
        
        public static string FileAndFolderPortalOperation_FileDownloadFailed {
            get {
                return ResourceManager.GetString("FileAndFolderPortalOperation_FileDownloadFailed", resourceCulture);
            }
        }
        
        public static string FileAndFolderPortalOperation_FilesDownloaded {
            get {
                return ResourceManager.GetString("FileAndFolderPortalOperation_FilesDownloaded", resourceCulture);
            }
        }
        
        public static string FileAndFolderPortalOperation_FileTransferDeleted {
            get {
                return ResourceManager.GetString("FileAndFolderPortalOperation_FileTransferDeleted", resourceCulture);
            }
        }
        
        public static string FileAndFolderPortalOperation_FileTransferDownloadError {
            get {
                return ResourceManager.GetString("FileAndFolderPortalOperation_FileTransferDownloadError", resourceCulture);
            }
        }
        
        public static string FileAndFolderPortalOperation_NotificationMessageEmailResent {
            get {
                return ResourceManager.GetString("FileAndFolderPortalOperation_NotificationMessageEmailResent", resourceCulture);
            }
        }
        
        public static string FileAndFolderPortalOperation_OperationComplete {
            get {
                return ResourceManager.GetString("FileAndFolderPortalOperation_OperationComplete", resourceCulture);
            }
        }
        
        public static string FileAndFolderPortalOperation_OperationFailed {
            get {
                return ResourceManager.GetString("FileAndFolderPortalOperation_OperationFailed", resourceCulture);
            }
        }
        
        public static string FileAndFolderPortalOperation_ResendingNotificationMessage {
            get {
                return ResourceManager.GetString("FileAndFolderPortalOperation_ResendingNotificationMessage", resourceCulture);
            }
        }
        
        public static string FileAndFolderPortalOperation_ResendNotificationEmaiError {
            get {
                return ResourceManager.GetString("FileAndFolderPortalOperation_ResendNotificationEmaiError", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_RetryLimitError {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_RetryLimitError", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_Subject {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_Subject", resourceCulture);
            }
        }
        
        public static string GoFileRoom_DocumentGrid_Checked_Out {
            get {
                return ResourceManager.GetString("GoFileRoom_DocumentGrid_Checked_Out", resourceCulture);
            }
        }
        
        public static string GoFileRoom_DocumentGrid_File_Size {
            get {
                return ResourceManager.GetString("GoFileRoom_DocumentGrid_File_Size", resourceCulture);
            }
        }
        
        public static string GoFileRoom_DocumentGrid_Last_Modified {
            get {
                return ResourceManager.GetString("GoFileRoom_DocumentGrid_Last_Modified", resourceCulture);
            }
        }
        
        public static string GoFileRoom_DocumentGrid_Pages {
            get {
                return ResourceManager.GetString("GoFileRoom_DocumentGrid_Pages", resourceCulture);
            }
        }
        
        public static string GoFileRoom_DocumentGrid_Type {
            get {
                return ResourceManager.GetString("GoFileRoom_DocumentGrid_Type", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingContro_Client_Individual_Last_Name {
            get {
                return ResourceManager.GetString("GoFileRoomMappingContro_Client_Individual_Last_Name", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingControl_Client_Associate {
            get {
                return ResourceManager.GetString("GoFileRoomMappingControl_Client_Associate", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingControl_GalsaVelscription {
            get {
                return ResourceManager.GetString("GoFileRoomMappingControl_GalsaVelscription", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingControl_Client_Entity {
            get {
                return ResourceManager.GetString("GoFileRoomMappingControl_Client_Entity", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingControl_Client_Fiscal_Year_End_Month {
            get {
                return ResourceManager.GetString("GoFileRoomMappingControl_Client_Fiscal_Year_End_Month", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingControl_Client_ID {
            get {
                return ResourceManager.GetString("GoFileRoomMappingControl_Client_ID", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingControl_Client_Individual_First_Name {
            get {
                return ResourceManager.GetString("GoFileRoomMappingControl_Client_Individual_First_Name", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingControl_Client_Industry_Code {
            get {
                return ResourceManager.GetString("GoFileRoomMappingControl_Client_Industry_Code", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingControl_Client_Manager {
            get {
                return ResourceManager.GetString("GoFileRoomMappingControl_Client_Manager", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingControl_Client_Name_1 {
            get {
                return ResourceManager.GetString("GoFileRoomMappingControl_Client_Name_1", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingControl_Client_Name_2 {
            get {
                return ResourceManager.GetString("GoFileRoomMappingControl_Client_Name_2", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingControl_Client_Office {
            get {
                return ResourceManager.GetString("GoFileRoomMappingControl_Client_Office", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingControl_Client_Partner {
            get {
                return ResourceManager.GetString("GoFileRoomMappingControl_Client_Partner", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingControl_Client_Spouse_First_Name {
            get {
                return ResourceManager.GetString("GoFileRoomMappingControl_Client_Spouse_First_Name", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingControl_Client_Spouse_Last_Name {
            get {
                return ResourceManager.GetString("GoFileRoomMappingControl_Client_Spouse_Last_Name", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingControl_Current_Login_Staff_ID {
            get {
                return ResourceManager.GetString("GoFileRoomMappingControl_Current_Login_Staff_ID", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingControl_Firm_Current_Period_End_Date {
            get {
                return ResourceManager.GetString("GoFileRoomMappingControl_Firm_Current_Period_End_Date", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingControl_Firm_Current_Year_End_Date {
            get {
                return ResourceManager.GetString("GoFileRoomMappingControl_Firm_Current_Year_End_Date", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingControl_Firm_Name {
            get {
                return ResourceManager.GetString("GoFileRoomMappingControl_Firm_Name", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingControl_Firm_Name_2 {
            get {
                return ResourceManager.GetString("GoFileRoomMappingControl_Firm_Name_2", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingControl_Report_Date {
            get {
                return ResourceManager.GetString("GoFileRoomMappingControl_Report_Date", resourceCulture);
            }
        }
        
        public static string GoFileRoomMappingControl_Report_Name {
            get {
                return ResourceManager.GetString("GoFileRoomMappingControl_Report_Name", resourceCulture);
            }
        }
        
        public static string GoFileRoomWorkflowForm_SelectWorkflow {
            get {
                return ResourceManager.GetString("GoFileRoomWorkflowForm_SelectWorkflow", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_ClientClassDescriptionError {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_ClientClassDescriptionError", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_ClientEngagementCreateError {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_ClientEngagementCreateError", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_ClientIdExistsError {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_ClientIdExistsError", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_ClientIdInvalid {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_ClientIdInvalid", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_ClientImportFailed {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_ClientImportFailed", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_ClientLimitError {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_ClientLimitError", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_ClientNoteInteractionError {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_ClientNoteInteractionError", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_ClientNoteInteractionImportFailed {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_ClientNoteInteractionImportFailed", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_ClientOnInvoiceNotValid {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_ClientOnInvoiceNotValid", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_ClientStatusDescriptionError {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_ClientStatusDescriptionError", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_ClientStatusEvent_ClientError {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_ClientStatusEvent_ClientError", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_ClientStatusEventImportFailed {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_ClientStatusEventImportFailed", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_ClientStatusEventsMergeFailed {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_ClientStatusEventsMergeFailed", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_CommitError {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_CommitError", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_ContentTypeNotSupported {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_ContentTypeNotSupported", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_CreateClientStatusEventRecordError {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_CreateClientStatusEventRecordError", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_DefaultEngagementTemplateNotFoundError {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_DefaultEngagementTemplateNotFoundError", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_EmptyClientIdError {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_EmptyClientIdError", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_FirmNotFound {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_FirmNotFound", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_InRow {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_InRow", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_IntegrationInvoiceError {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_IntegrationInvoiceError", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_MergeRefreshedChangesError {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_MergeRefreshedChangesError", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_null {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_null", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_RowSaveError {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_RowSaveError", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_SaveRowError {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_SaveRowError", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_SaveRowOfTableError {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_SaveRowOfTableError", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_StatusEventImportFailed {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_StatusEventImportFailed", resourceCulture);
            }
        }
        
        public static string IntegrationDataFacade_UnspecifiedError {
            get {
                return ResourceManager.GetString("IntegrationDataFacade_UnspecifiedError", resourceCulture);
            }
        }
        
        public static string IntegrationExternalAdapter_FileDoesNotExist {
            get {
                return ResourceManager.GetString("IntegrationExternalAdapter_FileDoesNotExist", resourceCulture);
            }
        }
        
        public static string IntegrationExternalAdapter_InputStreamContentNotXml {
            get {
                return ResourceManager.GetString("IntegrationExternalAdapter_InputStreamContentNotXml", resourceCulture);
            }
        }
        
        public static string IntegrationImportException_ActiveClientHasEndDate {
            get {
                return ResourceManager.GetString("IntegrationImportException_ActiveClientHasEndDate", resourceCulture);
            }
        }
        
        public static string IntegrationImportException_DefaultDateValue {
            get {
                return ResourceManager.GetString("IntegrationImportException_DefaultDateValue", resourceCulture);
            }
        }
        
        public static string IntegrationImportException_MissingMandatoryValue {
            get {
                return ResourceManager.GetString("IntegrationImportException_MissingMandatoryValue", resourceCulture);
            }
        }
        
        public static string IntegrationImportException_TooLongIgnored {
            get {
                return ResourceManager.GetString("IntegrationImportException_TooLongIgnored", resourceCulture);
            }
        }
        
        public static string IntegrationImportException_TooLongTruncated {
            get {
                return ResourceManager.GetString("IntegrationImportException_TooLongTruncated", resourceCulture);
            }
        }
        
        public static string IntegrationImportException_TooManyLines {
            get {
                return ResourceManager.GetString("IntegrationImportException_TooManyLines", resourceCulture);
            }
        }
        
        public static string IntegrationService_CouldNotImportIntegrationData {
            get {
                return ResourceManager.GetString("IntegrationService_CouldNotImportIntegrationData", resourceCulture);
            }
        }
        
        public static string IntegrationService_CouldNotLoadIntegrationDataForFile {
            get {
                return ResourceManager.GetString("IntegrationService_CouldNotLoadIntegrationDataForFile", resourceCulture);
            }
        }
        
        public static string IntegrationTransform_IntegrationSchemaLoadError {
            get {
                return ResourceManager.GetString("IntegrationTransform_IntegrationSchemaLoadError", resourceCulture);
            }
        }
        
        public static string IntegrationTransform_LoadError_ConstraintData {
            get {
                return ResourceManager.GetString("IntegrationTransform_LoadError_ConstraintData", resourceCulture);
            }
        }
        
        public static string IntegrationTransform_LoadError_XmlError {
            get {
                return ResourceManager.GetString("IntegrationTransform_LoadError_XmlError", resourceCulture);
            }
        }
        
        public static string IntegrationTransform_ReadError {
            get {
                return ResourceManager.GetString("IntegrationTransform_ReadError", resourceCulture);
            }
        }
        
        public static string InternetExplorerLauncher_CouldNotOpenInInternetExplorer {
            get {
                return ResourceManager.GetString("InternetExplorerLauncher_CouldNotOpenInInternetExplorer", resourceCulture);
            }
        }
        
        public static string MappingTable_Client_Custom_Field {
            get {
                return ResourceManager.GetString("MappingTable_Client_Custom_Field", resourceCulture);
            }
        }
        
        public static string MappingTable_GoFileRoom_Index_List_Item {
            get {
                return ResourceManager.GetString("MappingTable_GoFileRoom_Index_List_Item", resourceCulture);
            }
        }
        
        public static string MappingTable_Practice_CS_Field {
            get {
                return ResourceManager.GetString("MappingTable_Practice_CS_Field", resourceCulture);
            }
        }
        
        public static string MappingTable_Text {
            get {
                return ResourceManager.GetString("MappingTable_Text", resourceCulture);
            }
        }
        
        public static string OnlineBillPayOperation_Action {
            get {
                return ResourceManager.GetString("OnlineBillPayOperation_Action", resourceCulture);
            }
        }
        
        public static string OnlineBillPayOperation_AddClientMapping {
            get {
                return ResourceManager.GetString("OnlineBillPayOperation_AddClientMapping", resourceCulture);
            }
        }
        
        public static string OnlineBillPayOperation_CancelPrinting {
            get {
                return ResourceManager.GetString("OnlineBillPayOperation_CancelPrinting", resourceCulture);
            }
        }
        
        public static string OnlineBillPayOperation_Exception {
            get {
                return ResourceManager.GetString("OnlineBillPayOperation_Exception", resourceCulture);
            }
        }
        
        public static string OnlineBillPayOperation_GetClientMappings {
            get {
                return ResourceManager.GetString("OnlineBillPayOperation_GetClientMappings", resourceCulture);
            }
        }
        
        public static string OnlineBillPayOperation_InvoiceMappingOutOfDate {
            get {
                return ResourceManager.GetString("OnlineBillPayOperation_InvoiceMappingOutOfDate", resourceCulture);
            }
        }
        
        public static string OnlineBillPayOperation_PortalHasBeenDeleted {
            get {
                return ResourceManager.GetString("OnlineBillPayOperation_PortalHasBeenDeleted", resourceCulture);
            }
        }
        
        public static string OnlineBillPayOperation_RemoveClientMapping {
            get {
                return ResourceManager.GetString("OnlineBillPayOperation_RemoveClientMapping", resourceCulture);
            }
        }
        
        public static string OnlineBillPayOperation_RetryTheMappingOperation {
            get {
                return ResourceManager.GetString("OnlineBillPayOperation_RetryTheMappingOperation", resourceCulture);
            }
        }
        
        public static string OnlineBillPayOperation_SeeListOfAffectedPortalsAndClients {
            get {
                return ResourceManager.GetString("OnlineBillPayOperation_SeeListOfAffectedPortalsAndClients", resourceCulture);
            }
        }
        
        public static string OnlineBillPayOperation_SynchronizationIncomplete {
            get {
                return ResourceManager.GetString("OnlineBillPayOperation_SynchronizationIncomplete", resourceCulture);
            }
        }
        
        public static string OnlineBillPayOperation_UpdateGalsaVelscription {
            get {
                return ResourceManager.GetString("OnlineBillPayOperation_UpdateGalsaVelscription", resourceCulture);
            }
        }
        
        public static string OnlineBillPayOperation_ValidatePortal {
            get {
                return ResourceManager.GetString("OnlineBillPayOperation_ValidatePortal", resourceCulture);
            }
        }
        
        public static string OnlineBillPayOperation_WhatWouldYouLikeToDo {
            get {
                return ResourceManager.GetString("OnlineBillPayOperation_WhatWouldYouLikeToDo", resourceCulture);
            }
        }
        
        public static string DraleRen_DidNotReplaceOrRenameDocument {
            get {
                return ResourceManager.GetString("DraleRen_DidNotReplaceOrRenameDocument", resourceCulture);
            }
        }
        
        public static string DraleRen_UnableToFindOrCreateFolder {
            get {
                return ResourceManager.GetString("DraleRen_UnableToFindOrCreateFolder", resourceCulture);
            }
        }
        
        public static string DraleRen_UnableToSendDocument {
            get {
                return ResourceManager.GetString("DraleRen_UnableToSendDocument", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_ChangingPermissions {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_ChangingPermissions", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_GalsaVelscriptionError {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_GalsaVelscriptionError", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_ClientIdError {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_ClientIdError", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Could_not_parse_Get_Users_For_Client_result {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Could_not_parse_Get_Users_For_Client_result", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Could_not_parse_web_service_result {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Could_not_parse_web_service_result", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_CouldNotParseCreatePortalResult {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_CouldNotParseCreatePortalResult", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_CreatePortalError {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_CreatePortalError", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_CreatingPortal {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_CreatingPortal", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_AddMapping_Failure {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_AddMapping_Failure", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_AddMapping_Progress {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_AddMapping_Progress", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_AddMapping_Success {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_AddMapping_Success", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_CreateUser {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_CreateUser", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_CreateUser_Failure {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_CreateUser_Failure", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_CreateUser_Success {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_CreateUser_Success", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_GetUsers_Failure {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_GetUsers_Failure", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_GetUsers_Progress {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_GetUsers_Progress", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_GetUsers_Success {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_GetUsers_Success", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_GrantMobileCs_Failure {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_GrantMobileCs_Failure", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_GrantMobileCs_Progress {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_GrantMobileCs_Progress", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_GrantMobileCs_Success {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_GrantMobileCs_Success", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_GrantOnlineBillPay_Failure {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_GrantOnlineBillPay_Failure", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_GrantOnlineBillPay_Progress {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_GrantOnlineBillPay_Progress", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_GrantOnlineBillPay_Success {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_GrantOnlineBillPay_Success", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_PromoteTemporary_Failure {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_PromoteTemporary_Failure", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_PromoteTemporary_Progress {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_PromoteTemporary_Progress", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_PromoteTemporary_Success {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_PromoteTemporary_Success", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_RemoveMapping_Failure {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_RemoveMapping_Failure", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_RemoveMapping_Progress {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_RemoveMapping_Progress", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_RemoveMapping_Success {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_RemoveMapping_Success", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_Resend_Failure {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_Resend_Failure", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_Resend_Progress {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_Resend_Progress", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_Resend_Success {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_Resend_Success", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_RevokeMobileCs_Failure {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_RevokeMobileCs_Failure", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_RevokeMobileCs_Progress {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_RevokeMobileCs_Progress", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_RevokeMobileCs_Success {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_RevokeMobileCs_Success", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_RevokeOnlineBillPay_Failure {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_RevokeOnlineBillPay_Failure", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_RevokeOnlineBillPay_Progress {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_RevokeOnlineBillPay_Progress", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_RevokeOnlineBillPay_Success {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_RevokeOnlineBillPay_Success", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_UpdateClient_Failure {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_UpdateClient_Failure", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_UpdateClient_Progress {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_UpdateClient_Progress", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_Mode_UpdateClient_Success {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_Mode_UpdateClient_Success", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_ParseUpdateClientError {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_ParseUpdateClientError", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_PortalCreatedSuccessfully {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_PortalCreatedSuccessfully", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_PortalUserRecordMissingError {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_PortalUserRecordMissingError", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_PortalUserTableUpdateError {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_PortalUserTableUpdateError", resourceCulture);
            }
        }
        
        public static string PermissionPortalOperation_UnexpectedPortalServerResponse {
            get {
                return ResourceManager.GetString("PermissionPortalOperation_UnexpectedPortalServerResponse", resourceCulture);
            }
        }
        
        public static string PortalOperationBase_CommitFileTransferError {
            get {
                return ResourceManager.GetString("PortalOperationBase_CommitFileTransferError", resourceCulture);
            }
        }
        
        public static string PortalOperationBase_CreatedTemporaryFolder {
            get {
                return ResourceManager.GetString("PortalOperationBase_CreatedTemporaryFolder", resourceCulture);
            }
        }
        
        public static string PortalOperationBase_CreatingTemporaryFolder {
            get {
                return ResourceManager.GetString("PortalOperationBase_CreatingTemporaryFolder", resourceCulture);
            }
        }
        
        public static string PortalOperationBase_DeleteTemporaryFileError {
            get {
                return ResourceManager.GetString("PortalOperationBase_DeleteTemporaryFileError", resourceCulture);
            }
        }
        
        public static string PortalOperationBase_DeleteTemporaryFolderError {
            get {
                return ResourceManager.GetString("PortalOperationBase_DeleteTemporaryFolderError", resourceCulture);
            }
        }
        
        public static string PortalOperationBase_UserCanceled {
            get {
                return ResourceManager.GetString("PortalOperationBase_UserCanceled", resourceCulture);
            }
        }
        
        public static string PortalOperationErrorDetail_401 {
            get {
                return ResourceManager.GetString("PortalOperationErrorDetail_401", resourceCulture);
            }
        }
        
        public static string PortalOperationErrorDetail_403 {
            get {
                return ResourceManager.GetString("PortalOperationErrorDetail_403", resourceCulture);
            }
        }
        
        public static string PortalOperationErrorDetail_404 {
            get {
                return ResourceManager.GetString("PortalOperationErrorDetail_404", resourceCulture);
            }
        }
        
        public static string PortalOperationErrorDetail_405 {
            get {
                return ResourceManager.GetString("PortalOperationErrorDetail_405", resourceCulture);
            }
        }
        
        public static string PortalOperationErrorDetail_409 {
            get {
                return ResourceManager.GetString("PortalOperationErrorDetail_409", resourceCulture);
            }
        }
        
        public static string PortalOperationErrorDetail_CreateMessage_409 {
            get {
                return ResourceManager.GetString("PortalOperationErrorDetail_CreateMessage_409", resourceCulture);
            }
        }
        
        public static string PortalOperationErrorDetail_CreateUser_403 {
            get {
                return ResourceManager.GetString("PortalOperationErrorDetail_CreateUser_403", resourceCulture);
            }
        }
        
        public static string PortalOperationErrorDetail_CreateUser_406 {
            get {
                return ResourceManager.GetString("PortalOperationErrorDetail_CreateUser_406", resourceCulture);
            }
        }
        
        public static string PortalOperationErrorDetail_CreateUser_409 {
            get {
                return ResourceManager.GetString("PortalOperationErrorDetail_CreateUser_409", resourceCulture);
            }
        }
        
        public static string PortalOperationErrorDetail_CreateUser_415 {
            get {
                return ResourceManager.GetString("PortalOperationErrorDetail_CreateUser_415", resourceCulture);
            }
        }
        
        public static string PortalOperationErrorDetail_EasyFileUploadFolders_403 {
            get {
                return ResourceManager.GetString("PortalOperationErrorDetail_EasyFileUploadFolders_403", resourceCulture);
            }
        }
        
        public static string PortalOperationErrorDetail_EasyFileUploadFolders_406 {
            get {
                return ResourceManager.GetString("PortalOperationErrorDetail_EasyFileUploadFolders_406", resourceCulture);
            }
        }
        
        public static string PortalOperationErrorDetail_EasyFileUploadFolders_409 {
            get {
                return ResourceManager.GetString("PortalOperationErrorDetail_EasyFileUploadFolders_409", resourceCulture);
            }
        }
        
        public static string PortalOperationErrorDetail_Expiration_401 {
            get {
                return ResourceManager.GetString("PortalOperationErrorDetail_Expiration_401", resourceCulture);
            }
        }
        
        public static string PortalOperationErrorDetail_Expiration_409 {
            get {
                return ResourceManager.GetString("PortalOperationErrorDetail_Expiration_409", resourceCulture);
            }
        }
        
        public static string PortalOperationStatusChangedEventArgs_UnspecifiedDatabaseError {
            get {
                return ResourceManager.GetString("PortalOperationStatusChangedEventArgs_UnspecifiedDatabaseError", resourceCulture);
            }
        }
        
        public static string PortalUserPortalOperation_CouldNotDownloadPortalUsers {
            get {
                return ResourceManager.GetString("PortalUserPortalOperation_CouldNotDownloadPortalUsers", resourceCulture);
            }
        }
        
        public static string PortalUserPortalOperation_CouldNotReadPortalInformation {
            get {
                return ResourceManager.GetString("PortalUserPortalOperation_CouldNotReadPortalInformation", resourceCulture);
            }
        }
        
        public static string PortalUserPortalOperation_DownloadedPortalInformation {
            get {
                return ResourceManager.GetString("PortalUserPortalOperation_DownloadedPortalInformation", resourceCulture);
            }
        }
        
        public static string PortalUserPortalOperation_DownloadingClientPortals {
            get {
                return ResourceManager.GetString("PortalUserPortalOperation_DownloadingClientPortals", resourceCulture);
            }
        }
        
        public static string PortalUserPortalOperation_DownloadingPortals {
            get {
                return ResourceManager.GetString("PortalUserPortalOperation_DownloadingPortals", resourceCulture);
            }
        }
        
        public static string PortalUserPortalOperation_DownloadingStaffPortals {
            get {
                return ResourceManager.GetString("PortalUserPortalOperation_DownloadingStaffPortals", resourceCulture);
            }
        }
        
        public static string PortalUserPortalOperation_ErrorEncounteredWhileDownloadingPortalInformation {
            get {
                return ResourceManager.GetString("PortalUserPortalOperation_ErrorEncounteredWhileDownloadingPortalInformation", resourceCulture);
            }
        }
        
        public static string PortalUserPortalOperation_OperationFailed {
            get {
                return ResourceManager.GetString("PortalUserPortalOperation_OperationFailed", resourceCulture);
            }
        }
        
        public static string PortalUserPortalOperation_PortalUserCacheUpdatedSuccessfully {
            get {
                return ResourceManager.GetString("PortalUserPortalOperation_PortalUserCacheUpdatedSuccessfully", resourceCulture);
            }
        }
        
        public static string PortalUserPortalOperation_PreparingToUpdatePortalUserInformation {
            get {
                return ResourceManager.GetString("PortalUserPortalOperation_PreparingToUpdatePortalUserInformation", resourceCulture);
            }
        }
        
        public static string PortalUserPortalOperation_ReadingPortalInformation {
            get {
                return ResourceManager.GetString("PortalUserPortalOperation_ReadingPortalInformation", resourceCulture);
            }
        }
        
        public static string PortalUserPortalOperation_UpdatingPortalCache {
            get {
                return ResourceManager.GetString("PortalUserPortalOperation_UpdatingPortalCache", resourceCulture);
            }
        }
        
        public static string PortalUserPortalOperation_UserCanceledWhileDownloadingPortalInformation {
            get {
                return ResourceManager.GetString("PortalUserPortalOperation_UserCanceledWhileDownloadingPortalInformation", resourceCulture);
            }
        }
        
        public static string Utilities_CurrencyMustBeDigits {
            get {
                return ResourceManager.GetString("Utilities_CurrencyMustBeDigits", resourceCulture);
            }
        }
        
        public static string Utilities_DateFormatError {
            get {
                return ResourceManager.GetString("Utilities_DateFormatError", resourceCulture);
            }
        }
        
        public static string Utilities_FloatsMustBeDigits {
            get {
                return ResourceManager.GetString("Utilities_FloatsMustBeDigits", resourceCulture);
            }
        }
        
        public static string Utilities_IndexValueDateFormatError {
            get {
                return ResourceManager.GetString("Utilities_IndexValueDateFormatError", resourceCulture);
            }
        }
        
        public static string Utilities_IndexValueRequired {
            get {
                return ResourceManager.GetString("Utilities_IndexValueRequired", resourceCulture);
            }
        }
        
        public static string Utilities_IndexValueTooLong {
            get {
                return ResourceManager.GetString("Utilities_IndexValueTooLong", resourceCulture);
            }
        }
        
        public static string Utilities_IndexValueUnknownDateFormat {
            get {
                return ResourceManager.GetString("Utilities_IndexValueUnknownDateFormat", resourceCulture);
            }
        }
        
        public static string Utilities_IntegersMustBeDigits {
            get {
                return ResourceManager.GetString("Utilities_IntegersMustBeDigits", resourceCulture);
            }
        }
        
        public static string Utilities_LimitedDateTimeFormatsAllowed {
            get {
                return ResourceManager.GetString("Utilities_LimitedDateTimeFormatsAllowed", resourceCulture);
            }
        }
        
        public static string Utilities_LoginToGoFileRoomFailed {
            get {
                return ResourceManager.GetString("Utilities_LoginToGoFileRoomFailed", resourceCulture);
            }
        }
        
        public static string Utilities_LookupListInvalidSelection {
            get {
                return ResourceManager.GetString("Utilities_LookupListInvalidSelection", resourceCulture);
            }
        }
        
        public static string Utilities_ValueNotFound {
            get {
                return ResourceManager.GetString("Utilities_ValueNotFound", resourceCulture);
            }
        }
        
        public static string WorkflowUtilities_OpenGoFileRoomWorkflowInInternetExplorer {
            get {
                return ResourceManager.GetString("WorkflowUtilities_OpenGoFileRoomWorkflowInInternetExplorer", resourceCulture);
            }
        }
    }
}
