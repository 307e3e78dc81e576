/*
 * Lets the user pick an external solution type and then either a file path or completion and
 * extension events for it, and writes the choices into a hashtable under keys passed to the
 * constructor. Choosing a type runs OnSolutionTypeNameChanged, which reloads both event lists
 * through GetCompletionEvents, puts a grey placeholder back in all four boxes and reshows the
 * panels through UpdateSolutionPanels. Four user-changed flags record whether each box still holds
 * its placeholder: TextChanged sets them, the Reset methods clear them, and SaveValues writes a
 * typed value only when its flag is set. Data binding happens once, in OnLoad, and not in design
 * mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Presentation.ActiveTimers;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;

namespace TelveTro.Practice.Presentation
{
    public class SolutionControl : UserControl, IMultiEditControl, ITranslator
    {
        /// <summary>
        /// Shares its location with pathPanel; UpdateSolutionPanels shows one or the other.
        /// </summary>
        private Panel completionEventPanel;
        private Panel pathPanel;
        private SingleValueControl solutionTypeNameCombo;
        private TextValueControl filePathText;
        private CommonPreferenceCombo completionEventCombo;
        /// <summary>
        /// Its visibility and its saved value both depend on extensionEventKey being non-empty.
        /// </summary>
        private CommonPreferenceCombo _extensionEventCombo;
        private TextValueControl solutionPathText;
        private Button browseButton;
        private OpenFileDialog targetOpenFileDialog;

        /// <summary>
        /// These four keys name the hashtable entries that SaveValues adds. They are set only by
        /// the four-argument constructor; with the parameterless one they stay null.
        /// </summary>
        private readonly string solutionPathKey;
        private readonly string filePathKey;
        private readonly string completionEventKey;
        private readonly string extensionEventKey;

        /// <summary>
        /// Each flag is false while its box shows the grey placeholder and true once its text has
        /// changed after that. SaveValues and the Enter and KeyPress handlers rely on it.
        /// </summary>
        private bool _userChangedFilePath;
        private bool _userChangedSolutionPath;
        private bool _userChangedCompletionEvent;
        private bool _userChangedExtensionEvent;

        /// <summary>
        /// Key applied to solutionTypeNameCombo in OnLoad, so a value set before loading is not
        /// lost.
        /// </summary>
        private string _solutionTypeName = "Other";

        public SolutionControl()
        {
            InitializeComponent();
            filePathText.Text = string.Empty;
            // Caps typed event names at the schema precision of their columns, so a saved value
            // fits the field.
            completionEventCombo.MaxLength = ProjectEntity.CompletionEvent.Precision;
            _extensionEventCombo.MaxLength = ProjectEntity.ExtensionEvent.Precision;
        }

        /// <summary>
        /// extensionEventKey may be null or empty. In that case the extension combo is never shown
        /// and nothing is saved for extension events.
        /// </summary>
        public SolutionControl(string solutionKey, string targetKey, string completionEventKey, [CanBeNull] string extensionEventKey)
            : this()
        {
            solutionPathKey = solutionKey;
            filePathKey = targetKey;
            this.completionEventKey = completionEventKey;
            this.extensionEventKey = extensionEventKey;
        }

        #region Properties
        [Browsable(true)]
        public string SolutionTypeName
        {
            get { return _solutionTypeName; }
            set
            {
                // An unchanged value returns early, so the event lists are not queried again and
                // the user's typing is kept.
                if (value != _solutionTypeName)
                {
                    _solutionTypeName = value;
                    solutionTypeNameCombo.Value = value;
                    OnSolutionTypeNameChanged();
                }
            }
        }

        /// <summary>
        /// The order matters here. The event lists are bound first, so that binding cannot
        /// overwrite the placeholders; then the boxes are reset, which clears the user-changed
        /// flags, and the panels follow the new key.
        /// </summary>
        private void OnSolutionTypeNameChanged()
        {
            var events = GetCompletionEvents(SelectedSolutionKey);

            completionEventCombo.DataSource = events.Item1;
            _extensionEventCombo.DataSource = events.Item2;

            InitializeTextBoxes();
            UpdateSolutionPanels();
        }

        private void UpdateSolutionPanels()
        {
            // Three cases. If the type supports neither a file path nor user-defined events, the
            // event panel shows with its combo disabled. If it supports user-defined events, the
            // event panel shows. Otherwise the path panel shows, holding filePathText, or
            // solutionPathText for the Other type.
            var selectedSolutionKey = SelectedSolutionKey;
            var supportsUserDefinedEvents = ExternalProcesses.SupportsUserDefinedEvents(selectedSolutionKey);
            var supportsFilePath = ExternalProcesses.SupportsFilePath(selectedSolutionKey);
            var supportsExtensionEvents = !string.IsNullOrEmpty(extensionEventKey) && ExternalProcesses.SupportExtendingProjects(selectedSolutionKey);

            if (!supportsFilePath && !supportsUserDefinedEvents)
            {
                pathPanel.Visible = false;
                completionEventPanel.Visible = true;
                completionEventCombo.Enabled = false;
            }
            else
            {
                pathPanel.Visible = !supportsUserDefinedEvents;
                completionEventPanel.Visible = supportsUserDefinedEvents;
                completionEventCombo.Enabled = supportsUserDefinedEvents;
                var isOtherSolution = ExternalProcesses.IsOther(selectedSolutionKey);

                filePathText.Visible = !isOtherSolution;
                solutionPathText.Visible = isOtherSolution;
            }

            _extensionEventCombo.Visible = supportsExtensionEvents;
        }

        /// <summary>
        /// Returns true in every case. Hashtable.Add throws if a key is already present, so ht must
        /// not already hold any of these keys. When the key pairs overlap, as when
        /// completionEventKey equals filePathKey, a single call adds it twice.
        /// </summary>
        public bool SaveValues(Hashtable ht)
        {
            var selectedSolutionKey = SelectedSolutionKey;
            var supportsUserDefinedEvents = ExternalProcesses.SupportsUserDefinedEvents(selectedSolutionKey);
            var supportsFilePath = ExternalProcesses.SupportsFilePath(selectedSolutionKey);
            var isOtherSolution = ExternalProcesses.IsOther(selectedSolutionKey);
            var supportsExtensionEvents = !string.IsNullOrEmpty(extensionEventKey) && ExternalProcesses.SupportExtendingProjects(selectedSolutionKey);

            ht.Add(solutionPathKey, selectedSolutionKey);

            // In the file-path case both event keys are written as empty strings, and the path is
            // written only when typed. In the other case filePathKey is written empty and each
            // event is written only when typed. Placeholder text is never saved.
            if (supportsFilePath)
            {
                // Only the box that was visible counts. For the Other type a change in
                // solutionPathText is saved, and for any other type a change in filePathText; the
                // trimmed text is stored.
                if (isOtherSolution && _userChangedSolutionPath || (!isOtherSolution && _userChangedFilePath))
                {
                    string filepath = isOtherSolution ? solutionPathText.Text : filePathText.Text;
                    ht.Add(filePathKey, filepath.Trim());
                }

                ht.Add(completionEventKey, string.Empty);
                if (!string.IsNullOrEmpty(extensionEventKey))
                {
                    ht.Add(extensionEventKey, string.Empty);
                }
            }
            else
            {
                if (supportsUserDefinedEvents && _userChangedCompletionEvent)
                {
                    ht.Add(completionEventKey, completionEventCombo.Text.Trim());
                }

                if (supportsExtensionEvents && _userChangedExtensionEvent)
                {
                    ht.Add(extensionEventKey, _extensionEventCombo.Text.Trim());
                }

                ht.Add(filePathKey, string.Empty);
            }

            return true;
        }

        [NotNull]
        private string SelectedSolutionKey
        {
            // A null or non-string value gives an empty key instead of null, so the
            // ExternalProcesses checks always get a string.
            get { return solutionTypeNameCombo.Value as string ?? string.Empty; }
        }
        #endregion

        /// <summary>
        /// Returns two tables, completion events and extension events. For one fixed application
        /// description the lists are built from every external process that supports each feature;
        /// for any other description both lists hold just that description.
        /// </summary>
        public static Tuple<DataTable, DataTable> GetCompletionEvents(string integrationApplicationDescription)
        {
            var completionEventApps = new List<Expression>();
            var extendedEventApps = new List<Expression>();

            if (integrationApplicationDescription == "UltraTax CS")
            {
                foreach (var item in ExternalProcessFactory.GetExternalProcesses(false, null))
                {
                    if (ExternalProcesses.SupportsUserDefinedEvents(item.Key))
                    {
                        completionEventApps.Add(item.Key);
                    }

                    if (ExternalProcesses.SupportExtendingProjects(item.Key))
                    {
                        extendedEventApps.Add(item.Key);
                    }
                }
            }
            else
            {
                completionEventApps.Add(integrationApplicationDescription);
                extendedEventApps.Add(integrationApplicationDescription);
            }

            // For a list of application descriptions, selects status events whose type key equals
            // 2 and whose integration application has one of those descriptions. The result is
            // distinct by Description, which both combos use for display and value.
            Func<List<Expression>, Expression> func = list => Entities.StatusEvent
                .Restrict(Fields.StatusEventTypeKey == Expression.Constant(2) & Fields.IntegrationApplicationKey.In(Entities.IntegrationApplication.Restrict(Fields.Description.In(list)).DropAllBut(Fields.IntegrationApplicationKey)))
                .Distinct(Fields.Description);

            // Both queries go to the data service in one call. The tables are then read back by
            // the same names given to the TableQuery objects.
            var query = ServiceManager.CurrentDataService.QueryTables(new[] { new TableQuery("CompletionEventTable", func(completionEventApps), Array.Empty<OrderingListElement>()), new TableQuery("ExtensionEventTable", func(extendedEventApps), Array.Empty<OrderingListElement>()) });
            return Tuple.Create(query.Tables["CompletionEventTable"], query.Tables["ExtensionEventTable"]);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // Keeps the dropdown column as wide as each combo after every layout pass.
            completionEventCombo.DisplayLayout.Override.DefaultColWidth = completionEventCombo.Size.Width;
            _extensionEventCombo.DisplayLayout.Override.DefaultColWidth = _extensionEventCombo.Size.Width;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // The null DataSource check keeps the binding from running more than once. DesignMode
            // skips the external-process lookup and the data-service query while the control is
            // hosted in the designer.
            if (!DesignMode && solutionTypeNameCombo.DataSource == null)
            {
                solutionTypeNameCombo.DataSource = ExternalProcessFactory.GetExternalProcesses(false, null);
                solutionTypeNameCombo.OnTheFlyStrings = new SolutionOnTheFlyStrings();
                solutionTypeNameCombo.DisplayMember = @"DisplayName";
                solutionTypeNameCombo.ValueMember = @"Key";
                solutionTypeNameCombo.RequireValidEntry = true;
                solutionTypeNameCombo.AllowPopupMenu = false;
                var solutionTypeBand = solutionTypeNameCombo.DisplayLayout.Bands[0];
                // Only DisplayName is shown; Key is hidden but still supplies Value.
                solutionTypeBand.Columns["Key"].Hidden = true;
                solutionTypeBand.ColHeadersVisible = false;
                solutionTypeNameCombo.Value = _solutionTypeName;

                // The first load sets display and value members as well; OnSolutionTypeNameChanged
                // replaces only the DataSource on later changes.
                var events = GetCompletionEvents(_solutionTypeName);

                completionEventCombo.DataSource = events.Item1;
                completionEventCombo.DisplayMember = StatusEventEntity.Description;
                completionEventCombo.ValueMember = StatusEventEntity.Description;

                _extensionEventCombo.DataSource = events.Item2;
                _extensionEventCombo.DisplayMember = StatusEventEntity.Description;
                _extensionEventCombo.ValueMember = StatusEventEntity.Description;

                InitializeTextBoxes();
                UpdateSolutionPanels();
            }
        }

        protected override Size DefaultSize
        {
            get { return new Size(base.DefaultSize.Width, 51); }
        }

        private void solutionTypeNameCombo_TextChanged(object sender, EventArgs e)
        {
            // Before binding, the combo's value is not a valid key, so the stored name is kept as
            // it is.
            if (solutionTypeNameCombo.DataSource != null)
            {
                _solutionTypeName = SelectedSolutionKey;
            }

            OnSolutionTypeNameChanged();
        }

        private void browseButton_Click(object sender, EventArgs e)
        {
            DialogResult results = targetOpenFileDialog.ShowDialog(this);
            if (results == DialogResult.OK)
            {
                var isOtherSolution = ExternalProcesses.IsOther(SelectedSolutionKey);

                // The chosen file goes into whichever path box the current type shows, and it is
                // drawn in normal text colour. Its TextChanged handler then marks it user-changed,
                // so SaveValues will store it.
                if (!isOtherSolution)
                {
                    filePathText.Text = targetOpenFileDialog.FileName;
                    filePathText.Appearance.ForeColor = SystemColors.ControlText;
                }
                else
                {
                    solutionPathText.Text = targetOpenFileDialog.FileName;
                    solutionPathText.Appearance.ForeColor = SystemColors.ControlText;
                }
            }
        }

        private void completionEventCombo_TextChanged(object sender, EventArgs e)
        {
            // Also fires when a Reset method writes the placeholder; the Reset method then clears
            // the flag and greys the text again.
            _userChangedCompletionEvent = true;
            completionEventCombo.Appearance.ForeColor = SystemColors.ControlText;
        }

        private void extensionEventCombo_TextChanged(object sender, EventArgs e)
        {
            _userChangedExtensionEvent = true;
            _extensionEventCombo.Appearance.ForeColor = SystemColors.ControlText;
        }

        private void filePathText_TextChanged(object sender, EventArgs e)
        {
            _userChangedFilePath = true;
            filePathText.Appearance.ForeColor = SystemColors.ControlText;
        }

        private void solutionPathText_TextChanged(object sender, EventArgs e)
        {
            _userChangedSolutionPath = true;
            solutionPathText.Appearance.ForeColor = SystemColors.ControlText;
        }

        private void completionEventCombo_Enter(object sender, EventArgs e)
        {
            // On entering a box that still holds its placeholder, all of its text is selected so
            // that typing replaces it; text the user has typed is left alone.
            if (_userChangedCompletionEvent)
            {
                return;
            }

            completionEventCombo.Textbox.SelectionStart = 0;
            completionEventCombo.Textbox.SelectionLength = completionEventCombo.Text.Length;
            completionEventCombo.Select();
        }

        private void extensionEventCombo_Enter(object sender, EventArgs e)
        {
            if (_userChangedExtensionEvent)
            {
                return;
            }

            _extensionEventCombo.Textbox.SelectionStart = 0;
            _extensionEventCombo.Textbox.SelectionLength = _extensionEventCombo.Text.Length;
            _extensionEventCombo.Select();
        }

        private void filePathText_AfterEnterEditMode(object sender, EventArgs e)
        {
            if (_userChangedFilePath)
            {
                return;
            }

            filePathText.SelectionStart = 0;
            filePathText.SelectionLength = filePathText.Text.Length;
            filePathText.Select();
        }

        private void solutionPathText_AfterEnterEditMode(object sender, System.EventArgs e)
        {
            if (_userChangedSolutionPath)
            {
                return;
            }

            solutionPathText.SelectionStart = 0;
            solutionPathText.SelectionLength = solutionPathText.Text.Length;
            solutionPathText.Select();
        }

        private void InitializeTextBoxes()
        {
            // Each Reset sets Text before it sets the colour and the flag. That order matters:
            // writing Text fires TextChanged, which makes the text black and sets the flag, and
            // the next two lines undo both.
            ResetFilePathText();
            ResetCompletionEventCombo();
            ResetExtensionEventCombo();
            ResetSolutionPathText();
        }

        private void ResetCompletionEventCombo()
        {
            completionEventCombo.Text = PresentationStrings.SolutionControl_EnterCompletionEventNullText;
            completionEventCombo.Appearance.ForeColor = Color.DarkGray;
            _userChangedCompletionEvent = false;
        }

        private void ResetExtensionEventCombo()
        {
            _extensionEventCombo.Text = PresentationStrings.SolutionControl__EnterExtensionEventNullText;
            _extensionEventCombo.Appearance.ForeColor = Color.DarkGray;
            _userChangedExtensionEvent = false;
        }

        private void ResetSolutionPathText()
        {
            solutionPathText.Text = PresentationStrings.SolutionControl__EnterSolutionPathNullText;
            solutionPathText.Appearance.ForeColor = Color.DarkGray;
            _userChangedSolutionPath = false;
        }

        private void ResetFilePathText()
        {
            filePathText.Text = PresentationStrings.SolutionControl__EnterFilePathNullText;
            filePathText.Appearance.ForeColor = Color.DarkGray;
            _userChangedFilePath = false;
        }

        private void completionEventCombo_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The first keypress on a placeholder clears it, so the typed character starts a fresh
            // value. The TextChanged that follows then sets the flag.
            if (!_userChangedCompletionEvent)
            {
                completionEventCombo.Textbox.Clear();
                completionEventCombo.Appearance.ForeColor = SystemColors.ControlText;
            }
        }

        private void extensionEventCombo_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!_userChangedExtensionEvent)
            {
                _extensionEventCombo.Textbox.Clear();
                _extensionEventCombo.Appearance.ForeColor = SystemColors.ControlText;
            }
        }

        private void filePathText_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!_userChangedFilePath)
            {
                filePathText.Clear();
                filePathText.Appearance.ForeColor = SystemColors.ControlText;
            }
        }

        private void solutionPathText_KeyPress(object sender, KeyPressEventArgs e)
        {
            if (!_userChangedSolutionPath)
            {
                solutionPathText.Clear();
                solutionPathText.Appearance.ForeColor = SystemColors.ControlText;
            }
        }

        /// <summary>
        /// Gives the browse button its label and the file dialog its filter and title from the
        /// string resources.
        /// </summary>
        public void PerformTranslation()
        {
            browseButton.Text = Resources.Strings.Ellipsis;
            targetOpenFileDialog.Filter = Resources.Strings.SolutionControl_TargetOpenFileDialogFilter;
            targetOpenFileDialog.Title = PresentationStrings.SolutionControl_TargetOpenFileDialogTitle;
        }

        /// <summary>
        /// Builds the child controls and wires their events. Both path text boxes sit at the same
        /// spot in pathPanel, with the browse button docked right, and completionEventPanel
        /// overlaps pathPanel. UpdateSolutionPanels decides which of these is visible.
        /// </summary>
        private void InitializeComponent()
        {
            this.solutionTypeNameCombo = new SingleValueControl();
            this.filePathText = new TextValueControl(null);
            this.completionEventCombo = new CommonPreferenceCombo();
            this.browseButton = new Button();
            this.pathPanel = new Panel();
            this.solutionPathText = new TextValueControl(null);
            this.completionEventPanel = new Panel();
            this.targetOpenFileDialog = new OpenFileDialog();
            this._extensionEventCombo = new CommonPreferenceCombo();
            ((ISupportInitialize)(this.solutionTypeNameCombo)).BeginInit();
            ((ISupportInitialize)(this.filePathText)).BeginInit();
            ((ISupportInitialize)(this.completionEventCombo)).BeginInit();
            this.pathPanel.SuspendLayout();
            ((ISupportInitialize)(this.solutionPathText)).BeginInit();
            this.completionEventPanel.SuspendLayout();
            ((ISupportInitialize)(this._extensionEventCombo)).BeginInit();
            this.SuspendLayout();
            // 
            // solutionTypeNameCombo
            // 
            this.solutionTypeNameCombo.AllowEdit = false;
            this.solutionTypeNameCombo.AllowPopupMenu = false;
            this.solutionTypeNameCombo.CharacterCasing = CharacterCasing.Normal;
            this.solutionTypeNameCombo.Dock = DockStyle.Top;
            this.solutionTypeNameCombo.KeyName = null;
            this.solutionTypeNameCombo.Location = new Point(0, 0);
            this.solutionTypeNameCombo.Name = "solutionTypeNameCombo";
            this.solutionTypeNameCombo.Size = new Size(298, 22);
            this.solutionTypeNameCombo.TabIndex = 0;
            this.solutionTypeNameCombo.TextChanged += new EventHandler(this.solutionTypeNameCombo_TextChanged);
            // 
            // filePathText
            // 
            this.filePathText.AllowNull = true;
            this.filePathText.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.filePathText.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.filePathText.KeyName = null;
            this.filePathText.Location = new Point(0, 0);
            this.filePathText.Name = "filePathText";
            this.filePathText.Nullable = false;
            this.filePathText.Size = new Size(267, 21);
            this.filePathText.TabIndex = 0;
            this.filePathText.AfterEnterEditMode += new EventHandler(this.filePathText_AfterEnterEditMode);
            this.filePathText.TextChanged += new EventHandler(this.filePathText_TextChanged);
            this.filePathText.KeyPress += new KeyPressEventHandler(this.filePathText_KeyPress);
            // 
            // completionEventCombo
            // 
            this.completionEventCombo.CheckedListSettings.CheckStateMember = "";
            this.completionEventCombo.Dock = DockStyle.Fill;
            this.completionEventCombo.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.completionEventCombo.Location = new Point(0, 0);
            this.completionEventCombo.Name = "completionEventCombo";
            this.completionEventCombo.Size = new Size(298, 22);
            this.completionEventCombo.TabIndex = 0;
            this.completionEventCombo.TextChanged += new EventHandler(this.completionEventCombo_TextChanged);
            this.completionEventCombo.Enter += new EventHandler(this.completionEventCombo_Enter);
            this.completionEventCombo.KeyPress += new KeyPressEventHandler(this.completionEventCombo_KeyPress);
            // 
            // browseButton
            // 
            this.browseButton.Dock = DockStyle.Right;
            this.browseButton.Location = new Point(273, 0);
            this.browseButton.Name = "browseButton";
            this.browseButton.Size = new Size(25, 21);
            this.browseButton.TabIndex = 2;
            this.browseButton.UseVisualStyleBackColor = true;
            this.browseButton.Click += new EventHandler(this.browseButton_Click);
            // 
            // pathPanel
            // 
            this.pathPanel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.pathPanel.Controls.Add(this.solutionPathText);
            this.pathPanel.Controls.Add(this.browseButton);
            this.pathPanel.Controls.Add(this.filePathText);
            this.pathPanel.Location = new Point(0, 29);
            this.pathPanel.Name = "pathPanel";
            this.pathPanel.Size = new Size(298, 21);
            this.pathPanel.TabIndex = 1;
            // 
            // solutionPathText
            // 
            this.solutionPathText.AllowNull = true;
            this.solutionPathText.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.solutionPathText.KeyName = null;
            this.solutionPathText.Location = new Point(0, 0);
            this.solutionPathText.Name = "solutionPathText";
            this.solutionPathText.Nullable = false;
            this.solutionPathText.Size = new Size(267, 21);
            this.solutionPathText.TabIndex = 1;
            this.solutionPathText.AfterEnterEditMode += new EventHandler(this.solutionPathText_AfterEnterEditMode);
            this.solutionPathText.TextChanged += new EventHandler(this.solutionPathText_TextChanged);
            this.solutionPathText.KeyPress += new KeyPressEventHandler(this.solutionPathText_KeyPress);
            // 
            // completionEventPanel
            // 
            this.completionEventPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.completionEventPanel.Controls.Add(this.completionEventCombo);
            this.completionEventPanel.Location = new Point(0, 28);
            this.completionEventPanel.Name = "completionEventPanel";
            this.completionEventPanel.Size = new Size(298, 22);
            this.completionEventPanel.TabIndex = 2;
            // 
            // targetOpenFileDialog
            // 
            this.targetOpenFileDialog.AddExtension = false;
            this.targetOpenFileDialog.DereferenceLinks = false;
            this.targetOpenFileDialog.FilterIndex = 6;
            this.targetOpenFileDialog.RestoreDirectory = true;
            // 
            // _extensionEventCombo
            // 
            this._extensionEventCombo.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._extensionEventCombo.CheckedListSettings.CheckStateMember = "";
            this._extensionEventCombo.Location = new Point(0, 54);
            this._extensionEventCombo.Name = "completionEventCombo";
            this._extensionEventCombo.Size = new Size(298, 22);
            this._extensionEventCombo.TabIndex = 3;
            this._extensionEventCombo.TextChanged += new EventHandler(this.extensionEventCombo_TextChanged);
            this._extensionEventCombo.Enter += new EventHandler(this.extensionEventCombo_Enter);
            this._extensionEventCombo.KeyPress += new KeyPressEventHandler(this.extensionEventCombo_KeyPress);
            // 
            // SolutionControl
            // 
            this.Controls.Add(this.completionEventPanel);
            this.Controls.Add(this.pathPanel);
            this.Controls.Add(this._extensionEventCombo);
            this.Controls.Add(this.solutionTypeNameCombo);
            this.MaximumSize = new Size(0, 90);
            this.MinimumSize = new Size(50, 80);
            this.Name = "SolutionControl";
            this.Size = new Size(298, 90);
            ((ISupportInitialize)(this.solutionTypeNameCombo)).EndInit();
            ((ISupportInitialize)(this.filePathText)).EndInit();
            ((ISupportInitialize)(this.completionEventCombo)).EndInit();
            this.pathPanel.ResumeLayout(false);
            this.pathPanel.PerformLayout();
            ((ISupportInitialize)(this.solutionPathText)).EndInit();
            this.completionEventPanel.ResumeLayout(false);
            this.completionEventPanel.PerformLayout();
            ((ISupportInitialize)(this._extensionEventCombo)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
