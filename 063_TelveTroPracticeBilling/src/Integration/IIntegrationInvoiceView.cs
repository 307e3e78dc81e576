/*
 * View contract for accepting or rejecting integration selections. It raises LoadData,
 * AcceptSelections and RejectSelections, and exposes its grid, allocation view and progress
 * indicator. Through it the presenter can show information or errors, ask a yes-or-no question,
 * prompt for payment applications, and indicate progress or waiting.
 */
using System;
using TelveTro.Common.ProgressIndicator;
using static TelveTro.Practice.Billing.DetailBilling.Payment.PaymentApplier;

namespace TelveTro.Practice.Billing.Integration
{
   public interface IIntegrationInvoiceView
   {
      event EventHandler LoadData;

      event EventHandler AcceptSelections;
      event EventHandler RejectSelections;

      bool AllowAcceptSelections { get; set; }
      bool AllowRejectSelections { get; set; }

      IGridView Grid { get; }
      IAmountAllocationView AmountAllocationView { get; }
      IProgressIndicator ProgressIndicator { get; }

      void ShowInformation(string info);
      void ShowError(string error);
      bool Prompt(string question);
      void PromptPaymentApplications(EditApplicationsEventArgs promptEventArgs);

      void IndicateProgress(bool indicate);
      void IndicateWait(bool indicate);
   }
}
