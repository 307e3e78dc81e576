/*
 * Describes the Custom_Field table to the entity layer, with foreign keys to Custom_Field_Type and
 * Table_Information. Callers reach it through Instance, which on first access checks both
 * foreign-key name constants against DataSetTools.BuildRelationName and throws
 * InvalidOperationException on a mismatch. DefaultValues fills a missing custom_field_KEY from the
 * data service and then passes the row to the base class. AddRelations links both parent tables
 * into a DataSet. RelatedTables names three tables that refer back through custom_field_KEY.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Model;
using TelveTro.Common.Security;

namespace TelveTro.PracticeSchema {
	[CLSCompliant(false)]
	public class CustomFieldEntity : EntityBase {
		#region Fields
		private static readonly CustomFieldEntity _instance = new CustomFieldEntity();

		public static readonly DataColumnDescriptor CreateChangesetKey =
			new DataColumnDescriptor("create__changeset_KEY", SqlDbType.Int, 10,
				0, null, 0, DataColumnDescriptorOptions.Default);

		public static readonly DataColumnDescriptor UpdateChangesetKey =
			new DataColumnDescriptor("update__changeset_KEY", SqlDbType.Int, 10,
				0, null, 0, DataColumnDescriptorOptions.Default);

		public static readonly DataColumnDescriptor CustomFieldKey =
			new DataColumnDescriptor("custom_field_KEY", SqlDbType.Int, 10,
				0, null, DBNull.Value,
				DataColumnDescriptorOptions.Default);
		
		public static readonly DataColumnDescriptor Description =
			new DataColumnDescriptor("description", SqlDbType.NVarChar, 250,
				0, string.Intern("Latin1_General_CI_AS"), "",
				DataColumnDescriptorOptions.Default);
		
		/// <summary>
		/// This is the foreign key to Custom_Field_Type, and TableInformationKey below is the
		/// foreign key to Table_Information. Instance checks both, and AddRelations adds both.
		/// </summary>
		public static readonly DataColumnDescriptor CustomFieldTypeKey =
			new DataColumnDescriptor("custom_field_type_KEY", SqlDbType.Int, 10,
				0, null, 1, DataColumnDescriptorOptions.Default);
		
		public static readonly DataColumnDescriptor Length =
			new DataColumnDescriptor("length", SqlDbType.Int, 10,
				0, null, 30, DataColumnDescriptorOptions.Default);
		
		public static readonly DataColumnDescriptor Scale =
			new DataColumnDescriptor("scale", SqlDbType.Int, 10,
				0, null, 0, DataColumnDescriptorOptions.Default);

		public static readonly DataColumnDescriptor Sort =
			new DataColumnDescriptor("sort", SqlDbType.Int, 10,
				0, null, 0, DataColumnDescriptorOptions.Default);
		
		public static readonly DataColumnDescriptor Category =
			new DataColumnDescriptor("category", SqlDbType.NVarChar, 30,
				0, string.Intern("Latin1_General_CI_AS"), "",
				DataColumnDescriptorOptions.Default);
		
		public static readonly DataColumnDescriptor TableInformationKey =
			new DataColumnDescriptor("table_information_KEY", SqlDbType.Int, 10,
				0, null, 0, DataColumnDescriptorOptions.Default);
		
		public static readonly DataColumnDescriptor CustomFieldSlot =
			new DataColumnDescriptor("custom_field_slot", SqlDbType.Int, 10,
				0, null, 0, DataColumnDescriptorOptions.Default);

		public const string _TableName = "Custom_Field";
		/// <summary>
		/// Each constant must match BuildRelationName's result for its table and column pair.
		/// Renaming a table or key column without updating the constant makes the first read of
		/// Instance throw.
		/// </summary>
		public const string RelationToCustomFieldType = "FK_Custom_Field__Custom_Field_Type";
		public const string RelationToTableInformation = "FK_Custom_Field__Table_Information";
		private static bool _performedSanityCheck;
		private static DataColumnDescriptorCollection _columnDescriptors;
		#endregion

		public override void DefaultValues(ICommonDataService dataService, DataRow row) {
			// Only a null key is replaced, so a row whose custom_field_KEY is already set keeps
			// that value. The new value comes from AllocateUniqueIdentifier, which is passed this
			// entity.
			if (row.IsNull(CustomFieldKey)) {
				row[CustomFieldKey] = dataService.AllocateUniqueIdentifier(this);
			}
			// The key is assigned before the base call, so the base defaults run on a row that
			// already has its key.
			base.DefaultValues(dataService, row);
		}

		#region Constructor
		public static CustomFieldEntity Instance {
			get {
				if (!_performedSanityCheck) {
					_performedSanityCheck = true;

					// Both checks run on the first read only, in this order. A mismatch in the
					// first throws before the second is evaluated.
					if (string.Compare(RelationToCustomFieldType, DataSetTools.BuildRelationName(_TableName, CustomFieldTypeKey,
						    CustomFieldTypeEntity._TableName, CustomFieldTypeEntity.CustomFieldTypeKey),
						    StringComparison.Ordinal) != 0) {
						throw new InvalidOperationException("RelationToCustomFieldType");
					}

					if (string.Compare(RelationToTableInformation, DataSetTools.BuildRelationName(_TableName, TableInformationKey,
						    TableInformationEntity._TableName, TableInformationEntity.TableInformationKey),
						    StringComparison.Ordinal) != 0) {
						throw new InvalidOperationException("RelationToTableInformation");
					}
				}

				return _instance;
			}
		}

		private CustomFieldEntity() {
		}
		#endregion

		#region AddRelations
		/// <summary>
		/// Dynamically adds relations to the tables.
		/// </summary>
		/// <param name="ds">Intended to be strongly typed dataset.</param>
		public override void AddRelations(DataSet ds) {
			// Adds the Custom_Field_Type link first, then the Table_Information link. Each call
			// names the parent table and key column before the child table and column.
			DataSetTools.AddRelation(ds,
				CustomFieldTypeEntity._TableName, CustomFieldTypeEntity.CustomFieldTypeKey,
				_TableName, CustomFieldTypeKey);
			DataSetTools.AddRelation(ds,
				TableInformationEntity._TableName, TableInformationEntity.TableInformationKey,
				_TableName, TableInformationKey);
		} 
		#endregion

		public override string TableName {
			get { return _TableName; }
		}

		public override string PrimaryKeyName {
			get { return CustomFieldKey; }
		}

		public override string ReadSource {
			get { return _TableName; }
		}

		public override bool HasIdentifier {
			get { return true; }
		}

		public override string IdentifierName {
			get { return Description; }
		}

		public override RelatedTableEntryCollection RelatedTables {
			get {
				// A new collection is built on each read. Each entry pairs a referring table with
				// this table on custom_field_KEY, using this class's descriptor for both sides, so
				// renaming that column affects all three entries.
				return new RelatedTableEntryCollection(new[] {
					new RelatedTableEntry(CustomGroupingEntity._TableName, CustomFieldKey,
						_TableName, CustomFieldKey),
					new RelatedTableEntry(CustomValueEntity._TableName, CustomFieldKey,
						_TableName, CustomFieldKey),
					new RelatedTableEntry(UserPreferenceCustomFieldColumnEntity._TableName, CustomFieldKey,
						_TableName, CustomFieldKey)
				});
			}
		}

		public override DataColumnDescriptorCollection ColumnDescriptors {
			get {
				if (_columnDescriptors == null) {
					// Built once and cached in a static field. It lists all eleven column
					// descriptors.
					_columnDescriptors = new DataColumnDescriptorCollection(new[] {
						CreateChangesetKey, UpdateChangesetKey, CustomFieldKey, Description, CustomFieldTypeKey, Length, Scale, Sort, Category, TableInformationKey, CustomFieldSlot
					});
				}
				return _columnDescriptors;
			}
		}

		public override bool PersistChanges {
			get { return true; }
		}

		public override bool? PrimaryKeyAutoNumberOverride {
			// Returns false, as the other entities here do, while the key for new rows is filled
			// in DefaultValues.
			get { return false; }
		}
	}
}
