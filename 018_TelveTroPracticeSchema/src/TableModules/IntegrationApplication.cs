namespace TelveTro.PracticeSchema.TableModules {
	using System.Data;

	/// <summary>
	/// Integration Application Table Module
	/// </summary>
	public class IntegrationApplication : TableModuleBase {
		/// <summary>
		/// Data Set and Data Service Constructor
		/// </summary>
		/// <param name="data">Data Set</param>
		/// <param name="dataService">Data Service</param>
		public IntegrationApplication(DataSet data, IDataService dataService) : base(data,
			"Integration_Application", dataService) {
		}

		/// <summary>
		/// Shared by all instances. The fifth argument is false here, while most other
		/// General-style string columns pass true.
		/// </summary>
		private static StringColumnDescriptor _descriptionColumnDescriptor;
		/// <summary>
		/// Description Column Descriptor
		/// </summary>
		public static StringColumnDescriptor DescriptionColumnDescriptor {
			get {
				if (_descriptionColumnDescriptor == null) {
					// The casing is Normal, so the description keeps the casing it was entered
					// with.
					_descriptionColumnDescriptor = new StringColumnDescriptor(
						IntegrationApplicationEntity.Description, false, false, 0, false,
						StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}

				return _descriptionColumnDescriptor;
			}
		}

		private static ColumnDescriptorCollection _columnDescriptors;
		/// <summary>
		/// Integration Application Column Descriptors
		/// </summary>
		public override ColumnDescriptorCollection ColumnDescriptors {
			get {
				if (_columnDescriptors == null) {
					// Description is the only column this module lists.
					_columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[] {
						DescriptionColumnDescriptor
					});
				}

				return _columnDescriptors;
			}
		}
	}
}
