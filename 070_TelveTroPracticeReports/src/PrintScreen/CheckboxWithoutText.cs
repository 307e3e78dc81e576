/*
 * A fixed 21x21 control that shows a 14x14 check editor centred over a hidden, disabled text
 * editor. The text editor is shown only while the check editor has focus, and it sits behind the
 * checkbox. OnLoad checks the designer sizes at normal DPI, then turns on resize handling and
 * centres both editors once. After that, every size change centres them again, and Checked reads
 * and writes the check editor directly.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinEditors;

namespace TelveTro.Practice.Reports.PrintScreen
{
    public class CheckboxWithoutText : System.Windows.Forms.UserControl
    {
        private readonly System.Drawing.Size _minimumSize = new System.Drawing.Size(21, 21);
        private readonly System.Drawing.Size _checkboxSize = new System.Drawing.Size(14, 14);
        private readonly System.Windows.Forms.Padding _defaultMargin = new System.Windows.Forms.Padding(0);

        /// <summary>
        /// Stays false until OnLoad, so size changes raised during InitializeComponent do not move
        /// the editors early; design mode ignores this flag.
        /// </summary>
        private bool _handleSizeChanged = false;

        private Infragistics.Win.UltraWinEditors.UltraCheckEditor _checkboxEditor;
        private Infragistics.Win.UltraWinEditors.UltraTextEditor _focusEditor;

        private void InitializeComponent()
        {
            this._checkboxEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
            this._focusEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
            ((System.ComponentModel.ISupportInitialize)(this._checkboxEditor)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._focusEditor)).BeginInit();
            this.SuspendLayout();
            // 
            // _checkboxEditor
            // 
            this._checkboxEditor.Location = new System.Drawing.Point(4, 4);
            this._checkboxEditor.Name = "_checkboxEditor";
            this._checkboxEditor.Size = new System.Drawing.Size(14, 14);
            this._checkboxEditor.TabIndex = 0;
            this._checkboxEditor.GotFocus += new System.EventHandler(PageBreaksCheckbox_GotFocus);
            this._checkboxEditor.LostFocus += new System.EventHandler(PageBreaksCheckbox_LostFocus);
            // 
            // _focusEditor
            // 
            this._focusEditor.Enabled = false;
            this._focusEditor.Location = new System.Drawing.Point(0, 0);
            this._focusEditor.Name = "_focusEditor";
            this._focusEditor.Size = new System.Drawing.Size(21, 21);
            this._focusEditor.TabIndex = 1;
            this._focusEditor.TabStop = false;
            this._focusEditor.Visible = false;
            // 
            // CheckboxWithoutText
            // 
            this.Controls.Add(this._checkboxEditor);
            this.Controls.Add(this._focusEditor);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.MinimumSize = new System.Drawing.Size(21, 21);
            this.Name = "CheckboxWithoutText";
            this.Size = new System.Drawing.Size(21, 21);
            ((System.ComponentModel.ISupportInitialize)(this._checkboxEditor)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._focusEditor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        public CheckboxWithoutText()
        {
            InitializeComponent();
        }

        protected override void OnLoad(EventArgs e)
        {
            if (!DesignMode)
            {
                if (this.IsNormalDpi())
                {
                    // At normal DPI the designer sizes must equal the size fields, because the
                    // centring maths and MinimumSize depend on them. Under other DPI settings the
                    // editors may have been scaled, so the check is skipped.
                    if (_focusEditor.Size != _minimumSize || _checkboxEditor.Size != _checkboxSize)
                    {
                        throw new InvalidOperationException();
                    }
                }
                _handleSizeChanged = true;
                // Runs one centring pass at the size the control has after loading.
                OnSizeChanged(EventArgs.Empty);
            }
            base.OnLoad(e);
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            if (DesignMode || _handleSizeChanged)
            {
                // place the _focusEditor in the center
                int deltaX = (Width - _focusEditor.Width) / 2;
                int deltaY = (Height - _focusEditor.Height) / 2;
                _focusEditor.Location = new Point(deltaX, deltaY);

                //now place the _checkboxEditor
                int checkDeltaX = (1 + _focusEditor.Width - _checkboxEditor.Width) / 2;
                int checkDeltaY = (1 + _focusEditor.Height - _checkboxEditor.Height) / 2;
                _checkboxEditor.Location = new Point(deltaX + checkDeltaX, deltaY + checkDeltaY);
            }
            base.OnSizeChanged(e);
        }

        [System.ComponentModel.DefaultValue(typeof(Size), "21, 21")]
        public override Size MinimumSize
        {
            // Any value assigned is ignored, so the minimum size stays 21x21.
            set { }
            get { return _minimumSize; }
        }

        protected override Padding DefaultMargin
        {
            get { return _defaultMargin; }
        }

        [System.ComponentModel.DefaultValue(false)]
        public bool Checked
        {
            set { _checkboxEditor.Checked = value; }
            get { return _checkboxEditor.Checked; }
        }

        #region EventHandlers
        private void PageBreaksCheckbox_GotFocus(object sender, EventArgs e)
        {
            _focusEditor.Visible = true;
        }

        private void PageBreaksCheckbox_LostFocus(object sender, EventArgs e)
        {
            _focusEditor.Visible = false;
        }
        #endregion EventHandlers

    }
}
