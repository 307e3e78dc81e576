using System;
using System.Diagnostics.CodeAnalysis;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using Expression = TelveTro.Common.DataService.Expression;

namespace TelveTro.PracticeSchema {
	/// <summary>Provides descriptive information about the Invoice entity.</summary>
	[SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
	[CLSCompliant(false)]
	public class InvoiceEntity : EntityBase, IEntitySupportsReportingJoinOverride {
		// ---------------------------------------------------------------------
		// Declarations
		// ---------------------------------------------------------------------

		/// <summary>Defines the name of the underlying table in the database.</summary>
		public const string _TableName = "Invoice";

		/// <summary>Name of Invoice key column. Null until assigned on save to the database.</summary>
		public const string InvoiceKey = "invoice_KEY";

		/// <summary>Name of Last Updated column. May be null until assigned on save to the database.</summary>
		public const string RowVersion = "row_version";

		/// <summary>Name of UpdateStaff key column. Null until assigned on save to the database.</summary>
		public const string UpdateStaffKey = "update__staff_KEY";

		/// <summary>Name of Update Date column. May be null until assigned on save to the database.</summary>
		public const string UpdateDateUtc = "update_date_utc";

		/// <summary>The name of the Client Key column.</summary>
		public const string ClientKey = "client_KEY";

		/// <summary>The name of the Master Client Client Id column.</summary>
		public const string ClientClientId = "client__client_id";

		/// <summary>The name of the Master Client Description column.</summary>
		public const string GalsaVelscription = "client__description";

		/// <summary>The name of the Master Client Office Office Id column.</summary>
		public const string ClientOfficeOfficeId = "client__office__office_id";

		/// <summary>The name of the Master Client Partner Staff Staff Id column.</summary>
		public const string ClientPartnerStaffStaffId = "client__partner__staff__staff_id";

		/// <summary>The name of the Master Client Manager Staff Staff Id column.</summary>
		public const string ClientManagerStaffStaffId = "client__manager__staff__staff_id";

		/// <summary>The invoice number that is indexed for the billing group member.</summary>
		public const string InvoiceNumber = "invoice_number";

		/// <summary>File # Reference printed on this invoice.</summary>
		public const string Reference = "reference";

		/// <summary>The name of the Report Definition key column.</summary>
		public const string ReportDefinitionKey = "report_definition_KEY";

		/// <summary>Defines the invoice date.</summary>
		public const string InvoiceDate = "invoice_date";

		/// <summary>Defines the invoice due date.</summary>
		public const string DueDate = "due_date";

		/// <summary>Defines the date to be used for digita tax point computation, overriding the additional charge effective date computation.</summary>
		public const string DigitaTaxPointDateOverride = "digita_tax_point_date_override";

		/// <summary>Used to store the ledger entry key if and when a proforma is "flipped" into a final.</summary>
		public const string DigitaProformaLedgerEntryKey = "digita_proforma__ledger_entry_KEY";

		/// <summary>Defines comments or notes about the Invoice.</summary>
		public const string Comments = "comments";

		/// <summary>Defines the date on which the Invoice was labeled billed.</summary>
		public const string BilledDate = "billed_date";

		/// <summary>Refers to the Staff record for the Staff user that labeled the Invoice as billed.</summary>
		public const string BilledStaffKey = "billed__staff_KEY";

		/// <summary>Defines the date on which the Invoice was labeled approved.</summary>
		public const string ApprovedDate = "approved_date";

		/// <summary>Refers to the Staff record for the Staff user that labeled the Invoice as approved.</summary>
		public const string ApprovedStaffKey = "approved__staff_KEY";

		/// <summary>Defines the date on which the Invoice posted.</summary>
		public const string PostedDate = "posted_date";

		/// <summary>Refers to the Staff record for the Staff user that posted the Invoice.</summary>
		public const string PostedStaffKey = "posted__staff_KEY";

		/// <summary>Defines the invoiced amount.</summary>
		public const string Amount = "amount";

		/// <summary>Defines the amount billed for time.</summary>
		public const string TimeAmountBilled = "time_amount_billed";

		/// <summary>Defines the amount adjusted for time.</summary>
		public const string TimeAmountAdjusted = "time_amount_adjusted";

		/// <summary>Defines the amount billed for expenses.</summary>
		public const string ExpenseAmountBilled = "expense_amount_billed";

		/// <summary>Defines the amount adjusted for expenses.</summary>
		public const string ExpenseAmountAdjusted = "expense_amount_adjusted";

		/// <summary>Defines the amount billed on this Invoice for miscellaneous progress charges.</summary>
		public const string ProgressAmountBilled = "progress_amount_billed";

		/// <summary>Defines the flat fee or surcharge billed in addition to the time amount on this invoice.</summary>
		public const string Surcharge = "surcharge";

		/// <summary>Defines the flat fee or credit discount billed in addition to the time amount on this invoice.</summary>
		public const string Discount = "discount";

		/// <summary>Defines the amount of sales taxes billed on this invoice.</summary>
		public const string SalesTax = "sales_tax";

		/// <summary>Defines the amount of service taxes billed on this invoice.</summary>
		public const string ServiceTax = "service_tax";

		/// <summary>Stores the Ledger Entry Key number corresponding to this invoice.</summary>
		public const string LedgerEntryKey = "ledger_entry_KEY";

		/// <summary>Row version of the target record. May be null until assigned on save to the database.</summary>
		public const string LedgerEntryRowVersion = "ledger_entry__row_version";

		/// <summary>Identifies whether the Invoice has been printed.</summary>
		public const string Printed = "printed";

		/// <summary>Stores the format details of the invoice to enable realtime display to user (as it passes through billing process, for example).</summary>
		public const string InvoiceFormat = "invoice_format";

		/// <summary>Stores the format details of the invoice to enable realtime display to user (as it passes through billing process, for example).</summary>
		public const string InvoiceFormatCompressed = "invoice_format_compressed";

		/// <summary>The name of the Storage Style key column.</summary>
		public const string InvoiceFormatStorageStyleKey = "invoice_format_storage_style_KEY";

		/// <summary>The name of the Subtype key column.</summary>
		public const string LedgerEntrySubtypeKey = "ledger_entry_subtype_KEY";

		/// <summary>
		/// Foreign key reference to Client by way of <see cref="ClientKey" />.
		/// </summary>
		public const string RelationToClient = "FK_Invoice__Client";

		/// <summary>
		/// Foreign key reference to Report Definition by way of <see cref="ReportDefinitionKey" />.
		/// </summary>
		public const string RelationToReportDefinition = "FK_Invoice__Report_Definition";

		/// <summary>
		/// Foreign key reference to Staff by way of <see cref="ApprovedStaffKey" />.
		/// </summary>
		public const string RelationToStaffByApprovedStaffKey = "FK_Invoice__Staff__approved__staff_KEY";

		/// <summary>
		/// Foreign key reference to Staff by way of <see cref="BilledStaffKey" />.
		/// </summary>
		public const string RelationToStaffByBilledStaffKey = "FK_Invoice__Staff__billed__staff_KEY";

		/// <summary>
		/// Foreign key reference to Staff by way of <see cref="PostedStaffKey" />.
		/// </summary>
		public const string RelationToStaffByPostedStaffKey = "FK_Invoice__Staff__posted__staff_KEY";

		/// <summary>
		/// Filled lazily by ColumnDescriptors on first read. There is no locking, so two threads
		/// reading it at the same moment may each build a collection, and the last assignment wins.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;

		// ---------------------------------------------------------------------
		// Methods
		// ---------------------------------------------------------------------
		public override void DefaultValues( ICommonDataService dataService, DataRow row ) {
			// special-case the allocation of the unique ledger entry key
			row[LedgerEntryKey] = dataService.AllocateUniqueIdentifier(LedgerEntryEntity.Instance);

			// special case for default report definition value
			DefaultReportDefinitionKey(dataService, row);

			// Runs after the two special cases. A maintainer should check whether the base
			// defaults would overwrite ledger_entry_KEY or report_definition_KEY, because this
			// order assumes they do not.
			base.DefaultValues(dataService, row);
		}

		// ---------------------------------------------------------------------
		private static void DefaultReportDefinitionKey( ICommonDataService dataService, DataRow row ) {
			// Runs only when no layout was given and a client is known. An explicit report
			// definition key is never overwritten, and with no client there is nothing to copy
			// from.
			if( row.IsNull( ReportDefinitionKey ) && !row.IsNull( ClientKey ) ) {
				// A row that was created outside a DataSet has nowhere to look for a loaded
				// client, so it goes straight to the database query below.
				if( row.Table.DataSet != null ) {
					DataTable clientTable = row.Table.DataSet.Tables[ "Client" ];
					// Rows.Find takes a single key value here, so it is only tried when the Client
					// table has exactly one primary key column. With no primary key, Find would
					// throw instead of returning null.
					if( clientTable != null && clientTable.PrimaryKey.Length == 1 ) {
						// Find returns null when the client is not loaded in this DataSet. That is
						// not an error: control falls through to the database query.
						DataRow clientRow = clientTable.Rows.Find( row[ ClientKey ] );
						if( clientRow != null ) {
							// Copies the client's invoice layout even when that value is DBNull.
							// The return then skips the database query, so a loaded client with no
							// layout leaves the invoice's key null rather than being looked up
							// again.
							row[ ReportDefinitionKey ] = clientRow[ "invoice__report_definition_KEY" ];
							return;
						}
					}
				}
				// Fallback when the client is not in memory. The (int) cast assumes client_KEY
				// holds an Int32; any other boxed type throws InvalidCastException. DropAllBut
				// leaves one column, which is why index 0 is read below.
				DataRow drDefaultValue = dataService.QueryRow( Entities.Client.Restrict( Fields.ClientKey == (int)row[ ClientKey ] ).DropAllBut( Fields.InvoiceReportDefinitionKey ) );
				// No matching client row leaves ReportDefinitionKey as it was (null), and no
				// exception is raised.
				if( drDefaultValue != null ) {
					row[ ReportDefinitionKey ] = drDefaultValue[ 0 ];
				}
			}
		}

		/// <summary>Singleton access; this is the preferred means of accessing this <see cref="EntityBase" />.</summary>
		public static InvoiceEntity Instance {
			// Returns the one instance created by the static initializer. The constructor is
			// private, so no other instance can exist.
			get {
				return instance;
			}
		}
		private static readonly InvoiceEntity instance = new InvoiceEntity();

		/// <summary>
		/// Private so that Instance stays the only way to reach the entity.
		/// </summary>
		private InvoiceEntity() {
		}

		/// <summary>
		/// Overridden by derived entities to add relations to the specified dataset for
		/// those things having a direct association to this <see cref="EntityBase">entity</see>.
		/// For instance, this method is overridden by <see cref="InvoiceEntity.AddRelations(System.Data.DataSet)" />
		/// to relate an invoice to its client.
		/// </summary>
		/// <param name="ds">The dataset in which to add the relations between this table and other tables.</param>
		public override void AddRelations(DataSet ds) {
			// Each call relates a parent table's key to a column of Invoice. The three Staff
			// relations use the same parent column with different child columns, so each one needs
			// its own relation.
			DataSetTools.AddRelation(ds, "Client", ClientKey, _TableName, ClientKey);
			DataSetTools.AddRelation(ds, "Report_Definition", ReportDefinitionKey, _TableName, ReportDefinitionKey);
			// Staff is related three times, once per role column. Removing one line breaks
			// navigation only for that role.
			DataSetTools.AddRelation(ds, "Staff", "staff_KEY", _TableName, ApprovedStaffKey);
			DataSetTools.AddRelation(ds, "Staff", "staff_KEY", _TableName, BilledStaffKey);
			DataSetTools.AddRelation(ds, "Staff", "staff_KEY", _TableName, PostedStaffKey);
		}

		/// <summary>Gets the name of the underlying database table this <see cref="EntityBase" /> is mappped.</summary>
		public override string TableName {
			get { return _TableName; }
		}

		/// <summary>Gets the name of the primary key column in the underlying database table.</summary>
		/// <value>Returns <see cref="string.Empty" />, when the <see cref="EntityBase" /> doesn't have a single primary key column.</value>
		public override string PrimaryKeyName {
			// Invoice has the single key invoice_KEY, which is unlike the link table in the second
			// file.
			get { return InvoiceKey; }
		}

		/// <summary>Gets the collection of columns related to this <see cref="EntityBase" /> by way of Foreign Key constraints.</summary>
		public override RelatedTableEntryCollection RelatedTables {
			get {
				// A new collection is built on every read. Callers therefore cannot change shared
				// state through it, but they pay for an allocation each time.
				return new RelatedTableEntryCollection(
					new RelatedTableEntry(
						"Billing_Decision",
						InvoiceKey,
						_TableName,
						InvoiceKey
						),
					new RelatedTableEntry(
						"Billing_Decision_Taxing_Authority",
						"billing_decision__invoice_KEY",
						_TableName,
						InvoiceKey
						),
					new RelatedTableEntry(
						"Sheet_Entry",
						"sheet_entry_KEY",
						"Billing_Decision",
						"sheet_entry_KEY"
						),
					new RelatedTableEntry(
						_TableName,
						ClientKey,
						"Client",
						ClientKey
						),
					new RelatedTableEntry(
						"Ledger_Entry_Application",
						"from__ledger_entry_KEY",
						_TableName,
						InvoiceKey
						),
					new RelatedTableEntry(
						"Ledger_Entry_Application",
						"to__ledger_entry_KEY",
						_TableName,
						InvoiceKey
						)
					);
			}
		}

		/// <summary>Gets a <see cref="DataColumnDescriptorCollection" /> for the <see cref="EntityBase" />.</summary>
		/// <returns>Collection containing a <see cref="DataColumnDescriptor" /> for each property of the <see cref="DataService" /> that the Entity represents.</returns>
		public override DataColumnDescriptorCollection ColumnDescriptors {
			get {
				// The check-then-assign is not synchronized. A concurrent first access can build
				// the collection twice, which is harmless only because every build has the same
				// contents.
				if( _columnDescriptors == null ) {
					_columnDescriptors =
						new DataColumnDescriptorCollection(
							InvoiceKeyColumnDescriptor,
							RowVersionColumnDescriptor,
							UpdateStaffKeyColumnDescriptor,
							UpdateDateUtcColumnDescriptor,
							ClientKeyColumnDescriptor,
							ClientClientIdColumnDescriptor,
							GalsaVelscriptionColumnDescriptor,
							ClientOfficeOfficeIdColumnDescriptor,
							ClientPartnerStaffStaffIdColumnDescriptor,
							ClientManagerStaffStaffIdColumnDescriptor,
							InvoiceNumberColumnDescriptor,
							ReferenceColumnDescriptor,
							ReportDefinitionKeyColumnDescriptor,
							InvoiceDateColumnDescriptor,
							DueDateColumnDescriptor,
							DigitaTaxPointDateOverrideColumnDescriptor,
							DigitaProformaLedgerEntryKeyColumnDescriptor,
							CommentsColumnDescriptor,
							BilledDateColumnDescriptor,
							BilledStaffKeyColumnDescriptor,
							ApprovedDateColumnDescriptor,
							ApprovedStaffKeyColumnDescriptor,
							PostedDateColumnDescriptor,
							PostedStaffKeyColumnDescriptor,
							TimeAmountBilledColumnDescriptor,
							TimeAmountAdjustedColumnDescriptor,
							ExpenseAmountBilledColumnDescriptor,
							ExpenseAmountAdjustedColumnDescriptor,
							ProgressAmountBilledColumnDescriptor,
							SurchargeColumnDescriptor,
							DiscountColumnDescriptor,
							SalesTaxColumnDescriptor,
							ServiceTaxColumnDescriptor,
							LedgerEntryKeyColumnDescriptor,
							LedgerEntryRowVersionColumnDescriptor,
							PrintedColumnDescriptor,
							AmountColumnDescriptor,
							InvoiceFormatColumnDescriptor,
							InvoiceFormatCompressedColumnDescriptor,
							InvoiceFormatStorageStyleKeyColumnDescriptor,
							PositiveInvoiced,
							NegativeInvoiced,
							PositiveNonprogressInvoiced,
							NegativeNonprogressInvoiced,
							PositiveProgressInvoiced,
							NegativeProgressInvoiced,
							PostedOpenAmount,
							LedgerEntrySubtypeKeyColumnDescriptor
							);
				}
				return _columnDescriptors;
			}
		}

		/// <summary>
		/// Gets a value indicating whether this <see cref="EntityBase">entity</see> supports write operations (insert, update, delete).
		/// </summary>
		public override bool PersistChanges {
			get { return true; }
		}

		/// <summary>
		/// Gets a flag indicating whether the specified reporting engine relation is appropriate as an inner join.
		/// </summary>
		/// <param name="rightSide">The segment denoting the subject of the join.</param>
		///  <param name="extendedReportEngineProperties">Optional extended properties that may be useful in making decisions about a relation.</param>
		/// <returns>
		/// 	<c>true</c> if the specified right side should be an inner join; otherwise, <c>false</c>.
		/// </returns>
		public bool ShouldInnerJoin( IEntity rightSide, PropertyCollection extendedReportEngineProperties ) {
			// A report join to Ledger_Entry is made an inner join, so invoices with no ledger
			// entry drop out of such reports. Every other right side stays an outer join, and the
			// extended properties are not consulted.
			return rightSide.TableName == "Ledger_Entry";
		}

		/// <summary>Name of Invoice key column.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor InvoiceKeyColumnDescriptor =
			new DataColumnDescriptor( "invoice_KEY", SqlDbType.Int, 10, 0, DBNull.Value, false, true );

		/// <summary>Name of Last Updated column. May be null until assigned on save to the database.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor RowVersionColumnDescriptor =
			new DataColumnDescriptor( "row_version", SqlDbType.Timestamp, 0, 0, DBNull.Value, true, true );

		/// <summary>Name of UpdateStaff key column.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor UpdateStaffKeyColumnDescriptor =
			new DataColumnDescriptor( "update__staff_KEY", SqlDbType.Int, 10, 0, 0, true, true );

		/// <summary>Name of Update Date column. May be null until assigned on save to the database.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor UpdateDateUtcColumnDescriptor =
			new DataColumnDescriptor( "update_date_utc", SqlDbType.DateTime, 23, 3, DBNull.Value, true, true );

		/// <summary>Name of Client key column.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor ClientKeyColumnDescriptor =
			new DataColumnDescriptor( "client_KEY", SqlDbType.Int, 10, 0, DBNull.Value, false, true );

		/// <summary>The client_id of the MasterClient referenced by this record.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor ClientClientIdColumnDescriptor =
			new DataColumnDescriptor( "client__client_id", SqlDbType.NVarChar, 11, 0, "", false, false );

		/// <summary>The description of the MasterClient referenced by this record.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor GalsaVelscriptionColumnDescriptor =
			new DataColumnDescriptor( "client__description", SqlDbType.NVarChar, 30, 0, "", false, false );

		/// <summary>The office__office_id of the MasterClient referenced by this record.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor ClientOfficeOfficeIdColumnDescriptor =
			new DataColumnDescriptor( "client__office__office_id", SqlDbType.NVarChar, 11, 0, "", true, false );

		/// <summary>The partner__staff__staff_id of the MasterClient referenced by this record.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor ClientPartnerStaffStaffIdColumnDescriptor =
			new DataColumnDescriptor( "client__partner__staff__staff_id", SqlDbType.NVarChar, 11, 0, "", true, false );

		/// <summary>The manager__staff__staff_id of the MasterClient referenced by this record.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor ClientManagerStaffStaffIdColumnDescriptor =
			new DataColumnDescriptor( "client__manager__staff__staff_id", SqlDbType.NVarChar, 11, 0, "", true, false );

		/// <summary>The invoice number that is indexed for the billing group member.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor InvoiceNumberColumnDescriptor =
			new DataColumnDescriptor( "invoice_number", SqlDbType.Int, 10, 0, DBNull.Value, false, true );

		/// <summary>File # Reference printed on this invoice.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor ReferenceColumnDescriptor =
			new DataColumnDescriptor( "reference", SqlDbType.NVarChar, 30, 0, "", false, true );

		/// <summary>Reference to the ReportDefinition to use when generating this Invoice.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor ReportDefinitionKeyColumnDescriptor =
			new DataColumnDescriptor( "report_definition_KEY", SqlDbType.Int, 10, 0, DBNull.Value, false, true );

		/// <summary>Defines the invoice date.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor InvoiceDateColumnDescriptor =
			new DataColumnDescriptor( "invoice_date", SqlDbType.SmallDateTime, 16, 0, DBNull.Value, false, true );

		/// <summary>Defines the invoice due date.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor DueDateColumnDescriptor =
			new DataColumnDescriptor( "due_date", SqlDbType.SmallDateTime, 16, 0, DBNull.Value, false, true );

		/// <summary>Defines the date to be used for digita tax point computation, overriding the additional charge effective date computation.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor DigitaTaxPointDateOverrideColumnDescriptor =
			new DataColumnDescriptor( "digita_tax_point_date_override", SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, true );

		/// <summary>Used to store the ledger entry key if and when a proforma is "flipped" into a final.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor DigitaProformaLedgerEntryKeyColumnDescriptor =
			new DataColumnDescriptor( "digita_proforma__ledger_entry_KEY", SqlDbType.Int, 10, 0, DBNull.Value, true, true );

		/// <summary>Defines comments or notes about the Invoice.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor CommentsColumnDescriptor =
			new DataColumnDescriptor( "comments", SqlDbType.NVarChar, 1073741823, 0, "", DataColumnDescriptorOptions.None );

		/// <summary>Defines the date on which the Invoice was labeled billed.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor BilledDateColumnDescriptor =
			new DataColumnDescriptor( "billed_date", SqlDbType.SmallDateTime, 16, 0, DBNull.Value, false, true );

		/// <summary>Refers to the Staff record for the Staff user that labeled the Invoice as billed.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor BilledStaffKeyColumnDescriptor =
			new DataColumnDescriptor( "billed__staff_KEY", SqlDbType.Int, 10, 0, DBNull.Value, false, true );

		/// <summary>Defines the date on which the Invoice was labeled approved.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor ApprovedDateColumnDescriptor =
			new DataColumnDescriptor( "approved_date", SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, true );

		/// <summary>Refers to the Staff record for the Staff user that labeled the Invoice as approved.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor ApprovedStaffKeyColumnDescriptor =
			new DataColumnDescriptor( "approved__staff_KEY", SqlDbType.Int, 10, 0, DBNull.Value, true, true );

		/// <summary>Defines the date on which the Invoice posted.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor PostedDateColumnDescriptor =
			new DataColumnDescriptor( "posted_date", SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, true );

		/// <summary>Refers to the Staff record for the Staff user that posted the Invoice.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor PostedStaffKeyColumnDescriptor =
			new DataColumnDescriptor( "posted__staff_KEY", SqlDbType.Int, 10, 0, DBNull.Value, true, true );

		/// <summary>Defines the invoiced amount.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor AmountColumnDescriptor =
			new DataColumnDescriptor( "amount", SqlDbType.Decimal, 17, 2, 0, false, false );

		/// <summary>Defines the amount billed for time.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor TimeAmountBilledColumnDescriptor =
			new DataColumnDescriptor( "time_amount_billed", SqlDbType.Decimal, 17, 2, 0, false, true );

		/// <summary>Defines the amount adjusted for time.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor TimeAmountAdjustedColumnDescriptor =
			new DataColumnDescriptor( "time_amount_adjusted", SqlDbType.Decimal, 17, 2, 0, false, true );

		/// <summary>Defines the amount billed for expenses.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor ExpenseAmountBilledColumnDescriptor =
			new DataColumnDescriptor( "expense_amount_billed", SqlDbType.Decimal, 17, 2, 0, false, true );

		/// <summary>Defines the amount adjusted for expenses.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor ExpenseAmountAdjustedColumnDescriptor =
			new DataColumnDescriptor( "expense_amount_adjusted", SqlDbType.Decimal, 17, 2, 0, false, true );

		/// <summary>Defines the amount billed on this Invoice for miscellaneous progress charges.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor ProgressAmountBilledColumnDescriptor =
			new DataColumnDescriptor( "progress_amount_billed", SqlDbType.Decimal, 17, 2, 0, false, true );

		/// <summary>Defines the flat fee or surcharge billed in addition to the time amount on this invoice.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor SurchargeColumnDescriptor =
			new DataColumnDescriptor( "surcharge", SqlDbType.Decimal, 17, 2, 0, false, true );

		/// <summary>Defines the flat fee or credit discount billed in addition to the time amount on this invoice.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor DiscountColumnDescriptor =
			new DataColumnDescriptor( "discount", SqlDbType.Decimal, 17, 2, 0, false, true );

		/// <summary>Defines the amount of sales taxes billed on this invoice.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor SalesTaxColumnDescriptor =
			new DataColumnDescriptor( "sales_tax", SqlDbType.Decimal, 17, 2, 0, false, true );

		/// <summary>Defines the amount of service taxes billed on this invoice.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor ServiceTaxColumnDescriptor =
			new DataColumnDescriptor( "service_tax", SqlDbType.Decimal, 17, 2, 0, false, true );

		/// <summary>Stores the Ledger Entry Key number corresponding to this invoice.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor LedgerEntryKeyColumnDescriptor =
			new DataColumnDescriptor( "ledger_entry_KEY", SqlDbType.Int, 10, 0, DBNull.Value, true, true );

		/// <summary>Row version of the target record. May be null until assigned on save to the database.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor LedgerEntryRowVersionColumnDescriptor =
			new DataColumnDescriptor( "ledger_entry__row_version", SqlDbType.Timestamp, 0, 0, DBNull.Value, true, true );

		/// <summary>Identifies whether the Invoice has been printed.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor PrintedColumnDescriptor =
			new DataColumnDescriptor( "printed", SqlDbType.Bit, 1, 0, false, false, true );

		/// <summary>Stores the format details of the invoice to enable realtime display to user (as it passes through billing process, for example).</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor InvoiceFormatColumnDescriptor =
			new DataColumnDescriptor( "invoice_format", SqlDbType.NVarChar, 1073741823, 0, "", DataColumnDescriptorOptions.None );

		/// <summary>Stores the format details of the invoice to enable realtime display to user (as it passes through billing process, for example).</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor InvoiceFormatCompressedColumnDescriptor =
			new DataColumnDescriptor( "invoice_format_compressed", SqlDbType.VarBinary, 2147483647, 0, DBNull.Value, true, true );

		/// <summary>Name of Storage Style key column.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor InvoiceFormatStorageStyleKeyColumnDescriptor =
			new DataColumnDescriptor( "invoice_format_storage_style_KEY", SqlDbType.Int, 10, 0, 1, false, true );

		/// <summary>The positive invoiced amount, computed using only the entries posted with positive debits, or both positive debits and credits (when there are any).</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor PositiveInvoiced = new DataColumnDescriptor( "positive_invoiced", SqlDbType.Decimal, 17, 2, 0.00M );

		/// <summary>The negative invoiced amount, computed using only the entries posted with negative credits, or both negative credits and debits (when there are any).</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor NegativeInvoiced = new DataColumnDescriptor( "negative_invoiced", SqlDbType.Decimal, 17, 2, 0.00M );

		/// <summary>The positive invoiced nonprogress amount, computed using only the entries posted with positive debits, or both positive debits and credits (when there are any).</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor PositiveNonprogressInvoiced = new DataColumnDescriptor( "positive_nonprogress_invoiced", SqlDbType.Decimal, 17, 2, 0.00M );

		/// <summary>The negative invoiced nonprogress amount, computed using only the entries posted with negative credits, or both negative credits and debits (when there are any).</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor NegativeNonprogressInvoiced = new DataColumnDescriptor( "negative_nonprogress_invoiced", SqlDbType.Decimal, 17, 2, 0.00M );

		/// <summary>The positive progress invoiced amount, computed using only the entries posted with positive debits, or both positive debits and credits (when there are any).</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor PositiveProgressInvoiced = new DataColumnDescriptor( "positive_progress_invoiced", SqlDbType.Decimal, 17, 2, 0.00M );

		/// <summary>The negative progress invoiced amount, computed using only the entries posted with negative credits, or both negative credits and debits (when there are any).</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor NegativeProgressInvoiced = new DataColumnDescriptor( "negative_progress_invoiced", SqlDbType.Decimal, 17, 2, 0.00M );

		/// <summary>Defines a calculated field appended to a query when the total collected must be calculated to support specific use cases.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor PostedOpenAmount =
			new DataColumnDescriptor( "posted_open_amount", SqlDbType.Decimal, 17, 2, System.DBNull.Value, true, false );

		/// <summary>Name of Subtype key column.</summary>
		[SuppressMessage( "Microsoft.Design", "CA1000:DoNotDeclareStaticMembersOnGenericTypes" )]
		public static readonly DataColumnDescriptor LedgerEntrySubtypeKeyColumnDescriptor =
			new DataColumnDescriptor( "ledger_entry_subtype_KEY", SqlDbType.Int, 10, 0, null, 1, DataColumnDescriptorOptions.None );
	}
}
