// Stand-in (continued) for the missing InvoiceModel: the Invoice row's columns (names from 018 InvoiceEntity).
using System;
using System.Data;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Billing.Models
{
    public partial class InvoiceModel
    {
        /// <summary>A new key is passed on to the invoice's billing decisions (and its office row).</summary>
        public int InvoiceKEY
        {
            get => GetValue_Int(InvoiceEntity.InvoiceKey);
            set
            {
                // The old key is taken before the write. It is null when the model has no row.
                object oldKey = DataSourceRow?[InvoiceEntity.InvoiceKey];
                SetValue_Int(InvoiceEntity.InvoiceKey, value);
                // A key set for the first time, or set to the same value, has nothing to pass on.
                if (oldKey == null || oldKey is DBNull || Equals(oldKey, value))
                    return;
                // Every billing decision and Invoice_Office row holding the old key takes the new
                // one. For example, a temporary −1 becoming 345 moves each such row from −1 to
                // 345.
                foreach (var pair in new[] { new[] { BillingDecisionEntity._TableName, BillingDecisionEntity.InvoiceKey }, new[] { InvoiceOfficeEntity._TableName, "ledger_entry_KEY" } })
                {
                    DataTable table = DataSet?.Tables[pair[0]];
                    if (table == null)
                        continue;
                    foreach (DataRow row in table.Rows)
                        if (row.RowState != DataRowState.Deleted && Equals(row[pair[1]], oldKey))
                            row[pair[1]] = value;
                }
            }
        }
        public int? ClientKEY { get => GetValue_NullableInt(InvoiceEntity.ClientKey); set => SetValue_NullableInt(InvoiceEntity.ClientKey, value); }
        public string ClientId => GetValue_String(InvoiceEntity.ClientClientId);
        public string GalsaVelscription => GetValue_String(InvoiceEntity.GalsaVelscription);
        /// <summary>
        /// Null until a number is given; IsValidInvoiceNumber accepts null or a positive value.
        /// </summary>
        public int? InvoiceNumber { get => GetValue_NullableInt(InvoiceEntity.InvoiceNumber); set => SetValue_NullableInt(InvoiceEntity.InvoiceNumber, value); }
        /// <summary>
        /// With no number, this gives an empty string, so the reference part for the number is left
        /// out.
        /// </summary>
        public string InvoiceNumberAsString => InvoiceNumber?.ToString() ?? string.Empty;
        public string Reference { get => GetValue_String(InvoiceEntity.Reference); set => SetValue_String(InvoiceEntity.Reference, value); }
        /// <summary>Changing the format of an invoice with a composed document asks (ReportDefinitionKEYClearComposeValidating) before the document is dropped.</summary>
        public int? ReportDefinitionKEY
        {
            get => GetValue_NullableInt(InvoiceEntity.ReportDefinitionKey);
            set
            {
                // An unchanged key raises no validation event and keeps the composed document.
                if (value == ReportDefinitionKEY)
                    return;
                // Only an invoice whose row holds a non-null format value asks first. Without that
                // column, or with DBNull in it, the key is set directly.
                if (DataSourceRow != null && DataSourceRow.Table.Columns.Contains(InvoiceEntity.InvoiceFormat) && !(DataSourceRow[InvoiceEntity.InvoiceFormat] is DBNull))
                {
                    var e = new System.ComponentModel.CancelEventArgs();
                    // With no handler attached, Cancel stays false and the format is cleared
                    // without asking.
                    ReportDefinitionKEYClearComposeValidating?.Invoke(this, e);
                    // A cancel leaves both the format value and the key unchanged.
                    if (e.Cancel)
                        return;
                    DataSourceRow[InvoiceEntity.InvoiceFormat] = DBNull.Value;
                }
                SetValue_NullableInt(InvoiceEntity.ReportDefinitionKey, value);
            }
        }
        /// <summary>
        /// Setting this directly neither strips the time nor resolves the WIP date again; EntryDate
        /// does both.
        /// </summary>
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
        /// <summary>
        /// PrepareValuesForSave writes the invoice total here.
        /// </summary>
        public decimal Amount { get => GetValue_Decimal(InvoiceEntity.Amount); set => SetValue_Decimal(InvoiceEntity.Amount, value); }
        /// <summary>
        /// Surcharge, Discount, SalesTax and ServiceTax are written by CalculateSurchargeAndTaxes
        /// from the decisions' totals.
        /// </summary>
        public decimal Surcharge { get => GetValue_Decimal(InvoiceEntity.Surcharge); set => SetValue_Decimal(InvoiceEntity.Surcharge, value); }
        public decimal Discount { get => GetValue_Decimal(InvoiceEntity.Discount); set => SetValue_Decimal(InvoiceEntity.Discount, value); }
        public decimal SalesTax { get => GetValue_Decimal(InvoiceEntity.SalesTax); set => SetValue_Decimal(InvoiceEntity.SalesTax, value); }
        public decimal ServiceTax { get => GetValue_Decimal(InvoiceEntity.ServiceTax); set => SetValue_Decimal(InvoiceEntity.ServiceTax, value); }
        public bool Printed { get => GetValue_Bool(InvoiceEntity.Printed); set => SetValue_Bool(InvoiceEntity.Printed, value); }

        /// <summary>Today: a new invoice is dated the day it is made.</summary>
        public static DateTime InvoiceDateDefault => DateTime.Today;

        /// <summary>A cell value as a decimal: null and DBNull read as zero.</summary>
        public static decimal GetAsDecimal(object value) => value == null || value is DBNull ? 0m : Convert.ToDecimal(value);
    }
}
