// Missing project class, written from its callers (025 MainApp.ToolClickActions, which opens it only when
// ContactSynchronizationSetupData.LicenseRequirementsMet allows, and ContactSynchronizationSetupPresenter):
// the Outlook contact synchronization settings dialog. The presenter loads, checks and saves the settings.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Office.Outlook;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration.ContactExport
{
    /// <summary>
    /// Passive settings view for ContactSynchronizationSetupPresenter. It exposes the settings as
    /// properties and turns folder, filter and OK clicks into events. The presenter, built in a
    /// field initializer, receives this form through Initialize at the end of the constructor.
    /// </summary>
    public class ContactSynchronizationSetupForm : JalsaLiaForm
    {
        private readonly CheckBox _enableSyncCheckBox = new CheckBox { Dock = DockStyle.Top, AutoSize = true };
        private readonly CheckBox _automaticSyncCheckBox = new CheckBox { Dock = DockStyle.Top, AutoSize = true };
        private readonly CheckBox _confirmChangesCheckBox = new CheckBox { Dock = DockStyle.Top, AutoSize = true };
        private readonly Panel _folderPanel = new Panel { Dock = DockStyle.Top, Height = 28 };
        private readonly TextBox _folderTextBox = new TextBox { ReadOnly = true, Left = 0, Top = 3, Width = 380, Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right };
        private readonly Button _folderButton = new Button { Text = "...", Width = 30, Top = 2, Left = 386, Anchor = AnchorStyles.Top | AnchorStyles.Right };
        private readonly Panel _importPanel = new Panel { Dock = DockStyle.Top, Height = 28 };
        private readonly Label _importLabel = new Label { AutoSize = true, Left = 0, Top = 6 };
        private readonly ComboBox _importAsComboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Left = 200, Top = 2, Width = 180 };
        private readonly Button _filterButton = new Button { AutoSize = true, Dock = DockStyle.Top };
        private readonly FlowLayoutPanel _buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
        private readonly Button _cancelButton = new Button { AutoSize = true, DialogResult = DialogResult.Cancel };
        private readonly Button _okButton = new Button { AutoSize = true };
        /// <summary>
        /// Created by the field initializer, so it exists before the constructor body sets its
        /// staff key and calls Initialize.
        /// </summary>
        private readonly ContactSynchronizationSetupPresenter _presenter = new ContactSynchronizationSetupPresenter();
        private OutlookFolderReference _selectedFolder;
        /// <summary>
        /// Starts as an empty array so the combo box accessors can index it before any types are
        /// assigned.
        /// </summary>
        private KeyValuePair<string, ContactType>[] _importAsContactTypes = new KeyValuePair<string, ContactType>[0];

        public ContactSynchronizationSetupForm()
        {
            Name = "ContactSynchronizationSetupForm";
            Width = 440;
            Height = 280;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            // The chained assignment sets all three properties to false.
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            _folderPanel.Controls.AddRange(new Control[] { _folderTextBox, _folderButton });
            _importPanel.Controls.AddRange(new Control[] { _importLabel, _importAsComboBox });
            _buttonPanel.Controls.AddRange(new Control[] { _cancelButton, _okButton });
            // Docking handles the last-added control first, so the button panel takes the bottom.
            // The rest stack from the top as enable checkbox, folder row, automatic sync, confirm
            // changes, import row and filter button, the reverse of the order in this array.
            Controls.AddRange(new Control[] { _filterButton, _importPanel, _confirmChangesCheckBox, _automaticSyncCheckBox, _folderPanel, _enableSyncCheckBox, _buttonPanel });
            AcceptButton = _okButton;
            CancelButton = _cancelButton;
            // These buttons only raise events, and the null-conditional call makes a click with no
            // subscriber do nothing.
            _folderButton.Click += (s, e) => SelectedFolderChangeRequested?.Invoke(this, EventArgs.Empty);
            _filterButton.Click += (s, e) => SelectedFilterChangeRequested?.Invoke(this, EventArgs.Empty);
            // OK has no DialogResult, unlike Cancel, so clicking it does not close the form. The
            // window closes on OK only when Close(DialogResult) is called.
            _okButton.Click += (s, e) => CommitSettingsRequested?.Invoke(this, EventArgs.Empty);
            _enableSyncCheckBox.CheckedChanged += (s, e) => UpdateEnabled();
            // Texts are set and the staff key assigned before Initialize, so both are in place
            // when the presenter first gets the form.
            PerformTranslation();
            _presenter.CurrentStaffKey = ServiceManager.CurrentAuthorization.StaffKey;
            _presenter.Initialize(this);
        }

        public event EventHandler SelectedFolderChangeRequested;
        public event EventHandler SelectedFilterChangeRequested;
        public event EventHandler CommitSettingsRequested;

        public bool EnableSync
        {
            get => _enableSyncCheckBox.Checked;
            // UpdateEnabled is called directly because CheckedChanged fires only when the value
            // changes. Assigning the current value still refreshes the dependent controls.
            set { _enableSyncCheckBox.Checked = value; UpdateEnabled(); }
        }

        public bool EnableAutomaticSync
        {
            get => _automaticSyncCheckBox.Checked;
            set => _automaticSyncCheckBox.Checked = value;
        }

        public bool ShowConfirmChangedDialog
        {
            get => _confirmChangesCheckBox.Checked;
            set => _confirmChangesCheckBox.Checked = value;
        }

        /// <summary>The contact filter whose contacts are synchronized; null means all contacts.</summary>
        public int? SelectedFilterKey { get; set; }

        public KeyValuePair<string, ContactType>[] ImportAsContactTypes
        {
            get => _importAsContactTypes;
            set
            {
                // Null becomes an empty array. The combo shows only the keys, and item i stays
                // paired with array entry i, which both SelectedImportAsContactType accessors rely
                // on. Clearing the items also drops any earlier selection.
                _importAsContactTypes = value ?? new KeyValuePair<string, ContactType>[0];
                _importAsComboBox.Items.Clear();
                _importAsComboBox.Items.AddRange(_importAsContactTypes.Select(p => (object)p.Key).ToArray());
            }
        }

        public ContactType SelectedImportAsContactType
        {
            // With no selection the getter returns default(ContactType), the enum's zero value.
            // With pairs ("A", X) and ("B", Y) and index 1 selected, it returns Y.
            get => _importAsComboBox.SelectedIndex < 0 ? default(ContactType) : _importAsContactTypes[_importAsComboBox.SelectedIndex].Value;
            // FindIndex gives -1 for a value not in the array, which clears the selection. If two
            // entries share the value, the first one is selected.
            set => _importAsComboBox.SelectedIndex = Array.FindIndex(_importAsContactTypes, p => p.Value == value);
        }

        /// <summary>The Outlook contacts folder to synchronize with; OK is only enabled once one is chosen.</summary>
        public OutlookFolderReference SelectedFolder
        {
            get => _selectedFolder;
            set
            {
                _selectedFolder = value;
                // The text box shows a path, an explanatory message or nothing, as FolderPath
                // decides; setting null also disables OK.
                _folderTextBox.Text = FolderPath(value);
                CommitEnabled = value != null;
            }
        }

        /// <summary>
        /// Maps straight onto the OK button, so whichever sets it last, this property or
        /// SelectedFolder, decides whether OK can be clicked.
        /// </summary>
        public bool CommitEnabled
        {
            get => _okButton.Enabled;
            set => _okButton.Enabled = value;
        }

        /// <summary>
        /// The caption is the product name for the current UI culture.
        /// </summary>
        public void DisplayError(string message) =>
            MessageBox.Show(this, message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

        /// <summary>
        /// Outlook COM wrapper failures are shown with OutlookErrorForm rather than a plain message
        /// box.
        /// </summary>
        public void DisplayError(OutlookComWrapperException exception) => OutlookErrorForm.Show(this, exception);

        /// <summary>
        /// DialogResult is set before the parameterless Form.Close, so a ShowDialog caller receives
        /// this result.
        /// </summary>
        public void Close(DialogResult result)
        {
            DialogResult = result;
            Close();
        }

        /// <summary>
        /// Every visible text comes from the Strings resources, so calling this again re-applies
        /// them all.
        /// </summary>
        public override void PerformTranslation()
        {
            Text = Strings.ContactSynchronizationSetupForm_PcsContactsSynchronize;
            _enableSyncCheckBox.Text = Strings.ContactSynchronizationSetupForm_PcsSyncContactsInOutlook;
            _automaticSyncCheckBox.Text = Strings.ContactSynchronizationSetupForm_PerformTranslation_EnableAutomaticContactSynchronizationWithOutlook;
            _importLabel.Text = Strings.ContactSynchronizationSetupForm_ImportContactsFromOutlook;
            _confirmChangesCheckBox.Text = Strings.ContactSynchronizationSetupForm_ConfirmationCommittingChanges;
            _filterButton.Text = Strings.ContactSynchronizationSetupForm_SynchronizeWithOutlook;
            _okButton.Text = Strings.OK;
            _cancelButton.Text = Strings.Cancel;
        }

        /// <summary>
        /// The five controls that depend on syncing follow the enable checkbox. The checkbox itself
        /// and the OK and Cancel buttons are left as they are.
        /// </summary>
        private void UpdateEnabled()
        {
            foreach (var c in new Control[] { _folderPanel, _automaticSyncCheckBox, _confirmChangesCheckBox, _importPanel, _filterButton })
                c.Enabled = _enableSyncCheckBox.Checked;
        }

        /// <summary>
        /// Returns an empty string for null and a message when the folder no longer exists.
        /// Otherwise it returns the folder's full path, or another message if the Outlook wrapper
        /// throws; other exception types propagate to the caller.
        /// </summary>
        private static string FolderPath(OutlookFolderReference folder)
        {
            if (folder == null) return string.Empty;
            try
            {
                if (!folder.Exists()) return Strings.ContactSynchronizationSetupForm_FolderDeletedOrNotHavePermissions;
                // The MAPI folder wrapper is disposed as soon as its path has been read.
                using (var mapiFolder = folder.MapiFolder)
                    return mapiFolder.FullFolderPath;
            }
            catch (OutlookComWrapperException)
            {
                return Strings.ContactSynchronizationSetupForm_PathCannotDisplayed;
            }
        }
    }
}
