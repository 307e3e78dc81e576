/*
 * Bundles the inputs for one load of recurring bill data (an invoice date, an end date, a filter
 * expression and a grid view) into one object whose values are set once in the constructor and
 * only read back through getters.
 */
using TelveTro.Common.DataService;
using System;

namespace TelveTro.Practice.Billing.Recurring
{
    public class LoadArgument
    {
        private readonly DateTime _invoiceDate;
        private readonly DateTime _endDate;
        private readonly IGridView _grid;
        private readonly Expression _filterExpression;

        /// <summary>
        /// No argument is checked, so a null filter expression or grid is stored as given.
        /// </summary>
        public LoadArgument(DateTime invoiceDate, DateTime endDate, Expression filterExpression, IGridView grid)
        {
            _invoiceDate = invoiceDate;
            _endDate = endDate;
            _filterExpression = filterExpression;
            _grid = grid;
        }

        public DateTime InvoiceDate
        {
            get { return _invoiceDate; }
        }

        public DateTime EndDate
        {
            get { return _endDate; }
        }

        public Expression FilterExpression
        {
            get { return _filterExpression; }
        }

        public IGridView Grid
        {
            get
            {
                return _grid;
            }
        }
    }
}
