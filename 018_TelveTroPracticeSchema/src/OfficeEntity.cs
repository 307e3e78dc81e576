/*
 * Describes the Office table as a singleton entity: seven column descriptors, office_id as the
 * identifier, one foreign-key relation to Contact, and five tables (Client, Engagement, Firm,
 * Invoice_Office, Staff) that refer to its key. On first access, Instance checks that the stored
 * relation name matches one rebuilt by DataSetTools.BuildRelationName. AddRelations adds that
 * relation to a DataSet.
 */
using System;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema {
	[System.CLSCompliant(false)]
	public class OfficeEntity : EntityBase {
		#region _TableName

		public const string _TableName = "Office";

		#endregion

		#region RelationToContact

		public const string RelationToContact = "FK_Office__Contact";

		#endregion

		#region Instance

		public static OfficeEntity Instance {
			get {
				if (!_performedSanityCheck) {
					_performedSanityCheck = true;
					// The Contact side is given as the literal "contact_KEY" rather than as a
					// descriptor from another entity, and AddRelations uses the same literal, so
					// the two must be changed together.
					if (String.Compare(OfficeEntity.RelationToContact, DataSetTools.BuildRelationName(_TableName, (string)ContactKey, "Contact", "contact_KEY"), StringComparison.Ordinal) != 0) {
						throw new InvalidOperationException("RelationToContact");
					}
				}
				return OfficeEntity._instance;
			}
		}

		[SuppressMessage("Microsoft.Design", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "We specifically do not want to initialize inline.")]
		private static bool _performedSanityCheck;
		#endregion

		private OfficeEntity() { }

		public override void AddRelations(DataSet ds) {
			DataSetTools.AddRelation(ds, "Contact", "contact_KEY", _TableName, (string)ContactKey);
		}

		public override string TableName {
			get { return _TableName; }
		}

		public override string PrimaryKeyName {
			get { return (string)OfficeKey; }
		}

		public override string ReadSource {
			get { return _TableName; }
		}

		public override bool HasIdentifier {
			get { return true; }
		}

		public override string IdentifierName {
			get { return (string)OfficeId; }
		}

		/// <summary>
		/// A new collection is built on each read; all five entries point at an office_KEY column
		/// in another table and at this table's key column.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables {
			get {
				return new RelatedTableEntryCollection(
					new[] {
						new RelatedTableEntry("Client", "office_KEY", _TableName, (string)OfficeKey),
						new RelatedTableEntry("Engagement", "office_KEY", _TableName, (string)OfficeKey),
						new RelatedTableEntry("Firm", "office_KEY", _TableName, (string)OfficeKey),
						new RelatedTableEntry("Invoice_Office", "office_KEY", _TableName, (string)OfficeKey),
						new RelatedTableEntry("Staff", "office_KEY", _TableName, (string)OfficeKey)
					}
				);
			}
		}

		private static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// Cached after the first read; the key comes first, then the update columns, then the data
		/// columns, ending with office_id_sortable.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors {
			get {
				if (_columnDescriptors == null) {
					_columnDescriptors = new DataColumnDescriptorCollection(
						new[] {
							OfficeKey,
							UpdateStaffKey,
							UpdateDateUtc,
							OfficeId,
							Description,
							ContactKey,
							OfficeIdSortable
						}
					);
				}
				return _columnDescriptors;
			}
		}

		public override bool PersistChanges {
			get { return true; }
		}

		/// <summary>
		/// Returns false rather than null; no other entity in these files overrides this property.
		/// </summary>
		public override bool? PrimaryKeyAutoNumberOverride {
			get { return false; }
		}

		private static readonly OfficeEntity _instance = new OfficeEntity();

		#region OfficeKey

		public static readonly DataColumnDescriptor OfficeKey = new DataColumnDescriptor(
			"office_KEY",
			SqlDbType.Int,
			10,
			0,
			null,
			System.DBNull.Value,
			DataColumnDescriptorOptions.None
		);
		#endregion

		#region UpdateStaffKey

		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor(
			"update__staff_KEY",
			SqlDbType.Int,
			10,
			0,
			null,
			System.DBNull.Value,
			DataColumnDescriptorOptions.Nullable
		);
		#endregion

		#region UpdateDateUtc

		public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor(
			"update_date_utc",
			SqlDbType.DateTime,
			23,
			3,
			null,
			System.DBNull.Value,
			DataColumnDescriptorOptions.Nullable
		);
		#endregion

		#region OfficeId

		/// <summary>
		/// Also the identifier column: eleven characters, case-insensitive collation, not nullable,
		/// with an empty-string default.
		/// </summary>
		public static readonly DataColumnDescriptor OfficeId = new DataColumnDescriptor(
			"office_id",
			SqlDbType.NVarChar,
			11,
			0,
			System.String.Intern("Latin1_General_CI_AS"),
			"",
			DataColumnDescriptorOptions.None
		);
		#endregion

		#region Description

		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor(
			"description",
			SqlDbType.NVarChar,
			250,
			0,
			System.String.Intern("Latin1_General_CI_AS"),
			"",
			DataColumnDescriptorOptions.None
		);
		#endregion

		#region ContactKey

		/// <summary>
		/// Flagged None, unlike the nullable foreign keys elsewhere; this is the child column of
		/// the relation to Contact checked in Instance.
		/// </summary>
		public static readonly DataColumnDescriptor ContactKey = new DataColumnDescriptor(
			"contact_KEY",
			SqlDbType.Int,
			10,
			0,
			null,
			System.DBNull.Value,
			DataColumnDescriptorOptions.None
		);
		#endregion

		#region OfficeIdSortable

		/// <summary>
		/// A varchar of 48 characters rather than nvarchar, with a case-sensitive collation, so SQL
		/// comparisons and sorting on it distinguish letter case, unlike office_id.
		/// </summary>
		public static readonly DataColumnDescriptor OfficeIdSortable = new DataColumnDescriptor(
			"office_id_sortable",
			SqlDbType.VarChar,
			48,
			0,
			System.String.Intern("Latin1_General_CS_AS"),
			"",
			DataColumnDescriptorOptions.None
		);
		#endregion
	}
}
