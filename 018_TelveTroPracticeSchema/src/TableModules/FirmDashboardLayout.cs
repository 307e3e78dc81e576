namespace TelveTro.PracticeSchema.TableModules {
	using System.Data;

	/// <summary>
	/// Firm Dashboard Layout Table Module
	/// </summary>
	public class FirmDashboardLayout : TableModuleBase {
		/// <summary>
		/// Data Set and Data Service Constructor
		/// </summary>
		/// <param name="data">Data Set</param>
		/// <param name="dataService">Data Service</param>
		public FirmDashboardLayout(DataSet data, IDataService dataService) :
			base(data, "Firm_Dashboard_Layout", dataService) {
		}

		/// <summary>
		/// Created on first read and then cached in a static field, so every FirmDashboardLayout
		/// instance shares the same descriptor object.
		/// </summary>
		private static KeyColumnDescriptor _firmKeyColumnDescriptor;
		/// <summary>
		/// Firm Foreign Key Column Descriptor
		/// </summary>
		public static KeyColumnDescriptor FirmKeyColumnDescriptor {
			get {
				if (_firmKeyColumnDescriptor == null) {
					// The three flags are passed as true, false, false for all three foreign keys
					// in this table. The last argument names the table the key refers to.
					_firmKeyColumnDescriptor = new KeyColumnDescriptor(
						FirmDashboardLayoutEntity.FirmKey, true, false, false, "Firm");
				}

				return _firmKeyColumnDescriptor;
			}
		}

		/// <summary>
		/// Cached statically like the firm key. It refers to the Dashboard_Layout_Type table.
		/// </summary>
		private static KeyColumnDescriptor _dashboardLayoutTypeKeyColumnDescriptor;
		/// <summary>
		/// Dashboard Layout TypeForeign Key Column Descriptor
		/// </summary>
		public static KeyColumnDescriptor DashboardLayoutTypeKeyColumnDescriptor {
			get {
				if (_dashboardLayoutTypeKeyColumnDescriptor == null) {
					_dashboardLayoutTypeKeyColumnDescriptor = new KeyColumnDescriptor(
						FirmDashboardLayoutEntity.DashboardLayoutTypeKey, true, false, false,
						"Dashboard_Layout_Type");
				}

				return _dashboardLayoutTypeKeyColumnDescriptor;
			}
		}

		/// <summary>
		/// Refers to the Dashboard_Layout table and uses the same flags as the other two keys.
		/// </summary>
		private static KeyColumnDescriptor _dashboardLayoutKeyColumnDescriptor;
		/// <summary>
		/// Dashboard Layout Foreign Key Column Descriptor
		/// </summary>
		public static KeyColumnDescriptor DashboardLayoutKeyColumnDescriptor {
			get {
				if (_dashboardLayoutKeyColumnDescriptor == null) {
					_dashboardLayoutKeyColumnDescriptor = new KeyColumnDescriptor(
						FirmDashboardLayoutEntity.DashboardLayoutKey, true, false, false,
						"Dashboard_Layout");
				}

				return _dashboardLayoutKeyColumnDescriptor;
			}
		}

		/// <summary>
		/// Static, so the collection is built once and shared by all instances. Changes to it are
		/// seen by every FirmDashboardLayout.
		/// </summary>
		private static ColumnDescriptorCollection _columnDescriptors;
		/// <summary>
		/// Firm Dashboard Layout Column Descriptors
		/// </summary>
		public override ColumnDescriptorCollection ColumnDescriptors {
			get {
				if (_columnDescriptors == null) {
					// The table consists only of these three keys. A key left out of this array is
					// not part of the module's column set, even if its static property still
					// exists.
					_columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[] {
						              FirmKeyColumnDescriptor,
						              DashboardLayoutTypeKeyColumnDescriptor,
						              DashboardLayoutKeyColumnDescriptor
					              });
				}

				return _columnDescriptors;
			}
		}
	}
}
