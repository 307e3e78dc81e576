/*
 * Names UI workspaces and zones as string constants, so code can refer to a region by a shared
 * key. Most values start with an underscore, and several differ from their constant names. For
 * example, MainWorkspace is "_shellDeckWorkspace" and NavigationWorkspace is
 * "_ultraDockWorkspace".
 */
namespace TelveTro.Common.Constants
{
    public class WorkspaceNames
    {
        public const string MainWorkspace = "_shellDeckWorkspace";
        public const string OnTheFlyWorkspace = "_onTheFlyWorkspace";
        public const string ClientSetupStaffZone = "_clientSetupStaffZone";
        public const string ClientSetupStaffPanel = "_clientSetupStaffPanel";
        public const string NavigationWorkspace = "_ultraDockWorkspace";
        public const string ExplorerBarWorkspace = "_shellNavigationPane";
        public const string ToolbarManagerWorkspace = "_menuUltraToolbarsManager";
        public const string SearchZone = "_searchZoneWorkspace";
        /// <summary>
        /// These two zone names and ItemDetailViewDetailWorkspace have no leading underscore, so
        /// they must be matched exactly as written.
        /// </summary>
        public const string SearchFilterZone = "SearchFilterZone";
        public const string SearchResultZone = "SearchResultZone";
        public const string SearchFilterWorkspace = "_searchFilterWorkspace";
        public const string SearchResultsWorkspace ="_searchResultsWorkspace";
        public const string AddEditDeleteWorkspace = "_addEditDeleteWorkspace";
        public const string DetailWorkspace = "_detailWorkspace";
        public const string EnterCancelWorkspace = "_enterCancelWorkspace";
        public const string ItemDetailMainDeck = "_itemDetailMainDeck";
        public const string ItemDetailViewDetailWorkspace = "ItemDetailViewDetailWorkspace";
    }
}
