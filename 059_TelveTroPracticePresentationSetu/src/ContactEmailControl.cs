/*
 * Edits one contact's email addresses, one email type at a time, against a DataSet holding the
 * Contact, Contact_Email and Contact_Email_Type tables. An external picker, attached through
 * SetPicker, chooses the type, and its index plus one is the email type key. InitializeData loads
 * the row for the chosen type into the address, display-as and primary check editors. Validation
 * of those editors writes edits back into Contact_Email rows, creating a row when needed, and then
 * reloads. The picker choice is also kept in the contact's email_position column, and the
 * _intializing flag stops these reloads from echoing back as changes.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Office.Outlook;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using Infragistics.Win;
using Infragistics.Win.Misc;
using Infragistics.Win.UltraWinEditors;
// ReSharper disable CheckNamespace

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// Datasource must be set before ContactKey, and SetPicker must be called before any data load
    /// or error refresh, since InitializeData, RefreshErrors and the validation handlers all read
    /// _picker.
    /// </summary>
    public class ContactEmailControl : UserControl
    {
        /// <summary>
        /// Stored position string for the first type coming first; UpdateEmailPosition writes an
        /// empty email_position instead of this value.
        /// </summary>
        private const string DefaultEmailPositions = "1;";
        private DataSet _datasource;
        private int _contactKey;
        /// <summary>
        /// True while InitializeData pushes values into the editors and picker, so the change
        /// handlers and UpdateEmailPosition ignore those programmatic edits.
        /// </summary>
        private bool _intializing;
        /// <summary>
        /// Editing state of this control; it drives the editors' ReadOnly flags and the primary
        /// check box, not Control.Enabled.
        /// </summary>
        private bool _enabled;
        /// <summary>
        /// Contact row found for the current key by the last InitializeData; null when the key has
        /// no row.
        /// </summary>
        private DataRow _contactRow;

        // ReSharper disable NotAccessedField.Local
        // ReSharper disable InconsistentNaming
        private PracticeErrorProvider _contactErrorProvider;
        private UltraTextEditor _emailUltraTextEditor;
        private UltraTextEditor _displayAsTextEditor;
        private TableLayoutPanel _tableLayoutPanel;
        private UltraButton _emailUltraButton;
        private CaptionUltraCheckEditor _primaryEmailAddressUltraCheckEditor;
        private ContextMenuButtonWithTableLayout _picker;
        // ReSharper restore InconsistentNaming
        // ReSharper restore NotAccessedField.Local

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            var appearanceButton = new Infragistics.Win.Appearance();
            _contactErrorProvider = new PracticeErrorProvider();
            _emailUltraTextEditor = new UltraTextEditor();
            _displayAsTextEditor = new UltraTextEditor();
            _tableLayoutPanel = new TableLayoutPanel();
            _primaryEmailAddressUltraCheckEditor = new CaptionUltraCheckEditor();
            _emailUltraButton = new UltraButton();
            ((System.ComponentModel.ISupportInitialize)(this._contactErrorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._emailUltraTextEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._displayAsTextEditor)).BeginInit();
            this._tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._primaryEmailAddressUltraCheckEditor)).BeginInit();
            this.SuspendLayout();
            //
            // _contactErrorProvider
            //
            this._contactErrorProvider.ContainerControl = this;
            //
            // _emailUltraTextEditor
            //
            this._emailUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._emailUltraTextEditor.Location = new System.Drawing.Point(3, 3);
            this._emailUltraTextEditor.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this._emailUltraTextEditor.Name = "_emailUltraTextEditor";
            this._emailUltraTextEditor.Size = new System.Drawing.Size(531, 21);
            this._emailUltraTextEditor.TabIndex = 1;
            this._emailUltraTextEditor.ValueChanged += new System.EventHandler(this.Control_ValueChanged);
            this._emailUltraTextEditor.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateAddressFieldChange);
            this._emailUltraTextEditor.Validated += new System.EventHandler(this._emailUltraTextEditor_Validated);
            //
            // _displayAsTextEditor
            //
            this._displayAsTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._displayAsTextEditor.Location = new System.Drawing.Point(3, 28);
            this._displayAsTextEditor.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this._displayAsTextEditor.Name = "_displayAsTextEditor";
            this._displayAsTextEditor.Size = new System.Drawing.Size(531, 21);
            this._displayAsTextEditor.TabIndex = 3;
            this._displayAsTextEditor.ValueChanged += new System.EventHandler(this.Control_ValueChanged);
            this._displayAsTextEditor.Validating += new System.ComponentModel.CancelEventHandler(this.ValidateAddressFieldChange);
            this._displayAsTextEditor.Validated += new System.EventHandler(this._displayAsTextEditor_Validated);
            //
            // _tableLayoutPanel
            //
            this._tableLayoutPanel.ColumnCount = 3;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 26F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 13F));
            this._tableLayoutPanel.Controls.Add(this._displayAsTextEditor, 0, 1);
            this._tableLayoutPanel.Controls.Add(this._primaryEmailAddressUltraCheckEditor, 0, 2);
            this._tableLayoutPanel.Controls.Add(this._emailUltraButton, 1, 0);
            this._tableLayoutPanel.Controls.Add(this._emailUltraTextEditor, 0, 0);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 3;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(573, 83);
            this._tableLayoutPanel.TabIndex = 0;
            //
            // _primaryEmailAddressUltraCheckEditor
            //
            this._primaryEmailAddressUltraCheckEditor.AutoSize = true;
            this._primaryEmailAddressUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._primaryEmailAddressUltraCheckEditor.Location = new System.Drawing.Point(3, 53);
            this._primaryEmailAddressUltraCheckEditor.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
            this._primaryEmailAddressUltraCheckEditor.Name = "_primaryEmailAddressUltraCheckEditor";
            this._primaryEmailAddressUltraCheckEditor.Size = new System.Drawing.Size(531, 27);
            this._primaryEmailAddressUltraCheckEditor.TabIndex = 5;
            this._primaryEmailAddressUltraCheckEditor.CheckedValueChanged += new System.EventHandler(this._primaryEmailAddressUltraCheckEditor_CheckedValueChanged);
            //
            // _emailUltraButton
            //
            appearanceButton.ImageHAlign = HAlign.Center;
            this._emailUltraButton.Appearance = appearanceButton;
            this._emailUltraButton.Location = new System.Drawing.Point(534, 1);
            this._emailUltraButton.Margin = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this._emailUltraButton.Name = "_emailUltraButton";
            this._emailUltraButton.Size = new System.Drawing.Size(24, 24);
            this._emailUltraButton.TabIndex = 4;
            this._emailUltraButton.Click += new System.EventHandler(this._emailUltraButton_Click);
            //
            // ContactEmailControl
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tableLayoutPanel);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ContactEmailControl";
            this.Size = new System.Drawing.Size(573, 83);
            ((System.ComponentModel.ISupportInitialize)(this._contactErrorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._emailUltraTextEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._displayAsTextEditor)).EndInit();
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._primaryEmailAddressUltraCheckEditor)).EndInit();
            this.ResumeLayout(false);
        }

        //
        // This array contains an ordered list of the indices that
        // correspond to the list of email methods (e.g. Work, Personal,
        // Other)
        //
        private readonly int[] _displayOrder = {1, 2, 3};

        /// <summary>
        /// Loads the mail button image and caps the address editor at the Contact_Email email
        /// column length.
        /// </summary>
        public ContactEmailControl()
        {
            InitializeComponent();
            _emailUltraButton.Appearance.Image = Images.Loader.LoadImage("ViewOutlookMail", ResourceLoader.ImageTypes.Default);

            _emailUltraTextEditor.MaxLength = ContactEmail.EmailColumnDescriptor.MaxLength;
        }

        /// <summary>
        /// Raised for user edits of the editors, primary check box or picker, but not while
        /// _intializing is set.
        /// </summary>
        public event EventHandler ValueChanged;

        public DataSet Datasource
        {
            get { return _datasource; }
            // Setting a DataSet that lacks any of the three required tables throws; null is
            // accepted and makes InitializeData load nothing.
            set
            {
                _datasource = value;
                ValidateDatasource();
            }
        }

        public int ContactKey
        {
            get { return _contactKey; }
            // Changing the key reloads the editors at once, using the contact's stored email
            // order.
            set
            {
                _contactKey = value;
                InitializeData(_contactKey, null);
            }
        }

        public bool Enabled
        {
            get { return _enabled; }
            // Enabling also writes the current picker choice to email_position, through
            // SetEnabled.
            set
            {
                _enabled = value;
                SetEnabled();
            }
        }

        public bool HasErrors
        {
            get { return _contactErrorProvider.CheckForErrors(this); }
        }

        public void RefreshData()
        {
            InitializeData(ContactKey, null);
        }

        /// <summary>
        /// Applies culture-specific captions to the Contact_Email columns and relabels the primary
        /// check box; the passed DataSet must contain a Contact_Email table.
        /// </summary>
        public void PerformTranslation(DataSet dataSet)
        {
            CultureInfo culture = Formatter.CurrentUICulture;
            DataTable parentTable = dataSet.Tables["Contact_Email"];

            DesktopEntityExtensions.SetCaptions(culture, parentTable, ContactEmailEntity.Instance);
            _primaryEmailAddressUltraCheckEditor.Text = SetupStrings.ContactSetup_PrimaryEmailAddressCheckBoxLabel;
        }

        public void RefreshErrors()
        {
            // The picker index is used as a position into _displayOrder to pick the type whose row
            // errors are shown.
            int emailTypeIndex = _picker.Index;

            RaiseErrorNotification(GetRowByEmailType(_displayOrder[emailTypeIndex]));
        }

        private void SetEnabled()
        {
            bool isReadOnly = !_enabled;
            _emailUltraTextEditor.ReadOnly = isReadOnly;
            // A checked primary box stays disabled, so the primary type can only move by checking
            // the box while another type is shown.
            _primaryEmailAddressUltraCheckEditor.Enabled = _enabled && !_primaryEmailAddressUltraCheckEditor.Checked;
            _displayAsTextEditor.ReadOnly = isReadOnly;

            // Only when editable is the current picker choice written back to email_position.
            if (!isReadOnly)
            {
                UpdateEmailPosition();
            }
        }

        private void InitializeData(int contactKey, int[] displayOrder)
        {
            if (_datasource != null)
            {
                _contactRow = _datasource.Tables["Contact"].Rows.Find(contactKey);

                // A null displayOrder means the stored order is used; UpdateEmailPosition passes
                // an explicit order in read-only mode so nothing is read from the row.
                if (displayOrder == null)
                {
                    // Get the current data order from the database and use that
                    //if it isn't found in the database(this could be a new contact),
                    // just set the picker to work.
                    if (_contactRow != null)
                    {
                        // The stored email_position string, such as "2;", is handed to
                        // StringToIntArray together with _displayOrder; the type at
                        // _displayOrder[0] is then the one shown.
                        StringTools.StringToIntArray((string) _contactRow["email_position"], ";", _displayOrder);
                    }
                    else
                    {
                        _picker.Index = 0;
                    }

                }

                // Set before the picker text changes so that _picker_TextChanged neither rewrites
                // email_position nor raises ValueChanged for this programmatic change.
                _intializing = true;
                // Type keys start at 1 and picker items at 0: a first display entry of 2 selects
                // Items[1].
                _picker.Text = _picker.Items[_displayOrder[0] - 1];

                DataRow row = GetRowByEmailType(_displayOrder[0]);

                if (row == null)
                {
                    _emailUltraTextEditor.Text = string.Empty;
                    _displayAsTextEditor.Text = string.Empty;

                    // With no row for the type, the box is checked only when the contact's primary
                    // type key equals the picker index plus one.
                    if ((_picker.Text.Length == 0) || (_contactRow == null))
                    {
                        _primaryEmailAddressUltraCheckEditor.Checked = false;
                    }
                    else
                    {
                        int enteredPrimaryTypeIndex = (_picker.Index + 1);
                        _primaryEmailAddressUltraCheckEditor.Checked = _contactRow["primary__contact_email_type_KEY"].Equals(enteredPrimaryTypeIndex);
                        _primaryEmailAddressUltraCheckEditor.Enabled = _enabled && !_primaryEmailAddressUltraCheckEditor.Checked;
                    }
                }
                else
                {
                    _emailUltraTextEditor.Text = (string) row[(string) ContactEmailEntity.Email];
                    _displayAsTextEditor.Text = (string) row[(string) ContactEmailEntity.DisplayAs];
                    // The row's type key is compared to the contact's primary type key; type 2
                    // with primary key 2 checks and locks the box.
                    _primaryEmailAddressUltraCheckEditor.Checked = row[(string) ContactEmailEntity.ContactEmailTypeKey].Equals(_contactRow["primary__contact_email_type_KEY"]);
                    _primaryEmailAddressUltraCheckEditor.Enabled = _enabled && !_primaryEmailAddressUltraCheckEditor.Checked;
                }

                // Called with a null row, this clears the errors on all three editors.
                RaiseErrorNotification(row);

                // The picker is bolded when the shown type is the primary one.
                if (_primaryEmailAddressUltraCheckEditor.Checked)
                {
                    _picker.Font = new System.Drawing.Font(_picker.Font, System.Drawing.FontStyle.Bold);
                }
                else
                {
                    _picker.Font = new System.Drawing.Font(_picker.Font, System.Drawing.FontStyle.Regular);
                }
            }

            _intializing = false;
        }

        private DataRow GetRowByEmailType(int emailTypeKey)
        {
            return GetRowByEmailType(ContactKey, emailTypeKey);
        }

        private DataRow GetRowByEmailType(int contactKey, int emailTypeKey)
        {
            // Filters Contact_Email by contact key with a formatted expression, then scans the
            // matches for the type; returns null when the contact has no row of that type.
            DataRow[] childRows = Datasource.Tables["Contact_Email"].Select(string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", ContactEmailEntity.ContactKey, contactKey));

            foreach (DataRow row in childRows)
            {
                if ((int) row[(string) ContactEmailEntity.ContactEmailTypeKey] == emailTypeKey)
                {
                    return row;
                }
            }
            return null;
        }

        private void ValidateDatasource()
        {
            if (_datasource != null)
            {
                if (!_datasource.Tables.Contains("Contact")
                    || !_datasource.Tables.Contains("Contact_Email")
                    || !_datasource.Tables.Contains("Contact_Email_Type"))
                {
                    throw new Exception("The datasource does not contain one of the required table for the display.");
                }
            }
        }

        private void RaiseErrorNotification(DataRow addressDataRow)
        {
            string errorMsg = string.Empty;

            // With a null row errorMsg stays empty, so every mapped editor is cleared; columns
            // without a matching editor are skipped.
            foreach (DataColumn column in _datasource.Tables["Contact_Email"].Columns)
            {
                if (addressDataRow != null)
                {
                    errorMsg = addressDataRow.GetColumnError(column);
                }

                if (column.ColumnName == (string) ContactEmailEntity.Email)
                {
                    _contactErrorProvider.SetError(_emailUltraTextEditor, errorMsg);
                }
                else if (column.ColumnName == "primary__contact_email_type_KEY")
                {
                    _contactErrorProvider.SetError(_primaryEmailAddressUltraCheckEditor, errorMsg);
                }
                else if (column.ColumnName == (string) ContactEmailEntity.DisplayAs)
                {
                    _contactErrorProvider.SetError(_displayAsTextEditor, errorMsg);
                }
            }
        }

        private void RefreshEmailButton()
        {
            var emailAddress = _emailUltraTextEditor.Value as string;
            // The mail button is usable only when Outlook is installed, the editor holds a string
            // value and the address editor shows no error.
            _emailUltraButton.Enabled = (OutlookManager.IsOutlookInstalled && emailAddress != null && _contactErrorProvider.GetError(_emailUltraTextEditor).Length == 0);
        }

        private void UpdateEmailPosition()
        {
            if (!_intializing  && _datasource != null)
            {
                // Picker index 1 gives "2;"; index 0 gives "1;", which equals the default and is
                // stored as an empty string.
                string newPosition = (_picker.Index + 1) + ";";

                string newValue = newPosition == DefaultEmailPositions ? string.Empty : newPosition;

                if (_enabled)
                {
                    DataRow row = _datasource.Tables["Contact"].Rows.Find(_contactKey);
                    if (row != null)
                    {
                        var oldValue = row.Field<string>("email_position");

                        // The row is written only when the stored string neither starts with the
                        // chosen type nor equals the new value: stored "1;2;3;" with index 0 is
                        // left alone, and so is stored "" with index 0.
                        if (!oldValue.StartsWith(newPosition, StringComparison.OrdinalIgnoreCase) && oldValue != newValue)
                        {
                            row["email_position"] = newValue;
                        }
                    }
                    // Reloads from the row, so the order read back decides which type is
                    // displayed.
                    InitializeData(_contactKey, null);
                }
                else
                {
                    // Read-only mode keeps the choice in memory only, passing the order explicitly
                    // so InitializeData skips reading email_position.
                    StringTools.StringToIntArray(newPosition, ";", _displayOrder);
                    InitializeData(_contactKey, _displayOrder);
                }
            }
        }

        /// <summary>
        /// Shared Validating handler for the address and display-as editors; it identifies the
        /// sender through its Text and Name properties read by reflection.
        /// </summary>
        private void ValidateAddressFieldChange(object sender, CancelEventArgs e)
        {
            if (!_intializing)
            {
                bool createnewRow = false;
                DataRow row;
                int addressTypeKey = _picker.Index + 1;

                row = GetRowByEmailType(addressTypeKey);
                // A new row is created only for non-empty text, so leaving an empty editor for a
                // type without a row adds nothing.
                if ((row == null) && GetObjectPropertyValue(sender, "Text").Length > 0)
                {
                    createnewRow = true;
                    row = Datasource.Tables["Contact_Email"].NewRow();
                    row[(string) ContactEmailEntity.ContactKey] = ContactKey;
                    row[(string) ContactEmailEntity.ContactEmailTypeKey] = addressTypeKey;
                }

                if (row != null)
                {
                    string controlsValue = GetObjectPropertyValue(sender, "Text");

                    switch (GetObjectPropertyValue(sender, "Name"))
                    {
                        case "_emailUltraTextEditor":
                            if ((string)row[(string) ContactEmailEntity.Email] != controlsValue)
                            {
                                row[(string) ContactEmailEntity.Email] = controlsValue;
                                // Any column error on the changed column is cleared before
                                // validation runs again.
                                row.SetColumnError((string) ContactEmailEntity.Email, "");
                            }

                            break;
                        case "_displayAsTextEditor":
                            if ((string)row[(string) ContactEmailEntity.DisplayAs] != controlsValue)
                            {
                                row[(string) ContactEmailEntity.DisplayAs] = controlsValue;
                                row.SetColumnError((string) ContactEmailEntity.DisplayAs, "");
                            }
                            break;
                    }

                    // The new row is added only after its contact key, type key and edited value
                    // are set.
                    if (createnewRow)
                    {
                        Datasource.Tables["Contact_Email"].Rows.Add(row);
                    }

                    // Revalidates the whole DataSet, then reloads so errors set on the rows reach
                    // the editors through RaiseErrorNotification.
                    ContactSetupFacade.ValidateEmail(_datasource);
                    InitializeData(ContactKey, null);
                }
            }
        }

        /// <summary>
        /// Returns the named public property's value as a string, empty when it is null or not a
        /// string, and null when the type has no such property.
        /// </summary>
        private static string GetObjectPropertyValue(object control, string propertyName)
        {
            PropertyInfo[] properties = control.GetType().GetProperties();
            foreach (PropertyInfo property in properties)
            {
                if (property.Name == propertyName)
                {
                    return (property.GetValue(control, null) as string) ?? string.Empty;
                }
            }
            return null;
        }

        private void _primaryEmailAddressUltraCheckEditor_CheckedValueChanged(object sender, EventArgs e)
        {
            // Only checking moves the primary type; once checked the box is disabled, so the
            // primary designation can be moved to another type but not cleared from here.
            if (_primaryEmailAddressUltraCheckEditor.Checked)
            {
                //
                // Because a check edit control is used, the 
                // data row from the parent object cannot be direclty
                // bound because it will not update it's value.
                // A text control cannot be used because the 
                // value in the data row is an integer and not
                // a boolean.
                //
                if (!_contactRow["primary__contact_email_type_KEY"].Equals(_picker.Index + 1))
                    _contactRow["primary__contact_email_type_KEY"] = _picker.Index + 1;

                _primaryEmailAddressUltraCheckEditor.Enabled = false;
            }

            Control_ValueChanged(sender, e);
        }

        private void _picker_TextChanged(object sender, EventArgs e)
        {
            // Stores the new picker choice and reloads the editors for that type before notifying
            // listeners.
            UpdateEmailPosition();
            Control_ValueChanged(sender, e);
        }

        /// <summary>
        /// Resets each menu item, then marks the primary type as the default radio-checked item and
        /// checks every type whose email is non-empty. Menu item positions equal type key minus
        /// one, so the primary key must fall within the menu item count.
        /// </summary>
        private void _picker_InitializeContextMenu(object sender, InitializeContextMenuEventArgs e)
        {
            //reset all menu items to default states_
            foreach (MenuItem menuItem in e.ContextMenu.MenuItems)
            {
                menuItem.Checked = false;
                menuItem.DefaultItem = false;
                menuItem.RadioCheck = false;
            }

            DataTable contactTable = _datasource.Tables["Contact"];

            DataRow contactRow = contactTable.Rows.Find(_contactKey);

            if (contactRow != null)
            {
                // Child rows come through the FK_Contact_Email__Contact relation, so the DataSet
                // must define it.
                DataRow[] contactEmailRows = contactRow.GetChildRows("FK_Contact_Email__Contact");

                int primaryEmailType = (int)contactRow["primary__contact_email_type_KEY"];

                e.ContextMenu.MenuItems[primaryEmailType - 1].DefaultItem = true;
                e.ContextMenu.MenuItems[primaryEmailType - 1].RadioCheck = true;
                e.ContextMenu.MenuItems[primaryEmailType - 1].Checked = true;

                foreach (DataRow contactEmailRow in contactEmailRows)
                {
                    int emailAddressType = (int)contactEmailRow[(string) ContactEmailEntity.ContactEmailTypeKey];

                    if (((string)contactEmailRow[(string) ContactEmailEntity.Email]).Length > 0)
                    {
                        e.ContextMenu.MenuItems[emailAddressType - 1].Checked = true;
                    }
                }

            }
        }

        private void Control_ValueChanged(object sender, EventArgs e)
        {
            if (!_intializing && ValueChanged != null)
            {
                ValueChanged(sender, e);
            }
        }

        private void _emailUltraTextEditor_Validated(object sender, EventArgs e)
        {
            // After an address is accepted, the display-as text is regenerated and the mail button
            // state rechecked.
            AutoFillDisplayAs(ContactKey);
            RefreshEmailButton();
        }

        private void _displayAsTextEditor_Validated(object sender, EventArgs e)
        {
            // A cleared display-as editor is refilled from the row rather than left empty.
            if (string.IsNullOrEmpty(_displayAsTextEditor.Text))
            {
                AutoFillDisplayAs(ContactKey);
            }
        }

        public void AutoFillAllDisplayAs(int contactKey)
        {
            // Each call writes into the single display-as editor, so its text ends up from the
            // last type whose row yields a name.
            for (int i = 0; i < _picker.Items.Length; i++)
            {
                AutoFillDisplayAs(contactKey, i);
            }
        }

        private void AutoFillDisplayAs(int contactKey, int? index = null)
        {
            // Nothing is filled while the control is read-only.
            if (!Enabled)
                return;

            // A null index means the type currently in the picker.
            var addressTypeKey = (index ?? _picker.Index) + 1;
            var row = GetRowByEmailType(contactKey, addressTypeKey);

            if (row != null)
            {
                var autoDisplayAs = ContactEmail.AutoFillDisplayName(row, Formatter.CurrentUICulture, Formatter.CurrentCulture);
                // A null result from AutoFillDisplayName leaves the current text unchanged.
                if (null != autoDisplayAs) _displayAsTextEditor.Text = autoDisplayAs;
            }
        }

        private void _emailUltraButton_Click(object sender, EventArgs e)
        {
            // Opens a new Outlook mail addressed only to the shown address, with empty subject and
            // body, displayed to the user; Outlook COM failures are reported in a form over the
            // parent.
            var emailAddress = _emailUltraTextEditor.Value as string;

            if (emailAddress != null)
            {
                var item = new[] { emailAddress };

                try
                {
                    Mail.CreateNewItem(item, new string[] { }, string.Empty, string.Empty, TelveTro.Common.Office.Outlook.MailActionTypes.Display);
                }
                catch (OutlookComWrapperException ex)
                {
                    OutlookErrorForm.Show(this.Parent, ex);
                }
            }
        }

        internal void SetPicker(ContextMenuButtonWithTableLayout picker)
        {
            
            // Re-attaching the same picker does nothing, and the previous picker's handlers are
            // removed before the new ones are added, so each picker event reaches this control at
            // most once.
            if (ReferenceEquals(_picker, picker))
                return;
            
            if (!ReferenceEquals(_picker, null))
            {
                _picker.InitializeContextMenu -= _picker_InitializeContextMenu;
                _picker.TextChanged -= _picker_TextChanged;
            }

            _picker = picker;

            _picker.InitializeContextMenu += _picker_InitializeContextMenu;
            _picker.TextChanged += _picker_TextChanged;
        }
    }
}
