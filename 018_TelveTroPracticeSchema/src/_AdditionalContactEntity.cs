/*
 * Describes the Additional_Contact table, which ties two Contact rows together through
 * parent__contact_KEY and child__contact_KEY. The partial class comes in two parts: the first only
 * adds the matching DataSet relations from Contact to each of those columns, and the second holds
 * the singleton, the column descriptors and the relation names. On its first read, Instance checks
 * that each relation-name constant equals the name DataSetTools.BuildRelationName produces for the
 * same columns. If the two disagree, the caller gets an InvalidOperationException before any work
 * with the entity.
 */
using System;
using System.Data;

using TelveTro.Common.DataService;

#pragma warning disable 1591

namespace TelveTro.PracticeSchema
{
	public partial class AdditionalContactEntity
	{
		/// <summary>
		/// Contact is the parent table in both calls, and the two relations differ only in the
		/// child column, so each Additional_Contact row links to Contact twice.
		/// </summary>
		public override void AddRelations(DataSet ds)
		{
			TelveTro.Common.DataSetTools.AddRelation(ds,"Contact","contact_KEY","Additional_Contact","child__contact_KEY");
			TelveTro.Common.DataSetTools.AddRelation(ds,"Contact","contact_KEY","Additional_Contact","parent__contact_KEY");
		}
	}
}

namespace TelveTro.PracticeSchema
{
	#region AdditionalContactEntity
	/// <summary>
	/// Offers easy access to peculiarities of interacting with the table and rows represented by the AdditionalContactRow data structure. There will never be more
	/// than one instance of this class within the system because it's nothing more than an abstract class representing the table in a database.
	/// </summary>
	[CLSCompliant(false)]
	public partial class AdditionalContactEntity : EntityBase
	{
		private static bool _performedSanityCheck;
		
		public static AdditionalContactEntity Instance
		{
			get {
				// The flag is set before the comparisons run, so the check happens on the first
				// read only. If it throws, later reads skip it and return the instance.
				if (!_performedSanityCheck) {
					_performedSanityCheck = true;
					// The ordinal comparison is case-sensitive. The constant must therefore match
					// BuildRelationName's result for Additional_Contact/child__contact_KEY against
					// Contact/contact_KEY character for character, and the exception message names
					// the constant that differed.
					if (String.Compare(RelationToContactByChildContactKey, TelveTro.Common.DataSetTools.BuildRelationName("Additional_Contact", "child__contact_KEY", "Contact", "contact_KEY"), StringComparison.Ordinal) != 0)
						throw new InvalidOperationException("RelationToContactByChildContactKey");
					if (String.Compare(RelationToContactByParentContactKey, TelveTro.Common.DataSetTools.BuildRelationName("Additional_Contact", "parent__contact_KEY", "Contact", "contact_KEY"), StringComparison.Ordinal) != 0)
						throw new InvalidOperationException("RelationToContactByParentContactKey");
					}
				return _instance;
				}
			}
		
		public const string _TableName = "Additional_Contact";
		public const string RelationToContactByChildContactKey = "FK_Additional_Contact__Contact__child__contact_KEY";
		public const string RelationToContactByParentContactKey = "FK_Additional_Contact__Contact__parent__contact_KEY";
		/// <summary>
		/// Although it is declared after the constants, it is set during type initialization,
		/// before Instance can first return it.
		/// </summary>
		private static readonly AdditionalContactEntity _instance = new AdditionalContactEntity();
		public static readonly DataColumnDescriptor AdditionalContactKey = new DataColumnDescriptor("additional_contact_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IncludeInUpdate);
		public static readonly DataColumnDescriptor UpdateStaffKey = new DataColumnDescriptor("update__staff_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.PostBackAllowed | DataColumnDescriptorOptions.UpdateCallRequired);
		public static readonly DataColumnDescriptor ParentContactKey = new DataColumnDescriptor("parent__contact_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IncludeInUpdate);
		public static readonly DataColumnDescriptor ChildContactKey = new DataColumnDescriptor("child__contact_KEY", System.Data.SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IncludeInUpdate);
		/// <summary>
		/// Both changeset key columns default to 0, while the other key columns default to DBNull.
		/// </summary>
		public static readonly DataColumnDescriptor CreateChangesetKey = new DataColumnDescriptor("create__changeset_KEY", System.Data.SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.IncludeInUpdate);
		public static readonly DataColumnDescriptor UpdateChangesetKey = new DataColumnDescriptor("update__changeset_KEY", System.Data.SqlDbType.Int, 10, 0, null, 0, DataColumnDescriptorOptions.IncludeInUpdate);

		private AdditionalContactEntity() { }

		public override string TableName => _TableName;

		public override string PrimaryKeyName => AdditionalContactKey;

		/// <summary>
		/// The two entries share the same table and column pair and differ only in which descriptor
		/// of this table, child or parent, they name.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables => new RelatedTableEntryCollection( new RelatedTableEntry( "Contact", "contact_KEY", _TableName, ChildContactKey ),new RelatedTableEntry( "Contact", "contact_KEY", _TableName, ParentContactKey ) );

		public override string ReadSource => _TableName;

		private static DataColumnDescriptorCollection _columnDescriptors;
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get {
				if( _columnDescriptors == null ) {
					// Lists the key first, then the audit, parent, child and changeset columns.
					// This table has no update_date_utc descriptor, unlike BankAccount.
					_columnDescriptors = new DataColumnDescriptorCollection(AdditionalContactKey, UpdateStaffKey, ParentContactKey, ChildContactKey, CreateChangesetKey, UpdateChangesetKey);
				}
				return _columnDescriptors;
			}
		}


		public override bool PersistChanges => true;
		}
	#endregion
}
#pragma warning restore 1591
