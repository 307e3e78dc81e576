namespace TelveTro.Practice.Billing.Models
{
    using System;
    using System.Collections.ObjectModel;
    using System.Data;
    using Common;
    using Common.DataService;
    using Common.Models;
    using TelveTro.Practice.Billing.Integration;
    using TelveTro.Practice.Billing.TypedDataSets;
    using TelveTro.PracticeSchema;
    using TelveTro.PracticeSchema.Enumerations;

    /// <summary>
    /// Data model that presents an Integration invoice row.
    /// </summary>
    public class IntegrationInvoiceModel : ModelBase
    {
        /// <summary>
        /// Identifier of the client.
        /// </summary>
        private int? _clientKey;

        /// <summary>
        /// Description of client.
        /// </summary>
        private string _galsaVelscription = string.Empty;

        /// <summary>
        /// Integration application description.
        /// </summary>
        private string _integrationApplicationDescription = string.Empty;

        /// <summary>
        /// Original amount billed for time.
        /// </summary>
        private readonly decimal _originalTimeAmountBilled;

        /// <summary>
        /// Original amount billed for expense.
        /// </summary>
        private readonly decimal _originalExpenseAmountBilled;

        /// <summary>
        /// WIP amount that was used when billed amounts were corrected.
        /// </summary>
        private decimal _wipAmount;

        /// <summary>
        /// Invoice service.
        /// </summary>
        private IIntegrationInvoiceService _service;

        private ModelCollection<IntegrationInvoicePriorPaymentModel> _integrationInvoicePriorPaymentModels;

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IntegrationInvoiceModel"/> class.
        /// </summary>
        /// <param name="dr">Data row that contains invoice data.</param>
        public IntegrationInvoiceModel(DataRow dr)
        {
            if (dr == null)
            {
                throw new ArgumentException("Parameter: drv cannot be null!");
            }

            this.DataSourceRow = dr;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntegrationInvoiceModel"/> class.
        /// </summary>
        /// <param name="ds">The data set containing the data row.</param>
        public IntegrationInvoiceModel(DataSet ds)
        {
            if (ds == null)
            {
                throw new ArgumentException("Parameter: ds cannot be null!");
            }

            // A data set with no integration invoice rows leaves the model without a backing row;
            // only the first row is ever used.
            if ((ds.Tables.Contains("Integration_Invoice"))
                && (ds.Tables["Integration_Invoice"].Rows.Count > 0))
            {
                this.DataSourceRow = ds.Tables["Integration_Invoice"].Rows[0];
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IntegrationInvoiceModel" /> class.
        /// </summary>
        public IntegrationInvoiceModel()
        {
        }

        #endregion

        public event EventHandler IntegrationInvoiceKEYChanged;

        public event EventHandler InvoiceKEYChanged;

        public event EventHandler IntegrationApplicationKEYChanged;

        public event EventHandler IntegrationDateChanged;

        public event EventHandler UserNameChanged;

        public event EventHandler ClientIdChanged;

        public event EventHandler TinChanged;

        public event EventHandler EntityChanged;

        public event EventHandler FiscalYearEndChanged;

        public event EventHandler InvoiceNumberChanged;

        public event EventHandler ReferenceChanged;

        public event EventHandler InvoiceDateChanged;

        public event EventHandler DueDateChanged;

        public event EventHandler BilledDateChanged;

        public event EventHandler TimeAmountBilledChanged;

        public event EventHandler ExpenseAmountBilledChanged;

        public event EventHandler ProgressAmountBilledChanged;

        public event EventHandler TotalAmountBilledChanged;

        public event EventHandler SurchargeChanged;

        public event EventHandler DiscountChanged;

        public event EventHandler SalesTaxChanged;

        public event EventHandler ServiceTaxChanged;

        public event EventHandler AmountChanged;

        public event EventHandler PriorPaymentAmountChanged;

        public event EventHandler ApprovedDateChanged;

        public event EventHandler PostedDateChanged;

        public event EventHandler CommentsChanged;

        /// <summary>
        /// Gets the collection of integration invoice prior payment models.
        /// </summary>
        /// <value>The integration invoice prior payment models.</value>
        public ModelCollection<IntegrationInvoicePriorPaymentModel> IntegrationInvoicePriorPayment
        {
            get
            {
                if (_integrationInvoicePriorPaymentModels == null)
                {
                    _integrationInvoicePriorPaymentModels = new ModelCollection<IntegrationInvoicePriorPaymentModel>();

                    // Without a backing row the collection stays empty and unbound.
                    if (this.DataSourceRow != null)
                    {
                        // The collection is bound to the whole prior payment table with an empty
                        // filter, so it shows every row in that table.
                        _integrationInvoicePriorPaymentModels.SetDataSource(
                            this.DataSourceRow.Table.DataSet.Tables["Integration_Invoice_Prior_Payment"],
                            string.Empty);
                    }
                }

                return _integrationInvoicePriorPaymentModels;
            }
        }

        /// <summary>
        /// Gets or sets the data row that backs the model.
        /// </summary>
        public override DataRow DataSourceRow
        {
            get
            {
                return base.DataSourceRow;
            }

            set
            {
                // The prior payment collection is bound to the old row's data set, so it is
                // dropped and rebuilt on next access.
                _integrationInvoicePriorPaymentModels = null;
                base.DataSourceRow = value;
            }
        }

        #region Public Properties

        public int IntegrationInvoiceKEY
        {
            get
            {
                return this.GetValue_Int("integration_invoice_KEY");
            }

            set
            {
                this.SetValue_Int("integration_invoice_KEY", value);
            }
        }

        public int InvoiceKEY
        {
            get
            {
                return this.GetValue_Int("invoice_KEY");
            }

            set
            {
                this.SetValue_Int("invoice_KEY", value);
            }
        }

        public int IntegrationApplicationKEY
        {
            get
            {
                return this.GetValue_Int("integration_application_KEY");
            }

            set
            {
                this.SetValue_Int("integration_application_KEY", value);
            }
        }

        public DateTime IntegrationDate
        {
            get
            {
                return this.GetValue_DateTime("integration_date_utc");
            }

            set
            {
                this.SetValue_DateTime("integration_date_utc", value);
            }
        }

        public string UserName
        {
            get
            {
                return this.GetValue_String("user_name");
            }

            set
            {
                this.SetValue_String("user_name", value);
            }
        }

        public string ClientId
        {
            get
            {
                return this.GetValue_String("client_id");
            }

            set
            {
                this.SetValue_String("client_id", value);
            }
        }

        public string Tin
        {
            get
            {
                return this.GetValue_String("tin");
            }

            set
            {
                this.SetValue_String("tin", value);
            }
        }

        public string Entity
        {
            get
            {
                return this.GetValue_String("entity");
            }

            set
            {
                this.SetValue_String("entity", value);
            }
        }

        public DateTime? FiscalYearEnd
        {
            get
            {
                return this.GetValue_NullableDateTime("fiscal_year_end");
            }

            set
            {
                this.SetValue_NullableDateTime("fiscal_year_end", value);
            }
        }

        public string InvoiceNumber
        {
            get
            {
                return this.GetValue_String("invoice_number");
            }

            set
            {
                this.SetValue_String("invoice_number", value);
            }
        }

        public string Reference
        {
            get
            {
                return this.GetValue_String("reference");
            }

            set
            {
                this.SetValue_String("reference", value);
            }
        }

        public DateTime? DueDate
        {
            get
            {
                return this.GetValue_NullableDateTime("due_date");
            }

            set
            {
                this.SetValue_NullableDateTime("due_date", value);
            }
        }

        public DateTime? BilledDate
        {
            get
            {
                return this.GetValue_NullableDateTime("billed_date");
            }

            set
            {
                this.SetValue_NullableDateTime("billed_date", value);
            }
        }

        public decimal TimeAmountBilled
        {
            get
            {
                return this.GetValue_Decimal("time_amount_billed");
            }

            set
            {
                this.SetValue_Decimal("time_amount_billed", value);
            }
        }

        public decimal ExpenseAmountBilled
        {
            get
            {
                return this.GetValue_Decimal("expense_amount_billed");
            }

            set
            {
                this.SetValue_Decimal("expense_amount_billed", value);
            }
        }
        
        public decimal ProgressAmountBilled
        {
            get
            {
                return this.GetValue_Decimal("progress_amount_billed");
            }

            set
            {
                this.SetValue_Decimal("progress_amount_billed", value);
            }
        }

        public decimal TotalAmountBilled
        {
            get
            {
                return this.GetValue_Decimal("total_amount_billed");
            }

            set
            {
                this.SetValue_Decimal("total_amount_billed", value);
            }
        }

        public decimal Surcharge
        {
            get
            {
                return this.GetValue_Decimal("surcharge");
            }

            set
            {
                this.SetValue_Decimal("surcharge", value);
            }
        }

        public decimal Discount
        {
            get
            {
                return this.GetValue_Decimal("discount");
            }

            set
            {
                this.SetValue_Decimal("discount", value);
            }
        }

        public decimal SalesTax
        {
            get
            {
                return this.GetValue_Decimal("sales_tax");
            }

            set
            {
                this.SetValue_Decimal("sales_tax", value);
            }
        }

        public decimal ServiceTax
        {
            get
            {
                return this.GetValue_Decimal("service_tax");
            }

            set
            {
                this.SetValue_Decimal("service_tax", value);
            }
        }

        public decimal Amount
        {
            get
            {
                return this.GetValue_Decimal("amount");
            }

            set
            {
                this.SetValue_Decimal("amount", value);
            }
        }

        public decimal PriorPaymentAmount
        {
            get
            {
                return this.GetValue_Decimal("prior_payment_amount");
            }

            set
            {
                this.SetValue_Decimal("prior_payment_amount", value);
            }
        }

        public DateTime? ApprovedDate
        {
            get
            {
                return this.GetValue_NullableDateTime("approved_date");
            }

            set
            {
                this.SetValue_NullableDateTime("approved_date", value);
            }
        }

        public DateTime? PostedDate
        {
            get
            {
                return this.GetValue_NullableDateTime("posted_date");
            }

            set
            {
                this.SetValue_NullableDateTime("posted_date", value);
            }
        }

        public string Comments
        {
            get
            {
                return this.GetValue_String("comments");
            }

            set
            {
                this.SetValue_String("comments", value);
            }
        }

        #region including event trigger

        /// <summary>
        /// Raises the <see cref="E:IntegrationInvoiceKEY"/> event.
        /// </summary>
        /// <param name="e">Argument representing the event data.</param>
        protected virtual void OnIntegrationInvoiceKEYChanged(EventArgs e)
        {
            // The handler is copied first so a listener removed on another thread between the
            // check and the call cannot cause a null call.
            EventHandler handler = this.IntegrationInvoiceKEYChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            // The general model-changed event is raised after the specific one, even when nothing
            // is listening to the specific one.
            this.OnModelChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="E:InvoiceKEY"/> event.
        /// </summary>
        /// <param name="e">Argument representing the event data.</param>
        protected virtual void OnInvoiceKEYChanged(EventArgs e)
        {
            EventHandler handler = this.InvoiceKEYChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            this.OnModelChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="E:IntegrationApplicationKEY"/> event.
        /// </summary>
        /// <param name="e">Argument representing the event data.</param>
        protected virtual void OnIntegrationApplicationKEYChanged(EventArgs e)
        {
            EventHandler handler = this.IntegrationApplicationKEYChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            this.OnModelChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="E:IntegrationDate"/> event.
        /// </summary>
        /// <param name="e">Argument representing the event data.</param>
        protected virtual void OnIntegrationDateChanged(EventArgs e)
        {
            EventHandler handler = this.IntegrationDateChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            this.OnModelChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="E:UserName"/> event.
        /// </summary>
        /// <param name="e">Argument representing the event data.</param>
        protected virtual void OnUserNameChanged(EventArgs e)
        {
            EventHandler handler = this.UserNameChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            this.OnModelChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="E:ClientId"/> event.
        /// </summary>
        /// <param name="e">Argument representing the event data.</param>
        protected virtual void OnClientIdChanged(EventArgs e)
        {
            EventHandler handler = this.ClientIdChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            this.OnModelChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="E:Tin"/> event.
        /// </summary>
        /// <param name="e">Argument representing the event data.</param>
        protected virtual void OnTinChanged(EventArgs e)
        {
            EventHandler handler = this.TinChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            this.OnModelChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="E:Entity"/> event.
        /// </summary>
        /// <param name="e">Argument representing the event data.</param>
        protected virtual void OnEntityChanged(EventArgs e)
        {
            EventHandler handler = this.EntityChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            this.OnModelChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="E:FiscalYearEnd"/> event.
        /// </summary>
        /// <param name="e">Argument representing the event data.</param>
        protected virtual void OnFiscalYearEndChanged(EventArgs e)
        {
            EventHandler handler = this.FiscalYearEndChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            this.OnModelChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="E:InvoiceNumber"/> event.
        /// </summary>
        /// <param name="e">Argument representing the event data.</param>
        protected virtual void OnInvoiceNumberChanged(EventArgs e)
        {
            EventHandler handler = this.InvoiceNumberChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            this.OnModelChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="E:Reference"/> event.
        /// </summary>
        /// <param name="e">Argument representing the event data.</param>
        protected virtual void OnReferenceChanged(EventArgs e)
        {
            EventHandler handler = this.ReferenceChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            this.OnModelChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="E:InvoiceDate"/> event.
        /// </summary>
        /// <param name="e">Argument representing the event data.</param>
        protected virtual void OnInvoiceDateChanged(EventArgs e)
        {
            EventHandler handler = this.InvoiceDateChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            this.OnModelChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="E:DueDate"/> event.
        /// </summary>
        /// <param name="e">Argument representing the event data.</param>
        protected virtual void OnDueDateChanged(EventArgs e)
        {
            EventHandler handler = this.DueDateChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            this.OnModelChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="E:BilledDate"/> event.
        /// </summary>
        /// <param name="e">Argument representing the event data.</param>
        protected virtual void OnBilledDateChanged(EventArgs e)
        {
            EventHandler handler = this.BilledDateChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            this.OnModelChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="E:TimeAmountBilled"/> event.
        /// </summary>
        /// <param name="e">Argument representing the event data.</param>
        protected virtual void OnTimeAmountBilledChanged(EventArgs e)
        {
            EventHandler handler = this.TimeAmountBilledChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            this.OnModelChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="E:ExpenseAmountBilled"/> event.
        /// </summary>
        /// <param name="e">Argument representing the event data.</param>
        protected virtual void OnExpenseAmountBilledChanged(EventArgs e)
        {
            EventHandler handler = this.ExpenseAmountBilledChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            this.OnModelChanged(EventArgs.Empty);
        }
        
        /// <summary>
        /// Raises the <see cref="E:ProgressAmountBilled"/> event.
        /// </summary>
        /// <param name="e">Argument representing the event data.</param>
        protected virtual void OnProgressAmountBilledChanged(EventArgs e)
        {
            EventHandler handler = this.ProgressAmountBilledChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            this.OnModelChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="E:TotalAmountBilled"/> event.
        /// </summary>
        /// <param name="e">Argument representing the event data.</param>
        protected virtual void OnTotalAmountBilledChanged(EventArgs e)
        {
            EventHandler handler = this.TotalAmountBilledChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            this.OnModelChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="E:Surcharge"/> event.
        /// </summary>
        /// <param name="e">Argument representing the event data.</param>
        protected virtual void OnSurchargeChanged(EventArgs e)
        {
            EventHandler handler = this.SurchargeChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            this.OnModelChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="E:Discount"/> event.
        /// </summary>
        /// <param name="e">Argument representing the event data.</param>
        protected virtual void OnDiscountChanged(EventArgs e)
        {
            EventHandler handler = this.DiscountChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            this.OnModelChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="E:SalesTax"/> event.
        /// </summary>
        /// <param name="e">Argument representing the event data.</param>
        protected virtual void OnSalesTaxChanged(EventArgs e)
        {
            EventHandler handler = this.SalesTaxChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            this.OnModelChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="E:ServiceTax"/> event.
        /// </summary>
        /// <param name="e">Argument representing the event data.</param>
        protected virtual void OnServiceTaxChanged(EventArgs e)
        {
            EventHandler handler = this.ServiceTaxChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            this.OnModelChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="E:Amount"/> event.
        /// </summary>
        /// <param name="e">Argument representing the event data.</param>
        protected virtual void OnAmountChanged(EventArgs e)
        {
            EventHandler handler = this.AmountChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            this.OnModelChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="E:PriorPaymentAmount"/> event.
        /// </summary>
        /// <param name="e">Argument representing the event data.</param>
        protected virtual void OnPriorPaymentAmountChanged(EventArgs e)
        {
            EventHandler handler = this.PriorPaymentAmountChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            this.OnModelChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="E:ApprovedDate"/> event.
        /// </summary>
        /// <param name="e">Argument representing the event data.</param>
        protected virtual void OnApprovedDateChanged(EventArgs e)
        {
            EventHandler handler = this.ApprovedDateChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            this.OnModelChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="E:PostedDate"/> event.
        /// </summary>
        /// <param name="e">Argument representing the event data.</param>
        protected virtual void OnPostedDateChanged(EventArgs e)
        {
            EventHandler handler = this.PostedDateChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            this.OnModelChanged(EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="E:Comments"/> event.
        /// </summary>
        /// <param name="e">Argument representing the event data.</param>
        protected virtual void OnCommentsChanged(EventArgs e)
        {
            EventHandler handler = this.CommentsChanged;
            if (handler != null)
            {
                handler(this, e);
            }

            this.OnModelChanged(EventArgs.Empty);
        }

        #endregion
        #endregion

        #region Extended Functionality

        #region constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IntegrationInvoiceModel"/> class.
        /// </summary>
        /// <param name="row">Data row that contains invoice data.</param>
        /// <param name="service">Invoice service.</param>
        public IntegrationInvoiceModel(DataRow row, IIntegrationInvoiceService service)
            : this(row)
        {
            _service = service;
            // The source file name comes from the table's extended properties; when that property
            // is absent this is null.
            this.SourceFile = (string)row.Table.ExtendedProperties["SourceFileName"];
            // This must run before the billed amounts are initialized, because the WIP lookup
            // needs the client key it sets. Without a service the client key stays null and WIP
            // counts as zero.
            this.InitializeNonRowValues();
            // The imported amounts are saved before InitializeBilledAmounts overwrites the row.
            // Later corrections must always start from these originals and not from amounts
            // already corrected.
            _originalTimeAmountBilled = this.TimeAmountBilled;
            _originalExpenseAmountBilled = this.ExpenseAmountBilled;
            // This writes the corrected time and expense back into the row, so the row no longer
            // holds the feed's values after construction.
            this.InitializeBilledAmounts();
        }
        #endregion

        /// <summary>
        /// Gets source file.
        /// </summary>
        public string SourceFile { get; private set; }

        /// <summary>
        /// Gets or sets service.
        /// </summary>
        public IIntegrationInvoiceService Service
        {
            get
            {
                return _service; 
            }

            set
            {
                _service = value; 
            }
        }

        /// <summary>
        /// Gets or sets invoice date.
        /// </summary>
        public DateTime InvoiceDate
        {
            get 
            {
                DateTime? invoiceDate = this.GetValue_NullableDateTime("invoice_date");

                if (invoiceDate == null)
                {
                    // A missing invoice date falls back to the default invoice date, so WIP
                    // lookups and the entry date always get a value.
                    return InvoiceModel.InvoiceDateDefault;
                }
                
                return (DateTime)invoiceDate;
            }

            set
            {
                this.SetValue_DateTime("invoice_date", value);
            }
        }

        /// <summary>
        /// Gets integration application description.
        /// </summary>
        public string IntegrationApplicationDescription
        {
            get
            {
                return _integrationApplicationDescription;
            }
        }

        /// <summary>
        /// Gets indentifier of client.
        /// </summary>
        public int? ClientKey
        {
            get
            {
                return _clientKey;
            }
        }

        /// <summary>
        /// Gets description of client.
        /// </summary>
        public string GalsaVelscription
        {
            get
            {
                return _galsaVelscription;
            }
        }

        /// <summary>
        /// Gets a value indicating whether client has unapplied payments.
        /// </summary>
        public bool HasUnappliedPayments
        {
            get
            {
                if (this.ClientKey.HasValue)
                {
                    // Prior payments and the invoice date are passed so the service can decide
                    // against this invoice's own amount and date.
                    return _service.UnappliedPaymentsExist(this.ClientKey.Value, this.PriorPaymentAmount, this.InvoiceDate);
                }
                else
                {
                    // Unapplied payments depend on a resolved client; reading this before the
                    // client is found throws instead of returning false.
                    throw new InvalidOperationException("Cannot evaluate if client key is not set.");
                }
            }
        }

        /// <summary>
        /// Gets client wip amount.
        /// </summary>
        public decimal ClientWipAmount
        {
            get
            {
                decimal wipAmount = this.GetTotalWip();

                // Reading this property has a side effect. When the client's WIP differs from the
                // value last used, the billed amounts in the row are recalculated from the
                // originals. The first read also recalculates unless WIP is exactly zero.
                if (wipAmount != _wipAmount)
                {
                    this.InitializeBilledAmounts();
                    _wipAmount = wipAmount;
                }

                return _wipAmount;
            }
        }

        /// <summary>
        /// Gets a value indicating whether client will be over-billed.
        /// </summary>
        public bool WillOverBillClient
        {
            get
            {
                return this.EvaluateWillOverBillClient();
            }
        }

        /// <summary>
        /// Gets the data set for the invoice.
        /// </summary>
        public DataSet DataSet
        {
            get
            {
                // A model with no row, or with a row outside any table, has no data set; callers
                // must handle null.
                if (this.DataSourceRow == null)
                {
                    return null;
                }

                if (this.DataSourceRow.Table == null)
                {
                    return null;
                }

                return this.DataSourceRow.Table.DataSet;
            }
        }

        /// <summary>
        /// Creates an invoice.
        /// </summary>
        /// <param name="amountAllocationInfo">Amount allocation info.</param>
        /// <returns>Invoice model</returns>
        public InvoiceModel CreateInvoice(AmountAllocationInfo amountAllocationInfo)
        {
            if (amountAllocationInfo == null)
            {
                throw new ArgumentNullException("amountAllocationInfo");
            }

            // Only one invoice may be linked to an integration invoice; a second call after a
            // successful one throws instead of building a duplicate.
            DataRow row = this.FindInvoiceRow();
            if (row != null)
            {
                throw new InvalidOperationException("An invoice is already associated with this Integration Invoice.");
            }

            // The billing tables are merged in before the InvoiceModel is built over this data
            // set, so the invoice finds its tables in the same data set.
            this.PrepareDataSet();

            InvoiceModel invoice = new InvoiceModel(this.DataSet);
            // Notifications stay off while the invoice is built so listeners do not react to
            // half-built state. The finally block turns them back on even if building throws.
            invoice.SuspendNotfication();

            try
            {
                this.BuildInvoice(invoice, amountAllocationInfo);
                // The relation is added after the invoice row exists. Its cascade update rule
                // passes later changes to the invoice's invoice_KEY on to the integration row.
                this.CreateRelationToInvoice();
            }
            finally
            {
                invoice.ResumeNotfication();
            }

            return invoice;
        }

        /// <summary>
        /// Calculates the correct total including the surcharge and taxes.
        /// </summary>
        /// <returns>The total.</returns>
        public decimal CalculateInvoiceTotal()
        {
            // The invoice total uses the same calculation as the invoice itself, so the two totals
            // agree for the same inputs.
            return InvoiceModel.CalculateTotalInvoiceAmount(this.TotalAmountBilled, this.Surcharge, this.Discount, this.SalesTax, this.ServiceTax);
        }

        /// <summary>
        /// Finds the invoice data row.
        /// </summary>
        /// <returns>Found data row.</returns>
        private DataRow FindInvoiceRow()
        {
            // This expects DataSourceRow to belong to a table inside a data set; a detached model
            // makes DataSet null and this line throws.
            DataTable table = this.DataSet.Tables["Invoice"];

            if (table == null)
            {
                return null;
            }

            if (table.Rows.Count == 0)
            {
                return null;
            }
            else if (table.Rows.Count > 1)
            {
                // The data set must hold at most one invoice row; more than one is treated as a
                // corrupt state rather than picking one.
                throw new ApplicationException("There cannot be more than one invoice row.");
            }

            return table.Rows[0];
        }

        /// <summary>
        /// Initializes values that are not derived directly from the data source.
        /// </summary>
        private void InitializeNonRowValues()
        {
            // Models built without a service keep an empty client and application description.
            if (_service == null)
            {
                return;
            }

            // The client key comes back null when the client id matches no client; later billing
            // steps depend on it.
            _service.FindClientKeyAndDescription(this.ClientId, out _clientKey, out _galsaVelscription);

            _integrationApplicationDescription = _service.FindIntegrationApplicationDescription(
                this.IntegrationApplicationKEY);
        }

        /// <summary>
        /// Prepares the data set.
        /// </summary>
        private void PrepareDataSet()
        {
            this.DataSet.Merge(new DetailBillingDataSet());
        }

        /// <summary>
        /// Ensure integrate invoice and invoice rows are related.
        /// </summary>
        private void CreateRelationToInvoice()
        {
            const string RelationName = "FK_Integrated_Invoice__Invoice__invoice_KEY";
            DataTable invoiceIntegrationTable = this.DataSet.Tables["Integration_Invoice"];

            if (invoiceIntegrationTable == null)
            {
                throw new ApplicationException("The Integration Invoice table does not exist.");
            }

            // The relation is added only once, so repeated calls do not fail on a duplicate
            // constraint name.
            if (invoiceIntegrationTable.Constraints.Contains(RelationName))
            {
                return;
            }

            DataTable invoiceTable = this.DataSet.Tables["Invoice"];
            DataColumn invoiceIdColumn = invoiceTable.Columns["invoice_KEY"];
            DataColumn integrationIdColumn = invoiceIntegrationTable.Columns["invoice_KEY"];
            // The Invoice table is the parent and the Integration_Invoice table is the child, both
            // keyed on invoice_KEY.
            ForeignKeyConstraint relationship = new ForeignKeyConstraint(RelationName, invoiceIdColumn, integrationIdColumn);
            relationship.UpdateRule = Rule.Cascade;
            invoiceIntegrationTable.Constraints.Add(relationship);
        }

        /// <summary>
        /// Initializes the billed amounts.
        /// </summary>
        private void InitializeBilledAmounts()
        {
            decimal timeAmountBilled;
            decimal expenseAmountBilled;
            this.GetCorrectedAmounts(out timeAmountBilled, out expenseAmountBilled);

            this.TimeAmountBilled = timeAmountBilled;
            this.ExpenseAmountBilled = expenseAmountBilled;
        }

        /// <summary>
        /// Gets the corrected amounts.
        /// </summary>
        /// <param name="timeAmountBilled">The corrected time amount.</param>
        /// <param name="expenseAmountBilled">The corrected expense amount.</param>
        private void GetCorrectedAmounts(out decimal timeAmountBilled, out decimal expenseAmountBilled)
        {
            // Calculate the percentage for the split.
            decimal expenseWip;
            decimal timeWip;
            this.GetWipAmounts(out timeWip, out expenseWip);

            // By default the original values are returned.
            timeAmountBilled = _originalTimeAmountBilled;
            expenseAmountBilled = _originalExpenseAmountBilled;

            decimal origTotal = timeAmountBilled + expenseAmountBilled;
            // The split is recalculated only when the feed gave no time or expense amounts. When
            // it gave any, the originals are kept unchanged whatever the WIP is.
            if (origTotal == 0)
            {
                // No time or expense was originally associated with the data.
                if ((expenseWip < 0) || (timeWip < 0))
                {
                    // Negative WIPs will not be handled.
                    timeAmountBilled = 0;
                    expenseAmountBilled = 0;
                }
                else
                {
                    // No originals but the new WIPs are positive.
                    // Attempt to apply the WIPs against billing.
                    origTotal = this.TotalAmountBilled;
                    decimal wipTotal = expenseWip + timeWip;
                    if (wipTotal != 0)
                    {
                        // Calculate the ratio of time to expense.
                        timeAmountBilled = Common.MathTools.Round(origTotal * (timeWip / wipTotal), 2);
                    }
                    else
                    {
                        // Both WIPS have no entries.
                        timeAmountBilled = Common.MathTools.Round((origTotal / 2), 2);
                    }

                    // Expense gets whatever is left, not its own rounded share, so time plus
                    // expense always equals the total billed even after the time share was
                    // rounded.
                    expenseAmountBilled = origTotal - timeAmountBilled;
                }
            }
        }

        /// <summary>
        /// Gets the WIP amounts for time and expense.
        /// </summary>
        /// <param name="time">The time amount.</param>
        /// <param name="expense">The expense amount.</param>
        private void GetWipAmounts(out decimal time, out decimal expense)
        {
            decimal? expenseWip = null;
            decimal? timeWip = null;

            // Without a client key the service is not called, so WIP reads as zero.
            if (this.ClientKey.HasValue)
            {
                _service.FindClientLiveOpenAmounts(this.ClientKey.Value, this.InvoiceDate, out timeWip, out expenseWip);
            }

            // A missing client or a missing WIP value counts as zero.
            expense = expenseWip.GetValueOrDefault();
            time = timeWip.GetValueOrDefault();
        }

        /// <summary>
        /// Evaluates whether the client will be over-billed.
        /// </summary>
        /// <returns>True if the client will be over-billled.</returns>
        private bool EvaluateWillOverBillClient()
        {
            decimal expenseWip;
            decimal timeWip;
            this.GetWipAmounts(out timeWip, out expenseWip);
            // Over-billing is checked for time and expense separately, so a bill can count as
            // over-billing even when the total stays within total WIP.
            return (this.TimeAmountBilled > timeWip) || (this.ExpenseAmountBilled > expenseWip);
        }

        /// <summary>
        /// Gets the total WIP amount for time and expense.
        /// </summary>
        /// <returns>The total WIP amount.</returns>
        private decimal GetTotalWip()
        {
            decimal expenseWip;
            decimal timeWip;
            this.GetWipAmounts(out expenseWip, out timeWip);

            // Only the sum is used, so the order of the two out values does not change the result.
            return expenseWip + timeWip;
        }

        /// <summary>
        /// Builds the invoice model.
        /// </summary>
        /// <param name="invoice">The invoice model.</param>
        /// <param name="info">The amount allocation info.</param>
        private void BuildInvoice(InvoiceModel invoice, AmountAllocationInfo info)
        {
            // Invoices need a client that was resolved from the client id; an unknown client id
            // leaves the key null and stops here.
            if (this.ClientKey.HasValue == false)
            {
                throw new ApplicationException("Cannot create an invoice with an empty client key.");
            }

            InvoiceInfo invoiceInfo = new InvoiceInfo { IsNew = true, };

            // A principal client is optional; without one the invoice info keeps its default.
            int? principalClientKey = _service.FindClientPrincipalKey(this.ClientKey.Value);
            if (principalClientKey != null)
            {
                invoiceInfo.PrincipalClientKey = principalClientKey.Value;
            }

            ClientBillingInfo clientBillingInfo = new ClientBillingInfo();
            clientBillingInfo.ClientKey = this.ClientKey.Value;
            invoiceInfo.ClientBillingInfos.Add(clientBillingInfo);

            invoice.LoadNew(invoiceInfo);

            invoice.EntryDate = this.InvoiceDate;
            invoice.Reference = this.GetReferenceText();
            invoice.Comments = this.Comments;
            // The invoice is recorded as billed by the staff member currently signed in, not by
            // the user named in the feed.
            invoice.Billed_staffKEY = ServiceManager.CurrentAuthorization.StaffKey;
            // The new invoice's key is copied back only after LoadNew has created the invoice row.
            this.InvoiceKEY = invoice.InvoiceKEY;

            switch (info.Method)
            {
                case AmountAllocationMethod.Progress:
                case AmountAllocationMethod.Adjustment:
                    this.NonStandardBill(invoice, info);
                    break;
                case AmountAllocationMethod.Partial:
                    this.StandardBill(invoice, info, true);
                    break;
                case AmountAllocationMethod.Complete:
                    // Reading ClientWipAmount here may itself reset the time and expense amounts
                    // before StandardBill uses them.
                    if (this.ClientWipAmount < 0)
                    {
                        // The WIP will go into negative.
                        this.StandardBillNegativeWip(invoice, info);
                    }
                    else
                    {
                        this.StandardBill(invoice, info, false);
                    }

                    break;
                default:
                    throw new ApplicationException("Invalid billing allocation method was specified.");
            }

            // These are set after allocation, so the imported discount, surcharge and taxes
            // replace anything the allocation calculated.
            invoice.Discount = this.Discount;
            invoice.Surcharge = this.Surcharge;
            invoice.SalesTax = this.SalesTax;
            invoice.ServiceTax = this.ServiceTax;
        }

        /// <summary>
        /// Adds a sheet entry to the invoice model for the progress and adjustment methods.
        /// These methods are not distributed against time or expense entries.  A single 
        /// progress or adjustment entry is created to contain the total billed amount.
        /// </summary>
        /// <param name="invoice">The invoice model.</param>
        /// <param name="info">The amount allocation info.</param>
        private void NonStandardBill(InvoiceModel invoice, AmountAllocationInfo info)
        {
            SheetEntryType sheetEntryType;

            if (info.Method == AmountAllocationMethod.Adjustment)
            {
                sheetEntryType = SheetEntryType.BillingAdjustment;
            }
            else if (info.Method == AmountAllocationMethod.Progress)
            {
                sheetEntryType = SheetEntryType.ProgressBilling;
            }
            else
            {
                throw new ApplicationException("The amount allocation method is invalid.");
            }

            decimal amount = default(decimal);

            if (info.Method == AmountAllocationMethod.Progress)
            {
                amount = this.ProgressAmountBilled;
            }

            // Adjustment always bills the imported total. Progress uses the progress amount and
            // falls back to the total only when the progress amount is exactly zero.
            if (amount == decimal.Zero)
            {
                amount = this.TotalAmountBilled;
            }

            // Progress and adjustment bills require an engagement template key; reading Value on a
            // null key throws InvalidOperationException.
            int? engagementKey = _service.FindEngagementKey(
                this.ClientKey.Value,
                info.EngagementTemplateKey.Value);

            if (engagementKey == null)
            {
                throw new ApplicationException("Engagement key does not exist.");
            }

            ProgressAdjustmentEntryModel.AddNewSheetEntry(
                invoice,
                this.ClientKey.Value,
                engagementKey,
                null,
                info.ActivityKey,
                info.StaffKey,
                invoice.InvoiceKEY,
                amount,
                sheetEntryType,
                false);

            // Surcharge and taxes are computed here, but BuildInvoice later overwrites them with
            // the imported values.
            invoice.CalculateSurchargeAndTaxes();
        }

        /// <summary>
        /// Bills the invoice model using the standard billing method.
        /// </summary>
        /// <param name="invoice">The invoice model.</param>
        /// <param name="info">The amount allocation info.</param>
        /// <param name="partial">The invoice is a partial bill.</param>
        private void StandardBill(InvoiceModel invoice, AmountAllocationInfo info, bool partial)
        {
            InvoiceAmountProcessor.GetBillingDecisions selector = this.BillingDecisionSelector(invoice, info);

            InvoiceAmountProcessor processor = new InvoiceAmountProcessor(selector);
            // A negative time amount is not distributed at all; zero is still passed through, so
            // the processor runs with an amount of 0.
            if (this.TimeAmountBilled >= 0)
            {
                processor.MethodType = InvoiceMethodType.Time;
                processor.AmountType = InvoiceAmountType.Billed;
                processor.Amount = this.TimeAmountBilled;
                processor.DistributeAmount(invoice);

                // A partial bill makes a second pass that sets the adjusted amount to zero for the
                // same entries after the billed amount is distributed.
                if (partial)
                {
                    processor.AmountType = InvoiceAmountType.Adjusted;
                    processor.Amount = 0;
                    processor.DistributeAmount(invoice);
                }
            }

            // Expense follows the same rules as time: negative amounts are skipped and partial
            // bills get a zero adjusted pass.
            if (this.ExpenseAmountBilled >= 0)
            {
                processor.MethodType = InvoiceMethodType.Expense;
                processor.AmountType = InvoiceAmountType.Billed;
                processor.Amount = this.ExpenseAmountBilled;
                processor.DistributeAmount(invoice);

                if (partial)
                {
                    processor.AmountType = InvoiceAmountType.Adjusted;
                    processor.Amount = 0;
                    processor.DistributeAmount(invoice);
                }
            }
        }

        /// <summary>
        /// Bills the invoice model using the standard billing method when WIP will go negative.
        /// </summary>
        /// <param name="invoice">The invoice model.</param>
        /// <param name="info">The amount allocation info.</param>
        private void StandardBillNegativeWip(InvoiceModel invoice, AmountAllocationInfo info)
        {
            // A zero or negative total leaves the invoice with no distributed amounts.
            if (this.TotalAmountBilled > 0)
            {
                InvoiceAmountProcessor.GetBillingDecisions selector = this.BillingDecisionSelector(invoice, info);
                InvoiceAmountProcessor processor = new InvoiceAmountProcessor(selector);
                processor.MethodType = InvoiceMethodType.Total;
                processor.AmountType = InvoiceAmountType.Billed;
                processor.Amount = this.TotalAmountBilled;
                processor.DistributeAmount(invoice);
            }
        }

        /// <summary>
        /// Returns a delegate for obtaining a list of billing decisions.
        /// </summary>
        /// <param name="invoice">The invoice model.</param>
        /// <param name="info">The amount allocation info.</param>
        /// <returns>The billing decision delegate.</returns>
        private InvoiceAmountProcessor.GetBillingDecisions BillingDecisionSelector(InvoiceModel invoice, AmountAllocationInfo info)
        {
            // The lookups run inside the delegate, so they happen each time the processor asks for
            // decisions, not when the selector is built. A missing client engagement throws at
            // that point.
            return delegate
            {
                Collection<IBillingDecision> selected = new Collection<IBillingDecision>();

                int? engagement = null;
                if (info.EngagementTemplateKey != null)
                {
                    // Find the client specific engagement key for the template key.
                    engagement = _service.FindEngagementKey(this.ClientKey.Value, info.EngagementTemplateKey.Value);
                    if (engagement == null)
                    {
                        throw new ApplicationException("The client engagement does not exist.");
                    }
                }

                string templateId = string.Empty;
                if (info.ProjectTemplateKey != null)
                {
                    // Find the template identifier for the project template key.
                    templateId = _service.FindProjectTemplateId(info.ProjectTemplateKey.Value);
                }

                foreach (BillingDecisionModel billingDecision in invoice.BillingDecisions)
                {
                    SheetEntryModel sheetEntry = billingDecision.SheetEntry;

                    // All current information is associated with a sheet entry.
                    if (sheetEntry != null)
                    {
                        // Only selected if there is a quality criteria to check.
                        if (sheetEntry.EngagementKEY != null)
                        {
                            // Evaluate each criteria that is available.
                            if ((engagement != null) && (sheetEntry.EngagementKEY != engagement))
                            {
                                continue;
                            }

                            if (info.ProjectTemplateKey != null)
                            {
                                string sheetTemplateId = sheetEntry.ProjectTemplateId ?? string.Empty;

                                // Template identifiers are compared with ordinal, case-sensitive
                                // matching. A sheet entry without one matches only when the
                                // looked-up template id is empty.
                                if (!templateId.Equals(sheetTemplateId, StringComparison.Ordinal))
                                {
                                    continue;
                                }
                            }

                            if ((info.ActivityKey != null) && (sheetEntry.ActivityKEY != info.ActivityKey))
                            {
                                continue;
                            }

                            if ((info.StaffKey != null) && (sheetEntry.StaffKEY != info.StaffKey))
                            {
                                continue;
                            }

                            // A fresh model is built over the same data row and data service, so
                            // changes made through it land in the invoice's rows.
                            selected.Add(new BillingDecisionModel(billingDecision.DataSourceRow, billingDecision.DataService));
                        }
                    }
                }

                return selected;
            };
        }

        /// <summary>
        /// Gets the reference text.
        /// </summary>
        /// <returns>Reference text.</returns>
        private string GetReferenceText()
        {
            // Reference and invoice number are joined with " / " and the loose ends are trimmed.
            // For example, an empty reference with invoice number "A12" gives " / A12" and then
            // "A12".
            string reference = StringFormatter.Format("{0} / {1}", this.Reference, this.InvoiceNumber);
            // Trim removes spaces and slashes from both ends, including slashes that belong to the
            // reference or number themselves.
            reference = reference.Trim(new[] { ' ', '/' });
            // The text is cut to the length of the invoice reference column so that saving does
            // not fail on an overlong value.
            reference = TruncateString(reference, InvoiceEntity.ReferenceColumnDescriptor);

            return reference;
        }

        /// <summary>
        /// Truncates a string to fit within the data descriptor.
        /// </summary>
        /// <param name="valueString">The string to truncate.</param>
        /// <param name="descriptor">The data descriptor.</param>
        /// <returns>The truncated string.</returns>
        private static string TruncateString(string valueString, DataColumnDescriptor descriptor)
        {
            // Strings shorter than the column's precision are returned whole.
            return valueString.Substring(0, System.Math.Min(descriptor.Precision, valueString.Length));
        }

        #endregion
    }
}
