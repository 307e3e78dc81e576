/*
 * Describes the single-column Digit table. Its only column is the tinyint key, flagged ReadOnly,
 * and the entity reports false for both PersistChanges and PrimaryKeyAutoNumberOverride. It
 * declares no relations and no identifier, and it reads directly from the table named in
 * TableName.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	///<para>Table: Digit</para>
	///</summary>
	[CLSCompliant(false)]
	public class DigitEntity : EntityBase
	{
		public const string _TableName = "Digit";

		#region Column Descriptors
		/// <summary>
		/// tinyint with precision 3, the digit count of its 0 to 255 range.
		/// </summary>
		public static readonly DataColumnDescriptor DigitKey = new DataColumnDescriptor("digit_KEY", SqlDbType.TinyInt, 3, 0, null, DBNull.Value, DataColumnDescriptorOptions.ReadOnly);
		#endregion

		#region Instance
		private static DataColumnDescriptorCollection _columnDescriptors = null;

		private static readonly DigitEntity _instance = new DigitEntity();
		public static DigitEntity Instance
		{
			get
			{
				return DigitEntity._instance;
			}
		}

		private DigitEntity()
		{
		}
		#endregion

		#region EntityBase members
		public override string TableName
		{
			get
			{
				return _TableName;
			}
		}

		public override string PrimaryKeyName
		{
			get
			{
				return DigitKey;
			}
		}

		/// <summary>
		/// The source of the DataSet used for all read operations (View or Table)
		/// </summary>
		public override string ReadSource
		{
			get
			{
				return _TableName;
			}
		}

		

		/// <summary>
		/// Returns a collection of column descriptors that enumerate the columns for this entity.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				if (_columnDescriptors == null)
				{
					// Cached after the first read; it holds only the key descriptor.
					_columnDescriptors = new DataColumnDescriptorCollection(
						new DataColumnDescriptor[] { DigitEntity.DigitKey });
				}
				return _columnDescriptors;
			}
		}

		public override Boolean PersistChanges
		{
			get
			{
				// False, in line with the ReadOnly key.
				return false;
			}
		}

		public override Nullable<Boolean> PrimaryKeyAutoNumberOverride
		{
			get 
			{
				return false;
			}
		}
		#endregion
	}
}
