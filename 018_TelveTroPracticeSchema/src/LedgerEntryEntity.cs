/*
 * Describes the Ledger_Entry table to the EntityBase data layer: column name constants, column
 * descriptors with their types, sizes and defaults, the foreign-key relations it adds to a
 * DataSet, and the tables reached from it. Instance returns one shared object built when the type
 * loads. Column names appear twice: as string constants used by AddRelations, RelatedTables and
 * PrimaryKeyName, and again as literals inside the descriptors, so renaming a column means
 * changing both. Ledger_Entry_Application builds its relations and its relation-name check from
 * this class's table name and key constant.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// <para nerdxml_sectionname=""><b>Database Entity:</b> Table Ledger_Entry.</para>
	/// </summary>
	[CLSCompliant(false)]
	public class LedgerEntryEntity : EntityBase
	{
		/// <summary>
		/// Created during static initialisation. Unlike Ledger_Entry_Application, Instance runs no
		/// relation-name check before returning it.
		/// </summary>
		private static readonly LedgerEntryEntity instance = new LedgerEntryEntity();
		public static LedgerEntryEntity Instance
		{
			get
			{
				return instance;
			}
		}
		private LedgerEntryEntity()
		{
		}
		/// <summary>
		/// Plain column name strings, used wherever relations and related tables need a name. The
		/// descriptors below repeat the same text as literals and do not read these constants.
		/// </summary>
		public const String LedgerEntryKey = "ledger_entry_KEY";
		public const String RowVersion = "row_version";
		public const String UpdateStaffKey = "update__staff_KEY";
		public const String UpdateDateUtc = "update_date_utc";
		public const String BankAccountKey = "bank_account_KEY";
		public const String ControlDate = "control_date";
		public const String SubmittalStatusKey = "submittal_status_KEY";
		public const String LedgerEntryTypeKey = "ledger_entry_type_KEY";
		public const String LedgerEntrySubtypeKey = "ledger_entry_subtype_KEY";
		public const String ClientKey = "client_KEY";
		public const String EntryDate = "entry_date";
		public const String Reference = "reference";
		public const String NormalSign = "normal_sign";
		public const String DebitAmount = "debit_amount";
		public const String CreditAmount = "credit_amount";
		public const String Amount = "amount";
		public const String Comments = "comments";
		public const String InternalComments = "internal_comments";
		public const String ApprovedDate = "approved_date";
		public const String ApprovedStaffKey = "approved__staff_KEY";
		public const String PostedDate = "posted_date";
		public const String PostedStaffKey = "posted__staff_KEY";
		public const String EntryNumber = "entry_number";
		public const String OpenDate = "open_date";
		public const String PostedOpenAmount = "posted_open_amount";
		public const String LiveOpenAmount = "live_open_amount";
		public const String PostedClosedAmount = "posted_closed_amount";
		public const String LiveClosedAmount = "live_closed_amount";
		public const String PostedApplicationCount = "posted_application_count";
		public const String VoidDate = "void_date";
		public const String AppliedAmount = "applied_amount";
		public const String BankAccountDescription = "bank_account__description";
		public const String LedgerEntryTypeDescription = "ledger_entry_type__description";
		public const String ClientClientId = "client__client_id";
		/// <summary>
		/// The member name differs from the column it holds, client__description. Search for that
		/// string when tracing this column.
		/// </summary>
		public const String GalsaVelscription = "client__description";
		public const String ClientOfficeOfficeId = "client__office__office_id";
		public const String ClientPartnerStaffStaffId = "client__partner__staff__staff_id";
		public const String ClientManagerStaffStaffId = "client__manager__staff__staff_id";
		public const String ApprovedStaffStaffId = "approved__staff__staff_id";
		public const String PostedStaffStaffId = "posted__staff__staff_id";
		public const String DigitaVatPeriodKey = "digita_vat_period_KEY";
		public const String DigitaTaxPointDateOverride = "digita_tax_point_date_override";
		/// <summary>
		/// This column refers back to Ledger_Entry itself. RelatedTables uses it for its
		/// self-reference entry.
		/// </summary>
		public const String DigitaProformaLedgerEntryKey = "digita_proforma__ledger_entry_KEY";
		public const String _TableName = "Ledger_Entry";
		/// <summary>
		/// Relation names follow the FK_&lt;table&gt;__&lt;referenced table&gt; pattern. The column
		/// is appended when two keys point at the same table, as for the approved and posted staff
		/// keys.
		/// </summary>
		public const String RelationToBankAccount = "FK_Ledger_Entry__Bank_Account";
		public const String RelationToClient = "FK_Ledger_Entry__Client";
		public const String RelationToLedgerEntryType = "FK_Ledger_Entry__Ledger_Entry_Type";
		public const String RelationToStaffByApprovedStaffKey = "FK_Ledger_Entry__Staff__approved__staff_KEY";
		public const String RelationToStaffByPostedStaffKey = "FK_Ledger_Entry__Staff__posted__staff_KEY";
		/// <summary>
		/// Each call names another table and one of its columns, then Ledger_Entry and the matching
		/// column of its own. Bank_Account, Client and Staff are passed as literals here, not as
		/// entity constants.
		/// </summary>
		public override void AddRelations(DataSet ds)
		{
			DataSetTools.AddRelation(ds, "Bank_Account", BankAccountEntity.BankAccountKey, _TableName, BankAccountKey);
			// Ledger_Entry's ClientKey constant is used on both sides, so this relation depends on
			// the column being named client_KEY in both tables.
			DataSetTools.AddRelation(ds, "Client", ClientKey, _TableName, ClientKey);
			DataSetTools.AddRelation(ds, "Ledger_Entry_Type", LedgerEntryTypeEntity.LedgerEntryTypeKey, _TableName, LedgerEntryTypeKey);
			// The two Staff relations share the parent column staff_KEY. One joins through
			// approved__staff_KEY and the other through posted__staff_KEY.
			DataSetTools.AddRelation(ds, "Staff", "staff_KEY", _TableName, ApprovedStaffKey);
			DataSetTools.AddRelation(ds, "Staff", "staff_KEY", _TableName, PostedStaffKey);
			// Here Ledger_Entry's own key is matched to the ledger entry key column named by
			// OnlinePaymentEntity.
			DataSetTools.AddRelation(ds, "Online_Payment", OnlinePaymentEntity.LedgerEntryKey, _TableName, LedgerEntryKey);
		}
		public override String TableName { get { return _TableName; } }
		public override String PrimaryKeyName { get { return LedgerEntryKey; } }
		/// <summary>
		/// Returns false rather than null, which the Boolean? type also allows, so this entity
		/// gives an explicit setting for whether its key is auto-numbered.
		/// </summary>
		public override Boolean? PrimaryKeyAutoNumberOverride
		{
			get
			{
				return false;
			}
		}
		/// <summary>
		/// A new collection is built on every access, unlike ColumnDescriptors. It has six entries:
		/// Invoice; Ledger_Entry_Application twice, by the from key and by the to key, using
		/// literal names that match that entity's descriptors; Client; Service_Charge; and
		/// Ledger_Entry itself through digita_proforma__ledger_entry_KEY. The Service_Charge entry
		/// names Client and service_charge_KEY as its other side, so it is reached through Client
		/// and not directly from Ledger_Entry.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables { get { return new RelatedTableEntryCollection(new[] { new RelatedTableEntry("Invoice", LedgerEntryKey, _TableName, LedgerEntryKey), new RelatedTableEntry("Ledger_Entry_Application", "from__ledger_entry_KEY", _TableName, LedgerEntryKey), new RelatedTableEntry("Ledger_Entry_Application", "to__ledger_entry_KEY", _TableName, LedgerEntryKey), new RelatedTableEntry("Client", ClientKey, _TableName, ClientKey), new RelatedTableEntry("Service_Charge", ServiceChargeEntity.ServiceChargeKey, "Client", "service_charge_KEY"), new RelatedTableEntry(_TableName, LedgerEntryKey, _TableName, DigitaProformaLedgerEntryKey) }); } }
		#region Column Descriptors
		/// <summary>
		/// Arguments are the column name, SQL type, precision or length, scale and default value,
		/// followed by either two flags or an options set. The name strings are literal copies of
		/// the constants above.
		/// </summary>
		public static readonly DataColumnDescriptor LedgerEntryKeyColumnDescriptor = new DataColumnDescriptor("ledger_entry_KEY", SqlDbType.Int, 10, 0, DBNull.Value, false, true);
		public static readonly DataColumnDescriptor RowVersionColumnDescriptor = new DataColumnDescriptor("row_version", SqlDbType.Timestamp, 0, 0, DBNull.Value, true, true);
		public static readonly DataColumnDescriptor UpdateStaffKeyColumnDescriptor = new DataColumnDescriptor("update__staff_KEY", SqlDbType.Int, 10, 0, DBNull.Value, true, true);
		/// <summary>
		/// The SmallDateTime columns use precision 16 and scale 0. update_date_utc is DateTime with
		/// precision 23 and scale 3, which keeps milliseconds.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateDateUtcColumnDescriptor = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, DBNull.Value, true, true);
		public static readonly DataColumnDescriptor BankAccountKeyColumnDescriptor = new DataColumnDescriptor("bank_account_KEY", SqlDbType.Int, 10, 0, DBNull.Value, true, true);
		public static readonly DataColumnDescriptor ControlDateColumnDescriptor = new DataColumnDescriptor("control_date", SqlDbType.SmallDateTime, 16, 0, DBNull.Value, false, true);
		public static readonly DataColumnDescriptor SubmittalStatusKeyColumnDescriptor = new DataColumnDescriptor("submittal_status_KEY", SqlDbType.Int, 10, 0, DBNull.Value, true, false);
		public static readonly DataColumnDescriptor LedgerEntryTypeKeyColumnDescriptor = new DataColumnDescriptor("ledger_entry_type_KEY", SqlDbType.Int, 10, 0, DBNull.Value, false, true);
		public static readonly DataColumnDescriptor LedgerEntrySubtypeKeyColumnDescriptor = new DataColumnDescriptor("ledger_entry_subtype_KEY", SqlDbType.Int, 10, 0, DBNull.Value, true, false);
		public static readonly DataColumnDescriptor ClientKeyColumnDescriptor = new DataColumnDescriptor("client_KEY", SqlDbType.Int, 10, 0, DBNull.Value, false, true);
		public static readonly DataColumnDescriptor EntryDateColumnDescriptor = new DataColumnDescriptor("entry_date", SqlDbType.SmallDateTime, 16, 0, DBNull.Value, false, true);
		/// <summary>
		/// Text columns default to an empty string rather than DBNull. reference allows 30
		/// characters.
		/// </summary>
		public static readonly DataColumnDescriptor ReferenceColumnDescriptor = new DataColumnDescriptor("reference", SqlDbType.NVarChar, 30, 0, "", false, true);
		/// <summary>
		/// The column name comes from LedgerEntryTypeEntity.NormalSign, so this descriptor follows
		/// that entity's constant. Decimal(1,0) holds a single whole digit.
		/// </summary>
		public static readonly DataColumnDescriptor NormalSignColumnDescriptor = new DataColumnDescriptor(LedgerEntryTypeEntity.NormalSign, SqlDbType.Decimal, 1, 0, DBNull.Value, true, false);
		/// <summary>
		/// Money columns are Decimal(17,2): 15 whole digits and 2 decimals. So 123456789012345.67
		/// fits, and one more whole digit does not.
		/// </summary>
		public static readonly DataColumnDescriptor DebitAmountColumnDescriptor = new DataColumnDescriptor("debit_amount", SqlDbType.Decimal, 17, 2, DBNull.Value, true, false);
		public static readonly DataColumnDescriptor CreditAmountColumnDescriptor = new DataColumnDescriptor("credit_amount", SqlDbType.Decimal, 17, 2, DBNull.Value, true, false);
		public static readonly DataColumnDescriptor AmountColumnDescriptor = new DataColumnDescriptor("amount", SqlDbType.Decimal, 17, 2, DBNull.Value, false, true);
		/// <summary>
		/// The two comment columns use the options overload with None and a length of 1073741823,
		/// far above the 30 and 11 used by the other text columns.
		/// </summary>
		public static readonly DataColumnDescriptor CommentsColumnDescriptor = new DataColumnDescriptor("comments", SqlDbType.NVarChar, 1073741823, 0, "", DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor InternalCommentsColumnDescriptor = new DataColumnDescriptor("internal_comments", SqlDbType.NVarChar, 1073741823, 0, "", DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor ApprovedDateColumnDescriptor = new DataColumnDescriptor("approved_date", SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, true);
		public static readonly DataColumnDescriptor ApprovedStaffKeyColumnDescriptor = new DataColumnDescriptor("approved__staff_KEY", SqlDbType.Int, 10, 0, DBNull.Value, true, true);
		public static readonly DataColumnDescriptor PostedDateColumnDescriptor = new DataColumnDescriptor("posted_date", SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, true);
		public static readonly DataColumnDescriptor PostedStaffKeyColumnDescriptor = new DataColumnDescriptor("posted__staff_KEY", SqlDbType.Int, 10, 0, DBNull.Value, true, true);
		/// <summary>
		/// entry_number is the only integer column whose default is -1 rather than DBNull.
		/// </summary>
		public static readonly DataColumnDescriptor EntryNumberColumnDescriptor = new DataColumnDescriptor("entry_number", SqlDbType.Int, 10, 0, -1, false, true);
		public static readonly DataColumnDescriptor OpenDateColumnDescriptor = new DataColumnDescriptor("open_date", SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, false);
		public static readonly DataColumnDescriptor PostedOpenAmountColumnDescriptor = new DataColumnDescriptor("posted_open_amount", SqlDbType.Decimal, 17, 2, DBNull.Value, true, false);
		public static readonly DataColumnDescriptor LiveOpenAmountColumnDescriptor = new DataColumnDescriptor("live_open_amount", SqlDbType.Decimal, 17, 2, DBNull.Value, true, false);
		public static readonly DataColumnDescriptor PostedClosedAmountColumnDescriptor = new DataColumnDescriptor("posted_closed_amount", SqlDbType.Decimal, 17, 2, DBNull.Value, true, false);
		public static readonly DataColumnDescriptor LiveClosedAmountColumnDescriptor = new DataColumnDescriptor("live_closed_amount", SqlDbType.Decimal, 17, 2, DBNull.Value, true, false);
		public static readonly DataColumnDescriptor PostedApplicationCountColumnDescriptor = new DataColumnDescriptor("posted_application_count", SqlDbType.Int, 10, 0, DBNull.Value, true, false);
		public static readonly DataColumnDescriptor VoidDateColumnDescriptor = new DataColumnDescriptor("void_date", SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, false);
		/// <summary>
		/// This is the only descriptor here flagged Unsafe, together with Volatile and ReadOnly.
		/// </summary>
		public static readonly DataColumnDescriptor AppliedAmountColumnDescriptor = new DataColumnDescriptor("applied_amount", SqlDbType.Decimal, 17, 2, DBNull.Value, DataColumnDescriptorOptions.Volatile | DataColumnDescriptorOptions.ReadOnly | DataColumnDescriptorOptions.Unsafe);
		public static readonly DataColumnDescriptor BankAccountDescriptionColumnDescriptor = new DataColumnDescriptor("bank_account__description", SqlDbType.NVarChar, 30, 0, "", true, false);
		public static readonly DataColumnDescriptor LedgerEntryTypeDescriptionColumnDescriptor = new DataColumnDescriptor("ledger_entry_type__description", SqlDbType.NVarChar, 30, 0, "", true, false);
		/// <summary>
		/// The *_id text columns allow 11 characters, and the description columns allow 30.
		/// </summary>
		public static readonly DataColumnDescriptor ClientClientIdColumnDescriptor = new DataColumnDescriptor("client__client_id", SqlDbType.NVarChar, 11, 0, "", true, false);
		public static readonly DataColumnDescriptor GalsaVelscriptionColumnDescriptor = new DataColumnDescriptor("client__description", SqlDbType.NVarChar, 30, 0, "", true, false);
		public static readonly DataColumnDescriptor ClientOfficeOfficeIdColumnDescriptor = new DataColumnDescriptor("client__office__office_id", SqlDbType.NVarChar, 11, 0, "", true, false);
		public static readonly DataColumnDescriptor ClientPartnerStaffStaffIdColumnDescriptor = new DataColumnDescriptor("client__partner__staff__staff_id", SqlDbType.NVarChar, 11, 0, "", true, false);
		public static readonly DataColumnDescriptor ClientManagerStaffStaffIdColumnDescriptor = new DataColumnDescriptor("client__manager__staff__staff_id", SqlDbType.NVarChar, 11, 0, "", true, false);
		public static readonly DataColumnDescriptor ApprovedStaffStaffIdColumnDescriptor = new DataColumnDescriptor("approved__staff__staff_id", SqlDbType.NVarChar, 11, 0, "", true, false);
		public static readonly DataColumnDescriptor PostedStaffStaffIdColumnDescriptor = new DataColumnDescriptor("posted__staff__staff_id", SqlDbType.NVarChar, 11, 0, "", true, false);
		public static readonly DataColumnDescriptor DigitaVatPeriodKeyColumnDescriptor = new DataColumnDescriptor("digita_vat_period_KEY", SqlDbType.Int, 10, 0, DBNull.Value, true, true);
		public static readonly DataColumnDescriptor DigitaTaxPointDateOverrideColumnDescriptor = new DataColumnDescriptor("digita_tax_point_date_override", SqlDbType.SmallDateTime, 16, 0, DBNull.Value, true, true);
		public static readonly DataColumnDescriptor DigitaProformaLedgerEntryKeyColumnDescriptor = new DataColumnDescriptor("digita_proforma__ledger_entry_KEY", SqlDbType.Int, 10, 0, DBNull.Value, true, true);
		#endregion
		private static DataColumnDescriptorCollection _columnDescriptors;
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// The collection is built once on first access and cached. It holds all 43
				// descriptors. applied_amount comes after the staff id columns here, not after
				// void_date as in the declarations.
				if (_columnDescriptors == null)
				{
					_columnDescriptors = new DataColumnDescriptorCollection
					(
						new[]
						{
							LedgerEntryKeyColumnDescriptor,
							RowVersionColumnDescriptor,
							UpdateStaffKeyColumnDescriptor,
							UpdateDateUtcColumnDescriptor,
							BankAccountKeyColumnDescriptor,
							ControlDateColumnDescriptor,
							SubmittalStatusKeyColumnDescriptor,
							LedgerEntryTypeKeyColumnDescriptor,
							LedgerEntrySubtypeKeyColumnDescriptor,
							ClientKeyColumnDescriptor,
							EntryDateColumnDescriptor,
							ReferenceColumnDescriptor,
							NormalSignColumnDescriptor,
							DebitAmountColumnDescriptor,
							CreditAmountColumnDescriptor,
							AmountColumnDescriptor,
							CommentsColumnDescriptor,
							InternalCommentsColumnDescriptor,
							ApprovedDateColumnDescriptor,
							ApprovedStaffKeyColumnDescriptor,
							PostedDateColumnDescriptor,
							PostedStaffKeyColumnDescriptor,
							EntryNumberColumnDescriptor,
							OpenDateColumnDescriptor,
							PostedOpenAmountColumnDescriptor,
							LiveOpenAmountColumnDescriptor,
							PostedClosedAmountColumnDescriptor,
							LiveClosedAmountColumnDescriptor,
							PostedApplicationCountColumnDescriptor,
							VoidDateColumnDescriptor,
							BankAccountDescriptionColumnDescriptor,
							LedgerEntryTypeDescriptionColumnDescriptor,
							ClientClientIdColumnDescriptor,
							GalsaVelscriptionColumnDescriptor,
							ClientOfficeOfficeIdColumnDescriptor,
							ClientPartnerStaffStaffIdColumnDescriptor,
							ClientManagerStaffStaffIdColumnDescriptor,
							ApprovedStaffStaffIdColumnDescriptor,
							PostedStaffStaffIdColumnDescriptor,
							AppliedAmountColumnDescriptor,
							DigitaVatPeriodKeyColumnDescriptor,
							DigitaTaxPointDateOverrideColumnDescriptor,
							DigitaProformaLedgerEntryKeyColumnDescriptor
						}
					);
				}
				return _columnDescriptors;
			}
		}
		public override Boolean PersistChanges { get { return true; } }
	}
}
