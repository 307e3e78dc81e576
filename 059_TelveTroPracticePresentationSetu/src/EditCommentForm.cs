/*
 * Shows a grid cell's text in a modal dialog for viewing or editing, with an EditCommentScreen
 * doing the editing, prompt checks and spell checking. A constructor stores the cell, and OnLoad
 * hands it to the screen. On close, the form asks whether to keep unsaved changes, and it refuses
 * an OK close until the screen's required prompts are filled. CheckLengthForAutoDialog measures
 * the text being edited against the cell's edit area and, when it overflows, opens the dialog and
 * writes the accepted text back to the cell.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;
#pragma warning disable 415

namespace TelveTro.Practice.Presentation.Setup
{
    public class EditCommentForm : JalsaLiaForm
	{
        private Container components;
		private UltraGridCell _commentCell;
	    private readonly bool _readOnly;
        private EditCommentScreen _editCommentScreen;
        private Button _closeButton;
        /// <summary>
        /// Horizontal space the form adds around the screen, measured right after
        /// InitializeComponent so PerformTranslation can widen the form to fit the screen's
        /// preferred width.
        /// </summary>
        private readonly int _paddingFactor;

        /// <summary>
        /// The close button is 1 by 1 pixel with no tab stop and is the form's CancelButton, so
        /// Escape or its click closes the dialog with DialogResult.Cancel.
        /// </summary>
        private void InitializeComponent()
        {
            _closeButton = new Button();
            _editCommentScreen = new EditCommentScreen();
            SuspendLayout();

            _closeButton.DialogResult = DialogResult.Cancel;
            _closeButton.Location = new Point(50, 100);
            _closeButton.Name = "_closeButton";
            _closeButton.Size = new Size(1, 1);
            _closeButton.TabIndex = 1;
            _closeButton.TabStop = false;
            _closeButton.Click += closeButton_Click;

            _editCommentScreen.BackColor = SystemColors.Control;
            _editCommentScreen.Dock = DockStyle.Fill;
            _editCommentScreen.Location = new Point(0, 0);
            _editCommentScreen.Name = "_editCommentScreen";
            _editCommentScreen.Padding = new Padding(0, 0, 0, 4);
            _editCommentScreen.Size = new Size(328, 270);
            _editCommentScreen.TabIndex = 0;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = _closeButton;
            ClientSize = new Size(328, 270);
            Controls.Add(_editCommentScreen);
            Controls.Add(_closeButton);
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(344, 308);
            Name = "EditCommentForm";
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            KeyDown += EditCommentForm_KeyDown;
            Controls.SetChildIndex(_closeButton, 0);
            Controls.SetChildIndex(_editCommentScreen, 0);
            ResumeLayout(false);
        }

        #region Dispose

        protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
                components?.Dispose();
#pragma warning restore 415
			}
			base.Dispose(disposing);
		}

		#endregion

	    public EditCommentForm()
		{
			InitializeComponent();
            _paddingFactor = Width - _editCommentScreen.Width;
			Text = Strings.EditCommentForm_Comment;
		}

        public EditCommentForm(UltraGridCell commentCell) 
            : this(commentCell, false)
        {
        }

	    public EditCommentForm(UltraGridCell commentCell, bool readOnly)
            : this(commentCell, readOnly, false)
	    {
	    }

	    /// <summary>
	    /// With isAutoOpen set, the screen's text editor is selected before the dialog is shown, as
	    /// CheckLengthForAutoDialog requests.
	    /// </summary>
	    public EditCommentForm(UltraGridCell commentCell, bool readOnly, bool isAutoOpen)
	    {
            InitializeComponent();
            _paddingFactor = Width - _editCommentScreen.Width;
            CommentCell = commentCell;
            _readOnly = readOnly;
            if (isAutoOpen)
            {
                _editCommentScreen.SelectTextEditorControl();
            }
	    }

        /// <summary>
        /// Setting the cell also titles the form with the column header caption, and the setter
        /// reads the value's Column, so a null cell is not accepted.
        /// </summary>
        private UltraGridCell CommentCell
        {
            set
            {
                _commentCell = value;
                Text = _commentCell.Column.Header.Caption;
            }
        }

        public string CommentText => _editCommentScreen.CommentText;

        public bool AllowInsertVariableDate 
        { 
            get { return _editCommentScreen.AllowInsertVariableDate; } 
            set { _editCommentScreen.AllowInsertVariableDate = value; } 
        }

        public bool AutoSpellCheck { get; set; }

        protected override void OnClosing(CancelEventArgs e)
		{
            base.OnClosing(e);
            if (e.Cancel)
            {
                return;
            }

            // The question is asked only when the screen allows prompting and the edited text
            // differs from the cell's. Yes closes with OK, No closes with Cancel, and any other
            // answer keeps the form open.
            if (_editCommentScreen.PromptUser && _commentCell != null && _editCommentScreen.CommentText != _commentCell.Text) // User made modification
            {
                switch (MessageBox.Show(this, Strings.EditCommentForm_DoYouWantToKeepChanges, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question))
                {
                    case DialogResult.Yes:
                        DialogResult = DialogResult.OK;
                        break;
                    case DialogResult.No:
                        DialogResult = DialogResult.Cancel;
                        break;
                    default:
                        e.Cancel = true;
                        break;
                }
            }

            // An OK close, from Yes above or from a control that sets OK, is blocked while
            // EvaluateTextPrompts returns false. Spell checking runs only when the close will go
            // ahead and AutoSpellCheck is on.
            if (DialogResult == DialogResult.OK)
            {
                bool hasNoRequiredPromptText = !_editCommentScreen.EvaluateTextPrompts();
                e.Cancel = hasNoRequiredPromptText;
                if (!e.Cancel && AutoSpellCheck)
                {
                    _editCommentScreen.RunSpellCheck();
                }
            }
		}

        protected override void OnLoad(EventArgs e)
		{
            base.OnLoad(e);
            // The screen is set up at load rather than in the constructor. This is skipped in the
            // designer and when no cell was given, as with the parameterless constructor.
            if (!DesignMode && _commentCell != null)
            {
                _editCommentScreen.Initialize(_commentCell, _readOnly);
            }
		}

        public static void ShowComment([CanBeNull]IWin32Window parentControl, [NotNull]UltraGridCell cell)
        {
            // Read-only view of the cell, titled with the column header caption.
            EditCommentForm dialog = new EditCommentForm(cell, true)
                                         {
                                             Text = cell.Column.Header.Caption,
                                         };
            dialog.ShowDialog(parentControl);
        }

        private void EditCommentForm_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Escape)
            {
                Close();
            }
        }

        private void closeButton_Click(object sender, EventArgs e)
        {
            Close();
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();

            // Only the minimum width changes: the screen's preferred width plus the stored padding
            // and the form's left and right margins. The minimum height stays as it is.
            int newWidth = _editCommentScreen.PreferredSize.Width + _paddingFactor + Margin.Right + Margin.Left;
            MinimumSize = new Size(newWidth, MinimumSize.Height);
        }

        /// <summary>
        /// Invokes the EditCommentForm if the text of the cell does not fit. It assumes that the cell is in edit mode.
        /// </summary>
        public static bool CheckLengthForAutoDialog(UltraGridCell cell, Control control)
        {
            // Returns true only when the text overflowed and the dialog closed with OK; the cell
            // must be in edit mode so its edited element's inner rectangle can be read.
            using (Graphics graphics = control.CreateGraphics())
            {
                AppearanceData appearance = new AppearanceData();
                cell.ResolveAppearance(ref appearance, AppearancePropFlags.FontData);
                // The font comes from the cell's resolved appearance and falls back to the
                // control's own font.
                Font fontToUse = appearance.CreateFont(control.Font) ?? control.Font;
                if (graphics.MeasureString(cell.Text, fontToUse).Width > cell.EditorResolved.ElementBeingEdited.RectInsideBorders.Width)
                {
                    using (EditCommentForm f = new EditCommentForm(cell, false, true)
                    {
                        AllowInsertVariableDate = true,
                        AutoSpellCheck = UserPreferences.Instance.EntryAutoCheckSpelling,
                    })
                    {
                        if (f.ShowDialog(control.FindForm()) == DialogResult.OK)
                        {
                            cell.Value = f.CommentText;
                            // The font is disposed only when it was created here, never the
                            // control's font. This has to happen before the early return, because
                            // the later disposal is not reached.
                            if (!ReferenceEquals(fontToUse, control.Font))
                            {
                                fontToUse.Dispose();
                            }
                            return true;
                        }
                    }
                }

                if (!ReferenceEquals(fontToUse, control.Font))
                {
                    fontToUse.Dispose();
                }
            }

            return false;
        }
    }
}
