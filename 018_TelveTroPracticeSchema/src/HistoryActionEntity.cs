/*
 * Describes the History_Action table to the data layer through one shared instance. It gives the
 * table and read-source names, the key and identifier columns, and two column descriptors held as
 * static fields that are gathered into a collection on first use. Rows read through it are not
 * written back, and the key is not auto-numbered.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema
{
	/// <summary>Represents data in the DAL and provides static meta-data information about the table.</summary>
	[CLSCompliant(false)]
	public class HistoryActionEntity : EntityBase
	{
		public const string _TableName = "History_Action";

		private static readonly HistoryActionEntity _instance = new HistoryActionEntity();

		private static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>Gets a singleton instance of the <see cref="HistoryActionEntity" /> class.</summary>
		public static HistoryActionEntity Instance => _instance;

		#region [====== Constructors ======]

		private HistoryActionEntity()
		{
		}

		#endregion
		#region [====== EntityBase Overrides ======]

		public override string TableName => _TableName;

		/// <summary>
		/// A descriptor stands where a string is expected, so the name comes through the descriptor
		/// type's implicit conversion to string.
		/// </summary>
		public override string PrimaryKeyName => HistoryActionKey;

		public override string ReadSource => _TableName;

		public override bool HasIdentifier => true;

		public override string IdentifierName => Description;

		#region [====== Data Column Descriptors ======]

		/// <summary>
		/// A TinyInt with a width of 3 digits holds 0 to 255.
		/// </summary>
		public static readonly DataColumnDescriptor HistoryActionKey = new DataColumnDescriptor("history_action_KEY", SqlDbType.TinyInt, 3, 0, null, DBNull.Value, DataColumnDescriptorOptions.IsPrimaryKey);

		/// <summary>
		/// Latin1_General_CS_AS makes description comparisons case-sensitive and accent-sensitive.
		/// </summary>
		public static readonly DataColumnDescriptor Description = new DataColumnDescriptor("description", SqlDbType.NVarChar, 30, 0, "Latin1_General_CS_AS", "", DataColumnDescriptorOptions.IsPrimaryKey);

		#endregion

		public override DataColumnDescriptorCollection ColumnDescriptors
		{
			get
			{
				// The collection is built on the first read, and that same object is returned
				// afterward.
				if (_columnDescriptors == null)
				{
					_columnDescriptors = new DataColumnDescriptorCollection
					(
						new[]
						{
							HistoryActionKey
							, Description
						}
					);
				}
				return _columnDescriptors;
			}
		}

		public override bool PersistChanges => false;

		public override bool? PrimaryKeyAutoNumberOverride => false;

		#endregion
	}
}
