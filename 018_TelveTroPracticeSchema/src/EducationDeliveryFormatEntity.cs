/*
 * Describes the Education_Delivery_Format table to the shared entity framework through a single
 * EntityBase instance. Instance has no sanity check, and the class registers no DataSet relation.
 * Instead it declares through RelatedTables that Schedule_Item refers to it by
 * education_delivery_format_KEY. PersistChanges is false, and both columns are flagged out of
 * create.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;
 namespace TelveTro.PracticeSchema 
{
    [CLSCompliant(false)]
    public class EducationDeliveryFormatEntity : EntityBase
    {
        #region Construction
        
        private static readonly EducationDeliveryFormatEntity _instance = new EducationDeliveryFormatEntity();

        public static EducationDeliveryFormatEntity Instance
        {
            get
            {
                // No relation constant exists here, so Instance just returns the instance created
                // at type initialization.
                return _instance;
            }
        }

        private EducationDeliveryFormatEntity()
        {
        }

        #endregion

        #region Overrides


        public override string TableName => _TableName;
        public const string _TableName = "Education_Delivery_Format";

        public override string PrimaryKeyName => EducationDeliveryFormatKey;

        public override string ReadSource => _TableName;

        public override bool HasIdentifier => true;

        public override string IdentifierName => Description;

        public override RelatedTableEntryCollection RelatedTables
        {
            get
            {
                // A new collection is built on every call, unlike ColumnDescriptors, which is
                // cached. The one entry pairs Schedule_Item's column with this table's key, and
                // both sides use the same descriptor.
                return new RelatedTableEntryCollection(new [] { new RelatedTableEntry(ScheduleItemEntity._TableName, EducationDeliveryFormatKey, _TableName, EducationDeliveryFormatKey) });
            }
        }

        private static DataColumnDescriptorCollection _columnDescriptors;

        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                if (_columnDescriptors == null)
                {
                    // Created once and stored in the static field for later calls.
                    _columnDescriptors = new DataColumnDescriptorCollection(new [] { EducationDeliveryFormatKey,Description });
                }

                return _columnDescriptors;
            }
        }

        /// <summary>
        /// Returns false, where the other entities here return true.
        /// </summary>
        public override bool PersistChanges => false;

        public override bool? PrimaryKeyAutoNumberOverride => false;

        #endregion

        /// <summary>
        /// Flagged out of create, as Description is, so neither column is part of a create.
        /// </summary>
        public static readonly DataColumnDescriptor EducationDeliveryFormatKey = new DataColumnDescriptor("education_delivery_format_KEY", SqlDbType.Int, 10, 0, null, DBNull.Value, DataColumnDescriptorOptions.IgnoreForCreate);
        public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 250, 0, string.Intern("Latin1_General_CI_AS"), "", DataColumnDescriptorOptions.IgnoreForCreate);

    }
}
