/*
 * Describes the Custom_Chart_Type lookup table to the entity layer with two columns, both flagged
 * ReadOnly. PersistChanges is false, so the entity is set up to be read, not saved. Instance
 * returns the single instance directly, with no relation-name check. RelatedTables names
 * Custom_Chart as the table that refers to this one.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Model;
using TelveTro.Common.Security;

namespace TelveTro.PracticeSchema {
	[CLSCompliant(false)]
	public class CustomChartTypeEntity : EntityBase {
		#region Fields
		private static readonly CustomChartTypeEntity _instance = new CustomChartTypeEntity();

		/// <summary>
		/// CustomChartEntity uses this descriptor as the parent key, both in its relation-name
		/// check and in AddRelations.
		/// </summary>
		public static readonly DataColumnDescriptor CustomChartTypeKey =
			new DataColumnDescriptor("custom_chart_type_KEY", SqlDbType.Int, 10,
				0, null, DBNull.Value,
				DataColumnDescriptorOptions.ReadOnly);
		
		public static readonly DataColumnDescriptor Description =
			new DataColumnDescriptor("description", SqlDbType.NVarChar, 250,
				0, string.Intern("Latin1_General_CI_AS"), "",
				DataColumnDescriptorOptions.ReadOnly);

		public const string _TableName = "Custom_Chart_Type";
		private static DataColumnDescriptorCollection _columnDescriptors;
		#endregion

		#region Constructor
		public static CustomChartTypeEntity Instance {
			get { return _instance; }
		}

		private CustomChartTypeEntity() { }
		#endregion

		public override string TableName {
			get { return _TableName; }
		}

		public override string PrimaryKeyName {
			get { return CustomChartTypeKey; }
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
				// A new collection is built on every read. Its one entry pairs Custom_Chart with
				// this table on custom_chart_type_KEY, using this class's descriptor for both
				// sides.
				return new RelatedTableEntryCollection(new[] {
					new RelatedTableEntry(CustomChartEntity._TableName, CustomChartTypeKey,
						_TableName, CustomChartTypeKey)
				});
			}
		}

		public override DataColumnDescriptorCollection ColumnDescriptors {
			get {
				if (_columnDescriptors == null) {
					_columnDescriptors = new DataColumnDescriptorCollection(new[] {
						CustomChartTypeKey, Description
					});
				}
				return _columnDescriptors;
			}
		}

		/// <summary>
		/// Returns false here, while CustomChartEntity returns true.
		/// </summary>
		public override bool PersistChanges {
			get { return false; }
		}

		public override bool? PrimaryKeyAutoNumberOverride {
			get { return false; }
		}
	}
}
