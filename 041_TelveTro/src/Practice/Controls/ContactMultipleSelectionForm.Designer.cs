using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Filters;

namespace TelveTro.Practice.Controls
{
    /// <summary>
    /// Summary description for ContactMultipleSelectionForm.
    /// </summary>
    [NoZenlelixHelp("Handled by screen")]
    internal partial class ContactMultipleSelectionForm : JalsaLiaForm, IMultipleSelectionForm
    {
        private ContactMultipleSelectionScreen _contactMultipleSelectionScreen;

        internal ContactMultipleSelectionForm()
        {
            InitializeComponent();
        }
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);
            if (!_contactMultipleSelectionScreen.IsInitialized)
            {
                e.Cancel = true;
            }
        }
        #region IMultipleSelectionForm Members

        public System.Windows.Forms.Form Form
        {
            get { return this; }
        }

        public System.Collections.IList SelectedItems
        {
            get
            {
                return _contactMultipleSelectionScreen.GetSelected();
            }
        }

        public void LoadMultipleSelectionForm(string lookupListName, string lookupValueMember, System.Windows.Forms.Control parent, System.Collections.ArrayList listOfItems, MultipleSelectionTypes.LoadData filterMultipleSelection)
        {
            _contactMultipleSelectionScreen.LoadData(listOfItems);
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation();
            Text = ControlStrings.ContactMultipleSelectionForm_Title;
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._contactMultipleSelectionScreen = new TelveTro.Practice.Controls.ContactMultipleSelectionScreen();
            this.SuspendLayout();
            // 
            // _contactMultipleSelectionScreen
            // 
            this._contactMultipleSelectionScreen.Dock = System.Windows.Forms.DockStyle.Fill;
            this._contactMultipleSelectionScreen.Location = new System.Drawing.Point(0, 0);
            this._contactMultipleSelectionScreen.Name = "_contactMultipleSelectionScreen";
            this._contactMultipleSelectionScreen.Size = new System.Drawing.Size(767, 438);
            this._contactMultipleSelectionScreen.TabIndex = 0;
            // 
            // ContactMultipleSelectionForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(767, 438);
            this.Controls.Add(this._contactMultipleSelectionScreen);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ContactMultipleSelectionForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.ResumeLayout(false);

        }
        #endregion
    }
}
