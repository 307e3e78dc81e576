/*
 * Collects string constants used as event topic names, grouped by nesting: shell-level topics at
 * the top, then ActionView and SetupView, with SetupView.Advanced holding the largest set. Nesting
 * only scopes the C# names, and each value is a plain string. Two constants with equal text
 * therefore name the same topic whichever class holds them. As public const values they are
 * inlined into the assemblies that use them, so an edited value needs those callers recompiled to
 * stay in step.
 */
namespace TelveTro.Common.Constants
{
    /// <summary>
    /// This holds the common event names across our applications.
    /// Not all our applications support every event.
    /// </summary>
    public class EventNames
    {
        /// <summary>
        /// Some top-level values are slash paths such as "CommonShell/status update", while others
        /// are bare words. The full text, including the prefix and the spaces, is the topic.
        /// </summary>
        public const string StatusUpdate = "CommonShell/status update";
        public const string AddProductSpecificClientTabsUpdate = "CommonShell/add Product Specific Client Tabs Update";
        public const string FilePrintReports = "CommonShell/file Print Reports";
        /// <summary>
        /// The value is a three-segment path under ContextView.
        /// </summary>
        public const string ContextViewConextListReturnFocus = "ContextView/ContextList/SetFocus";
        public const string AddProductSpecificUserPrefsTabsUpdate = "CommonShell/add Product Specific User Prefs Tabs Update";
        /// <summary>
        /// LoginSuccess and ModuleLoginSuccess differ only by the Module prefix, and each value
        /// equals its field name.
        /// </summary>
        public const string LoginSuccess = "LoginSuccess";
        public const string ModuleLoginSuccess = "ModuleLoginSuccess";
        public const string InitializeUserPreferences = "InitializeUserPreferences";
        /// <summary>
        /// This is a lower-case path under General, unlike the CommonShell entries above.
        /// </summary>
        public const string ActiveWorkItemChanged = "General/activeworkitemchanged";
        public const string UsingEnterToNavigateBetweenFields = "UsingEnterToNavigateBetweenFields";


        /// <summary>
        /// The class is nested only to scope the name, so callers write
        /// EventNames.ActionView.CancelSave.
        /// </summary>
        public class ActionView
        {
            public const string CancelSave = "Cancel save";
        }

        /// <summary>
        /// Values here are sentence-like phrases with spaces and mixed case, so any comparison must
        /// use the exact text.
        /// </summary>
        public class SetupView
        {
            public const string SearchFilterChanging = "Search filter changing";
            public const string SearchFilterChanged = "Search filter changed";
            public const string Canceling = "Canceling";
            public const string UndoingItemChanges = "Undoing item changes";
            public const string UndoItemChanges = "Undo item changes";
            public const string UndoneItemChanges = "Undone item changes";
            public const string PostUndoItemChanges = "Post undo item changes";
            public const string ClearSaveState = "Clear save state";
            /// <summary>
            /// The save topics come as a set of four names (-ing, base, -ed and Post), as do the
            /// undo group and the Advanced add, edit and delete groups. Each is a distinct string
            /// value.
            /// </summary>
            public const string SavingItem = "Saving item";
            public const string SaveItem = "Save item";
            public const string GetSaveFailurePrompt = "Get save failure prompt";
            public const string SavedItem = "Saved item";
            public const string AllSaveActionsComplete = "All save actions complete";
            public const string PostSaveItem = "Post save item";
            public const string DeletedItem = "Deleted item";
            public const string GoIntoAddMode = "Go into Add mode";
            public const string ForceIntoAddMode = "Force into Add mode";
            public const string AutomaticAddRequest = "Automatic Add Request";
            public const string EvaluateAutomaticAddMode = "Evaluate automatic Add mode";
            public const string PreDataSourceRowLoaded = "Pre Data source row loaded";
            public const string DataSourceRowLoaded = "Data source row loaded";
            public const string ShouldHandlePageUpDown = "Should we handle this page up/down request";
            public const string HandlingPageUpDownFeature = "Handling page up/down feature";
            public const string SearchResultsUpDownKeyPressed = "Search results up or down key pressed";
            /// <summary>
            /// The value is "Main view loaded", not the field name, so code keyed on the text must
            /// use that phrase.
            /// </summary>
            public const string SetupViewLoaded = "Main view loaded";
            public const string DefaultAOFText = "Default AOF text";
            public const string EditStateChange = "Edit state change";
            public const string SetDirtyFlag = "Set dirty flag";
            public const string HelpRequest = "Help request";

