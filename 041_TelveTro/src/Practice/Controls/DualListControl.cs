/*
 * Pairs a list-backed value control at the top with a search editor at the bottom, and saves both
 * values into one Hashtable under two separate keys. The constructor fixes the first key and binds
 * the top list. InitializeList2 then picks the bottom editor type and its key; it has to run for
 * an editor to be shown, because InitializeComponent creates a placeholder editor but never adds
 * it to Controls. SaveValues writes the second value only when the first one is non-null.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Practice.Controls.Grid;
using Infragistics.Win.UltraWinEditors;

namespace TelveTro.Practice.Controls
{
    /// <summary>
    /// Composite control that links two logically separate controls together to save their values in a Hashtable.
    /// </summary>
    public class DualListControl : UserControl, IMultiEditControl
    {
        #region Fields (5)

        private readonly string _control1KeyName;
        /// <summary>
        /// Set both by Control2Key and by InitializeList2; whichever runs last decides the key that
        /// SaveValues uses.
        /// </summary>
        private string _control2KeyName;

        private IContainer components;
        private SingleValueControl control1;
        private SearchUltraTextEditor control2;

        #endregion Fields

        #region Constructors (1)

        public DualListControl(string control1Key, string listName)
        {
            _control1KeyName = control1Key;

            InitializeComponent();
            // Must run after InitializeComponent, because control1 has to exist before the list
            // named listName can be configured onto it.
            DropDownListManagerBase.Instance.Configure(control1, listName, true);
        }

        #endregion Constructors

        #region Events (1)

        /// <summary>
        /// Subscriptions are attached directly to control1's ValueChanged, so handlers fire only
        /// for changes in the top list.
        /// </summary>
        public event EventHandler Control1ValueChanged
        {
            add { control1.ValueChanged += value; }
            remove { control1.ValueChanged -= value; }
        }

        #endregion Events

        #region Properties (3)

        /// <summary>
        /// Returns the first list control on the user control.
        /// </summary>
        /// 
        public SingleValueControl Control1
        {
            get { return control1; }
        }

        /// <summary>
        /// Returns the second control on the user control.
        /// </summary>        
        public SearchUltraTextEditor Control2
        {
            get { return control2; }
        }

        /// <summary>
        /// Gets/sets the key for the second control on the user control.
        /// </summary>
        public string Control2Key
        {
            get { return _control2KeyName; }
            set { _control2KeyName = value; }
        }

        #endregion Properties

        #region Methods (2)

        // Public Methods (2) 

        public void InitializeList2(string keyName, string listName)
        {
            _control2KeyName = keyName;

            SearchUltraTextEditor editor = null;
            // Only these four list names produce an editor. Any other name leaves editor null.
            if (listName == "Contact") {
                editor = new ContactSearchTextBox();
            }
            else if (listName == "Client") {
                editor = new ClientSearchTextBox();
            }
            else if (listName == "Referral_Source") {
                editor = new ReferralSourceSearchTextBox();
            }
            else if (listName == "Staff") {
                editor = new StaffSearchTextBox { FilterActiveOnly = true };
            }

            // The current bottom editor is always detached first. With an unknown list name it
            // stays detached and nothing replaces it, although the control2 field still refers to
            // it.
            if (Controls.Contains(control2))
                Controls.Remove(control2);

            if (editor != null) {
                control2 = editor;
                // Docking to Bottom keeps the new editor below control1, which is docked Top.
                control2.Dock = DockStyle.Bottom;
                Controls.Add(control2);
            }
        }

        public bool SaveValues(Hashtable ht)
        {
            bool saveSuccess = true;

            // Any exception, such as a null or duplicate key, makes the method return false, but
            // entries added before the failure stay in ht. For example, if the first key is
            // written and the second key is a duplicate, ht keeps the first entry and the method
            // returns false.
            try {
                IValueControl valueControl1 = control1;
                ht.Add(_control1KeyName, valueControl1 == null ? control1.Value : valueControl1.Value);
                if (control1.Value != null) {
                    IValueControl valueControl2 = control2;
                    ht.Add(_control2KeyName, valueControl2 == null ? control2.Value : valueControl2.Value);
                }
            }
            catch {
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
            this.control1 = new SingleValueControl();
            this.control2 = new SearchUltraTextEditor();
            ((ISupportInitialize)(this.control1)).BeginInit();
            ((ISupportInitialize)(this.control2)).BeginInit();
            this.SuspendLayout();
            // 
            // control1
            // 
            this.control1.AllowPopupMenu = false;
            this.control1.CharacterCasing = CharacterCasing.Normal;
            this.control1.Dock = DockStyle.Top;
            this.control1.KeyName = null;
            this.control1.Location = new Point(0, 0);
            this.control1.Name = "singleValueControl1";
            this.control1.Size = new Size(321, 22);
            this.control1.TabIndex = 0;
            // 
            // control2
            // 
            this.control2.CharacterCasing = CharacterCasing.Normal;
            this.control2.Dock = DockStyle.Bottom;
            this.control2.Enabled = false;
            this.control2.Location = new Point(0, 29);
            this.control2.Name = "singleValueControl2";
            this.control2.Size = new Size(321, 22);
            this.control2.TabIndex = 1;
            // 
            // DualListControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.control1);
            this.MaximumSize = new Size(0, 51);
            this.MinimumSize = new Size(50, 51);
            this.Name = "DualListControl";
            this.Size = new Size(321, 51);
            ((ISupportInitialize)(this.control1)).EndInit();
            ((ISupportInitialize)(this.control2)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
