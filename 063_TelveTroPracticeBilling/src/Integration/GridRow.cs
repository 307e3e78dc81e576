/*
 * Adapts an IntegrationInvoiceModel into a grid row with a selection flag and one row-level error
 * message, exposed through IDataErrorInfo. The WIP and invoice amounts are computed on first read
 * and cached. Only the WIP amount can be refreshed, through ReloadWIPAmount. Deselecting a row
 * clears its error; Validate sets or clears the error using the supplied validator.
 */
using TelveTro.Practice.Billing.Models;
using JetBrains.Annotations;
using System;
using System.ComponentModel;

namespace TelveTro.Practice.Billing.Integration
{
    public class GridRow : IDataErrorInfo
    {
        private readonly IntegrationInvoiceModel _integrationInvoice;

        public GridRow(IntegrationInvoiceModel integrationInvoice)
        {
            _integrationInvoice = integrationInvoice;
        }

        private bool _selected;
        public int Key => IntegrationInvoice.IntegrationInvoiceKEY;
        public bool Selected
        {
            get { return _selected; }
            set
            {
                _selected = value;
                // An unselected row carries no error until it is validated or given an error
                // again.
                if (!_selected)
                {
                    ClearErrors();
                }
            }
        }

        public string ID => IntegrationInvoice.ClientId;
        public string Sort => IntegrationInvoice.GalsaVelscription;
        public string Solution => IntegrationInvoice.IntegrationApplicationDescription;
        public DateTime Date => IntegrationInvoice.InvoiceDate;

        public decimal WIPAmount
        {
            // Cached on first read. Later changes to ClientWipAmount are not seen until
            // ReloadWIPAmount runs.
            get { return _wipAmount ?? (decimal)(_wipAmount = IntegrationInvoice.ClientWipAmount); }
        }
        private decimal? _wipAmount;

        public decimal InvoiceAmount
        {
            // Computed once through CalculateInvoiceTotal and never refreshed.
            get { return _invoiceAmount ?? (decimal)(_invoiceAmount = IntegrationInvoice.CalculateInvoiceTotal()); }
        }
        private decimal? _invoiceAmount;
        private string _error = string.Empty;

        public IntegrationInvoiceModel IntegrationInvoice
        {
            get { return _integrationInvoice; }
        }

        public void ReloadWIPAmount()
        {
            _wipAmount = IntegrationInvoice.ClientWipAmount;
        }

        public bool Validate(IGridRowValidator validator)
        {
            // On failure the error text is taken from validator.Message. The return value is read
            // from validator.IsValid after the call, not taken from Validate's result.
            if (validator.Validate(this))
            {
                _error = string.Empty;
            }
            else
            {
                _error = validator.Message;
            }
            return validator.IsValid;
        }

        public bool HasErrors
        {
            get { return !string.IsNullOrEmpty(_error); }
        }

        public void ClearErrors()
        {
            _error = string.Empty;
        }

        public void SetError(string error)
        {
            // Null and empty are both stored as string.Empty, so HasErrors stays false for them.
            if (string.IsNullOrEmpty(error))
            {
                _error = string.Empty;
            }
            else
            {
                _error = error;
            }
        }

        string IDataErrorInfo.Error
        {
            get { return _error; }
        }

        /// <summary>
        /// No per-column errors are reported; only the row-level Error is used.
        /// </summary>
        string IDataErrorInfo.this[string columnName]
        {
            get { return string.Empty; }
        }
    }
}
