/*
 * Pairs a checkbox with a list control that is enabled only while the box is ticked. It saves the
 * list value, or null when the box is unticked, under a single key.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TelveTro.Practice.Controls
{
    public class ListWithCheckboxControl : UserControl, IMultiEditControl
    {
        #region Fields (2)

        /// <summary>
        /// Key that SaveValues stores the value under; fixed at construction.
        /// </summary>
        private readonly string _columnNameKey;

        private IContainer components;
        private CheckBox _checkBox;
        private SingleValueControl _singleValueControl1;

        #endregion Fields

        #region Constructors (1)

        public ListWithCheckboxControl(string columnNameKey)
        {
            _columnNameKey = columnNameKey;
            InitializeComponent();
        }

        #endregion Constructors

        #region Delegates and Events (1)

        // Events (1) 

        private void checkBox_CheckedChanged(object sender, EventArgs e)
        {
            // The list starts disabled in InitializeComponent and follows the checkbox state from
            // then on. The sender is the checkbox wired up there.
            CheckBox checkBox = sender as CheckBox;
            if (checkBox != null) {
                _singleValueControl1.Enabled = checkBox.Checked;
            }
        }

        #endregion Delegates and Events

        #region Properties (2)

        public bool Checked
        {
            get { return _checkBox.Checked; }
            set { _checkBox.Checked = value; }
        }

        public SingleValueControl ListControl
        {
            get { return _singleValueControl1; }
        }

        #endregion Properties

        #region Methods (1)

        // Public Methods (1) 

        public bool SaveValues(Hashtable ht)
        {
            bool saveSuccess;

            try {
                object value = null;
                // An unticked box stores null under the key instead of leaving the key out, so
                // every successful save contains the key.
                if (_checkBox.Checked) {
                    value = _singleValueControl1.Value;
                }
                ht.Add(_columnNameKey, value);
                saveSuccess = true;
            }
            catch {
                // A null key or a key already in ht makes Hashtable.Add throw. The exception is
                // swallowed and reported as false.
                saveSuccess = false;
            }

            return saveSuccess;
        }

        #endregion Methods

        #region Component Designer generated code

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._checkBox = new CheckBox();
            this._singleValueControl1 = new SingleValueControl();
            ((ISupportInitialize)(this._singleValueControl1)).BeginInit();
            this.SuspendLayout();
            // 
            // _checkBox
            // 
            this._checkBox.Dock = DockStyle.Left;
            this._checkBox.Location = new Point(0, 0);
            this._checkBox.Name = "_checkBox";
            this._checkBox.Size = new Size(20, 23);
            this._checkBox.TabIndex = 0;
            this._checkBox.UseVisualStyleBackColor = true;
            this._checkBox.CheckedChanged += new EventHandler(this.checkBox_CheckedChanged);
            // 
            // _singleValueControl1
            // 
            this._singleValueControl1.AllowPopupMenu = false;
            this._singleValueControl1.CharacterCasing = CharacterCasing.Normal;
            this._singleValueControl1.Dock = DockStyle.Fill;
            this._singleValueControl1.Enabled = false;
            this._singleValueControl1.KeyName = null;
            this._singleValueControl1.Location = new Point(20, 0);
            this._singleValueControl1.Name = "_singleValueControl1";
            this._singleValueControl1.Size = new Size(40, 22);
            this._singleValueControl1.TabIndex = 1;
            // 
            // ListWithCheckboxControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this._singleValueControl1);
            this.Controls.Add(this._checkBox);
            this.MaximumSize = new Size(0, 23);
            this.MinimumSize = new Size(60, 0);
            this.Name = "ListWithCheckboxControl";
            this.Size = new Size(60, 23);
            ((ISupportInitialize)(this._singleValueControl1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
