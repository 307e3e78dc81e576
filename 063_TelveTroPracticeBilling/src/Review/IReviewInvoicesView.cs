/*
 * View contract for reviewing invoices, built on IBillingView. It raises events for printing the
 * journal, approving, posting, editing, opening and deleting, removing invoices from online bill
 * pay, marking them paid or unpaid on the net client, and raising the result limit. The presenter
 * reads the filter and the unapproved and unposted toggles, passes edit and delete validation
 * errors to the view, and reports what the selection contains through UpdateState.
 */
namespace TelveTro.Practice.Billing.Review
{
   using System;
   using System.Collections.Generic;
   using TelveTro.Common.Controls.Filters;
   using TelveTro.Practice.Billing.Grid;
   using TelveTro.Practice.Billing.Models;
   using TelveTro.Practice.Reports.Design;

   public interface IReviewInvoicesView : IBillingView
   {
      event EventHandler PrintJournal;
      event EventHandler<ApprovePostEventArgs> ApproveSelected;
      event EventHandler<ApprovePostEventArgs> PostSelected;
      event EventHandler EditSelected;
      event EventHandler OpenSelected;
      event EventHandler DeleteSelected;
      event EventHandler RemoveSelectedFromOnlineBillPay;
      event EventHandler MarkInvoicesPaidOnNetClient;
      event EventHandler MarkInvoicesUnpaidOnNetClient;
      event EventHandler ResultLimitIncreased;

      ApplyFilterEventArgs ApplyFilterEventArgs { get; }
      SelectionGridController Grid { get; }
      bool UnapprovedOnly { get; set; }
      bool UnpostedOnly { get; set; }
      PrintJournalManager PrintJournalManager { get; }
      int ResultLimit { get; set; }
      bool Loading { get; set; }
      void SetResultLimitVisible(bool value);

      void ResetFocus();

      bool AddressEditErrors(List<InvoiceValidationInfo> errors);
      bool AddressDeleteErrors(List<InvoiceValidationInfo> errors);

      void UpdateState(bool hasSelections, bool approvedExist, bool unapprovedExist, bool postedExist, 
                       bool unpostedExist, bool onlineInvoicesExist, bool onlyInvoicesSelected, bool onlyCreditNotesSelected);

      /// <summary>
      /// The signature matches Control.FindForm, so a Windows Forms control can satisfy this member
      /// directly.
      /// </summary>
      System.Windows.Forms.Form FindForm();
   }
}
