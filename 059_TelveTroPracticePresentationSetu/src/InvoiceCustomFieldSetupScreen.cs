/*
 * Hosts one custom-field setup control, docked to fill a practice setup screen, and points it at
 * the invoice table each time the screen is shown. The constructor builds the control in
 * InitializeComponent. SetupScreenControl and ScreensDoubleSetupControl then give the base class
 * that same instance under two types.
 */
using System.Windows.Forms;
using TelveTro.Common.Controls.IUI;
using TelveTro.PracticeSchema;
using IUI=TelveTro.Common.Controls.IUI;

namespace TelveTro.Practice.Presentation.Setup
{
    [Screen(typeof(SetupLinkInfo), false, true, true)]
    public class InvoiceCustomFieldSetupScreen : PracticeSetupScreen
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components = null;

        private CustomFieldSetupControl _setupControl;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // Only designer-held components are released here; the setup control is a child in
            // Controls and is disposed through base.Dispose.
            if( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._setupControl = new CustomFieldSetupControl();
            this.SuspendLayout();
            // 
            // _setupControl
            // 
            this._setupControl.AutoScroll = true;
            this._setupControl.AutoScrollMinSize = new System.Drawing.Size(349, 288);
            this._setupControl.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(195)))), ((int)(((byte)(218)))), ((int)(((byte)(249)))));
            this._setupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._setupControl.DoneButtonVisible = false;
            this._setupControl.Location = new System.Drawing.Point(5, 5);
            this._setupControl.Name = "_setupControl";
            this._setupControl.Size = new System.Drawing.Size(648, 371);
            this._setupControl.TabIndex = 0;
            // 
            // InvoiceCustomFieldSetupScreen
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._setupControl);
            this.Name = "SheetEntryCustomFieldSetupScreen";
            this.Size = new System.Drawing.Size(658, 376);
            this.ResumeLayout(false);

        }
        #endregion

        public InvoiceCustomFieldSetupScreen()
        {
            InitializeComponent();
        }

        protected override ISetupScreenControl SetupScreenControl
        {
            get { return _setupControl; }
        }

        protected override void OnShowScreen()
        {
            // Set before the base handler runs, so the owner table is already in place when any
            // base show logic executes.
            _setupControl.OwnerTableInfo = TableInfo.Invoice;
            base.OnShowScreen();
        }

        public override DoubleSetupControl ScreensDoubleSetupControl()
        {
            return _setupControl;
        }
    }
}
