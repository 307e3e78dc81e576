/*
 * Describes the Benefit_Entry_Type lookup table as a single EntityBase instance. It has a key and
 * a description, both flagged ReadOnly, and PersistChanges returns false. The description serves
 * as the identifier. RelatedTables names the two tables that reference it by
 * benefit_entry_type_KEY, Benefit_Factor and Staff_Benefit_Entry.
 */
using System;
using System.Data;

using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
    [CLSCompliant(false)]
	public class BenefitEntryTypeEntity : EntityBase
	{
        private static readonly BenefitEntryTypeEntity _instance = new BenefitEntryTypeEntity();

        public const string _TableName = "Benefit_Entry_Type";

		/// <summary>
		/// With no foreign keys to check, the getter simply returns the eager instance.
		/// </summary>
		public static BenefitEntryTypeEntity Instance { get { return _instance; } }

		private BenefitEntryTypeEntity() { }

        public override string TableName { get { return _TableName; } }
        public override string PrimaryKeyName { get { return BenefitEntryTypeKey.ColumnName; } }
        public override string ReadSource { get { return BenefitEntryTypeEntity._TableName; } }

        public override bool HasIdentifier { get { return true; } }
        /// <summary>
        /// The description is the identifier, while the key column stays the PrimaryKeyName.
        /// </summary>
        public override string IdentifierName { get { return Description.ColumnName; } }

        public override RelatedTableEntryCollection RelatedTables
        {
            get
            {
                // A fresh collection is built on each read; nothing is cached here.
                return new RelatedTableEntryCollection(new RelatedTableEntry[]
                {
                    new RelatedTableEntry("Benefit_Factor", "benefit_entry_type_KEY", BenefitEntryTypeEntity._TableName, BenefitEntryTypeKey.ColumnName),
                    new RelatedTableEntry("Staff_Benefit_Entry", "benefit_entry_type_KEY", BenefitEntryTypeEntity._TableName, BenefitEntryTypeKey.ColumnName)
                });
            }
        }

        #region column descriptors ...
        /// <summary>
        /// ReadOnly, like the description; together with PersistChanges being false, this marks the
        /// table as a lookup.
        /// </summary>
        public static readonly DataColumnDescriptor BenefitEntryTypeKey = new DataColumnDescriptor("benefit_entry_type_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly);
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.ReadOnly);
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if ((_columnDescriptors == null))
                {
                    // Built once on first access and kept in the static field.
                    _columnDescriptors = new DataColumnDescriptorCollection(new DataColumnDescriptor[] { BenefitEntryTypeKey, Description });
                }
                return _columnDescriptors;
            }
        }
        private static DataColumnDescriptorCollection _columnDescriptors;
        #endregion

        public override bool PersistChanges { get { return false; } }
        public override bool? PrimaryKeyAutoNumberOverride { get { return false; } }
	}
}
