/*
 * Describes the columns of the GL_Entry_Export_Option table for TableModuleBase, which gets the
 * data set, that table name and the data service from the constructor. Each column has a static
 * property that builds its descriptor on first read and keeps it in a private static field. Every
 * instance of the module therefore reads the same descriptor objects. ColumnDescriptors gathers
 * fifteen of them, six key descriptors followed by nine string descriptors, into one collection
 * that is also cached statically. Reading ColumnDescriptors builds any descriptor not yet created,
 * so no property has to be read first.
 */
namespace TelveTro.PracticeSchema.TableModules {
	using System.Data;

	/// <summary>
	/// General Ledger Entry Export Option Table Module
	/// </summary>
	public class GLEntryExportOption : TableModuleBase {
		/// <summary>
		/// Data Set and Data Service Constructor
		/// </summary>
		/// <param name="data">Data Set</param>
		/// <param name="dataService">Data Service</param>
		public GLEntryExportOption(DataSet data, IDataService dataService) : base(data,
			"GL_Entry_Export_Option", dataService) {
		}

		/// <summary>
		/// Cache for the descriptor of the row's own key column. It stays null until
		/// GLEntryExportOptionKeyColumnDescriptor is first read, and nothing in this class sets it
		/// again after that.
		/// </summary>
		private static KeyColumnDescriptor _glEntryExportOptionKeyColumnDescriptor;
		/// <summary>
		/// General Ledger Entry Export Option Key Column Descriptor
		/// </summary>
		public static KeyColumnDescriptor GLEntryExportOptionKeyColumnDescriptor {
			get {
				// On the first read the field is null and a descriptor is built. Every later read
				// skips this block and returns the stored object unchanged.
				if (_glEntryExportOptionKeyColumnDescriptor == null) {
					// Of the six key descriptors this one alone passes false, true, true as its
					// three flags. Its name string is the same table name that the constructor
					// passes to the base class.
					_glEntryExportOptionKeyColumnDescriptor = new KeyColumnDescriptor(
						GLEntryExportOptionEntity.GLEntryExportOptionKey, false, true, true,
						"GL_Entry_Export_Option");
				}

				return _glEntryExportOptionKeyColumnDescriptor;
			}
		}

