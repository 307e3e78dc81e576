namespace TelveTro.Practice.Resources {
    public partial class Strings {
        
        public static string ExportGLEntryScreen_Export_Journal_Entries {
            get {
                return ResourceManager.GetString("ExportGLEntryScreen_Export_Journal_Entries", resourceCulture);
            }
        }
        
        public static string ExportGLEntryView_Export {
            get {
                return ResourceManager.GetString("ExportGLEntryView_Export", resourceCulture);
            }
        }
        
        public static string ExportGLEntryView_Export_entries_for_ {
            get {
                return ResourceManager.GetString("ExportGLEntryView_Export_entries_for_", resourceCulture);
            }
        }
        
        public static string ExportGLEntryView_Journal {
            get {
                return ResourceManager.GetString("ExportGLEntryView_Journal", resourceCulture);
            }
        }
        
        public static string ExportGLEntryView_Options {
            get {
                return ResourceManager.GetString("ExportGLEntryView_Options", resourceCulture);
            }
        }
        
        public static string ExportGLEntryView_To {
            get {
                return ResourceManager.GetString("ExportGLEntryView_To", resourceCulture);
            }
        }
        
        public static string ExportOptionsForm_ConfirmCancelSave {
            get {
                return ResourceManager.GetString("ExportOptionsForm_ConfirmCancelSave", resourceCulture);
            }
        }
        
        public static string ExportOptionsForm_EnumTypeParamExceptionText {
            get {
                return ResourceManager.GetString("ExportOptionsForm_EnumTypeParamExceptionText", resourceCulture);
            }
        }
        
        public static string ExportOptionsForm_GLAccountAssignments {
            get {
                return ResourceManager.GetString("ExportOptionsForm_GLAccountAssignments", resourceCulture);
            }
        }
        
        public static string ExportOptionsForm_GLInformation {
            get {
                return ResourceManager.GetString("ExportOptionsForm_GLInformation", resourceCulture);
            }
        }
        
        public static string ExportOptionsForm_Options {
            get {
                return ResourceManager.GetString("ExportOptionsForm_Options", resourceCulture);
            }
        }
        
        public static string ExportReportPresenter_BoilerPlateInstructions {
            get {
                return ResourceManager.GetString("ExportReportPresenter_BoilerPlateInstructions", resourceCulture);
            }
        }
        
        public static string ExportReportPresenter_ExportingStatusText {
            get {
                return ResourceManager.GetString("ExportReportPresenter_ExportingStatusText", resourceCulture);
            }
        }
        
        public static string ExportReportPresenter_ExportPathNotThere {
            get {
                return ResourceManager.GetString("ExportReportPresenter_ExportPathNotThere", resourceCulture);
            }
        }
        
        public static string ExportReportPresenter_NumCFsExported {
            get {
                return ResourceManager.GetString("ExportReportPresenter_NumCFsExported", resourceCulture);
            }
        }
        
        public static string ExportReportPresenter_NumCFsInEmail {
            get {
                return ResourceManager.GetString("ExportReportPresenter_NumCFsInEmail", resourceCulture);
            }
        }
        
        public static string ExportReportPresenter_NumCfsNotExported {
            get {
                return ResourceManager.GetString("ExportReportPresenter_NumCfsNotExported", resourceCulture);
            }
        }
        
        public static string ExportReportPresenter_PracticeCSCustomFormat {
            get {
                return ResourceManager.GetString("ExportReportPresenter_PracticeCSCustomFormat", resourceCulture);
            }
        }
        
        public static string ExportReportScreen_ExportCustomFormats {
            get {
                return ResourceManager.GetString("ExportReportScreen_ExportCustomFormats", resourceCulture);
            }
        }
        
        public static string ExportReportView_DirectoryDNE {
            get {
                return ResourceManager.GetString("ExportReportView_DirectoryDNE", resourceCulture);
            }
        }
        
        public static string ExportReportView_DirectoryDNEAndCantMakeIt {
            get {
                return ResourceManager.GetString("ExportReportView_DirectoryDNEAndCantMakeIt", resourceCulture);
            }
        }
        
        public static string ExportReportView_DirectoryDNESoMakeIt {
            get {
                return ResourceManager.GetString("ExportReportView_DirectoryDNESoMakeIt", resourceCulture);
            }
        }
        
        public static string ExportReportView_E_mail {
            get {
                return ResourceManager.GetString("ExportReportView_E_mail", resourceCulture);
            }
        }
        
        public static string ExportReportView_EnterValidPath {
            get {
                return ResourceManager.GetString("ExportReportView_EnterValidPath", resourceCulture);
            }
        }
        
        public static string ExportReportView_Export_Custom_Formats_to {
            get {
                return ResourceManager.GetString("ExportReportView_Export_Custom_Formats_to", resourceCulture);
            }
        }
        
        public static string ExportReportView_ExportSelected {
            get {
                return ResourceManager.GetString("ExportReportView_ExportSelected", resourceCulture);
            }
        }
        
        public static string ExportReportView_File {
            get {
                return ResourceManager.GetString("ExportReportView_File", resourceCulture);
            }
        }
        
        public static string ExportReportView_InvalidEmails {
            get {
                return ResourceManager.GetString("ExportReportView_InvalidEmails", resourceCulture);
            }
        }
        
        public static string ExportReportView_InvalidPath {
            get {
                return ResourceManager.GetString("ExportReportView_InvalidPath", resourceCulture);
            }
        }
        
        public static string ExportReportView_ReplaceExistingFile {
            get {
                return ResourceManager.GetString("ExportReportView_ReplaceExistingFile", resourceCulture);
            }
        }
        
        public static string ExportReportView_ReplaceExistingFiles {
            get {
                return ResourceManager.GetString("ExportReportView_ReplaceExistingFiles", resourceCulture);
            }
        }
        
        public static string ExportReportView_SelectExportFolder {
            get {
                return ResourceManager.GetString("ExportReportView_SelectExportFolder", resourceCulture);
            }
        }
        
        public static string ExportServiceBase_CannotReadStream {
            get {
                return ResourceManager.GetString("ExportServiceBase_CannotReadStream", resourceCulture);
            }
        }
        
        public static string ExportServiceBase_ExportRunning {
            get {
                return ResourceManager.GetString("ExportServiceBase_ExportRunning", resourceCulture);
            }
        }
        
        public static string ExportServiceBase_FCInvocationException {
            get {
                return ResourceManager.GetString("ExportServiceBase_FCInvocationException", resourceCulture);
            }
        }
        
        public static string ExportServiceBase_fileNullException {
            get {
                return ResourceManager.GetString("ExportServiceBase_fileNullException", resourceCulture);
            }
        }
        
        public static string ExportServiceBase_headerNullException {
            get {
                return ResourceManager.GetString("ExportServiceBase_headerNullException", resourceCulture);
            }
        }
        
        public static string ExportServiceBase_OneRowException {
            get {
                return ResourceManager.GetString("ExportServiceBase_OneRowException", resourceCulture);
            }
        }
        
        public static string ExportServiceBase_TableNotFound {
            get {
                return ResourceManager.GetString("ExportServiceBase_TableNotFound", resourceCulture);
            }
        }
        
        public static string ExportServiceBase_WriteErrorException {
            get {
                return ResourceManager.GetString("ExportServiceBase_WriteErrorException", resourceCulture);
            }
        }
        
        public static string ExportStaffPresenter_ExportCancelled {
            get {
                return ResourceManager.GetString("ExportStaffPresenter_ExportCancelled", resourceCulture);
            }
        }
        
        public static string ExportStaffPresenter_Exporting {
            get {
                return ResourceManager.GetString("ExportStaffPresenter_Exporting", resourceCulture);
            }
        }
        
        public static string ExportStaffPresenter_NullViewException {
            get {
                return ResourceManager.GetString("ExportStaffPresenter_NullViewException", resourceCulture);
            }
        }
        
        public static string ExportStaffPresenter_PartialSuccess {
            get {
                return ResourceManager.GetString("ExportStaffPresenter_PartialSuccess", resourceCulture);
            }
        }
        
        public static string ExportStaffPresenter_Success {
            get {
                return ResourceManager.GetString("ExportStaffPresenter_Success", resourceCulture);
            }
        }
        
        public static string ExportStaffScreen_ExportTo {
            get {
                return ResourceManager.GetString("ExportStaffScreen_ExportTo", resourceCulture);
            }
        }
        
        public static string ExportStaffView_EnterFilePath {
            get {
                return ResourceManager.GetString("ExportStaffView_EnterFilePath", resourceCulture);
            }
        }
        
        public static string ExportStaffView_ExportSelected {
            get {
                return ResourceManager.GetString("ExportStaffView_ExportSelected", resourceCulture);
            }
        }
        
        public static string ExportTimeEntryClientScreen_TitleHeader {
            get {
                return ResourceManager.GetString("ExportTimeEntryClientScreen_TitleHeader", resourceCulture);
            }
        }
        
        public static string ExportTimeEntryClientView_Export_Selected {
            get {
                return ResourceManager.GetString("ExportTimeEntryClientView_Export_Selected", resourceCulture);
            }
        }
        
        public static string ExportTimeEntryClientView_Instructions {
            get {
                return ResourceManager.GetString("ExportTimeEntryClientView_Instructions", resourceCulture);
            }
        }
        
        public static string FileCabinet_Enter_drawer_ID {
            get {
                return ResourceManager.GetString("FileCabinet_Enter_drawer_ID", resourceCulture);
            }
        }
        
        public static string FileCabinet_SearchButtonText {
            get {
                return ResourceManager.GetString("FileCabinet_SearchButtonText", resourceCulture);
            }
        }
        
        public static string FileCabinetDataLocationControl__default_alias {
            get {
                return ResourceManager.GetString("FileCabinetDataLocationControl__default_alias", resourceCulture);
            }
        }
        
        public static string FileCabinetDataLocationControl_Description {
            get {
                return ResourceManager.GetString("FileCabinetDataLocationControl_Description", resourceCulture);
            }
        }
        
        public static string FileCabinetDataLocationControl_location_display_name {
            get {
                return ResourceManager.GetString("FileCabinetDataLocationControl_location_display_name", resourceCulture);
            }
        }
        
        public static string FileCabinetDataLocationControl_Path {
            get {
                return ResourceManager.GetString("FileCabinetDataLocationControl_Path", resourceCulture);
            }
        }
        
        public static string FileCabinetInfolet_PortletName {
            get {
                return ResourceManager.GetString("FileCabinetInfolet_PortletName", resourceCulture);
            }
        }
        
        public static string FileCabinetSelectionForm_Open_FileCabinet_CS {
            get {
                return ResourceManager.GetString("FileCabinetSelectionForm_Open_FileCabinet_CS", resourceCulture);
            }
        }
        
        public static string FileCabinetSelectionForm_Title {
            get {
                return ResourceManager.GetString("FileCabinetSelectionForm_Title", resourceCulture);
            }
        }
        
        public static string FileCabinetTree_Location {
            get {
                return ResourceManager.GetString("FileCabinetTree_Location", resourceCulture);
            }
        }
        
        public static string FileExportStaffGridLoader_serviceNullException {
            get {
                return ResourceManager.GetString("FileExportStaffGridLoader_serviceNullException", resourceCulture);
            }
        }
        
        public static string FileExportStaffGridView_DeselectAll {
            get {
                return ResourceManager.GetString("FileExportStaffGridView_DeselectAll", resourceCulture);
            }
        }
        
        public static string FileExportStaffGridView_PrintGrid {
            get {
                return ResourceManager.GetString("FileExportStaffGridView_PrintGrid", resourceCulture);
            }
        }
        
        public static string FileExportStaffGridView_SelectAll {
            get {
                return ResourceManager.GetString("FileExportStaffGridView_SelectAll", resourceCulture);
            }
        }
        
        public static string FileImportReportGridView_EnterValue {
            get {
                return ResourceManager.GetString("FileImportReportGridView_EnterValue", resourceCulture);
            }
        }
        
        public static string FileImportReportGridView_FormatDescription {
            get {
                return ResourceManager.GetString("FileImportReportGridView_FormatDescription", resourceCulture);
            }
        }
        
        public static string FileImportReportGridView_FormatFile {
            get {
                return ResourceManager.GetString("FileImportReportGridView_FormatFile", resourceCulture);
            }
        }
        
        public static string FileImportReportGridView_PrintGrid {
            get {
                return ResourceManager.GetString("FileImportReportGridView_PrintGrid", resourceCulture);
            }
        }
        
        public static string FileLocationsSetupForm_DataPath {
            get {
                return ResourceManager.GetString("FileLocationsSetupForm_DataPath", resourceCulture);
            }
        }
        
        public static string FileLocationsSetupForm_DirectoryDoesNotExist {
            get {
                return ResourceManager.GetString("FileLocationsSetupForm_DirectoryDoesNotExist", resourceCulture);
            }
        }
        
        public static string FileLocationsSetupForm_EnterFileLocations {
            get {
                return ResourceManager.GetString("FileLocationsSetupForm_EnterFileLocations", resourceCulture);
            }
        }
        
        public static string FileLocationsSetupForm_FileLocations {
            get {
                return ResourceManager.GetString("FileLocationsSetupForm_FileLocations", resourceCulture);
            }
        }
        
        public static string FileLocationsSetupForm_PathNullOrEmpty {
            get {
                return ResourceManager.GetString("FileLocationsSetupForm_PathNullOrEmpty", resourceCulture);
            }
        }
        
        public static string FileLocationsSetupForm_ProductDataPath {
            get {
                return ResourceManager.GetString("FileLocationsSetupForm_ProductDataPath", resourceCulture);
            }
        }
        
        public static string FileLocationsSetupForm_UseDefaultPaths {
            get {
                return ResourceManager.GetString("FileLocationsSetupForm_UseDefaultPaths", resourceCulture);
            }
        }
        
        public static string FileLocationsSetupForm_ValidatePathWithAccessPrivileges {
            get {
                return ResourceManager.GetString("FileLocationsSetupForm_ValidatePathWithAccessPrivileges", resourceCulture);
            }
        }
        
        public static string FileTransferControl__File_Transfer_delete_error_message {
            get {
                return ResourceManager.GetString("FileTransferControl__File_Transfer_delete_error_message", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Are_you_sure_you_want_to_delete_the_File_Transfer {
            get {
                return ResourceManager.GetString("FileTransferControl_Are_you_sure_you_want_to_delete_the_File_Transfer", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Browse_to_File_Transfer {
            get {
                return ResourceManager.GetString("FileTransferControl_Browse_to_File_Transfer", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Contact_File_As {
            get {
                return ResourceManager.GetString("FileTransferControl_Contact_File_As", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Contact_Icon {
            get {
                return ResourceManager.GetString("FileTransferControl_Contact_Icon", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Contact_ID {
            get {
                return ResourceManager.GetString("FileTransferControl_Contact_ID", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Contact_Portal_Email {
            get {
                return ResourceManager.GetString("FileTransferControl_Contact_Portal_Email", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Contact_Portal_First_Name {
            get {
                return ResourceManager.GetString("FileTransferControl_Contact_Portal_First_Name", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Contact_Portal_Last_Name {
            get {
                return ResourceManager.GetString("FileTransferControl_Contact_Portal_Last_Name", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Contact_Portal_Login {
            get {
                return ResourceManager.GetString("FileTransferControl_Contact_Portal_Login", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Contact_Type_Description {
            get {
                return ResourceManager.GetString("FileTransferControl_Contact_Type_Description", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Contact_Type_Icon {
            get {
                return ResourceManager.GetString("FileTransferControl_Contact_Type_Icon", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Could_not_open_file {
            get {
                return ResourceManager.GetString("FileTransferControl_Could_not_open_file", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Created {
            get {
                return ResourceManager.GetString("FileTransferControl_Created", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Date_Time {
            get {
                return ResourceManager.GetString("FileTransferControl_Date_Time", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Description {
            get {
                return ResourceManager.GetString("FileTransferControl_Description", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Download_and_overwrite_the_existing_file {
            get {
                return ResourceManager.GetString("FileTransferControl_Download_and_overwrite_the_existing_file", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Download_the_file {
            get {
                return ResourceManager.GetString("FileTransferControl_Download_the_file", resourceCulture);
            }
        }
        
        public static string FileTransferControl_EventsBand {
            get {
                return ResourceManager.GetString("FileTransferControl_EventsBand", resourceCulture);
            }
        }
        
        public static string FileTransferControl_file_already_exists {
            get {
                return ResourceManager.GetString("FileTransferControl_file_already_exists", resourceCulture);
            }
        }
        
        public static string FileTransferControl_File_Transfer_Events {
            get {
                return ResourceManager.GetString("FileTransferControl_File_Transfer_Events", resourceCulture);
            }
        }
        
        public static string FileTransferControl_File_Transfer_ID {
            get {
                return ResourceManager.GetString("FileTransferControl_File_Transfer_ID", resourceCulture);
            }
        }
        
        public static string FileTransferControl_File_Transfer_Status_Description {
            get {
                return ResourceManager.GetString("FileTransferControl_File_Transfer_Status_Description", resourceCulture);
            }
        }
        
        public static string FileTransferControl_File_Transfer_Type {
            get {
                return ResourceManager.GetString("FileTransferControl_File_Transfer_Type", resourceCulture);
            }
        }
        
        public static string FileTransferControl_File_Transfer_Type_Description {
            get {
                return ResourceManager.GetString("FileTransferControl_File_Transfer_Type_Description", resourceCulture);
            }
        }
        
        public static string FileTransferControl_File_Transfer_Type_Icon {
            get {
                return ResourceManager.GetString("FileTransferControl_File_Transfer_Type_Icon", resourceCulture);
            }
        }
        
        public static string FileTransferControl_File_TransfersBand {
            get {
                return ResourceManager.GetString("FileTransferControl_File_TransfersBand", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Files {
            get {
                return ResourceManager.GetString("FileTransferControl_Files", resourceCulture);
            }
        }
        
        public static string FileTransferControl_FilesBand {
            get {
                return ResourceManager.GetString("FileTransferControl_FilesBand", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Of {
            get {
                return ResourceManager.GetString("FileTransferControl_Of", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Of_Description {
            get {
                return ResourceManager.GetString("FileTransferControl_Of_Description", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Of_ID {
            get {
                return ResourceManager.GetString("FileTransferControl_Of_ID", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Of_Type {
            get {
                return ResourceManager.GetString("FileTransferControl_Of_Type", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Of_Type_Description {
            get {
                return ResourceManager.GetString("FileTransferControl_Of_Type_Description", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Of_Type_Icon {
            get {
                return ResourceManager.GetString("FileTransferControl_Of_Type_Icon", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Open_File {
            get {
                return ResourceManager.GetString("FileTransferControl_Open_File", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Open_Transfers_Only {
            get {
                return ResourceManager.GetString("FileTransferControl_Open_Transfers_Only", resourceCulture);
            }
        }
        
        public static string FileTransferControl_prompt_text {
            get {
                return ResourceManager.GetString("FileTransferControl_prompt_text", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Remove_File_Transfer_from_NetFirm_CS {
            get {
                return ResourceManager.GetString("FileTransferControl_Remove_File_Transfer_from_NetFirm_CS", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Request_Files_from_Contact {
            get {
                return ResourceManager.GetString("FileTransferControl_Request_Files_from_Contact", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Resend_Notification_Message_to_Contact {
            get {
                return ResourceManager.GetString("FileTransferControl_Resend_Notification_Message_to_Contact", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Resend_Notification_Message_to_file_as {
            get {
                return ResourceManager.GetString("FileTransferControl_Resend_Notification_Message_to_file_as", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Save_All_Files {
            get {
                return ResourceManager.GetString("FileTransferControl_Save_All_Files", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Save_All_Files_to_Directory {
            get {
                return ResourceManager.GetString("FileTransferControl_Save_All_Files_to_Directory", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Save_As_Contact {
            get {
                return ResourceManager.GetString("FileTransferControl_Save_As_Contact", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Save_File {
            get {
                return ResourceManager.GetString("FileTransferControl_Save_File", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Send_Files_to_Contact {
            get {
                return ResourceManager.GetString("FileTransferControl_Send_Files_to_Contact", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Show_last_30_days_only {
            get {
                return ResourceManager.GetString("FileTransferControl_Show_last_30_days_only", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Size {
            get {
                return ResourceManager.GetString("FileTransferControl_Size", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Skip_this_file {
            get {
                return ResourceManager.GetString("FileTransferControl_Skip_this_file", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Staff_Description {
            get {
                return ResourceManager.GetString("FileTransferControl_Staff_Description", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Staff_Icon {
            get {
                return ResourceManager.GetString("FileTransferControl_Staff_Icon", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Staff_ID {
            get {
                return ResourceManager.GetString("FileTransferControl_Staff_ID", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Staff_Portal_Email {
            get {
                return ResourceManager.GetString("FileTransferControl_Staff_Portal_Email", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Staff_Portal_First_Name {
            get {
                return ResourceManager.GetString("FileTransferControl_Staff_Portal_First_Name", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Staff_Portal_Last_Name {
            get {
                return ResourceManager.GetString("FileTransferControl_Staff_Portal_Last_Name", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Staff_Portal_Login {
            get {
                return ResourceManager.GetString("FileTransferControl_Staff_Portal_Login", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Status {
            get {
                return ResourceManager.GetString("FileTransferControl_Status", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Subject {
            get {
                return ResourceManager.GetString("FileTransferControl_Subject", resourceCulture);
            }
        }
        
        public static string FileTransferControl_The_file_already_exists_error {
            get {
                return ResourceManager.GetString("FileTransferControl_The_file_already_exists_error", resourceCulture);
            }
        }
        
        public static string FileTransferControl_Type {
            get {
                return ResourceManager.GetString("FileTransferControl_Type", resourceCulture);
            }
        }
        
        public static string FileTransferControl_You_are_not_authorized_to_create_File_Transfers {
            get {
                return ResourceManager.GetString("FileTransferControl_You_are_not_authorized_to_create_File_Transfers", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_AnalyzingCreateFileTranfer {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_AnalyzingCreateFileTranfer", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_AnalyzingUploadFile {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_AnalyzingUploadFile", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_AtleastOneFileIsNotValid {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_AtleastOneFileIsNotValid", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_AtLeastOneFileMustBeSpecified {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_AtLeastOneFileMustBeSpecified", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_BodyMustBeSpecified {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_BodyMustBeSpecified", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_CompressingFiles {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_CompressingFiles", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_CompressingFileWithStatusCompleted {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_CompressingFileWithStatusCompleted", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_CouldNotCompress {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_CouldNotCompress", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_CouldNotConnectToServerCreateFileTransfer {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_CouldNotConnectToServerCreateFileTransfer", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_CouldNotCreateZIPFile {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_CouldNotCreateZIPFile", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_CouldNotDetermineFileTranferID {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_CouldNotDetermineFileTranferID", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_CouldNotGetFileUploadResponse {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_CouldNotGetFileUploadResponse", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_CouldNotParseFolder {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_CouldNotParseFolder", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_CouldNotParseUploadFileResults {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_CouldNotParseUploadFileResults", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_CouldNotSendFiles {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_CouldNotSendFiles", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_CouldNotUploadDataToServer {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_CouldNotUploadDataToServer", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_CouldNotUploadFileSignature {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_CouldNotUploadFileSignature", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_CreateFileTransferPortalFolder {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_CreateFileTransferPortalFolder", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_CreatingTempFolder {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_CreatingTempFolder", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_ErrorWhileCreatingTempDirectory {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_ErrorWhileCreatingTempDirectory", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_FileIsTooLargeCouldNotSendFile {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_FileIsTooLargeCouldNotSendFile", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_FilesSendSuccessfully {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_FilesSendSuccessfully", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_FilesUploadedWithWrongPortalServer {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_FilesUploadedWithWrongPortalServer", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_FileTranferSent {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_FileTranferSent", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_FileTransferLessThen2GBSize {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_FileTransferLessThen2GBSize", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_FileVerficationWaiting {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_FileVerficationWaiting", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_FinalizingFileTransfer {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_FinalizingFileTransfer", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_FromContactDoesNotHaveAssociatePortal {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_FromContactDoesNotHaveAssociatePortal", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_LoadingFileTranfer {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_LoadingFileTranfer", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_SendingFiles {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_SendingFiles", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_SendingSignatureRequests {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_SendingSignatureRequests", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_StatusOfSendingFiles {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_StatusOfSendingFiles", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_SubjectMustBeSpecified {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_SubjectMustBeSpecified", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_ToContactDoesNotHaveAssociatePortal {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_ToContactDoesNotHaveAssociatePortal", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_UnExpectedEmptyFolderCreated {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_UnExpectedEmptyFolderCreated", resourceCulture);
            }
        }
        
        public static string FileTransferPortalOperation_UnExpectedEmptyUploadFileResult {
            get {
                return ResourceManager.GetString("FileTransferPortalOperation_UnExpectedEmptyUploadFileResult", resourceCulture);
            }
        }
    }
}
