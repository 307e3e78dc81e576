/*
 * Describes the Last_Table_Modification data, read through Last_Table_Modification_View, as three
 * columns: a name, a one-character action and a UTC update time. It declares no relations and no
 * related tables, so Instance just returns the shared object. ColumnDescriptors caches the three
 * descriptors on first use, and PersistChanges is false.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.Common.Model;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
    [UsedImplicitly,CLSCompliant(false)]
    public class LastTableModificationEntity : EntityBase
    {
        /// <summary>
        /// Created at type initialisation and handed out by Instance.
        /// </summary>
        private static readonly LastTableModificationEntity _instance = new LastTableModificationEntity();

        private LastTableModificationEntity()
        { }

        public static LastTableModificationEntity Instance
        {
            get
            {
                return _instance;
            }
        }

        public const string _TableName = "Last_Table_Modification";


		#region IEntity implementation
        public override string TableName { get { return _TableName; } }
        /// <summary>
        /// Names no primary-key column.
        /// </summary>
        public override string PrimaryKeyName { get { return string.Empty; } }
        public override string ReadSource { get { return LastTableModificationEntity._TableName + "_View"; } }

        /// <summary>
        /// Up to 128 characters with case-sensitive collation, flagged StringId.
        /// </summary>
        public static readonly DataColumnDescriptor Name = new DataColumnDescriptor("name", SqlDbType.NVarChar, 128, 0, String.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.StringId);
        /// <summary>
        /// A Char(1) column, which is fixed-length and case-sensitive.
        /// </summary>
        public static readonly DataColumnDescriptor Action = new DataColumnDescriptor("action", SqlDbType.Char, 1, 0, String.Intern("Latin1_General_CS_AS"), "", DataColumnDescriptorOptions.StringId);
        /// <summary>
        /// DateTime with precision 23 and scale 3, defaulting to DBNull and flagged Immutable.
        /// </summary>
        public static readonly DataColumnDescriptor UpdateDateUtc = new DataColumnDescriptor("update_date_utc", SqlDbType.DateTime, 23, 3, null, DBNull.Value, DataColumnDescriptorOptions.Immutable);

        private static DataColumnDescriptorCollection _columnDescriptors;
        public override DataColumnDescriptorCollection ColumnDescriptors
        {
            get
            {
                // Built on the first read and reused afterwards.
                return _columnDescriptors ??
                       (_columnDescriptors =
                        new DataColumnDescriptorCollection(new DataColumnDescriptor[] {
Name,
Action,
UpdateDateUtc
}));
            }
        }

        public override bool PersistChanges
        {
            get
            {
                return false;
            }
        }

		public override Nullable<bool> PrimaryKeyAutoNumberOverride
		{
			get { return false;  }
		}

		#endregion
	}
}