            /// <summary>
            /// The class is nested inside SetupView, so its constants are reached as
            /// EventNames.SetupView.Advanced followed by the field name.
            /// </summary>
            public class Advanced
            {
                public const string SearchFilterSetSearchTextbox = "Search filter set search textbox";
                public const string SearchFilterFilterWillBeRestored = "Search filter filter will be restored";
                public const string SearchFilterKeyDown = "Search filter keydown";
                public const string SearchFilterLostFocus = "Search filter lost focus";
                public const string SearchFilterFilterButtonDisabled = "Search filter, filter button disabled";
                public const string SearchFilterHeightChanged = "Search filter, height changed";
                public const string SearchFilterResized = "Search filter resized";
                public const string SearchFilterRepositionControls = "Search filter reposition controls";
                public const string SearchFilterApplyCurrentFilter = "Search filter apply current filter";

                /// <summary>
                /// A blank line separates the search-filter topics above from the search-result,
                /// save, edit and error topics below. The split carries no meaning to the compiler.
                /// </summary>
                public const string SearchTextBoxCleared = "Search text box has been cleared";
                public const string SearchFilterBaseComboCleared = "Search filter base combo has been cleared";
                public const string SearchResultSelectionChanging = "Search result selection changing";
                public const string SearchResultSelectionChanged = "Search result selection changed";
                public const string SearchResultDoubleClicked = "Search result double clicked";
                public const string SearchResultsGetCurrentSelectionKey = "Search results get current selection key";
                public const string SearchResultsDataLoaded = "Search results data loaded";
                public const string PostSearchResultsGridDataLoaded = "Post search results data loaded";
                public const string SearchResultsCustomSorting = "Search results custom sorting";
                public const string WatchForUberDataSetChanges = "Watch for UberDataSet changes";
                /// <summary>
                /// SuspendDirtyFlagChanges and ResumeDirtyFlagChanges are two separate strings, and
                /// nothing here ties one to the other.
                /// </summary>
                public const string SuspendDirtyFlagChanges = "Suspend dirty flag changes";
                public const string ResumeDirtyFlagChanges = "Resume dirty flag changes";
                public const string DoneClicked = "Done clicked";
                public const string GetDoneButtonVisible = "Get done button visible";
                public const string SetDoneButtonVisible = "Set done button visible";
                /// <summary>
                /// Both enter/cancel topics say "buttons visible" in their values, even though the
                /// SetEnterCancelVisible field name leaves out Buttons.
                /// </summary>
                public const string GetEnterCancelButtonsVisible = "Get enter/cancel buttons visible";
                public const string SetEnterCancelVisible = "Set enter/cancel buttons visible";
                public const string EnterClicked = "Enter clicked";
                public const string CancelClicked = "Cancel clicked";
                public const string SaveRequest = "Save request";
                public const string ClearErrorProviders = "Clear error providers";
                public const string IgnoreNextKeyUpEvent = "Tell our Search filter to ignore the next key up event";
                public const string EditingItem = "Editing item";
                public const string EditItem = "Edit item";
                public const string EditedItem = "Edited item";
                public const string AddingItem = "Adding item";
                public const string AddItem = "Add item";
                public const string AddedItem = "Added item";
                public const string PostAddItem = "Post add item";
                public const string MakeTabsLiveForDelete = "Make tabs live for Delete";
                public const string DeletingItem = "Deleting item";
                public const string ShowCustomDeletePrompt = "Show custom delete prompt";
                public const string DeleteItem = "Delete item";
                /// <summary>
                /// This has the same text as SetupView.DeletedItem, "Deleted item", so the two
                /// fields name one topic wherever the string is compared.
                /// </summary>
                public const string DeletedItem = "Deleted item";
                public const string GetItemIdentifier = "Get Item Identifier";
                /// <summary>
                /// The value is "Event director clear cache", not an echo of
                /// PrepareForRecordNavigation, so searches by value must use that text.
                /// </summary>
                public const string PrepareForRecordNavigation = "Event director clear cache";
                public const string ReloadItem = "Reload item";
                public const string LoadItem = "Load item";
                public const string PerformCustomLoad = "Perform Custom Load";
                public const string EndCurrentEdit = "End current edit";
                public const string EndCurrentEditOnFocusedControl = "End current edit on focused control";
                public const string CancelCurrentEdit = "Cancel current edit";
                public const string UpdateListOfBindingManagers = "Update list of Binding Managers";
                public const string ClearListOfBindingManagers = "Clear list of Binding Managers";
                public const string ItemDetailSetDefaultFocus = "Item detail set default focus";
                public const string ShowErrors = "Show errors";
                public const string ClearCustomErrors = "Clear custom errors";
                /// <summary>
                /// The value drops the Cab prefix of the field name.
                /// </summary>
                public const string CabProcessCustomErrorsAfterFailedSave = "Process custom errors after failed save";
                public const string GetDirtyFlag = "Get dirty flag";
                public const string DirtyFlagChanged = "Dirty flag changed";
                public const string PrepareForOnTheFlyOperation = "Prepare for on the fly operation";
                public const string MementoSelectItem = "Memento select item";
                public const string GetItemTypeName = "Get item type name";
            }
        }
    }

}
