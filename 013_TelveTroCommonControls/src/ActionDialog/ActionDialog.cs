using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using Infragistics.Win;

using Microsoft.Practices.CompositeUI;
using Microsoft.Practices.CompositeUI.EventBroker;

using TelveTro.Common.Controls.CommonShell;
using TelveTro.Common.Controls.ActionView;

namespace TelveTro.Common.Controls.ActionDialog {
    /// <summary>
    /// Displays a container that holds the actual dialog content.
    /// </summary>
    public class ActionDialog : WorkItemDialog {

        /// <summary>
        /// Set once in the constructor and never null after it returns, so the overrides below read
        /// it without checks.
        /// </summary>
        private readonly ActionViewWorkItemBase _parentWorkItem;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The default constructor of the form.
        /// </summary>
        public ActionDialog([ServiceDependency]WorkItem parentWorkItem)
            : 
            base(parentWorkItem) 
        {
            //
            // Required for Windows Form Deisnger support
            //
            InitializeComponent();

            // The base accepts any WorkItem, but only an ActionViewWorkItemBase supplies the
            // workspace name, size and title used below. This check runs after
            // InitializeComponent.
            _parentWorkItem = parentWorkItem as ActionViewWorkItemBase;
            if (_parentWorkItem == null) {
                throw new ArgumentException("The passed work item must be a ActionViewWorkItem", "parentWorkItem");
            }
        }

        /// <summary>
        /// Event handler to close the dialog when Done is clicked
        /// in the detail view.
        /// </summary>
        [EventSubscription("Done clicked")]
        public void OnActionViewDone(object sender, EventArgs e) {
            // OK lets the caller of ShowDialog tell a finish through Done from closing the window.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// Override beacuse we need to know the work spaces name
        /// that holds the controls that the double click brought up.
        /// </summary>
        protected override void OnLoad(EventArgs e) {
            // Set before base.OnLoad so the name is already in place for Load handlers.
            this._parentWorkItem.WorkSpaceNameForView = "_mainDialogDeck";
            BackColor = Infragistics.Win.Office2003Colors.MainMenuBarGradientLight;
            base.OnLoad(e);
        }

        /// <summary>
        /// Use the client size that the detail control holds.
        /// </summary>
        protected override Size GetClientSize() {
            // The size comes from the work item, not the designer's 461 x 373.
            return _parentWorkItem.ClientSize;
        }

        /// <summary>
        /// Gets the title from the detail control.
        /// </summary>
        protected override string GetDialogTitle() {
            return _parentWorkItem.DetailDialogTitle;
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing ) {
            // components stays null unless the designer adds components, hence the check.
            if( disposing && components != null ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.SuspendLayout();
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(461, 373);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SetupDialog";
            this.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.Text = "SetupDialog";
            this.ResumeLayout(false);

        }
        #endregion

    }
}
