/*
 * Edits the text of a grid comment cell in a multiline editor. Initialize copies the cell's text,
 * maximum length and caret in, or locks the screen down when it is read-only; callers then read
 * CommentText and PromptUser back. A standard text picked in the search box is looked up by key
 * and written over the editor's selection, cut to fit MaxLength. _valueInserted makes sure each
 * pick is inserted once, although several events can trigger insertion. Spell checking and
 * variable-date insertion rewrite the editor text, and _selectionStart/_selectionLength hold the
 * caret that is restored whenever the editor enters edit mode.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.DataService;
using static TelveTro.Common.ResourceLoader;
using TelveTro.Practice.Controls.Extensions;
using TelveTro.Practice.Controls.VariableText;
using TelveTro.Practice.Images;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Strings = TelveTro.Practice.Resources.Strings;


namespace TelveTro.Practice.Presentation.Setup {
    public partial class EditCommentScreen : TelveTro.Common.Controls.ApplicationScreenBase {

        /// <summary>
        /// Caret position and selection length that are reapplied when the editor enters edit mode.
        /// They are set from the grid cell in Initialize and again after a variable date is pasted.
        /// </summary>
        private int _selectionStart;
        private int _selectionLength;

        /// <summary>
        /// Kept so PerformTranslation labels the cancel button OK when the screen is read-only.
        /// </summary>
        private bool _checkReadOnly;

        /// <summary>
        /// Stays true until OK or Cancel is clicked, or until Initialize finds the screen
        /// read-only.
        /// </summary>
        private bool _promptUser = true;

        /// <summary>
        /// True once the current standard-text pick has been handled. A value change or Enter in
        /// the search box resets it, so close-up, exit-edit-mode and Enter together insert a pick
        /// only once.
        /// </summary>
        private bool _valueInserted;
        /// <summary>
        /// While bound to true, the editor's Enter handler skips SelectAll, so focusing the editor
        /// after a paste keeps the caret where it is.
        /// </summary>
        private readonly DynamicallyBindable<bool> _ignoreEnter = new DynamicallyBindable<bool>();
        private bool _allowInsertVariableDate;
        /// <summary>
        /// Editor text as of Initialize or the last spell check. RunSpellCheck compares against it
        /// to skip text that has not changed.
        /// </summary>
        private string _commentTextPriorToSpellCheck;

        public EditCommentScreen() {
            InitializeComponent();

            // The image is not loaded while running inside Visual Studio.
            if (!ZenlelixEnvironment.InVisualStudio) {
                _insertVariableDateButton.Appearance.Image = Loader.LoadImage("CalendarViewNew", ResourceLoader.ImageTypes.PngAlpha);
            }

            _commentUltraTextEditor.Enter += _commentUltraTextEditor_Enter;
        }
        
        /// <summary>
        /// Selecting everything on focus lets typing replace the whole comment, unless _ignoreEnter
        /// is set.
        /// </summary>
        private void _commentUltraTextEditor_Enter(object sender,EventArgs e) {
            if (!_ignoreEnter.Value) {
                _commentUltraTextEditor.SelectAll();
            }
        }

        internal bool AllowInsertVariableDate {
            get {
                return this._allowInsertVariableDate;
            }
            set {
                this._allowInsertVariableDate = value;
                this._insertVariableDateButton.Visible = value;
            }
        }
        /// <summary>
        /// Calling this twice with no edits in between runs the checker at most once, because the
        /// baseline is refreshed after each check.
        /// </summary>
        internal void RunSpellCheck() {
            string currentTextPriorToSpellCheck = _commentUltraTextEditor.Text;
            if (this._commentTextPriorToSpellCheck != currentTextPriorToSpellCheck) {
                RunSpellCheckAndUpdateEditorText();
            }
        }

        internal void SelectTextEditorControl() {
            this._commentUltraTextEditor.Select();
        }

        internal string CommentText {
            get { return _commentUltraTextEditor.Text; }
        }

        internal bool PromptUser {
            get { return _promptUser; }
        }

        /// <summary>
        /// Copies the cell's text and its column's MaxLength into the editor. The caret is copied
        /// only when the cell is in edit mode; otherwise the saved selection stays at its zero
        /// defaults.
        /// </summary>
        internal void Initialize(UltraGridCell commentCell,bool readOnly) {
            this._commentUltraTextEditor.Text = commentCell.Text;
            this._commentUltraTextEditor.MaxLength = commentCell.Column.MaxLength;
            this._checkReadOnly = readOnly;

            // Baseline for RunSpellCheck, so the unedited starting text is not spell-checked.
            this._commentTextPriorToSpellCheck = this._commentUltraTextEditor.Text;

            // Read-only hides OK and spell check, disables standard texts, relabels cancel as OK
            // and clears PromptUser. It returns before the caret is copied.
            if (readOnly) {
                this._checkSpellingButton.Visible = false;
                this._okButton.Visible = false;
                this._standardTextDropDownList.Enabled = false;
                this._commentUltraTextEditor.ReadOnly = true;
                this._cancelButton.Text = Strings.OK;
                this._promptUser = false;
                return;
            }

            if (commentCell.IsInEditMode) {
                this._selectionStart = commentCell.SelStart;
                this._selectionLength = commentCell.SelLength;
                this._commentUltraTextEditor.SelectionStart = _selectionStart;
                this._commentUltraTextEditor.SelectionLength = _selectionLength;
            }

        }

        /// <summary>
        /// Returns true when the text is empty, has no prompts, or the prompt dialog is accepted,
        /// which replaces the text with the evaluated result. It returns false only when that
        /// dialog is dismissed.
        /// </summary>
        internal bool EvaluateTextPrompts() {
            if (string.IsNullOrEmpty(this._commentUltraTextEditor.Text)) {
                return true;
            }

            using (DefineTextPromptForm promptForm = new DefineTextPromptForm()) {
                promptForm.OriginalText = this._commentUltraTextEditor.Text;
                if (!promptForm.HasPrompts) {
                    return true;
                }

                if (DialogResult.OK == promptForm.ShowDialog(this)) {
                    _commentUltraTextEditor.Text = promptForm.EvaluatedText;
                    return true;
                }
                return false;
            }
        }

        protected override void OnLoad(EventArgs e) {
            base.OnLoad(e);
        }

        /// <summary>
        /// Enter in the standard-text box forces insertion: clearing _valueInserted first lets the
        /// current pick go in even if Validated already marked it handled. When Enter is treated as
        /// Tab, the key is consumed here.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData) {
            if (_standardTextDropDownList.ContainsFocus && keyData == Keys.Return) {
                _valueInserted = false;
                InsertTextIfAppropriate();
                if (UserPreferences.Instance.EnterAsTab) {
                    return true;
                }
            }
            return base.ProcessDialogKey(keyData);
        }
        /// <summary>
        /// Reapplies the saved caret each time the editor enters edit mode; skipped when read-only.
        /// </summary>
        private void CommentUltraTextEditor_AfterEnterEditMode(object sender,EventArgs e) {
            if (!_commentUltraTextEditor.ReadOnly) {
                this._commentUltraTextEditor.SelectionStart = this._selectionStart;
                this._commentUltraTextEditor.SelectionLength = this._selectionLength;
            }
        }

        /// <summary>
        /// OK and Cancel share this handler, and either click clears PromptUser.
        /// </summary>
        private void DialogButton_Click(object sender,EventArgs e) {
            this._promptUser = false;
        }

        private void CheckSpellingButton_Click(object sender,EventArgs e) {
            RunSpellCheckAndUpdateEditorText();
        }

        /// <summary>
        /// The text is replaced only when the checker changed it and the result fits. With
        /// MaxLength 100, a 100-character result is rejected because the test is strictly
        /// less-than; a MaxLength of zero or less means no limit. The baseline is refreshed in
        /// every case.
        /// </summary>
        private void RunSpellCheckAndUpdateEditorText() {
            string spellCheckResult = TelveTro.Common.Controls.SpellCheck.SpellCheckDialog.CheckSpelling(_commentUltraTextEditor.Text);

            if (_commentUltraTextEditor.Text != spellCheckResult) {
                if (_commentUltraTextEditor.MaxLength <= 0 ||
                    spellCheckResult.Length < _commentUltraTextEditor.MaxLength) {
                    _commentUltraTextEditor.Text = spellCheckResult;
                }
            }
            _commentTextPriorToSpellCheck = _commentUltraTextEditor.Text;
        }

        /// <summary>
        /// Marks the pick as handled, so later InsertTextIfAppropriate calls do nothing until the
        /// value changes.
        /// </summary>
        private void _standardTextDropDownList_Validated(object sender,EventArgs e) {
            this._valueInserted = true;
        }

        /// <summary>
        /// Inserts the formula at the caret by placing it on the clipboard and pasting. If the
        /// caret was at the end, it is moved past the insert: a 10-character comment plus an
        /// 8-character formula puts it at 18. The saved caret is then updated for
        /// AfterEnterEditMode.
        /// </summary>
        private void InsertVariableDateButton_Click(object sender,EventArgs e) {
            using (InsertVariableDateForm insertVariableDateForm = new InsertVariableDateForm()) {
                if (DialogResult.OK == insertVariableDateForm.ShowDialog(this)) {
                    string variableText = insertVariableDateForm.FormulaText;

                    if (!string.IsNullOrEmpty(variableText)) {
                        int selectionStart = this._commentUltraTextEditor.SelectionStart;
                        int commentLength = this._commentUltraTextEditor.Text.Length;
                        bool cursorAtEnd = selectionStart == commentLength;

                        UltraTextEditor textEditor = this._commentUltraTextEditor;
                        this.SetClipboardData(variableText);
                        textEditor.Paste();

                        // Focusing inside the binding keeps the Enter handler from selecting all;
                        // the flag reverts when the using block ends.
                        using (_ignoreEnter.BoundTo(true)) {
                            textEditor.Focus();
                            if (cursorAtEnd) {
                                this._commentUltraTextEditor.SelectionStart = commentLength + variableText.Length;
                            }
                            this._selectionStart = this._commentUltraTextEditor.SelectionStart;
                            this._selectionLength = this._commentUltraTextEditor.SelectionLength;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fires only when Control is the sole modifier, so Ctrl+Shift+A does nothing here.
        /// </summary>
        private void _commentUltraTextEditor_KeyUp(object sender,KeyEventArgs e) {
            if (e.Modifiers == Keys.Control) {
                if (e.KeyCode == Keys.A) {
                    this._commentUltraTextEditor.SelectAll();
                    e.Handled = true;
                }
            }
        }

        private void _standardTextDropDownList_ValueChanged(object sender,EventArgs e) {
            this._valueInserted = false;
        }

        private void _standardTextDropDownList_AfterEditorButtonCloseUp(object sender,EditorButtonEventArgs e) {
            InsertTextIfAppropriate();
        }

        private void _standardTextDropDownList_AfterExitEditMode(object sender,EventArgs e) {
            InsertTextIfAppropriate();
        }

        /// <summary>
        /// Writes the chosen standard text's long description over the editor selection. Free room
        /// is MaxLength minus the unselected text: MaxLength 50, text 40 with 5 selected gives 15,
        /// so a 20-character description is cut to 15. A null key leaves _valueInserted as it was;
        /// a null description still marks the pick handled.
        /// </summary>
        private void InsertTextIfAppropriate() {
            if (!this._valueInserted) {
                int? standardTextKey = this._standardTextDropDownList.Key as int?;
                if (standardTextKey != null) {
                    string textToInsert = (string)ServiceManager.CurrentDataService.QueryScalar(
                        PracticeSchema.Entities.StandardText.Restrict(PracticeSchema.Fields.StandardTextKey == standardTextKey.Value).
                            DropAllBut(PracticeSchema.Fields.LongDescription));
                    if (textToInsert != null) {
                        if (this._commentUltraTextEditor.MaxLength > 0) {
                            int maxTextLength = this._commentUltraTextEditor.MaxLength - (this._commentUltraTextEditor.Text.Length - this._commentUltraTextEditor.SelectedText.Length);
                            if (textToInsert.Length > maxTextLength) {
                                textToInsert = textToInsert.Remove(maxTextLength);
                            }
                        }
                        this._commentUltraTextEditor.SelectedText = textToInsert;
                    }
                    this._valueInserted = true;
                    this._standardTextDropDownList.SelectAll();
                }
            }
        }

        /// <summary>
        /// Selecting all on entry lets a new search replace the old one.
        /// </summary>
        private void _standardTextDropDownList_Enter(object sender,EventArgs e) {
            this._standardTextDropDownList.SelectAll();
        }

        /// <summary>
        /// Performs the translation.
        /// </summary>
        public override void PerformTranslation() {
            // Matches Initialize, where a read-only screen's cancel button serves as OK.
            this._cancelButton.Text = _checkReadOnly ? Strings.OK : Strings.Cancel;
            _okButton.Text = Strings.OK;
            _checkSpellingButton.Text = Strings.EditCommentScreen_CheckSpelling;
            _standardTextLabel.Text = Strings.EditCommentScreen_StandardText;
            this._toolTip.SetToolTip(this._insertVariableDateButton, Strings.EditCommentScreen_InsertVariableDate);

            // Minimum sizes are set after the labels, because translated text changes the
            // preferred widths; the current heights are kept.
            _flowLayoutCommentScreen.MinimumSize = new Size(_flowLayoutCommentScreen.PreferredSize.Width,
                _flowLayoutCommentScreen.Height);
            MinimumSize = new Size(_tableLayoutPanelCommentScreen.PreferredSize.Width, MinimumSize.Height);

            base.PerformTranslation();
        }
    }
}
