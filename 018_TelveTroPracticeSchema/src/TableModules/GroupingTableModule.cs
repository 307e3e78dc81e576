namespace TelveTro.PracticeSchema.TableModules {
	using System.Data;

	/// <summary>
	/// Grouping Table Module
	/// </summary>
	public class GroupingTableModule : DescriptionTableModule {
		/// <summary>
		/// Data Set and Data Service Constructor
		/// </summary>
		/// <param name="data">Data Set</param>
		/// <param name="tableName">Table Name</param>
		/// <param name="dataService">Data Service</param>
		public GroupingTableModule(DataSet data, string tableName, IDataService dataService) :
			base(data, tableName, dataService) {
		}

		/// <summary>
		/// This field is per instance, not static. The descriptor is built from the instance's
		/// BaseEntity, so each grouping table keeps its own.
		/// </summary>
		private StringColumnDescriptor _IdColumnDescriptor;
		/// <summary>
		/// Key Column Descriptor
		/// </summary>
		public StringColumnDescriptor IdColumnDescriptor {
			get {
				if (_IdColumnDescriptor == null) {
					// The identifier is alphanumeric and forced to upper case. Its flags are true,
					// true, 1, false, unlike the 0, true used by the free-text columns elsewhere.
					_IdColumnDescriptor = new StringColumnDescriptor(
						BaseEntity.ColumnDescriptors[BaseEntity.IdentifierName], true, true, 1, false,
						StringColumnDescriptor.Style.AlphaNumeric, CharacterCasing.Upper);
				}

				return _IdColumnDescriptor;
			}
		}

		/// <summary>
		/// Also per instance, because it contains the per-instance identifier descriptor.
		/// </summary>
		private ColumnDescriptorCollection _columnDescriptors;
		/// <summary>
		/// Grouping Column Descriptors
		/// </summary>
		public override ColumnDescriptorCollection ColumnDescriptors {
			get {
				if (_columnDescriptors == null) {
					// DescriptionColumnDescriptor is inherited from DescriptionTableModule. The
					// grouping table adds only the upper-case ID in front of it.
					_columnDescriptors =
						new ColumnDescriptorCollection(new IColumnDescriptor[] { IdColumnDescriptor,
							DescriptionColumnDescriptor });
				}

				return _columnDescriptors;
			}
		}
	}
}
