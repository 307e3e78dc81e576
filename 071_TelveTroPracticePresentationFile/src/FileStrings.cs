// Stand-in for the missing strings class File.FileStrings (the callers name it); written in the designer style.
namespace TelveTro.Practice.Presentation.File {
    using System;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    internal class FileStrings {

        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        internal FileStrings() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new ResourceManager("TelveTro.Practice.Presentation.File.FileStrings", typeof(FileStrings).Assembly);
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Manual backup created {0} by {1}.
        /// </summary>
        internal static string BackupFirmForm_ManualBackupCreatedMessage {
            get {
                return ResourceManager.GetString("BackupFirmForm_ManualBackupCreatedMessage", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The data source server name could not be determined..
        /// </summary>
        internal static string DBBackupUtility_Failed_Data_Source_Server_Name {
            get {
                return ResourceManager.GetString("DBBackupUtility_Failed_Data_Source_Server_Name", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The path is invalid. It must be an absolute path..
        /// </summary>
        internal static string DBBackupUtility_GetPathInfo_Path_invalid_Must_be_an_absolute_path {
            get {
                return ResourceManager.GetString("DBBackupUtility_GetPathInfo_Path_invalid_Must_be_an_absolute_path", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to PCS Backup.
        /// </summary>
        internal static string DBBackupUtility_PCSBackup {
            get {
                return ResourceManager.GetString("DBBackupUtility_PCSBackup", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to PCS Backup {0} {1}.
        /// </summary>
        internal static string DBBackupUtility_PCSBackup_ServerName_CatalogName {
            get {
                return ResourceManager.GetString("DBBackupUtility_PCSBackup_ServerName_CatalogName", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The path contains invalid characters. A path cannot contain any of the following characters: {0}.
        /// </summary>
        internal static string DBBackupUtility_Path_contains_invalid_characters {
            get {
                return ResourceManager.GetString("DBBackupUtility_Path_contains_invalid_characters", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The path is invalid. Enter a path..
        /// </summary>
        internal static string DBBackupUtility_Path_invalid_Enter_a_path {
            get {
                return ResourceManager.GetString("DBBackupUtility_Path_invalid_Enter_a_path", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The export client presenter has no view..
        /// </summary>
        internal static string ExportClientPresenter_NullViewException {
            get {
                return ResourceManager.GetString("ExportClientPresenter_NullViewException", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to An error has occurred and the options cannot be saved..
        /// </summary>
        internal static string ExportGLEntryService_An_error_has_occurred_and_the_options_cannot_be_saved {
            get {
                return ResourceManager.GetString("ExportGLEntryService_An_error_has_occurred_and_the_options_cannot_be_saved", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The export type table could not be found..
        /// </summary>
        internal static string ExportGLEntryService_The_export_type_table_could_not_be_found {
            get {
                return ResourceManager.GetString("ExportGLEntryService_The_export_type_table_could_not_be_found", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The GL entries could not be written to the export file..
        /// </summary>
        internal static string GLEntryExporter_ExportIoException {
            get {
                return ResourceManager.GetString("GLEntryExporter_ExportIoException", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to You do not have permission to write the GL export file..
        /// </summary>
        internal static string GLEntryExporter_ExportUnauthorizedAccessException {
            get {
                return ResourceManager.GetString("GLEntryExporter_ExportUnauthorizedAccessException", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The export argument is not a GL entry export argument..
        /// </summary>
        internal static string GLEntryExporter_InvalidArguementTypeException {
            get {
                return ResourceManager.GetString("GLEntryExporter_InvalidArguementTypeException", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to An end date is required to export GL entries..
        /// </summary>
        internal static string GLEntryExporter_NullEndDateException {
            get {
                return ResourceManager.GetString("GLEntryExporter_NullEndDateException", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A start date is required to export GL entries..
        /// </summary>
        internal static string GLEntryExporter_NullStartDateException {
            get {
                return ResourceManager.GetString("GLEntryExporter_NullStartDateException", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The grid loader has no export service..
        /// </summary>
        internal static string GridLoader_GridNoServiceException {
            get {
                return ResourceManager.GetString("GridLoader_GridNoServiceException", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to An end date is required to load GL entries..
        /// </summary>
        internal static string GridLoader_NullEndDateException {
            get {
                return ResourceManager.GetString("GridLoader_NullEndDateException", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to A start date is required to load GL entries..
        /// </summary>
        internal static string GridLoader_NullStartDateException {
            get {
                return ResourceManager.GetString("GridLoader_NullStartDateException", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The import report presenter has no view..
        /// </summary>
        internal static string ImportReportPresenter_NullViewException {
            get {
                return ResourceManager.GetString("ImportReportPresenter_NullViewException", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Custom format {0}.
        /// </summary>
        internal static string ReportExporter_CustomFormat {
            get {
                return ResourceManager.GetString("ReportExporter_CustomFormat", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The name "{0}" is not valid. The name can contain only letters and numbers..
        /// </summary>
        internal static string RestoreFirmForm_FirmNameMustBeAlphaNumericErrorPrompt {
            get {
                return ResourceManager.GetString("RestoreFirmForm_FirmNameMustBeAlphaNumericErrorPrompt", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The name "{0}" is incomplete. Enter a complete name..
        /// </summary>
        internal static string RestoreFirmForm_IncompleteFirmNameErrorPrompt {
            get {
                return ResourceManager.GetString("RestoreFirmForm_IncompleteFirmNameErrorPrompt", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Every day.
        /// </summary>
        internal static string ScheduledBackupFirmView_every_day {
            get {
                return ResourceManager.GetString("ScheduledBackupFirmView_every_day", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Every {0}.
        /// </summary>
        internal static string ScheduledBackupFirmView_every_dayOfWeek {
            get {
                return ResourceManager.GetString("ScheduledBackupFirmView_every_dayOfWeek", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Backup folder.
        /// </summary>
        internal static string ScheduledBackupTaskModel_BackupPath {
            get {
                return ResourceManager.GetString("ScheduledBackupTaskModel_BackupPath", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Enabled.
        /// </summary>
        internal static string ScheduledBackupTaskModel_Enabled {
            get {
                return ResourceManager.GetString("ScheduledBackupTaskModel_Enabled", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Frequency.
        /// </summary>
        internal static string ScheduledBackupTaskModel_Frequency {
            get {
                return ResourceManager.GetString("ScheduledBackupTaskModel_Frequency", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Password.
        /// </summary>
        internal static string ScheduledBackupTaskModel_Password {
            get {
                return ResourceManager.GetString("ScheduledBackupTaskModel_Password", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Run time.
        /// </summary>
        internal static string ScheduledBackupTaskModel_RunDate {
            get {
                return ResourceManager.GetString("ScheduledBackupTaskModel_RunDate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to User name.
        /// </summary>
        internal static string ScheduledBackupTaskModel_Username {
            get {
                return ResourceManager.GetString("ScheduledBackupTaskModel_Username", resourceCulture);
            }
        }
    }
}
