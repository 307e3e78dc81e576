namespace TelveTro.PracticeSchema.TableModules {
	using System.Data;

	/// <summary>
	/// Firm Dates Table Module
	/// </summary>
	public class FirmDate : TableModuleBase {
		/// <summary>
		/// Data Set and Data Service Constructor
		/// </summary>
		/// <param name="data">Data Set</param>
		/// <param name="dataService">Data Service</param>
		public FirmDate(DataSet data, IDataService dataService) : base(data, "Firm_Date", dataService) {
		}

		/// <summary>
		/// Shared by every FirmDate instance once it has been created on first access.
		/// </summary>
		private static IntegerColumnDescriptor _firmDateTypeColumnDescriptor;
		/// <summary>
		/// Firm Date Type Column Descriptor
		/// </summary>
		public static IntegerColumnDescriptor FirmDateTypeColumnDescriptor {
			get {
				if (_firmDateTypeColumnDescriptor == null) {
					// The last two arguments, 1 and 3, bound the type key. A value of 0 or 4 falls
					// outside that range.
					_firmDateTypeColumnDescriptor = new IntegerColumnDescriptor(
						FirmDateEntity.FirmDateTypeKey, false, false, 1, 3);
				}

				return _firmDateTypeColumnDescriptor;
			}
		}

		private static DateTimeColumnDescriptor _endingDateColumnDescriptor;
		/// <summary>
		/// Ending Date Column Descriptor
		/// </summary>
		public static DateTimeColumnDescriptor EndingDateColumnDescriptor {
			get {
				if (_endingDateColumnDescriptor == null) {
					// The two flags here are true, false, unlike the false, false used for the
					// type column.
					_endingDateColumnDescriptor = new DateTimeColumnDescriptor(FirmDateEntity.EndingDate,
						true, false);
				}

				return _endingDateColumnDescriptor;
			}
		}

		private static ColumnDescriptorCollection _columnDescriptors;
		/// <summary>
		/// Firm Date Column Descriptors
		/// </summary>
		public override ColumnDescriptorCollection ColumnDescriptors {
			get {
				if (_columnDescriptors == null) {
					// The table is described by the type and ending date columns only.
					_columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[] {
						              FirmDateTypeColumnDescriptor,
						              EndingDateColumnDescriptor
					              });
				}

				return _columnDescriptors;
			}
		}
	}
}
