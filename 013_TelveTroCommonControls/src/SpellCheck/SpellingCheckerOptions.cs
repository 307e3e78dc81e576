/*
 * Modal dialog that shows ten spell-checker options as check boxes and writes them back to the
 * SSCE spell-check session. On load it fetches a session id, copies each option into its check
 * box, then sets localized texts and fixes the table's minimum width. Clicking OK writes every
 * check box back as 1 or 0 under the same session id, and the button's OK DialogResult then closes
 * the form. Cancel closes without writing anything.
 */
using System;
using System.Windows.Forms;
using TelveTro.Common.SpellChecker;
using Infragistics.Win.UltraWinEditors;

namespace TelveTro.Common.Controls.SpellCheck
{
    /// <summary>
    /// The SpellingCheckerOptions class gives an end user the ability to customize the behavior of 
    /// the spelling checker.
    /// </summary>
    [ZenlelixHelpAttribute(@"Setup\csh_spellingcheckeroptions.htm")]
    [RememberSizeAndLocationAttribute]
    internal class SpellingCheckerOptions : JalsaLiaForm
    {
        /// <summary>
        /// Set in OnLoad and read by LoadOption and SaveOption, so OK_Click depends on OnLoad
        /// having already run.
        /// </summary>
        private short _sessionId;
        private UltraCheckEditor _ignoreCapWordsUltraCheckEditor;
        private UltraCheckEditor _ignoreAllCapsUltraCheckEditor;
        private UltraCheckEditor _ignoreNumberWordsUltraCheckEditor;
        private UltraCheckEditor _ignoreMixedCaseUltraCheckEditor;
        private UltraCheckEditor _ignoreDomainNamesUltraCheckEditor;
        private UltraCheckEditor _reportDoubledWordsUltraCheckEditor;
        private UltraCheckEditor _caseSensitiveUltraCheckEditor;
        private UltraCheckEditor _phoneticSuggestionUltraCheckEditor;
        private UltraCheckEditor _typoSuggestionsUltraCheckEditor;
        private UltraCheckEditor _suggestSplitWordsUltraCheckEditor;
        private Button _okButton;
        private Button _cancelButton;

        private FlowLayoutPanel _buttonFlowLayoutPanel;
        private TableLayoutPanel _tableLayoutPanel;
        private System.ComponentModel.Container components;

        /// <summary>
        /// Initializes a new instance of the SpellingCheckerOptions class.
        /// </summary>
        public SpellingCheckerOptions()
        {
            // Builds the controls only; option values are not read until OnLoad.
            InitializeComponent();
        }

