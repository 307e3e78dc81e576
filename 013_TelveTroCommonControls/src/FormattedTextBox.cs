/*
 * A text box that delegates format rules to the inherited TextFormatter and drives them from
 * WinForms events. Focus entry selects all text and records it. Validating checks IsValid, then
 * either shows an error or writes back the final formatted text. The optional confirmation
 * callback runs only when the text differs from what was recorded on entry. Validated clears that
 * record, and each text change reformats the text in place while keeping the caret.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Models;

namespace TelveTro.Common.Controls
{
    /// <summary>
    /// Can enforce a data format on the text displayed in this textbox.
    /// </summary>
    public class FormattedTextBox : ZenlelixTextBox, ISupportInitialize, IEnterExitEventUser
    {
        private int minLength;
        private bool isValidating;
        private bool _disposed;
        /// <summary>
        /// Text as it stood when focus arrived, compared in OnValidating to decide whether
        /// confirmation runs; null means not yet recorded, and OnExit resets it.
        /// </summary>
        private string _textOnEnter;

        [DefaultValue(FormatType.None)]
        [Category("Format")]
        [Description("The format of the text in this textbox.")]
        public FormatType Format
        {
            get => TextFormatter.Format;
            set
            {
                TextFormatter.Format = value;
                // Rerun so the casing and the MaxLength forwarding follow the new format.
                SetProperties();
            }
        }

        [DefaultValue(FormatType.Ssn)]
        [Category("Format")]
        [Description("The default format of the text in this textbox when Format is SsnOrEin.")]
        public FormatType SsnOrEinDefaultFormat
        {
            get => TextFormatter.SsnOrEinDefaultFormat;
            set
            {
                // Any other value throws and leaves the previous setting in place.
                if (value != FormatType.Ssn && value != FormatType.Ein)
                    throw new InvalidEnumArgumentException("Ein and Ssn are the only valid values for this property.");

                TextFormatter.SsnOrEinDefaultFormat = value;
            }
        }

        /// <summary>
        /// Records the text prior to formatting.
        /// </summary>
        public string TextBeforeFormatting { get; private set; }

        [Browsable(false)]
        [DefaultValue(null)]
        public Func<FormattedTextBox, string, object, bool> DataEntryConfirmationAction { protected get; set; }

        [Browsable(false)]
        [DefaultValue(null)]
        public object DataEntryConfirmationData { protected get; set; }

        [DefaultValue(0)]
        [Category("Behavior")]
        [Description("The minimum length of a valid string in the textbox.")]
        public int MinLength
        {
            get { return minLength; }
            set
            {
                // Negative values are clamped, so -3 is stored as 0, and the same value is
                // forwarded to TextFormatter so both agree.
                if (value < 0)
                    value = 0;
                minLength = value;
                TextFormatter.MinLength = minLength;
            }
        }

        [Browsable(false)]
        protected bool IsValidating
        {
            get { return isValidating; }
            set { isValidating = value; }
        }

        [Category("Ein/Ssn")]
        [Description("If this is an Ein or Ssn textbox, indicates whether \"Applied For\" is a valid entry.")]
        [DefaultValue(true)]
        public bool AppliedForIsValid
        {
            get => TextFormatter.AppliedForIsValid;
            set => TextFormatter.AppliedForIsValid = value;
        }

        [Category("Ein/Ssn")]
        [Description(
            "If this is an Ein or Ssn textbox, indicates whether the user is allowed to enter \"Applied For\" as a valid value.  You can still programmatically set the value to \"Applied For\".")]
        [DefaultValue(true)]
        public bool CanEnterAppliedFor
        {
            get => TextFormatter.CanEnterAppliedFor;
            set => TextFormatter.CanEnterAppliedFor = value;
        }

        /// <summary>
        ///     Required for designer.
        /// </summary>
        public FormattedTextBox(IContainer container)
        {
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            container.Add(this);

            //
            // Required for Windows.Forms Class Composition Designer support
            //
            InitializeComponent();
        }

        public FormattedTextBox()
        {
            //
            // Required for Windows.Forms Class Composition Designer support
            //
            InitializeComponent();
        }

        private void InitializeComponent()
        {
        }

        private void SetProperties()
        {
            // Don't really want to do this in design mode - we're using it at runtime only.
            if (ZenlelixEnvironment.InVisualStudio)
                return;

            // CharacterCasing is only ever raised to Upper here; no branch sets it back.
            if (Format == FormatType.SsnOrEin || Format == FormatType.UpperCase)
                CharacterCasing = CharacterCasing.Upper;

            // MaxLength is copied only when SetProperties runs, so later changes to MaxLength
            // reach the formatter only on the next Format change or EndInit.
            TextFormatter.MaxLength = MaxLength;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            string originalText = Text;
            // Text is replaced before base.OnKeyDown, so KeyDown subscribers see the reformatted
            // text.
            Text = TextFormatter.FormatOnKeyDown(originalText, e);
            base.OnKeyDown(e);
        }

        protected override void Dispose(bool disposing)
        {
            // A second Dispose returns at once, without clearing the callbacks again or calling
            // base.
            if (_disposed)
                return;

            if (disposing)
            {
                DataEntryConfirmationAction = null;
                DataEntryConfirmationData = null;
            }

            _disposed = true;
            base.Dispose(disposing);
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            // Captured before any reformatting, including on the skip path below.
            TextBeforeFormatting = Text;

            // When the focused control has CausesValidation off, as a CancelButtonController
            // button does, the error is cleared and no checks run.
            if (CancelButtonController.SkipValidation(this))
            {
                ErrorProvider.SetError(this, "");
                base.OnValidating(e);
                return;
            }

            IsValidating = true;

            if (!IsValid(Text, true))
            {
                ErrorProvider.SetError(this, TextFormatter.FormatErrorText);
                e.Cancel = true;
            }

            if (!e.Cancel)
            {
                var newText = Text;

                // The final pass uses true; Text is assigned only when it changed, to avoid a
                // redundant TextChanged.
                newText = TextFormatter.FormatText(newText, true);

                if (Text != newText)
                    Text = newText;

                ErrorProvider.SetError(this, "");
                DoTextChanged();
            }

            // Only if the cancel hasn't been set from above....
            if (!e.Cancel && _textOnEnter != Text && !RunDataEntryConfirmation(Text))
                e.Cancel = true;

            // Base handlers run last and so see e.Cancel from both the format check and the
            // confirmation. For example, text left exactly as it was on entry skips confirmation.
            base.OnValidating(e);

            IsValidating = false;
        }

        public void OnEnter(object originalValue)
        {
            if (!CausesValidation)
                return;

            // Only the first call records, so repeated Enter events before Validated keep the
            // earliest value; external callers may pass a model value, which is converted with
            // Formatter.CurrentCulture.
            if (_textOnEnter == null)
            {
                // Preserve the precise value of the input as text.
                _textOnEnter = Convert.ToString(originalValue, Formatter.CurrentCulture);
            }
        }

        public void OnExit()
        {
            _textOnEnter = null;
        }

        protected override void OnEnter(EventArgs e)
        {
            SelectAll();
            base.OnEnter(e);
            // Runs after base.OnEnter and records the current Text as the entry value.
            OnEnter(Text);
        }

        protected override void OnValidated(EventArgs e)
        {
            base.OnValidated(e);
            // Cleared after base handlers, so the next focus entry records fresh text.
            OnExit();
        }

        public bool RunDataEntryConfirmation(string text)
        {
            // Only if it's enabled and not read-only
            var runConf = true;
            // The callback runs only when it is set and the box is editable and enabled; otherwise
            // the result is true. A false result cancels validation in OnValidating.
            if (DataEntryConfirmationAction != null && !ReadOnly && Enabled) runConf = DataEntryConfirmationAction(this, text, DataEntryConfirmationData);

            return runConf;
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // Also fires for formatting assignments made by DoTextChanged; that nested call
            // assigns Text only when it differs, so it ends once formatting yields the same text.
            ErrorProvider.SetError(this, "");

            DoTextChanged();

            base.OnTextChanged(e);
        }

        protected override void OnDataBindingsChanged(CollectionChangeAction action)
        {
            // When a binding is added or refreshed and the bound text is invalid, the box is
            // blanked instead of showing it.
            if (action == CollectionChangeAction.Add || action == CollectionChangeAction.Refresh)
                if (!IsValid(Text, true))
                    Text = "";

            base.OnDataBindingsChanged(action);
        }

        protected virtual void DoTextChanged()
        {
            if (Format == FormatType.None)
                return;

            var newText = Text;

            // -1 marks "no caret to track" outside edit mode. The formatter receives the position
            // by ref and may move it.
            var selstart = -1;
            if (IsInEditMode) selstart = SelectionStart;

            newText = TextFormatter.FormatText(newText, false, ref selstart);

            if (newText != Text) Text = newText;

            // The formatter's caret position is restored after Text is assigned, because setting
            // Text moves the caret.
            if (IsInEditMode && selstart != SelectionStart) SelectionStart = selstart;
        }

        #region ISupportInitialize Members

        public void BeginInit()
        {
        }

        public void EndInit()
        {
            // Runs once the designer has set Format and MaxLength, so SetProperties reads their
            // final values.
            SetProperties();
        }

        #endregion
    }
}
