/*
 * Describes the columns of the Integration_Invoice table to TableModuleBase, with one lazily built
 * static descriptor per column. A statically cached ColumnDescriptors collection lists all
 * twenty-five of them. Each descriptor wraps the matching column descriptor member of
 * IntegrationInvoiceEntity with per-column settings. The columns are one key pointing at
 * Integration_Application, seven date-time columns, seven string columns and ten decimal amounts.
 * Because all caches are static, every IntegrationInvoice instance shares the same descriptor
 * objects, and the first read of ColumnDescriptors builds any that are missing.
 */
namespace TelveTro.PracticeSchema.TableModules {
	using System.Data;

	/// <summary>
	/// Integration Invoice Table Module
	/// </summary>
	public class IntegrationInvoice : TableModuleBase {
		/// <summary>
		/// Data Set and Data Service Constructor
		/// </summary>
		/// <param name="data">Data Set</param>
		/// <param name="dataService">Data Service</param>
		public IntegrationInvoice(DataSet data, IDataService dataService) : base(data,
			"Integration_Invoice", dataService) {
		}

		/// <summary>
		/// Cache for the only key descriptor in this module. It stays null until its property is
		/// first read.
		/// </summary>
		private static KeyColumnDescriptor _integrationApplicationKeyColumnDescriptor;
		/// <summary>
		/// Integration Application Foreign Key Column Descriptor
		/// </summary>
		public static KeyColumnDescriptor IntegrationApplicationKeyColumnDescriptor {
			get {
				// The null test means the descriptor is built on the first read only. Later reads
				// return the stored object.
				if (_integrationApplicationKeyColumnDescriptor == null) {
					// The name string Integration_Application is the same table name that the
					// IntegrationApplication module passes to its base constructor, which connects
					// this column to that table by name. It passes false, false, true as its
					// flags.
					_integrationApplicationKeyColumnDescriptor = new KeyColumnDescriptor(
						IntegrationInvoiceEntity.IntegrationApplicationKeyColumnDescriptor, false, false,
						true, "Integration_Application");
				}

				return _integrationApplicationKeyColumnDescriptor;
			}
		}

