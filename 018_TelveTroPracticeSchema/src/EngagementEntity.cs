/*
 * Describes the Engagement table to the data layer through one shared instance: the table name and
 * read source, the primary key, the column descriptors in a fixed order, the foreign-key relations
 * to lookup tables, and the tables that point back at engagements. The static DataColumnDescriptor
 * fields and relation-name constants hold these facts, and AddRelations, the check in Instance and
 * ColumnDescriptors all read from them. GetHistory extends the base history with custom-value and
 * link-group history for the same engagements. The constructor is private, so callers reach the
 * entity through Instance, and the first access there checks every relation-name constant.
 */
using System;
using System.ComponentModel;
using System.Data;
using TelveTro.PracticeSchema.Resources;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Model;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
   /// <summary>
   /// A single instance stands for the Engagement table; all table facts live in static members, so
   /// the instance carries no per-row state and only adds the overridden behaviour.
   /// </summary>
   [CLSCompliant(false)]
	public class EngagementEntity : EntityBase
	{

		#region GetHistory
		
		/// <summary>
		/// Gathers history for the engagements matched by restriction, then for rows in two other
		/// entities tied to those same engagements; both related calls pass a null parent, so their
		/// entries are not nested under the given parent.
		/// </summary>
		public override void GetHistory(HistoryContext context, Expression restriction, History parent)
			{
			// The base entry comes first, so engagement history is already in context before the
			// related entities add theirs.
			base.GetHistory(context, restriction, parent);
			
			// Selects custom values that belong to the matched engagements and to custom fields
			// with history for the Engagement table. Example: if restriction matches engagements 5
			// and 7, a custom value qualifies only when its RowKey is 5 or 7 and its
			// CustomFieldKey appears in History_Of_Custom_Field under the Engagement table-info
			// key.
			var relatedRestriction =
      			(Fields.CustomFieldKey.In(
						new TableReference("History_Of_Custom_Field")
							.Restrict(Fields.TableInformationKey == TableInfo.Engagement.TableInformationKey)
							.DropAllBut(Fields.CustomFieldKey)
						)
					 & Fields.RowKey.In(Entities.Engagement
					 				.Restrict(restriction)
					 				.DropAllBut(Fields.EngagementKey)));
			// CustomValueEntity is reached through its own Instance, so its relation check runs
			// here too if it has not run yet.
			CustomValueEntity.Instance.GetHistory(context, relatedRestriction, null);

			// Link groups are keyed by table-info key plus row key, so the same engagement-key
			// subquery is rebuilt here and paired with the Engagement table-info key instead of
			// the custom-field filter.
			relatedRestriction = (Fields.TableInformationKey == TableInfo.Engagement.TableInformationKey
					 & Fields.RowKey.In(Entities.Engagement
					 				.Restrict(restriction)
					 				.DropAllBut(Fields.EngagementKey)));
			// Runs after the custom-value history, so link-group entries are added to context
			// last.
			LinkGroupEntity.Instance.GetHistory(context, relatedRestriction, null);
			}
		#endregion


		#region Instance methods
			
		/// <summary>
		/// Created eagerly when the class is first used; Instance returns this same object each
		/// time.
		/// </summary>
		private static readonly EngagementEntity _instance = new EngagementEntity();

		/// <summary>
		/// Returns the shared entity; on the first call it checks that each relation-name constant
		/// equals the name DataSetTools.BuildRelationName builds from the same parent table, key
		/// and child column that AddRelations uses.
		/// </summary>
		public static EngagementEntity Instance
			{
			get
				{
				// The flag is set before any comparison runs, so a mismatch throws only on the
				// first access; later accesses return the instance without checking again.
				if (!_performedSanityCheck)
					 {
					 _performedSanityCheck = true;
					 // A mismatch throws InvalidOperationException whose message is the constant's
					 // name, which shows which relation constant disagrees with the built name.
					 if (string.Compare(RelationToActivityByRecurringBillActivityKey, DataSetTools.BuildRelationName(_TableName, RecurringBillActivityKey, ActivityEntity._TableName, ActivityEntity.ActivityKey), StringComparison.Ordinal) != 0)
						 throw new InvalidOperationException("RelationToActivityByRecurringBillActivityKey");
					 if (string.Compare(RelationToBillingRateType, DataSetTools.BuildRelationName(_TableName, BillingRateTypeKey, BillingRateTypeEntity._TableName, BillingRateTypeEntity.BillingRateTypeKey), StringComparison.Ordinal) != 0)
						 throw new InvalidOperationException("RelationToBillingRateType");
					 // Client and Staff relations use the literal parent columns client_KEY and
					 // staff_KEY instead of a descriptor field; these literals must match
					 // AddRelations exactly, or the built names and relations drift apart.
					 if (string.Compare(RelationToClient, DataSetTools.BuildRelationName(_TableName, ClientKey, ClientEntity._TableName, "client_KEY"), StringComparison.Ordinal) != 0)
						 throw new InvalidOperationException("RelationToClient");
					 if (string.Compare(RelationToEngagementStatus, DataSetTools.BuildRelationName(_TableName, EngagementStatusKey, EngagementStatusEntity._TableName, EngagementStatusEntity.EngagementStatusKey), StringComparison.Ordinal) != 0)
						 throw new InvalidOperationException("RelationToEngagementStatus");
					 if (string.Compare(RelationToEngagementSurchargeMethod, DataSetTools.BuildRelationName(_TableName, EngagementSurchargeMethodKey, EngagementSurchargeMethodEntity._TableName, EngagementSurchargeMethodEntity.EngagementSurchargeMethodKey), StringComparison.Ordinal) != 0)
						 throw new InvalidOperationException("RelationToEngagementSurchargeMethod");
					 if (string.Compare(RelationToEngagementTemplate, DataSetTools.BuildRelationName(_TableName, EngagementTemplateKey, EngagementTemplateEntity._TableName, EngagementTemplateEntity.EngagementTemplateKey), StringComparison.Ordinal) != 0)
						 throw new InvalidOperationException("RelationToEngagementTemplate");
					 if (string.Compare(RelationToEngagementType, DataSetTools.BuildRelationName(_TableName, EngagementTypeKey, EngagementTypeEntity._TableName, EngagementTypeEntity.EngagementTypeKey), StringComparison.Ordinal) != 0)
						 throw new InvalidOperationException("RelationToEngagementType");
					 if (string.Compare(RelationToOffice, DataSetTools.BuildRelationName(_TableName, OfficeKey, OfficeEntity._TableName, OfficeEntity.OfficeKey), StringComparison.Ordinal) != 0)
						 throw new InvalidOperationException("RelationToOffice");
					 if (string.Compare(RelationToRateType, DataSetTools.BuildRelationName(_TableName, RateTypeKey, RateTypeEntity._TableName, RateTypeEntity.RateTypeKey), StringComparison.Ordinal) != 0)
						 throw new InvalidOperationException("RelationToRateType");
					 if (string.Compare(RelationToRecurringBill, DataSetTools.BuildRelationName(_TableName, RecurringBillKey, RecurringBillEntity._TableName, RecurringBillEntity.RecurringBillKey), StringComparison.Ordinal) != 0)
						 throw new InvalidOperationException("RelationToRecurringBill");
					 if (string.Compare(RelationToRecurringBillMethod, DataSetTools.BuildRelationName(_TableName, RecurringBillMethodKey, RecurringBillMethodEntity._TableName, RecurringBillMethodEntity.RecurringBillMethodKey), StringComparison.Ordinal) != 0)
						 throw new InvalidOperationException("RelationToRecurringBillMethod");
					 // Four relations lead to Staff, told apart only by the child column, so their
					 // constants carry the column segment and each check passes that column.
					 if (string.Compare(RelationToStaffByBillerStaffKey, DataSetTools.BuildRelationName(_TableName, BillerStaffKey, StaffEntity._TableName, "staff_KEY"), StringComparison.Ordinal) != 0)
						 throw new InvalidOperationException("RelationToStaffByBillerStaffKey");
					 if (string.Compare(RelationToStaffByManagerStaffKey, DataSetTools.BuildRelationName(_TableName, ManagerStaffKey, StaffEntity._TableName, "staff_KEY"), StringComparison.Ordinal) != 0)
						 throw new InvalidOperationException("RelationToStaffByManagerStaffKey");
					 if (string.Compare(RelationToStaffByRecurringBillStaffKey, DataSetTools.BuildRelationName(_TableName, RecurringBillStaffKey, StaffEntity._TableName, "staff_KEY"), StringComparison.Ordinal) != 0)
						 throw new InvalidOperationException("RelationToStaffByRecurringBillStaffKey");
					 if (string.Compare(RelationToStaffByReviewerStaffKey, DataSetTools.BuildRelationName(_TableName, ReviewerStaffKey, StaffEntity._TableName, "staff_KEY"), StringComparison.Ordinal) != 0)
						 throw new InvalidOperationException("RelationToStaffByReviewerStaffKey");
					 if (string.Compare(RelationToTaxArea, DataSetTools.BuildRelationName(_TableName, TaxAreaKey, TaxAreaEntity._TableName, TaxAreaEntity.TaxAreaKey), StringComparison.Ordinal) != 0)
						 throw new InvalidOperationException("RelationToTaxArea");
					 }
				// Reached whether or not the checks ran on this call.
				return _instance;
				}

			}

		/// <summary>
		/// Private, so the static field is the only instance and every caller shares its cached
		/// descriptors and relation setup.
		/// </summary>
		private EngagementEntity()
			{
			}

		/// <summary>
		/// Adds one DataSet relation per foreign key, each from the parent table's key column to
		/// the Engagement column that refers to it. The order and arguments mirror the checks in
		/// Instance; a relation added here with other arguments would carry a name that no longer
		/// equals its constant.
		/// </summary>
		public override void AddRelations(DataSet ds)
			{
			// The parent table must already be in ds along with the Engagement table, since each
			// relation joins a column of both.
			DataSetTools.AddRelation(ds, ActivityEntity._TableName, ActivityEntity.ActivityKey, _TableName, RecurringBillActivityKey);
			DataSetTools.AddRelation(ds, BillingRateTypeEntity._TableName, BillingRateTypeEntity.BillingRateTypeKey, _TableName, BillingRateTypeKey);
			DataSetTools.AddRelation(ds, ClientEntity._TableName, "client_KEY", _TableName, ClientKey);
			DataSetTools.AddRelation(ds, EngagementStatusEntity._TableName, EngagementStatusEntity.EngagementStatusKey, _TableName, EngagementStatusKey);
			DataSetTools.AddRelation(ds, EngagementSurchargeMethodEntity._TableName, EngagementSurchargeMethodEntity.EngagementSurchargeMethodKey, _TableName, EngagementSurchargeMethodKey);
			DataSetTools.AddRelation(ds, EngagementTemplateEntity._TableName, EngagementTemplateEntity.EngagementTemplateKey, _TableName, EngagementTemplateKey);
			DataSetTools.AddRelation(ds, EngagementTypeEntity._TableName, EngagementTypeEntity.EngagementTypeKey, _TableName, EngagementTypeKey);
			DataSetTools.AddRelation(ds, OfficeEntity._TableName, OfficeEntity.OfficeKey, _TableName, OfficeKey);
			DataSetTools.AddRelation(ds, RateTypeEntity._TableName, RateTypeEntity.RateTypeKey, _TableName, RateTypeKey);
			DataSetTools.AddRelation(ds, RecurringBillEntity._TableName, RecurringBillEntity.RecurringBillKey, _TableName, RecurringBillKey);
			DataSetTools.AddRelation(ds, RecurringBillMethodEntity._TableName, RecurringBillMethodEntity.RecurringBillMethodKey, _TableName, RecurringBillMethodKey);
			// The next three lines also point at Staff; each uses its own Engagement column, so
			// the four relations can live side by side.
			DataSetTools.AddRelation(ds, StaffEntity._TableName, "staff_KEY", _TableName, BillerStaffKey);
			DataSetTools.AddRelation(ds, StaffEntity._TableName, "staff_KEY", _TableName, ManagerStaffKey);
			DataSetTools.AddRelation(ds, StaffEntity._TableName, "staff_KEY", _TableName, RecurringBillStaffKey);
			DataSetTools.AddRelation(ds, StaffEntity._TableName, "staff_KEY", _TableName, ReviewerStaffKey);
			DataSetTools.AddRelation(ds, TaxAreaEntity._TableName, TaxAreaEntity.TaxAreaKey, _TableName, TaxAreaKey);
			}

		#endregion

		#region Properties
		/// <summary>
		/// The name of the table written to, which differs from ReadSource, so reads and writes go
		/// to different names.
		/// </summary>
		public override string TableName
			{
			get{ return _TableName; }
			}
		/// <summary>
		/// Returns the EngagementKey descriptor as a string, through the same conversion that
		/// IdentifierName relies on.
		/// </summary>
		public override string PrimaryKeyName
			{
			get{ return EngagementKey;}
			}
		/// <summary>
		/// Reads come from this name rather than from TableName, so read-only joined columns such
		/// as client__description can appear next to Engagement's own columns.
		/// </summary>
		public override string ReadSource
			{
			get{ return "Engagement_View"; }
			}
		/// <summary>
		/// Together with IdentifierName, marks the description column as the one that names a row.
		/// </summary>
		public override bool HasIdentifier
			{
			get{ return true; }
			}
		public override string IdentifierName
			{
			get{ return Description;}
			}

		/// <summary>
		/// Builds a new collection on every call. It lists the tables whose engagement_KEY column
		/// refers to this table's key, the inverse of the relations that AddRelations adds.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables
			{
			get
				{
				return new RelatedTableEntryCollection(
				   new RelatedTableEntry(FirmEntity._TableName, "engagement_KEY", _TableName, EngagementKey),
				   new RelatedTableEntry(ScheduleItemEntity._TableName, "engagement_KEY", _TableName, EngagementKey),
				   new RelatedTableEntry(SheetEntryEntity._TableName, "engagement_KEY", _TableName, EngagementKey),
				   new RelatedTableEntry(ProjectEntity._TableName, "engagement_KEY", _TableName, EngagementKey)
					   );
				}
			}

		/// <summary>
		/// Built once on first read and then served from the static cache. The order here is the
		/// column order callers get; the template sortable id comes last, not beside the template
		/// id, so inserting a column moves the positions of those after it.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
			{
			get
				{
				return _columnDescriptors ?? (_columnDescriptors = new DataColumnDescriptorCollection(
					EngagementKey,
					UpdateStaffKey,
					ClientKey,
					ClientClientId,
					ClientClientIdSortable,
					ClientPrincipalClientKey,
					GalsaVelscription,
					EngagementTemplateKey,
					EngagementTemplateEngagementTemplateId,
					Description,
					LongDescription,
					EngagementTypeKey,
					EngagementTypeDescription,
					EngagementStatusKey,
					EngagementStatusDescription,
					OfficeKey,
					OfficeDescription,
					OfficeOfficeId,
					BillerStaffKey,
					BillerStaffDescription,
					ReviewerStaffKey,
					ReviewerStaffDescription,
					ManagerStaffKey,
					ManagerStaffStaffId,
					ManagerStaffDescription,
					RateTypeKey,
					RateTypeDescription,
					BillingRateTypeKey,
					BillingRateTypeDescription,
					FixedRate,
					MarkupFactor,
					TaxAreaKey,
					TaxAreaDescription,
					RecurringBillKey,
					RecurringBillDescription,
					RecurringBillMethodKey,
					RecurringBillMethodDescription,
					RecurringBillAmount,
					RecurringBillStaffKey,
					RecurringBillStaffDescription,
					RecurringBillActivityKey,
					RecurringBillActivityDescription,
					GLAccount,
					EngagementSurchargeMethodKey,
					SurchargeAmount,
					EngagementTemplateEngagementTemplateIdSortable));
				}
			}
		/// <summary>
		/// True, so edits to engagement rows are written back and not kept only in memory.
		/// </summary>
		public override bool PersistChanges
			{
			get { return true; }
			}
		/// <summary>
		/// Returns false, not null: the nullable type allows a third, unset state, and this entity
		/// gives an explicit answer instead.
		/// </summary>
		public override bool? PrimaryKeyAutoNumberOverride
			{
			get{ return false; }
			}

		#endregion

		#region TableInfo
		/// <summary>
		/// Const, so the value is fixed wherever it is used; the relation checks and AddRelations
		/// all build on it.
		/// </summary>
		public const string _TableName = "Engagement";

		/// <summary>
		/// The primary key; options None and a DBNull default, since no automatic numbering is set
		/// for it by PrimaryKeyAutoNumberOverride.
		/// </summary>
		public static readonly DataColumnDescriptor EngagementKey = 
			new DataColumnDescriptor(
				"engagement_KEY",
				SqlDbType.Int,
				10,
				0,
				null,
				DBNull.Value,
				DataColumnDescriptorOptions.None);
		/// <summary>
		/// Foreign keys such as this one default to DBNull and are RestrictedByReadRange but
		/// writable. The lookup text beside them is ReadOnly as well.
		/// </summary>
		public static readonly DataColumnDescriptor UpdateStaffKey = 
			new DataColumnDescriptor(
				"update__staff_KEY",
				SqlDbType.Int,
				10,
				0,
				null,
				DBNull.Value,
				 DataColumnDescriptorOptions.RestrictedByReadRange);
		public static readonly DataColumnDescriptor ClientKey = 
			new DataColumnDescriptor(
				"client_KEY",
				SqlDbType.Int,
				10,
				0,
				null,
				DBNull.Value,
				 DataColumnDescriptorOptions.RestrictedByReadRange);
		/// <summary>
		/// Client lookup text: ReadOnly and RestrictedByReadRange, so it is shown with the row but
		/// not written back. NVarChar 11 with the case-insensitive collation Latin1_General_CI_AS.
		/// </summary>
		public static readonly DataColumnDescriptor ClientClientId = 
			new DataColumnDescriptor(
				"client__client_id",
				SqlDbType.NVarChar,
				11,
				0,
				"Latin1_General_CI_AS",
				"",
				DataColumnDescriptorOptions.ReadOnly | DataColumnDescriptorOptions.RestrictedByReadRange);
		/// <summary>
		/// Sortable form of the client id: VarChar 48 with the case-sensitive collation
		/// Latin1_General_CS_AS, so ordering is exact by character rather than by the CI comparison
		/// of the id.
		/// </summary>
		public static readonly DataColumnDescriptor ClientClientIdSortable = 
			new DataColumnDescriptor(
				"client__client_id_sortable",
				SqlDbType.VarChar,
				48,
				0,
				"Latin1_General_CS_AS",
				"",
				DataColumnDescriptorOptions.ReadOnly | DataColumnDescriptorOptions.RestrictedByReadRange);
		public static readonly DataColumnDescriptor ClientPrincipalClientKey = 
			new DataColumnDescriptor(
				"client__principal__client_KEY",
				SqlDbType.Int,
				10,
				0,
				null,
				DBNull.Value,
				DataColumnDescriptorOptions.ReadOnly | DataColumnDescriptorOptions.RestrictedByReadRange);
		/// <summary>
		/// Its column name is client__description; like the other double-underscore columns it is
		/// read-only text taken along with the client key.
		/// </summary>
		public static readonly DataColumnDescriptor GalsaVelscription = 
			new DataColumnDescriptor(
				"client__description",
				SqlDbType.NVarChar,
				250,
				0,
				"Latin1_General_CI_AS",
				"",
				DataColumnDescriptorOptions.ReadOnly | DataColumnDescriptorOptions.RestrictedByReadRange);
		public static readonly DataColumnDescriptor EngagementTemplateKey = 
			new DataColumnDescriptor(
				"engagement_template_KEY",
				SqlDbType.Int,
				10,
				0,
				null,
				DBNull.Value,
				 DataColumnDescriptorOptions.RestrictedByReadRange);
		public static readonly DataColumnDescriptor EngagementTemplateEngagementTemplateId = 
			new DataColumnDescriptor(
				"engagement_template__engagement_template_id",
				SqlDbType.NVarChar,
				11,
				0,
				"Latin1_General_CI_AS",
				"",
				DataColumnDescriptorOptions.ReadOnly | DataColumnDescriptorOptions.RestrictedByReadRange);
		/// <summary>
		/// Writable and unrestricted (None), and used as the row's identifier; up to 250
		/// characters.
		/// </summary>
		public static readonly DataColumnDescriptor Description = 
			new DataColumnDescriptor(
				"description",
				SqlDbType.NVarChar,
				250,
				0,
				"Latin1_General_CI_AS",
				"",
				DataColumnDescriptorOptions.None);
		/// <summary>
		/// Its size is 0x3fffffff, that is 1,073,741,823, far beyond the 250 of Description; the
		/// default is an empty string as for other text columns.
		/// </summary>
		public static readonly DataColumnDescriptor LongDescription = 
			new DataColumnDescriptor(
				"long_description",
				SqlDbType.NVarChar,
				0x3fffffff,
				0,
				"Latin1_General_CI_AS",
				"",
				DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor EngagementTypeKey = 
			new DataColumnDescriptor(
				"engagement_type_KEY",
				SqlDbType.Int,
				10,
				0,
				null,
				DBNull.Value,
				 DataColumnDescriptorOptions.RestrictedByReadRange);
		public static readonly DataColumnDescriptor EngagementTypeDescription = 
			new DataColumnDescriptor(
				"engagement_type__description",
				SqlDbType.NVarChar,
				250,
				0,
				"Latin1_General_CI_AS",
				"",
				DataColumnDescriptorOptions.ReadOnly | DataColumnDescriptorOptions.RestrictedByReadRange);
		/// <summary>
		/// Unlike most foreign keys here, it defaults to 1 instead of DBNull and carries no
		/// RestrictedByReadRange, so a new engagement starts with status key 1.
		/// </summary>
		public static readonly DataColumnDescriptor EngagementStatusKey = 
			new DataColumnDescriptor(
				"engagement_status_KEY",
				SqlDbType.Int,
				10,
				0,
				null,
				1,
				DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor EngagementStatusDescription = 
			new DataColumnDescriptor(
				"engagement_status__description",
				SqlDbType.NVarChar,
				250,
				0,
				"Latin1_General_CI_AS",
				"",
				DataColumnDescriptorOptions.ReadOnly | DataColumnDescriptorOptions.RestrictedByReadRange);
		/// <summary>
		/// Office key with its description and id below it, following the same pattern as the
		/// client columns.
		/// </summary>
		public static readonly DataColumnDescriptor OfficeKey = 
			new DataColumnDescriptor(
				"office_KEY",
				SqlDbType.Int,
				10,
				0,
				null,
				DBNull.Value,
				 DataColumnDescriptorOptions.RestrictedByReadRange);
		public static readonly DataColumnDescriptor OfficeDescription = 
			new DataColumnDescriptor(
				"office__description",
				SqlDbType.NVarChar,
				250,
				0,
				"Latin1_General_CI_AS",
				"",
				DataColumnDescriptorOptions.ReadOnly | DataColumnDescriptorOptions.RestrictedByReadRange);
		public static readonly DataColumnDescriptor OfficeOfficeId = 
			new DataColumnDescriptor(
				"office__office_id",
				SqlDbType.NVarChar,
				11,
				0,
				"Latin1_General_CI_AS",
				"",
				DataColumnDescriptorOptions.ReadOnly | DataColumnDescriptorOptions.RestrictedByReadRange);
		/// <summary>
		/// Biller, reviewer, manager and recurring-bill staff keys each pair with their own
		/// read-only staff text columns and their own Staff relation.
		/// </summary>
		public static readonly DataColumnDescriptor BillerStaffKey = 
			new DataColumnDescriptor(
				"biller__staff_KEY",
				SqlDbType.Int,
				10,
				0,
				null,
				DBNull.Value,
				 DataColumnDescriptorOptions.RestrictedByReadRange);
		public static readonly DataColumnDescriptor BillerStaffDescription = 
			new DataColumnDescriptor(
				"biller__staff__description",
				SqlDbType.NVarChar,
				250,
				0,
				"Latin1_General_CI_AS",
				"",
				DataColumnDescriptorOptions.ReadOnly | DataColumnDescriptorOptions.RestrictedByReadRange);
		public static readonly DataColumnDescriptor ReviewerStaffKey = 
			new DataColumnDescriptor(
				"reviewer__staff_KEY",
				SqlDbType.Int,
				10,
				0,
				null,
				DBNull.Value,
				 DataColumnDescriptorOptions.RestrictedByReadRange);
		public static readonly DataColumnDescriptor ReviewerStaffDescription = 
			new DataColumnDescriptor(
				"reviewer__staff__description",
				SqlDbType.NVarChar,
				250,
				0,
				"Latin1_General_CI_AS",
				"",
				DataColumnDescriptorOptions.ReadOnly | DataColumnDescriptorOptions.RestrictedByReadRange);
		public static readonly DataColumnDescriptor ManagerStaffKey = 
			new DataColumnDescriptor(
				"manager__staff_KEY",
				SqlDbType.Int,
				10,
				0,
				null,
				DBNull.Value,
				 DataColumnDescriptorOptions.RestrictedByReadRange);
		public static readonly DataColumnDescriptor ManagerStaffStaffId = 
			new DataColumnDescriptor(
				"manager__staff__staff_id",
				SqlDbType.NVarChar,
				11,
				0,
				"Latin1_General_CI_AS",
				"",
				DataColumnDescriptorOptions.ReadOnly | DataColumnDescriptorOptions.RestrictedByReadRange);
		public static readonly DataColumnDescriptor ManagerStaffDescription = 
			new DataColumnDescriptor(
				"manager__staff__description",
				SqlDbType.NVarChar,
				250,
				0,
				"Latin1_General_CI_AS",
				"",
				DataColumnDescriptorOptions.ReadOnly | DataColumnDescriptorOptions.RestrictedByReadRange);
		/// <summary>
		/// Defaults to 1 with options None, like the status key and surcharge-method key.
		/// </summary>
		public static readonly DataColumnDescriptor RateTypeKey = 
			new DataColumnDescriptor(
				"rate_type_KEY",
				SqlDbType.Int,
				10,
				0,
				null,
				1,
				DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor RateTypeDescription = 
			new DataColumnDescriptor(
				"rate_type__description",
				SqlDbType.NVarChar,
				250,
				0,
				"Latin1_General_CI_AS",
				"",
				DataColumnDescriptorOptions.ReadOnly | DataColumnDescriptorOptions.RestrictedByReadRange);
		public static readonly DataColumnDescriptor BillingRateTypeKey = 
			new DataColumnDescriptor(
				"billing_rate_type_KEY",
				SqlDbType.Int,
				10,
				0,
				null,
				DBNull.Value,
				 DataColumnDescriptorOptions.RestrictedByReadRange);
		public static readonly DataColumnDescriptor BillingRateTypeDescription = 
			new DataColumnDescriptor(
				"billing_rate_type__description",
				SqlDbType.NVarChar,
				250,
				0,
				"Latin1_General_CI_AS",
				"",
				DataColumnDescriptorOptions.ReadOnly | DataColumnDescriptorOptions.RestrictedByReadRange);
		/// <summary>
		/// Decimal with precision 9 and scale 2, so values reach 9,999,999.99; defaults to 0.
		/// </summary>
		public static readonly DataColumnDescriptor FixedRate = 
			new DataColumnDescriptor(
				"fixed_rate",
				SqlDbType.Decimal,
				9,
				2,
				null,
				0,
				DataColumnDescriptorOptions.None);
		/// <summary>
		/// Decimal with precision 6 and scale 4, so values reach 99.9999 with four decimals;
		/// defaults to 1, so a new row starts with a factor of 1.
		/// </summary>
		public static readonly DataColumnDescriptor MarkupFactor = 
			new DataColumnDescriptor(
				"markup_factor",
				SqlDbType.Decimal,
				6,
				4,
				null,
				1d,
				DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor TaxAreaKey = 
			new DataColumnDescriptor(
				"tax_area_KEY",
				SqlDbType.Int,
				10,
				0,
				null,
				DBNull.Value,
				 DataColumnDescriptorOptions.RestrictedByReadRange);
		public static readonly DataColumnDescriptor TaxAreaDescription = 
			new DataColumnDescriptor(
				"tax_area__description",
				SqlDbType.NVarChar,
				250,
				0,
				"Latin1_General_CI_AS",
				"",
				DataColumnDescriptorOptions.ReadOnly | DataColumnDescriptorOptions.RestrictedByReadRange);
		public static readonly DataColumnDescriptor RecurringBillKey = 
			new DataColumnDescriptor(
				"recurring_bill_KEY",
				SqlDbType.Int,
				10,
				0,
				null,
				DBNull.Value,
				 DataColumnDescriptorOptions.RestrictedByReadRange);
		public static readonly DataColumnDescriptor RecurringBillDescription = 
			new DataColumnDescriptor(
				"recurring_bill__description",
				SqlDbType.NVarChar,
				250,
				0,
				"Latin1_General_CI_AS",
				"",
				DataColumnDescriptorOptions.ReadOnly | DataColumnDescriptorOptions.RestrictedByReadRange);
		public static readonly DataColumnDescriptor RecurringBillMethodKey = 
			new DataColumnDescriptor(
				"recurring_bill_method_KEY",
				SqlDbType.Int,
				10,
				0,
				null,
				DBNull.Value,
				 DataColumnDescriptorOptions.RestrictedByReadRange);
		public static readonly DataColumnDescriptor RecurringBillMethodDescription = 
			new DataColumnDescriptor(
				"recurring_bill_method__description",
				SqlDbType.NVarChar,
				250,
				0,
				"Latin1_General_CI_AS",
				"",
				DataColumnDescriptorOptions.ReadOnly | DataColumnDescriptorOptions.RestrictedByReadRange);
		/// <summary>
		/// Same 9,2 decimal shape as FixedRate and SurchargeAmount, with a default of 0.
		/// </summary>
		public static readonly DataColumnDescriptor RecurringBillAmount = 
			new DataColumnDescriptor(
				"recurring_bill_amount",
				SqlDbType.Decimal,
				9,
				2,
				null,
				0,
				DataColumnDescriptorOptions.None);
		public static readonly DataColumnDescriptor RecurringBillStaffKey = 
			new DataColumnDescriptor(
				"recurring_bill__staff_KEY",
				SqlDbType.Int,
				10,
				0,
				null,
				DBNull.Value,
				 DataColumnDescriptorOptions.RestrictedByReadRange);
		public static readonly DataColumnDescriptor RecurringBillStaffDescription = 
			new DataColumnDescriptor(
				"recurring_bill__staff__description",
				SqlDbType.NVarChar,
				250,
				0,
				"Latin1_General_CI_AS",
				"",
				DataColumnDescriptorOptions.ReadOnly | DataColumnDescriptorOptions.RestrictedByReadRange);
		/// <summary>
		/// Child column of the Activity relation; its constant carries the column segment, as the
		/// Staff ones do.
		/// </summary>
		public static readonly DataColumnDescriptor RecurringBillActivityKey = 
			new DataColumnDescriptor(
				"recurring_bill__activity_KEY",
				SqlDbType.Int,
				10,
				0,
				null,
				DBNull.Value,
				 DataColumnDescriptorOptions.RestrictedByReadRange);
		public static readonly DataColumnDescriptor RecurringBillActivityDescription = 
			new DataColumnDescriptor(
				"recurring_bill__activity__description",
				SqlDbType.NVarChar,
				250,
				0,
				"Latin1_General_CI_AS",
				"",
				DataColumnDescriptorOptions.ReadOnly | DataColumnDescriptorOptions.RestrictedByReadRange);
		/// <summary>
		/// Writable text of up to 60 characters using the case-sensitive collation, unlike
		/// Description's CI collation.
		/// </summary>
		public static readonly DataColumnDescriptor GLAccount = 
			new DataColumnDescriptor(
				"gl_account",
				SqlDbType.NVarChar,
				60,
				0,
				"Latin1_General_CS_AS",
				"",
				DataColumnDescriptorOptions.None);
		/// <summary>
		/// Defaults to 1 with options None, so every new engagement has a surcharge method set.
		/// </summary>
		public static readonly DataColumnDescriptor EngagementSurchargeMethodKey = 
			new DataColumnDescriptor(
				"engagement_surcharge_method_KEY",
				SqlDbType.Int,
				10,
				0,
				null,
				1,
				DataColumnDescriptorOptions.None);
		/// <summary>
		/// Decimal 9,2 defaulting to zero, stored beside the surcharge-method key above.
		/// </summary>
		public static readonly DataColumnDescriptor SurchargeAmount = 
			new DataColumnDescriptor(
				"surcharge_amount",
				SqlDbType.Decimal,
				9,
				2,
				null,
				0d,
				DataColumnDescriptorOptions.None);
		/// <summary>
		/// Listed last in ColumnDescriptors even though it sits with the template columns in
		/// meaning; same VarChar 48 CS shape as the client sortable id.
		/// </summary>
		public static readonly DataColumnDescriptor EngagementTemplateEngagementTemplateIdSortable = 
			new DataColumnDescriptor(
				"engagement_template__engagement_template_id_sortable",
				SqlDbType.VarChar,
				48,
				0,
				"Latin1_General_CS_AS",
				"",
				DataColumnDescriptorOptions.ReadOnly | DataColumnDescriptorOptions.RestrictedByReadRange);
		#endregion

		#region Table Relations
		/// <summary>
		/// Each constant must equal what DataSetTools.BuildRelationName returns for the matching
		/// AddRelations arguments, or the first Instance access throws; changing a name here or a
		/// column there means keeping both in step.
		/// </summary>
		public const string RelationToActivityByRecurringBillActivityKey = "FK_Engagement__Activity__recurring_bill__activity_KEY";
		public const string RelationToBillingRateType = "FK_Engagement__Billing_Rate_Type";
		public const string RelationToClient = "FK_Engagement__Client";
		public const string RelationToEngagementStatus = "FK_Engagement__Engagement_Status";
		public const string RelationToEngagementSurchargeMethod = "FK_Engagement__Engagement_Surcharge_Method";
		public const string RelationToEngagementTemplate = "FK_Engagement__Engagement_Template";
		public const string RelationToEngagementType = "FK_Engagement__Engagement_Type";
		public const string RelationToOffice = "FK_Engagement__Office";
		public const string RelationToRateType = "FK_Engagement__Rate_Type";
		public const string RelationToRecurringBill = "FK_Engagement__Recurring_Bill";
		public const string RelationToRecurringBillMethod = "FK_Engagement__Recurring_Bill_Method";
		/// <summary>
		/// The four Staff names differ only in their column segment, which keeps each relation name
		/// unique within a DataSet.
		/// </summary>
		public const string RelationToStaffByBillerStaffKey = "FK_Engagement__Staff__biller__staff_KEY";
		public const string RelationToStaffByManagerStaffKey = "FK_Engagement__Staff__manager__staff_KEY";
		public const string RelationToStaffByRecurringBillStaffKey = "FK_Engagement__Staff__recurring_bill__staff_KEY";
		public const string RelationToStaffByReviewerStaffKey = "FK_Engagement__Staff__reviewer__staff_KEY";
		public const string RelationToTaxArea = "FK_Engagement__Tax_Area";
		#endregion

		#region ColumnDescriptors

		/// <summary>
		/// Static cache filled by ColumnDescriptors on first read and shared for the life of the
		/// process; it is null until then.
		/// </summary>
		private static DataColumnDescriptorCollection _columnDescriptors;

		#endregion

		/// <summary>
		/// Static flag that Instance sets on the first access, so the relation checks run once per
		/// process.
		/// </summary>
		private static bool _performedSanityCheck;
	}
}