        /// <summary>
        /// Places the ten check boxes in column 1, rows 0 to 9, of a three-column table that has an
        /// 8-pixel left gutter, a stretching middle column and a 12-pixel right gutter; every row
        /// is 28 pixels. The right-to-left flow panel holds Cancel first, so Cancel is rightmost
        /// and OK sits to its left. Setting the table to child index 0 last puts it in front, so
        /// the bottom-docked button panel is docked first and the fill-docked table takes the space
        /// that remains.
        /// </summary>
        private void InitializeComponent()
        {
            this._ignoreCapWordsUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._ignoreAllCapsUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._ignoreNumberWordsUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._ignoreMixedCaseUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._ignoreDomainNamesUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._reportDoubledWordsUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._caseSensitiveUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._phoneticSuggestionUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._typoSuggestionsUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._suggestSplitWordsUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._okButton = new System.Windows.Forms.Button();
            this._cancelButton = new System.Windows.Forms.Button();
            this._buttonFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._ignoreCapWordsUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ignoreAllCapsUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ignoreNumberWordsUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ignoreMixedCaseUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._ignoreDomainNamesUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._reportDoubledWordsUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._caseSensitiveUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._phoneticSuggestionUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._typoSuggestionsUltraCheckEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._suggestSplitWordsUltraCheckEditor)).BeginInit();
            this._buttonFlowLayoutPanel.SuspendLayout();
            this._tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _ignoreCapWordsUltraCheckEditor
            // 
            this._ignoreCapWordsUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._ignoreCapWordsUltraCheckEditor.Location = new System.Drawing.Point(11, 3);
            this._ignoreCapWordsUltraCheckEditor.Name = "_ignoreCapWordsUltraCheckEditor";
            this._ignoreCapWordsUltraCheckEditor.Size = new System.Drawing.Size(296, 22);
            this._ignoreCapWordsUltraCheckEditor.TabIndex = 0;
            // 
            // _ignoreAllCapsUltraCheckEditor
            // 
            this._ignoreAllCapsUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._ignoreAllCapsUltraCheckEditor.Location = new System.Drawing.Point(11, 31);
            this._ignoreAllCapsUltraCheckEditor.Name = "_ignoreAllCapsUltraCheckEditor";
            this._ignoreAllCapsUltraCheckEditor.Size = new System.Drawing.Size(296, 22);
            this._ignoreAllCapsUltraCheckEditor.TabIndex = 1;
            // 
            // _ignoreNumberWordsUltraCheckEditor
            // 
            this._ignoreNumberWordsUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._ignoreNumberWordsUltraCheckEditor.Location = new System.Drawing.Point(11, 59);
            this._ignoreNumberWordsUltraCheckEditor.Name = "_ignoreNumberWordsUltraCheckEditor";
            this._ignoreNumberWordsUltraCheckEditor.Size = new System.Drawing.Size(296, 22);
            this._ignoreNumberWordsUltraCheckEditor.TabIndex = 2;
            // 
            // _ignoreMixedCaseUltraCheckEditor
            // 
            this._ignoreMixedCaseUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._ignoreMixedCaseUltraCheckEditor.Location = new System.Drawing.Point(11, 87);
            this._ignoreMixedCaseUltraCheckEditor.Name = "_ignoreMixedCaseUltraCheckEditor";
            this._ignoreMixedCaseUltraCheckEditor.Size = new System.Drawing.Size(296, 22);
            this._ignoreMixedCaseUltraCheckEditor.TabIndex = 3;
            // 
            // _ignoreDomainNamesUltraCheckEditor
            // 
            this._ignoreDomainNamesUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._ignoreDomainNamesUltraCheckEditor.Location = new System.Drawing.Point(11, 115);
            this._ignoreDomainNamesUltraCheckEditor.Name = "_ignoreDomainNamesUltraCheckEditor";
            this._ignoreDomainNamesUltraCheckEditor.Size = new System.Drawing.Size(296, 22);
            this._ignoreDomainNamesUltraCheckEditor.TabIndex = 4;
            // 
            // _reportDoubledWordsUltraCheckEditor
            // 
            this._reportDoubledWordsUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._reportDoubledWordsUltraCheckEditor.Location = new System.Drawing.Point(11, 143);
            this._reportDoubledWordsUltraCheckEditor.Name = "_reportDoubledWordsUltraCheckEditor";
            this._reportDoubledWordsUltraCheckEditor.Size = new System.Drawing.Size(296, 22);
            this._reportDoubledWordsUltraCheckEditor.TabIndex = 5;
            // 
            // _caseSensitiveUltraCheckEditor
            // 
            this._caseSensitiveUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._caseSensitiveUltraCheckEditor.Location = new System.Drawing.Point(11, 171);
            this._caseSensitiveUltraCheckEditor.Name = "_caseSensitiveUltraCheckEditor";
            this._caseSensitiveUltraCheckEditor.Size = new System.Drawing.Size(296, 22);
            this._caseSensitiveUltraCheckEditor.TabIndex = 6;
            // 
            // _phoneticSuggestionUltraCheckEditor
            // 
            this._phoneticSuggestionUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._phoneticSuggestionUltraCheckEditor.Location = new System.Drawing.Point(11, 199);
            this._phoneticSuggestionUltraCheckEditor.Name = "_phoneticSuggestionUltraCheckEditor";
            this._phoneticSuggestionUltraCheckEditor.Size = new System.Drawing.Size(296, 22);
            this._phoneticSuggestionUltraCheckEditor.TabIndex = 7;
            // 
            // _typoSuggestionsUltraCheckEditor
            // 
            this._typoSuggestionsUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._typoSuggestionsUltraCheckEditor.Location = new System.Drawing.Point(11, 227);
            this._typoSuggestionsUltraCheckEditor.Name = "_typoSuggestionsUltraCheckEditor";
            this._typoSuggestionsUltraCheckEditor.Size = new System.Drawing.Size(296, 22);
            this._typoSuggestionsUltraCheckEditor.TabIndex = 8;
            // 
            // _suggestSplitWordsUltraCheckEditor
            // 
            this._suggestSplitWordsUltraCheckEditor.Dock = System.Windows.Forms.DockStyle.Fill;
            this._suggestSplitWordsUltraCheckEditor.Location = new System.Drawing.Point(11, 255);
            this._suggestSplitWordsUltraCheckEditor.Name = "_suggestSplitWordsUltraCheckEditor";
            this._suggestSplitWordsUltraCheckEditor.Size = new System.Drawing.Size(296, 39);
            this._suggestSplitWordsUltraCheckEditor.TabIndex = 9;
            // 
            // _okButton
            // 
            this._okButton.AutoSize = true;
            this._okButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._okButton.Location = new System.Drawing.Point(158, 3);
            this._okButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._okButton.Name = "_okButton";
            this._okButton.Size = new System.Drawing.Size(75, 23);
            this._okButton.TabIndex = 11;
            this._okButton.Click += new System.EventHandler(this.OK_Click);
            // 
            // _cancelButton
            // 
            this._cancelButton.AutoSize = true;
            this._cancelButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._cancelButton.Location = new System.Drawing.Point(239, 3);
            this._cancelButton.Margin = new System.Windows.Forms.Padding(3, 3, 8, 8);
            this._cancelButton.MinimumSize = new System.Drawing.Size(75, 23);
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.Size = new System.Drawing.Size(75, 23);
            this._cancelButton.TabIndex = 12;
            // 
            // _buttonFlowLayoutPanel
            // 
            this._buttonFlowLayoutPanel.Controls.Add(this._cancelButton);
            this._buttonFlowLayoutPanel.Controls.Add(this._okButton);
            this._buttonFlowLayoutPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this._buttonFlowLayoutPanel.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
            this._buttonFlowLayoutPanel.Location = new System.Drawing.Point(0, 297);
            this._buttonFlowLayoutPanel.Margin = new System.Windows.Forms.Padding(3, 3, 8, 8);
            this._buttonFlowLayoutPanel.Name = "_buttonFlowLayoutPanel";
            this._buttonFlowLayoutPanel.Size = new System.Drawing.Size(322, 36);
            this._buttonFlowLayoutPanel.TabIndex = 13;
            this._buttonFlowLayoutPanel.WrapContents = false;
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.ColumnCount = 3;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
            this._tableLayoutPanel.Controls.Add(this._ignoreCapWordsUltraCheckEditor, 1, 0);
            this._tableLayoutPanel.Controls.Add(this._ignoreAllCapsUltraCheckEditor, 1, 1);
            this._tableLayoutPanel.Controls.Add(this._ignoreNumberWordsUltraCheckEditor, 1, 2);
            this._tableLayoutPanel.Controls.Add(this._suggestSplitWordsUltraCheckEditor, 1, 9);
            this._tableLayoutPanel.Controls.Add(this._ignoreMixedCaseUltraCheckEditor, 1, 3);
            this._tableLayoutPanel.Controls.Add(this._typoSuggestionsUltraCheckEditor, 1, 8);
            this._tableLayoutPanel.Controls.Add(this._ignoreDomainNamesUltraCheckEditor, 1, 4);
            this._tableLayoutPanel.Controls.Add(this._phoneticSuggestionUltraCheckEditor, 1, 7);
            this._tableLayoutPanel.Controls.Add(this._reportDoubledWordsUltraCheckEditor, 1, 5);
            this._tableLayoutPanel.Controls.Add(this._caseSensitiveUltraCheckEditor, 1, 6);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.MinimumSize = new System.Drawing.Size(303, 284);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 10;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(322, 297);
            this._tableLayoutPanel.TabIndex = 14;
            // 
            // SpellingCheckerOptions
            // 
            this.AcceptButton = this._okButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this._cancelButton;
            this.ClientSize = new System.Drawing.Size(322, 333);
            this.Controls.Add(this._tableLayoutPanel);
            this.Controls.Add(this._buttonFlowLayoutPanel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(338, 371);
            this.Name = "SpellingCheckerOptions";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Controls.SetChildIndex(this._buttonFlowLayoutPanel, 0);
            this.Controls.SetChildIndex(this._tableLayoutPanel, 0);
            ((System.ComponentModel.ISupportInitialize)(this._ignoreCapWordsUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ignoreAllCapsUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ignoreNumberWordsUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ignoreMixedCaseUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._ignoreDomainNamesUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._reportDoubledWordsUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._caseSensitiveUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._phoneticSuggestionUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._typoSuggestionsUltraCheckEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._suggestSplitWordsUltraCheckEditor)).EndInit();
            this._buttonFlowLayoutPanel.ResumeLayout(false);
            this._buttonFlowLayoutPanel.PerformLayout();
            this._tableLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
        #region Overrides
        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed:otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit dispose, not during finalization.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Read the current spellchecker options.
        /// </summary>
        /// <param name="e">An EventArgs that contains the event data.</param>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // Must come before the LoadOption calls, which all query this session id.
            _sessionId = SSCESpellCheck.GetSid();

            // A box is set only when the option is on; otherwise it keeps its initial unchecked
            // state.
            LoadOption(_ignoreCapWordsUltraCheckEditor, SSCESpellCheckOptions.IgnoreCappedWord);
            LoadOption(_ignoreAllCapsUltraCheckEditor, SSCESpellCheckOptions.IgnoreAllCapsWord);
            LoadOption(_ignoreNumberWordsUltraCheckEditor, SSCESpellCheckOptions.IgnoreMixedDigits);
            LoadOption(_ignoreMixedCaseUltraCheckEditor, SSCESpellCheckOptions.IgnoreMixedCase);
            LoadOption(_ignoreDomainNamesUltraCheckEditor, SSCESpellCheckOptions.IgnoreDomainName);
            LoadOption(_reportDoubledWordsUltraCheckEditor, SSCESpellCheckOptions.ReportDoubledWord);
            LoadOption(_caseSensitiveUltraCheckEditor, SSCESpellCheckOptions.CaseSensitive);
            LoadOption(_phoneticSuggestionUltraCheckEditor, SSCESpellCheckOptions.SuggestPhonetic);
            LoadOption(_typoSuggestionsUltraCheckEditor, SSCESpellCheckOptions.SuggestTypographical);
            LoadOption(_suggestSplitWordsUltraCheckEditor, SSCESpellCheckOptions.SuggestSplitWords);

            // Runs after the options are loaded, so the minimum width is measured from the
            // translated labels.
            PerformTranslation();
        }
        #endregion

