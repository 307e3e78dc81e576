/*
 * Builds a modal WinForms task dialog with a heading, a bold prompt, collapsible detail text, an
 * optional icon, a column of large task buttons described by TaskButton objects and a row of
 * standard buttons chosen by CommonButton flags. Clicking a task button records its key and
 * clicking a standard button records its enum value, then the dialog closes. DialogResult bundles
 * both with the "don't show again" checkbox state. The property setters build child controls at
 * once, so they must run before ShowDialog. The static ShowOptionalPrompt helpers first return any
 * answer saved in client settings under the message id, and otherwise show the dialog and save the
 * answer when the checkbox was ticked.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls.OptionalPromptDialog;
using TelveTro.Common.Controls.Properties;
using TelveTro.Common.Settings.Client;
using JetBrains.Annotations;
using TextImageRelation = System.Windows.Forms.TextImageRelation;

namespace TelveTro.Common.Controls.VistaStyleTaskDialog
{
    public class VistaStyleTaskDialog : JalsaLiaForm
    {
        /// <summary>
        /// When InVisualStudio is true, all runtime setup is skipped and only the designer layout
        /// is built. Clearing RowStyles drops the designer's single 20-pixel placeholder row, so
        /// CreateTaskButton can add exactly one absolute row per task button.
        /// </summary>
        public VistaStyleTaskDialog()
        {
            InitializeComponent();

            if (!ZenlelixEnvironment.InVisualStudio)
            {
                _warningImage.AutoSize = true;
                _taskButtonTableLayoutPanel.RowStyles.Clear();

                // Assigning null runs each setter's visibility logic, which hides the heading,
                // icon, prompt and the details toggle until a caller supplies content.
                InstructionText = null;
                BoxIcon = null;
                PromptText = null;
                DetailText = null;
                _dontAskAgainCheckEditor.Text = ControlStrings.VistaStyleTaskDialog_DontShowThisMessageAgain;
            }
        }

        /// <summary>
        /// A TopMost owner is remembered in _topMostOwner and switched off while this dialog is
        /// open. OnFormClosed turns it back on, so the two overrides must stay paired.
        /// </summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);

            var owner = Owner;
            if (owner != null && owner.TopMost)
            {
                _topMostOwner = owner;
                owner.TopMost = false;
            }
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            base.OnFormClosed(e);

            if (_topMostOwner != null)
            {
                _topMostOwner.TopMost = true;
            }
        }

        /// <summary>
        /// Runs after the caller's setup code and before the first paint, so DontShowAgainVisible,
        /// DetailText and InstructionText must already be set when ShowDialog is called.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            
            if (!ZenlelixEnvironment.InVisualStudio)
            {
                if (_buttonWithInitialFocus != null)
                {
                    // Focus is posted with BeginInvoke so that it runs after loading finishes and
                    // is not overridden by the form's own initial focus handling.
                    BeginInvoke(new Func<bool>(_buttonWithInitialFocus.Focus));
                }

                _dontAskAgainCheckEditor.Visible = DontShowAgainVisible;

                // With both the checkbox and the details toggle present, the checkbox top margin
                // becomes 8 logical pixels scaled by DPI. For example, at 144 DPI the scale is 1.5
                // and the margin is 12.
                if (DontShowAgainVisible && !string.IsNullOrEmpty(DetailText))
                {
                    using (var graphics = CreateGraphics())
                    {
                        var scale = graphics.DpiY / 96.0F;
                        _dontAskAgainCheckEditor.Margin = new Padding(_dontAskAgainCheckEditor.Margin.Left, (int)(8F * scale), _dontAskAgainCheckEditor.Margin.Right, _dontAskAgainCheckEditor.Margin.Bottom);
                    }
                }

                // The designer makes the prompt bold. When it is the only text shown it is set
                // back to regular weight.
                if (string.IsNullOrEmpty(InstructionText) && string.IsNullOrEmpty(DetailText))
                {
                    _promptLabel.Font = new Font(_promptLabel.Font, FontStyle.Regular);
                }
                
                ResizeDefaultButtonsPanel();
            }
        }

        /// <summary>
        /// Keeps the right edge of the standard-button panel inside the form. For example, with X =
        /// 174, Width = 250 and a form width of 375, the right edge is 424, so the panel width
        /// becomes 201.
        /// </summary>
        private void ResizeDefaultButtonsPanel()
        {
            if (_bottomDefaultButtonsPanel.Location.X + _bottomDefaultButtonsPanel.Width > Width)
            {
                _bottomDefaultButtonsPanel.Width = Width - _bottomDefaultButtonsPanel.Location.X;
            }
        }

        /// <summary>
        /// Showing or hiding the detail label changes the layout, so the panel width is checked
        /// again after each toggle.
        /// </summary>
        private void _toggleDetailButton_Click(object sender, EventArgs e)
        {
            ShowingDetail = !ShowingDetail;
            ResizeDefaultButtonsPanel();
        }

        /// <summary>
        /// The detail label's visibility is the only state kept here. The setter keeps the toggle's
        /// image and caption in step with it, and the images must already have been loaded by
        /// InitDetailText.
        /// </summary>
        private bool ShowingDetail
        {
            get { return _detailLabel.Visible; }
            set
            {
                _detailLabel.Visible = value;
                _toggleDetailButton.Appearance.Image = value ? _hideDetailsImage : _showDetailsImage;
                _toggleDetailButton.Text = value ? ControlStrings.VistaStyleTaskDialog_HideDetails : ControlStrings.VistaStyleTaskDialog_ShowDetails;
            }
        }

        /// <summary>
        /// A null image hides the picture box; any other value shows it.
        /// </summary>
        [DefaultValue(null)]
        public Image BoxIcon
        {
            get { return _warningImage.Image; }
            set
            {
                _warningImage.Visible = value != null;
                _warningImage.Image = value;
            }
        }

        /// <summary>
        /// An empty or null heading hides its label, and that also affects the prompt's font weight
        /// in OnLoad.
        /// </summary>
        [Localizable(true)]
        public string InstructionText
        {
            get { return _instructionLabel.Text; }
            set
            {
                _instructionLabel.Visible = !string.IsNullOrEmpty(value);
                _instructionLabel.Text = value;
            }
        }

        [Localizable(true)]
        public string PromptText
        {
            get { return _promptLabel.Text; }
            set
            {
                _promptLabel.Visible = !string.IsNullOrEmpty(value);
                _promptLabel.Text = value;
            }
        }

        /// <summary>
        /// Non-empty text shows the toggle and collapses the details through InitDetailText. Empty
        /// text hides only the toggle and leaves the label's visibility as it was.
        /// </summary>
        [Localizable(true)]
        public string DetailText
        {
            get { return _detailLabel.Text; }
            set
            {
                var hasDetails = !string.IsNullOrEmpty(value);
                _toggleDetailButton.Visible = hasDetails;
                if (hasDetails)
                {
                    InitDetailText();
                }

                _detailLabel.Text = value;
            }
        }

        /// <summary>
        /// Loads the two toggle images from resources the first time only, then starts in the
        /// collapsed state.
        /// </summary>
        private void InitDetailText()
        {
            if (_showDetailsImage == null)
            {
                _showDetailsImage = Resources.TaskDialogShowDetails;
            }
            if (_hideDetailsImage == null)
            {
                _hideDetailsImage = Resources.TaskDialogHideDetails;
            }

            ShowingDetail = false;
        }

        /// <summary>
        /// Read in OnLoad to show the checkbox, and in the checkbox handler to decide whether to
        /// disable buttons.
        /// </summary>
        [DefaultValue(false)]
        public bool DontShowAgainVisible { get; set; }

        [DefaultValue("Don't show this message again")]
        [Localizable(true)]
        public string DontShowAgainText
        {
            get { return _dontAskAgainCheckEditor.Text; }
            set { _dontAskAgainCheckEditor.Text = value; }
        }

        /// <summary>
        /// Replaces every task button in the panel with new ones built from value, which must not
        /// be null because its Length is read. The order of the array sets both the row order and
        /// the tab order.
        /// </summary>
        [DefaultValue(null)]
        public TaskButton[] TaskButtons
        {
            get { return _taskButtons; }

            set
            {
                _taskButtons = value;

                using (var graphics = CreateGraphics())
                {
                    var index = 0;
                    var buttons = new Control[value.Length];
                    _dontRememberButtons.Clear();

                    foreach (var taskButton in value)
                    {
                        var newButton = CreateTaskButton(graphics, index, taskButton);
                        buttons[index++] = newButton;
                        if (taskButton.DisableWhenDontShowAgainChecked)
                        {
                            _dontRememberButtons.Add(newButton);
                        }
                    }

                    _taskButtonTableLayoutPanel.Controls.Clear();
                    _taskButtonTableLayoutPanel.Controls.AddRange(buttons);
                }
            }
        }

        /// <summary>
        /// Task buttons flagged DisableWhenDontShowAgainChecked. The TaskButtons setter fills this
        /// list and the checkbox handler toggles their Enabled state.
        /// </summary>
        private readonly List<Button> _dontRememberButtons = new List<Button>();

        /// <summary>
        /// The width is the heading's maximum width minus the panel margins, 475 - 30 - 7 = 438 at
        /// design scale. The key goes into Tag so the click handler can read it back. Each button
        /// is added to components so it is disposed with the form.
        /// </summary>
        private Button CreateTaskButton(Graphics g, int index, TaskButton taskButton)
        {
            var scale = g.DpiX / 96.0F;
            var button = new Button();
            AddToDisposableComponents(button);
            button.Dock = DockStyle.Fill;
            button.Name = taskButton.Text;
            button.Size = new Size(_instructionLabel.MaximumSize.Width - _taskButtonTableLayoutPanel.Margin.Left - _taskButtonTableLayoutPanel.Margin.Right, 0);
            button.Tag = taskButton.Key;
            button.Font = new Font("Segoe UI", 9F, FontStyle.Regular);
            button.TabIndex = index;
            button.Text = taskButton.Text;
            button.TextAlign = ContentAlignment.MiddleRight;
            button.Padding = new Padding((int)(20F * scale), 0, (int)(10F * scale), 0);
            button.Image = taskButton.Image;
            button.ImageAlign = ContentAlignment.MiddleLeft;
            button.BackColor = SystemColors.Control;
            button.UseVisualStyleBackColor = true;

            button.Click += taskButton_Click;
            // Puts the image beside the text when the text would not fit otherwise. At scale 1
            // with a 32-pixel image, text measuring 376 pixels or more (438 - 30 - 32) gets
            // ImageBeforeText.
            if (taskButton.Image != null)
            {
                if (g.MeasureString(taskButton.Text, button.Font).Width >= button.Size.Width - (int)(30 * scale) - taskButton.Image.Width)
                {
                    button.TextImageRelation = TextImageRelation.ImageBeforeText;
                }
            }
            
            // Every call adds one 60 × scale absolute row, so the row count follows the number of
            // buttons created.
            _taskButtonTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 60 * scale));

            if (taskButton.InitialFocus)
            {
                // At most one task button may ask for initial focus. A second one throws
                // ArgumentException before it is recorded.
                if (_buttonWithInitialFocus != null) throw new ArgumentException(@"Cannot set focus to more than one button at the same time", "taskButton");
                _buttonWithInitialFocus = button;
            }
            
            return button;
        }

        /// <summary>
        /// Stores the button's key as the result and closes the dialog, which ends ShowDialog. A
        /// Tag that is not a string throws instead.
        /// </summary>
        private void taskButton_Click(object sender, EventArgs e)
        {
            var button = (Button)sender;

            TaskButtonResultKey = button.Tag as string;
            if (TaskButtonResultKey == null) throw new InvalidOperationException("Expected TaskButton key as string from clicked button");

            Close();
        }

        /// <summary>
        /// Buttons are disabled only when the checkbox is both visible and ticked. Unticking it
        /// enables them again.
        /// </summary>
        private void _dontAskAgainCheckEditor_CheckedChanged(object sender, EventArgs e)
        {
            var disabled = DontShowAgainVisible && DontShowAgainChecked;
            foreach (var button in _dontRememberButtons)
            {
                button.Enabled = !disabled;
            }
        }

        /// <summary>
        /// Each value is a distinct power of two, so any set of buttons fits in one value. Their
        /// ascending numeric order is the order in which the buttons are created.
        /// </summary>
        [Flags]
        public enum CommonButton
        {
            CustomButton = 8,
            Yes = 16,
            No = 32,
            OK = 64,
            Continue = 128,
            Cancel = 256
        }

        /// <summary>
        /// Rebuilds the bottom panel with one button for each flag present, in ascending flag
        /// order, and uses the running count as the tab index. For example, Yes | No = 48 gives Yes
        /// at tab 0 and No at tab 1. A value of 0 leaves the panel empty and the margin unchanged.
        /// </summary>
        [DefaultValue(0)]
        public CommonButton CommonButtons
        {
            get { return _commonButtons; }

            set
            {
                _commonButtons = value;

                using (var graphics = CreateGraphics())
                {
                    var scale = graphics.DpiX / 96.0F;
                    var buttons = new List<Control>();
                    foreach (CommonButton enumValue in Enum.GetValues(typeof(CommonButton)))
                    {
                        if ((value & enumValue) == enumValue)
                        {
                            buttons.Add(CreateCommonButton(enumValue, buttons.Count, scale));
                        }
                    }

                    _bottomDefaultButtonsPanel.Controls.Clear();
                    _bottomDefaultButtonsPanel.Controls.AddRange(buttons.ToArray());

                    if (buttons.Count > 0)
                    {
                        _bottomDefaultButtonsPanel.Margin = new Padding(0, 0, 0, (int)(7F * scale));
                    }
                }
            }
        }

        /// <summary>
        /// The fixed location is only a starting point. The flow layout manager attached to the
        /// panel in InitializeComponent places the buttons from the right.
        /// </summary>
        private Button CreateCommonButton(CommonButton commonButtonEnum, int index, float scaleX)
        {
            var name = commonButtonEnum.ToString();

            var button = new Button();
            AddToDisposableComponents(button);
            button.Location = new Point((int)(scaleX * 3),(int)(scaleX * 3));
            button.Name = name;
            button.AutoSize = true;
            button.Tag = commonButtonEnum;
            button.TabIndex = index;
            button.Text = GetCommonButtonText(commonButtonEnum);
            button.UseVisualStyleBackColor = true;

            button.Click += commonButton_Click;

            // OK becomes the form's AcceptButton (Enter) and Cancel becomes its CancelButton
            // (Escape). The custom button is remembered so that CustomCommonButtonText can rename
            // or remove it later.
            switch (commonButtonEnum)
            {
                case CommonButton.OK:
                    AcceptButton = button;
                    break;
                case CommonButton.Cancel:
                    CancelButton = button;
                    break;
                case CommonButton.CustomButton:
                    _customCommonButton = button;
                    break;
            }

            return button;
        }

        /// <summary>
        /// A null custom caption becomes an empty string. The default branch is reached only for a
        /// value that is not a single defined member, which the CommonButtons loop never passes.
        /// </summary>
        private string GetCommonButtonText(CommonButton commonButtonEnum)
        {
            switch (commonButtonEnum)
            {
                case CommonButton.CustomButton:
                    return _customCommonButtonText ?? string.Empty;
                case CommonButton.Yes:
                    return ControlStrings.ConfigurablePromptDialog_Yes_Button;
                case CommonButton.No:
                    return ControlStrings.ConfigurablePromptDialog_No_Button;
                case CommonButton.OK:
                    return ControlStrings.Dialog_OK_Button;
                case CommonButton.Continue:
                    return ControlStrings.Dialog_Continue_Button;
                case CommonButton.Cancel:
                    return ControlStrings.Dialog_Cancel_Button;
                default:
                    throw new InvalidEnumArgumentException("Invalid enum " + commonButtonEnum);
            }
        }

        /// <summary>
        /// If the custom button has a subscriber, the event is raised and the method returns, so
        /// the dialog stays open and no result is recorded. Without a subscriber, the custom button
        /// records CustomButton and closes the dialog like the other buttons.
        /// </summary>
        private void commonButton_Click(object sender, EventArgs e)
        {
            var button = (CommonButton)((Button)sender).Tag;
            if (button == CommonButton.CustomButton)
            {
                var customCommonButtonHandler = CustomCommonButtonPressed;
                if (customCommonButtonHandler != null)
                {
                    customCommonButtonHandler(this, EventArgs.Empty);
                    return;
                }
            }

            CommonButtonResult = button;
            Close();
        }


        /// <summary>
        /// Caption used when the custom button is created, and applied again if it changes
        /// afterwards.
        /// </summary>
        private string _customCommonButtonText;
        /// <summary>
        /// Set by CreateTaskButton and focused in OnLoad.
        /// </summary>
        private Button _buttonWithInitialFocus;
        private Button _customCommonButton;
        private CommonButton _commonButtons = 0;
        private TaskButton[] _taskButtons;
        /// <summary>
        /// Owner whose TopMost flag OnShown cleared and OnFormClosed restores. It stays null when
        /// the owner was not top-most.
        /// </summary>
        private Form _topMostOwner;

        /// <summary>
        /// Public delegate field. When it is set, the custom button no longer closes the dialog.
        /// </summary>
        public EventHandler CustomCommonButtonPressed;
        
        [DefaultValue(null)]
        [Localizable(true)]
        public string CustomCommonButtonText
        {
            get { return _customCommonButtonText; }
            // Before CommonButtons creates the custom button, the text is only stored. Afterwards,
            // an empty value removes the button from the panel and any other value renames it.
            set
            {
                _customCommonButtonText = value;
                if (_customCommonButton != null)
                {
                    if (string.IsNullOrEmpty(_customCommonButtonText))
                    {
                        _bottomDefaultButtonsPanel.Controls.Remove(_customCommonButton);
                        return;
                    }
                    _customCommonButton.Text = _customCommonButtonText;
                }
            }
        }

        /// <summary>
        /// Creates the container if needed. Dispose releases this container, which disposes the
        /// buttons created at runtime.
        /// </summary>
        private void AddToDisposableComponents(IComponent newButton)
        {
            if (components == null)
            {
                components = new Container();
            }

            components.Add(newButton);
        }

        /// <summary>
        /// Builds a new snapshot on every read. If the dialog was closed without any button, both
        /// the key and the common result are null.
        /// </summary>
        public TaskDialogResult DialogResult
        {
            get
            {
                return new TaskDialogResult(TaskButtonResultKey, CommonButtonResult, DontShowAgainChecked);
            }
        }

        [CanBeNull]
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        // ReSharper disable once MemberCanBePrivate.Global
        public string TaskButtonResultKey { get; private set; }

        [CanBeNull]
        // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
        // ReSharper disable once MemberCanBePrivate.Global
        public CommonButton? CommonButtonResult { get; private set; }

        /// <summary>
        /// Reads the checkbox live, so the value is valid only while the dialog's controls exist.
        /// </summary>
        public bool DontShowAgainChecked { get { return _dontAskAgainCheckEditor.Checked; } }

        /// <summary>
        /// Describes one task button. Key becomes TaskButtonResultKey when the button is clicked,
        /// and it is the value saved for an optional prompt.
        /// </summary>
        public class TaskButton
        {
            public TaskButton([NotNull] string key)
            {
                Key = key;
            }

            [NotNull]
            public string Key { get; private set; }

            [Localizable(true)]
            public string Text { get; set; }

            public Image Image { get; set; }

            public bool InitialFocus { get; set; }

            public bool DisableWhenDontShowAgainChecked { get; set; }
        }

        /// <summary>
        /// Immutable result. Its constructor is internal, so callers receive instances only from
        /// this dialog or from OptionalPromptSavedValue.
        /// </summary>
        public class TaskDialogResult
        {
            internal TaskDialogResult(string taskButtonResultKey, CommonButton? commonButtonResult, bool dontShowAgainChecked)
            {
                TaskButtonResultKey = taskButtonResultKey;
                CommonButtonResult = commonButtonResult;
                DontShowAgainChecked = dontShowAgainChecked;
            }

            // ReSharper disable once MemberCanBePrivate.Global
            // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
            // ReSharper disable once UnusedAutoPropertyAccessor.Global
            public string TaskButtonResultKey { get; private set; }

            // ReSharper disable once MemberCanBePrivate.Global
            // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
            // ReSharper disable once UnusedAutoPropertyAccessor.Global
            public CommonButton? CommonButtonResult { get; private set; }

            // ReSharper disable once MemberCanBePrivate.Global
            // ReSharper disable once AutoPropertyCanBeMadeGetOnly.Global
            // ReSharper disable once UnusedAutoPropertyAccessor.Global
            public bool DontShowAgainChecked { get; private set; }
        }


        #region ShowPrompt

        /// <summary>
        /// Shows the message as the heading with no "don't show again" option. Returns null if the
        /// dialog is closed without a standard button.
        /// </summary>
        [CanBeNull]
        public static CommonButton? ShowPrompt(IWin32Window owner, string message, string dialogTitle,
                                               CommonButton button)
        {
            return ShowPrompt(owner, message, dialogTitle, button, null);
        }

        [CanBeNull]
        public static CommonButton? ShowPrompt(IWin32Window owner, string message, string dialogTitle,
                                               CommonButton button, Image icon)
        {
            using (var vistaStyleTaskDialog = new VistaStyleTaskDialog())
            {
                vistaStyleTaskDialog.Text = dialogTitle;
                vistaStyleTaskDialog.InstructionText = message;
                vistaStyleTaskDialog.BoxIcon = icon;
                vistaStyleTaskDialog.CommonButtons = button;

                vistaStyleTaskDialog.ShowDialog(owner);
                return vistaStyleTaskDialog.CommonButtonResult;
            }
        }


        /// <summary>
        /// The message becomes the prompt text and the checkbox is always shown. Only the
        /// standard-button part of the result is returned.
        /// </summary>
        [CanBeNull]
        public static CommonButton? ShowOptionalPrompt(IWin32Window owner, string message, string uniqueMessageId,
                                                       string dialogTitle,
                                                       CommonButton button, Image icon = null, bool forceDisplay = false)
        {
            return ShowOptionalPrompt(owner, uniqueMessageId, delegate (VistaStyleTaskDialog dialog)
            {
                dialog.Text = dialogTitle;
                dialog.PromptText = message;
                dialog.BoxIcon = icon;
                dialog.CommonButtons = button;
                dialog.DontShowAgainVisible = true;
            }, forceDisplay).CommonButtonResult;
        }

        /// <summary>
        /// When forceDisplay is false and a saved answer exists, it is returned without showing
        /// anything.
        /// </summary>
        [NotNull]
        // ReSharper disable once ExplicitCallerInfoArgument
        public static TaskDialogResult ShowOptionalPrompt(IWin32Window owner, string uniqueMessageId, Action<VistaStyleTaskDialog> setupAction, bool forceDisplay = false)
        {
            // forceDisplay skips only the lookup. A ticked checkbox still saves the new answer
            // afterwards.
            var savedValue = forceDisplay ? null : OptionalPromptSavedValue(uniqueMessageId);
            if (savedValue != null) return savedValue;

            using (var dialog = new VistaStyleTaskDialog())
            {
                setupAction(dialog); // These are called in a specific order, so don't change them

                dialog.ShowDialog(owner);

                var result = dialog.DialogResult;
                if (result.DontShowAgainChecked)
                {
                    object optionalPromptStoredResult = null;
                    // Saves a standard button other than Cancel as its int value (for example, OK
                    // is saved as 64). Otherwise it saves a non-empty task key as a string. A
                    // Cancel answer, or no answer at all, is never saved.
                    if (result.CommonButtonResult != null && result.CommonButtonResult != CommonButton.Cancel)
                    {
                        optionalPromptStoredResult = (int)result.CommonButtonResult;
                    }
                    else if (!string.IsNullOrEmpty(result.TaskButtonResultKey))
                    {
                        optionalPromptStoredResult = result.TaskButtonResultKey;
                    }

                    if (optionalPromptStoredResult != null)
                    {
                        ClientSettings.Instance.SetOptionalPromptDialogSetting(uniqueMessageId, optionalPromptStoredResult);
                    }
                }

                return result;
            }
        }


        /// <returns>null if there is no stored value, otherwise non-null for the previously selected stored result</returns>
        [CanBeNull]
        public static TaskDialogResult OptionalPromptSavedValue(string uniqueMessageId)
        {
            // Rebuilds a result from the saved setting and marks the checkbox as ticked.
            var optionalDialogValueAsObject = ClientSettings.Instance.GetOptionalPromptDialogSetting(uniqueMessageId);
            if (optionalDialogValueAsObject != null)
            {
                if (optionalDialogValueAsObject is int)
                {
                    CommonButton? commonButtonResult = null;

                    // A saved int is checked against CommonButton first and then against
                    // ConfigurablePromptDialogResult, so an int defined in both is read as
                    // CommonButton. An int defined in neither, or one that maps to Cancel, falls
                    // through to null.
                    if (Enum.IsDefined(typeof (CommonButton), optionalDialogValueAsObject))
                    {
                        commonButtonResult = (CommonButton)optionalDialogValueAsObject;
                    }
                    else if (Enum.IsDefined(typeof (ConfigurablePromptDialogResult), optionalDialogValueAsObject))
                    {
                        commonButtonResult = TranslateFromConfigurablePromptResult((ConfigurablePromptDialogResult)optionalDialogValueAsObject);
                    }

                    if (commonButtonResult != null && commonButtonResult.Value != CommonButton.Cancel)
                    {
                        return new TaskDialogResult(null, commonButtonResult.Value, dontShowAgainChecked: true);
                    }
                }
                else
                {
                    // All other option button are of type String.
                    // The key stored was the button key.
                    string taskButtonResultKey = optionalDialogValueAsObject as string;
                    if (taskButtonResultKey != null)
                    {
                        return new TaskDialogResult(taskButtonResultKey, null, dontShowAgainChecked: true);
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Maps the matching members of the other dialog's result enum, and returns null for any
        /// other value.
        /// </summary>
        private static CommonButton? TranslateFromConfigurablePromptResult(ConfigurablePromptDialogResult savedResult)
        {
            switch (savedResult)
            {
                case ConfigurablePromptDialogResult.OK:
                    return CommonButton.OK;
                case ConfigurablePromptDialogResult.Continue:
                    return CommonButton.Continue;
                case ConfigurablePromptDialogResult.Yes:
                    return CommonButton.Yes;
                case ConfigurablePromptDialogResult.No:
                    return CommonButton.No;
                case ConfigurablePromptDialogResult.Cancel:
                    return CommonButton.Cancel;
                default:
                    return null;
            }
        }
        #endregion


        #region Dispose, InitializeComponent
        /// <summary>
        /// Disposing the container also disposes the runtime-created buttons. Clearing the list
        /// drops the last references this form holds to the task buttons.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            _dontRememberButtons.Clear();
            base.Dispose(disposing);
        }

        /// <summary>
        /// The icon spans three rows of column 0. Column 1 holds the heading in row 0, the details
        /// in row 1, the prompt in row 2 and the task-button panel in row 3. The bottom gray panel
        /// holds the details toggle and checkbox on the left, and on the right the standard-button
        /// panel arranged by the flow manager.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var appearance1 = new Infragistics.Win.Appearance();
            var appearance2 = new Infragistics.Win.Appearance();
            _promptLabel = new CaptionLabel();
            _instructionLabel = new CaptionLabel();
            _detailLabel = new CaptionLabel();
            _warningImage = new PictureBox();
            _taskButtonTableLayoutPanel = new TableLayoutPanel();
            _basePanel = new Panel();
            _basePanelTableLayoutPanel = new TableLayoutPanel();
            _bottomGrayPanel = new Panel();
            _bottomGrayTableLayoutPanel = new TableLayoutPanel();
            _bottomDefaultButtonsPanel = new Panel();
            _toggleDetailsDontShowAgainTableLayoutPanel = new TableLayoutPanel();
            _toggleDetailButton = new Infragistics.Win.Misc.UltraButton();
            _dontAskAgainCheckEditor = new CaptionUltraCheckEditor();
            ultraFlowLayoutManager1 = new Infragistics.Win.Misc.UltraFlowLayoutManager(components);
            ((ISupportInitialize)(_warningImage)).BeginInit();
            _basePanel.SuspendLayout();
            _basePanelTableLayoutPanel.SuspendLayout();
            _bottomGrayPanel.SuspendLayout();
            _bottomGrayTableLayoutPanel.SuspendLayout();
            _toggleDetailsDontShowAgainTableLayoutPanel.SuspendLayout();
            ((ISupportInitialize)(_dontAskAgainCheckEditor)).BeginInit();
            ((ISupportInitialize)(ultraFlowLayoutManager1)).BeginInit();
            SuspendLayout();
            // 
            // _promptLabel
            //             
            _promptLabel.AddColon = false;
            _promptLabel.AutoSize = true;
            _promptLabel.Font = new Font("Segoe UI", 9F, FontStyle.Bold);
            _promptLabel.Location = new Point(86, 72);
            _promptLabel.Margin = new Padding(6);
            _promptLabel.MaximumSize = new Size(475, 0);
            _promptLabel.Name = "_promptLabel";
            _promptLabel.Size = new Size(83, 15);
            _promptLabel.TabIndex = 6;
            _promptLabel.Visible = false;
            // 
            // _instructionLabel
            //             
            _instructionLabel.AddColon = false;
            _instructionLabel.AutoSize = true;
            _instructionLabel.Font = new Font("Segoe UI", 12F, FontStyle.Regular, GraphicsUnit.Point, ((Byte)(0)));
            _instructionLabel.ForeColor = Color.FromArgb(((Int32)(((Byte)(0)))), ((Int32)(((Byte)(51)))), ((Int32)(((Byte)(153)))));
            _instructionLabel.Location = new Point(86, 12);
            _instructionLabel.Margin = new Padding(6, 12, 6, 6);
            _instructionLabel.MaximumSize = new Size(475, 0);
            _instructionLabel.Name = "_instructionLabel";
            _instructionLabel.Size = new Size(128, 21);
            _instructionLabel.TabIndex = 2;
            // 
            // _detailLabel
            //             
            _detailLabel.AddColon = false;
            _detailLabel.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            _detailLabel.AutoSize = true;
            _detailLabel.Font = new Font("Segoe UI", 9F);
            _detailLabel.Location = new Point(86, 45);
            _detailLabel.Margin = new Padding(6);
            _detailLabel.MaximumSize = new Size(475, 0);
            _detailLabel.Name = "_detailLabel";
            _detailLabel.Size = new Size(277, 15);
            _detailLabel.TabIndex = 5;
            _detailLabel.Visible = false;
            // 
            // _warningImage
            //             
            _warningImage.Location = new Point(10, 10);
            _warningImage.Margin = new Padding(10);
            _warningImage.Name = "_warningImage";
            _basePanelTableLayoutPanel.SetRowSpan(_warningImage, 3);
            _warningImage.Size = new Size(60, 54);
            _warningImage.TabIndex = 4;
            _warningImage.TabStop = false;
            _warningImage.Visible = false;
            // 
            // _taskButtonTableLayoutPanel
            //             
            _taskButtonTableLayoutPanel.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            _taskButtonTableLayoutPanel.AutoSize = true;
            _taskButtonTableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _taskButtonTableLayoutPanel.ColumnCount = 1;
            _taskButtonTableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            _taskButtonTableLayoutPanel.Location = new Point(355, 99);
            _taskButtonTableLayoutPanel.Margin = new Padding(30, 6, 7, 6);
            _taskButtonTableLayoutPanel.Name = "_taskButtonTableLayoutPanel";
            _taskButtonTableLayoutPanel.Padding = new Padding(7, 0, 0, 0);
            _taskButtonTableLayoutPanel.RowCount = 1;
            _taskButtonTableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            _taskButtonTableLayoutPanel.Size = new Size(7, 20);
            _taskButtonTableLayoutPanel.TabIndex = 3;
            // 
            // _basePanel
            //             
            _basePanel.AutoSize = true;
            _basePanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _basePanel.Controls.Add(_basePanelTableLayoutPanel);
            _basePanel.Controls.Add(_bottomGrayPanel);
            _basePanel.Dock = DockStyle.Fill;
            _basePanel.Location = new Point(0, 0);
            _basePanel.Name = "_basePanel";
            _basePanel.Size = new Size(369, 332);
            _basePanel.TabIndex = 7;
            // 
            // _basePanelTableLayoutPanel
            //             
            _basePanelTableLayoutPanel.AutoSize = true;
            _basePanelTableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _basePanelTableLayoutPanel.BackColor = SystemColors.ControlLightLight;
            _basePanelTableLayoutPanel.ColumnCount = 2;
            _basePanelTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _basePanelTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _basePanelTableLayoutPanel.Controls.Add(_promptLabel, 1, 2);
            _basePanelTableLayoutPanel.Controls.Add(_warningImage, 0, 0);
            _basePanelTableLayoutPanel.Controls.Add(_instructionLabel, 1, 0);
            _basePanelTableLayoutPanel.Controls.Add(_taskButtonTableLayoutPanel, 1, 3);
            _basePanelTableLayoutPanel.Controls.Add(_detailLabel, 1, 1);
            _basePanelTableLayoutPanel.Dock = DockStyle.Fill;
            _basePanelTableLayoutPanel.Location = new Point(0, 0);
            _basePanelTableLayoutPanel.Margin = new Padding(0);
            _basePanelTableLayoutPanel.Name = "_basePanelTableLayoutPanel";
            _basePanelTableLayoutPanel.RowCount = 4;
            _basePanelTableLayoutPanel.RowStyles.Add(new RowStyle());
            _basePanelTableLayoutPanel.RowStyles.Add(new RowStyle());
            _basePanelTableLayoutPanel.RowStyles.Add(new RowStyle());
            _basePanelTableLayoutPanel.RowStyles.Add(new RowStyle());
            _basePanelTableLayoutPanel.Size = new Size(369, 278);
            _basePanelTableLayoutPanel.TabIndex = 7;
            // 
            // _bottomGrayPanel
            //             
            _bottomGrayPanel.AutoSize = true;
            _bottomGrayPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _bottomGrayPanel.BackColor = SystemColors.Control;
            _bottomGrayPanel.Controls.Add(_bottomGrayTableLayoutPanel);
            _bottomGrayPanel.Dock = DockStyle.Bottom;
            _bottomGrayPanel.Location = new Point(0, 278);
            _bottomGrayPanel.Name = "_bottomGrayPanel";
            _bottomGrayPanel.Size = new Size(369, 54);
            _bottomGrayPanel.TabIndex = 0;
            // 
            // _bottomGrayTableLayoutPanel
            //             
            _bottomGrayTableLayoutPanel.AutoSize = true;
            _bottomGrayTableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _bottomGrayTableLayoutPanel.ColumnCount = 2;
            _bottomGrayTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _bottomGrayTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _bottomGrayTableLayoutPanel.Controls.Add(_bottomDefaultButtonsPanel, 1, 0);
            _bottomGrayTableLayoutPanel.Controls.Add(_toggleDetailsDontShowAgainTableLayoutPanel, 0, 0);
            _bottomGrayTableLayoutPanel.Dock = DockStyle.Fill;
            _bottomGrayTableLayoutPanel.Location = new Point(0, 0);
            _bottomGrayTableLayoutPanel.Margin = new Padding(0);
            _bottomGrayTableLayoutPanel.Name = "_bottomGrayTableLayoutPanel";
            _bottomGrayTableLayoutPanel.RowCount = 1;
            _bottomGrayTableLayoutPanel.RowStyles.Add(new RowStyle());
            _bottomGrayTableLayoutPanel.Size = new Size(369, 54);
            _bottomGrayTableLayoutPanel.TabIndex = 4;
            // 
            // _bottomDefaultButtonsPanel
            //             
            _bottomDefaultButtonsPanel.AutoSize = true;
            _bottomDefaultButtonsPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _bottomDefaultButtonsPanel.Dock = DockStyle.Fill;
            _bottomDefaultButtonsPanel.Location = new Point(174, 0);
            _bottomDefaultButtonsPanel.Margin = new Padding(0);
            _bottomDefaultButtonsPanel.Name = "_bottomDefaultButtonsPanel";
            _bottomDefaultButtonsPanel.Size = new Size(195, 54);
            _bottomDefaultButtonsPanel.TabIndex = 3;
            // 
            // _toggleDetailsDontShowAgainTableLayoutPanel
            //             
            _toggleDetailsDontShowAgainTableLayoutPanel.AutoSize = true;
            _toggleDetailsDontShowAgainTableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            _toggleDetailsDontShowAgainTableLayoutPanel.ColumnCount = 1;
            _toggleDetailsDontShowAgainTableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            _toggleDetailsDontShowAgainTableLayoutPanel.Controls.Add(_toggleDetailButton, 0, 0);
            _toggleDetailsDontShowAgainTableLayoutPanel.Controls.Add(_dontAskAgainCheckEditor, 0, 1);
            _toggleDetailsDontShowAgainTableLayoutPanel.Dock = DockStyle.Fill;
            _toggleDetailsDontShowAgainTableLayoutPanel.Location = new Point(0, 0);
            _toggleDetailsDontShowAgainTableLayoutPanel.Margin = new Padding(0);
            _toggleDetailsDontShowAgainTableLayoutPanel.Name = "_toggleDetailsDontShowAgainTableLayoutPanel";
            _toggleDetailsDontShowAgainTableLayoutPanel.RowCount = 2;
            _toggleDetailsDontShowAgainTableLayoutPanel.RowStyles.Add(new RowStyle());
            _toggleDetailsDontShowAgainTableLayoutPanel.RowStyles.Add(new RowStyle());
            _toggleDetailsDontShowAgainTableLayoutPanel.Size = new Size(174, 54);
            _toggleDetailsDontShowAgainTableLayoutPanel.TabIndex = 5;
            // 
            // _toggleDetailButton
            //             
            _toggleDetailButton.AcceptsFocus = false;
            appearance1.BackColorAlpha = Infragistics.Win.Alpha.UseAlphaLevel;
            appearance1.BorderAlpha = Infragistics.Win.Alpha.UseAlphaLevel;
            appearance1.ImageHAlign = Infragistics.Win.HAlign.Left;
            appearance1.TextHAlignAsString = "Right";
            _toggleDetailButton.Appearance = appearance1;
            _toggleDetailButton.AutoSize = true;
            _toggleDetailButton.ButtonStyle = Infragistics.Win.UIElementButtonStyle.FlatBorderless;
            _toggleDetailButton.ImageSize = new Size(24, 24);
            _toggleDetailButton.Location = new Point(2, 6);
            _toggleDetailButton.Margin = new Padding(2, 6, 2, 0);
            _toggleDetailButton.Name = "_toggleDetailButton";
            _toggleDetailButton.Size = new Size(8, 8);
            _toggleDetailButton.TabIndex = 2;
            _toggleDetailButton.TabStop = false;
            _toggleDetailButton.UseOsThemes = Infragistics.Win.DefaultableBoolean.False;
            _toggleDetailButton.Visible = false;
            _toggleDetailButton.Click += _toggleDetailButton_Click;
            // 
            // _dontAskAgainCheckEditor
            //             

            appearance2.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
            _dontAskAgainCheckEditor.Appearance = appearance2;
            _dontAskAgainCheckEditor.AutoSize = true;
            _dontAskAgainCheckEditor.Location = new Point(10, 29);
            _dontAskAgainCheckEditor.Margin = new Padding(10, 15, 5, 8);
            _dontAskAgainCheckEditor.MaximumSize = new Size(300, 300);
            _dontAskAgainCheckEditor.Name = "_dontAskAgainCheckEditor";
            _dontAskAgainCheckEditor.Size = new Size(159, 17);
            _dontAskAgainCheckEditor.TabIndex = 4;
            _dontAskAgainCheckEditor.CheckedChanged += _dontAskAgainCheckEditor_CheckedChanged;
            // 
            // ultraFlowLayoutManager1
            // 
            ultraFlowLayoutManager1.ContainerControl = _bottomDefaultButtonsPanel;
            ultraFlowLayoutManager1.HorizontalAlignment = Infragistics.Win.Layout.DefaultableFlowLayoutAlignment.Right;
            ultraFlowLayoutManager1.Margins.Bottom = 6;
            ultraFlowLayoutManager1.Margins.Right = 4;
            ultraFlowLayoutManager1.Margins.Top = 5;
            // 
            // VistaStyleTaskDialog
            //             
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            ClientSize = new Size(369, 332);
            Controls.Add(_basePanel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(375, 99);
            Name = "VistaStyleTaskDialog";
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Controls.SetChildIndex(_basePanel, 0);
            ((ISupportInitialize)(_warningImage)).EndInit();
            _basePanel.ResumeLayout(false);
            _basePanel.PerformLayout();
            _basePanelTableLayoutPanel.ResumeLayout(false);
            _basePanelTableLayoutPanel.PerformLayout();
            _bottomGrayPanel.ResumeLayout(false);
            _bottomGrayPanel.PerformLayout();
            _bottomGrayTableLayoutPanel.ResumeLayout(false);
            _bottomGrayTableLayoutPanel.PerformLayout();
            _toggleDetailsDontShowAgainTableLayoutPanel.ResumeLayout(false);
            _toggleDetailsDontShowAgainTableLayoutPanel.PerformLayout();
            ((ISupportInitialize)(_dontAskAgainCheckEditor)).EndInit();
            ((ISupportInitialize)(ultraFlowLayoutManager1)).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
        #endregion

        /// <summary>
        /// Stays null until DetailText first receives non-empty text, at which point InitDetailText
        /// loads it.
        /// </summary>
        private Image _showDetailsImage;
        private Image _hideDetailsImage;
        /// <summary>
        /// Created in InitializeComponent. It holds the flow layout manager and every button
        /// created at runtime.
        /// </summary>
        private IContainer components;

        // ReSharper disable InconsistentNaming
        // ReSharper disable NotAccessedField.Local
        private CaptionLabel _instructionLabel;
        /// <summary>
        /// Holds one row per task button. The constructor clears the designer's placeholder row at
        /// runtime.
        /// </summary>
        private TableLayoutPanel _taskButtonTableLayoutPanel;
        private PictureBox _warningImage;
        private CaptionLabel _promptLabel;
        private CaptionLabel _detailLabel;
        private Panel _basePanel;
        private TableLayoutPanel _basePanelTableLayoutPanel;
        private Panel _bottomGrayPanel;
        private Infragistics.Win.Misc.UltraButton _toggleDetailButton;
        /// <summary>
        /// Cleared and refilled by the CommonButtons setter. Its width is clamped by
        /// ResizeDefaultButtonsPanel.
        /// </summary>
        private Panel _bottomDefaultButtonsPanel;
        private TableLayoutPanel _bottomGrayTableLayoutPanel;
        /// <summary>
        /// Its Checked state is DontShowAgainChecked. Its visibility follows DontShowAgainVisible
        /// in OnLoad.
        /// </summary>
        private CaptionUltraCheckEditor _dontAskAgainCheckEditor;
        private Infragistics.Win.Misc.UltraFlowLayoutManager ultraFlowLayoutManager1;
        private TableLayoutPanel _toggleDetailsDontShowAgainTableLayoutPanel;
        // ReSharper restore NotAccessedField.Local
        // ReSharper restore InconsistentNaming
    }
}
