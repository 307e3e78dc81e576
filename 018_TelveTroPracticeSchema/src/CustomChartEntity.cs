/*
 * Describes the Custom_Chart table to the shared entity layer through one instance that exposes
 * its column descriptors, primary key, identifier column and its link to Custom_Chart_Type.
 * Callers reach it through Instance. On first access, Instance checks that the foreign-key name
 * constant equals the name DataSetTools builds from the two tables and their key columns.
 * AddRelations adds Custom_Chart_Type to a DataSet as the parent of this table. The column list is
 * built on first read and then reused.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Model;
using TelveTro.Common.Security;

namespace TelveTro.PracticeSchema {
	[CLSCompliant(false)]
	public class CustomChartEntity : EntityBase {
		#region Fields
		private static readonly CustomChartEntity _instance = new CustomChartEntity();

		/// <summary>
		/// The two changeset key columns appear with the same names and arguments on
		/// CustomFieldEntity, and they come first in ColumnDescriptors.
		/// </summary>
		public static readonly DataColumnDescriptor CreateChangesetKey =
			new DataColumnDescriptor("create__changeset_KEY", SqlDbType.Int, 10,
				0, null, 0, DataColumnDescriptorOptions.Default);

		public static readonly DataColumnDescriptor UpdateChangesetKey =
			new DataColumnDescriptor("update__changeset_KEY", SqlDbType.Int, 10,
				0, null, 0, DataColumnDescriptorOptions.Default);

		public static readonly DataColumnDescriptor CustomChartKey =
			new DataColumnDescriptor("custom_chart_KEY", SqlDbType.Int, 10,
				0, null, DBNull.Value,
				DataColumnDescriptorOptions.Default);

		/// <summary>
		/// The interned string is a SQL Server collation name. Every NVarChar column in this class
		/// passes it, while the Int columns pass null in that slot.
		/// </summary>
		public static readonly DataColumnDescriptor OwnerTableName =
			new DataColumnDescriptor("owner_table_name", SqlDbType.NVarChar, 128,
				0, string.Intern("Latin1_General_CI_AS"), "",
				DataColumnDescriptorOptions.Default);
		
		public static readonly DataColumnDescriptor Description =
			new DataColumnDescriptor("description", SqlDbType.NVarChar, 250,
				0, string.Intern("Latin1_General_CI_AS"), "",
				DataColumnDescriptorOptions.Default);
		
		public static readonly DataColumnDescriptor Chart =
			new DataColumnDescriptor("chart", SqlDbType.NVarChar, 1073741823,
				0, string.Intern("Latin1_General_CI_AS"), "",
				DataColumnDescriptorOptions.Default);
		
		public static readonly DataColumnDescriptor CustomChartTypeKey =
			new DataColumnDescriptor("custom_chart_type_KEY", SqlDbType.Int, 10,
				0, null, 1, DataColumnDescriptorOptions.Default);
		
		public static readonly DataColumnDescriptor Version =
			new DataColumnDescriptor("version", SqlDbType.NVarChar, 19,
				0, string.Intern("Latin1_General_CI_AS"), "",
				DataColumnDescriptorOptions.Default);

		public const string _TableName = "Custom_Chart";
		/// <summary>
		/// Must equal what DataSetTools.BuildRelationName returns for
		/// Custom_Chart.custom_chart_type_KEY and Custom_Chart_Type.custom_chart_type_KEY.
		/// Otherwise the first read of Instance throws, so renaming either table or key column
		/// means updating this constant too.
		/// </summary>
		public const string RelationToCustomChartType = "FK_Custom_Chart__Custom_Chart_Type";
		private static bool _performedSanityCheck;
		private static DataColumnDescriptorCollection _columnDescriptors;
		#endregion

		#region Constructor
		public static CustomChartEntity Instance {
			get {
				// The name check runs on the first read of Instance, not when the type is loaded.
				if (!_performedSanityCheck) {
					_performedSanityCheck = true;

					if (string.Compare(RelationToCustomChartType, DataSetTools.BuildRelationName(_TableName, CustomChartTypeKey,
						    CustomChartTypeEntity._TableName, CustomChartTypeEntity.CustomChartTypeKey),
						    StringComparison.Ordinal) != 0) {
						throw new InvalidOperationException("RelationToCustomChartType");
					}
				}

				return _instance;
			}
		}

		private CustomChartEntity() {
		}
		#endregion

		#region AddRelations
		/// <summary>
		/// Dynamically adds relations to the tables.
		/// </summary>
		/// <param name="ds">Intended to be strongly typed dataset.</param>
		public override void AddRelations(DataSet ds) {
			// The parent is Custom_Chart_Type keyed by its custom_chart_type_KEY, and the child is
			// this table's column of the same name.
			DataSetTools.AddRelation(ds,
				CustomChartTypeEntity._TableName, CustomChartTypeEntity.CustomChartTypeKey,
				_TableName, CustomChartTypeKey);
		} 
		#endregion

		public override string TableName {
			get { return _TableName; }
		}

		public override string PrimaryKeyName {
			// DataColumnDescriptor converts implicitly to string here, so the descriptor field
			// itself serves as the key name.
			get { return CustomChartKey; }
		}

		public override string ReadSource {
			get { return _TableName; }
		}

		public override bool HasIdentifier {
			get { return true; }
		}

		public override string IdentifierName {
			// Since HasIdentifier returns true, the description column is named as the identifier.
			get { return Description; }
		}

		public override DataColumnDescriptorCollection ColumnDescriptors {
			get {
				// Built on first read and held in a static field, so later reads return the same
				// collection of all eight descriptors.
				if (_columnDescriptors == null) {
					_columnDescriptors = new DataColumnDescriptorCollection(new[] {
						CreateChangesetKey, UpdateChangesetKey, CustomChartKey, OwnerTableName, Description, Chart, CustomChartTypeKey, Version
					});
				}
				return _columnDescriptors;
			}
		}

		/// <summary>
		/// Returns true, unlike the Custom_Chart_Type entity, which returns false.
		/// </summary>
		public override bool PersistChanges {
			get { return true; }
		}

		public override bool? PrimaryKeyAutoNumberOverride {
			get { return false; }
		}
	}
}