		/// <summary>
		/// Cache for the firm key descriptor, filled on first read in the same way as the row key
		/// above.
		/// </summary>
		private static KeyColumnDescriptor _firmKeyColumnDescriptor;
		/// <summary>
		/// Firm Key Column Descriptor
		/// </summary>
		public static KeyColumnDescriptor FirmKeyColumnDescriptor {
			get {
				if (_firmKeyColumnDescriptor == null) {
					// The first flag is true here, while every other key descriptor in this class
					// passes false in that position. It is listed second in ColumnDescriptors,
					// right after the row key.
					_firmKeyColumnDescriptor = new KeyColumnDescriptor(GLEntryExportOptionEntity.FirmKey, true,
						true, false, "GL_Entry_Export_Option");
				}

				return _firmKeyColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _glEntryExportAccountingMethodKeyColumnDescriptor;
		/// <summary>
		/// General Ledger Entry Export Accounting Method Type Key Column Descriptor
		/// </summary>
		public static KeyColumnDescriptor GLEntryExportAccountingMethodKeyColumnDescriptor {
			get {
				if (_glEntryExportAccountingMethodKeyColumnDescriptor == null) {
					// The accounting method, both bill amount basis and tax basis descriptors pass
					// false for all three flags. They differ from one another only in the entity
					// column and the name string they pass.
					_glEntryExportAccountingMethodKeyColumnDescriptor = new KeyColumnDescriptor(
						GLEntryExportOptionEntity.GLEntryExportAccountingMethodKey, false, false, false,
						"GL_Entry_Export_Accounting_Method");
				}

				return _glEntryExportAccountingMethodKeyColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _timeExpenseGLEntryExportBillAmountBasisKeyColumnDescriptor;
		/// <summary>
		/// Time&Expense General Ledger Entry Export Bill Amount Basis Key Column Descriptor
		/// </summary>
		public static KeyColumnDescriptor TimeExpenseGLEntryExportBillAmountBasisKeyColumnDescriptor {
			get {
				if (_timeExpenseGLEntryExportBillAmountBasisKeyColumnDescriptor == null) {
					// Passes the same name string, GL_Entry_Export_Bill_Amount_Basis, as the
					// progress bill descriptor below. Two distinct entity columns of this table
					// therefore point at one name while holding their own values.
					_timeExpenseGLEntryExportBillAmountBasisKeyColumnDescriptor = new KeyColumnDescriptor(
						GLEntryExportOptionEntity.TimeExpenseGLEntryExportBillAmountBasisKey, false, false,
						false, "GL_Entry_Export_Bill_Amount_Basis");
				}

				return _timeExpenseGLEntryExportBillAmountBasisKeyColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _progressBillGLEntryExportBillAmountBasisKeyColumnDescriptor;
		/// <summary>
		/// Progress Bill General Ledger Entry Export Bill Amount Basis Key Column Descriptor
		/// </summary>
		public static KeyColumnDescriptor ProgressBillGLEntryExportBillAmountBasisKeyColumnDescriptor {
			get {
				if (_progressBillGLEntryExportBillAmountBasisKeyColumnDescriptor == null) {
					// Matches the time and expense descriptor in every argument but the entity
					// column. A change to the shared name string has to be made in both places to
					// keep them pointing at the same target.
					_progressBillGLEntryExportBillAmountBasisKeyColumnDescriptor = new KeyColumnDescriptor(
						GLEntryExportOptionEntity.ProgressBillGLEntryExportBillAmountBasisKey, false, false,
						false, "GL_Entry_Export_Bill_Amount_Basis");
				}

				return _progressBillGLEntryExportBillAmountBasisKeyColumnDescriptor;
			}
		}

		private static KeyColumnDescriptor _glEntryExportTaxBasisKeyColumnDescriptor;
		/// <summary>
		/// General Ledger Entry Export Tax Basis Key Column Descriptor
		/// </summary>
		public static KeyColumnDescriptor GLEntryExportTaxBasisKeyColumnDescriptor {
			get {
				if (_glEntryExportTaxBasisKeyColumnDescriptor == null) {
					// A key descriptor for the tax basis, separate from
					// TaxGLAccountColumnDescriptor further down, which is a plain string column
					// rather than a key.
					_glEntryExportTaxBasisKeyColumnDescriptor = new KeyColumnDescriptor(
						GLEntryExportOptionEntity.GLEntryExportTaxBasisKey, false, false, false,
						"GL_Entry_Export_Tax_Basis");
				}

				return _glEntryExportTaxBasisKeyColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _accountsReceivableGLAccountColumnDescriptor;
		/// <summary>
		/// Accounts Receivable General Ledger Account Column Descriptor
		/// </summary>
		public static StringColumnDescriptor AccountsReceivableGLAccountColumnDescriptor {
			get {
				if (_accountsReceivableGLAccountColumnDescriptor == null) {
					// The nine account string descriptors from here through
					// WriteOffGLAccountColumnDescriptor are built with identical arguments: false,
					// false, 0, true, General style and Normal casing. They differ only in the
					// entity column, so changing the settings of these accounts means editing all
					// nine constructors.
					_accountsReceivableGLAccountColumnDescriptor = new StringColumnDescriptor(
						GLEntryExportOptionEntity.AccountsReceivableGLAccount, false, false, 0, true,
						StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}

				return _accountsReceivableGLAccountColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _creditMemosGLAccountColumnDescriptor;
		/// <summary>
		/// Credit Memos General Ledger Account Column Descriptor
		/// </summary>
		public static StringColumnDescriptor CreditMemosGLAccountColumnDescriptor {
			get {
				if (_creditMemosGLAccountColumnDescriptor == null) {
					_creditMemosGLAccountColumnDescriptor = new StringColumnDescriptor(
						GLEntryExportOptionEntity.CreditMemosGLAccount, false, false, 0, true,
						StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}

				return _creditMemosGLAccountColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _debitMemosGLAccountColumnDescriptor;
		/// <summary>
		/// Debit Memos General Ledger Account Column Descriptor
		/// </summary>
		public static StringColumnDescriptor DebitMemosGLAccountColumnDescriptor {
			get {
				if (_debitMemosGLAccountColumnDescriptor == null) {
					_debitMemosGLAccountColumnDescriptor = new StringColumnDescriptor(
						GLEntryExportOptionEntity.DebitMemosGLAccount, false, false, 0, true,
						StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}

				return _debitMemosGLAccountColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _progressBillGLAccountColumnDescriptor;
		/// <summary>
		/// Progress Bill General Ledger Account Column Descriptor
		/// </summary>
		public static StringColumnDescriptor ProgressBillGLAccountColumnDescriptor {
			get {
				if (_progressBillGLAccountColumnDescriptor == null) {
					_progressBillGLAccountColumnDescriptor = new StringColumnDescriptor(
						GLEntryExportOptionEntity.ProgressBillGLAccount, false, false, 0, true,
						StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}

				return _progressBillGLAccountColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _receiptsGLAccountColumnDescriptor;
		/// <summary>
		/// Receipts General Ledger Account Column Descriptor
		/// </summary>
		public static StringColumnDescriptor ReceiptsGLAccountColumnDescriptor {
			get {
				if (_receiptsGLAccountColumnDescriptor == null) {
					_receiptsGLAccountColumnDescriptor = new StringColumnDescriptor(
						GLEntryExportOptionEntity.ReceiptsGLAccount, false, false, 0, true,
						StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}

				return _receiptsGLAccountColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _serviceChargesGLAccountColumnDescriptor;
		/// <summary>
		/// Service Charges General Ledger Account Column Descriptor
		/// </summary>
		public static StringColumnDescriptor ServiceChargesGLAccountColumnDescriptor {
			get {
				if (_serviceChargesGLAccountColumnDescriptor == null) {
					_serviceChargesGLAccountColumnDescriptor = new StringColumnDescriptor(
						GLEntryExportOptionEntity.ServiceChargesGLAccount, false, false, 0, true,
						StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}

				return _serviceChargesGLAccountColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _taxGLAccountColumnDescriptor;
		/// <summary>
		/// Tax General Ledger Account Column Descriptor
		/// </summary>
		public static StringColumnDescriptor TaxGLAccountColumnDescriptor {
			get {
				if (_taxGLAccountColumnDescriptor == null) {
					// Holds an account string for tax, unrelated by code to the tax basis key
					// above. Neither descriptor refers to the other, so their values are kept
					// separately.
					_taxGLAccountColumnDescriptor = new StringColumnDescriptor(
						GLEntryExportOptionEntity.TaxGLAccount, false, false, 0, true,
						StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}

				return _taxGLAccountColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _timeExpenseGLAccountColumnDescriptor;
		/// <summary>
		/// Time&Expense General Ledger Account Column Descriptor
		/// </summary>
		public static StringColumnDescriptor TimeExpenseGLAccountColumnDescriptor {
			get {
				if (_timeExpenseGLAccountColumnDescriptor == null) {
					_timeExpenseGLAccountColumnDescriptor = new StringColumnDescriptor(
						GLEntryExportOptionEntity.TimeExpenseGLAccount, false, false, 0, true,
						StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}

				return _timeExpenseGLAccountColumnDescriptor;
			}
		}

		private static StringColumnDescriptor _writeOffGLAccountColumnDescriptor;
		/// <summary>
		/// Write Off General Ledger Account Column Descriptor
		/// </summary>
		public static StringColumnDescriptor WriteOffGLAccountColumnDescriptor {
			get {
				if (_writeOffGLAccountColumnDescriptor == null) {
					_writeOffGLAccountColumnDescriptor = new StringColumnDescriptor(
						GLEntryExportOptionEntity.WriteOffGLAccount, false, false, 0, true,
						StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}

				return _writeOffGLAccountColumnDescriptor;
			}
		}

		/// <summary>
		/// This field is static even though ColumnDescriptors is an instance override. The first
		/// instance to read the property fixes the collection for every other instance.
		/// </summary>
		private static ColumnDescriptorCollection _columnDescriptors;
		/// <summary>
		/// General Ledger Entry Export Option Column Descriptors
		/// </summary>
		public override ColumnDescriptorCollection ColumnDescriptors {
			get {
				if (_columnDescriptors == null) {
					// The collection receives entries in this order: the row key, the firm key,
					// four more key descriptors, then nine account strings. TaxGLAccount and
					// TimeExpenseGLAccount share one source line but are separate entries. A new
					// column needs both a property above and an entry here, or it stays out of the
					// collection.
					_columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[] {
						              GLEntryExportOptionKeyColumnDescriptor,
						              FirmKeyColumnDescriptor,
						              GLEntryExportAccountingMethodKeyColumnDescriptor,
						              TimeExpenseGLEntryExportBillAmountBasisKeyColumnDescriptor,
						              ProgressBillGLEntryExportBillAmountBasisKeyColumnDescriptor,
						              GLEntryExportTaxBasisKeyColumnDescriptor,
						              AccountsReceivableGLAccountColumnDescriptor,
						              CreditMemosGLAccountColumnDescriptor,
						              DebitMemosGLAccountColumnDescriptor,
						              ProgressBillGLAccountColumnDescriptor,
						              ReceiptsGLAccountColumnDescriptor,
						              ServiceChargesGLAccountColumnDescriptor,
						              TaxGLAccountColumnDescriptor, TimeExpenseGLAccountColumnDescriptor,
						              WriteOffGLAccountColumnDescriptor
					              });
				}

				// Every call after the first returns this same cached collection without
				// rebuilding it.
				return _columnDescriptors;
			}
		}
	}
}
