/*
 * Designer layout: an ErrorProvider bound to this form is created inside the components container,
 * which Dispose releases before base cleanup. The form scales by font at 423x103.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.ReceiptEntry
{
    public partial class AchBankAccountLabelPickerForm
    {
        private IContainer components;
        private ErrorProvider errorProvider1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new Container();
            errorProvider1 = new ErrorProvider(components);
            ((System.ComponentModel.ISupportInitialize)errorProvider1).BeginInit();
            SuspendLayout();
            // 
            // errorProvider1
            // 
            errorProvider1.ContainerControl = this;
            // 
            // AchBankAccountLabelPickerForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(423, 103);
            Name = "AchBankAccountLabelPickerForm";
            ((System.ComponentModel.ISupportInitialize)errorProvider1).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
