// Stand-in (continued) for the missing InvoiceModel: the Invoice row's columns (names from 018 InvoiceEntity).
using System;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Billing.Models
{
    public partial class InvoiceModel
    {
        public int InvoiceKEY { get => GetValue_Int(InvoiceEntity.InvoiceKey); set => SetValue_Int(InvoiceEntity.InvoiceKey, value); }
        public int ClientKEY { get => GetValue_Int(InvoiceEntity.ClientKey); set => SetValue_Int(InvoiceEntity.ClientKey, value); }
        public string ClientId => GetValue_String(InvoiceEntity.ClientClientId);
        public string GalsaVelscription => GetValue_String(InvoiceEntity.GalsaVelscription);
        public int? InvoiceNumber { get => GetValue_NullableInt(InvoiceEntity.InvoiceNumber); set => SetValue_NullableInt(InvoiceEntity.InvoiceNumber, value); }
        public string InvoiceNumberAsString => InvoiceNumber?.ToString() ?? string.Empty;
        public string Reference { get => GetValue_String(InvoiceEntity.Reference); set => SetValue_String(InvoiceEntity.Reference, value); }
        public int? ReportDefinitionKEY { get => GetValue_NullableInt(InvoiceEntity.ReportDefinitionKey); set => SetValue_NullableInt(InvoiceEntity.ReportDefinitionKey, value); }
        public DateTime InvoiceDate { get => GetValue_SmallDateTime(InvoiceEntity.InvoiceDate); set => SetValue_SmallDateTime(InvoiceEntity.InvoiceDate, value); }
        public DateTime? DueDate { get => GetValue_NullableSmallDateTime(InvoiceEntity.DueDate); set => SetValue_NullableSmallDateTime(InvoiceEntity.DueDate, value); }
        public DateTime? GarrirelTaxPointDateOverride { get => GetValue_NullableSmallDateTime(InvoiceEntity.DigitaTaxPointDateOverride); set => SetValue_NullableSmallDateTime(InvoiceEntity.DigitaTaxPointDateOverride, value); }
        public int? GarrirelProformaLedgerEntryKey { get => GetValue_NullableInt(InvoiceEntity.DigitaProformaLedgerEntryKey); set => SetValue_NullableInt(InvoiceEntity.DigitaProformaLedgerEntryKey, value); }
        public string Comments { get => GetValue_String(InvoiceEntity.Comments); set => SetValue_String(InvoiceEntity.Comments, value); }
        public int? Billed_staffKEY { get => GetValue_NullableInt(InvoiceEntity.BilledStaffKey); set => SetValue_NullableInt(InvoiceEntity.BilledStaffKey, value); }
        public DateTime? ApprovedDate { get => GetValue_NullableSmallDateTime(InvoiceEntity.ApprovedDate); set => SetValue_NullableSmallDateTime(InvoiceEntity.ApprovedDate, value); }
        public int? Approved_staffKEY { get => GetValue_NullableInt(InvoiceEntity.ApprovedStaffKey); set => SetValue_NullableInt(InvoiceEntity.ApprovedStaffKey, value); }
        public DateTime? PostedDate { get => GetValue_NullableSmallDateTime(InvoiceEntity.PostedDate); set => SetValue_NullableSmallDateTime(InvoiceEntity.PostedDate, value); }
        public int? Posted_staffKEY { get => GetValue_NullableInt(InvoiceEntity.PostedStaffKey); set => SetValue_NullableInt(InvoiceEntity.PostedStaffKey, value); }
        public int? Update_staffKEY { get => GetValue_NullableInt(InvoiceEntity.UpdateStaffKey); set => SetValue_NullableInt(InvoiceEntity.UpdateStaffKey, value); }
        public decimal Amount { get => GetValue_Decimal(InvoiceEntity.Amount); set => SetValue_Decimal(InvoiceEntity.Amount, value); }
        public decimal TimeBilled { get => GetValue_Decimal(InvoiceEntity.TimeAmountBilled); set => SetValue_Decimal(InvoiceEntity.TimeAmountBilled, value); }
        public decimal TimeAdjusted { get => GetValue_Decimal(InvoiceEntity.TimeAmountAdjusted); set => SetValue_Decimal(InvoiceEntity.TimeAmountAdjusted, value); }
        public decimal ExpenseBilled { get => GetValue_Decimal(InvoiceEntity.ExpenseAmountBilled); set => SetValue_Decimal(InvoiceEntity.ExpenseAmountBilled, value); }
        public decimal ExpenseAdjusted { get => GetValue_Decimal(InvoiceEntity.ExpenseAmountAdjusted); set => SetValue_Decimal(InvoiceEntity.ExpenseAmountAdjusted, value); }
        public decimal Surcharge { get => GetValue_Decimal(InvoiceEntity.Surcharge); set => SetValue_Decimal(InvoiceEntity.Surcharge, value); }
        public decimal Discount { get => GetValue_Decimal(InvoiceEntity.Discount); set => SetValue_Decimal(InvoiceEntity.Discount, value); }
        public decimal SalesTax { get => GetValue_Decimal(InvoiceEntity.SalesTax); set => SetValue_Decimal(InvoiceEntity.SalesTax, value); }
        public decimal ServiceTax { get => GetValue_Decimal(InvoiceEntity.ServiceTax); set => SetValue_Decimal(InvoiceEntity.ServiceTax, value); }
        public bool Printed { get => GetValue_Bool(InvoiceEntity.Printed); set => SetValue_Bool(InvoiceEntity.Printed, value); }

        /// <summary>Midnight of the given moment (invoice dates carry no time).</summary>
        public static DateTime RemoveTimeFromDate(DateTime date) => date.Date;

        /// <summary>Today: a new invoice is dated the day it is made.</summary>
        public static DateTime InvoiceDateDefault => DateTime.Today;

        /// <summary>A cell value as a decimal: null and DBNull read as zero.</summary>
        public static decimal GetAsDecimal(object value) => value == null || value is DBNull ? 0m : Convert.ToDecimal(value);
    }
}
