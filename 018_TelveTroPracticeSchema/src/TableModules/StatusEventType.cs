/*
 * Binds a table module to the Status_Event_Type table, whose only described column is the
 * description. That descriptor is created on the first read of its static property and cached in a
 * static field shared by every instance. It is returned as a one-item ColumnDescriptors
 * collection, which TableModuleBase uses when it validates rows.
 */
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules {
	public class StatusEventType : TableModuleBase {
		#region Class Fields
		private static StringColumnDescriptor _DescriptionColumnDescriptor;
		private static ColumnDescriptorCollection _columnDescriptors;
		#endregion

		#region Constructors
		public StatusEventType(DataSet data, IDataService dataService) : base(data, "Status_Event_Type", dataService) {
			// intentionally left blank
		}
		#endregion

		#region Properties
		public static StringColumnDescriptor DescriptionColumnDescriptor {
			get {
				return (_DescriptionColumnDescriptor == null) ? _DescriptionColumnDescriptor = new StringColumnDescriptor(StatusEventTypeEntity.Description, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal) : _DescriptionColumnDescriptor;
			}
		}

		/// <summary>
		/// Gets the column descriptors.
		/// </summary>
		/// <value>The column descriptors.</value>
		public override ColumnDescriptorCollection ColumnDescriptors {
			get {
				return (_columnDescriptors == null) ? _columnDescriptors = new ColumnDescriptorCollection(
							DescriptionColumnDescriptor) : _columnDescriptors;
			}
		}
		#endregion
	}
}
