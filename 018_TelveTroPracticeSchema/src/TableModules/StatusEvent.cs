/*
 * Binds a table module to the Status_Event table and describes four columns: an event code, a
 * description, and two keys. The keys name Status_Event_Type and Integration_Application as the
 * tables they refer to. Each descriptor is built on the first read of its static property and
 * cached statically for every instance. ColumnDescriptors gathers them for the per-row validation
 * in TableModuleBase.
 */
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules {
	public class StatusEvent : TableModuleBase {
		#region Class Fields
		private static StringColumnDescriptor _StatusEventCodeColumnDescriptor;
		private static StringColumnDescriptor _DescriptionColumnDescriptor;
		private static KeyColumnDescriptor _StatusEventTypeKeyColumnDescriptor;
		private static KeyColumnDescriptor _IntegrationApplicationKeyColumnDescriptor;
		private static ColumnDescriptorCollection _columnDescriptors;
		#endregion

		#region Constructors
		public StatusEvent(DataSet data, IDataService dataService) : base(data, "Status_Event", dataService) {
			// intentionally left blank
		}
		#endregion

		#region Properties
		public static StringColumnDescriptor StatusEventCodeColumnDescriptor {
			get {
				// The code and the description share every descriptor argument except casing: the
				// code gets CharacterCasing.Upper and the description gets Normal.
				return (_StatusEventCodeColumnDescriptor == null) ? _StatusEventCodeColumnDescriptor = new StringColumnDescriptor(StatusEventEntity.StatusEventCode, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Upper) : _StatusEventCodeColumnDescriptor;
			}
		}

		public static StringColumnDescriptor DescriptionColumnDescriptor {
			get {
				return (_DescriptionColumnDescriptor == null) ? _DescriptionColumnDescriptor = new StringColumnDescriptor(StatusEventEntity.Description, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal) : _DescriptionColumnDescriptor;
			}
		}

		public static KeyColumnDescriptor StatusEventTypeKeyColumnDescriptor {
			get {
				// The two key descriptors pass the same flags and differ only in the table they
				// name.
				return (_StatusEventTypeKeyColumnDescriptor == null) ? _StatusEventTypeKeyColumnDescriptor = new KeyColumnDescriptor(StatusEventEntity.StatusEventTypeKey, false, false, true, "Status_Event_Type") : _StatusEventTypeKeyColumnDescriptor;
			}
		}

		public static KeyColumnDescriptor IntegrationApplicationKeyColumnDescriptor {
			get {
				return (_IntegrationApplicationKeyColumnDescriptor == null) ? _IntegrationApplicationKeyColumnDescriptor = new KeyColumnDescriptor(StatusEventEntity.IntegrationApplicationKey, false, false, true, "Integration_Application") : _IntegrationApplicationKeyColumnDescriptor;
			}
		}

		/// <summary>
		/// Gets the column descriptors.
		/// </summary>
		/// <value>The column descriptors.</value>
		public override ColumnDescriptorCollection ColumnDescriptors {
			get {
				// Only the columns listed here get this module's own descriptor checks. Any other
				// persisted decimal column of the table would fall to the full-range check in
				// TableModuleBase.
				return (_columnDescriptors == null) ? _columnDescriptors = new ColumnDescriptorCollection(
							StatusEventCodeColumnDescriptor,
							DescriptionColumnDescriptor,
							StatusEventTypeKeyColumnDescriptor,
							IntegrationApplicationKeyColumnDescriptor) : _columnDescriptors;
			}
		}
		#endregion
	}
}