        /// <summary>
        /// Perform translation of controls
        /// </summary>
        public override void PerformTranslation()
        {
            // Base translation runs first, so the texts set below take precedence over anything
            // the base class sets.
            base.PerformTranslation();

            Text = ControlStrings.SpellingCheckerOptions_Title;
            _ignoreCapWordsUltraCheckEditor.Text = ControlStrings.SpellingCheckerOptions_IgnoreCapitalizedWords;
            _ignoreAllCapsUltraCheckEditor.Text = ControlStrings.SpellingCheckerOptions_IgnoreAllCaps;
            _ignoreNumberWordsUltraCheckEditor.Text = ControlStrings.SpellingCheckerOptions_IgnoreWordsWithNumbers;
            _ignoreMixedCaseUltraCheckEditor.Text = ControlStrings.SpellingCheckerOptions_IgnoreWordsWithMixedCase;
            _ignoreDomainNamesUltraCheckEditor.Text = ControlStrings.SpellingCheckerOptions_IgnoreDomainNames;
            _reportDoubledWordsUltraCheckEditor.Text = ControlStrings.SpellingCheckerOptions_ReportDoubleWords;
            _caseSensitiveUltraCheckEditor.Text = ControlStrings.SpellingCheckerOptions_CaseSensitive;
            _phoneticSuggestionUltraCheckEditor.Text = ControlStrings.SpellingCheckerOptions_PhoneticSuggestions;
            _typoSuggestionsUltraCheckEditor.Text = ControlStrings.SpellingCheckerOptions_TypographicalSuggestions;
            _suggestSplitWordsUltraCheckEditor.Text = ControlStrings.SpellingCheckerOptions_SuggestSplitWords;

            _okButton.Text = ControlStrings.Dialog_OK_Button;
            _cancelButton.Text = ControlStrings.Dialog_Cancel_Button;

            // We can't determine the width of completely un-wrapped text ahead of time.
            // So manually set it.
            var minWidth = _tableLayoutPanel.PreferredSize.Width + Margin.Left + Margin.Right;

            // Width is the table's preferred width plus the form's left and right margins. For
            // example, a preferred width of 300 with margins of 3 on each side gives 306; the
            // height stays at the table's current height.
            var minSize = new System.Drawing.Size(
                minWidth,
                _tableLayoutPanel.Height
            );

            // Stops the table from being laid out narrower than its unwrapped labels need.
            _tableLayoutPanel.MinimumSize = minSize;
        }

