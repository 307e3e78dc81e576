/*
 * Describes the Lost_To table to the data service as a singleton EntityBase. It gives the table
 * name, the read source, the key and identifier columns, the Client table that refers to it, and
 * one descriptor per column. Callers reach it through Instance, and ColumnDescriptors gathers the
 * static descriptor fields into one shared collection on first use.
 */
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema {
	[System.CLSCompliant(false)]
	public class LostToEntity : EntityBase {
		#region _TableName

		public const string _TableName = "Lost_To";

		#endregion

		public static LostToEntity Instance {
			get { return _instance; }
		}

		private LostToEntity() { }

		public override string TableName {
			get { return _TableName; }
		}

		public override string PrimaryKeyName {
			get { return (string)LostToKey; }
		}

		public override string ReadSource {
			get { return _TableName; }
		}

		public override bool HasIdentifier {
			get { return true; }
		}

		public override string IdentifierName {
			get { return (string)Description; }
		}

		/// <summary>
		/// A new collection is built on each read; its one entry links the Client table's
		/// lost_to_KEY column to this table's key column.
		/// </summary>
		public override RelatedTableEntryCollection RelatedTables {
			get {
				return new RelatedTableEntryCollection(
					new[] {
						new RelatedTableEntry("Client", "lost_to_KEY", _TableName, (string)LostToKey)
					}
				);
			}
		}

		private static DataColumnDescriptorCollection _columnDescriptors;

		/// <summary>
		/// Built lazily and cached in the static field, so every read after the first returns the
		/// same collection; by then all static initializers have run, so none of the five
		/// descriptors is null.
		/// </summary>
		public override DataColumnDescriptorCollection ColumnDescriptors {
			get {
				if (_columnDescriptors == null) {
					_columnDescriptors = new DataColumnDescriptorCollection(
						new[] {
							LostToKey,
							UpdateStaffKey,
							UpdateDateUtc,
							Description,
							RowVersion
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
		/// Static initializers run in textual order, so this instance is created before the
		/// descriptor fields below exist; the empty private constructor reads none of them, so that
		/// order is harmless.
		/// </summary>
		private static readonly LostToEntity _instance = new LostToEntity();

		#region LostToKey

		public static readonly DataColumnDescriptor LostToKey = new DataColumnDescriptor(
			"lost_to_KEY",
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

		#region Description

		/// <summary>
		/// Not nullable, with a case-insensitive collation and an empty-string default;
		/// IdentifierName is derived from this descriptor.
		/// </summary>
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

		#region RowVersion

		public static readonly DataColumnDescriptor RowVersion = new DataColumnDescriptor(
			"row_version",
			SqlDbType.Timestamp,
			0,
			0,
			null,
			System.DBNull.Value,
			DataColumnDescriptorOptions.Nullable
		);
		#endregion
	}
}
