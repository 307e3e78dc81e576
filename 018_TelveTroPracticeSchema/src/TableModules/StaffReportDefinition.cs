/*
 * Binds a table module to the Staff_Report_Definition table and describes its staff key, report
 * definition key and default options columns. The descriptors are built lazily in static
 * properties and shared by all instances. ColumnDescriptors hands all three to the row validation
 * in TableModuleBase.
 */
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules {
	public class StaffReportDefinition : TableModuleBase {
		#region Class Fields
		private static KeyColumnDescriptor _StaffKeyColumnDescriptor;
		private static KeyColumnDescriptor _ReportDefinitionKeyColumnDescriptor;
		private static StringColumnDescriptor _DefaultOptionsColumnDescriptor;
		private static ColumnDescriptorCollection _ColumnDescriptors;
		#endregion

		#region Constructors
		public StaffReportDefinition(DataSet data, IDataService dataService) : base(data, "Staff_Report_Definition", dataService) {
			// intentionally left blank
		}
		#endregion

		#region Properties
		public static KeyColumnDescriptor StaffKeyColumnDescriptor {
			get {
				// The staff key is described as referring to Staff.
				return (_StaffKeyColumnDescriptor == null) ? _StaffKeyColumnDescriptor = new KeyColumnDescriptor(StaffReportDefinitionEntity.StaffKey, true, false, true, "Staff") : _StaffKeyColumnDescriptor;
			}
		}

		public static KeyColumnDescriptor ReportDefinitionKeyColumnDescriptor {
			get {
				// The report definition key names Report_Profile, not Report_Definition, as the
				// table it refers to. Whatever KeyColumnDescriptor does with that name therefore
				// acts on Report_Profile.
				return (_ReportDefinitionKeyColumnDescriptor == null) ? _ReportDefinitionKeyColumnDescriptor = new KeyColumnDescriptor(StaffReportDefinitionEntity.ReportDefinitionKey, true, false, true, "Report_Profile") : _ReportDefinitionKeyColumnDescriptor;
			}
		}

		public static StringColumnDescriptor DefaultOptionsColumnDescriptor {
			get {
				return (_DefaultOptionsColumnDescriptor == null) ? _DefaultOptionsColumnDescriptor = new StringColumnDescriptor(StaffReportDefinitionEntity.DefaultOptions, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal) : _DefaultOptionsColumnDescriptor;
			}
		}

		/// <summary>
		/// Gets the column descriptors.
		/// </summary>
		/// <value>The column descriptors.</value>
		public override ColumnDescriptorCollection ColumnDescriptors {
			get {
				// The collection is built once on first read and kept in a static field, so later
				// reads return the same object for the life of the process.
				return (_ColumnDescriptors == null) ? _ColumnDescriptors = new ColumnDescriptorCollection(
							StaffKeyColumnDescriptor,
							ReportDefinitionKeyColumnDescriptor,
							DefaultOptionsColumnDescriptor) : _ColumnDescriptors;
			}
		}
		#endregion
	}
}
