/*
 * Defines string constants that identify commands shared across applications, with one field per
 * command. Because the fields are public const, their values are copied into each assembly that
 * compiles against them. Changing a value therefore reaches those assemblies only after they are
 * rebuilt.
 */
namespace TelveTro.Common.Constants
{
    /// <summary>
    /// This holds the common command names across our applications.
    /// Not all our applications support every command.
    /// </summary>
    public class CommandNames
    {
        public const string FileExit = "FileExit";
        public const string FileOpen = "FileOpen";
        public const string NotifyIconButton = "NotifyIconButton";
        public const string FilePrintReports = "FilePrintReports";
        public const string EditRefresh = "EditRefresh";
        public const string EditUndo = "EditUndo";
        public const string EditCut = "EditCut";
        public const string EditCopy = "EditCopy";
        public const string EditPaste = "EditPaste";
        public const string SetupFirm = "SetupFirm";
        public const string SetupClient = "SetupClient";
        public const string SetupStaff = "SetupStaff";
        public const string SetupBankAccounts = "SetupBankAccounts";
        public const string SetupUserPreferences = "SetupUserPreferences";
        public const string ViewGoToBack = "ViewGoToBack";
        public const string ViewGoToForward = "ViewGoToForward";
        public const string ViewGoTo = "ViewGoTo";
        public const string ViewGoToFavorite = "ViewGoToFavorite";
        public const string HelpAbout = "HelpAbout";
        public const string HelpBulletins = "HelpBulletins";
        /// <summary>
        /// The four submenu entries drop the group word from their values, so ViewGoToSubmenu holds
        /// "GoToSubmenu" and not its field name. Code that compares against the text must use the
        /// value, not the name.
        /// </summary>
        public const string ViewGoToSubmenu = "GoToSubmenu";
        public const string HelpOnTheWebSubmenu = "OnTheWebSubmenu";
        public const string FileImportSubmenu = "ImportSubmenu";
        public const string FileExportSubmenu = "ExportSubmenu";
        public const string HelpTopics = "HelpTopics";
        public const string HelpHomePage = "HelpHomePage";
        public const string HelpSupportServices = "HelpSupportServices";
        /// <summary>
        /// This value likewise omits the Help prefix that its neighbours carry.
        /// </summary>
        public const string HelpSupportKnowledgeBase = "SupportKnowledgeBase";
        public const string HelpEmailSupport = "HelpEmailSupport";
        public const string HelpAdobeReader = "HelpAdobeReader";
        public const string ViewNavigationPane = "ViewNavigationPane";
        public const string FileBackup = "FileBackup";
        public const string FileRestore = "FileRestore";


    }
}
