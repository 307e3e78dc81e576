/*
 * Edits a contact's phone numbers as seven type-keyed lines, of which four are shown on screen,
 * each pairing a type picker with phone and extension editors, plus a picker for the primary phone
 * type. Data flows from a Contact row and its Contact_Phone child rows into the editors through
 * InitializeData, and back through the Validating handler, which updates or creates child rows and
 * then reloads. The line order is kept in the contact's phone_position column as a
 * semicolon-separated list of type keys, with the default order stored as empty text, and the
 * primary type is stored as the primary picker's index plus one. A shared _intializing flag keeps
 * handlers from writing back while InitializeData fills the editors. InitializeData does nothing
 * until Datasource is set, so set Datasource before Contact or call RefreshData afterwards.
 */
using System;
using System.Globalization;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.Drawing;

using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// The designer-built table holds the four visible lines in rows 0 to 3, as picker, phone and
    /// extension columns, and puts the primary-type picker and its caption in row 4.
    /// </summary>
    public class ContactPhoneNumberControl : UserControl
    {
        private Container components = null;

        #region Constants
        private const string DefaultPhonePositions = "1;4;2;5;6;3;7;";
        #endregion

        #region Data Members
        // Member variables
        private bool _readOnly = false;
        /// <summary>
        /// Must contain the Contact, Contact_Phone and Contact_Phone_Type tables; new phone rows
        /// are created in and added to its Contact_Phone table.
        /// </summary>
        private DataSet _datasource = null;
        /// <summary>
        /// Contact whose child rows are edited; a null, detached or deleted row is treated as
        /// having no phones.
        /// </summary>
        private DataRowView _contactRow = null;
        /// <summary>
        /// True while InitializeData fills the editors; HandleTextChanged, UpdatePhonePosition and
        /// Control_ValueChanged do nothing while it is set.
        /// </summary>
        private bool _intializing = false;

        /// <summary>
        /// Seven lines indexed by display slot; only the first four have editors, the others carry
        /// a type key with an unplaced picker and null Phone and Extension.
        /// </summary>
        private readonly ContactPhoneNumber[] _phoneLines = new ContactPhoneNumber[7];
        /// <summary>
        /// Slot i holds the contact phone type key shown by _phoneLines[i]; filled from
        /// phone_position or from the default order.
        /// </summary>
        private readonly int[] _displayOrder = new int[7];

        // Controls
        private PracticeErrorProvider _contactPhoneErrorProvider;
        private Panel _panel1;
        private TableLayoutPanel _tableLayoutPanel;
        private ContextMenuButtonWithTableLayout _contextMenuButtonWithTableLayout1;
        private ContextMenuButtonWithTableLayout _contextMenuButtonWithTableLayout2;
        private ContextMenuButtonWithTableLayout _contextMenuButtonWithTableLayout4;
        private ContextMenuButtonWithTableLayout _contextMenuButtonWithTableLayout3;
        private UltraTextEditor _ultraTextEditorExtension1;
        private UltraTextEditor _ultraTextEditorPhone1;
        private UltraTextEditor _ultraTextEditorExtension4;
        private UltraTextEditor _ultraTextEditorPhone4;
        private UltraTextEditor _ultraTextEditorExtension3;
        private UltraTextEditor _ultraTextEditorPhone3;
        private UltraTextEditor _ultraTextEditorExtension2;
        private UltraTextEditor _ultraTextEditorPhone2;
        /// <summary>
        /// Selects the primary phone type; its Index is the type key minus one.
        /// </summary>
        private ContextMenuButtonWithTableLayout _primaryContactPhoneTypeContextMenuButton;
        private TelveTro.Common.Controls.CaptionLabel _label1;
        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support
        /// DO NOT modify the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            _contactPhoneErrorProvider = new TelveTro.Practice.Controls.PracticeErrorProvider();
            _panel1 = new Panel();
            _tableLayoutPanel = new TableLayoutPanel();
            _contextMenuButtonWithTableLayout1 = new ContextMenuButtonWithTableLayout();
            _primaryContactPhoneTypeContextMenuButton = new ContextMenuButtonWithTableLayout();
            _ultraTextEditorExtension4 = new UltraTextEditor();
            _contextMenuButtonWithTableLayout2 = new ContextMenuButtonWithTableLayout();
            _ultraTextEditorPhone4 = new UltraTextEditor();
            _contextMenuButtonWithTableLayout4 = new ContextMenuButtonWithTableLayout();
            _ultraTextEditorExtension3 = new UltraTextEditor();
            _contextMenuButtonWithTableLayout3 = new ContextMenuButtonWithTableLayout();
            _ultraTextEditorPhone3 = new UltraTextEditor();
            _label1 = new TelveTro.Common.Controls.CaptionLabel();
            _ultraTextEditorExtension2 = new UltraTextEditor();
            _ultraTextEditorPhone1 = new UltraTextEditor();
            _ultraTextEditorPhone2 = new UltraTextEditor();
            _ultraTextEditorExtension1 = new UltraTextEditor();
            
            ((ISupportInitialize)(_contactPhoneErrorProvider)).BeginInit();
            _panel1.SuspendLayout();
            _tableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)(_ultraTextEditorExtension4)).BeginInit();
            ((ISupportInitialize)(_ultraTextEditorPhone4)).BeginInit();
            ((ISupportInitialize)(_ultraTextEditorExtension3)).BeginInit();
            ((ISupportInitialize)(_ultraTextEditorPhone3)).BeginInit();
            ((ISupportInitialize)(_ultraTextEditorExtension2)).BeginInit();
            ((ISupportInitialize)(_ultraTextEditorPhone1)).BeginInit();
            ((ISupportInitialize)(_ultraTextEditorPhone2)).BeginInit();
            ((ISupportInitialize)(_ultraTextEditorExtension1)).BeginInit();
            SuspendLayout();
            
            // _contactPhoneErrorProvider
            _contactPhoneErrorProvider.ContainerControl = this;
            
            // _panel1
            _panel1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _panel1.Controls.Add(this._tableLayoutPanel);
            _panel1.Location = new System.Drawing.Point(0, 0);
            _panel1.Name = "_panel1";
            _panel1.Size = new System.Drawing.Size(193, 129);
            _panel1.TabIndex = 0;
            
            // _tableLayoutPanel
            _tableLayoutPanel.ColumnCount = 4;
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 62.5F));
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 37.5F));
            _tableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 12F));
            _tableLayoutPanel.Controls.Add(this._contextMenuButtonWithTableLayout1, 0, 0);
            _tableLayoutPanel.Controls.Add(this._primaryContactPhoneTypeContextMenuButton, 0, 4);
            _tableLayoutPanel.Controls.Add(this._ultraTextEditorExtension4, 2, 3);
            _tableLayoutPanel.Controls.Add(this._contextMenuButtonWithTableLayout2, 0, 1);
            _tableLayoutPanel.Controls.Add(this._ultraTextEditorPhone4, 1, 3);
            _tableLayoutPanel.Controls.Add(this._contextMenuButtonWithTableLayout4, 0, 3);
            _tableLayoutPanel.Controls.Add(this._ultraTextEditorExtension3, 2, 2);
            _tableLayoutPanel.Controls.Add(this._contextMenuButtonWithTableLayout3, 0, 2);
            _tableLayoutPanel.Controls.Add(this._ultraTextEditorPhone3, 1, 2);
            _tableLayoutPanel.Controls.Add(this._label1, 1, 4);
            _tableLayoutPanel.Controls.Add(this._ultraTextEditorExtension2, 2, 1);
            _tableLayoutPanel.Controls.Add(this._ultraTextEditorPhone1, 1, 0);
            _tableLayoutPanel.Controls.Add(this._ultraTextEditorPhone2, 1, 1);
            _tableLayoutPanel.Controls.Add(this._ultraTextEditorExtension1, 2, 0);
            _tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            _tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            _tableLayoutPanel.Name = "_tableLayoutPanel";
            _tableLayoutPanel.RowCount = 5;
            _tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            _tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            _tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            _tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            _tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 25F));
            _tableLayoutPanel.Size = new Size(193, 129);
            _tableLayoutPanel.TabIndex = 0;
            
            // _contextMenuButtonWithTableLayout1
            _contextMenuButtonWithTableLayout1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                            | System.Windows.Forms.AnchorStyles.Left) 
                            | System.Windows.Forms.AnchorStyles.Right));
            _contextMenuButtonWithTableLayout1.AutoSize = true;
            _contextMenuButtonWithTableLayout1.DropButtonDockStyle = System.Windows.Forms.DockStyle.None;
            _contextMenuButtonWithTableLayout1.Location = new System.Drawing.Point(0, 0);
            _contextMenuButtonWithTableLayout1.Margin = new System.Windows.Forms.Padding(0);
            _contextMenuButtonWithTableLayout1.Name = "_contextMenuButtonWithTableLayout1";
            _contextMenuButtonWithTableLayout1.Size = new System.Drawing.Size(36, 25);
            _contextMenuButtonWithTableLayout1.TabIndex = 0;
            _contextMenuButtonWithTableLayout1.TextLabelPadding = new System.Windows.Forms.Padding(0);
            
            // _primaryContactPhoneTypeContextMenuButton
            _primaryContactPhoneTypeContextMenuButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                            | System.Windows.Forms.AnchorStyles.Left) 
                            | System.Windows.Forms.AnchorStyles.Right));
            _primaryContactPhoneTypeContextMenuButton.AutoSize = true;
            _primaryContactPhoneTypeContextMenuButton.DropButtonDockStyle = System.Windows.Forms.DockStyle.None;
            _primaryContactPhoneTypeContextMenuButton.Location = new System.Drawing.Point(0, 100);
            _primaryContactPhoneTypeContextMenuButton.Margin = new System.Windows.Forms.Padding(0);
            _primaryContactPhoneTypeContextMenuButton.Name = "_primaryContactPhoneTypeContextMenuButton";
            _primaryContactPhoneTypeContextMenuButton.Size = new System.Drawing.Size(36, 29);
            _primaryContactPhoneTypeContextMenuButton.Style = TelveTro.Common.Controls.ContextMenuButtonStyle.Bold;
            _primaryContactPhoneTypeContextMenuButton.TabIndex = 12;
            _primaryContactPhoneTypeContextMenuButton.TextLabelPadding = new System.Windows.Forms.Padding(0);
            _primaryContactPhoneTypeContextMenuButton.TextChanged += new System.EventHandler(this.Control_ValueChanged);
            
            // _ultraTextEditorExtension4
            _ultraTextEditorExtension4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                            | System.Windows.Forms.AnchorStyles.Left) 
                            | System.Windows.Forms.AnchorStyles.Right));
            _ultraTextEditorExtension4.Location = new System.Drawing.Point(129, 78);
            _ultraTextEditorExtension4.Name = "_ultraTextEditorExtension4";
            _ultraTextEditorExtension4.Size = new System.Drawing.Size(48, 21);
            _ultraTextEditorExtension4.TabIndex = 11;
            
            // _contextMenuButtonWithTableLayout2
            _contextMenuButtonWithTableLayout2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                            | System.Windows.Forms.AnchorStyles.Left) 
                            | System.Windows.Forms.AnchorStyles.Right));
            _contextMenuButtonWithTableLayout2.AutoSize = true;
            _contextMenuButtonWithTableLayout2.DropButtonDockStyle = System.Windows.Forms.DockStyle.None;
            _contextMenuButtonWithTableLayout2.Location = new System.Drawing.Point(0, 25);
            _contextMenuButtonWithTableLayout2.Margin = new System.Windows.Forms.Padding(0);
            _contextMenuButtonWithTableLayout2.Name = "_contextMenuButtonWithTableLayout2";
            _contextMenuButtonWithTableLayout2.Size = new System.Drawing.Size(36, 25);
            _contextMenuButtonWithTableLayout2.TabIndex = 3;
            _contextMenuButtonWithTableLayout2.TextLabelPadding = new System.Windows.Forms.Padding(0);
            
            // _ultraTextEditorPhone4
            _ultraTextEditorPhone4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                            | System.Windows.Forms.AnchorStyles.Left) 
                            | System.Windows.Forms.AnchorStyles.Right));
            _ultraTextEditorPhone4.Location = new System.Drawing.Point(39, 78);
            _ultraTextEditorPhone4.Name = "_ultraTextEditorPhone4";
            _ultraTextEditorPhone4.Size = new System.Drawing.Size(84, 21);
            _ultraTextEditorPhone4.TabIndex = 10;
            _ultraTextEditorPhone4.Leave += new System.EventHandler(this._ultraTextEditor_Leave);
            
            // _contextMenuButtonWithTableLayout4
            _contextMenuButtonWithTableLayout4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                            | System.Windows.Forms.AnchorStyles.Left) 
                            | System.Windows.Forms.AnchorStyles.Right));
            _contextMenuButtonWithTableLayout4.AutoSize = true;
            _contextMenuButtonWithTableLayout4.DropButtonDockStyle = System.Windows.Forms.DockStyle.None;
            _contextMenuButtonWithTableLayout4.Location = new System.Drawing.Point(0, 75);
            _contextMenuButtonWithTableLayout4.Margin = new System.Windows.Forms.Padding(0);
            _contextMenuButtonWithTableLayout4.Name = "_contextMenuButtonWithTableLayout4";
            _contextMenuButtonWithTableLayout4.Size = new System.Drawing.Size(36, 25);
            _contextMenuButtonWithTableLayout4.TabIndex = 9;
            _contextMenuButtonWithTableLayout4.TextLabelPadding = new System.Windows.Forms.Padding(0);
            
            // _ultraTextEditorExtension3
            _ultraTextEditorExtension3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                            | System.Windows.Forms.AnchorStyles.Left) 
                            | System.Windows.Forms.AnchorStyles.Right));
            _ultraTextEditorExtension3.Location = new System.Drawing.Point(129, 53);
            _ultraTextEditorExtension3.Name = "_ultraTextEditorExtension3";
            _ultraTextEditorExtension3.Size = new System.Drawing.Size(48, 21);
            _ultraTextEditorExtension3.TabIndex = 8;
            
            // _contextMenuButtonWithTableLayout3
            _contextMenuButtonWithTableLayout3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                            | System.Windows.Forms.AnchorStyles.Left) 
                            | System.Windows.Forms.AnchorStyles.Right));
            _contextMenuButtonWithTableLayout3.AutoSize = true;
            _contextMenuButtonWithTableLayout3.DropButtonDockStyle = System.Windows.Forms.DockStyle.None;
            _contextMenuButtonWithTableLayout3.Location = new System.Drawing.Point(0, 50);
            _contextMenuButtonWithTableLayout3.Margin = new System.Windows.Forms.Padding(0);
            _contextMenuButtonWithTableLayout3.Name = "_contextMenuButtonWithTableLayout3";
            _contextMenuButtonWithTableLayout3.Size = new System.Drawing.Size(36, 25);
            _contextMenuButtonWithTableLayout3.TabIndex = 6;
            _contextMenuButtonWithTableLayout3.TextLabelPadding = new System.Windows.Forms.Padding(0);
            
            // _ultraTextEditorPhone3
            _ultraTextEditorPhone3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                            | System.Windows.Forms.AnchorStyles.Left) 
                            | System.Windows.Forms.AnchorStyles.Right));
            _ultraTextEditorPhone3.Location = new System.Drawing.Point(39, 53);
            _ultraTextEditorPhone3.Name = "_ultraTextEditorPhone3";
            _ultraTextEditorPhone3.Size = new System.Drawing.Size(84, 21);
            _ultraTextEditorPhone3.TabIndex = 7;
            _ultraTextEditorPhone3.Leave += new System.EventHandler(this._ultraTextEditor_Leave);
            
            // _label1
            _label1.AddColon = false;
            _label1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                            | System.Windows.Forms.AnchorStyles.Left) 
                            | System.Windows.Forms.AnchorStyles.Right));
            _label1.AutoSize = true;
            _tableLayoutPanel.SetColumnSpan(_label1, 2);
            _label1.Location = new System.Drawing.Point(39, 100);
            _label1.Name = "_label1";
            _label1.Size = new System.Drawing.Size(138, 29);
            _label1.TabIndex = 13;
            _label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            
            // _ultraTextEditorExtension2
            _ultraTextEditorExtension2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                            | System.Windows.Forms.AnchorStyles.Left) 
                            | System.Windows.Forms.AnchorStyles.Right));
            _ultraTextEditorExtension2.Location = new System.Drawing.Point(129, 28);
            _ultraTextEditorExtension2.Name = "_ultraTextEditorExtension2";
            _ultraTextEditorExtension2.Size = new System.Drawing.Size(48, 21);
            _ultraTextEditorExtension2.TabIndex = 5;
            
            // _ultraTextEditorPhone1
            _ultraTextEditorPhone1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                            | System.Windows.Forms.AnchorStyles.Left) 
                            | System.Windows.Forms.AnchorStyles.Right));
            _ultraTextEditorPhone1.Location = new System.Drawing.Point(39, 3);
            _ultraTextEditorPhone1.Name = "_ultraTextEditorPhone1";
            _ultraTextEditorPhone1.Size = new System.Drawing.Size(84, 21);
            _ultraTextEditorPhone1.TabIndex = 1;
            _ultraTextEditorPhone1.Leave += new System.EventHandler(this._ultraTextEditor_Leave);
            
            // _ultraTextEditorPhone2
            _ultraTextEditorPhone2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                            | System.Windows.Forms.AnchorStyles.Left) 
                            | System.Windows.Forms.AnchorStyles.Right));
            _ultraTextEditorPhone2.Location = new System.Drawing.Point(39, 28);
            _ultraTextEditorPhone2.Name = "_ultraTextEditorPhone2";
            _ultraTextEditorPhone2.Size = new System.Drawing.Size(84, 21);
            _ultraTextEditorPhone2.TabIndex = 4;
            _ultraTextEditorPhone2.Leave += new System.EventHandler(this._ultraTextEditor_Leave);
            
            // _ultraTextEditorExtension1
            _ultraTextEditorExtension1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
                            | System.Windows.Forms.AnchorStyles.Left) 
                            | System.Windows.Forms.AnchorStyles.Right));
            _ultraTextEditorExtension1.Location = new System.Drawing.Point(129, 3);
            _ultraTextEditorExtension1.Name = "_ultraTextEditorExtension1";
            _ultraTextEditorExtension1.Size = new System.Drawing.Size(48, 21);
            _ultraTextEditorExtension1.TabIndex = 2;
            
            // ContactPhoneNumberControl
            Controls.Add(_panel1);
            Name = "ContactPhoneNumberControl";
            Size = new Size(193, 129);
            
            
            ((ISupportInitialize)(_contactPhoneErrorProvider)).EndInit();
            _panel1.ResumeLayout(false);
            _tableLayoutPanel.ResumeLayout(false);
            _tableLayoutPanel.PerformLayout();
            ((ISupportInitialize)(_ultraTextEditorExtension4)).EndInit();
            ((ISupportInitialize)(_ultraTextEditorPhone4)).EndInit();
            ((ISupportInitialize)(_ultraTextEditorExtension3)).EndInit();
            ((ISupportInitialize)(_ultraTextEditorPhone3)).EndInit();
            ((ISupportInitialize)(_ultraTextEditorExtension2)).EndInit();
            ((ISupportInitialize)(_ultraTextEditorPhone1)).EndInit();
            ((ISupportInitialize)(_ultraTextEditorPhone2)).EndInit();
            ((ISupportInitialize)(_ultraTextEditorExtension1)).EndInit();
            ResumeLayout(false);
        }
        #endregion
        
        #region Constructor and methods
        
        public ContactPhoneNumberControl()
        {
            SuspendLayout();
            
            // Required for Windows Form Designer support
            InitializeComponent();

            _primaryContactPhoneTypeContextMenuButton.Items = ContactPhoneNumber.PickerItems;

            _phoneLines[0] = new ContactPhoneNumber(_contextMenuButtonWithTableLayout1, _ultraTextEditorPhone1, _ultraTextEditorExtension1) { ContactPhoneTypeKey = 1, Index = 0 };
            _phoneLines[1] = new ContactPhoneNumber(_contextMenuButtonWithTableLayout2, _ultraTextEditorPhone2, _ultraTextEditorExtension2) { ContactPhoneTypeKey = 2, Index = 1 };
            _phoneLines[2] = new ContactPhoneNumber(_contextMenuButtonWithTableLayout3, _ultraTextEditorPhone3, _ultraTextEditorExtension3) { ContactPhoneTypeKey = 3, Index = 2 };
            _phoneLines[3] = new ContactPhoneNumber(_contextMenuButtonWithTableLayout4, _ultraTextEditorPhone4, _ultraTextEditorExtension4) { ContactPhoneTypeKey = 4, Index = 3 };
            _phoneLines[4] = new ContactPhoneNumber(new ContextMenuButtonWithTableLayout(), null,  null) { ContactPhoneTypeKey = 5, Index = 4 };
            _phoneLines[5] = new ContactPhoneNumber(new ContextMenuButtonWithTableLayout(), null,  null) { ContactPhoneTypeKey = 6, Index = 5 };
            _phoneLines[6] = new ContactPhoneNumber(new ContextMenuButtonWithTableLayout(), null,  null) { ContactPhoneTypeKey = 7, Index = 6 };
            
            // Handlers are attached only after all seven lines exist, because CreateControls walks
            // the whole array.
            CreateControls();
            
            ResumeLayout();
        }

        /// <summary>
        /// Reformats a phone editor's text when focus leaves it; wired only to the four phone
        /// editors, not to extensions. WinForms raises Leave before Validating, so
        /// HandleTextChanged stores the reformatted text.
        /// </summary>
        private void _ultraTextEditor_Leave(object sender, EventArgs e)
        {
            var textBox = (UltraTextEditor) sender;

            if (textBox.ReadOnly == false)
            {
                // A format chosen on this control overrides the firm-wide setting.
                var phoneNumberFormat = SelectedPhoneNumberFormat ?? FirmSettings.Instance.PhoneNumberFormat;

                var streText = textBox.Text;

                // The Phone column's Precision is passed along with the text and the chosen
                // format.
                textBox.Text = ContactPhone.GetFormattedNumber (streText, phoneNumberFormat, ContactPhoneEntity.Phone.Precision, null);
            }
        }
        #endregion

        #region Public Members
        #region Public Event Handlers
        /// <summary>
        /// Raised only from the primary picker's TextChanged, and not while _intializing is set.
        /// </summary>
        public event EventHandler ValueChanged;
        #endregion

        #region Public Properties
        /// <summary>
        /// Setting reloads the editors at once; this has no effect while Datasource is null.
        /// </summary>
        public DataRowView Contact
        {
            get { return _contactRow; }
            set
            {
                _contactRow = value;
                InitializeData(null);
            }
        }

        /// <summary>
        /// Setting checks for the three required tables and throws if one is missing; it does not
        /// reload the editors.
        /// </summary>
        public DataSet Datasource
        {
            get { return _datasource; }
            set
            {
                _datasource = value;
                ValidateDatasource();
            }
        }

        /// <summary>
        /// Null means the firm's phone number format is used when a phone editor loses focus.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedPhoneNumberFormat { get; set; }

        /// <summary>
        /// Applies the flag to the primary picker and to each phone and extension editor that
        /// exists; setting the same value again does nothing.
        /// </summary>
        [DefaultValue(false)]
        [Category("Behavior")]
        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                if (_readOnly != value)
                {
                    _readOnly = value;

                    _primaryContactPhoneTypeContextMenuButton.Enabled = !value;

                    foreach (var phoneline in _phoneLines)
                    {
                        if (phoneline.Phone != null)
                        {
                            phoneline.Phone.ReadOnly = value;
                        }
                        if (phoneline.Extension != null)
                        {
                            phoneline.Extension.ReadOnly = value;
                        }
                    }

                    // When editing is switched back on with data present, the current line order
                    // and primary type are written to the contact row and the display reloads.
                    if (_datasource != null && _readOnly == false)
                    {
                        UpdatePhonePosition();
                    }
                }
            }
        }

        /// <summary>
        /// Checks the error messages set on the editors through the error provider.
        /// </summary>
        public bool HasErrors
        {
            get { return _contactPhoneErrorProvider.CheckForErrors(this); }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Expects a Contact_Phone table in dataSet for its captions; layout is suspended so
        /// caption and picker changes are laid out once.
        /// </summary>
        public void PerformTranslation(DataSet dataSet)
        {
            _tableLayoutPanel.SuspendLayout();

            var culture = Formatter.CurrentUICulture;

            var contactPhone = dataSet.Tables["Contact_Phone"];
            DesktopEntityExtensions.SetCaptions(culture, contactPhone, ContactEntity.Instance);

            foreach (var p in _phoneLines)
            {
                p.PerformTranslation();
            }

            // Font style is altered once the Picker Items change...
            _primaryContactPhoneTypeContextMenuButton.Items = ContactPhoneNumber.PickerItems;
            // Gives the first picker a minimum size based on the picker items.
            _contextMenuButtonWithTableLayout1.SetMinimumSize(ContactPhoneNumber.PickerItems);

            _label1.Text = SetupStrings.ContactSetup_PrimaryPhoneNumberLabelText;

            _tableLayoutPanel.ResumeLayout();
        }

        /// <summary>
        /// Reloads order, primary type and values from the current contact row, replacing any order
        /// kept only in memory.
        /// </summary>
        public void RefreshData()
        {
            InitializeData(null);
        }
        #endregion
        
        #region Private Methods
        /// <summary>
        /// Fills all seven lines from the data. A null displayOrder reloads order and primary type
        /// from the contact row, or uses the default without a usable row; a non-null one leaves
        /// _displayOrder as it is, since the loop always reads the field. Each line then takes the
        /// type key of its slot and its editors show the matching child row or are cleared.
        /// </summary>
        private void InitializeData(int[] displayOrder)
        {
            _intializing = true;

            if (_datasource != null)
            {
                if (displayOrder == null)
                {
                    // Load display order from this Contact data...

                    if (_contactRow != null
                        && _contactRow.Row.RowState != DataRowState.Detached
                        && _contactRow.Row.RowState != DataRowState.Deleted)
                    {
                        var curRow = _contactRow.Row;

                        if (curRow != null)
                        {
                            var cursel = (int)curRow["primary__contact_phone_type_KEY"];
                            // Type keys start at 1 and picker indices at 0, so key 3 selects index
                            // 2.
                            _primaryContactPhoneTypeContextMenuButton.SetIndexCore(cursel - 1);

                            var phonePosition = (string) curRow["phone_position"];
                            // An empty phone_position falls back to the default order inside
                            // SetDisplayOrder.
                            SetDisplayOrder(phonePosition, _displayOrder);
                        }
                    }
                    else
                    {
                        // Without a usable contact the default order is used.
                        SetDisplayOrder(string.Empty, _displayOrder);
                    }
                }

                for (var i = 0; i < _displayOrder.Length; ++i)
                {
                    var phoneTypeKey = _displayOrder[i];

                    var phoneLine = _phoneLines[i];
                    phoneLine.ContactPhoneTypeKey = phoneTypeKey;

                    //  Highlight the current 'primary' phone type picker
                    if (phoneLine.Picker != null)
                    {
                        // Fonts are reset on every pass, so a line that stops being primary loses
                        // its bold.
                        if (phoneLine.Picker.Index == _primaryContactPhoneTypeContextMenuButton.Index)
                        {
                            phoneLine.Picker.Font = new Font(phoneLine.Picker.Font, FontStyle.Bold);
                        }
                        else
                        {
                            phoneLine.Picker.Font = new Font(phoneLine.Picker.Font, FontStyle.Regular);
                        }
                    }

                    var phoneNumber = GetContactPhoneRow(phoneTypeKey);

                    if (phoneNumber == null)
                    {
                        if (phoneLine.Picker != null && phoneLine.Extension != null)
                        {
                            phoneLine.Phone.Text = string.Empty;
                            phoneLine.Extension.Text = string.Empty;

                            _contactPhoneErrorProvider.SetError(phoneLine.Extension,
                                                                string.Empty);
                            _contactPhoneErrorProvider.SetError(phoneLine.Phone,
                                                                string.Empty);
                        }
                    }
                    else
                    {
                        if (phoneLine.Picker != null && phoneLine.Extension != null)
                        {
                            // Column errors left on the row by HandleTextChanged are shown again
                            // on the editors after each reload.
                            phoneLine.Phone.Text = (string) phoneNumber[(string) ContactPhoneEntity.Phone];
                            phoneLine.Extension.Text = (string) phoneNumber[(string) ContactPhoneEntity.Extension];

                            _contactPhoneErrorProvider.SetError(phoneLine.Phone,
                                                                phoneNumber.GetColumnError((string) ContactPhoneEntity.Phone));

                            _contactPhoneErrorProvider.SetError(phoneLine.Extension,
                                                                phoneNumber.GetColumnError((string) ContactPhoneEntity.Extension));
                        }
                    }
                }
            }
            // Cleared at the end so later edits and picker changes are handled again.
            _intializing = false;
        }

        /// <summary>
        /// Fills displayOrder in place from phonePosition, using ';' as delimiter; null or empty
        /// text uses DefaultPhonePositions instead.
        /// </summary>
        private static void SetDisplayOrder(string phonePosition, int[] displayOrder)
        {
            if (String.IsNullOrEmpty(phonePosition))
            {
                phonePosition = DefaultPhonePositions;
            }
            
            StringTools.StringToIntArray(phonePosition, ";", displayOrder);
        }
        
        /// <summary>
        /// Linear search over the contact's child rows; the first row with the given type key wins,
        /// and null means none matched.
        /// </summary>
        private DataRow GetContactPhoneRow(int phoneTypeKey)
        {
            foreach (var row in GetContactPhoneRows())
            {
                if ((int) row[(string) ContactPhoneEntity.ContactPhoneTypeKey] == phoneTypeKey ) 
                    return row;
            }

            // Returns Null when there is no matching row
            return null;
        }

        /// <summary>
        /// Uses the FK_Contact_Phone__Contact relation, so the dataset must define it; an empty
        /// array is returned for a missing, detached or deleted contact.
        /// </summary>
        private DataRow[] GetContactPhoneRows()
        {
            if (_contactRow == null
                || _contactRow.Row.RowState == DataRowState.Detached
                || _contactRow.Row.RowState == DataRowState.Deleted)
            {
                return new DataRow[] {};
            }

            return _contactRow.Row.GetChildRows ("FK_Contact_Phone__Contact");
        }

        /// <summary>
        /// Writes the current line order and primary type back and reloads. Example: keys
        /// 1,4,2,5,6,3,7 build "1;4;2;5;6;3;7;", which equals the default and is therefore stored
        /// as empty text.
        /// </summary>
        private void UpdatePhonePosition()
        {
            if (_intializing == false)
            {
                var phonePosition = string.Empty;
                const string delimiter = ";";

                // An Index of -1 yields 0, which the later check leaves unwritten.
                var primaryPhoneKey = _primaryContactPhoneTypeContextMenuButton.Index + 1;

                // Setup the positions according to where the lines have been swapped
                foreach (var phoneline in _phoneLines)
                {
                    phonePosition += phoneline.ContactPhoneTypeKey.ToString(CultureInfo.InvariantCulture) + delimiter;
                }

                // Defaults relates to 0 so we must clear out
                if (phonePosition == DefaultPhonePositions)
                {
                    phonePosition = string.Empty;
                }

                // Editable with a live contact row: values go to the row and the display reloads
                // from it. Otherwise the order is kept only in _displayOrder.
                if (_readOnly == false
                    && _contactRow != null
                    && _contactRow.Row.RowState != DataRowState.Detached
                    && _contactRow.Row.RowState != DataRowState.Deleted)
                {
                    var curRow = _contactRow.Row;

                    // Update existing control, re-arrange
                    var curPhonePosition = (string)curRow["phone_position"];
                    // Both sides are normalised so a stored default string and empty text compare
                    // equal.
                    if (curPhonePosition == DefaultPhonePositions)
                    {
                        curPhonePosition = string.Empty;
                    }

                    // Writing only on a difference avoids touching the row when nothing moved.
                    if (curPhonePosition != phonePosition)
                    {
                        curRow["phone_position"] = phonePosition;
                    }
                    if (primaryPhoneKey != 0 && (int) curRow["primary__contact_phone_type_KEY"] != primaryPhoneKey)
                    {
                        curRow["primary__contact_phone_type_KEY"] = primaryPhoneKey;
                    }

                    InitializeData(null);
                }
                else
                {
                    // Read-only or without a contact: the order string, empty for the default, is
                    // parsed back into _displayOrder and shown.
                    SetDisplayOrder(phonePosition, _displayOrder);
                    InitializeData(_displayOrder);
                }
            }
        }

        /// <summary>
        /// Checks only that the tables are present, not their columns or relations; a null
        /// datasource passes.
        /// </summary>
        private void ValidateDatasource()
        {
            if (_datasource != null)
            {
                if ((_datasource.Tables.Contains("Contact") == false)
                    || (_datasource.Tables.Contains("Contact_Phone") == false)
                    || (_datasource.Tables.Contains("Contact_Phone_Type") == false))
                {
                    throw new Exception("The datasource does not contain one of the required tables for the display.");
                }
            }
        }

        private void CreateControls()
        {
            //
            // link events
            //
            var contactTypeKeyChangedHandler = new EventHandler(HandleContactTypeKeyChanged);
            var textChangedHandler = new CancelEventHandler(HandleTextChanged);
            var initializeContextMenuHandler = new InitializeContextMenuEventHandler(HandleInitializeContextMenu);

            for (var i = 0; i < _phoneLines.Length; ++i)
            {
                if (_phoneLines[i].Phone != null)
                {
                    _phoneLines[i].Picker.TextChanged += contactTypeKeyChangedHandler;
                    _phoneLines[i].Picker.InitializeContextMenu += initializeContextMenuHandler;

                    _phoneLines[i].Phone.Validating += textChangedHandler;
                    _phoneLines[i].Extension.Validating += textChangedHandler;
                }
            }
            // The primary picker also triggers UpdatePhonePosition, which stores its Index plus
            // one as the primary key.
            _primaryContactPhoneTypeContextMenuButton.TextChanged += contactTypeKeyChangedHandler;
            _primaryContactPhoneTypeContextMenuButton.InitializeContextMenu += initializeContextMenuHandler;
        }
    
        /// <summary>
        /// Commits one editor's text to its Contact_Phone row when the editor validates. It never
        /// cancels validation; a failed assignment is stored as a column error on the row instead.
        /// </summary>
        private void HandleTextChanged(object sender, CancelEventArgs e)
        {
            if (_intializing == false)
            {
                var newItem = false;
                DataRow childRow;

                // find the source phone number row
                ContactPhoneNumber pn = null;

                var source = sender as UltraTextEditor;

                if (source != null)
                {
                    foreach (var phoneline in _phoneLines)
                    {
                        // The first line owning the editor as phone or extension is taken.
                        if (phoneline.Phone == source || phoneline.Extension == source)
                        {
                            pn = phoneline;
                            break;
                        }
                    }
                }

                if (pn != null)
                {
                    //
                    // update the number or create a new one if needed
                    //
                    childRow = GetContactPhoneRow(pn.ContactPhoneTypeKey);

                    // A new row is made only for non-empty text and a known contact; clearing a
                    // field that has no row does nothing.
                    if (childRow == null && source.Text.Length > 0 && _contactRow != null)
                    {
                        newItem = true;

                        childRow = Datasource.Tables["Contact_Phone"].NewRow();
                        childRow[(string) ContactPhoneEntity.ContactPhoneTypeKey] = pn.ContactPhoneTypeKey;
                        childRow[(string) ContactPhoneEntity.ContactKey] = _contactRow["contact_KEY"];
                    }

                    if (childRow != null)
                    {
                        var changed = false;

                        if (source == pn.Phone && (string)childRow[(string) ContactPhoneEntity.Phone] != source.Text)
                        {
                            changed = true;

                            // The old error is cleared first so a successful assignment leaves
                            // none.
                            childRow.SetColumnError((string) ContactPhoneEntity.Phone, "");
                            try
                            {
                                childRow[(string) ContactPhoneEntity.Phone] = source.Text;
                            }
                            catch (Exception ex)
                            {
                                // The message stays on the row and appears on the editor through
                                // the reload below.
                                childRow.SetColumnError((string) ContactPhoneEntity.Phone, ex.Message);
                            }
                        }
                        else if (source == pn.Extension && (string)childRow[(string) ContactPhoneEntity.Extension] != source.Text)
                        {
                            changed = true;

                            childRow.SetColumnError((string) ContactPhoneEntity.Extension, "");
                            try
                            {
                                childRow[(string) ContactPhoneEntity.Extension] = source.Text;
                            }
                            catch (Exception ex)
                            {
                                childRow.SetColumnError((string) ContactPhoneEntity.Extension, ex.Message);
                            }
                        }


                        if (newItem)
                        {
                            // The new row joins the table after its type key, contact key and
                            // edited value are set.
                            Datasource.Tables["Contact_Phone"].Rows.Add(childRow);
                        }

                        if (changed || newItem)
                        {
                            // Reloads with the current order so editors and error icons match the
                            // row.
                            InitializeData(_displayOrder);
                        }
                    }
                }
            }
        }
    
        /// <summary>
        /// Runs for the four line pickers and for the primary picker.
        /// </summary>
        private void HandleContactTypeKeyChanged(object sender, EventArgs e)
        {
            UpdatePhonePosition();
        }

        /// <summary>
        /// Prepares a picker's menu: the item whose text matches the primary picker becomes the
        /// default item, and each type with a non-empty phone or extension is checked. Menu item i
        /// stands for type key i plus one.
        /// </summary>
        private void HandleInitializeContextMenu(object sender, InitializeContextMenuEventArgs e)
        {
            foreach (MenuItem mi in e.ContextMenu.MenuItems)
            {
                mi.Checked = false;
                mi.DefaultItem = _primaryContactPhoneTypeContextMenuButton.Text == mi.Text;
            }

            //
            // check all items that have values
            //
            foreach (var childRow in GetContactPhoneRows())
            {
                var pnType = (int) childRow[(string) ContactPhoneEntity.ContactPhoneTypeKey];

                // Rows whose phone and extension are both empty leave their item unchecked.
                if (((string) childRow[(string) ContactPhoneEntity.Phone]).Length > 0 || ((string) childRow[(string) ContactPhoneEntity.Extension]).Length > 0)
                    e.ContextMenu.MenuItems[pnType - 1].Checked = true;
            }
        }

        /// <summary>
        /// Forwards to ValueChanged subscribers with the original sender; wired only to the primary
        /// picker's TextChanged.
        /// </summary>
        private void Control_ValueChanged(object sender, EventArgs e)
        {
            if (_intializing == false)
            {
                if (ValueChanged != null)
                {
                    ValueChanged.Invoke(sender, e);
                }
            }
        }
        #endregion
        #endregion
    }
}
