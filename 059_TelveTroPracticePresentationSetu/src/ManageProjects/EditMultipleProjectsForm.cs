// Missing project class, written from its callers (EditMultipleProjectsPresenter2, ManageProjectPresenter,
// ManageProjectsGrid): the edit-multiple-projects wizard. Page "chooseAction" picks change project info,
// add an extension or add tasks; Next/Back/Finish/Cancel are raised to the presenter, which moves pages.
using System;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.Setup.ManageProjects
{
    /// <summary>
    /// Four-page wizard whose buttons only raise events. The form never changes page itself, so
    /// whoever handles Next, Back, Finish and Cancel must read ActiveTabKey and the radio states,
    /// call SetActiveTab and set the button enabled flags.
    /// </summary>
    public class EditMultipleProjectsForm : JalsaLiaForm
    {
        /// <summary>
        /// Flat buttons of fixed size 0 by 1 shrink the tab headers to one pixel high, so the user
        /// cannot switch pages by clicking tabs, and pages change only through SetActiveTab.
        /// </summary>
        private readonly TabControl _pages = new TabControl { Dock = DockStyle.Fill, Appearance = TabAppearance.FlatButtons, ItemSize = new System.Drawing.Size(0, 1), SizeMode = TabSizeMode.Fixed };
        private readonly Label _chooseActionLabel = new Label { Dock = DockStyle.Top, Height = 32 };
        /// <summary>
        /// Checked from the start, so one action is always chosen on the first page; the choice
        /// also falls back here when the add-tasks option is hidden.
        /// </summary>
        private readonly RadioButton _changeProjectInfoRadio = new RadioButton { Dock = DockStyle.Top, Checked = true, AutoSize = true };
        private readonly RadioButton _addExtensionRadio = new RadioButton { Dock = DockStyle.Top, AutoSize = true };
        private readonly RadioButton _addTasksRadio = new RadioButton { Dock = DockStyle.Top, AutoSize = true };
        private readonly FlowLayoutPanel _buttonPanel = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
        private readonly Button _cancelButton = new Button { AutoSize = true };
        /// <summary>
        /// Finish and Back start disabled because the wizard opens on the chooseAction page.
        /// Nothing in the form enables them; that is left to FinishButtonEnabled and
        /// BackButtonEnabled.
        /// </summary>
        private readonly Button _finishButton = new Button { AutoSize = true, Enabled = false };
        private readonly Button _nextButton = new Button { AutoSize = true };
        private readonly Button _backButton = new Button { AutoSize = true, Enabled = false };

        public EditMultipleProjectsForm()
        {
            Name = "EditMultipleProjectsForm";
            Width = 780;
            Height = 580;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            MinimizeBox = false;
            // The three page controls are created before AddPage places them on their pages, and
            // their getters return these same instances for the life of the form.
            MultipleUpdateWithPreview = new MultipleUpdateWithPreview { Dock = DockStyle.Fill };
            EditMultipleProjectsExtensionControl = new EditMultipleProjectsExtensionControl { Dock = DockStyle.Fill };
            EditMultipleProjectsTasksControl = new EditMultipleProjectsTasksControl { Dock = DockStyle.Fill };
            // Top-docked controls stack with the last one added at the top, so this reverse order
            // shows the label first, then change project info, add extension and add tasks.
            AddPage("chooseAction", _addTasksRadio, _addExtensionRadio, _changeProjectInfoRadio, _chooseActionLabel);
            AddPage("changeProjectInfo", MultipleUpdateWithPreview);
            AddPage("addExtension", EditMultipleProjectsExtensionControl);
            AddPage("addTasks", EditMultipleProjectsTasksControl);
            // A right-to-left flow puts the first control at the right edge, so the buttons read
            // Back, Next, Finish, Cancel from left to right.
            _buttonPanel.Controls.AddRange(new Control[] { _cancelButton, _finishButton, _nextButton, _backButton });
            Controls.Add(_pages);
            Controls.Add(_buttonPanel);
            _backButton.Click += (s, e) => BackButtonClicked?.Invoke(this, EventArgs.Empty);
            _nextButton.Click += (s, e) => NextButtonClicked?.Invoke(this, EventArgs.Empty);
            _finishButton.Click += (s, e) => FinishButtonClicked?.Invoke(this, EventArgs.Empty);
            // Cancel has no DialogResult and is not the form's CancelButton, so clicking it does
            // not close the form; closing is left to the event's handler.
            _cancelButton.Click += (s, e) => CancelButtonClicked?.Invoke(this, EventArgs.Empty);
            // Translation runs last because it writes text into the radios, the buttons and the
            // three page controls, which must already exist.
            PerformTranslation();
        }

        public event EventHandler BackButtonClicked;
        public event EventHandler NextButtonClicked;
        public event EventHandler FinishButtonClicked;
        public event EventHandler CancelButtonClicked;

        public MultipleUpdateWithPreview MultipleUpdateWithPreview { get; }
        public EditMultipleProjectsExtensionControl EditMultipleProjectsExtensionControl { get; }
        public EditMultipleProjectsTasksControl EditMultipleProjectsTasksControl { get; }

        /// <summary>The key of the page shown: chooseAction, changeProjectInfo, addExtension or addTasks.</summary>
        public string ActiveTabKey => _pages.SelectedTab?.Name;

        /// <summary>
        /// The key must be one of the four page names passed to AddPage.
        /// </summary>
        public void SetActiveTab(string key) => _pages.SelectedTab = _pages.TabPages[key];

        public bool ChangeProjectInfoRadioChecked => _changeProjectInfoRadio.Checked;
        public bool AddExtensionRadioChecked => _addExtensionRadio.Checked;
        public bool AddTasksRadioChecked => _addTasksRadio.Checked;

        public bool AddTasksRadioVisible
        {
            get => _addTasksRadio.Visible;
            // Hiding the add-tasks option while it is checked moves the choice to change project
            // info, so no hidden option stays selected.
            set { _addTasksRadio.Visible = value; if (!value && _addTasksRadio.Checked) _changeProjectInfoRadio.Checked = true; }
        }

        public bool BackButtonEnabled { get => _backButton.Enabled; set => _backButton.Enabled = value; }
        public bool NextButtonEnabled { get => _nextButton.Enabled; set => _nextButton.Enabled = value; }
        public bool FinishButtonEnabled { get => _finishButton.Enabled; set => _finishButton.Enabled = value; }

        public override void PerformTranslation()
        {
            Text = Strings.EditMultipleProjectsForm_EditSelectedProjects;
            _chooseActionLabel.Text = Strings.EditMultipleProjectsForm_ChooseActionMainLabel;
            _changeProjectInfoRadio.Text = Strings.EditMultipleProjectsForm_ChangeProjectInfo;
            _addExtensionRadio.Text = Strings.EditMultipleProjectsForm_AddExtension;
            _addTasksRadio.Text = Strings.EditMultipleProjectsForm_AddTasks;
            _backButton.Text = Strings.Back;
            _nextButton.Text = Strings.Next;
            _finishButton.Text = Strings.Finish;
            _cancelButton.Text = Strings.Cancel;
            MultipleUpdateWithPreview.PerformTranslation();
            EditMultipleProjectsExtensionControl.PerformTranslation();
            EditMultipleProjectsTasksControl.PerformTranslation();
        }

        private void AddPage(string key, params Control[] controls)
        {
            var page = new TabPage { Name = key };
            page.Controls.AddRange(controls);
            _pages.TabPages.Add(page);
        }
    }
}