		private static DateTimeColumnDescriptor _integrationDateUtcColumnDescriptor;
		/// <summary>
		/// Integration Date (UTC) Column Descriptor
		/// </summary>
		public static DateTimeColumnDescriptor IntegrationDateUtcColumnDescriptor {
			get {
				if (_integrationDateUtcColumnDescriptor == null) {
					// The seven date-time descriptors in this module all pass false, false:
					// integration date, fiscal year end, invoice, due, billed, approved and posted
					// dates. By contrast, FirmDate's ending date passes true, false. Despite the
					// UTC in its name, this descriptor gets no time-zone argument, and nothing
					// here converts values to UTC.
					_integrationDateUtcColumnDescriptor = new DateTimeColumnDescriptor(
						IntegrationInvoiceEntity.IntegrationDateUtcColumnDescriptor, false, false);
				}

				return _integrationDateUtcColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _userNameColumnDescriptor;
		/// <summary>
		/// User Name Column Descriptor
		/// </summary>
		public static StringColumnDescriptor UserNameColumnDescriptor {
			get {
				if (_userNameColumnDescriptor == null) {
					// UserName, Tin, Entity, InvoiceNumber, Reference and Comments share the
					// arguments false, false, 0, true with General style and Normal casing. Only
					// ClientId below differs from that set.
					_userNameColumnDescriptor = new StringColumnDescriptor(
						IntegrationInvoiceEntity.UserNameColumnDescriptor, false, false, 0, true,
						StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}

				return _userNameColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _clientIdColumnDescriptor;
		/// <summary>
		/// Client ID Column Descriptor
		/// </summary>
		public static StringColumnDescriptor ClientIdColumnDescriptor {
			get {
				if (_clientIdColumnDescriptor == null) {
					// Passes 1 and false as its fourth and fifth arguments where the other six
					// string descriptors pass 0 and true. This is the same pair
					// GroupingTableModule uses for its Id column.
					_clientIdColumnDescriptor = new StringColumnDescriptor(
						IntegrationInvoiceEntity.ClientIdColumnDescriptor, false, false, 1, false,
						StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}

				return _clientIdColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _tinColumnDescriptor;
		/// <summary>
		/// TIN Column Descriptor
		/// </summary>
		public static StringColumnDescriptor TinColumnDescriptor {
			get {
				if (_tinColumnDescriptor == null) {
					_tinColumnDescriptor = new StringColumnDescriptor(
						IntegrationInvoiceEntity.TinColumnDescriptor, false, false, 0, true,
						StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}

				return _tinColumnDescriptor;
			}
		}

		private static DateTimeColumnDescriptor _fiscalYearEndColumnDescriptor;
		/// <summary>
		/// Fiscal Year End Column Descriptor
		/// </summary>
		public static DateTimeColumnDescriptor FiscalYearEndColumnDescriptor {
			get {
				if (_fiscalYearEndColumnDescriptor == null) {
					// Fiscal year end is a date-time column with the same settings as the invoice
					// dates. Nothing in this module ties it to the invoice or due date.
					_fiscalYearEndColumnDescriptor = new DateTimeColumnDescriptor(
						IntegrationInvoiceEntity.FiscalYearEndColumnDescriptor, false, false);
				}

				return _fiscalYearEndColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _entityColumnDescriptor;
		/// <summary>
		/// Entity Column Descriptor
		/// </summary>
		public static StringColumnDescriptor EntityColumnDescriptor {
			get {
				if (_entityColumnDescriptor == null) {
					_entityColumnDescriptor = new StringColumnDescriptor(
						IntegrationInvoiceEntity.EntityColumnDescriptor, false, false, 0, true,
						StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}

				return _entityColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _invoiceNumberColumnDescriptor;
		/// <summary>
		/// Invoice Number Column Descriptor
		/// </summary>
		public static StringColumnDescriptor InvoiceNumberColumnDescriptor {
			get {
				if (_invoiceNumberColumnDescriptor == null) {
					_invoiceNumberColumnDescriptor = new StringColumnDescriptor(
						IntegrationInvoiceEntity.InvoiceNumberColumnDescriptor, false, false, 0, true,
						StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}

				return _invoiceNumberColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _referenceColumnDescriptor;
		/// <summary>
		/// Reference Column Descriptor
		/// </summary>
		public static StringColumnDescriptor ReferenceColumnDescriptor {
			get {
				if (_referenceColumnDescriptor == null) {
					_referenceColumnDescriptor = new StringColumnDescriptor(
						IntegrationInvoiceEntity.ReferenceColumnDescriptor, false, false, 0, true,
						StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}

				return _referenceColumnDescriptor;
			}
		}

		private static DateTimeColumnDescriptor _invoiceDateColumnDescriptor;
		/// <summary>
		/// Invoice Date Column Descriptor
		/// </summary>
		public static DateTimeColumnDescriptor InvoiceDateColumnDescriptor {
			get {
				if (_invoiceDateColumnDescriptor == null) {
					// The invoice and due dates have identical settings, and the descriptors do
					// not relate one to the other. Nothing here checks that a due date falls on or
					// after its invoice date.
					_invoiceDateColumnDescriptor = new DateTimeColumnDescriptor(
						IntegrationInvoiceEntity.InvoiceDateColumnDescriptor, false, false);
				}

				return _invoiceDateColumnDescriptor;
			}
		}

		private static DateTimeColumnDescriptor _dueDateColumnDescriptor;
		/// <summary>
		/// Due Date Column Descriptor
		/// </summary>
		public static DateTimeColumnDescriptor DueDateColumnDescriptor {
			get {
				if (_dueDateColumnDescriptor == null) {
					_dueDateColumnDescriptor = new DateTimeColumnDescriptor(
						IntegrationInvoiceEntity.DueDateColumnDescriptor, false, false);
				}

				return _dueDateColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _commentsColumnDescriptor;
		/// <summary>
		/// Comments Column Descriptor
		/// </summary>
		public static StringColumnDescriptor CommentsColumnDescriptor {
			get {
				if (_commentsColumnDescriptor == null) {
					_commentsColumnDescriptor = new StringColumnDescriptor(
						IntegrationInvoiceEntity.CommentsColumnDescriptor, false, false, 0, true,
						StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}

				return _commentsColumnDescriptor;
			}
		}

		private static DateTimeColumnDescriptor _billedDateColumnDescriptor;
		/// <summary>
		/// Billed Date Column Descriptor
		/// </summary>
		public static DateTimeColumnDescriptor BilledDateColumnDescriptor {
			get {
				if (_billedDateColumnDescriptor == null) {
					_billedDateColumnDescriptor = new DateTimeColumnDescriptor(
						IntegrationInvoiceEntity.BilledDateColumnDescriptor, false, false);
				}

				return _billedDateColumnDescriptor;
			}
		}

		private static DateTimeColumnDescriptor _approvedDateColumnDescriptor;
		/// <summary>
		/// Approved Date Column Descriptor
		/// </summary>
		public static DateTimeColumnDescriptor ApprovedDateColumnDescriptor {
			get {
				if (_approvedDateColumnDescriptor == null) {
					// Billed, approved and posted dates are three separate columns with the same
					// settings. This module imposes no order among them, so a posted date earlier
					// than a billed date is not rejected here.
					_approvedDateColumnDescriptor = new DateTimeColumnDescriptor(
						IntegrationInvoiceEntity.ApprovedDateColumnDescriptor, false, false);
				}

				return _approvedDateColumnDescriptor;
			}
		}

		private static DateTimeColumnDescriptor _postedDateColumnDescriptor;
		/// <summary>
		/// Posted Date Column Descriptor
		/// </summary>
		public static DateTimeColumnDescriptor PostedDateColumnDescriptor {
			get {
				if (_postedDateColumnDescriptor == null) {
					_postedDateColumnDescriptor = new DateTimeColumnDescriptor(
						IntegrationInvoiceEntity.PostedDateColumnDescriptor, false, false);
				}

				return _postedDateColumnDescriptor;
			}
		}

		private static DecimalColumnDescriptor _discountColumnDescriptor;
		/// <summary>
		/// Discount Column Descriptor
		/// </summary>
		public static DecimalColumnDescriptor DiscountColumnDescriptor {
			get {
				if (_discountColumnDescriptor == null) {
					// Passes decimal.Zero as the lower end of its range where most amounts pass
					// decimal.MinValue, with decimal.MaxValue as the upper end. For example, a
					// discount of -5.00 lies below the range given here, while a surcharge of
					// -5.00 lies inside the surcharge's range. Every decimal descriptor in this
					// module passes false as its last argument.
					_discountColumnDescriptor = new DecimalColumnDescriptor(
						IntegrationInvoiceEntity.DiscountColumnDescriptor, false, false, decimal.Zero,
						decimal.MaxValue, false);
				}

				return _discountColumnDescriptor;
			}
		}

		private static DecimalColumnDescriptor _surchargeColumnDescriptor;
		/// <summary>
		/// Surcharge Column Descriptor
		/// </summary>
		public static DecimalColumnDescriptor SurchargeColumnDescriptor {
			get {
				if (_surchargeColumnDescriptor == null) {
					// Surcharge, sales tax, service tax, progress, total, amount and prior payment
					// all take the full decimal range from MinValue to MaxValue. Negative values
					// therefore fall inside the range given for them.
					_surchargeColumnDescriptor = new DecimalColumnDescriptor(
						IntegrationInvoiceEntity.SurchargeColumnDescriptor, false, false, decimal.MinValue,
						decimal.MaxValue, false);
				}

				return _surchargeColumnDescriptor;
			}
		}

		private static DecimalColumnDescriptor _salesTaxColumnDescriptor;
		/// <summary>
		/// Sales Tax Column Descriptor
		/// </summary>
		public static DecimalColumnDescriptor SalesTaxColumnDescriptor {
			get {
				if (_salesTaxColumnDescriptor == null) {
					_salesTaxColumnDescriptor = new DecimalColumnDescriptor(
						IntegrationInvoiceEntity.SalesTaxColumnDescriptor, false, false, decimal.MinValue,
						decimal.MaxValue, false);
				}

				return _salesTaxColumnDescriptor;
			}
		}

		private static DecimalColumnDescriptor _serviceTaxColumnDescriptor;
		/// <summary>
		/// Service Tax Column Descriptor
		/// </summary>
		public static DecimalColumnDescriptor ServiceTaxColumnDescriptor {
			get {
				if (_serviceTaxColumnDescriptor == null) {
					_serviceTaxColumnDescriptor = new DecimalColumnDescriptor(
						IntegrationInvoiceEntity.ServiceTaxColumnDescriptor, false, false, decimal.MinValue,
						decimal.MaxValue, false);
				}

				return _serviceTaxColumnDescriptor;
			}
		}

		private static DecimalColumnDescriptor _timeAmountBilledColumnDescriptor;
		/// <summary>
		/// Time Amount Billed Column Descriptor
		/// </summary>
		public static DecimalColumnDescriptor TimeAmountBilledColumnDescriptor {
			get {
				if (_timeAmountBilledColumnDescriptor == null) {
					// The time and expense billed amounts join Discount as the three decimal
					// columns whose range starts at zero.
					_timeAmountBilledColumnDescriptor = new DecimalColumnDescriptor(
						IntegrationInvoiceEntity.TimeAmountBilledColumnDescriptor, false, false, decimal.Zero,
						decimal.MaxValue, false);
				}

				return _timeAmountBilledColumnDescriptor;
			}
		}

		private static DecimalColumnDescriptor _expenseAmountBilledColumnDescriptor;
		/// <summary>
		/// Expense Amount Billed Column Descriptor
		/// </summary>
		public static DecimalColumnDescriptor ExpenseAmountBilledColumnDescriptor {
			get {
				if (_expenseAmountBilledColumnDescriptor == null) {
					_expenseAmountBilledColumnDescriptor = new DecimalColumnDescriptor(
						IntegrationInvoiceEntity.ExpenseAmountBilledColumnDescriptor, false, false, decimal.Zero,
						decimal.MaxValue, false);
				}

				return _expenseAmountBilledColumnDescriptor;
			}
		}

		private static DecimalColumnDescriptor _progressAmountBilledColumnDescriptor;
		/// <summary>
		/// Progress Amount Billed Column Descriptor
		/// </summary>
		public static DecimalColumnDescriptor ProgressAmountBilledColumnDescriptor {
			get {
				if (_progressAmountBilledColumnDescriptor == null) {
					// The range starts at decimal.MinValue, although the time and expense billed
					// amounts start at zero. So a progress amount of -100.00 is inside this
					// column's range, while the same value for time billed is not.
					_progressAmountBilledColumnDescriptor = new DecimalColumnDescriptor(
						IntegrationInvoiceEntity.ProgressAmountBilledColumnDescriptor, false, false,
						decimal.MinValue, decimal.MaxValue, false);
				}

				return _progressAmountBilledColumnDescriptor;
			}
		}

		private static DecimalColumnDescriptor _totalAmountBilledColumnDescriptor;
		/// <summary>
		/// Total Amount Billed Column Descriptor
		/// </summary>
		public static DecimalColumnDescriptor TotalAmountBilledColumnDescriptor {
			get {
				if (_totalAmountBilledColumnDescriptor == null) {
					// The total uses the full range. Nothing in this module computes it from the
					// time, expense and progress amounts, so the three parts and the total are
					// described independently.
					_totalAmountBilledColumnDescriptor = new DecimalColumnDescriptor(
						IntegrationInvoiceEntity.TotalAmountBilledColumnDescriptor, false, false,
						decimal.MinValue, decimal.MaxValue, false);
				}

				return _totalAmountBilledColumnDescriptor;
			}
		}

		private static DecimalColumnDescriptor _amountColumnDescriptor;
		/// <summary>
		/// Amount Column Descriptor
		/// </summary>
		public static DecimalColumnDescriptor AmountColumnDescriptor {
			get {
				if (_amountColumnDescriptor == null) {
					_amountColumnDescriptor = new DecimalColumnDescriptor(
						IntegrationInvoiceEntity.AmountColumnDescriptor, false, false, decimal.MinValue,
						decimal.MaxValue, false);
				}

				return _amountColumnDescriptor;
			}
		}

		private static DecimalColumnDescriptor _priorPaymentAmountColumnDescriptor;
		/// <summary>
		/// Prior Payment Amount Column Descriptor
		/// </summary>
		public static DecimalColumnDescriptor PriorPaymentAmountColumnDescriptor {
			get {
				if (_priorPaymentAmountColumnDescriptor == null) {
					// Prior payment takes the full range like Amount. No descriptor here links the
					// two or limits one by the other.
					_priorPaymentAmountColumnDescriptor = new DecimalColumnDescriptor(
						IntegrationInvoiceEntity.PriorPaymentAmountColumnDescriptor, false, false,
						decimal.MinValue, decimal.MaxValue, false);
				}

				return _priorPaymentAmountColumnDescriptor;
			}
		}

		/// <summary>
		/// This field is static, so the first reader of ColumnDescriptors fixes the collection for
		/// every instance of the module.
		/// </summary>
		private static ColumnDescriptorCollection _columnDescriptors;
		/// <summary>
		/// Invoice Column Descriptors
		/// </summary>
		public override ColumnDescriptorCollection ColumnDescriptors {
			get {
				if (_columnDescriptors == null) {
					// Twenty-five entries in this order: the application key first, then the
					// integration date and user name, the client and invoice fields with their
					// dates, the comments and workflow dates, and the ten decimal amounts last. A
					// descriptor property not listed here stays out of the collection, though it
					// can still be read directly.
					_columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[] {
						              IntegrationApplicationKeyColumnDescriptor,
						              IntegrationDateUtcColumnDescriptor, UserNameColumnDescriptor,
						              ClientIdColumnDescriptor, TinColumnDescriptor,
						              FiscalYearEndColumnDescriptor, EntityColumnDescriptor,
						              InvoiceNumberColumnDescriptor, ReferenceColumnDescriptor,
						              InvoiceDateColumnDescriptor, DueDateColumnDescriptor,
						              CommentsColumnDescriptor, BilledDateColumnDescriptor,
						              ApprovedDateColumnDescriptor, PostedDateColumnDescriptor,
						              DiscountColumnDescriptor, SurchargeColumnDescriptor,
						              SalesTaxColumnDescriptor, ServiceTaxColumnDescriptor,
						              TimeAmountBilledColumnDescriptor, ExpenseAmountBilledColumnDescriptor,
						              ProgressAmountBilledColumnDescriptor,
						              TotalAmountBilledColumnDescriptor, AmountColumnDescriptor,
						              PriorPaymentAmountColumnDescriptor
					              });
				}

				// Every call after the first returns this same cached collection.
				return _columnDescriptors;
			}
		}
	}
}
