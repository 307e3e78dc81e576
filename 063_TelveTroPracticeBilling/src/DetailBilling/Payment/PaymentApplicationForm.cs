/*
 * Resizable dialog hosting a PaymentApplicationScreen docked to fill it, passing the invoice,
 * facade, ledger data and disable flag straight through. It sets no maximum size. After
 * translation, its minimum size is recomputed from the translated layout's preferred size plus a
 * horizontal margin captured at construction.
 */
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Core.Facade;

namespace TelveTro.Practice.Billing.DetailBilling.Payment {
   [NoZenlelixHelp("Handled by screen.")]
   [RememberSizeAndLocation]
   public class PaymentApplicationForm : JalsaLiaForm {
      PaymentApplicationScreen _applyCreditsFromBillingScreen;
      Container components;
      readonly DataRow _invoice;
      readonly ReceiptEntryFacade _receiptEntryFacade;
      readonly DataSet _dsLedgerEntry;
      readonly string _invoiceNumber;
      readonly bool _disableAllControls;
      readonly int _fudgeFactor;

      public PaymentApplicationForm(DataRow invoice, ReceiptEntryFacade receiptEntryFacade, DataSet dsLedgerEntry, string invoiceNumber, bool disableAllControls) {
         _invoice = invoice;
         _receiptEntryFacade = receiptEntryFacade;
         _dsLedgerEntry = dsLedgerEntry;
         _invoiceNumber = invoiceNumber;
         _disableAllControls = disableAllControls;

         InitializeComponent();

         _applyCreditsFromBillingScreen = new PaymentApplicationScreen(
            _invoice
            , _receiptEntryFacade
            , _dsLedgerEntry
            , _invoiceNumber
            , _disableAllControls
         );
         _applyCreditsFromBillingScreen.BackColor = SystemColors.Control;
         _applyCreditsFromBillingScreen.Dock = DockStyle.Fill;
         _applyCreditsFromBillingScreen.Location = new Point(0, 0);
         _applyCreditsFromBillingScreen.Name = "_applyCreditsFromBillingScreen";
         _applyCreditsFromBillingScreen.Size = new Size(554, 382);
         _applyCreditsFromBillingScreen.TabIndex = 0;
         Controls.Add(_applyCreditsFromBillingScreen);
         Closing += _applyCreditsFromBillingScreen.ParentForm_Closing;
         // Captures the width the form needs beyond the screen's preferred width, measured against
         // the 570 minimum set in InitializeComponent; for example, a preferred width of 540 gives
         // 30.
         _fudgeFactor = MinimumSize.Width - _applyCreditsFromBillingScreen.PreferredSize.Width;
      }

      public override void PerformTranslation() {
         base.PerformTranslation();

         Text = BillingStrings.PaymentApplicationForm_Title;
         _applyCreditsFromBillingScreen.Translate();
         // Read after Translate, so the preferred size reflects the translated text. The width
         // adds the captured margin, while the height uses the table's preferred height as is; a
         // table 600 wide with a margin of 30 gives a minimum width of 630.
         var size = _applyCreditsFromBillingScreen.TableLayoutPanelPaymentApplication.PreferredSize;
         MinimumSize = new Size(size.Width + _fudgeFactor, size.Height);
      }

      void InitializeComponent() {
         SuspendLayout();
         AutoScaleBaseSize = new Size(5, 13);
         ClientSize = new Size(554, 382);
         MaximizeBox = false;
         MinimizeBox = false;
         MinimumSize = new Size(570, 420);
         Name = "PaymentApplicationForm";
         StartPosition = FormStartPosition.CenterParent;
         ResumeLayout(false);
      }

      protected override void Dispose(bool disposing) {
         if (disposing && components != null) {
            components.Dispose();
         }
         base.Dispose(disposing);
      }
   }
}
