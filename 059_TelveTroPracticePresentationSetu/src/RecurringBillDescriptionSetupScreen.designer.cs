using System.ComponentModel;

namespace TelveTro.Practice.Presentation.Setup
{
    partial class RecurringBillDescriptionSetupScreen
    {
        private IContainer components;
        private GroupingSetupControl _groupingSetupControl;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            _groupingSetupControl = new GroupingSetupControl();
            SuspendLayout();
            // 
            // _groupingSetupControl
            // 
            _groupingSetupControl.Dock = System.Windows.Forms.DockStyle.Fill;
            _groupingSetupControl.Location = new System.Drawing.Point(0, 0);
            _groupingSetupControl.Name = "_groupingSetupControl";
            _groupingSetupControl.Size = new System.Drawing.Size(768, 424);
            _groupingSetupControl.TabIndex = 0;
            // 
            // RecurringBillDescriptionSetupScreen
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(_groupingSetupControl);
            Name = "RecurringBillDescriptionSetupScreen";
            Size = new System.Drawing.Size(786, 458);
            ResumeLayout(false);
        }

        #endregion
    }
}
