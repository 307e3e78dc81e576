namespace TelveTro.Common.Constants
{
    /// <summary>
    /// General constant strings used by more than one component stored in the state.
    /// </summary>
    public class StateNames
    {
        /// <summary>
        /// The distance, in pixels, of the previously expanded search filter<br />
        /// Name: searchfilterexpansionoffset<br />
        /// Value type: int (32-bit)
        /// </summary>
        public const string SearchFilterExpansionOffset = "topic://SearchFilterControl/searchfilterexpansionoffset";

        /// <summary>
        /// This is the dataset that contains the search filter (the data to search for and the fields to search)<br/>
        /// Name: searchfiltermodel <br />
        /// Value type: object
        /// </summary>
        public const string SearchFilterModel = "topic://SearchFilterControl/searchfiltermodel";

        /// <summary>
        /// The search filter form<br />
        /// Name: searchfilterview<br />
        /// Value type: Form, specifically an instance of RealTimeSearch
        /// </summary>
        public const string SearchFilterView = "topic://SearchFilterControl/searchfilterview";

        /// <summary>
        /// The search results dataset<br />
        /// Name: searchresultsmodel<br />
        /// Value type: DataSet
        /// </summary>
        public const string SearchResultsModel = "topic://SearchResultsControl/searchresultsmodel";

        /// <summary>
        /// The search results control (not the form containing the control)<br />
        /// Name: searchresultsview<br />
        /// Value type: Control, specifically an instance of SearchResults
        /// </summary>
        public const string SearchResultsView = "topic://SearchResultsControl/searchresultsview";

        /// <summary>
        /// The AddEditDelete DataSet<br />
        /// Name: addeditdeletemodel<br />
        /// Value type: DataSet
        /// </summary>
        public const string AddEditDeleteModel = "topic://SearchResultsControl/AddEditDeletemodel";

        /// <summary>
        /// The AddEditDelete view<br />
        /// Name: addeditdeleteview<br />
        /// Value type: AddEditDelete
        /// </summary>
        public const string AddEditDeleteView = "topic://SearchResultsControl/AddEditDeleteview";

        /// <summary>
        /// The enter cancel dataset<br />
        /// Name: entercancelmodel<br />
        /// Value type: DataSet
        /// </summary>
        public const string EnterCancelModel = "topic://SearchResultsControl/entercancelmodel";

        /// <summary>
        /// The EnterCancel view<br />
        /// Name: entercancelview<br />
        /// Value type: EnterCancel
        /// </summary>
        public const string EnterCancelView = "topic://SearchResultsControl/entercancelview";

        /// <summary>
        /// The item detail dataset<br />
        /// Name: itemdetailmodel<br />
        /// Value type: DataSet
        /// </summary>
        public const string ItemDetailModel = "topic://SearchResultsControl/itemdetailmodel";

        /// <summary>
        /// The item detail view<br />
        /// Name: itemdetailview<br />
        /// Value type: ItemDetail (form)
        /// </summary>
        public const string ItemDetailView = "topic://SearchResultsControl/itemdetailview";

        /// <summary>
        /// Indicates whether search results is put in perpetual add mode<br />
        /// Name: perpetualaddmode<br />
        /// Value type: bool
        /// </summary>
        public const string PerpetualAddMode = "topic://SearchResultsControl/perpetualaddmode";

        /// <summary>
        /// Indicates whether to resume edit mode after current save.  Used so related SAKS client programs can determine
        /// whether to check if a SaveFailurePrompt exists or not.<br />
        /// Name: resumeeditmodeafternextsave<br />
        /// Value type: bool
        /// </summary>
        public const string ResumeEditModeAfterNextSave = "topic://SearchResultsControl/resumeeditmodeafternextsave"; 

        /// <summary>
        /// Indicates whether search results is in perpetual edit mode<br />
        /// Name: perpetualeditmode<br />
        /// Value type: bool
        /// </summary>
        public const string PerpetualEditMode = "topic://SearchResultsControl/perpetualeditmode"; 

        // EnterCancelControl
        /// <summary>
        /// The TempDataSet<br />
        /// Name: uberdataset<br />
        /// Value type: DataSet
        /// </summary>
        public const string UberDataSet = "topic://EnterCancelControl/uberdataset";

        /// <summary>
        /// Whether the current instance is a setup dialog or a regular setup view.<br />
        /// Valid values: true/false<br />
        /// Value type: bool?
        /// </summary>
        public const string IsSetupDialog = "topic://SetupViews/issetupdialog";

        /// <summary>
        /// The current datarow that can be modified via setup views.<br />
        /// Value type: DataRow
        /// </summary>
        public const string CurrentDataRow = "topic://SetupViews/currentdatarow";

        /// <summary>
        /// Stores an entity instance.<br />
        /// Value type: EntityInstance
        /// </summary>
        public const string EntityInstance = "topic://SetupViews/entityInstance";

        /// <summary>
        /// The Setup View Filter Type<br />
        /// Valid values: 1, 2<br />
        /// Value type: int
        /// </summary>
        public const string FilterTypeID = "topic://SetupViews/filterTypeID";

        /// <summary>
        /// Stores an entity instance for the Primary entity which is always going to be recognized as Entity 0.
        /// This state as meaning when referring to specific fields in the setup views.  E.g. SchedulePlanView.ShiftFields
        /// are meant to refer to "Primary" entity instance's ShiftField.<br />
        /// Value type: EntityInstance
        /// </summary>
        public const string PrimaryEntityInstance = "topic://SetupViews/primaryEntityInstance";

        /// <summary>
        /// Stores the Setup View's "on the fly" context<br />
        /// Value type: SetupViewOnTheFlyContext
        /// </summary>
        public const string OnTheFlyContext = "topic://SetupViews/ontheflycontext";

        /// <summary>
        /// Indicates whether this setup view requires or does not require a masking being done<br />
        /// Valid values: true/false<br />
        /// Value type: bool?
        /// </summary>
        public const string IsMaskingNeeded = "topic://SetupViews/isMaskingNeeded";

        /// <summary>
        /// Tables used during an add operation<br />
        /// Valid values: EmployeeOpTableAffectedData<br />
        /// Value type:
        /// </summary>
        public const string TablesToUseInAddOperation = "topic://SetupViews/tablesToUseInAddOperation";

        /// <summary>
        /// Custom save routine so that if a setup view requires different Database.Save working
        /// differently with different datasets this can be used to avoid having to take in a table name parameter.
        /// <br />
        /// Value type:
        /// </summary>
        public const string CustomDatabaseSave = "topic://SetupViews/databaseCustomSave";

        /// <summary>
        /// A filter setting that the Setup Views can use in particular circumstances<br />
        /// Value type: object
        /// </summary>
        public const string FilterSetting = "topic://SetupViews/filterSettings";

        /// <summary>
        /// Whether the filter setting has been set (not optional) or not (optional)<br />
        /// Valid values: true/false<br />
        /// Value type: bool
        /// </summary>
        public const string FilterSettingIsSet = "topic://SetupViews/filterSettingsIsSet";

        /// <summary>
        /// Whether the SAKS screen is a Detail screen.  Detail screens are typically executed
        /// when the 'Details ...' menu item in the Interbus Clock Server grid is clicked.
        /// <br />
        /// Value type: bool
        /// </summary>
        public const string IsDetailScreen = "topic://SetupViews/IsDetailScreen";

        /// <summary>
        /// Generally this state gets set by the actionviews.
        /// <br />
        /// Value type: String
        /// </summary>
        public const string Title = "topic://ActionViews/title";

        /// <summary>
        /// whether to proceed with the rest of activating a new work item.
        /// </summary>
        public const string ContinueActivatingNewWorkItemAnyways = "topic://continueactivatingnewworkitemanyways";

        /// <summary>
        /// This will either be false or not set, indicating go to the web controller, or true, indicating go to the tools controller.
        /// </summary>
        public const string GotoToolsController = "topic://gototoolscontroller";
        /// <summary>
        /// Key used to keep a work item out of work item management; value type is set elsewhere.
        /// </summary>
        public const string ExcludeFromWorkItemManagement = "topic://ExcludeFromWorkItemManagement";

        /// <summary>
        /// For performing a custom load operation.
        /// </summary>
        public const string CustomLoadFullDataSetOnAddEvaluator = "topic://CustomLoadFullDataSetOnAddEvaluator";
    }
}
