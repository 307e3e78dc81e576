// Missing project class, written from its callers (025 MainApp.ToolClickActions "SetupSystemConfigurationRemoteTimeEntry",
// 071 RemoteEntrySetupPresenter) and IRemoteEntrySetupView: the dialog that turns remote time entry on or
// off and opens the client filter that decides which data is stored for it. The presenter does the work.
using System;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.Setup
{
    /// <summary>
    /// A passive view: user actions leave only as events, and the presenter writes state back
    /// through the properties and SetDialogResult.
    /// </summary>
    public class RemoteEntrySetupForm : JalsaLiaForm, IRemoteEntrySetupView
    {
        private readonly Label _instructionLabel = new Label { Dock = DockStyle.Top, Height = 48 };
        private readonly CheckBox _enabledCheckBox = new CheckBox { Dock = DockStyle.Top, AutoSize = true };
        private readonly GroupBox _dataGroupBox = new GroupBox { Dock = DockStyle.Top, Height = 60 };
        private readonly Label _clientFilterLabel = new Label { AutoSize = true, Left = 10, Top = 26 };
        private readonly Button _filterButton = new Button { Text = "...", Width = 30, Top = 20, Anchor = AnchorStyles.Top | AnchorStyles.Right };
        private readonly FlowLayoutPanel _buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
        private readonly Button _cancelButton = new Button { AutoSize = true };
        private readonly Button _okButton = new Button { AutoSize = true };

        public RemoteEntrySetupForm()
        {
            Name = "RemoteEntrySetupForm";
            Width = 420;
            Height = 230;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;
            // Left is set before the button joins the box, so the Right anchor keeps a 10-pixel
            // gap as docking widens the box. A 200-wide box gives Left 200 - 30 - 10 = 160.
            _filterButton.Left = _dataGroupBox.Width - _filterButton.Width - 10;
            _dataGroupBox.Controls.AddRange(new Control[] { _clientFilterLabel, _filterButton });
            // Right-to-left flow puts the first control at the right edge, so Cancel ends up
            // rightmost with OK to its left.
            _buttonPanel.Controls.AddRange(new Control[] { _cancelButton, _okButton });
            // Order matters: docking lays out the last control in the collection first. The bottom
            // panel is placed first, then the instruction label, check box and group box stack
            // from the top down.
            Controls.AddRange(new Control[] { _dataGroupBox, _enabledCheckBox, _instructionLabel, _buttonPanel });
            AcceptButton = _okButton;
            CancelButton = _cancelButton;
            _okButton.Click += (s, e) => OKButtonClicked?.Invoke(this, EventArgs.Empty);
            _cancelButton.Click += (s, e) => CancelButtonClicked?.Invoke(this, EventArgs.Empty);
            _filterButton.Click += (s, e) => FilterChangeButtonClicked?.Invoke(this, EventArgs.Empty);
            // The group box is usable only while entry is on, and then the presenter is told. This
            // also runs when the presenter sets RemoteTimeEntryEnabled to a different value.
            _enabledCheckBox.CheckedChanged += (s, e) =>
            {
                _dataGroupBox.Enabled = _enabledCheckBox.Checked;
                RemoteTimeEntryEnabledChanged?.Invoke(this, EventArgs.Empty);
            };
            PerformTranslation();
        }

        public event EventHandler<EventArgs> OKButtonClicked;
        public event EventHandler<EventArgs> CancelButtonClicked;
        public event EventHandler<EventArgs> FilterChangeButtonClicked;
        public event EventHandler<EventArgs> RemoteTimeEntryEnabledChanged;
        public event EventHandler<EventArgs> LoadView;

        /// <summary>
        /// The setter enables the group box itself because CheckedChanged does not fire on an
        /// unchanged value. Setting false on a new form raises no event, and without this the group
        /// box would stay enabled.
        /// </summary>
        public bool RemoteTimeEntryEnabled
        {
            get => _enabledCheckBox.Checked;
            set { _enabledCheckBox.Checked = value; _dataGroupBox.Enabled = value; }
        }

        /// <summary>The client filter whose clients are stored for remote entry; null means none.</summary>
        public int? FilterKey { get; set; }

        public string InstructionText
        {
            get => _instructionLabel.Text;
            set => _instructionLabel.Text = value;
        }

        public string ClientFilterLabelText
        {
            get => _clientFilterLabel.Text;
            set => _clientFilterLabel.Text = value;
        }

        /// <summary>
        /// Setting DialogResult on a form shown modally closes it with that result.
        /// </summary>
        public void SetDialogResult(DialogResult result) => DialogResult = result;

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Raised after base.OnLoad, so the presenter fills the view once the form's own Load
            // handlers have run.
            LoadView?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sets the fixed captions. The client filter label is left to the presenter, and
        /// InstructionText can replace the instruction text set here.
        /// </summary>
        public override void PerformTranslation()
        {
            Text = Strings.RemoteEntrySetupForm_Title;
            _instructionLabel.Text = Strings.RemoteEntrySetupForm_InstructionsText;
            _enabledCheckBox.Text = Strings.RemoteEntrySetupForm_EnableRemoteEntry;
            _dataGroupBox.Text = Strings.RemoteEntrySetupForm_DataToStore;
            _okButton.Text = Strings.OK;
            _cancelButton.Text = Strings.Cancel;
        }
    }
}
