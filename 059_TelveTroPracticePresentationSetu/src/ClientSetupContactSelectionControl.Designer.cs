using Infragistics.Win.Misc;
using Infragistics.Win;

using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

using TelveTro.Practice.Controls.Grid;
using TelveTro.Common.Controls.Grid;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using TelveTro.Common.Glossary;
using TelveTro.Common;
using TelveTro.Common.DataService;

using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Integration.Digita;
using System;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation.Setup
{
    public class ClientSetupContactSelectionControl : UserControl
    {
        private const string ScreenSettingsKey = "Setup.Clients.ClientSetupContactSelectionControl";
        private const string SplitterPositionSettingsKey = "SplitterPosition";

        private UltraLabel _primaryContactLabel;
        private UltraLabel _preferredContactLabel;
        private UltraLabel _billingContactLabel;
        private UltraLabel _additionalContactLabel;

        private DropDownSearchFilterButton _preferredContactButton;
        private DropDownSearchFilterButton _billingContactButton;
        private UltraButton _additionalContactButton;


        private readonly CommonStringKeyValueSettings _stringSettings = new CommonStringKeyValueSettings(ScreenSettingsKey);

        private readonly List<ContactCardView> _additionalContactCardViews = new List<ContactCardView>();

        private readonly ContactGroupedSearchTextBox _contactGroupedSearchTextBox = new ContactGroupedSearchTextBox();

        private ContactCardView _primaryContactCardView;
        private ContactCardView _preferredContactCardView;
        private ContactCardView _billingContactCardView;
        private ClientSetupFacade _clientSetupFacade;
        private bool _rebuildInProcess;
        private bool _enabled;
        private bool _initialized;

        private int _previousDropDownButtonKey;
        private DataRowView _clientRow;

        private int _deletedContactKey;

        private IContainer components;
        private SplitContainer _splitContainer;
        private ContactCardListView _currentView;
        private ContactSetupControlWithHeader _contactSetupControlWithHeader;
        private ContextMenuStrip _contextMenuStrip;

        public ClientSetupContactSelectionControl()
        {
            InitializeComponent();
            ClientContacts = new ClientContacts();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                _splitContainer.SplitterMoved -= _splitContainer_SplitterMoved;
                int? splitterPosition = _stringSettings.GetInt32(SplitterPositionSettingsKey);
                if (splitterPosition != null)
                {
                    _splitContainer.SplitterDistance = splitterPosition.Value;
                }
                _splitContainer.SplitterMoved += _splitContainer_SplitterMoved;
            }
        }

        private void _splitContainer_SplitterMoved(object sender, SplitterEventArgs e)
        {
            _stringSettings.SetInt32(SplitterPositionSettingsKey, _splitContainer.SplitterDistance);
        }

        public event EventHandler ReloadData
        {
            add { _contactSetupControlWithHeader.ContactSetupControl.ReloadData += value; }
            remove { _contactSetupControlWithHeader.ContactSetupControl.ReloadData -= value; }
        }

        public bool HasErrors
        {
            get
            {
                return _contactSetupControlWithHeader.ContactSetupControl.HasErrors ||
                       ((DataSet)_clientSetupFacade).Tables["Contact"].HasErrors ||
                       ((DataSet)_clientSetupFacade).Tables["Contact"].ChildRelations.Cast<DataRelation>().Any(r => r.ChildTable.TableName != "Client" && r.ChildTable.HasErrors);
            }
        }

        public bool HasErrorsPreventingSave
        {
            get { return _contactSetupControlWithHeader.ContactSetupControl.HasErrorsPreventingSave; }
        }

        public void SelectContactWithErrors()
        {
            var allCardViews = new[] { _primaryContactCardView, _preferredContactCardView, _billingContactCardView }.Concat(_additionalContactCardViews);
            foreach (ContactCardView cardView in allCardViews)
            {
                if (GetAllRowsForContact(cardView.Model.ContactKey, DataRowVersion.Default).Union(
                    GetAllRowsForContact(cardView.Model.ContactKey, DataRowVersion.Original)).Any(r => r.HasErrors))
                {
                    cardView.Select();
                    if (_contactSetupControlWithHeader.ContactSetupControl.HasErrors)
                    {
                        _contactSetupControlWithHeader.ContactSetupControl.SetTabPageToTabWithErrors();
                        return;
                    }
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public DataRowView ClientRow
        {
            get
            {
                if (_clientRow == null || _clientRow.Row.RowState == DataRowState.Detached)
                {
                    return null;
                }
                return _clientRow;
            }
            set
            {
                bool preserveExactSelection = ReferenceEquals(_clientRow, value);
                _clientRow = value;
                BuildContactCardListView(preserveExactSelection);

                if(ServiceManager.IsDigita && _clientRow != null)
                {
                    ClientContacts.ClientId = (int)_clientRow["client_KEY"];
                }
            }
        }

        public ClientContacts ClientContacts { get; private set; }

        private DigitaContactSetupController DigitaController { get; set; }

        private void BuildContactCardListView()
        {
            BuildContactCardListView(true);
        }

        private void BuildContactCardListView(bool preserveExactSelection)
        {
            if (!_initialized)
            {
                _rebuildInProcess = false;
                return;
            }
            if(ServiceManager.IsDigita)
            {
                ClientContacts.List.Clear();
            }
            if (ClientRow != null)
            {
                bool selectFirstAdditional = !preserveExactSelection &&
                    _currentView.SelectedCardView != null &&
                    !ReferenceEquals(_currentView.SelectedCardView, _primaryContactCardView) &&
                    !ReferenceEquals(_currentView.SelectedCardView, _preferredContactCardView) &&
                    !ReferenceEquals(_currentView.SelectedCardView, _billingContactCardView);
                _currentView.SuspendAllLayout();
                int primaryContactKey = ClientRow.Row.Field<int>("contact_KEY");
                int preferredContactKey = ClientRow.Row.Field<int>("preferred__contact_KEY");
                int billingContactKey = ClientRow.Row.Field<int>("billing__contact_KEY");
                var dataService = ServiceManager.CurrentDataService;
                SetupPrimaryContactCard(dataService, primaryContactKey);
                SetupPreferredContactCard(dataService, preferredContactKey, preferredContactKey == primaryContactKey);
                SetupBillingContactCard(dataService, billingContactKey, billingContactKey == primaryContactKey);
                SetupAdditionalContactCards(dataService, primaryContactKey, preferredContactKey, billingContactKey);

                PerformTranslation(ClientRow.Row.Table.DataSet);

                if (selectFirstAdditional && _additionalContactCardViews.Count > 0)
                {
                    _currentView.ChangeSelection(_additionalContactCardViews[0], true);
                }
                else if (_currentView.SelectedCardView == null)
                {
                    _currentView.ChangeSelection(_primaryContactCardView, true);
                }
                else
                {
                    _currentView.ChangeSelection(_currentView.SelectedCardView, true);
                }

                if (ServiceManager.IsDigita)
                {
                    ClientContacts.List.Add(new ClientContact
                    {
                        DataSource = _primaryContactCardView.Model.ContactRow,
                        IsPrimary = true,
                    });
                    if (ClientContacts.List.FirstOrDefault(x => x.Id == preferredContactKey) == null)
                    {
                        ClientContacts.List.Add(new ClientContact
                        {
                            DataSource = _preferredContactCardView.Model.ContactRow,
                            IsPreferred = true,
                        });
                    }
                    if (ClientContacts.List.FirstOrDefault(x => x.Id == billingContactKey) == null)
                    {
                        ClientContacts.List.Add(new ClientContact
                        {
                            DataSource = _billingContactCardView.Model.ContactRow,
                            IsBilling = true,
                        });
                    }
                    foreach (var additionalCard in _additionalContactCardViews)
                    {
                        if (ClientContacts.List.FirstOrDefault(x => x.Id == additionalCard.Model.ContactKey) == null)
                        {
                            ClientContacts.List.Add(new ClientContact
                            {
                                DataSource = additionalCard.Model.ContactRow,
                                Name = additionalCard.Model.Name1,
                            });
                        }
                    }
                }

                _currentView.ResumeAllLayout();
            }
            else
            {
                IEnumerable<Control> controlsToDispose = _currentView.RemoveAllRows();
                foreach (Control c in controlsToDispose)
                {
                    c.Dispose();
                }

                _primaryContactLabel = null;
                _primaryContactCardView = null;
                _preferredContactLabel = null;
                _preferredContactCardView = null;
                _preferredContactButton = null;
                _billingContactLabel = null;
                _billingContactCardView = null;
                _billingContactButton = null;
                _additionalContactLabel = null;
                _additionalContactButton = null;
                _additionalContactCardViews.Clear();

                _contactSetupControlWithHeader.ContactSetupControl.ContactKey = 0;
            }
            _rebuildInProcess = false;
        }

        private void SetupAdditionalContactCards(IDataService dataService, int primaryContactKey, int preferredContactKey, int billingContactKey)
        {
            if (_additionalContactLabel == null)
            {
                _additionalContactLabel = new UltraLabel();
                _additionalContactLabel.MouseDown += _additionalContactLabel_MouseDown;

                _additionalContactButton = new UltraButton { Text = SetupStrings.ClientSetupContactSelectionControl_AdditionalContactButtonText };
                _additionalContactButton.Click += _additionalContactButton_Click;
                _additionalContactButton.Enabled = _enabled;

                _currentView.AddRow(CreateHeaderPanel(_additionalContactLabel, _additionalContactButton), null);
            }

            var additionalRows = ((DataSet)_clientSetupFacade).Tables["Additional_Contact"];
            var contacts = ((DataSet)_clientSetupFacade).Tables["Contact"];
            var models = new List<ContactCardViewModel>();
            foreach (DataRow additionalRow in additionalRows.Rows)
            {
                if (additionalRow.RowState == DataRowState.Deleted ||
                   additionalRow.Field<int>(AdditionalContactEntity.ParentContactKey) != primaryContactKey)
                {
                    continue;
                }
                int childContactKey = additionalRow.Field<int>(AdditionalContactEntity.ChildContactKey);
                if (childContactKey == preferredContactKey || childContactKey == billingContactKey)
                {
                    continue;
                }
                DataRow contactRow = contacts.Rows.Find(childContactKey);
                models.Add(new ContactCardViewModel(contactRow)
                {
                    ContactCardType = _currentView.SelectedContactCardType,
                    ForceFileAsCard = !TableModules.Contact.HasOfficeViewRights(dataService, contactRow),
                });
            }

            models.Sort(new ContactCardViewModelComparer());

            int i = 0;
            foreach (var model in models)
            {
                ContactCardView view;
                if (i < _additionalContactCardViews.Count)
                {
                    view = _additionalContactCardViews[i];
                    view.SetDataBinding(model);
                }
                else
                {
                    view = new ContactCardView();
                    _additionalContactCardViews.Add(view);
                    _currentView.AddRow(view, model);
                }
                i++;
            }

            while (_additionalContactCardViews.Count > i)
            {
                var view = _additionalContactCardViews[_additionalContactCardViews.Count - 1];
                _additionalContactCardViews.RemoveAt(_additionalContactCardViews.Count - 1);
                _currentView.RemoveRow(view);
                view.Dispose();
            }
        }

        private void SetupBillingContactCard(IDataService dataService, int billingContactKey, bool forceFileAsCard)
        {
            if (_billingContactLabel == null)
            {
                _billingContactLabel = new UltraLabel();
                _billingContactLabel.MouseDown += _billingContactLabel_MouseDown;

                _billingContactButton = CreateDropDownButton("billing__contact_KEY");
                _currentView.AddRow(CreateHeaderPanel(_billingContactLabel, _billingContactButton), null);
            }

            var contactTable = ((DataSet)_clientSetupFacade).Tables["Contact"];
            var contactRow = contactTable.Rows.Find(billingContactKey);

            if (contactRow == null)
            {
                throw new InvalidOperationException("Billing contact row could not be found.");
            }

            var cardViewModel = new ContactCardViewModel(contactRow)
                                    {
                                        ContactCardType = _currentView.SelectedContactCardType,
                                        ForceFileAsCard = forceFileAsCard || !TableModules.Contact.HasOfficeViewRights(dataService, contactRow),
                                    };

            if (_billingContactCardView == null)
            {
                _billingContactCardView = _currentView.AddRow(new ContactCardView(), cardViewModel);
            }
            else
            {
                _billingContactCardView.SetDataBinding(cardViewModel);
            }
        }

        private void SetupPreferredContactCard(IDataService dataService, int preferredContactKey, bool forceFileAsCard)
        {
            if (_preferredContactLabel == null)
            {
                _preferredContactLabel = new UltraLabel();
                _preferredContactLabel.MouseDown += _preferredContactLabel_MouseDown;

                _preferredContactButton = CreateDropDownButton("preferred__contact_KEY");

                _currentView.AddRow(CreateHeaderPanel(_preferredContactLabel, _preferredContactButton), null);
            }

            var contactTable = ((DataSet)_clientSetupFacade).Tables["Contact"];
            var contactRow = contactTable.Rows.Find(preferredContactKey);
            if (contactRow == null)
            {
                throw new InvalidOperationException("Preferred contact row could not be found.");
            }

            var cardViewModel = new ContactCardViewModel(contactRow)
                                    {
                                        ContactCardType = _currentView.SelectedContactCardType,
                                        ForceFileAsCard = forceFileAsCard || !TableModules.Contact.HasOfficeViewRights(dataService, contactRow),
                                    };

            if (_preferredContactCardView == null)
            {
                _preferredContactCardView = _currentView.AddRow(new ContactCardView(), cardViewModel);
            }
            else
            {
                _preferredContactCardView.SetDataBinding(cardViewModel);
            }
        }

        private void SetupPrimaryContactCard(IDataService dataService, int primaryContactKey)
        {
            if (_primaryContactLabel == null)
            {
                _primaryContactLabel = new UltraLabel();
                _primaryContactLabel.MouseDown += _primaryContactLabel_MouseDown;

                _currentView.AddRow(CreateHeaderPanel(_primaryContactLabel, null), null);
            }
            var contactTable = ((DataSet)_clientSetupFacade).Tables["Contact"];
            var contactRow = contactTable.Rows.Find(primaryContactKey);
            var cardViewModel = new ContactCardViewModel(contactRow)
                                    {
                                        ContactCardType = _currentView.SelectedContactCardType,
                                        ForceFileAsCard = !TableModules.Contact.HasOfficeViewRights(dataService, contactRow),
                                    };

            if (_primaryContactCardView == null)
            {
                _primaryContactCardView = _currentView.AddRow(new ContactCardView(), cardViewModel);
            }
            else
            {
                _primaryContactCardView.SetDataBinding(cardViewModel);
            }
        }

        // Clicking a header selects the primary, preferred, billing or first additional contact
        private void _primaryContactLabel_MouseDown(object sender, MouseEventArgs e)
        {
            HandleLabelClicked(_primaryContactCardView, _primaryContactCardView.Selected);
        }

        private void _preferredContactLabel_MouseDown(object sender, MouseEventArgs e)
        {
            HandleLabelClicked(_preferredContactCardView, _preferredContactCardView.Selected);
        }

        private void _billingContactLabel_MouseDown(object sender, MouseEventArgs e)
        {
            HandleLabelClicked(_billingContactCardView, _billingContactCardView.Selected);
        }

        private void _additionalContactLabel_MouseDown(object sender, MouseEventArgs e)
        {
            bool selected = !_primaryContactCardView.Selected && !_preferredContactCardView.Selected && !_billingContactCardView.Selected;
            HandleLabelClicked(_additionalContactCardViews.Count > 0 ? _additionalContactCardViews[0] : null, selected);
        }

        private static void HandleLabelClicked([CanBeNull] ContactCardView view, bool selected)
        {
            if (!selected && view !=null)
            {
                view.Select();
            }
        }

        private Control CreateHeaderPanel(UltraLabel contactLabel, Control rightDockingControl)
        {
            contactLabel.Appearance.BackGradientStyle = GradientStyle.Vertical;
            contactLabel.Appearance.TextVAlign = VAlign.Middle;
            contactLabel.Appearance.TextHAlign = HAlign.Center;
            contactLabel.Dock = DockStyle.Fill;

            using (Graphics graphics = CreateGraphics())
            {
                // Height to be adjusted for screen scaling
                var p = new Panel { Size = new Size(100, (int)(24 * graphics.DpiY / 96)) };

                p.Controls.Add(contactLabel);

                if (rightDockingControl != null)
                {
                    rightDockingControl.Dock = DockStyle.Right;
                    rightDockingControl.Size = new Size((int)(24 * graphics.DpiY / 96), (int)(24 * graphics.DpiY / 96));
                    p.Controls.Add(rightDockingControl);
                }

                return p;
            }
        }

        private DropDownSearchFilterButton CreateDropDownButton(string bindingKey)
        {
            var button = new DropDownSearchFilterButton { Enabled = _enabled };

            button.SearchUltraTextEditor = _contactGroupedSearchTextBox;

            button.DataBindings.Add("Key", _clientSetupFacade, "Client." + bindingKey, false, DataSourceUpdateMode.Never);
            button.DroppingDown += dropDownSearchFilterButton_DroppingDown;
            button.ClosedUp += _dropDownSearchFilterButton_ClosedUp;
            if (ServiceManager.CurrentDataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Contact_Standalone_Edit))
            {
                MenuItem addContactMenuItem = new MenuItem("", delegate(object sender, EventArgs e)
                {
                    button.CloseUp();
                    ContactCardView contactCardView = ReferenceEquals(button, _preferredContactButton) ? _preferredContactCardView : _billingContactCardView;
                    contactCardView.Select();

                    this.BeginInvoke(new Action<ContactCardView>(AddContactClicked), contactCardView);
                });

                ContextMenu addContactContextMenu = new ContextMenu(new[] { addContactMenuItem });
                addContactContextMenu.Popup += delegate(object sender, EventArgs e)
                {
                    addContactMenuItem.Text = SetupStrings.ClientSetupContactSelectionControl_AddContactMenuItem.Format(
                        GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Singular);
                };

                button.DropDownContextMenu = addContactContextMenu;
            }

            return button;
        }

        private void dropDownSearchFilterButton_DroppingDown(object sender, CancelEventArgs e)
        {
            _contactGroupedSearchTextBox.CachedDataSet = (DataSet)_clientSetupFacade;
            _contactGroupedSearchTextBox.GroupByContactKey = ClientRow.Row.Field<int>("contact_KEY");
            _contactGroupedSearchTextBox.FilterByContactEditMultipleOfficeSecurity = !TableModules.Contact.HasOfficeEditRights(ServiceManager.CurrentDataService, _primaryContactCardView.Model.ContactRow);
            _previousDropDownButtonKey = (int)((DropDownSearchFilterButton)sender).Key;
        }

        // May be called for either the preferred or billing contact dropdown menu
        private void _dropDownSearchFilterButton_ClosedUp(object sender, EventArgs e)
        {
            DropDownSearchFilterButton button = (DropDownSearchFilterButton)sender;
            int selectedContactKey = (int)button.Key;

            if (_previousDropDownButtonKey != selectedContactKey)
            {
                int primaryContactKey = ClientRow.Row.Field<int>("contact_KEY");
                if (primaryContactKey != selectedContactKey)
                {
                    _clientSetupFacade.LoadContact(selectedContactKey, true);

                    bool additionalContactExists = false;
                    foreach (DataRow row in ((DataSet)_clientSetupFacade).Tables["Additional_Contact"].Rows)
                    {
                        if (row.GetMostRecentValue<int>(AdditionalContactEntity.ParentContactKey) == primaryContactKey &&
                            row.GetMostRecentValue<int>(AdditionalContactEntity.ChildContactKey) == selectedContactKey)
                        {
                            additionalContactExists = true;
                            if (row.RowState != DataRowState.Deleted)
                            {
                                // New and modified rows don't need to do anything, but rejecting a deleted row
                                // brings it back the way it was.
                                break;
                            }
                            else
                            {
                                row.RejectChanges();
                                break;
                            }
                        }
                    }

                    // An additional contact we just loaded didn't yet have a matching additional contact row
                    if (!additionalContactExists)
                    {

                        CreateNewAdditionalContactRow(primaryContactKey, selectedContactKey, _clientSetupFacade);
                    }
                }
                this.BeginInvoke(new MethodInvoker(BuildContactCardListView));
            }

            // Do delayed selection for the first control selection, because we may have removed and readded the control.
            // Also select the contact card if the user made any changes to the dropdown to make
            //   it possible to edit additional fields for the new contact
            if (_previousDropDownButtonKey != selectedContactKey ||
                button.LastAction == DropDownSearchFilter.Actions.None ||
                button.LastAction == DropDownSearchFilter.Actions.Enter ||
                button.LastAction == DropDownSearchFilter.Actions.Delete)
            {
                var cardView = (ReferenceEquals(button, _preferredContactButton)) ? (ContactCardView)_preferredContactCardView : (ContactCardView)_billingContactCardView;
                _currentView.ChangeSelection(cardView, false);
            }
        }

        public static void CreateNewAdditionalContactRow(int parentContactKey, int childContactKey, DataSet dataSet)
        {
            DataRow additionalContactRowNew = dataSet.Tables["Additional_Contact"].NewRow();
            additionalContactRowNew[AdditionalContactEntity.ParentContactKey] = parentContactKey;
            additionalContactRowNew[AdditionalContactEntity.ChildContactKey] = childContactKey;
            dataSet.Tables["Additional_Contact"].Rows.Add(additionalContactRowNew);
        }

        private void _additionalContactButton_Click(object sender, EventArgs e)
        {
            _rebuildInProcess = true;
            try
            {
                using (var newContactSetupForm = new AdditionalContactSetupForm(
                    _contactSetupControlWithHeader.ContactSetupControl.Datasource, ClientRow.Row.Field<int>("contact_KEY"), !_enabled))
                {
                    if (newContactSetupForm.ShowDialog(this) == DialogResult.OK)
                    {
                        _contactSetupControlWithHeader.ContactSetupControl.OnReloadData();
                    }
                }
            }
            finally
            {
                _rebuildInProcess = false;
            }
        }

        private void _currentView_SelectionChanged(object sender, EventArgs e)
        {
            ContactCardView selectedCardView = _currentView.SelectedCardView;
            int selectedContactKey = 0;
            if (selectedCardView != null && selectedCardView.Model != null)
            {
                selectedContactKey = selectedCardView.Model.ContactRow.Field<int>("contact_KEY");
                _contactSetupControlWithHeader.ContactSetupControl.Visible = TableModules.Contact.HasOfficeViewRights(ServiceManager.CurrentDataService, selectedCardView.Model.ContactRow);
                _contactSetupControlWithHeader.ContactSetupControl.Enabled = _enabled && TableModules.Contact.HasOfficeEditRights(ServiceManager.CurrentDataService, selectedCardView.Model.ContactRow);
            }
            else
            {
                _contactSetupControlWithHeader.ContactSetupControl.Enabled = _enabled;
                _contactSetupControlWithHeader.ContactSetupControl.Visible = true;
            }

            if(ServiceManager.IsDigita)
            {
                ClientContacts.SelectedContactId = selectedContactKey;
            }

            TranslateContactHeader();

            UpdateContactTableHeaderAppearance(_primaryContactLabel, ReferenceEquals(selectedCardView, _primaryContactCardView));
            UpdateContactTableHeaderAppearance(_preferredContactLabel, ReferenceEquals(selectedCardView, _preferredContactCardView));
            UpdateContactTableHeaderAppearance(_billingContactLabel, ReferenceEquals(selectedCardView, _billingContactCardView));
            UpdateContactTableHeaderAppearance(_additionalContactLabel,
                !ReferenceEquals(selectedCardView, _primaryContactCardView) &&
                !ReferenceEquals(selectedCardView, _preferredContactCardView) &&
                !ReferenceEquals(selectedCardView, _billingContactCardView));

            _contactSetupControlWithHeader.ContactSetupControl.ContactKey = selectedContactKey;
        }

        private static void UpdateContactTableHeaderAppearance(UltraLabel label, bool selected)
        {
            if (selected)
            {
                label.Appearance.BackColor = Office2007ColorTable.Colors.OutlookNavPaneSelectedGroupHeaderGradientDark;
                label.Appearance.BackColor2 = Office2007ColorTable.Colors.OutlookNavPaneSelectedGroupHeaderGradientLight;
                label.Appearance.ForeColor = Office2007ColorTable.Colors.OutlookNavPaneSelectedGroupHeaderForecolor;
                label.Appearance.FontData.Bold = DefaultableBoolean.True;
            }
            else
            {
                label.Appearance.BackColor = Office2007ColorTable.Colors.TaskPaneNavigationToolSeparatorLight;
                label.Appearance.BackColor2 = Office2007ColorTable.Colors.TaskPaneNavigationToolSeparatorDark;
                label.Appearance.ForeColor = Office2007ColorTable.Colors.OutlookNavPaneCurrentGroupHeaderForecolor;
                label.Appearance.FontData.Bold = DefaultableBoolean.True;
            }
        }


        public bool UserChangedName
        {
            get { return _contactSetupControlWithHeader.ContactSetupControl.UserChangedName; }
        }

        public bool UserChangedFileAs
        {
            get { return _contactSetupControlWithHeader.ContactSetupControl.UserChangedFileAs; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ClientSetupFacade DataSource
        {
            get
            {
                return _clientSetupFacade;
            }

            set
            {
                if (_clientSetupFacade != null)
                {
                    ((DataSet)_clientSetupFacade).Tables["Contact"].RowChanged -= _clientSetupFacade_RowChanged;
                    ((DataSet)_clientSetupFacade).Tables["Contact"].ColumnChanged -= _clientSetupFacade_ColumnChanged;
                    ((DataSet)_clientSetupFacade).Tables["Contact"].RowDeleting -= _clientSetupFacade_RowDeleting;
                    ((DataSet)_clientSetupFacade).Tables["Contact"].RowDeleted -= _clientSetupFacade_RowChanged;
                    ((DataSet)_clientSetupFacade).Tables["Contact_Email"].RowChanged -= _clientSetupFacade_RowChanged;
                    ((DataSet)_clientSetupFacade).Tables["Contact_Email"].ColumnChanged -= _clientSetupFacade_ColumnChanged;
                    ((DataSet)_clientSetupFacade).Tables["Contact_Email"].RowDeleting -= _clientSetupFacade_RowDeleting;
                    ((DataSet)_clientSetupFacade).Tables["Contact_Email"].RowDeleted -= _clientSetupFacade_RowChanged;
                    ((DataSet)_clientSetupFacade).Tables["Contact_Address"].RowChanged -= _clientSetupFacade_RowChanged;
                    ((DataSet)_clientSetupFacade).Tables["Contact_Address"].ColumnChanged -= _clientSetupFacade_ColumnChanged;
                    ((DataSet)_clientSetupFacade).Tables["Contact_Address"].RowDeleting -= _clientSetupFacade_RowDeleting;
                    ((DataSet)_clientSetupFacade).Tables["Contact_Address"].RowDeleted -= _clientSetupFacade_RowChanged;
                    ((DataSet)_clientSetupFacade).Tables["Contact_Phone"].RowChanged -= _clientSetupFacade_RowChanged;
                    ((DataSet)_clientSetupFacade).Tables["Contact_Phone"].ColumnChanged -= _clientSetupFacade_ColumnChanged;
                    ((DataSet)_clientSetupFacade).Tables["Contact_Phone"].RowDeleting -= _clientSetupFacade_RowDeleting;
                    ((DataSet)_clientSetupFacade).Tables["Contact_Phone"].RowDeleted -= _clientSetupFacade_RowChanged;

                    ((DataSet)_clientSetupFacade).Tables["Additional_Contact"].RowChanged -= additionalContactTable_RowChanged;
                    ((DataSet)_clientSetupFacade).Tables["Additional_Contact"].RowDeleting -= additionalContactTable_RowDeleting;
                    ((DataSet)_clientSetupFacade).Tables["Additional_Contact"].RowDeleted -= additionalContactTable_RowChanged;
                }

                _clientSetupFacade = value;
                _contactSetupControlWithHeader.ContactSetupControl.Datasource = value;

                if (_clientSetupFacade != null)
                {
                    ((DataSet)_clientSetupFacade).Tables["Contact"].RowChanged += _clientSetupFacade_RowChanged;
                    ((DataSet)_clientSetupFacade).Tables["Contact"].ColumnChanged += _clientSetupFacade_ColumnChanged;
                    ((DataSet)_clientSetupFacade).Tables["Contact"].RowDeleting += _clientSetupFacade_RowDeleting;
                    ((DataSet)_clientSetupFacade).Tables["Contact"].RowDeleted += _clientSetupFacade_RowChanged;
                    ((DataSet)_clientSetupFacade).Tables["Contact_Email"].RowChanged += _clientSetupFacade_RowChanged;
                    ((DataSet)_clientSetupFacade).Tables["Contact_Email"].ColumnChanged += _clientSetupFacade_ColumnChanged;
                    ((DataSet)_clientSetupFacade).Tables["Contact_Email"].RowDeleting += _clientSetupFacade_RowDeleting;
                    ((DataSet)_clientSetupFacade).Tables["Contact_Email"].RowDeleted += _clientSetupFacade_RowChanged;
                    ((DataSet)_clientSetupFacade).Tables["Contact_Address"].RowChanged += _clientSetupFacade_RowChanged;
                    ((DataSet)_clientSetupFacade).Tables["Contact_Address"].ColumnChanged += _clientSetupFacade_ColumnChanged;
                    ((DataSet)_clientSetupFacade).Tables["Contact_Address"].RowDeleting += _clientSetupFacade_RowDeleting;
                    ((DataSet)_clientSetupFacade).Tables["Contact_Address"].RowDeleted += _clientSetupFacade_RowChanged;
                    ((DataSet)_clientSetupFacade).Tables["Contact_Phone"].RowChanged += _clientSetupFacade_RowChanged;
                    ((DataSet)_clientSetupFacade).Tables["Contact_Phone"].ColumnChanged += _clientSetupFacade_ColumnChanged;
                    ((DataSet)_clientSetupFacade).Tables["Contact_Phone"].RowDeleting += _clientSetupFacade_RowDeleting;
                    ((DataSet)_clientSetupFacade).Tables["Contact_Phone"].RowDeleted += _clientSetupFacade_RowChanged;

                    ((DataSet)_clientSetupFacade).Tables["Additional_Contact"].RowChanged += additionalContactTable_RowChanged;
                    ((DataSet)_clientSetupFacade).Tables["Additional_Contact"].RowDeleting += additionalContactTable_RowDeleting;
                    ((DataSet)_clientSetupFacade).Tables["Additional_Contact"].RowDeleted += additionalContactTable_RowChanged;
                }
            }
        }

        private void additionalContactTable_RowDeleting(object sender, DataRowChangeEventArgs e)
        {
            if (e.Row.GetMostRecentValue<int>(AdditionalContactEntity.ParentContactKey) == ClientRow.Row.GetMostRecentValue<int>("contact_KEY"))
            {
                _deletedContactKey = e.Row.GetMostRecentValue<int>(AdditionalContactEntity.ChildContactKey);
            }
            else
            {
                _deletedContactKey = 0;
            }
        }

        private void additionalContactTable_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            // For exmaple a delete in the additionalContactForm, we want to remove the link-group rows, but nothing else.
            if (_clientSetupFacade.IsDirtySuspended || ClientRow == null)
            {
                return;
            }

            bool needsCardsUpdate = false;

            if (e.Action == DataRowAction.Add)
            {
                if (e.Row.GetMostRecentValue<int>(AdditionalContactEntity.ParentContactKey) == ClientRow.Row.Field<int>("contact_KEY"))
                {
                    int childContactKey = e.Row.GetMostRecentValue<int>(AdditionalContactEntity.ChildContactKey);

                    // Add
                    if (e.Action == DataRowAction.Add)
                    {
                        _clientSetupFacade.LoadContact(childContactKey, true);

                        needsCardsUpdate = true;
                    }
                }
            }
            else if (e.Action == DataRowAction.Delete)
            {
                if (_deletedContactKey != 0)
                {
                    if (ClientRow.Row.RowState == DataRowState.Deleted)
                    {
                        return;
                    }

                    var previousEnforceConstraints = ((DataSet)_clientSetupFacade).EnforceConstraints;


                    try
                    {
                        ((DataSet)_clientSetupFacade).EnforceConstraints = false;

                        var rows = GetAllRowsForContact(_deletedContactKey, DataRowVersion.Default).Union(
                            GetAllRowsForContact(_deletedContactKey, DataRowVersion.Original));
                        // When an additional contact is removed, RejectChanges is used to revert changes
                        // made to the contact.
                        foreach (var row in rows)
                        {
                            // Rejecting changes in the contact table can cause problems here if we're in thes process
                            // of being deleted.
                            if (row == e.Row)
                            {
                                continue;
                            }
                            row.RejectChanges();
                        }
                    }
                    finally
                    {
                        DataSetToolsInPractice.RunWithConstraintViolationCheck(() => ((DataSet)_clientSetupFacade).EnforceConstraints = previousEnforceConstraints,
                            (DataSet)_clientSetupFacade,
                            ServiceManager.CurrentDataService.LanguageProvider.Language);
                    }


                    ResetPreferredBillingKeysIfDeleted(_deletedContactKey);

                    needsCardsUpdate = true;
                }
            }
            if (needsCardsUpdate && !_rebuildInProcess)
            {
                _rebuildInProcess = true;
                this.BeginInvoke(new MethodInvoker(BuildContactCardListView));
            }
        }

        private void ResetPreferredBillingKeysIfDeleted(int deletedContactKey)
        {
            if (deletedContactKey == ClientRow.Row.Field<int>("preferred__contact_KEY"))
            {
                ClientRow["preferred__contact_KEY"] = ClientRow["contact_KEY"];
            }
            if (deletedContactKey == ClientRow.Row.Field<int>("billing__contact_KEY"))
            {
                ClientRow["billing__contact_KEY"] = ClientRow["contact_KEY"];
            }
        }

        // Get all child rows of a contact, drilling down recursively into link groups
        private IEnumerable<DataRow> GetAllRowsForContact(int contactKey, DataRowVersion version)
        {
            var row = ((DataSet)_clientSetupFacade).Tables["Contact"].Rows.Find(contactKey);

            if (row.RowState == DataRowState.Added)
            {
                version = DataRowVersion.Default;
            }

            var allLinkGroupRows = ((DataSet)_clientSetupFacade).Tables["Link_Group"].Rows.Cast<DataRow>().Where(r =>
                {
                    if (r.RowState != DataRowState.Deleted || version == DataRowVersion.Original)
                    {
                        if (r.GetMostRecentValue<int>(LinkGroupEntity.RowKey) == contactKey)
                        {
                            return r.GetMostRecentValue<int>(LinkGroupEntity.TableInformationKey) == TableInfo.Contact.TableInformationKey;
                        }
                    }
                    return false;
                });

            var allCustomRows = ((DataSet)_clientSetupFacade).Tables["Custom_Value"].Rows.Cast<DataRow>().Where(r =>
                {
                    if (r.RowState != DataRowState.Deleted || version == DataRowVersion.Original)
                    {
                        if (r.GetMostRecentValue<int>(CustomValueEntity.RowKey) == contactKey)
                        {
                            return r.GetMostRecentValue<int>(CustomValueEntity.TableInformationKey) == TableInfo.Contact.TableInformationKey;
                        }
                    }
                    return false;
                });


            var rows = row.GetChildRows("FK_Contact_Address__Contact", version)
                .Concat(row.GetChildRows("FK_Contact_Email__Contact", version))
                .Concat(row.GetChildRows("FK_Contact_Phone__Contact", version))
                .Concat(row.GetChildRows("FK_Contact_Contact_Category__Contact", version))
                .Concat(row.GetChildRows("FK_Additional_Contact__Contact__parent__contact_KEY", version))
                .Concat(row.GetChildRows("FK_Additional_Contact__Contact__child__contact_KEY", version))
                .Concat(allLinkGroupRows.SelectMany(r => DataSetToolsInPractice.GetAllChildRows(r, version)))
                .Concat(allLinkGroupRows)
                .Concat(allCustomRows)
                .Concat(new[] { row });
            return rows;
        }

        private void _clientSetupFacade_ColumnChanged(object sender, DataColumnChangeEventArgs e)
        {
            if (e.Row.RowState != DataRowState.Detached)
            {
                HandleContactChanged(e.Row.GetMostRecentValue<int>(Fields.ContactKey.Name), false);
            }
        }

        private void _clientSetupFacade_RowDeleting(object sender, DataRowChangeEventArgs e)
        {
            _deletedContactKey = e.Row.GetMostRecentValue<int>(Fields.ContactKey.Name);
        }

        private void _clientSetupFacade_RowChanged(object sender, DataRowChangeEventArgs e)
        {
            if (e.Action == DataRowAction.Add)
            {
                HandleContactChanged(e.Row.GetMostRecentValue<int>(Fields.ContactKey.Name), true);
            }
            if (e.Action == DataRowAction.Delete)
            {
                HandleContactChanged(_deletedContactKey, true);
            }
        }

        private void HandleContactChanged(int contactKey, bool reinitializeChildRows)
        {
            if (!_clientSetupFacade.IsDirtySuspended &&
                _primaryContactCardView != null &&
                _preferredContactCardView != null &&
                _billingContactCardView != null)
            {
                // Loop through card views looking for refreshes to make and refresh them.
                var allCards = new[] { _primaryContactCardView, _preferredContactCardView, _billingContactCardView }.Concat(_additionalContactCardViews);
                var affectedCardViews = allCards.Where(v => v.Model.ContactRow.RowState != DataRowState.Detached &&
                                           v.Model.ContactRow.RowState != DataRowState.Deleted &&
                                           v.Model.ContactRow.Field<int>("contact_KEY") == contactKey);
                foreach (var cardView in affectedCardViews)
                {
                    if (reinitializeChildRows)
                    {
                        cardView.Model.InitializeChildRows();
                    }
                    cardView.CalculateHeight();
                    cardView.Invalidate();
                }

                if (ServiceManager.IsDigita)
                {
                    foreach (var x in ClientContacts.List)
                    {
                        if (x.Id == contactKey)
                        {
                            x.Refresh();
                        }
                    }
                }

            }
        }

        public int ContactKey
        {
            get { return _contactSetupControlWithHeader.ContactSetupControl.ContactKey; }
        }

        public void PerformTranslation(DataSet dataSet)
        {
            _contactSetupControlWithHeader.ContactSetupControl.PerformTranslation(dataSet);
            if (_additionalContactLabel != null)
            {
                string contactTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Singular;
                _additionalContactLabel.Text = SetupStrings.ClientSetupContactSelectionControl_Contact_Additional.Format(contactTerm);
                _billingContactLabel.Text = SetupStrings.ClientSetupContactSelectionControl_Contact_Billing.Format(contactTerm);
                _preferredContactLabel.Text = SetupStrings.ClientSetupContactSelectionControl_Contact_Preferred.Format(contactTerm);
                _primaryContactLabel.Text = SetupStrings.ClientSetupContactSelectionControl_Contact_Primary.Format(contactTerm);
            }

            _contactGroupedSearchTextBox.PerformTranslation();

            TranslateContactHeader();

            string contactTermSingular = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Singular;
            _addContactToolStripMenuItem.Text = SetupStrings.ClientSetupContactSelectionControl_ContextMenu_AddContact.Format(contactTermSingular);
            _removeContactToolStripMenuItem.Text = SetupStrings.ClientSetupContactSelectionControl_ContextMenu_RemoveContact.Format(contactTermSingular);
            _deleteContactToolStripMenuItem.Text = SetupStrings.ClientSetupContactSelectionControl_ContextMenu_DeleteContact.Format(contactTermSingular);
            _preferredContactToolStripMenuItem.Text = SetupStrings.ClientSetupContactSelectionControl_ContextSingular_PreferredContact.Format(contactTermSingular);
            _billingContactToolStripMenuItem.Text = SetupStrings.ClientSetupContactSelectionControl_ContextMenu_BillingContact.Format(contactTermSingular);
            Invalidate(true);
        }

        private void TranslateContactHeader()
        {
            ContactCardView selectedCardView = _currentView.SelectedCardView;
            var glossaryTerm = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact);

            if (ReferenceEquals(selectedCardView, _primaryContactCardView))
            {
                _contactSetupControlWithHeader.ContactHeaderText = SetupStrings.ClientSetupContactSelectionControl_Header_PrimaryContact.Format(glossaryTerm.Singular);
            }
            else if (ReferenceEquals(selectedCardView, _preferredContactCardView))
            {
                _contactSetupControlWithHeader.ContactHeaderText = SetupStrings.ClientSetupContactSelectionControl_Header_Preferred.Format(glossaryTerm.Singular);
            }
            else if (ReferenceEquals(selectedCardView, _billingContactCardView))
            {
                _contactSetupControlWithHeader.ContactHeaderText = SetupStrings.ClientSetupContactSelectionControl_Header_Billing.Format(glossaryTerm.Singular);
            }
            else
            {
                _contactSetupControlWithHeader.ContactHeaderText = SetupStrings.ClientSetupContactSelectionControl_Header_Additional.Format(glossaryTerm.Singular);
            }
        }

        #region Context menu methods

        private ToolStripMenuItem _preferredContactToolStripMenuItem;
        private ToolStripMenuItem _billingContactToolStripMenuItem;
        private ToolStripSeparator _preferredBillingToolStripSeparator;
        private ToolStripMenuItem _removeContactToolStripMenuItem;
        private ToolStripSeparator _removeToolStripSeparator;
        private ToolStripMenuItem _addContactToolStripMenuItem;
        private ToolStripMenuItem _deleteContactToolStripMenuItem;

        private void _billingContactToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PreferredBillingContactClicked(_billingContactCardView, "billing__contact_KEY");
        }

        private void _preferredContactToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PreferredBillingContactClicked(_preferredContactCardView, "preferred__contact_KEY");
        }

        private void PreferredBillingContactClicked(ContactCardView contactCardView, string keyColumn)
        {
            if (ClientRow == null || !_enabled)
            {
                return;
            }
            int selectedContactKey = _currentView.SelectedCardView.Model.ContactKey;
            if (contactCardView.Model.ContactKey == selectedContactKey)
            {
                ClientRow[keyColumn] = ClientRow["contact_KEY"];
            }
            else
            {
                ClientRow[keyColumn] = selectedContactKey;
            }
            BuildContactCardListView();
            if (selectedContactKey == contactCardView.Model.ContactKey)
            {
                contactCardView.Select();
            }
            else
            {
                foreach (ContactCardView view in new[] { _primaryContactCardView, _preferredContactCardView, _billingContactCardView }.Concat(_additionalContactCardViews))
                {
                    if (view.Model.ContactKey == selectedContactKey)
                    {
                        view.Select();
                        break;
                    }
                }
            }
        }

        private void _removeContactToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ClientRow == null || !_enabled)
            {
                return;
            }
            ContactCardView viewToRemove = _currentView.SelectedCardView;
            var contactKeyToRemove = viewToRemove.Model.ContactKey;
            var primaryKey = _primaryContactCardView.Model.ContactKey;
            if (_preferredContactCardView.Model.ContactKey == contactKeyToRemove)
            {
                ClientRow["preferred__contact_KEY"] = primaryKey;
            }
            if (_billingContactCardView.Model.ContactKey == contactKeyToRemove)
            {
                ClientRow["billing__contact_KEY"] = primaryKey;
            }

            foreach (DataRow additionalRow in ((DataSet)_clientSetupFacade).Tables["Additional_Contact"].Rows)
            {
                if (additionalRow.RowState != DataRowState.Deleted &&
                   additionalRow.Field<int>(AdditionalContactEntity.ParentContactKey) == primaryKey &&
                   additionalRow.Field<int>(AdditionalContactEntity.ChildContactKey) == contactKeyToRemove)
                {
                    additionalRow.Delete();
                    break;
                }
            }

            BuildContactCardListView();
        }

        private void _addContactToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var cv = _contextMenuStrip.SourceControl as ContactCardView;
            AddContactClicked(cv);
        }

        private void AddContactClicked(ContactCardView selectedCard)
        {
            if (ClientRow == null || !_enabled)
            {
                return;
            }
            var contactRow = ContactEntity.Instance.AddDefaultContactRow(
                            (ICommonDataService)ServiceManager.CurrentDataService,
                            _clientSetupFacade,
                            ContactType.Standalone, null);
            contactRow["file_as"] = string.Empty;
            int contactKey = contactRow.Field<int>("contact_KEY");

            CreateNewAdditionalContactRow(ClientRow.Row.Field<int>("contact_KEY"), contactKey, _clientSetupFacade);

            if (ReferenceEquals(_preferredContactCardView, selectedCard))
            {
                ClientRow["preferred__contact_KEY"] = contactKey;
            }
            else if (ReferenceEquals(_billingContactCardView, selectedCard))
            {
                ClientRow["billing__contact_KEY"] = contactKey;
            }
            else
            {
                this.BeginInvoke(new Action(() =>
                {
                    var selectedView = _additionalContactCardViews.FirstOrDefault(v => v.Model.ContactKey == contactKey);
                    if (selectedView != null)
                    {
                        _currentView.ChangeSelection(selectedView, false);
                    }
                }));
            }


            // Move to the next control, file as.
            _contactSetupControlWithHeader.ContactSetupControl.SelectNextControl(_contactSetupControlWithHeader.ContactSetupControl, true, true, true, false);

            if (ServiceManager.IsDigita)
            {
                if (!AddContactViaDigita(contactRow))
                {
                    contactRow.Delete();
                }
            }

        }

        private bool AddContactViaDigita(DataRow contactRow)
        {
            if(!ServiceManager.IsDigita)
            {
                return true;
            }

            DigitaController = (new DigitaContactSetupController(ServiceManager.DigitaServices)
                                                        .WithParentDialog(() => FindForm())
                                                        .WithLocalData(() => contactRow));

            return DigitaController.New();
        }

        private void _deleteContactToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (ClientRow == null || !_enabled)
            {
                return;
            }

            ContactCardViewModel contactModel = _currentView.SelectedCardView.Model;

            // Make a copy of the dataset with the contact and child rows.
            DataSet deleteRows = ((DataSet)_clientSetupFacade).Clone();
            deleteRows.EnforceConstraints = false;
            deleteRows.Merge(GetAllRowsForContact(contactModel.ContactKey, DataRowVersion.Original).ToArray());

            foreach (DataTable table in deleteRows.Tables)
            {
                table.ChildRelations.Clear();
                table.ParentRelations.Clear();
                foreach (var row in table.Select())
                {
                    row.Delete();
                }
            }

            if (deleteRows.HasChanges())
            {
                var updatedDs = (DataSet)ServiceManager.CurrentDataService.Update(deleteRows);
                // If errors are encountered, the update was not completed, show errors and exit.
                if (updatedDs.HasErrors)
                {
                    MessageBox.Show(
                        this.FindForm(),
                        GlossaryTerms.Instance.Translate(updatedDs.GetFirstError()),
                        BrandManager.GetProductName(Formatter.CurrentUICulture));
                    return;
                }
            }

            ResetPreferredBillingKeysIfDeleted(contactModel.ContactKey);

            // Delete the rows
            bool previousDirtySuspendedValue = _clientSetupFacade.IsDirtySuspended;
            bool previousEnforceConstraints = ((DataSet)_clientSetupFacade).EnforceConstraints;

            try
            {
                _clientSetupFacade.IsDirtySuspended = true;
                ((DataSet)_clientSetupFacade).EnforceConstraints = false;
                foreach (var row in GetAllRowsForContact(contactModel.ContactKey, DataRowVersion.Default)
                    .Union(GetAllRowsForContact(contactModel.ContactKey, DataRowVersion.Original).ToArray()))
                {
                    row.RejectChanges();
                }
            }
            finally
            {
                _clientSetupFacade.IsDirtySuspended = previousDirtySuspendedValue;
                DataSetToolsInPractice.RunWithConstraintViolationCheck(() => ((DataSet)_clientSetupFacade).EnforceConstraints = previousEnforceConstraints,
                    (DataSet)_clientSetupFacade,
                    ServiceManager.CurrentDataService.LanguageProvider.Language);
            }


            _contactSetupControlWithHeader.ContactSetupControl.OnReloadData();
        }

        private void _contextMenuStrip_Opening(object sender, CancelEventArgs e)
        {
            if (ClientRow == null || !_enabled)
            {
                e.Cancel = true;
                return;
            }

            var cv = _contextMenuStrip.SourceControl as ContactCardView;
            bool sourceIsCardView = cv != null;
            int cardViewContactKey = sourceIsCardView ? cv.Model.ContactKey : 0;
            bool contactIsNotPrimary = (_primaryContactCardView.Model.ContactKey != cardViewContactKey);

            var dataService = ServiceManager.CurrentDataService;
            bool hasRole = dataService.Authorization.Privileges.HasRole(Privileges.CSP_Data_Contact_Standalone_Edit);

            bool hasEditRights = sourceIsCardView && contactIsNotPrimary &&
                                 (TableModules.Contact.HasOfficeEditRights(dataService, cv.Model.ContactRow) ||
                              TableModules.Contact.HasOfficeEditRights(dataService, _primaryContactCardView.Model.ContactRow));

            _preferredContactToolStripMenuItem.Visible = sourceIsCardView;
            _billingContactToolStripMenuItem.Visible = sourceIsCardView;
            _preferredBillingToolStripSeparator.Visible = (sourceIsCardView && hasEditRights) || (sourceIsCardView && hasRole);
            _removeContactToolStripMenuItem.Visible = hasEditRights;
            _removeToolStripSeparator.Visible = hasEditRights && hasRole;
            _addContactToolStripMenuItem.Visible = hasRole;
            _deleteContactToolStripMenuItem.Visible = sourceIsCardView && contactIsNotPrimary && cv.Model.ContactType == ContactType.Standalone && hasRole;
            if (!sourceIsCardView && !hasRole)
            {
                e.Cancel = true;
                return;
            }

            if (sourceIsCardView)
            {
                _preferredContactToolStripMenuItem.Checked = (_preferredContactCardView.Model.ContactKey == cardViewContactKey);
                _billingContactToolStripMenuItem.Checked = (_billingContactCardView.Model.ContactKey == cardViewContactKey);
                _preferredContactToolStripMenuItem.Enabled = !_preferredContactToolStripMenuItem.Checked || contactIsNotPrimary;
                _billingContactToolStripMenuItem.Enabled = !_billingContactToolStripMenuItem.Checked || contactIsNotPrimary;
            }

            // Translate _removeContactToolStripMenuItem and _deleteContactToolStripMenuItem, etc.
            foreach (ToolStripItem item in _contextMenuStrip.Items)
            {
                string tag = item.Tag as string;
                if (tag != null)
                {
                    item.Text = GlossaryTerms.Instance.Translate(tag);
                }
            }
        }

        public void SuspendPaint()
        {
            _currentView.SuspendPaint();
        }

        public void ResumePaint()
        {
            _currentView.ResumePaint();
        }

        #endregion

        public int AddNewContact(ContactType contactType, string fileAs)
        {
            return _contactSetupControlWithHeader.ContactSetupControl.AddNewContact(contactType, fileAs);
        }

        public void SetErrors()
        {
            _contactSetupControlWithHeader.ContactSetupControl.SetErrors();
        }

        public void RefreshData()
        {
            BuildContactCardListView();
        }

        public void CancelCurrentEdit()
        {
            _contactSetupControlWithHeader.ContactSetupControl.CancelCurrentEdit();
        }

        public void EndCurrentEdit()
        {
            _contactSetupControlWithHeader.ContactSetupControl.EndCurrentEdit();
        }

        public void SetEnabled(bool enabled)
        {
            _enabled = enabled;
            var cv = _currentView.SelectedCardView;
            _contactSetupControlWithHeader.ContactSetupControl.Enabled = enabled && (cv == null || cv.Model == null ||
                                                                                     TableModules.Contact.HasOfficeEditRights(ServiceManager.CurrentDataService,
                                                                                                                              cv.Model.ContactRow));
            if (_preferredContactButton != null)
            {
                _preferredContactButton.Enabled = enabled;
            }
            if (_billingContactButton != null)
            {
                _billingContactButton.Enabled = enabled;
            }
            if (_additionalContactButton != null)
            {
                _additionalContactButton.Enabled = enabled;
            }
        }

        public void FixMappingErrors(int primaryContactKey, int billingContactKey)
        {
            _contactSetupControlWithHeader.ContactSetupControl.FixMappingErrors(
                primaryContactKey,
                billingContactKey,
                delegate
                    {
                        _currentView.ChangeSelection(_billingContactCardView, false);
                    });
        }

        public bool OnSaving(DataRow clientRow)
        {
            int newBillingContactKey = clientRow.Field<int>("billing__contact_KEY");
            var contactTable = ((DataSet)_clientSetupFacade).Tables["Contact"];
            foreach (DataRow contactRow in contactTable.Rows)
            {
                if (contactRow.RowState != DataRowState.Deleted && GetAllRowsForContact(contactRow.Field<int>("contact_KEY"), DataRowVersion.Current)
                    .Union(GetAllRowsForContact(contactRow.Field<int>("contact_KEY"), DataRowVersion.Original)).Any(r => r.RowState != DataRowState.Unchanged))
                {
                    ClientClass? newClientClass = clientRow.RowState == DataRowState.Added && contactRow.Field<int>("contact_KEY") == newBillingContactKey
                                                      ? clientRow.Field<ClientClass>("client_class_KEY")
                                                      : (ClientClass?)null;
                    if (!_contactSetupControlWithHeader.ContactSetupControl.OnSaving(newClientClass, contactRow))
                    {
                        return false;
                    }
                }
            }
            return true;
        }
        public void Initialize()
        {
            if (!_initialized)
            {
                _initialized = true;
                BuildContactCardListView();
            }
        }

        public void ClearLoadedLinksCustomFields()
        {
            _contactSetupControlWithHeader.ContactSetupControl.ClearLoadedLinksCustomFields();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new Container();
            this._splitContainer = new SplitContainer();
            this._contextMenuStrip = new ContextMenuStrip(this.components);
            this._preferredContactToolStripMenuItem = new ToolStripMenuItem();
            this._billingContactToolStripMenuItem = new ToolStripMenuItem();
            this._preferredBillingToolStripSeparator = new ToolStripSeparator();
            this._removeContactToolStripMenuItem = new ToolStripMenuItem();
            this._removeToolStripSeparator = new ToolStripSeparator();
            this._addContactToolStripMenuItem = new ToolStripMenuItem();
            this._deleteContactToolStripMenuItem = new ToolStripMenuItem();
            this._currentView = new ContactCardListView();
            this._contactSetupControlWithHeader = new ContactSetupControlWithHeader();
            ((ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this._contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            //
            // _splitContainer
            //
            this._splitContainer.Dock = DockStyle.Fill;
            this._splitContainer.FixedPanel = FixedPanel.Panel1;
            this._splitContainer.Location = new Point(0, 0);
            this._splitContainer.Name = "_splitContainer";
            this._splitContainer.Panel1.Controls.Add(this._currentView);
            this._splitContainer.Panel1MinSize = 138;
            this._splitContainer.Panel2.Controls.Add(this._contactSetupControlWithHeader);
            this._splitContainer.Panel2MinSize = 100;
            this._splitContainer.Size = new Size(718, 632);
            this._splitContainer.SplitterDistance = 160;
            this._splitContainer.TabIndex = 0;
            this._splitContainer.TabStop = false;
            //
            // _contextMenuStrip
            //
            this._contextMenuStrip.Items.AddRange(new ToolStripItem[] {
                this._preferredContactToolStripMenuItem,
                this._billingContactToolStripMenuItem,
                this._preferredBillingToolStripSeparator,
                this._removeContactToolStripMenuItem,
                this._removeToolStripSeparator,
                this._addContactToolStripMenuItem,
                this._deleteContactToolStripMenuItem});
            this._contextMenuStrip.Name = "_contextMenuStrip";
            this._contextMenuStrip.Size = new Size(68, 126);
            this._contextMenuStrip.Opening += new CancelEventHandler(this._contextMenuStrip_Opening);
            //
            // _preferredContactToolStripMenuItem
            //
            this._preferredContactToolStripMenuItem.Name = "_preferredContactToolStripMenuItem";
            this._preferredContactToolStripMenuItem.Size = new Size(67, 22);
            this._preferredContactToolStripMenuItem.Click += new EventHandler(this._preferredContactToolStripMenuItem_Click);
            //
            // _billingContactToolStripMenuItem
            //
            this._billingContactToolStripMenuItem.Name = "_billingContactToolStripMenuItem";
            this._billingContactToolStripMenuItem.Size = new Size(67, 22);
            this._billingContactToolStripMenuItem.Click += new EventHandler(this._billingContactToolStripMenuItem_Click);
            //
            // _preferredBillingToolStripSeparator
            //
            this._preferredBillingToolStripSeparator.Name = "_preferredBillingToolStripSeparator";
            this._preferredBillingToolStripSeparator.Size = new Size(64, 6);
            //
            // _removeContactToolStripMenuItem
            //
            this._removeContactToolStripMenuItem.Name = "_removeContactToolStripMenuItem";
            this._removeContactToolStripMenuItem.Size = new Size(67, 22);
            this._removeContactToolStripMenuItem.Click += new EventHandler(this._removeContactToolStripMenuItem_Click);
            //
            // _removeToolStripSeparator
            //
            this._removeToolStripSeparator.Name = "_removeToolStripSeparator";
            this._removeToolStripSeparator.Size = new Size(64, 6);
            //
            // _addContactToolStripMenuItem
            //
            this._addContactToolStripMenuItem.Name = "_addContactToolStripMenuItem";
            this._addContactToolStripMenuItem.Size = new Size(67, 22);
            this._addContactToolStripMenuItem.Click += new EventHandler(this._addContactToolStripMenuItem_Click);
            //
            // _deleteContactToolStripMenuItem
            //
            this._deleteContactToolStripMenuItem.Name = "_deleteContactToolStripMenuItem";
            this._deleteContactToolStripMenuItem.Size = new Size(67, 22);
            this._deleteContactToolStripMenuItem.Click += new EventHandler(this._deleteContactToolStripMenuItem_Click);
            //
            // _currentView
            //
            this._currentView.BackColor = SystemColors.Control;
            this._currentView.BorderStyle = BorderStyle.FixedSingle;
            this._currentView.ContextMenuStrip = this._contextMenuStrip;
            this._currentView.Dock = DockStyle.Fill;
            this._currentView.Location = new Point(0, 0);
            this._currentView.Name = "_currentView";
            this._currentView.Size = new Size(160, 632);
            this._currentView.TabIndex = 0;
            this._currentView.SelectionChanged += new EventHandler(this._currentView_SelectionChanged);
            //
            // _contactSetupControlWithHeader
            //
            this._contactSetupControlWithHeader.BorderStyle = BorderStyle.FixedSingle;
            this._contactSetupControlWithHeader.Dock = DockStyle.Fill;
            this._contactSetupControlWithHeader.Location = new Point(0, 0);
            this._contactSetupControlWithHeader.Name = "_contactSetupControlWithHeader";
            this._contactSetupControlWithHeader.Size = new Size(554, 632);
            this._contactSetupControlWithHeader.TabIndex = 1;
            //
            // ClientSetupContactSelectionControl
            //
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._splitContainer);
            this.Name = "ClientSetupContactSelectionControl";
            this.Size = new Size(718, 632);
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel2.ResumeLayout(false);
            ((ISupportInitialize)(this._splitContainer)).EndInit();
            this._splitContainer.ResumeLayout(false);
            this._contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
