/*
 * Dialog that hosts a PaymentApplicationScreen filling its client area, built from the invoice
 * row, the receipt-entry facade, the ledger-entry data set, the invoice number and a flag that
 * disables all controls. The credit-note amount, WIP recovery flag and date are not stored on the
 * form. Each property reads and writes the screen's matching value, so they work only after the
 * constructor has created the screen. The form's Closing event is passed to the screen's handler,
 * and translation sets the title before the screen translates itself.
 */
using System;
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
   public class CreditNoteApplicationForm : JalsaLiaForm {
      PaymentApplicationScreen _applyCreditsFromBillingScreen;
      Container components;
      readonly DataRow _invoice;
      readonly ReceiptEntryFacade _receiptEntryFacade;
      readonly DataSet _dsLedgerEntry;
      readonly string _invoiceNumber;
      readonly bool _disableAllControls;

      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public decimal CreditNoteAmount {
         get { return _applyCreditsFromBillingScreen.CreditNoteAmount; }
         set { _applyCreditsFromBillingScreen.CreditNoteAmount = value; }
      }

      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public bool CreditNoteRecoverWIP {
         get { return _applyCreditsFromBillingScreen.CreditNoteRecoverWIP; }
         set { _applyCreditsFromBillingScreen.CreditNoteRecoverWIP = value; }
      }

      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public DateTime CreditNoteDate {
         get { return _applyCreditsFromBillingScreen.CreditNoteDate; }
         set { _applyCreditsFromBillingScreen.CreditNoteDate = value; }
      }

      public CreditNoteApplicationForm(DataRow invoice, ReceiptEntryFacade receiptEntryFacade, DataSet dsLedgerEntry, string invoiceNumber, bool disableAllControls) {
         _invoice = invoice;
         _receiptEntryFacade = receiptEntryFacade;
         _dsLedgerEntry = dsLedgerEntry;
         _invoiceNumber = invoiceNumber;
         _disableAllControls = disableAllControls;

         InitializeComponent();

         // Dock Fill makes the screen follow the form's size, so the Location given here is
         // overridden by docking.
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
         _applyCreditsFromBillingScreen.TabIndex = 0;
         Controls.Add(_applyCreditsFromBillingScreen);
         // Lets the screen respond when the hosting form starts closing.
         Closing += _applyCreditsFromBillingScreen.ParentForm_Closing;
      }

      public override void PerformTranslation() {
         base.PerformTranslation();

         Text = BillingStrings.CreditNoteApplicationForm_Title;
         _applyCreditsFromBillingScreen.Translate();
      }

      /// <summary>
      /// Equal minimum and maximum widths pin the width at 580, while the height may range from 166
      /// to 196 pixels.
      /// </summary>
      void InitializeComponent() {
         SuspendLayout();
         AutoScaleBaseSize = new Size(5, 13);
         ClientSize = new Size(580, 126);
         MaximizeBox = false;
         MinimizeBox = false;
         MinimumSize = new Size(580, 166);
         MaximumSize = new Size(580, 196);
         Name = "CreditNoteApplicationForm";
         StartPosition = FormStartPosition.CenterParent;
         ResumeLayout(false);
      }

      /// <summary>
      /// Disposes the container when one is present. The hosted screen sits in Controls, so the
      /// base form disposes it.
      /// </summary>
      protected override void Dispose(bool disposing) {
         if (disposing && components != null) {
            components.Dispose();
         }
         base.Dispose(disposing);
      }
   }
}