        private void LoadOption(UltraCheckEditor checkBox, SSCESpellCheckOptions option)
        {
            // Any nonzero value returned by GetOption counts as enabled.
            if (SSCESpellCheck.GetOption(_sessionId, option) != 0)
            {
                checkBox.Checked = true;
            }
        }

        /// <summary>
        /// Writes all ten options, including unchanged ones, before the OK DialogResult closes the
        /// dialog.
        /// </summary>
        private void OK_Click(object sender, EventArgs e)
        {
            SaveOption(_ignoreCapWordsUltraCheckEditor, SSCESpellCheckOptions.IgnoreCappedWord);
            SaveOption(_ignoreAllCapsUltraCheckEditor, SSCESpellCheckOptions.IgnoreAllCapsWord);
            SaveOption(_ignoreNumberWordsUltraCheckEditor, SSCESpellCheckOptions.IgnoreMixedDigits);
            SaveOption(_ignoreMixedCaseUltraCheckEditor, SSCESpellCheckOptions.IgnoreMixedCase);
            SaveOption(_ignoreDomainNamesUltraCheckEditor, SSCESpellCheckOptions.IgnoreDomainName);
            SaveOption(_reportDoubledWordsUltraCheckEditor, SSCESpellCheckOptions.ReportDoubledWord);
            SaveOption(_caseSensitiveUltraCheckEditor, SSCESpellCheckOptions.CaseSensitive);
            SaveOption(_phoneticSuggestionUltraCheckEditor, SSCESpellCheckOptions.SuggestPhonetic);
            SaveOption(_typoSuggestionsUltraCheckEditor, SSCESpellCheckOptions.SuggestTypographical);
            SaveOption(_suggestSplitWordsUltraCheckEditor, SSCESpellCheckOptions.SuggestSplitWords);
        }

        private void SaveOption(UltraCheckEditor checkBox, SSCESpellCheckOptions option)
        {
            // Maps the check state to 1 for checked and 0 for unchecked, the same encoding that
            // LoadOption reads back as nonzero or zero.
            if (checkBox.Checked)
            {
                SSCESpellCheck.SetOption(_sessionId, option, 1);
            }
            else
            {
                SSCESpellCheck.SetOption(_sessionId, option, 0);
            }
        }
    }
}
