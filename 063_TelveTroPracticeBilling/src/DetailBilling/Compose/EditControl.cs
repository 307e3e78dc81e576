using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.SpellCheck;
using TelveTro.Common.Settings;
using TelveTro.PracticeSchema.Reports.Variables;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Billing.DetailBilling.Compose
{
    internal class EditControl : RtfControlBase
    {
        #region Instance variables

        private DocumentEditor _editor;
        private Cursor _previousCursor;
        private readonly RtfValue _previousRtfValue = new RtfValue();
        private readonly Dictionary<string, List<RtfValue>> _undoListDictionary = new Dictionary<string, List<RtfValue>>();
        private const int MaxUndosPerField = 20;

        private const int WM_PASTE = 0x0302; // http://msdn.microsoft.com/en-us/library/ms649022.aspx#WM_PASTE
        private bool _enteringField;
        private bool _loading;
        private bool _processingUndo;
        private bool _validationRequired;
        private bool _cueBannerVisible;

        // this is used to record all changes for undo purposes
        private bool _undoRequired;

        // This is used to track specific text that may have been auto corrected or something
        // that should display as the plain text (in OnTextChanged) instead of PlainText which
        // is a bit rough and unable to directionally track the many cases of auto corrected text
        private string _insertedText;

        #endregion

        #region Constructors

        public EditControl()
        {
            ScrollBars = RichTextBoxScrollBars.None;
            AllowSizeToFit = true;
            BorderStyle = BorderStyle.None;
            HideSelection = false;
        }

        #endregion

        #region Public properties

        public DocumentEditor Editor
        {
            get { return _editor; }
            set { _editor = value; }
        }

        public bool TextIsNumber =>
            Field != null && Field.DataType == DocumentFieldDataType.Number;

        public bool CueBannerVisible => _cueBannerVisible;

        public bool CanUndo => GetCanUndo();

        // Undo/Redo is only supported linearly; redo isn't possible
        public bool CanRedo => false;

        #endregion

        #region Events

        #region FieldSelected

        public event EventHandler<FieldSelectedEventArgs> FieldSelected;

        #endregion

        #region FieldContextMenuRequested

        public event EventHandler<FieldContextMenuRequestedEventArgs> FieldContextMenuRequested;

        #endregion

        #endregion

        #region Public methods

        #region Undo/Redo

        public void Undo()
        {
            UndoLastChange();
        }

        public void Redo()
        {
        }

        public void ClearUndo()
        {
        }

        public void ClearAllUndos()
        {
            // clears all undo points for all fields!
            _undoListDictionary.Clear();
        }

        #endregion

        #region Entering/Leaving field

        public void EnterField() =>
            EnterField(0, -1);

        public void EnterField(int selectionStart, int selectionLength)
        {
            if (Field == null)
                return;

            _enteringField = true;
            try
            {
                _insertedText = null;
                Cursor = DefaultCursor;
                _cueBannerVisible = false;

                LoadField();

                if (selectionLength == -1)
                    SelectAll();
                else
                    Select(selectionStart, selectionLength);

                // With the cue banner showing, the baseline is kept empty so the placeholder text
                // can never be restored by undo.
                if (_cueBannerVisible)
                    _previousRtfValue.SetSelectionValues(string.Empty, 0, 0);
                else
                    _previousRtfValue.SetSelectionValues(Field.IsRichText ? Field.Text : Rtf, SelectionStart, SelectionLength);

                // The first edit after entering a field always records the loaded value as an undo
                // point.
                _undoRequired = true;
                Modified = false;

                Visible = true;
                if (!Focused)
                    Focus();

                BringToFront();
            }
            finally
            {
                _enteringField = false;
            }
        }

        public void LeaveField()
        {
            if (Field == null)
                return;

            GuaranteeModifiedIsCurrent();
            if (!Modified)
                return;

            if (DocumentField.ValueIsValid(Field, Rtf))
            {
                bool fieldTextChanged;

                // numbers don't need to be rich text
                if (TextIsNumber)
                {
                    // we need to record the change in value
                    decimal previousValue = DocumentUtility.GetFieldDecimalValue(Field);

                    // set the field value
                    Field.Text = Rtf;
                    decimal currentValue = DocumentUtility.GetFieldDecimalValue(Field);
                    // Dependent calculation fields take the difference, not the new value. For
                    // example, going from 120.50 to 100.00 passes -20.50. A value that parses
                    // equal to the old one passes 0 and does not count as a change.
                    var valueDifference = currentValue - previousValue;
                    fieldTextChanged = valueDifference != 0;

                    // update any calculation fields dependant upon this value
                    DocumentUtility.UpdateDependantNumericFields(Field, valueDifference);
                }
                else
                {
                    string plainText = DocumentField.GetTextFromRtf(Rtf);
                    // Two conditions count the text as changed: it must differ from the stored
                    // plain text, and it must not equal the last text inserted by InsertText. Text
                    // that equals the inserted text triggers no spell check and no
                    // document-modified notice.
                    fieldTextChanged = Field.PlainText != plainText && (string.IsNullOrEmpty(_insertedText) || _insertedText != plainText);
                    Field.Text = Rtf;

                    // if the contents were changed, show the spell check box
                    // i.e. don't show it unless the contents were changed
                    if (fieldTextChanged)
                        CheckSpelling(Field);
                }

                // notify of change in document if appropriate
                if (fieldTextChanged)
                    _editor.NotifyDocumentModified();

                // revalidate section if necessary, if there are errors, truncated lines, etc
                if (Field.Section.HasErrors || Field.IsSummaryValue)
                {
                    _validationRequired = true;
                    OnValidating(new CancelEventArgs());
                }
            }
            else
            {
                ShowInvalidValueMessage();
            }

            Modified = false;
            _undoRequired = false;
            _processingUndo = false;
            // Clearing the baseline means that if OnTextChanged fires outside an edit session, it
            // pushes nothing useful.
            _previousRtfValue.SetSelectionValues(
                string.Empty, 0, 0); // reset prev rtf value to blank so no undo will be traced from this point
        }

        private static void CheckSpelling(DocumentField field)
        {
            // Number fields are never spell-checked, even when a caller passes one in.
            if (!UserPreferences.Instance.BillingAutoCheckSpelling
                || field.DataType == DocumentFieldDataType.Number)
            {
                return;
            }

            var textToSpellCheck = field.PlainText;
            if (string.IsNullOrEmpty(textToSpellCheck))
            {
                return;
            }

            using (var spellCheck = new SpellCheckDialog {SpellingText = textToSpellCheck})
            {
                spellCheck.RunSpellCheck();

                switch (spellCheck.DialogResult)
                {
                    case DialogResult.OK:
                        if (textToSpellCheck != spellCheck.SpellingText)
                            field.ChangeText(spellCheck.SpellingText);

                        break;
                    case DialogResult.Cancel:
                        // A cancelled check leaves the field text unchanged. Only OK with
                        // different text writes back.
                        spellCheck.Hide();
                        break;
                }
            }
        }

        #endregion

        #region Various text changes

        public void PasteText()
        {
            HideCueBanner();
            Paste();
        }

        public void InsertTab()
        {
            if (TextIsNumber)
                return;

            // insert a tab character
            HideCueBanner();

            // The undo point is taken before and after the insert. The first call makes the insert
            // push the old text. The second makes the next edit start a new undo step.
            RecordUndoPoint();

            SelectedText = "\t";

            RecordUndoPoint();
        }

        public void InsertText(string text)
        {
            if (TextIsNumber)
                return;

            HideCueBanner();

            RecordUndoPoint();

            SelectedText = text;
            _insertedText = text;

            RecordUndoPoint();
        }

        #endregion

        public void RecordUndoPoint() =>
            _undoRequired = true;

        public void ClearUndosForField(DocumentField field)
        {
            string fieldUniqueId = GetUniqueFieldId(field);
            if (_undoListDictionary.ContainsKey(fieldUniqueId))
                _undoListDictionary.Remove(fieldUniqueId);
        }

        protected override bool HandleOnContentsResized(Rectangle newRectangle)
        {
            if (base.HandleOnContentsResized(newRectangle))
            {
                Refresh();
                return true;
            }
            return false;
        }

        #endregion

        #region Overriden functionality

        protected override DocumentField Field => _editor?.SelectedField;

        protected override void LoadField()
        {
            base.LoadField();

            // only align decimals if a value (not cue banner) is present
            if (!_cueBannerVisible)
            {
                if (!Field.TextIsInitialized && Field.DataType == DocumentFieldDataType.Text)
                {
                    ShowCueBanner();
                    return;
                }

                if (Field.AlignDecimals)
                    AlignDecimals();
            }

            SelectAll();
            if (!Field.IsRichText)
            {
                // _loading suppresses the SelectionChanged events raised by the SelectAll and
                // alignment reset while loading.
                _loading = true;
                try
                {
                    SelectionAlignment = Field.Alignment;
                    // The native RichTextBox undo is cleared so that it can't undo back into the
                    // previous field's content. Undo here uses the per-field lists only.
                    base.ClearUndo();
                }
                finally
                {
                    _loading = false;
                }
            }
        }

        protected override void OnTextChanged(EventArgs e)
        {
            // if control is not initialized / field is not being edited, just bail
            if (Field == null || _enteringField || _processingUndo)
            {
                // nothing to do
                return;
            }

            // record undo if required
            if (_undoRequired)
                PushUndoValue(_previousRtfValue);

            // set modified flag
            if (!Modified)
                Modified = true;

            // this is a hack for re-selecting all the text after editing numbers; when
            // Text is empty, the control seems to get a brain fart on its font and size and
            // screws up the RichText retrieved on Leave. Re-selecting seems to fix it.
            if (string.IsNullOrEmpty(Text))
            {
                SelectAll();
                SelectionAlignment = Field.Alignment;
            }

            // record change in previous state
            _previousRtfValue.SetSelectionValues(Rtf, SelectionStart, SelectionLength);

            // notify of text changed message
            base.OnTextChanged(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // check for context menu event be right/secondary mouse button click
            if (e.Button == GetSecondaryMouseButton())
            {
                // convert to location relative to parent control (Editor[RzRichTextControl])
                var contextMenuPoint = Editor.PointToClient(PointToScreen(e.Location));
                // notify of field context menu requested message
                OnFieldContextMenuRequested(new FieldContextMenuRequestedEventArgs(Field, contextMenuPoint));
            }

            base.OnMouseDown(e);
        }

        protected override void OnMouseEnter(EventArgs e)
        {
            if (Cursor != Cursors.IBeam)
            {
                _previousCursor = Cursor;
                Cursor = Cursors.IBeam;
            }
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            if (Cursor == Cursors.IBeam)
            {
                // Note: It is very important that the "??" operator is used here because otherwise the call to 'get' the
                // cursor will cause the cursor to be 'set' again - in the case where the parent Control's Cursor is the
                // default 'DefaultCursor', it causes a new Cursor instance to be constructed & saved (i.e.
                // CreateDefaultCursor) in the parent's '_cursor' member var, preventing the use of the cached cursor.
                Cursor = _previousCursor ?? Parent.Cursor;
            }
            base.OnMouseLeave(e);
        }

        protected override void OnSelectionChanged(EventArgs e)
        {
            if (!_loading)
                base.OnSelectionChanged(e);
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Although the VK code is defined in winuser.h, .Net Framework reports the value + other modifier keys
            if (Field != null)
            {
                switch (keyData)
                {
                    case Keys.Tab:
                    case Keys.Tab | Keys.Shift:
                        // next/previous fields
                        DocumentField nextField = Field.GetNextField(keyData == Keys.Tab);
                        // GetNextField can return the current field at the end of the order. No
                        // selection event is raised then, but the key is still consumed.
                        if (!Field.Equals(nextField))
                            OnFieldSelected(new FieldSelectedEventArgs(nextField));
                        return true;
                    case Keys.Return | Keys.Shift:
                        // line feed
                        if (!TextIsNumber)
                        {
                            RecordUndoPoint();
                            SelectedText = SelectedText + Environment.NewLine;
                            RecordUndoPoint();
                        }
                        return true;
                    case Keys.Return:
                        if (UserPreferences.Instance.EnterAsTab)
                        {
                            // next/previous fields
                            DocumentField followingField = Field.GetNextField(true);
                            if (!Field.Equals(followingField))
                                OnFieldSelected(new FieldSelectedEventArgs(followingField));
                            return true;
                        }

                        // line feed
                        if (!TextIsNumber)
                        {
                            RecordUndoPoint();
                            SelectedText = SelectedText + Environment.NewLine;
                            RecordUndoPoint();
                        }
                        return true;
                    case Keys.Control | Keys.Alt | Keys.Up:
                        // move to previous section
                        _editor.MoveSelection(-1);
                        return true;
                    case Keys.Control | Keys.Alt | Keys.Down:
                        // move to next section
                        _editor.MoveSelection(+1);
                        return true;
                    case Keys.Apps:
                        // the shorcut key was pressed, we need to figure out where to put the context menu
                        OnFieldContextMenuRequested(new FieldContextMenuRequestedEventArgs(Field, Location));
                        return true;
                    case Keys.Control | Keys.V:
                        PasteText();
                        return true;
                    default:
                        // Any other key hides the placeholder before the base handles it, so typed
                        // input replaces the banner text and is not appended to it.
                        HideCueBanner();
                        break;
                }
            }

            return base.ProcessDialogKey(keyData);
        }

        protected override void OnValidating(CancelEventArgs e)
        {
            // Base validation runs only once per request set in LeaveField. Other validating
            // events are swallowed.
            if (_validationRequired)
            {
                // clear validation required, since it should be validated now
                _validationRequired = false;
                base.OnValidating(e);
            }
        }

        protected override void WndProc(ref Message m)
        {
            int msg = m.Msg;

            if (msg == WM_PASTE) // http://msdn.microsoft.com/en-us/library/ms649022.aspx#WM_PASTE
            {
                var rtfPasteHelper = new RtfPasteHelper(this);
                try
                {
                    // The clipboard is rewritten before the native paste handles WM_PASTE. The
                    // original is held in _original and restored afterwards.
                    rtfPasteHelper.PreprocessClipboardRtf();

                    // record undo point to ensure the replaced text is stored first
                    RecordUndoPoint();

                    // handle paste
                    base.WndProc(ref m);
                }
                finally
                {
                    // after paste is done, record ANOTHER undo point to ensure to REDO list can call to arriving at new state again
                    RecordUndoPoint();

                    // This runs in the finally block, so the user's clipboard content is put back
                    // even if the paste throws.
                    rtfPasteHelper.PostprocessClipboardRtf();
                }
            }
            else
            {
                base.WndProc(ref m);
            }
        }

        #endregion

        #region Raising events

        // FieldSelected
        protected virtual void OnFieldSelected(FieldSelectedEventArgs e)
        {
            FieldSelected?.Invoke(this, e);
        }

        // FieldContextMenuRequested
        protected virtual void OnFieldContextMenuRequested(FieldContextMenuRequestedEventArgs e)
        {
            FieldContextMenuRequested?.Invoke(this, e);
        }

        #endregion

        #region Private Undo/Redo methods

        private void UndoLastChange()
        {
            // This flag makes OnTextChanged return early while Rtf is replaced. Without it, the
            // restore would push a fresh undo entry and mark the field modified.
            _processingUndo = true;
            try
            {
                if (CanUndo)
                {
                    var undoValue = PopUndoValue();
                    if (undoValue != null && !string.IsNullOrEmpty(undoValue.Rtf)
                        && Rtf != undoValue.Rtf)
                    {
                        Rtf = undoValue.Rtf;
                        Select(undoValue.SelectionStart, undoValue.SelectionLength);
                    }
                }
            }
            finally
            {
                _processingUndo = false;
            }
        }

        private bool GetCanUndo()
        {
            if (_editor.ReadOnly)
                return false;
            if (_cueBannerVisible)
                return false;

            var fieldId = this.GetUniqueFieldId();
            if (fieldId == null)
                return false;
            if (!_undoListDictionary.ContainsKey(fieldId))
                return false;
            try
            {
                if (GetFieldUndoList().Count == 0)
                    return false;
            }
            catch (InvalidOperationException)
            {
                // happens when "Field" is null
                return false;
            }

            return true;
        }

        private RtfValue PopUndoValue()
        {
            if (!CanUndo)
                return null;

            List<RtfValue> undoList;

            try
            {
                undoList = GetFieldUndoList();
            }
            catch (InvalidOperationException)
            {
                // happens when "Field" is null
                return null;
            }

            if (undoList.Count > 0)
            {
                RtfValue prevValue = undoList[undoList.Count - 1];
                // pop it off
                if (undoList.Count > 0)
                    undoList.RemoveAt(
                        undoList.Count - 1);
                // Once the list is empty, the next edit has to record its starting state again, so
                // _undoRequired is set. The caret keeps its current position with no selection,
                // rather than the one saved in the entry.
                _undoRequired = undoList.Count == 0;

                if (_undoRequired)
                {
                    prevValue.SelectionStart = SelectionStart;
                    prevValue.SelectionLength = 0;
                }

                // reset last state recording process for additional undos/changes
                _previousRtfValue.SetSelectionValues(prevValue.Rtf, prevValue.SelectionStart,
                    prevValue.SelectionLength);

                return prevValue;
            }
            return null;
        }

        private void PushUndoValue(RtfValue undoValue)
        {
            if (_cueBannerVisible)
                return;

            List<RtfValue> undoList;

            try
            {
                undoList = GetFieldUndoList();
            }
            catch (InvalidOperationException)
            {
                // happens when "Field" is null
                return;
            }

            // reset undo list if it's too large
            if (undoList.Count > MaxUndosPerField)
                undoList.RemoveRange(0, undoList.Count - MaxUndosPerField);

            // add clone version of the untrusted/changeable passed versio
            undoList.Add(undoValue.Clone());

            // clear undo requirement, since we just did it
            _undoRequired = false;
        }

        private List<RtfValue> GetFieldUndoList()
        {
            var undoListId = GetUniqueFieldId();
            if (undoListId == null)
                throw new InvalidOperationException("undoListId == null");

            if (!_undoListDictionary.ContainsKey(undoListId))
            {
                _undoListDictionary.Add(undoListId, new List<RtfValue>());
            }
            return _undoListDictionary[undoListId];
        }

        private string GetUniqueFieldId()
        {
            // A null id means there is no field to key on. GetFieldUndoList throws
            // InvalidOperationException for it, which callers catch.
            if (Field?.Section?.GroupNode == null)
                return null;

            return GetUniqueFieldId(Field);
        }

        /// <summary>
        /// The key joins group name, group node key, section type and field name, so fields with
        /// the same name in different sections or groups keep separate histories.
        /// </summary>
        private static string GetUniqueFieldId(DocumentField field) =>
            InvariantCulture.Format("{0}_{1}_{2}_{3}", new object[] { field.Section.GroupNode.Group.Name, field.Section.GroupNode.Key, field.Section.Type, field.Name });

        private void ShowCueBanner()
        {
            Text = BillingStrings.Compose_NullText;
            Font = new Font("Arial", Field.Font.SizeInPoints, FontStyle.Italic);
            ForeColor = SystemColors.GrayText;
            SelectAll();
            SelectionAlignment = HorizontalAlignment.Left;
            base.ClearUndo();
            _cueBannerVisible = true;
        }

        private void HideCueBanner()
        {
            if (_cueBannerVisible)
            {
                try
                {
                    // The field is reloaded to restore its real font and colour before the
                    // placeholder text is wiped. The flag is cleared in finally so the banner
                    // cannot stay flagged if loading throws.
                    LoadField();
                    Text = string.Empty;
                    // The next text change pushes an empty baseline, so undo can return to the
                    // blank field and never to the placeholder.
                    _undoRequired = true;
                    _previousRtfValue.SetSelectionValues(string.Empty, 0, 0);
                }
                finally
                {
                    _cueBannerVisible = false;
                }
            }
        }

        #endregion

        #region Other methods

        private void AlignDecimals()
        {
            var alignDecimalsSupportField = Field.GetAlignDecimalsSupportField();
            if (alignDecimalsSupportField != null)
            {
                // The suffix text from the support field is appended after the value, and the
                // control is widened to reach that field's right edge. A support field that
                // doesn't extend past the right edge adds 0 width.
                var appendTextFormat = alignDecimalsSupportField.GetOutputFormatSuffix(Text);
                AppendText(appendTextFormat);
                float extraWidth = Math.Max(0f, alignDecimalsSupportField.Width + alignDecimalsSupportField.Location.X - Field.Right);
                SetSafeClientSize(Size + WorldToDeviceSize(new SizeF(extraWidth, 0f)));
            }
        }

        /// <summary>
        /// When the mouse buttons are swapped, the physical secondary button reports as Left.
        /// </summary>
        private static MouseButtons GetSecondaryMouseButton() =>
            SystemInformation.MouseButtonsSwapped ? MouseButtons.Left : MouseButtons.Right;

        private void ShowInvalidValueMessage()
        {
            string errorMessage = BillingStrings.Compose_ValueEnteredIsNotValidPrompt;
            if (Field.DataType == DocumentFieldDataType.Number)
            {
                errorMessage += (" " + ControlStrings.SmartCalculatorDropDown_InvalidInputMessage);
            }
            else
            {
                string pattern = OutputFormatManager.GetUIPattern(Formatter.CurrentCulture, Field.OutputFormatType, Field.OutputFormat);
                if (!string.IsNullOrEmpty(pattern))
                    errorMessage += (" " + StringFormatter.Format(BillingStrings.Compose_PleaseEnterValueFormatPrompt,
                                                                  pattern));
            }

            MessageBox.Show(this, errorMessage, BrandManager.GetProductName(Formatter.CurrentUICulture),
                MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
        }

        private void GuaranteeModifiedIsCurrent()
        {
            // Number fields and the placeholder are skipped because their Text can differ from
            // PlainText without any edit, through formatting or banner text.
            if (Modified || Field.DataType == DocumentFieldDataType.Number || _cueBannerVisible)
                return;

            Modified = Text != Field.PlainText;
        }

        #endregion

        #region Nested RtfValue class

        private class RtfValue
        {
            private string _rtf;
            private int _selectionStart;
            private int _selectionLength;

            public RtfValue() { }

            private RtfValue(string rtf, int selectionStart,
                int selectionLength)
            {
                _rtf = rtf;
                _selectionStart = selectionStart;
                _selectionLength = selectionLength;
            }

            public void SetSelectionValues(string rtf, int selectionStart, int selectionLength)
            {
                _rtf = rtf;
                _selectionStart = selectionStart;
                _selectionLength = selectionLength;
            }

            public string Rtf
            {
                get => _rtf;
                set => _rtf = value;
            }

            public int SelectionStart
            {
                get => _selectionStart;
                set => _selectionStart = value;
            }

            public int SelectionLength
            {
                get => _selectionLength;
                set => _selectionLength = value;
            }

            public RtfValue Clone() => new RtfValue(_rtf, _selectionStart, _selectionLength);
        }

        #endregion

        /// <summary>
        /// Used to "fixup" clipboard text because, when we copy & paste text, we sometimes get
        /// an extra line feed that causes an extra empty line at the bottom.
        /// </summary>
        private class RtfPasteHelper
        {
            private readonly EditControl _editControl;
            private bool _clipboardModified;
            private bool _canPostprocessNumber;
            private bool _canPostprocessText;
            private RtfInfo _original;
            private int _pasteToIndex;

            public RtfPasteHelper(EditControl editControl) =>
                _editControl = editControl;

            public void PreprocessClipboardRtf()
            {
                if (Clipboard.ContainsText(TextDataFormat.Rtf))
                {
                    try
                    {
                        // The insert position is captured before the paste moves the caret.
                        // Postprocessing depends on it.
                        _pasteToIndex = _editControl.SelectionStart;

                        var rtf = Clipboard.GetText(TextDataFormat.Rtf);
                        // obtain original information
                        _original = new RtfInfo(rtf);

                        // obtain info to ensure post-processing works properly
                        _canPostprocessNumber = _editControl.TextIsNumber;
                        // This has to be worked out on the control's text before the paste,
                        // because it compares the paste position against the existing lines.
                        _canPostprocessText = CanPostprocessText();

                        // remove the extra line feed at the end of rtf text
                        RemoveRtfExtraLineFeed(ref rtf);
                        Clipboard.SetText(rtf, TextDataFormat.Rtf);
                        _clipboardModified = true;
                    }
                    catch (ExternalException)
                    {
                        // will occur if the clipboard is being held by another application
                        // unfortunately there's no workaround for this
                    }
                }
            }

            public void PostprocessClipboardRtf()
            {
                if (!_clipboardModified)
                    return;

                // save original selection
                var savedSelectionStart = _editControl.SelectionStart;
                var savedSelectionLength = _editControl.SelectionLength;

                try
                {
                    if (_canPostprocessNumber)
                    {
                        _editControl.SelectAll();
                        if (_editControl.SelectionAlignment != _editControl.Field.Alignment)
                            _editControl.SelectionAlignment = _editControl.Field.Alignment;
                    }
                    else if (_canPostprocessText)
                    {
                        try
                        {
                            // The start adds the last-line offset from the original text to the
                            // paste position. If the range falls outside the text, Select
                            // throws and the alignment below goes to the current selection
                            // instead.
                            _editControl.Select(_pasteToIndex + _original.LastLineStart,
                                _original.LastLineLength);
                        }
                        catch (ArgumentOutOfRangeException)
                        {
                            // occurs reasonably randomly; this is bad because it means we can't figure out the current state yet accurately
                        }
                        _editControl.SelectionAlignment = _original.LastLineAlignment;
                    }
                }
                finally
                {
                    // restore original selection
                    try
                    {
                        _editControl.Select(savedSelectionStart, savedSelectionLength);
                    }
                    catch (ArgumentOutOfRangeException)
                    {
                        // occurs reasonably randomly; this is bad because it means we can't figure out the current state yet accurately
                    }
                    RestoreClipboardRtf();
                }
            }

            private bool CanPostprocessText()
            {
                if (string.IsNullOrEmpty(_editControl.Text))
                    return _original.HasMultipleLines;
                // When the whole text is selected, everything gets replaced, so postprocessing is
                // always allowed.
                if (_editControl.TextLength == _editControl.SelectionLength)
                    // assume entire control has been replace
                    return true;

                // examine paste-to line before pasting
                var pasteToLine = _editControl.GetLineFromCharIndex(_pasteToIndex);
                var pasteToLineStart = _editControl.GetFirstCharIndexFromLine(pasteToLine);
                var firstLine = pasteToLineStart;
                var nextLine = _editControl.GetFirstCharIndexFromLine(pasteToLine + 1);
                // if nextLine == -1 it's the last line, so check the length of the text as the last index
                var lastLine = Math.Max(firstLine < nextLine ? nextLine - 1 : _editControl.TextLength - 1, 0);
                var lastLineIsBlank = _editControl.TextLength == _pasteToIndex;
                return (_original.EndsWithNewLine && _pasteToIndex == pasteToLineStart) ||
                       (_original.StartsWithNewLine && _pasteToIndex == lastLine) ||
                       (_original.HasMultipleLines && lastLineIsBlank);
            }

            private void RestoreClipboardRtf()
            {
                if (!_clipboardModified)
                    return;
                try
                {
                    Clipboard.Clear();
                    Clipboard.SetText(_original.Rtf, TextDataFormat.Rtf);
                }
                catch (ExternalException)
                {
                    // will occur if the clipboard is being held by another application
                    // unfortunately there's no workaround for this
                }
            }

            private static void RemoveRtfExtraLineFeed(ref string rtf)
            {
                if (string.IsNullOrEmpty(rtf))
                    return;

                // The match is only on the exact ending "\par" + CRLF + "}" + CRLF. Any other
                // ending leaves the RTF as it is.
                if (StringOrdinal.EndsWith(rtf, @"\par" + "\r\n}\r\n"))
                    // remove the extra line feed right before the closing bracket
                    rtf = rtf.Substring(0, rtf.Length - (@"\par" + "\r\n}\r\n").Length) + "}\r\n";
            }

            private class RtfInfo
            {
                private readonly string _rtf;
                private int _lastLineStart;
                private int _lastLineLength;
                private HorizontalAlignment _lastLineAlignment;
                private bool _endsWithNewLine;
                private bool _startsWithNewLine;
                private bool _hasMultipleLines;

                public RtfInfo(string rtf)
                {
                    _rtf = rtf;
                    InitializeFromRtf();
                }

                public string Rtf => _rtf;

                public int LastLineStart => _lastLineStart;

                public int LastLineLength => _lastLineLength;

                public HorizontalAlignment LastLineAlignment => _lastLineAlignment;

                public bool StartsWithNewLine => _startsWithNewLine;

                public bool EndsWithNewLine => _endsWithNewLine;

                public bool HasMultipleLines => _hasMultipleLines;

                private void InitializeFromRtf()
                {
                    using (var rtfBox = new RichTextBox())
                    {
                        rtfBox.Rtf = _rtf;
                        _startsWithNewLine = StringOrdinal.StartsWith(rtfBox.Text, "\n");
                        _endsWithNewLine = StringOrdinal.EndsWith(rtfBox.Text, "\n");
                        var lastLine = rtfBox.GetLineFromCharIndex(Math.Max(rtfBox.TextLength - 1, 0));
                        // Measuring from the last character means text ending in "\n" counts its
                        // final line break as a line.
                        _hasMultipleLines = lastLine > 0;
                        _lastLineStart = rtfBox.GetFirstCharIndexFromLine(lastLine);
                        // When the line lookup gives -1, the length and alignment stay at their
                        // defaults, 0 and Left.
                        if (_lastLineStart == -1)
                        {
                            _lastLineStart = 0;
                            return;
                        }

                        _lastLineLength = rtfBox.TextLength - _lastLineStart;
                        rtfBox.Select(_lastLineStart, _lastLineLength);
                        _lastLineAlignment = rtfBox.SelectionAlignment;
                    }
                }
            }
        }
    }
}
