/*
 * A print options dialog for invoices: it passes ReportType.Invoice and the caller's
 * print-selected flag to PrintOptionsForm, then sets up its own layout.
 */
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Reports.ReportOutput {
   internal class PrintInvoiceStatementOptionsForm : PrintOptionsForm {
      #region Windows Form Designer generated code
      private void InitializeComponent() {
         SuspendLayout();
         //
         // PrintInvoiceStatementOptionsForm
         //
         Name = "PrintInvoiceStatementOptionsForm";
         ResumeLayout(false);
         PerformLayout();
      }
      #endregion

      internal PrintInvoiceStatementOptionsForm(bool isPrintSelected) : base(isPrintSelected, ReportType.Invoice) {
         InitializeComponent();
      }
   }
}
