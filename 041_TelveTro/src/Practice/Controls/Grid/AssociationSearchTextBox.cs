/*
 * A grid-backed search text box for contacts, limited to client, office and staff entries. The
 * constructor configures the contact search and icons and builds the first system filter; the
 * filter properties and FilterByAdditionalContactKeys rebuild it through RebuildSystemFilter
 * whenever a setting changes. When an item's context menu opens, the row's contact type selects
 * the on-the-fly strings, the edit/delete rights and the create-screen delegate. The menu's single
 * Add item is replaced by Add client, office and staff items, which route back through the base
 * Add item. The three create-screen delegates are static, so one assignment serves every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SetupView;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Images;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TelveTro.Practice.Controls.Grid
{
    //#region Namespace index
    //.AssociationSearchTextBox
    //..Constructor;
    //..PerformTranslation()
    //..ClientCreateOnTheFlyScreenDelegate
    //..OfficeCreateOnTheFlyScreenDelegate
    //..StaffCreateOnTheFlyScreenDelegate
    //..FilterByAdditionalContactKeys(int[], bool)
    //..FilterByParentsOfKey
    //..FilterByContactNoOfficePrivileges
    //..OnValidating(CancelEventArgs)
    //..OnItemContextMenuPopup(ItemContextMenuPopupEventArgs)
    //..RebuildSystemFilter()
    //..InitializeContextMenu()
    //..AddOnTheFly(ContactType)
    //..SetCreateScreenDelegate(ContactType)
    //..AssociationSearchTextBox_InitializeLayout(Object, InitializeLayoutEventArgs)
    //..AssociationSearchTextBox_InitializeRowPaged(Object, InitializeRowPagedEventArgs)
    //..MenuItemAddClient_Click(Object, EventArgs)
    //..MenuItemAddOffice_Click(Object, EventArgs)
    //..MenuItemAddStaff_Click(Object, EventArgs)
    //..Dispose(Boolean)
    //#endregion Namespace index

    public class AssociationSearchTextBox : SearchUltraTextEditor
    {//class AssociationSearchTextBox

    //#region Fields
        private static OnTheFlyStarter.CreateScreenDelegate _clientCreateOnTheFlyScreenDelegate;
        /// <summary>
        /// Static, so every instance reads the same delegate, and a later assignment also affects
        /// boxes that already exist.
        /// </summary>
        private static OnTheFlyStarter.CreateScreenDelegate _officeCreateOnTheFlyScreenDelegate;
        private static OnTheFlyStarter.CreateScreenDelegate _staffCreateOnTheFlyScreenDelegate;
        /// <summary>
        /// Holds the caller's array until RebuildSystemFilter runs, which replaces null or empty
        /// with a non-null array so the key loop can always iterate.
        /// </summary>
        private int[] _filterByAdditionalContactKeyArray;
        private bool _hideIfEmpty;
        private MenuItem _menuItemAddClient;
        private MenuItem _menuItemAddOffice;
        private MenuItem _menuItemAddStaff;
        /// <summary>
        /// Three privileges passed in order to the office security restriction; null means no
        /// office restriction.
        /// </summary>
        private Tuple<Privilege, Privilege, Privilege> _filterByNoOfficePrivileges;
        private int? _filterByParentsOfKey;

    //#endregion Fields

    //#region Constructor
        /// <summary>
        /// Search text box for data of type 'Association'.
        /// </summary>
        public AssociationSearchTextBox()
        {
            // Columns returns a fresh descriptor sequence, and it is copied into a List so
            // PerformTranslation can later clear and refill it in place.
            InitializerInformation = new DropDownSearchFilterIntializer
                {
                    Entity = ContactEntity.Instance,
                    Columns = new List<GridColumnDescriptor>(Columns)
                };
            SearchTextParent.AutoCompleter = new AssociationAutoCompleter();

            // SearchText Parent
            SearchTextParent.TableName = "Contact";
            // These member names must match the contact columns the search returns, since the text
            // box resolves key, id and description from them.
            SearchTextParent.ChildKeyMember = "contact_KEY";
            SearchTextParent.ChildIdMember = "contact_id";
            SearchTextParent.ChildDescriptionMember = "description";
            // SearchText Child
            SearchTextParent.ChildImageIndexMember = "contact_type_KEY";
            SearchTextParent.Images = new Dictionary<int, Image>
                {
                    {(int)ContactType.Client,Practice.Images.ContactTypeImage.GetContactTypeImage(ContactType.Client)},
                    {(int)ContactType.Office,Practice.Images.ContactTypeImage.GetContactTypeImage(ContactType.Office)},
                    {(int)ContactType.Staff,Practice.Images.ContactTypeImage.GetContactTypeImage(ContactType.Staff)},
                    {(int)ContactType.Standalone,Practice.Images.ContactTypeImage.GetContactTypeImage(ContactType.Standalone)},
                };

            // TextBox
            OnTheFlyStrings = new ClientOnTheFlyStrings();
            // Typing is capped at the precision of the description column.
            DefaultMaxLength = ContactEntity.DescriptionColumnDescriptor.Precision;

            // Context menus and permissions
            AuthorizationToken current = ServiceManager.TryGetCurrentAuthorization;
            if (current != null)
            {
                AllowAdd = current.Privileges.HasRole(TelveTro.PracticeSchema.Privileges.CSP_Data_Contact_Standalone_Edit);
                AllowEdit = AllowAdd;
                AllowDelete = AllowAdd;
            }
            // All filter fields are still at their defaults here, so the first filter is only the
            // three-type restriction with no key or parent limits.
            RebuildSystemFilter();
            InitializeLayout += AssociationSearchTextBox_InitializeLayout;
            InitializeRowPaged += AssociationSearchTextBox_InitializeRowPaged;
            FinishConstructorInitialization();
        }

    //#endregion Constructor

    //#region PerformTranslation

        // This only gets executed if the program  changed the UI language without restarting it.
        private static IEnumerable<GridColumnDescriptor> Columns
        {
            // Builds new descriptors on every read, and the LabelGetter lambdas look up captions
            // for the culture current when they run, so a re-read picks up a changed UI language.
            get
            {
                return new[]
                           {
                               new GridColumnDescriptor(ContactEntity.ContactKeyColumnDescriptor) {IsKeyValue = true},
                               new GridColumnDescriptor(ContactEntity.ContactTypeKeyColumnDescriptor) {Width = 0},
                               new GridColumnDescriptor(ContactEntity.ContactTypeDescriptionColumnDescriptor)
                                   {LabelGetter = () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Contact", "contact_type_KEY")},
                               new GridColumnDescriptor(ContactEntity.ContactIdColumnDescriptor)
                                   {LabelGetter = () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Contact", "contact_id"), Width = 4},
                               new GridColumnDescriptor(ContactEntity.DescriptionColumnDescriptor)
                                   {LabelGetter = () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Contact", "description"), Width = 8}
                           };
            }
        }

        /// <summary>
        /// Used for retranslating all fields on screens if language has been changed
        /// </summary>
        public override void PerformTranslation()
        {
            // Clears first so the columns are replaced rather than appended to.
            InitializerInformation.Columns.Clear();
            InitializerInformation.Columns.AddRange(Columns);
            base.PerformTranslation();
        }

    //#endregion PerformTranslation

    //#region Properties

        /// <summary>
        /// Used when a client is created from within the search screen.
        /// </summary>
        public static OnTheFlyStarter.CreateScreenDelegate ClientCreateOnTheFlyScreenDelegate
        {
            // Only returns the stored delegate; SetCreateScreenDelegate reads it when a menu opens
            // or an add item is clicked, so an assignment made later still takes effect.
            get { return _clientCreateOnTheFlyScreenDelegate; }
            set { _clientCreateOnTheFlyScreenDelegate = value; }
        }

        /// <summary>
        /// Used when an office is created from within the search screen.
        /// </summary>
        public static OnTheFlyStarter.CreateScreenDelegate OfficeCreateOnTheFlyScreenDelegate
        {
            // Read by SetCreateScreenDelegate when the contact type is Office.
            get { return _officeCreateOnTheFlyScreenDelegate; }
            set { _officeCreateOnTheFlyScreenDelegate = value; }
        }

        /// <summary>
        /// Used when staff is created from within the search screen.
        /// </summary>
        public static OnTheFlyStarter.CreateScreenDelegate StaffCreateOnTheFlyScreenDelegate
        {
            // Read by SetCreateScreenDelegate when the contact type is Staff.
            get { return _staffCreateOnTheFlyScreenDelegate; }
            set { _staffCreateOnTheFlyScreenDelegate = value; }
        }

        /// <summary>
        /// Limits the search results to the given contact keys.
        /// If the array is empty, no such limit applies unless hideIfEmpty is set,
        /// in which case no contacts are shown.
        /// </summary>
        /// <param name="filterByAdditionalContactKeyArray">Contact keys the search results are limited to.</param>
        /// <param name="hideIfEmpty">Show no contacts if the array is empty.</param>
        public void FilterByAdditionalContactKeys(int[] filterByAdditionalContactKeyArray, bool hideIfEmpty)
        {
            // Stores the array reference without copying it, and the filter is rebuilt at once.
            // Changes made later to the caller's array only take effect on the next rebuild.
            _filterByAdditionalContactKeyArray = filterByAdditionalContactKeyArray;
            _hideIfEmpty = hideIfEmpty;
            RebuildSystemFilter();
        }

        /// <summary>
        /// If value is set, the selected results will be the contact with this key
        /// and its parent contacts.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public int? FilterByParentsOfKey
        {
            get { return _filterByParentsOfKey; }
            set
            {
                // Lifted nullable comparison: null to null counts as equal, so setting the same
                // value twice does not rebuild the filter.
                if (_filterByParentsOfKey != value)
                {
                    _filterByParentsOfKey = value;
                    RebuildSystemFilter();
                }
            }
        }

        /// <summary>
        /// If values are set, the selected results are restricted by the office security
        /// of the current user for the privileges in the tuple.
        /// </summary>
        [System.ComponentModel.DefaultValue(null)]
        public Tuple<Privilege, Privilege, Privilege> FilterByContactNoOfficePrivileges
        {
            get { return _filterByNoOfficePrivileges; }
            set
            {
                // The static Equals handles null on either side and uses Tuple's item-by-item
                // equality, so assigning a new tuple with the same three privileges does not
                // trigger a rebuild.
                if (!Equals(_filterByNoOfficePrivileges, value))
                {
                    _filterByNoOfficePrivileges = value;
                    RebuildSystemFilter();
                }
            }
        }
        
    //#endregion Properties

    //#region Event overrides

        protected override void OnValidating(CancelEventArgs e)
        {
            // The context menu is prepared only while the search text is available.
            if (!SearchTextParent.NotAvailable)
            {
                PrepareContextMenu(null);
            }

            base.OnValidating(e);
        }

        /// <summary>
        /// Executes before a context menu is displayed.
        /// </summary>
        protected override void OnItemContextMenuPopup(ItemContextMenuPopupEventArgs args)
        {
            // Falls back to Client when the popup value is not an int key, or when the type looked
            // up for it is not an int.
            ContactType type = ContactType.Client;
            if (PopupValue is Int32)
            {
                // Looks up contact_type_KEY for the key under the popup.
                object dbValue = SearchTextParent.GetDBValue("contact_type_KEY", PopupValue, false);
                if (dbValue is Int32)
                {
                    type = (ContactType)dbValue;
                }
            }
            // Set before the base popup runs, so the base Add action uses the create screen that
            // matches the row's contact type.
            SetCreateScreenDelegate(type);
            // Add is always enabled here; the per-type Add items decide visibility from their own
            // privileges in InitializeContextMenu.
            AllowAdd = true;
            PrivilegesBase privileges = ServiceManager.CurrentAuthorization.Privileges;
            switch (type)
            {
                case ContactType.Client:
                    OnTheFlyStrings = new ClientOnTheFlyStrings();
                    AllowEdit = privileges.HasRole(TelveTro.PracticeSchema.Privileges.CSP_Data_Client_View);
                    AllowDelete = privileges.HasRole(TelveTro.PracticeSchema.Privileges.CSP_Data_GalsaVellete);
                    break;
                case ContactType.Staff:
                    OnTheFlyStrings = new StaffOnTheFlyStrings();
                    AllowEdit = privileges.HasRole(TelveTro.PracticeSchema.Privileges.CSP_Data_Staff_Edit_Others);
                    AllowDelete = privileges.HasRole(TelveTro.PracticeSchema.Privileges.CSP_Data_Staff_Delete);
                    break;
                case ContactType.Office:
                    OnTheFlyStrings = new OfficeOnTheFlyStrings();
                    AllowEdit = privileges.HasRole(TelveTro.PracticeSchema.Privileges.CSP_Data_Office_Edit);
                    AllowDelete = privileges.HasRole(TelveTro.PracticeSchema.Privileges.CSP_Data_Office_Delete);
                    break;
                // Any other type, such as Standalone, keeps the previous OnTheFlyStrings and
                // disables edit and delete.
                default:
                    AllowEdit = false;
                    AllowDelete = false;
                    break;
            }

            // The menu items are inserted only when a context menu exists; the text refresh in
            // InitializeContextMenu depends on the same check.
            if (ContextMenu != null)
            {
                InitializeContextMenu(ContextMenu.MenuItems);
            }
            base.OnItemContextMenuPopup(args);
        }

    //#endregion Event overrides

    //#region Private methods

        /// <summary>
        /// Updates search filter to show values for parent of key, client, staff and office.
        /// </summary>
        private void RebuildSystemFilter()
        {
            FieldReference ContactType_KeyStr = new FieldReference("contact_type_KEY");
            // The three equality tests are combined with the expression OR operator, so Standalone
            // contacts are left out of every filter.
            Expression expression = ContactType_KeyStr == (int)ContactType.Client |
                                    ContactType_KeyStr == (int)ContactType.Office |
                                    ContactType_KeyStr == (int)ContactType.Staff;

            // Normalises null or empty input. With hideIfEmpty the array gets one element of
            // default value, so a single key equality is still added; otherwise it becomes empty
            // and adds no key restriction.
            if (_filterByAdditionalContactKeyArray == null || _filterByAdditionalContactKeyArray.Length == 0)
            {
                if (_hideIfEmpty)
                {
                    _filterByAdditionalContactKeyArray = new int[1];
                }
                else
                {
                    _filterByAdditionalContactKeyArray = new int[0];
                }
            }

            // The result is the current expression AND (the contact itself if not Standalone, OR
            // any contact listed as parent of it in AdditionalContact). For key 42: contact 42
            // plus every ParentContactKey whose ChildContactKey is 42.
            if (_filterByParentsOfKey != null)
            {
                expression &= (Fields.ContactTypeKey != ContactType.Standalone &
                               Fields.ContactKey == _filterByParentsOfKey.Value) |
                               Fields.ContactKey.In(Entities.AdditionalContact.Restrict(Fields.ChildContactKey == _filterByParentsOfKey.Value).DropAllBut(Fields.ParentContactKey));
            }

            if (_filterByNoOfficePrivileges != null)
            {
                // The security restriction is built against the current data service authorization
                // at rebuild time, so a change of user requires another rebuild.
                Expression noOfficeRestriction = TableModules.Contact.OfficeSecurityRestriction(ServiceManager.CurrentDataService.Authorization, _filterByNoOfficePrivileges.Item1, _filterByNoOfficePrivileges.Item2, _filterByNoOfficePrivileges.Item3, Fields.ContactKey);
                expression &= noOfficeRestriction;
            }

            Expression contactKeyFilter = null;
            FieldReference ContactKeyStr = new FieldReference("contact_KEY");
            // Each key adds one OR term, so keys {5, 9} give contact_KEY == 5 OR contact_KEY == 9,
            // starting from null.
            foreach (int filterByAdditionalContactKey in _filterByAdditionalContactKeyArray)
            {
                contactKeyFilter = Expression.Or(contactKeyFilter, ContactKeyStr == filterByAdditionalContactKey);
            }
            // The cast forces a reference null check instead of any overloaded equality operator
            // on Expression.
            if ((object)contactKeyFilter != null)
            {
                expression = Expression.And(expression, contactKeyFilter);
            }

            // Assigning SystemFilter replaces the filter wholesale, so every rebuild must
            // recompute all parts from the fields.
            SystemFilter = expression;
        }

        /// <summary>
        /// Inserts add client, staff and office menu items into provided context menu.
        /// </summary>
        private void InitializeContextMenu(Menu.MenuItemCollection menuItems)
        {
            // The three items are created and inserted together, once per control. Later calls
            // only refresh the texts, so the menu never gets duplicate entries.
            if (_menuItemAddClient == null)
            {
                _menuItemAddClient = new MenuItem();
                _menuItemAddOffice = new MenuItem();
                _menuItemAddStaff = new MenuItem();

                _menuItemAddClient.Click += MenuItemAddClient_Click;
                _menuItemAddOffice.Click += MenuItemAddOffice_Click;
                _menuItemAddStaff.Click += MenuItemAddStaff_Click;
            
                // Visibility is fixed when the items are created, from the privileges at that
                // moment.
                PrivilegesBase currentPrivileges = ServiceManager.CurrentAuthorization.Privileges;
                _menuItemAddClient.Visible = currentPrivileges.HasRole(TelveTro.PracticeSchema.Privileges.CSP_Data_Client_Add);
                _menuItemAddOffice.Visible = currentPrivileges.HasRole(TelveTro.PracticeSchema.Privileges.CSP_Data_Office_Add);
                _menuItemAddStaff.Visible = currentPrivileges.HasRole(TelveTro.PracticeSchema.Privileges.CSP_Data_Staff_Add);

                // Remove the default 'Add' functionality
                menuItems.Remove(AddMenuItem);
                // and replace it with the alternatives (but retain the Edit/Delete options)
                menuItems.Add(0, _menuItemAddStaff);
                // Each insert goes to index 0, so after staff, office and client are added the top
                // of the menu reads client, office, staff, above the kept Edit and Delete items.
                menuItems.Add(0, _menuItemAddOffice);
                menuItems.Add(0, _menuItemAddClient);
            }

            // The texts are rebuilt on every popup so glossary terms and the current language are
            // picked up each time.
            _menuItemAddClient.Text = StringFormatter.Format(ControlStrings.AssociationSearchTextBox_AddClientMenuItemText,
                                                             GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular);
            _menuItemAddStaff.Text = StringFormatter.Format(ControlStrings.AssociationSearchTextBox_AddStaffMenuItemText,
                                                          GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Employee).Singular);
            _menuItemAddOffice.Text = StringFormatter.Format(ControlStrings.AssociationSearchTextBox_AddOfficeMenuItemText,
                                                             GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office).Singular);
        }

        /// <summary>
        /// Add client, office, or staff on the fly.
        /// </summary>
        /// <param name="contactType">Type of contact to add.</param>
        private void AddOnTheFly(ContactType contactType)
        {
            // The delegate must be set before the click, because the base Add action reads
            // CreateScreenDelegate when it runs.
            SetCreateScreenDelegate(contactType);
            // AddMenuItem has been removed from the menu but still exists, so clicking it in code
            // runs the base add logic.
            AddMenuItem.PerformClick();
        }

        private void SetCreateScreenDelegate(ContactType contactType)
        {
            OnTheFlyStarter.CreateScreenDelegate onTheFlyDelegate = null;
            // Standalone and other types leave the delegate null.
            switch (contactType)
            {
                case ContactType.Client:
                    onTheFlyDelegate = ClientCreateOnTheFlyScreenDelegate;
                    break;
                case ContactType.Staff:
                    onTheFlyDelegate = StaffCreateOnTheFlyScreenDelegate;
                    break;
                case ContactType.Office:
                    onTheFlyDelegate = OfficeCreateOnTheFlyScreenDelegate;
                    break;
            }

            // A null delegate clears CreateScreenDelegate, so no create screen is kept from the
            // previously chosen type.
            if (onTheFlyDelegate == null)
            {
                CreateScreenDelegate = null;
            }
            else
            {
                // The lambda captures the delegate read at this moment and ignores its argument,
                // passing this control to the create screen.
                CreateScreenDelegate = args => onTheFlyDelegate(this);
            }
        }

    //#endregion Private methods

    //#region Event handlers

        private static void AssociationSearchTextBox_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            // Static because it only formats the first band's type icon column through the shared
            // contact helper.
            ContactSearchTextBox.SetupTypeIconColumn(e.Layout.Bands[0]);
        }

        private static void AssociationSearchTextBox_InitializeRowPaged(object sender, SearchResultsControl.InitializeRowPagedEventArgs e)
        {
            // Delegates paging setup to the shared contact screen helper, naming the type
            // description column.
            ContactMultipleSelectionScreen.InitializeRowPaged(e, "contact_type__description");
        }

        /// <summary>
        /// Each Add menu item maps to one contact type; the shared AddOnTheFly path chooses the
        /// create screen and runs the base add.
        /// </summary>
        private void MenuItemAddClient_Click(object sender, EventArgs e)
        {
            AddOnTheFly(ContactType.Client);
        }

        private void MenuItemAddOffice_Click(object sender, EventArgs e)
        {
            AddOnTheFly(ContactType.Office);
        }

        private void MenuItemAddStaff_Click(object sender, EventArgs e)
        {
            AddOnTheFly(ContactType.Staff);
        }

    //#endregion Event handlers

    //#region Dispose

        /// <summary>
        /// Releases unmanaged resources and optionally releases managed resources.
        /// </summary>
        /// <param name="disposing">
        /// True to release both managed and unmanaged resources; false to 
        /// release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // The three items exist only after a context menu popup, so each one is checked for
            // null before disposing.
            if (disposing)
            {
                if (_menuItemAddClient != null)
                {
                    _menuItemAddClient.Dispose();
                }
                if (_menuItemAddStaff != null)
                {
                    _menuItemAddStaff.Dispose();
                }
                if (_menuItemAddOffice != null)
                {
                    _menuItemAddOffice.Dispose();
                }
            }
            // The base dispose always runs, including when the menu items were never created.
            base.Dispose(disposing);
        }

    //#endregion Dispose
    }//class AssociationSearchTextBox
}// Namespace
