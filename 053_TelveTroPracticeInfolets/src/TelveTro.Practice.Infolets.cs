/*
 * Serves localized interface text for the portlet and infolet screens as static read-only string
 * properties, each resolved by key from embedded resources at the moment it is read. Every
 * property goes through the shared ResourceManager getter, which builds one manager on first use
 * and returns that same instance afterwards, and passes the shared Culture value along with its
 * key. Both the manager and the culture live in static fields, so one assignment to Culture
 * changes the language of every later lookup from any thread. No call order is required: reading
 * any string property sets everything up, and Culture may stay null.
 */
namespace TelveTro.Practice.Infolets {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class PortletStrings {
        
        /// <summary>
        /// Holds the single manager that every property reads through. It stays null until the
        /// first read of ResourceManager, whether direct or through any string property. It is
        /// never cleared afterwards, so the base name and assembly chosen at that moment serve all
        /// later lookups for the life of the process.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;
        
        /// <summary>
        /// Culture passed as the second argument to every GetString call below. It starts as null,
        /// and a null culture makes ResourceManager use the calling thread's CurrentUICulture.
        /// Because the field is static, a non-null value applies to lookups on every thread, not
        /// only the thread that assigned it.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PortletStrings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            // Builds the manager lazily on first use rather than at type load, so nothing is
            // constructed until some string or the manager itself is actually requested.
            get {
                // ReferenceEquals compares references directly, so an overloaded equality operator
                // cannot change the result of this test. Two threads that reach it at the same
                // moment can each build a manager. Both managers get the same base name and
                // assembly, and whichever assignment lands last is the one kept.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must equal the manifest name of the embedded neutral
                    // resources, and satellite assemblies for other cultures are found relative to
                    // the assembly that contains this class. If the name does not match, the
                    // constructor still succeeds. The failure appears later, when the first
                    // GetString call throws MissingManifestResourceException.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("TelveTro.Practice.Infolets.PortletStrings", typeof(PortletStrings).Assembly);
                    // The shared field is assigned only after the constructor has returned, so a
                    // reader sees either null or a constructed manager.
                    resourceMan = temp;
                }
                // Every string property calls this getter, so the null test runs on each lookup.
                // After the first call it simply returns the stored instance.
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                // Returns whatever was last assigned, which is null by default. Null means each
                // lookup follows its own thread's CurrentUICulture rather than one fixed culture.
                return resourceCulture;
            }
            set {
                // Takes effect on the next property read. Strings already fetched keep the
                // language they were read in, so text already on screen stays unchanged until it
                // is fetched again. Assigning null restores per-thread selection. Example: after
                // setting fr-CA, a lookup tries fr-CA, then fr, then the neutral resources.
                resourceCulture = value;
            }
        }
        
        /// <summary>
        /// Every string property below follows this same shape: a getter with no setter and no
        /// stored value, whose result depends only on its key, the Culture field and the resources
        /// compiled into the assembly.
        /// </summary>
        public static string AccountsReceivableDetailPortlet_DetailedDescription {
            get {
                // The key is a string literal that here happens to match the property name. The
                // lookup never uses the property name itself, so renaming the property leaves the
                // key as it was, and renaming the key alone makes the lookup miss. If no resource
                // set on the fallback chain holds the key, GetString returns null rather than
                // throwing.
                return ResourceManager.GetString("AccountsReceivableDetailPortlet_DetailedDescription", resourceCulture);
            }
        }
        
        public static string AccountsReceivableDetailPortlet_LedgerEntryDetailedDescription {
            get {
                // Worked fallback: with Culture null and the thread's UI culture set to de-AT,
                // this lookup tries de-AT, then de, then the neutral resources, and returns the
                // first entry it finds for this key. A satellite that lacks this one key does not
                // end the search.
                return ResourceManager.GetString("AccountsReceivableDetailPortlet_LedgerEntryDetailedDescription", resourceCulture);
            }
        }
        
        public static string AccountsReceivableOpenItemsPortlet_Amount {
            get {
                // Nothing is cached here, so reading the property twice performs the lookup twice.
                // ResourceManager does keep the resource sets it has loaded, so only the first
                // read for a given culture pays the cost of loading them.
                return ResourceManager.GetString("AccountsReceivableOpenItemsPortlet_Amount", resourceCulture);
            }
        }
        
        public static string AccountsReceivableOpenItemsPortlet_Date {
            get {
                // Keys are matched case-sensitively, because the manager's IgnoreCase setting is
                // left at its default of false. A resource entry spelled with different
                // capitalisation is not found, and the property returns null.
                return ResourceManager.GetString("AccountsReceivableOpenItemsPortlet_Date", resourceCulture);
            }
        }
        
        public static string AccountsReceivableOpenItemsPortlet_Due_Date {
            get {
                // A null result passes straight through to the caller. String concatenation treats
                // null as empty, so a missing entry can leave a blank label, while passing null as
                // the format to string.Format throws ArgumentNullException.
                return ResourceManager.GetString("AccountsReceivableOpenItemsPortlet_Due_Date", resourceCulture);
            }
        }
        
        public static string AccountsReceivableOpenItemsPortlet_Open {
            get {
                // If the entry under this key holds something other than a string, GetString
                // throws InvalidOperationException instead of returning it.
                return ResourceManager.GetString("AccountsReceivableOpenItemsPortlet_Open", resourceCulture);
            }
        }
        
        public static string AccountsReceivableOpenItemsPortlet_Receipt_Entry {
            get {
                // Reads only its own key. Changing the text of one column header in this group
                // does not affect the others, because each property looks up a separate entry.
                return ResourceManager.GetString("AccountsReceivableOpenItemsPortlet_Receipt_Entry", resourceCulture);
            }
        }
        
        public static string AccountsReceivableOpenItemsPortlet_SecurityErrorAssessServiceCharge {
            get {
                // This is the first of three security-error strings in this group, each read from
                // a distinct key. Which one a caller shows is decided outside this class; the
                // property only returns the text.
                return ResourceManager.GetString("AccountsReceivableOpenItemsPortlet_SecurityErrorAssessServiceCharge", resourceCulture);
            }
        }
        
        public static string AccountsReceivableOpenItemsPortlet_SecurityErrorBilling {
            get {
                // Independent of the other two security-error keys next to it, so a translation
                // can differ for billing without changing receipt entry or service charge wording.
                return ResourceManager.GetString("AccountsReceivableOpenItemsPortlet_SecurityErrorBilling", resourceCulture);
            }
        }
        
        public static string AccountsReceivableOpenItemsPortlet_SecurityErrorReceiptEntry {
            get {
                // Completes the group of three security-error strings. If this entry is absent in
                // every culture, the caller receives null, not the text of one of its neighbours.
                return ResourceManager.GetString("AccountsReceivableOpenItemsPortlet_SecurityErrorReceiptEntry", resourceCulture);
            }
        }
        
        public static string AccountsReceivableOpenItemsPortlet_Type {
            get {
                // Several groups define their own Type key, for example this one,
                // InteractionsPortlet_Type and WipDetailsPortlet_Type. Each is a separate entry,
                // so editing one leaves the others untouched even if their text is the same.
                return ResourceManager.GetString("AccountsReceivableOpenItemsPortlet_Type", resourceCulture);
            }
        }
        
        public static string AgingsPortlet_A_R {
            get {
                // The key must match character for character, underscores included. An entry named
                // with a different separator between the letters would be a different key, and
                // this property would return null.
                return ResourceManager.GetString("AgingsPortlet_A_R", resourceCulture);
            }
        }
        
        public static string AgingsPortlet_Totals {
            get {
                // Distinct from PeriodHistoryPortlet_Totals further down. The two read separate
                // entries, so the same word can be worded differently for each portlet.
                return ResourceManager.GetString("AgingsPortlet_Totals", resourceCulture);
            }
        }
        
        public static string AgingsPortlet_Wip {
            get {
                // The key's capitalisation is part of the match. An entry spelled WIP in capitals,
                // as PriorInvoicesPortlet_WIP_Amt uses in its key, would not satisfy this lookup.
                return ResourceManager.GetString("AgingsPortlet_Wip", resourceCulture);
            }
        }
        
        public static string BenefitsPortlet_Balance {
            get {
                // The strings from here down to Used_YTD feed one group of labels; each is a
                // separate lookup, and the order they appear in on screen is set by the caller,
                // not by the order of properties here.
                return ResourceManager.GetString("BenefitsPortlet_Balance", resourceCulture);
            }
        }
        
        public static string BenefitsPortlet_Beg_Bal {
            get {
                // Abbreviated key names such as this one are matched literally; the text returned
                // may be the full wording, since only the resource entry decides what is
                // displayed.
                return ResourceManager.GetString("BenefitsPortlet_Beg_Bal", resourceCulture);
            }
        }
        
        public static string BenefitsPortlet_Carryover_Max {
            get {
                // Returns only the label text. Any numeric carryover limit shown beside it comes
                // from elsewhere, and nothing in this class checks or formats numbers.
                return ResourceManager.GetString("BenefitsPortlet_Carryover_Max", resourceCulture);
            }
        }
        
        public static string BenefitsPortlet_Earned_YTD {
            get {
                // Like every property here, the result depends on Culture at the moment of the
                // read. A grid that reads headers once and keeps them will not follow a later
                // change to Culture.
                return ResourceManager.GetString("BenefitsPortlet_Earned_YTD", resourceCulture);
            }
        }
        
        public static string BenefitsPortlet_Remaining_Accruals {
            get {
                // Reading this in a loop repeats the same lookup each time. For one culture the
                // returned text is the same on every read, so a caller may store it once.
                return ResourceManager.GetString("BenefitsPortlet_Remaining_Accruals", resourceCulture);
            }
        }
        
        public static string BenefitsPortlet_Save_Changes_Error {
            // Returns the message text alone. Any exception details a caller adds to it are joined
            // outside this class.
            get {
                return ResourceManager.GetString("BenefitsPortlet_Save_Changes_Error", resourceCulture);
            }
        }
        
        public static string BenefitsPortlet_To_Use {
            // Key and property name agree here, which holds for most properties in this class but
            // not for every one; the key literal, not the name, decides which entry is read.
            get {
                return ResourceManager.GetString("BenefitsPortlet_To_Use", resourceCulture);
            }
        }
        
        public static string BenefitsPortlet_Used_YTD {
            // Last of the group's labels. Removing an entry from the neutral resources while a
            // satellite still holds it makes the result depend on culture: null for some users,
            // text for others.
            get {
                return ResourceManager.GetString("BenefitsPortlet_Used_YTD", resourceCulture);
            }
        }
        
        public static string CalendarSummary_Create_New_Appointment {
            // The label is resolved at read time, so a menu built before Culture was changed keeps
            // the earlier language until it is rebuilt.
            get {
                return ResourceManager.GetString("CalendarSummary_Create_New_Appointment", resourceCulture);
            }
        }
        
        public static string ClientEmailSummaryInfolet_Open_Email_Error {
            // Returns the message for a failure to open a mail item. Whether the caller appends
            // the underlying error text is decided outside this class.
            get {
                return ResourceManager.GetString("ClientEmailSummaryInfolet_Open_Email_Error", resourceCulture);
            }
        }
        
        public static string DailyTimePortlet_Active_Timers {
            // Distinct from StaffActiveTimersPortlet entries further down, even where the wording
            // may match. Each portlet reads from its own keys.
            get {
                return ResourceManager.GetString("DailyTimePortlet_Active_Timers", resourceCulture);
            }
        }
        
        // -------------------------------------------------------------
        // Daily Time Portlet Strings
        // -------------------------------------------------------------
        public static string DailyTimePortlet_Elapsed {
            get {
                // Shares its suffix with StaffActiveTimersPortlet_Elapsed, but the two keys are
                // separate entries and can hold different text.
                return ResourceManager.GetString("DailyTimePortlet_Elapsed", resourceCulture);
            }
        }
        
        public static string DailyTimePortlet_Hours {
            get {
                // Hours and Minutes come from separate keys. A caller that builds a duration label
                // from both must read both; this class never combines them.
                return ResourceManager.GetString("DailyTimePortlet_Hours", resourceCulture);
            }
        }
        
        public static string DailyTimePortlet_Minutes {
            get {
                // A missing entry yields null here. If a caller joins this with a number through
                // concatenation, the unit simply disappears rather than raising an error.
                return ResourceManager.GetString("DailyTimePortlet_Minutes", resourceCulture);
            }
        }
        
        public static string DailyTimePortlet_Start {
            get {
                // Start appears in several groups, including StaffActiveTimersPortlet_Start and
                // ScheduledBenefitRequestsPortlet_Start. Each group reads its own key.
                return ResourceManager.GetString("DailyTimePortlet_Start", resourceCulture);
            }
        }
        
        public static string DailyTimePortlet_Todays_Time {
            get {
                // The key and property name agree. A rename tool that changes the property leaves
                // this literal untouched, which keeps the lookup working.
                return ResourceManager.GetString("DailyTimePortlet_Todays_Time", resourceCulture);
            }
        }
        
        public static string DailyTimePortlet_Total {
            get {
                // Separate from StaffActiveTimersPortlet_Total and PeriodHistoryPortlet_Totals.
                // Changing one entry never changes another.
                return ResourceManager.GetString("DailyTimePortlet_Total", resourceCulture);
            }
        }
        
        // -------------------------------------------------------------
        // Client Email Infolet
        // -------------------------------------------------------------
        public static string EmailGrid_From_Sender {
            get {
                // Read under the EmailGrid prefix rather than a portlet prefix, so any screen that
                // uses this class can share the same entry.
                return ResourceManager.GetString("EmailGrid_From_Sender", resourceCulture);
            }
        }
        
        public static string EmailGrid_To_Receipient {
            get {
                // The key is matched exactly as spelled in the literal, so the resource entry must
                // carry the same spelling for the lookup to succeed.
                return ResourceManager.GetString("EmailGrid_To_Receipient", resourceCulture);
            }
        }
        
        // -------------------------------------------------------------
        // File Cabinet Infolet Strings
        // -------------------------------------------------------------
        public static string FileCabinetInfolet_ClientNode {
            get {
                // Each File Cabinet infolet string from here down reads its own key. None of them
                // falls back to another entry when missing; a miss returns null.
                return ResourceManager.GetString("FileCabinetInfolet_ClientNode", resourceCulture);
            }
        }
        
        public static string FileCabinetInfolet_Could_not_open_document {
            get {
                // Returns a fixed message. If the caller needs the document name in it, that text
                // is added outside this class.
                return ResourceManager.GetString("FileCabinetInfolet_Could_not_open_document", resourceCulture);
            }
        }
        
        public static string FileCabinetInfolet_LoadClientError {
            get {
                // Null is returned when the entry is missing in every culture, so a caller showing
                // this in a dialog would show an empty message.
                return ResourceManager.GetString("FileCabinetInfolet_LoadClientError", resourceCulture);
            }
        }
        
        public static string FileCabinetInfolet_NoDataError {
            get {
                // Like every getter here, this one has no side effects beyond the lookup and the
                // first-use creation of the manager.
                return ResourceManager.GetString("FileCabinetInfolet_NoDataError", resourceCulture);
            }
        }
        
        public static string FileCabinetInfolet_OpenInFileCabinet {
            get {
                // Menu text is resolved at read time. A context menu built once keeps the language
                // that was active when it was built.
                return ResourceManager.GetString("FileCabinetInfolet_OpenInFileCabinet", resourceCulture);
            }
        }
        
        public static string FileCabinetInfolet_Options {
            get {
                // Options appears under several groups, for example ReportBasedPortlet_Options and
                // SolutionsPortlet_Options. Each is a distinct entry.
                return ResourceManager.GetString("FileCabinetInfolet_Options", resourceCulture);
            }
        }
        
        public static string FileCabinetViewerScreen_Error {
            get {
                // The key starts with a different prefix than the infolet strings above, so it
                // lives in the same resource table but is not part of any naming group the lookup
                // knows about; keys are flat strings with no hierarchy.
                return ResourceManager.GetString("FileCabinetViewerScreen_Error", resourceCulture);
            }
        }
        
        public static string FirmFlowPortlet_PostRequestCredentialsError {
            get {
                // Returns text only; no credential data passes through this class.
                return ResourceManager.GetString("FirmFlowPortlet_PostRequestCredentialsError", resourceCulture);
            }
        }
        
        public static string FirmSolutionPortlet_GroupNameError {
            get {
                // This key and the next differ by one letter, Solution against Solutions. They are
                // two separate entries, and each property reads only its own.
                return ResourceManager.GetString("FirmSolutionPortlet_GroupNameError", resourceCulture);
            }
        }
        
        public static string FirmSolutionsPortlet_GroupNameError {
            get {
                // Reads the plural-prefixed key. Editing the entry for the property above does not
                // change what this one returns.
                return ResourceManager.GetString("FirmSolutionsPortlet_GroupNameError", resourceCulture);
            }
        }
        
        public static string GoFileRoomPortlet_Options {
            get {
                // Returns a label from its own key; nothing else in this class reads it.
                return ResourceManager.GetString("GoFileRoomPortlet_Options", resourceCulture);
            }
        }
        
        public static string GoFileRoomPortletSetupForm_DialogTitle {
            get {
                // A dialog title fetched at read time. A form that sets its caption in its
                // constructor keeps the language active at that moment.
                return ResourceManager.GetString("GoFileRoomPortletSetupForm_DialogTitle", resourceCulture);
            }
        }
        
        public static string GoFileRoomPortletSetupForm_MaximumNumberOfResults {
            get {
                // Only the label is returned. The numeric limit the user enters is stored and
                // checked outside this class.
                return ResourceManager.GetString("GoFileRoomPortletSetupForm_MaximumNumberOfResults", resourceCulture);
            }
        }
        
        public static string HistoryInfolet_Adjusted {
            get {
                // Distinct from PeriodHistoryPortlet_Adjusted and PriorInvoicesPortlet_Adjusted.
                // Three keys, three independent entries.
                return ResourceManager.GetString("HistoryInfolet_Adjusted", resourceCulture);
            }
        }
        
        public static string HistoryInfolet_Collected {
            get {
                // Shares its word with PeriodHistoryPortlet_Collected, but the lookup is separate,
                // so the two may be translated differently.
                return ResourceManager.GetString("HistoryInfolet_Collected", resourceCulture);
            }
        }
        
        public static string HistoryInfolet_Invoiced {
            get {
                // Independent entry. A missing value here does not borrow the text of
                // PeriodHistoryPortlet_Invoiced.
                return ResourceManager.GetString("HistoryInfolet_Invoiced", resourceCulture);
            }
        }
        
        public static string HistoryInfolet_Produced {
            get {
                // Same pattern as the other History labels: the key literal decides the entry, and
                // the result follows Culture at read time.
                return ResourceManager.GetString("HistoryInfolet_Produced", resourceCulture);
            }
        }
        
        public static string InteractionsPortlet_Body {
            get {
                // The strings from here to Type are read one key at a time; a grid that needs all
                // six headers makes six lookups.
                return ResourceManager.GetString("InteractionsPortlet_Body", resourceCulture);
            }
        }
        
        public static string InteractionsPortlet_Date_Time {
            get {
                // Underscores inside a key have no special meaning to the lookup; the whole
                // literal is matched as one name.
                return ResourceManager.GetString("InteractionsPortlet_Date_Time", resourceCulture);
            }
        }
        
        public static string InteractionsPortlet_Importance {
            get {
                return ResourceManager.GetString("InteractionsPortlet_Importance", resourceCulture);
            }
        }
        
        public static string InteractionsPortlet_Of {
            get {
                // A short connector word taken from resources so its position can change per
                // language. How it is placed between numbers is decided by the caller, since this
                // class only returns the text.
                return ResourceManager.GetString("InteractionsPortlet_Of", resourceCulture);
            }
        }
        
        public static string InteractionsPortlet_Subject {
            get {
                return ResourceManager.GetString("InteractionsPortlet_Subject", resourceCulture);
            }
        }
        
        public static string InteractionsPortlet_Type {
            get {
                return ResourceManager.GetString("InteractionsPortlet_Type", resourceCulture);
            }
        }
        
        public static string InteractionsPortletOptionsControl_Last_30_Days_Only {
            get {
                // The number in the key is part of its name only. Nothing here filters anything by
                // days, so changing a filter elsewhere does not change this text.
                return ResourceManager.GetString("InteractionsPortletOptionsControl_Last_30_Days_Only", resourceCulture);
            }
        }
        
        public static string LibraryPortlet_ConfirmPurchase {
            get {
                // Returns only the prompt text. Whether a purchase goes ahead depends on the
                // caller's handling of the user's answer, not on this class.
                return ResourceManager.GetString("LibraryPortlet_ConfirmPurchase", resourceCulture);
            }
        }
        
        public static string LibraryPortlet_ImportSuccess {
            get {
                return ResourceManager.GetString("LibraryPortlet_ImportSuccess", resourceCulture);
            }
        }
        
        public static string LibraryPortlet_OrderIncomplete {
            get {
                // Each Library portlet message from here to WebError reads its own key, so
                // messages can be edited one at a time.
                return ResourceManager.GetString("LibraryPortlet_OrderIncomplete", resourceCulture);
            }
        }
        
        public static string LibraryPortlet_PremiumReportSuccess {
            get {
                return ResourceManager.GetString("LibraryPortlet_PremiumReportSuccess", resourceCulture);
            }
        }
        
        public static string LibraryPortlet_PurchaseCancelled {
            get {
                return ResourceManager.GetString("LibraryPortlet_PurchaseCancelled", resourceCulture);
            }
        }
        
        public static string LibraryPortlet_SecurityError {
            get {
                return ResourceManager.GetString("LibraryPortlet_SecurityError", resourceCulture);
            }
        }
        
        public static string LibraryPortlet_TrialLicenseError {
            get {
                return ResourceManager.GetString("LibraryPortlet_TrialLicenseError", resourceCulture);
            }
        }
        
        public static string LibraryPortlet_WebError {
            get {
                // Returns the message text alone. Any exception text is joined by the caller.
                return ResourceManager.GetString("LibraryPortlet_WebError", resourceCulture);
            }
        }
        
        public static string NotificationPortlet_Clear_Notifications_Error {
            get {
                return ResourceManager.GetString("NotificationPortlet_Clear_Notifications_Error", resourceCulture);
            }
        }
        
        public static string NotificationPortlet_Clear_Selected_Notifications {
            get {
                // Menu label resolved at read time; a menu already built keeps its earlier
                // language.
                return ResourceManager.GetString("NotificationPortlet_Clear_Selected_Notifications", resourceCulture);
            }
        }
        
        public static string NotificationPortlet_GalsaVelscription {
            // The key is used exactly as written; no part of it is interpreted by the lookup.
            get {
                return ResourceManager.GetString("NotificationPortlet_GalsaVelscription", resourceCulture);
            }
        }
        
        public static string NotificationPortlet_ClientID {
            get {
                return ResourceManager.GetString("NotificationPortlet_ClientID", resourceCulture);
            }
        }
        
        public static string NotificationPortlet_Date_Time {
            get {
                return ResourceManager.GetString("NotificationPortlet_Date_Time", resourceCulture);
            }
        }
        
        public static string NotificationPortlet_Deselect_All {
            get {
                // Deselect_All and Select_All are separate keys. Nothing links them, so a missing
                // one returns null while the other still returns text.
                return ResourceManager.GetString("NotificationPortlet_Deselect_All", resourceCulture);
            }
        }
        
        public static string NotificationPortlet_Message {
            get {
                return ResourceManager.GetString("NotificationPortlet_Message", resourceCulture);
            }
        }
        
        public static string NotificationPortlet_Select_All {
            get {
                return ResourceManager.GetString("NotificationPortlet_Select_All", resourceCulture);
            }
        }
        
        public static string PeriodHistoryPortlet_Adjusted {
            get {
                return ResourceManager.GetString("PeriodHistoryPortlet_Adjusted", resourceCulture);
            }
        }
        
        public static string PeriodHistoryPortlet_Collected {
            get {
                return ResourceManager.GetString("PeriodHistoryPortlet_Collected", resourceCulture);
            }
        }
        
        public static string PeriodHistoryPortlet_Invoiced {
            get {
                return ResourceManager.GetString("PeriodHistoryPortlet_Invoiced", resourceCulture);
            }
        }
        
        public static string PeriodHistoryPortlet_Period_Date {
            // Period_Date is the only label in this group that is not an amount label. Like the
            // others, it is fetched fresh on each read.
            get {
                return ResourceManager.GetString("PeriodHistoryPortlet_Period_Date", resourceCulture);
            }
        }
        
        public static string PeriodHistoryPortlet_Produced {
            get {
                return ResourceManager.GetString("PeriodHistoryPortlet_Produced", resourceCulture);
            }
        }
        
        public static string PeriodHistoryPortlet_Totals {
            get {
                // Distinct from AgingsPortlet_Totals near the top. Each portlet reads its own
                // entry.
                return ResourceManager.GetString("PeriodHistoryPortlet_Totals", resourceCulture);
            }
        }
        
        // -------------------------------------------------------------
        // Portlet
        // -------------------------------------------------------------
        public static string Portlet_Hide_Options_Context_Menu_Item {
            get {
                // Hide_Options and Show_Options are two separate keys. Whichever one the caller
                // reads is chosen outside this class.
                return ResourceManager.GetString("Portlet_Hide_Options_Context_Menu_Item", resourceCulture);
            }
        }
        
        public static string Portlet_Print_Grid_Menu_Item {
            get {
                // Shares its suffix with PriorInvoicesPortlet_Print_Grid_Menu_Item, but the keys
                // differ, so the two menus can show different text.
                return ResourceManager.GetString("Portlet_Print_Grid_Menu_Item", resourceCulture);
            }
        }
        
        public static string Portlet_Show_Options_Context_Menu_Item {
            get {
                return ResourceManager.GetString("Portlet_Show_Options_Context_Menu_Item", resourceCulture);
            }
        }
        
        /// <summary>
        /// The property name uses an underscore after the class name, but the key literal uses a
        /// dot there. The lookup uses the literal, so the resource entry has to be named with the
        /// dot for this to return text.
        /// </summary>
        public static string PortletStrings_PortletTitleWithDateRangeAndSearchActive {
            get {
                // Keys may contain dots: ResourceManager treats the whole literal as one name and
                // does not split it into parts.
                return ResourceManager.GetString("PortletStrings.PortletTitleWithDateRangeAndSearchActive", resourceCulture);
            }
        }
        
        public static string PortletTitleToolTipWhenFilterActive {
            get {
                // The title and tooltip strings from here to PortletToolTipWhenFiltered each read
                // one key. Which variant is shown for a given filter or search state is decided by
                // the caller.
                return ResourceManager.GetString("PortletTitleToolTipWhenFilterActive", resourceCulture);
            }
        }
        
        public static string PortletTitleTooltipWhenFilteredByDateRange {
            get {
                // Capitalisation differs between keys in this group, Tooltip here and ToolTip
                // nearby. Lookups are case-sensitive, so each entry must match its own spelling
                // exactly.
                return ResourceManager.GetString("PortletTitleTooltipWhenFilteredByDateRange", resourceCulture);
            }
        }
        
        public static string PortletTitleToolTipWhenSearchActive {
            get {
                return ResourceManager.GetString("PortletTitleToolTipWhenSearchActive", resourceCulture);
            }
        }
        
        public static string PortletTitleToolTipWhenSearchAndFilterActive {
            get {
                return ResourceManager.GetString("PortletTitleToolTipWhenSearchAndFilterActive", resourceCulture);
            }
        }
        
        public static string PortletTitleToolTipWithDateRangeAndSearchActive {
            get {
                // Sits beside PortletStrings_PortletTitleWithDateRangeAndSearchActive, but this
                // key has no class-name prefix, so the two read different entries.
                return ResourceManager.GetString("PortletTitleToolTipWithDateRangeAndSearchActive", resourceCulture);
            }
        }
        
        public static string PortletTitleWhenFilterAtive {
            // The key is matched exactly as spelled, so the resource entry must carry the same
            // spelling for this property to return text.
            get {
                return ResourceManager.GetString("PortletTitleWhenFilterAtive", resourceCulture);
            }
        }
        
        public static string PortletTitleWhenFiltered {
            get {
                return ResourceManager.GetString("PortletTitleWhenFiltered", resourceCulture);
            }
        }
        
        public static string PortletTitleWhenFilteredByDateRange {
            // If callers pass this text to string.Format, its placeholders are whatever the
            // resource entry holds. Nothing here checks that the count of arguments matches.
            get {
                return ResourceManager.GetString("PortletTitleWhenFilteredByDateRange", resourceCulture);
            }
        }
        
        public static string PortletTitleWhenSearchActive {
            get {
                return ResourceManager.GetString("PortletTitleWhenSearchActive", resourceCulture);
            }
        }
        
        public static string PortletTitleWhenSearchAndFilterActive {
            get {
                return ResourceManager.GetString("PortletTitleWhenSearchAndFilterActive", resourceCulture);
            }
        }
        
        public static string PortletToolTipWhenFiltered {
            // The last of the filter and search variants. A miss on any one of them returns null
            // without affecting the others.
            get {
                return ResourceManager.GetString("PortletToolTipWhenFiltered", resourceCulture);
            }
        }
        
        public static string PortletWebBrowser_Back {
            get {
                // Back, Forward, Print, PrintPreview and Refresh are five separate keys. Each
                // browser control label is looked up on its own.
                return ResourceManager.GetString("PortletWebBrowser_Back", resourceCulture);
            }
        }
        
        public static string PortletWebBrowser_Forward {
            get {
                return ResourceManager.GetString("PortletWebBrowser_Forward", resourceCulture);
            }
        }
        
        public static string PortletWebBrowser_Print {
            get {
                return ResourceManager.GetString("PortletWebBrowser_Print", resourceCulture);
            }
        }
        
        public static string PortletWebBrowser_PrintPreview {
            get {
                return ResourceManager.GetString("PortletWebBrowser_PrintPreview", resourceCulture);
            }
        }
        
        public static string PortletWebBrowser_Refresh {
            get {
                return ResourceManager.GetString("PortletWebBrowser_Refresh", resourceCulture);
            }
        }
        
        public static string PracticeCSNewsPortlet_PortletName {
            get {
                // Returns a display name from resources, so the name shown can differ by culture
                // without any code change.
                return ResourceManager.GetString("PracticeCSNewsPortlet_PortletName", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_Activity_Description {
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_Activity_Description", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_ActivityMethodExpense {
            get {
                // ActivityMethodExpense and ActivityMethodTime are separate keys. Which one
                // applies to a row is chosen by the caller.
                return ResourceManager.GetString("PriorInvoicesPortlet_ActivityMethodExpense", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_ActivityMethodTime {
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_ActivityMethodTime", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_Adjusted {
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_Adjusted", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_Billed {
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_Billed", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_Carryover {
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_Carryover", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_GalsaVelscription {
            // The key is used exactly as written; no part of it is interpreted by the lookup.
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_GalsaVelscription", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_Comment {
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_Comment", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_Copy_Selected_Text_Menu_Item {
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_Copy_Selected_Text_Menu_Item", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_Date {
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_Date", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_Details_Title {
            // A title fetched at read time. A details window keeps the language active when its
            // caption was set.
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_Details_Title", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_Due_Date {
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_Due_Date", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_Edit_Selected_Menu_Item {
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_Edit_Selected_Menu_Item", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_Engagement_Description {
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_Engagement_Description", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_Hours_Units {
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_Hours_Units", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_Invoice_Amount {
            // Column header strings in this group are independent; each costs one lookup per read.
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_Invoice_Amount", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_Note {
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_Note", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_Number {
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_Number", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_Open_Selected_Menu_Item {
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_Open_Selected_Menu_Item", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_Preview_Error {
            // Returns the message only; the caller adds any error detail.
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_Preview_Error", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_Preview_Selected_Menu_Item {
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_Preview_Selected_Menu_Item", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_Print_Grid_Menu_Item {
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_Print_Grid_Menu_Item", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_Print_Selected_Menu_Item {
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_Print_Selected_Menu_Item", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_Project_Description {
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_Project_Description", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_Rate {
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_Rate", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_Realization_Percentage {
            // Only the label is returned. The percentage value and its formatting are handled
            // outside this class.
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_Realization_Percentage", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_Reference {
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_Reference", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_ShowInvoiceInformation {
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_ShowInvoiceInformation", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_Staff_Description {
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_Staff_Description", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_Type {
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_Type", resourceCulture);
            }
        }
        
        public static string PriorInvoicesPortlet_WIP_Amt {
            // The key uses WIP in capitals. Since lookups are case-sensitive, an entry spelled Wip
            // would not be found here.
            get {
                return ResourceManager.GetString("PriorInvoicesPortlet_WIP_Amt", resourceCulture);
            }
        }
        
        public static string ProjectPortlet_ShowHistory {
            // ShowHistory exists under both ProjectPortlet and TaskPortlet. The two keys are
            // separate entries.
            get {
                return ResourceManager.GetString("ProjectPortlet_ShowHistory", resourceCulture);
            }
        }
        
        public static string ProjectPortlet_ShowTasks {
            get {
                return ResourceManager.GetString("ProjectPortlet_ShowTasks", resourceCulture);
            }
        }
        
        // -------------------------------------------------------------
        // Report Based Portlet Strings
        // -------------------------------------------------------------
        public static string ReportBasedPortlet_CustomPortletNoLongerExists {
            get {
                // Returns a fixed message; if the caller needs the portlet's name in it, that is
                // added outside this class.
                return ResourceManager.GetString("ReportBasedPortlet_CustomPortletNoLongerExists", resourceCulture);
            }
        }
        
        public static string ReportBasedPortlet_Filtered_By_Client {
            get {
                // Filtered_By_Client and Filtered_By_Staff are separate keys. Which one is read
                // depends on the caller's current filter.
                return ResourceManager.GetString("ReportBasedPortlet_Filtered_By_Client", resourceCulture);
            }
        }
        
        public static string ReportBasedPortlet_Filtered_By_Staff {
            get {
                return ResourceManager.GetString("ReportBasedPortlet_Filtered_By_Staff", resourceCulture);
            }
        }
        
        public static string ReportBasedPortlet_Hide_Toolbar {
            // Hide_Toolbar, Show_Toolbar and Toggle_Toolbar are three independent entries. This
            // class does not choose between them.
            get {
                return ResourceManager.GetString("ReportBasedPortlet_Hide_Toolbar", resourceCulture);
            }
        }
        
        public static string ReportBasedPortlet_Options {
            get {
                return ResourceManager.GetString("ReportBasedPortlet_Options", resourceCulture);
            }
        }
        
        public static string ReportBasedPortlet_Portlet_Options {
            // Portlet_Options and Options in this group are two different keys, and either may
            // hold text the other lacks.
            get {
                return ResourceManager.GetString("ReportBasedPortlet_Portlet_Options", resourceCulture);
            }
        }
        
        public static string ReportBasedPortlet_Print {
            get {
                return ResourceManager.GetString("ReportBasedPortlet_Print", resourceCulture);
            }
        }
        
        public static string ReportBasedPortlet_Show_Toolbar {
            get {
                return ResourceManager.GetString("ReportBasedPortlet_Show_Toolbar", resourceCulture);
            }
        }
        
        public static string ReportBasedPortlet_Toggle_Toolbar {
            get {
                return ResourceManager.GetString("ReportBasedPortlet_Toggle_Toolbar", resourceCulture);
            }
        }
        
        public static string ResourcesPortlet_Bulletins {
            get {
                return ResourceManager.GetString("ResourcesPortlet_Bulletins", resourceCulture);
            }
        }
        
        public static string ResourcesPortlet_Getting_Started_Guide {
            get {
                return ResourceManager.GetString("ResourcesPortlet_Getting_Started_Guide", resourceCulture);
            }
        }
        
        public static string ResourcesPortlet_Help____How_To {
            // The key has four underscores in a row, and the lookup needs them all. An entry with
            // a different count is a different key.
            get {
                return ResourceManager.GetString("ResourcesPortlet_Help____How_To", resourceCulture);
            }
        }
        
        public static string ResourcesPortlet_LaunchBrowserError {
            // Message only; the caller supplies any address or error text.
            get {
                return ResourceManager.GetString("ResourcesPortlet_LaunchBrowserError", resourceCulture);
            }
        }
        
        public static string ResourcesPortlet_Product_Downloads {
            get {
                return ResourceManager.GetString("ResourcesPortlet_Product_Downloads", resourceCulture);
            }
        }
        
        public static string ResourcesPortlet_Support_Hours {
            get {
                return ResourceManager.GetString("ResourcesPortlet_Support_Hours", resourceCulture);
            }
        }
        
        public static string ResourcesPortlet_Support_Queue_Options {
            get {
                return ResourceManager.GetString("ResourcesPortlet_Support_Queue_Options", resourceCulture);
            }
        }
        
        public static string ResourcesPortlet_The_ARNE_Community {
            // The key is matched exactly as written, including the capitals in the middle.
            get {
                return ResourceManager.GetString("ResourcesPortlet_The_ARNE_Community", resourceCulture);
            }
        }
        
        public static string ScheduledBenefitRequestsPortlet_End {
            get {
                return ResourceManager.GetString("ScheduledBenefitRequestsPortlet_End", resourceCulture);
            }
        }
        
        public static string ScheduledBenefitRequestsPortlet_Hours {
            get {
                return ResourceManager.GetString("ScheduledBenefitRequestsPortlet_Hours", resourceCulture);
            }
        }
        
        public static string ScheduledBenefitRequestsPortlet_Start {
            get {
                return ResourceManager.GetString("ScheduledBenefitRequestsPortlet_Start", resourceCulture);
            }
        }
        
        public static string ScheduleItemsPortlet_activity_Description {
            // The first word after the prefix starts with a lowercase letter in this key. Since
            // lookups are case-sensitive, it will not match an entry spelled Activity_Description.
            get {
                return ResourceManager.GetString("ScheduleItemsPortlet_activity_Description", resourceCulture);
            }
        }
        
        public static string ScheduleItemsPortlet_Assign_Next_in_Work_Queue_Menu_Item {
            get {
                return ResourceManager.GetString("ScheduleItemsPortlet_Assign_Next_in_Work_Queue_Menu_Item", resourceCulture);
            }
        }
        
        public static string ScheduleItemsPortlet_GalsaVelscription {
            // The key is used exactly as written; no part of it is interpreted by the lookup.
            get {
                return ResourceManager.GetString("ScheduleItemsPortlet_GalsaVelscription", resourceCulture);
            }
        }
        
        public static string ScheduleItemsPortlet_Complexity {
            get {
                return ResourceManager.GetString("ScheduleItemsPortlet_Complexity", resourceCulture);
            }
        }
        
        public static string ScheduleItemsPortlet_Could_not_assign_next_item_error {
            // Returns the text for a failed assignment. Any reason the caller appends is joined
            // outside this class.
            get {
                return ResourceManager.GetString("ScheduleItemsPortlet_Could_not_assign_next_item_error", resourceCulture);
            }
        }
        
        public static string ScheduleItemsPortlet_Description {
            get {
                return ResourceManager.GetString("ScheduleItemsPortlet_Description", resourceCulture);
            }
        }
        
        public static string ScheduleItemsPortlet_Engagement_Description {
            get {
                return ResourceManager.GetString("ScheduleItemsPortlet_Engagement_Description", resourceCulture);
            }
        }
        
        public static string ScheduleItemsPortlet_Notes {
            get {
                return ResourceManager.GetString("ScheduleItemsPortlet_Notes", resourceCulture);
            }
        }
        
        public static string ScheduleItemsPortlet_Priority {
            get {
                return ResourceManager.GetString("ScheduleItemsPortlet_Priority", resourceCulture);
            }
        }
        
        public static string ScheduleItemsPortlet_ProjectOrTask_ProjectDescription {
            get {
                return ResourceManager.GetString("ScheduleItemsPortlet_ProjectOrTask_ProjectDescription", resourceCulture);
            }
        }
        
        public static string ScheduleItemsPortlet_ProjectOrTask_ProjectNumber {
            get {
                return ResourceManager.GetString("ScheduleItemsPortlet_ProjectOrTask_ProjectNumber", resourceCulture);
            }
        }
        
        public static string ScheduleItemsPortlet_Rank {
            // Only the label is returned; ranking values are computed and ordered elsewhere.
            get {
                return ResourceManager.GetString("ScheduleItemsPortlet_Rank", resourceCulture);
            }
        }
        
        public static string ScheduleItemsPortlet_Remaining_Hours {
            get {
                return ResourceManager.GetString("ScheduleItemsPortlet_Remaining_Hours", resourceCulture);
            }
        }
        
        public static string ScheduleItemsPortlet_Schedule_Selected_Context_Menu_Item {
            get {
                return ResourceManager.GetString("ScheduleItemsPortlet_Schedule_Selected_Context_Menu_Item", resourceCulture);
            }
        }
        
        public static string ScheduleItemsPortlet_Scheduled {
            get {
                return ResourceManager.GetString("ScheduleItemsPortlet_Scheduled", resourceCulture);
            }
        }
        
        public static string ScheduleItemsPortlet_Staff_Qualifications {
            get {
                return ResourceManager.GetString("ScheduleItemsPortlet_Staff_Qualifications", resourceCulture);
            }
        }
        
        public static string ScheduleItemsPortlet_Target_Complete {
            get {
                return ResourceManager.GetString("ScheduleItemsPortlet_Target_Complete", resourceCulture);
            }
        }
        
        public static string ScheduleItemsPortlet_Target_Start {
            get {
                return ResourceManager.GetString("ScheduleItemsPortlet_Target_Start", resourceCulture);
            }
        }
        
        public static string ScheduleItemsPortlet_Tracking_Status {
            get {
                return ResourceManager.GetString("ScheduleItemsPortlet_Tracking_Status", resourceCulture);
            }
        }
        
        public static string ScheduleItemsPortlet_Type {
            get {
                return ResourceManager.GetString("ScheduleItemsPortlet_Type", resourceCulture);
            }
        }
        
        public static string ScheduleItemsPortlet_Type_Description {
            get {
                return ResourceManager.GetString("ScheduleItemsPortlet_Type_Description", resourceCulture);
            }
        }
        
        public static string ScheduleItemsPortlet_Unspecified_error {
            // A general error text from its own key. A miss returns null rather than falling back
            // to another message.
            get {
                return ResourceManager.GetString("ScheduleItemsPortlet_Unspecified_error", resourceCulture);
            }
        }
        
        public static string ScheduleItemsPortlet_Work_Queue_Empty_Error {
            // Message text only. Checking whether the work queue is empty happens outside this
            // class.
            get {
                return ResourceManager.GetString("ScheduleItemsPortlet_Work_Queue_Empty_Error", resourceCulture);
            }
        }
        
        public static string SchedulePortlet_All_Day_Event {
            get {
                return ResourceManager.GetString("SchedulePortlet_All_Day_Event", resourceCulture);
            }
        }
        
        public static string SchedulePortlet_Date_Range_Format_String {
            // If this text is used as a format string, its placeholders come from the resource
            // entry and can differ between cultures. A satellite entry with a placeholder the
            // caller does not supply makes string.Format throw FormatException.
            get {
                return ResourceManager.GetString("SchedulePortlet_Date_Range_Format_String", resourceCulture);
            }
        }
        
        public static string SchedulePortlet_Holiday {
            get {
                return ResourceManager.GetString("SchedulePortlet_Holiday", resourceCulture);
            }
        }
        
        public static string SchedulePortlet_Hours_Format {
            // Same rule as the date range format above: the placeholders the caller fills must
            // exist in the entry for every culture.
            get {
                return ResourceManager.GetString("SchedulePortlet_Hours_Format", resourceCulture);
            }
        }
        
        public static string SchedulePortlet_Lateness_Past_Complete_Date {
            // Past_Complete_Date, Past_Due_Date and Past_Start_Date are three separate keys. Which
            // lateness text applies is decided by the caller.
            get {
                return ResourceManager.GetString("SchedulePortlet_Lateness_Past_Complete_Date", resourceCulture);
            }
        }
        
        public static string SchedulePortlet_Lateness_Past_Due_Date {
            get {
                return ResourceManager.GetString("SchedulePortlet_Lateness_Past_Due_Date", resourceCulture);
            }
        }
        
        public static string SchedulePortlet_Lateness_Past_Start_Date {
            get {
                return ResourceManager.GetString("SchedulePortlet_Lateness_Past_Start_Date", resourceCulture);
            }
        }
        
        public static string SchedulePortlet_Options_Menu_Item {
            get {
                return ResourceManager.GetString("SchedulePortlet_Options_Menu_Item", resourceCulture);
            }
        }
        
        public static string SchedulePortlet_Outlook_Appointment {
            get {
                return ResourceManager.GetString("SchedulePortlet_Outlook_Appointment", resourceCulture);
            }
        }
        
        public static string SchedulePortlet_Outlook_Task {
            get {
                return ResourceManager.GetString("SchedulePortlet_Outlook_Task", resourceCulture);
            }
        }
        
        public static string SchedulePortletOptionsForm_Cancel {
            // Cancel and OK here are separate from the SolutionsPortletOptionsForm pair. The two
            // forms read different entries.
            get {
                return ResourceManager.GetString("SchedulePortletOptionsForm_Cancel", resourceCulture);
            }
        }
        
        public static string SchedulePortletOptionsForm_Number_of_days_to_display {
            // Only the label is returned; the number of days is held and checked elsewhere.
            get {
                return ResourceManager.GetString("SchedulePortletOptionsForm_Number_of_days_to_display", resourceCulture);
            }
        }
        
        public static string SchedulePortletOptionsForm_OK {
            get {
                return ResourceManager.GetString("SchedulePortletOptionsForm_OK", resourceCulture);
            }
        }
        
        public static string SchedulePortletOptionsForm_Options {
            get {
                return ResourceManager.GetString("SchedulePortletOptionsForm_Options", resourceCulture);
            }
        }
        
        public static string SolutionData_SolutionGroupNameAndNumber {
            // If used as a format string, the placeholders for name and number come from the
            // resource entry. Their order can change per culture only if the entry uses numbered
            // placeholders.
            get {
                return ResourceManager.GetString("SolutionData_SolutionGroupNameAndNumber", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_100_Solution_Error {
            // The number in the key is part of its name only. No limit is enforced here, so a
            // limit changed elsewhere leaves this text as written in the resources.
            get {
                return ResourceManager.GetString("SolutionsPortlet_100_Solution_Error", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Add_Folder {
            get {
                return ResourceManager.GetString("SolutionsPortlet_Add_Folder", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Add_Group {
            get {
                return ResourceManager.GetString("SolutionsPortlet_Add_Group", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Add_Solution {
            get {
                return ResourceManager.GetString("SolutionsPortlet_Add_Solution", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Collapse_Groups {
            get {
                return ResourceManager.GetString("SolutionsPortlet_Collapse_Groups", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Create_Group_Error {
            get {
                return ResourceManager.GetString("SolutionsPortlet_Create_Group_Error", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Create_Group_Name_Error {
            // Distinct from SolutionsPortlet_Create_Group_Error above. The two keys differ only by
            // Name, and each reads its own entry.
            get {
                return ResourceManager.GetString("SolutionsPortlet_Create_Group_Name_Error", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Default_New_Group_Name {
            // A default group name fetched at read time. A group created under one culture keeps
            // the name it was given even after Culture changes.
            get {
                return ResourceManager.GetString("SolutionsPortlet_Default_New_Group_Name", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Delete_Group {
            get {
                return ResourceManager.GetString("SolutionsPortlet_Delete_Group", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Delete_Group_Error {
            get {
                return ResourceManager.GetString("SolutionsPortlet_Delete_Group_Error", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Delete_Group_Prompt {
            // Returns the prompt text only. How the answer is handled is decided by the caller.
            get {
                return ResourceManager.GetString("SolutionsPortlet_Delete_Group_Prompt", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Delete_Solution_Error {
            get {
                return ResourceManager.GetString("SolutionsPortlet_Delete_Solution_Error", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Dialog_Box_Title {
            get {
                return ResourceManager.GetString("SolutionsPortlet_Dialog_Box_Title", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Expand_Groups {
            get {
                return ResourceManager.GetString("SolutionsPortlet_Expand_Groups", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Group_Description_Error {
            get {
                return ResourceManager.GetString("SolutionsPortlet_Group_Description_Error", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Missing_Solution {
            get {
                return ResourceManager.GetString("SolutionsPortlet_Missing_Solution", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Options {
            get {
                return ResourceManager.GetString("SolutionsPortlet_Options", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Remove_Solution_Prompt {
            get {
                return ResourceManager.GetString("SolutionsPortlet_Remove_Solution_Prompt", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Rename_Group {
            get {
                return ResourceManager.GetString("SolutionsPortlet_Rename_Group", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Select_Solution_to_Add {
            get {
                return ResourceManager.GetString("SolutionsPortlet_Select_Solution_to_Add", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Solution_Description_Error {
            get {
                return ResourceManager.GetString("SolutionsPortlet_Solution_Description_Error", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Solutions_Portlet {
            get {
                return ResourceManager.GetString("SolutionsPortlet_Solutions_Portlet", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Sort_Error {
            get {
                return ResourceManager.GetString("SolutionsPortlet_Sort_Error", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Sort_Solutions_Ascending {
            // Ascending and Descending are separate keys, so each menu entry can be translated on
            // its own.
            get {
                return ResourceManager.GetString("SolutionsPortlet_Sort_Solutions_Ascending", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Sort_Solutions_Descending {
            get {
                return ResourceManager.GetString("SolutionsPortlet_Sort_Solutions_Descending", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Toggle_Group_Expansion {
            get {
                return ResourceManager.GetString("SolutionsPortlet_Toggle_Group_Expansion", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Update_Group_Error {
            get {
                return ResourceManager.GetString("SolutionsPortlet_Update_Group_Error", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Update_Groups_Error {
            // Update_Group_Error and Update_Groups_Error differ by one letter. They are separate
            // entries, and each property reads only its own.
            get {
                return ResourceManager.GetString("SolutionsPortlet_Update_Groups_Error", resourceCulture);
            }
        }
        
        public static string SolutionsPortlet_Update_Solutions_In_Group_Error {
            get {
                return ResourceManager.GetString("SolutionsPortlet_Update_Solutions_In_Group_Error", resourceCulture);
            }
        }
        
        public static string SolutionsPortletBaseEx_Rename_Solution {
            get {
                return ResourceManager.GetString("SolutionsPortletBaseEx_Rename_Solution", resourceCulture);
            }
        }
        
        public static string SolutionsPortletDelete_Solution {
            // The key has no underscore between the prefix and Delete. The lookup needs the
            // literal exactly, so an entry with an underscore there would not be found.
            get {
                return ResourceManager.GetString("SolutionsPortletDelete_Solution", resourceCulture);
            }
        }
        
        public static string SolutionsPortletOptionsForm_Cancel {
            get {
                return ResourceManager.GetString("SolutionsPortletOptionsForm_Cancel", resourceCulture);
            }
        }
        
        public static string SolutionsPortletOptionsForm_Group_Style {
            get {
                return ResourceManager.GetString("SolutionsPortletOptionsForm_Group_Style", resourceCulture);
            }
        }
        
        public static string SolutionsPortletOptionsForm_Large_icons {
            get {
                return ResourceManager.GetString("SolutionsPortletOptionsForm_Large_icons", resourceCulture);
            }
        }
        
        public static string SolutionsPortletOptionsForm_Large_icons_with_text {
            get {
                return ResourceManager.GetString("SolutionsPortletOptionsForm_Large_icons_with_text", resourceCulture);
            }
        }
        
        public static string SolutionsPortletOptionsForm_Large_icons_with_text_below {
            get {
                return ResourceManager.GetString("SolutionsPortletOptionsForm_Large_icons_with_text_below", resourceCulture);
            }
        }
        
        public static string SolutionsPortletOptionsForm_OK {
            get {
                return ResourceManager.GetString("SolutionsPortletOptionsForm_OK", resourceCulture);
            }
        }
        
        public static string SolutionsPortletOptionsForm_Option_1 {
            // Option_1 to Option_5 are five independent keys. Their numbers are only part of the
            // names; this class attaches no order or meaning to them.
            get {
                return ResourceManager.GetString("SolutionsPortletOptionsForm_Option_1", resourceCulture);
            }
        }
        
        public static string SolutionsPortletOptionsForm_Option_2 {
            get {
                return ResourceManager.GetString("SolutionsPortletOptionsForm_Option_2", resourceCulture);
            }
        }
        
        public static string SolutionsPortletOptionsForm_Option_3 {
            get {
                return ResourceManager.GetString("SolutionsPortletOptionsForm_Option_3", resourceCulture);
            }
        }
        
        public static string SolutionsPortletOptionsForm_Option_4 {
            get {
                return ResourceManager.GetString("SolutionsPortletOptionsForm_Option_4", resourceCulture);
            }
        }
        
        public static string SolutionsPortletOptionsForm_Option_5 {
            // The last of the five numbered option keys. A missing one returns null without
            // affecting the other four.
            get {
                return ResourceManager.GetString("SolutionsPortletOptionsForm_Option_5", resourceCulture);
            }
        }
        
        public static string SolutionsPortletOptionsForm_Options {
            get {
                return ResourceManager.GetString("SolutionsPortletOptionsForm_Options", resourceCulture);
            }
        }
        
        public static string SolutionsPortletOptionsForm_Small_icons {
            // The icon-style labels from Large_icons to Small_icons_with_text each read one key.
            // Which style applies is stored outside this class.
            get {
                return ResourceManager.GetString("SolutionsPortletOptionsForm_Small_icons", resourceCulture);
            }
        }
        
        public static string SolutionsPortletOptionsForm_Small_icons_with_text {
            get {
                return ResourceManager.GetString("SolutionsPortletOptionsForm_Small_icons_with_text", resourceCulture);
            }
        }
        
        public static string SolutionsPortletOptionsForm_Solution_View {
            get {
                return ResourceManager.GetString("SolutionsPortletOptionsForm_Solution_View", resourceCulture);
            }
        }
        
        public static string StaffActiveTimersPortlet_Desktop {
            get {
                return ResourceManager.GetString("StaffActiveTimersPortlet_Desktop", resourceCulture);
            }
        }
        
        public static string StaffActiveTimersPortlet_Elapsed {
            get {
                return ResourceManager.GetString("StaffActiveTimersPortlet_Elapsed", resourceCulture);
            }
        }
        
        public static string StaffActiveTimersPortlet_Sheet_Date {
            get {
                return ResourceManager.GetString("StaffActiveTimersPortlet_Sheet_Date", resourceCulture);
            }
        }
        
        public static string StaffActiveTimersPortlet_Start {
            get {
                return ResourceManager.GetString("StaffActiveTimersPortlet_Start", resourceCulture);
            }
        }
        
        public static string StaffActiveTimersPortlet_Stop_Timer {
            // Stop_Timer and StopTimerError are separate keys. One is a label and the other a
            // message, and neither falls back to the other.
            get {
                return ResourceManager.GetString("StaffActiveTimersPortlet_Stop_Timer", resourceCulture);
            }
        }
        
        public static string StaffActiveTimersPortlet_StopTimerError {
            get {
                return ResourceManager.GetString("StaffActiveTimersPortlet_StopTimerError", resourceCulture);
            }
        }
        
        public static string StaffActiveTimersPortlet_TimeEntry {
            get {
                return ResourceManager.GetString("StaffActiveTimersPortlet_TimeEntry", resourceCulture);
            }
        }
        
        public static string StaffActiveTimersPortlet_Total {
            get {
                return ResourceManager.GetString("StaffActiveTimersPortlet_Total", resourceCulture);
            }
        }
        
        public static string StaffActiveTimersPortlet_Type {
            // Last of the active-timer labels. Like the rest, it follows Culture at the moment of
            // the read.
            get {
                return ResourceManager.GetString("StaffActiveTimersPortlet_Type", resourceCulture);
            }
        }
        
        public static string StaffAvailabilityPortlet_Availability {
            get {
                return ResourceManager.GetString("StaffAvailabilityPortlet_Availability", resourceCulture);
            }
        }
        
        public static string StaffAvailabilityPortlet_Comment {
            get {
                return ResourceManager.GetString("StaffAvailabilityPortlet_Comment", resourceCulture);
            }
        }
        
        public static string StaffAvailabilityPortlet_Last_Activity {
            get {
                return ResourceManager.GetString("StaffAvailabilityPortlet_Last_Activity", resourceCulture);
            }
        }
        
        public static string StaffAvailabilityPortlet_Last_Activity_With_Date {
            // If passed to string.Format, the date placeholder must exist in the entry for every
            // culture the caller supports.
            get {
                return ResourceManager.GetString("StaffAvailabilityPortlet_Last_Activity_With_Date", resourceCulture);
            }
        }
        
        public static string StaffAvailabilityPortlet_LoggedInStaffOnly {
            get {
                return ResourceManager.GetString("StaffAvailabilityPortlet_LoggedInStaffOnly", resourceCulture);
            }
        }
        
        public static string StaffAvailabilityPortlet_Privilege_Error {
            // Message only. The privilege check that leads to it happens outside this class.
            get {
                return ResourceManager.GetString("StaffAvailabilityPortlet_Privilege_Error", resourceCulture);
            }
        }
        
        public static string StaffAvailabilityPortlet_Returning {
            get {
                return ResourceManager.GetString("StaffAvailabilityPortlet_Returning", resourceCulture);
            }
        }
        
        public static string StaffAvailabilityPortlet_Staff_Id {
            get {
                return ResourceManager.GetString("StaffAvailabilityPortlet_Staff_Id", resourceCulture);
            }
        }
        
        public static string StaffAvailabilityPortlet_Status_Indicator {
            get {
                return ResourceManager.GetString("StaffAvailabilityPortlet_Status_Indicator", resourceCulture);
            }
        }
        
        // -------------------------------------------------------------
        // Staff Email Portlet Strings
        // -------------------------------------------------------------
        public static string StaffEmailPortlet_Create_New_Mail {
            get {
                return ResourceManager.GetString("StaffEmailPortlet_Create_New_Mail", resourceCulture);
            }
        }
        
        public static string StaffEmailPortlet_Inbox {
            get {
                return ResourceManager.GetString("StaffEmailPortlet_Inbox", resourceCulture);
            }
        }
        
        public static string StaffEmailPortlet_Unread_Mail {
            get {
                return ResourceManager.GetString("StaffEmailPortlet_Unread_Mail", resourceCulture);
            }
        }
        
        public static string StaffInOut_Availability {
            // Availability, Comment and Returning exist under StaffInOut, StaffInOutBoardScreen
            // and StaffAvailabilityPortlet. That makes nine separate keys, so editing one wording
            // does not change the others.
            get {
                return ResourceManager.GetString("StaffInOut_Availability", resourceCulture);
            }
        }
        
        public static string StaffInOut_Comment {
            get {
                return ResourceManager.GetString("StaffInOut_Comment", resourceCulture);
            }
        }
        
        public static string StaffInOut_Returning {
            get {
                return ResourceManager.GetString("StaffInOut_Returning", resourceCulture);
            }
        }
        
        public static string StaffInOutBoardScreen_Availability {
            get {
                return ResourceManager.GetString("StaffInOutBoardScreen_Availability", resourceCulture);
            }
        }
        
        public static string StaffInOutBoardScreen_Comment {
            get {
                return ResourceManager.GetString("StaffInOutBoardScreen_Comment", resourceCulture);
            }
        }
        
        public static string StaffInOutBoardScreen_Email {
            get {
                return ResourceManager.GetString("StaffInOutBoardScreen_Email", resourceCulture);
            }
        }
        
        public static string StaffInOutBoardScreen_Extension {
            get {
                return ResourceManager.GetString("StaffInOutBoardScreen_Extension", resourceCulture);
            }
        }
        
        public static string StaffInOutBoardScreen_ID {
            get {
                return ResourceManager.GetString("StaffInOutBoardScreen_ID", resourceCulture);
            }
        }
        
        public static string StaffInOutBoardScreen_LastUpdate {
            get {
                return ResourceManager.GetString("StaffInOutBoardScreen_LastUpdate", resourceCulture);
            }
        }
        
        public static string StaffInOutBoardScreen_Returning {
            get {
                return ResourceManager.GetString("StaffInOutBoardScreen_Returning", resourceCulture);
            }
        }
        
        public static string StaffInOutBoardScreen_ScreenTitle {
            get {
                return ResourceManager.GetString("StaffInOutBoardScreen_ScreenTitle", resourceCulture);
            }
        }
        
        public static string StaffInOutBoardScreen_Staff_In_Out_Board {
            get {
                return ResourceManager.GetString("StaffInOutBoardScreen_Staff_In_Out_Board", resourceCulture);
            }
        }
        
        public static string StaffInOutBoardScreen_UpdateAvailabilityButtonText {
            // Button text fetched at read time. A button captioned once keeps that language until
            // it is captioned again.
            get {
                return ResourceManager.GetString("StaffInOutBoardScreen_UpdateAvailabilityButtonText", resourceCulture);
            }
        }
        
        public static string StaffInOutBoardScreen_UpdateError {
            get {
                return ResourceManager.GetString("StaffInOutBoardScreen_UpdateError", resourceCulture);
            }
        }
        
        public static string StaffInOutBoardScreen_UpdateError_Privilege {
            // Distinct from UpdateError just above. A caller that needs the privilege wording must
            // read this key; the general one does not include it.
            get {
                return ResourceManager.GetString("StaffInOutBoardScreen_UpdateError_Privilege", resourceCulture);
            }
        }
        
        public static string StaffInOutForm_Update_Availability {
            get {
                return ResourceManager.GetString("StaffInOutForm_Update_Availability", resourceCulture);
            }
        }
        
        public static string StaffSchedulePortlet_Available {
            get {
                return ResourceManager.GetString("StaffSchedulePortlet_Available", resourceCulture);
            }
        }
        
        public static string StaffSchedulePortlet_Project_Assigned_Hours {
            get {
                return ResourceManager.GetString("StaffSchedulePortlet_Project_Assigned_Hours", resourceCulture);
            }
        }
        
        public static string StaffSchedulePortlet_Scheduled {
            get {
                return ResourceManager.GetString("StaffSchedulePortlet_Scheduled", resourceCulture);
            }
        }
        
        public static string StaffSchedulePortlet_Target_Work_Hours {
            get {
                return ResourceManager.GetString("StaffSchedulePortlet_Target_Work_Hours", resourceCulture);
            }
        }
        
        public static string StaffSummaryPTDPortlet_Billable_Amt {
            // The key ends in an abbreviation, Amt, while the neighbouring keys spell words out.
            // The lookup needs the literal exactly as written.
            get {
                return ResourceManager.GetString("StaffSummaryPTDPortlet_Billable_Amt", resourceCulture);
            }
        }
        
        public static string StaffSummaryPTDPortlet_BillableHours {
            get {
                return ResourceManager.GetString("StaffSummaryPTDPortlet_BillableHours", resourceCulture);
            }
        }
        
        public static string StaffSummaryPTDPortlet_TotalHours {
            get {
                return ResourceManager.GetString("StaffSummaryPTDPortlet_TotalHours", resourceCulture);
            }
        }
        
        public static string StaffTargetsPortlet_Actual_Billable_Amount {
            get {
                return ResourceManager.GetString("StaffTargetsPortlet_Actual_Billable_Amount", resourceCulture);
            }
        }
        
        public static string StaffTargetsPortlet_Actual_Billable_Hours {
            get {
                return ResourceManager.GetString("StaffTargetsPortlet_Actual_Billable_Hours", resourceCulture);
            }
        }
        
        public static string StaffTargetsPortlet_Amount_Variance {
            // Amount_Variance and Hours_Variance are labels only. The variance numbers are
            // calculated elsewhere.
            get {
                return ResourceManager.GetString("StaffTargetsPortlet_Amount_Variance", resourceCulture);
            }
        }
        
        public static string StaffTargetsPortlet_Hours_Variance {
            get {
                return ResourceManager.GetString("StaffTargetsPortlet_Hours_Variance", resourceCulture);
            }
        }
        
        public static string StaffTargetsPortlet_Target_Billable_Amount {
            get {
                return ResourceManager.GetString("StaffTargetsPortlet_Target_Billable_Amount", resourceCulture);
            }
        }
        
        public static string StaffTargetsPortlet_Target_Billable_Hrs {
            get {
                return ResourceManager.GetString("StaffTargetsPortlet_Target_Billable_Hrs", resourceCulture);
            }
        }
        
        public static string SystemInfo_AvailableRam {
            get {
                return ResourceManager.GetString("SystemInfo_AvailableRam", resourceCulture);
            }
        }
        
        public static string SystemInfo_ConnectionMethod {
            get {
                return ResourceManager.GetString("SystemInfo_ConnectionMethod", resourceCulture);
            }
        }
        
        public static string SystemInfo_MonitorInfo_Resolution {
            get {
                return ResourceManager.GetString("SystemInfo_MonitorInfo_Resolution", resourceCulture);
            }
        }
        
        public static string SystemInfo_MonitorInfo_ResolutionSeparator {
            get {
                // The separator placed between the two resolution numbers comes from resources, so
                // it can differ by culture. This class does not format the numbers.
                return ResourceManager.GetString("SystemInfo_MonitorInfo_ResolutionSeparator", resourceCulture);
            }
        }
        
        public static string SystemInfo_MonitorInfo_Suffix {
            get {
                return ResourceManager.GetString("SystemInfo_MonitorInfo_Suffix", resourceCulture);
            }
        }
        
        public static string SystemInfo_MonitorInfoPlural {
            get {
                // MonitorInfoSingular and MonitorInfoPlural are separate keys. Choosing between
                // them by monitor count is done by the caller.
                return ResourceManager.GetString("SystemInfo_MonitorInfoPlural", resourceCulture);
            }
        }
        
        public static string SystemInfo_MonitorInfoPrefix {
            get {
                return ResourceManager.GetString("SystemInfo_MonitorInfoPrefix", resourceCulture);
            }
        }
        
        public static string SystemInfo_MonitorInfoSingular {
            get {
                return ResourceManager.GetString("SystemInfo_MonitorInfoSingular", resourceCulture);
            }
        }
        
        public static string SystemInfo_SqlServerVersion {
            get {
                return ResourceManager.GetString("SystemInfo_SqlServerVersion", resourceCulture);
            }
        }
        
        public static string SystemInfo_SqlServerVersion_Unknown {
            get {
                // Separate from the key without the _Unknown suffix. This class returns either one
                // on request and never picks between them.
                return ResourceManager.GetString("SystemInfo_SqlServerVersion_Unknown", resourceCulture);
            }
        }
        
        public static string SystemInfo_SystemDiskSize {
            get {
                return ResourceManager.GetString("SystemInfo_SystemDiskSize", resourceCulture);
            }
        }
        
        public static string SystemInfo_TotalPhysicalMemory {
            get {
                return ResourceManager.GetString("SystemInfo_TotalPhysicalMemory", resourceCulture);
            }
        }
        
        public static string SystemInfo_TotalPhysicalMemory_Unknown {
            get {
                // Like the other _Unknown entries, this is its own key. A missing entry returns
                // null here too.
                return ResourceManager.GetString("SystemInfo_TotalPhysicalMemory_Unknown", resourceCulture);
            }
        }
        
        public static string SystemInfo_UnknownOsVersion {
            get {
                return ResourceManager.GetString("SystemInfo_UnknownOsVersion", resourceCulture);
            }
        }
        
        public static string SystemInformation_Connection {
            get {
                return ResourceManager.GetString("SystemInformation_Connection", resourceCulture);
            }
        }
        
        public static string SystemInformation_ConnectServer {
            get {
                return ResourceManager.GetString("SystemInformation_ConnectServer", resourceCulture);
            }
        }
        
        public static string SystemInformation_Data {
            get {
                return ResourceManager.GetString("SystemInformation_Data", resourceCulture);
            }
        }
        
        public static string SystemInformation_DatabaseServer {
            get {
                return ResourceManager.GetString("SystemInformation_DatabaseServer", resourceCulture);
            }
        }
        
        public static string SystemInformation_DataSharing {
            get {
                return ResourceManager.GetString("SystemInformation_DataSharing", resourceCulture);
            }
        }
        
        public static string SystemInformation_Datasharing_NotSpecified {
            get {
                return ResourceManager.GetString("SystemInformation_Datasharing_NotSpecified", resourceCulture);
            }
        }
        
        public static string SystemInformation_DatasharingSecondary {
            get {
                return ResourceManager.GetString("SystemInformation_DatasharingSecondary", resourceCulture);
            }
        }
        
        public static string SystemInformation_DatasharingUltraTaxCsaInfo {
            get {
                return ResourceManager.GetString("SystemInformation_DatasharingUltraTaxCsaInfo", resourceCulture);
            }
        }
        
        public static string SystemInformation_DefaultMail {
            get {
                return ResourceManager.GetString("SystemInformation_DefaultMail", resourceCulture);
            }
        }
        
        public static string SystemInformation_DiskSize {
            get {
                return ResourceManager.GetString("SystemInformation_DiskSize", resourceCulture);
            }
        }
        
        public static string SystemInformation_DotNetVersion {
            get {
                return ResourceManager.GetString("SystemInformation_DotNetVersion", resourceCulture);
            }
        }
        
        public static string SystemInformation_FirmId {
            get {
                return ResourceManager.GetString("SystemInformation_FirmId", resourceCulture);
            }
        }
        
        public static string SystemInformation_IntegrationDatasharingPath {
            get {
                return ResourceManager.GetString("SystemInformation_IntegrationDatasharingPath", resourceCulture);
            }
        }
        
        public static string SystemInformation_InternetExplorerVersion {
            get {
                return ResourceManager.GetString("SystemInformation_InternetExplorerVersion", resourceCulture);
            }
        }
        
        public static string SystemInformation_Label {
            get {
                return ResourceManager.GetString("SystemInformation_Label", resourceCulture);
            }
        }
        
        public static string SystemInformation_LicensePath {
            get {
                return ResourceManager.GetString("SystemInformation_LicensePath", resourceCulture);
            }
        }
        
        public static string SystemInformation_Machine {
            get {
                return ResourceManager.GetString("SystemInformation_Machine", resourceCulture);
            }
        }
        
        public static string SystemInformation_MdacVersion {
            get {
                return ResourceManager.GetString("SystemInformation_MdacVersion", resourceCulture);
            }
        }
        
        public static string SystemInformation_No {
            get {
                // No and Yes are two independent keys. A caller turning a flag into text reads one
                // or the other.
                return ResourceManager.GetString("SystemInformation_No", resourceCulture);
            }
        }
        
        public static string SystemInformation_OperatingSystem {
            get {
                return ResourceManager.GetString("SystemInformation_OperatingSystem", resourceCulture);
            }
        }
        
        public static string SystemInformation_OperatingSystemVersion {
            get {
                return ResourceManager.GetString("SystemInformation_OperatingSystemVersion", resourceCulture);
            }
        }
        
        public static string SystemInformation_OsVersion {
            get {
                return ResourceManager.GetString("SystemInformation_OsVersion", resourceCulture);
            }
        }
        
        public static string SystemInformation_Outlook {
            get {
                return ResourceManager.GetString("SystemInformation_Outlook", resourceCulture);
            }
        }
        
        public static string SystemInformation_OutlookPublicFolder {
            get {
                return ResourceManager.GetString("SystemInformation_OutlookPublicFolder", resourceCulture);
            }
        }
        
        public static string SystemInformation_OutlookVersion {
            get {
                return ResourceManager.GetString("SystemInformation_OutlookVersion", resourceCulture);
            }
        }
        
        public static string SystemInformation_PhysicalMemory {
            get {
                return ResourceManager.GetString("SystemInformation_PhysicalMemory", resourceCulture);
            }
        }
        
        public static string SystemInformation_PrinterName {
            get {
                return ResourceManager.GetString("SystemInformation_PrinterName", resourceCulture);
            }
        }
        
        public static string SystemInformation_PrinterPort {
            get {
                return ResourceManager.GetString("SystemInformation_PrinterPort", resourceCulture);
            }
        }
        
        public static string SystemInformation_PrinterStatus {
            get {
                return ResourceManager.GetString("SystemInformation_PrinterStatus", resourceCulture);
            }
        }
        
        public static string SystemInformation_PrinterType {
            get {
                return ResourceManager.GetString("SystemInformation_PrinterType", resourceCulture);
            }
        }
        
        public static string SystemInformation_Processor {
            get {
                return ResourceManager.GetString("SystemInformation_Processor", resourceCulture);
            }
        }
        
        public static string SystemInformation_ProductName {
            get {
                return ResourceManager.GetString("SystemInformation_ProductName", resourceCulture);
            }
        }
        
        public static string SystemInformation_RegistryApplicationPath {
            get {
                return ResourceManager.GetString("SystemInformation_RegistryApplicationPath", resourceCulture);
            }
        }
        
        public static string SystemInformation_SqlVersion {
            get {
                return ResourceManager.GetString("SystemInformation_SqlVersion", resourceCulture);
            }
        }
        
        public static string SystemInformation_System {
            get {
                return ResourceManager.GetString("SystemInformation_System", resourceCulture);
            }
        }
        
        public static string SystemInformation_TempDirectory {
            get {
                return ResourceManager.GetString("SystemInformation_TempDirectory", resourceCulture);
            }
        }
        
        public static string SystemInformation_TerminalServer {
            get {
                return ResourceManager.GetString("SystemInformation_TerminalServer", resourceCulture);
            }
        }
        
        public static string SystemInformation_UserId {
            get {
                return ResourceManager.GetString("SystemInformation_UserId", resourceCulture);
            }
        }
        
        public static string SystemInformation_UserLocalAdmin {
            get {
                return ResourceManager.GetString("SystemInformation_UserLocalAdmin", resourceCulture);
            }
        }
        
        public static string SystemInformation_Version {
            get {
                return ResourceManager.GetString("SystemInformation_Version", resourceCulture);
            }
        }
        
        public static string SystemInformation_Video {
            get {
                return ResourceManager.GetString("SystemInformation_Video", resourceCulture);
            }
        }
        
        public static string SystemInformation_VideoDriver {
            get {
                return ResourceManager.GetString("SystemInformation_VideoDriver", resourceCulture);
            }
        }
        
        public static string SystemInformation_VirtualOffice {
            get {
                return ResourceManager.GetString("SystemInformation_VirtualOffice", resourceCulture);
            }
        }
        
        public static string SystemInformation_WindowsDirectory {
            get {
                return ResourceManager.GetString("SystemInformation_WindowsDirectory", resourceCulture);
            }
        }
        
        public static string SystemInformation_Yes {
            get {
                // Pairs with SystemInformation_No above. Neither lookup depends on the other.
                return ResourceManager.GetString("SystemInformation_Yes", resourceCulture);
            }
        }
        
        public static string SystemInformationForm_Close {
            get {
                return ResourceManager.GetString("SystemInformationForm_Close", resourceCulture);
            }
        }
        
        public static string SystemInformationForm_DoNotSend {
            get {
                return ResourceManager.GetString("SystemInformationForm_DoNotSend", resourceCulture);
            }
        }
        
        public static string SystemInformationForm_Instructions {
            get {
                // Instruction text fetched at read time. A form that sets it on load keeps the
                // language that was active then.
                return ResourceManager.GetString("SystemInformationForm_Instructions", resourceCulture);
            }
        }
        
        public static string SystemInformationForm_Send_Files {
            get {
                return ResourceManager.GetString("SystemInformationForm_Send_Files", resourceCulture);
            }
        }
        
        public static string SystemInformationPortlet_Error_File_not_found {
            get {
                // Returns the message alone. The file name, if shown, is added by the caller.
                return ResourceManager.GetString("SystemInformationPortlet_Error_File_not_found", resourceCulture);
            }
        }
        
        public static string SystemInformationPortlet_System_Data {
            get {
                return ResourceManager.GetString("SystemInformationPortlet_System_Data", resourceCulture);
            }
        }
        
        public static string TaskItemDisplay_None {
            get {
                // Returned text for an empty value. Whether a caller shows it instead of a blank
                // is decided outside this class.
                return ResourceManager.GetString("TaskItemDisplay_None", resourceCulture);
            }
        }
        
        public static string TaskPortlet_ShowHistory {
            get {
                return ResourceManager.GetString("TaskPortlet_ShowHistory", resourceCulture);
            }
        }
        
        public static string TaskPortlet_Subject {
            get {
                return ResourceManager.GetString("TaskPortlet_Subject", resourceCulture);
            }
        }
        
        public static string TaskSummary_Create_New_Task {
            get {
                return ResourceManager.GetString("TaskSummary_Create_New_Task", resourceCulture);
            }
        }
        
        public static string TimeByActivityPortlet_ChartTitleBottom {
            get {
                return ResourceManager.GetString("TimeByActivityPortlet_ChartTitleBottom", resourceCulture);
            }
        }
        
        public static string TimeByActivityPortlet_NoData {
            get {
                // Message only. Detecting that a chart has no data happens elsewhere.
                return ResourceManager.GetString("TimeByActivityPortlet_NoData", resourceCulture);
            }
        }
        
        public static string TimeRecapPortlet_Administrative {
            get {
                return ResourceManager.GetString("TimeRecapPortlet_Administrative", resourceCulture);
            }
        }
        
        public static string TimeRecapPortlet_Billable {
            get {
                return ResourceManager.GetString("TimeRecapPortlet_Billable", resourceCulture);
            }
        }
        
        public static string TimeRecapPortlet_Day {
            get {
                return ResourceManager.GetString("TimeRecapPortlet_Day", resourceCulture);
            }
        }
        
        public static string TimeRecapPortlet_Nonbillable {
            get {
                return ResourceManager.GetString("TimeRecapPortlet_Nonbillable", resourceCulture);
            }
        }
        
        public static string TimeRecapPortlet_TargetWorkHours {
            get {
                return ResourceManager.GetString("TimeRecapPortlet_TargetWorkHours", resourceCulture);
            }
        }
        
        public static string TimeRecapPortlet_Total_Hours {
            get {
                return ResourceManager.GetString("TimeRecapPortlet_Total_Hours", resourceCulture);
            }
        }
        
        public static string TimeRecapPortlet_Trgt_Billable_Hrs {
            get {
                // The key abbreviates Target as Trgt, while TimeRecapPortlet_TargetWorkHours
                // spells it out. Each literal must match its own entry exactly.
                return ResourceManager.GetString("TimeRecapPortlet_Trgt_Billable_Hrs", resourceCulture);
            }
        }
        
        public static string WipDetailsPortlet_Amount {
            get {
                return ResourceManager.GetString("WipDetailsPortlet_Amount", resourceCulture);
            }
        }
        
        public static string WipDetailsPortlet_Date {
            get {
                return ResourceManager.GetString("WipDetailsPortlet_Date", resourceCulture);
            }
        }
        
        public static string WipDetailsPortlet_Hrs_Units {
            get {
                return ResourceManager.GetString("WipDetailsPortlet_Hrs_Units", resourceCulture);
            }
        }
        
        public static string WipDetailsPortlet_Preview_Billing_Menu_Item {
            get {
                return ResourceManager.GetString("WipDetailsPortlet_Preview_Billing_Menu_Item", resourceCulture);
            }
        }
        
        public static string WipDetailsPortlet_Rate {
            get {
                return ResourceManager.GetString("WipDetailsPortlet_Rate", resourceCulture);
            }
        }
        
        public static string WipDetailsPortlet_Type {
            get {
                return ResourceManager.GetString("WipDetailsPortlet_Type", resourceCulture);
            }
        }
        
        public static string WipDetailsPortlet_UnitPrice {
            get {
                // UnitPrice joins its words, while Hrs_Units in this group uses an underscore.
                // Each key must be matched as written.
                return ResourceManager.GetString("WipDetailsPortlet_UnitPrice", resourceCulture);
            }
        }
        
        public static string WipRecapInfolet_Beginning_Balance {
            get {
                return ResourceManager.GetString("WipRecapInfolet_Beginning_Balance", resourceCulture);
            }
        }
        
        public static string WipRecapInfolet_Billed {
            get {
                return ResourceManager.GetString("WipRecapInfolet_Billed", resourceCulture);
            }
        }
        
        public static string WipRecapInfolet_Billing_Adjustments {
            get {
                return ResourceManager.GetString("WipRecapInfolet_Billing_Adjustments", resourceCulture);
            }
        }
        
        public static string WipRecapInfolet_Ending_Balance {
            get {
                return ResourceManager.GetString("WipRecapInfolet_Ending_Balance", resourceCulture);
            }
        }
        
        public static string WipRecapInfolet_Produced {
            get {
                return ResourceManager.GetString("WipRecapInfolet_Produced", resourceCulture);
            }
        }
        
        public static string WipRecapInfolet_Progress_Billed {
            // Separate from WipRecapInfolet_Billed. The two labels read different entries even
            // where their wording overlaps.
            get {
                return ResourceManager.GetString("WipRecapInfolet_Progress_Billed", resourceCulture);
            }
        }
        
        public static string WorkQueueData_NextWorkItemMissing {
            get {
                // Returns a message only. The check for a missing next work item happens in code
                // that uses this class.
                return ResourceManager.GetString("WorkQueueData_NextWorkItemMissing", resourceCulture);
            }
        }
        
        public static string WorkQueuePortlet_Activity_Description {
            get {
                return ResourceManager.GetString("WorkQueuePortlet_Activity_Description", resourceCulture);
            }
        }
        
        public static string WorkQueuePortlet_Assign_Error {
            get {
                return ResourceManager.GetString("WorkQueuePortlet_Assign_Error", resourceCulture);
            }
        }
        
        public static string WorkQueuePortlet_Assign_Selected_to_Me_Menu_Item {
            get {
                return ResourceManager.GetString("WorkQueuePortlet_Assign_Selected_to_Me_Menu_Item", resourceCulture);
            }
        }
        
        public static string WorkQueuePortlet_GalsaVelscription {
            // The key is used exactly as written; no part of it is interpreted by the lookup.
            get {
                return ResourceManager.GetString("WorkQueuePortlet_GalsaVelscription", resourceCulture);
            }
        }
        
        public static string WorkQueuePortlet_Complexity {
            get {
                return ResourceManager.GetString("WorkQueuePortlet_Complexity", resourceCulture);
            }
        }
        
        public static string WorkQueuePortlet_Description {
            get {
                return ResourceManager.GetString("WorkQueuePortlet_Description", resourceCulture);
            }
        }
        
        public static string WorkQueuePortlet_Engagement_Description {
            get {
                return ResourceManager.GetString("WorkQueuePortlet_Engagement_Description", resourceCulture);
            }
        }
        
        public static string WorkQueuePortlet_Hours {
            get {
                return ResourceManager.GetString("WorkQueuePortlet_Hours", resourceCulture);
            }
        }
        
        public static string WorkQueuePortlet_Notes {
            get {
                return ResourceManager.GetString("WorkQueuePortlet_Notes", resourceCulture);
            }
        }
        
        public static string WorkQueuePortlet_Priority {
            get {
                return ResourceManager.GetString("WorkQueuePortlet_Priority", resourceCulture);
            }
        }
        
        public static string WorkQueuePortlet_ProjectOrTask_ProjectDescription {
            get {
                return ResourceManager.GetString("WorkQueuePortlet_ProjectOrTask_ProjectDescription", resourceCulture);
            }
        }
        
        public static string WorkQueuePortlet_ProjectOrTask_ProjectNumber {
            get {
                return ResourceManager.GetString("WorkQueuePortlet_ProjectOrTask_ProjectNumber", resourceCulture);
            }
        }
        
        public static string WorkQueuePortlet_Remaining_Hours {
            get {
                return ResourceManager.GetString("WorkQueuePortlet_Remaining_Hours", resourceCulture);
            }
        }
        
        public static string WorkQueuePortlet_Staff_Qualifications {
            get {
                return ResourceManager.GetString("WorkQueuePortlet_Staff_Qualifications", resourceCulture);
            }
        }
        
        public static string WorkQueuePortlet_Target_Complete {
            get {
                return ResourceManager.GetString("WorkQueuePortlet_Target_Complete", resourceCulture);
            }
        }
        
        public static string WorkQueuePortlet_Target_Start {
            get {
                return ResourceManager.GetString("WorkQueuePortlet_Target_Start", resourceCulture);
            }
        }
        
        public static string WorkQueuePortlet_Tracking_Description {
            // This group uses Tracking_Description, while the schedule items group uses
            // Tracking_Status. They are different keys, not one entry shared by both.
            get {
                return ResourceManager.GetString("WorkQueuePortlet_Tracking_Description", resourceCulture);
            }
        }
        
        public static string WorkQueuePortlet_Type {
            get {
                return ResourceManager.GetString("WorkQueuePortlet_Type", resourceCulture);
            }
        }
        
        public static string WorkQueuePortlet_Type_Description {
            get {
                return ResourceManager.GetString("WorkQueuePortlet_Type_Description", resourceCulture);
            }
        }
        
        public static string WorkQueuePortletOptionsControl_Ready_Tasks_only {
            // The last word of the key is lowercase. Since lookups are case-sensitive, the
            // resource entry must use the same capitalisation, or this returns null.
            get {
                return ResourceManager.GetString("WorkQueuePortletOptionsControl_Ready_Tasks_only", resourceCulture);
            }
        }
    }
}
