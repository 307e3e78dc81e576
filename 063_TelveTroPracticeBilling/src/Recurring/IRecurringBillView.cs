/*
 * View contract for recurring billing. It raises LoadData, GenerateInvoices and
 * InvoiceDateChanged, and holds the invoice date and whether generation is allowed. It also
 * supplies the filter arguments, a format override, the billing Wip date, its grid and progress
 * feedback.
 */
using System;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.ProgressIndicator;

namespace TelveTro.Practice.Billing.Recurring
{
   public interface IRecurringBillView
   {
      event EventHandler LoadData;
      event EventHandler GenerateInvoices;
      event EventHandler InvoiceDateChanged;

      bool AllowGenerateInvoices { get; set; }
      DateTime InvoiceDate { get; set; }

      int? FormatOverrideValue { get; }
      DateTime BillingWipDate { get; }

      ApplyFilterEventArgs ApplyFilterEventArgs { get; }

      IGridView Grid { get; }
      IProgressIndicator ProgressIndicator { get; }
      void ShowInformation(string info);
      void ShowError(string error);
      void IndicateProgress(bool indicate);
   }
}
