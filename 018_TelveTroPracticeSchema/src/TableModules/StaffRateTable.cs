/*
 * Binds a table module to the Staff_Rate_Table table and describes its staff key, effective date
 * and hourly cost columns for validation. Each descriptor is created on the first read of its
 * static property and cached in a static field that all instances share. ColumnDescriptors
 * collects the three for the validation pass in TableModuleBase.
 */
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules {
	public class StaffRateTable : TableModuleBase {
		#region Class Fields
		private static KeyColumnDescriptor _StaffKeyColumnDescriptor;
		private static DateTimeColumnDescriptor _EffectiveDateColumnDescriptor;
		private static DecimalColumnDescriptor _HourlyCostColumnDescriptor;
		private static ColumnDescriptorCollection _columnDescriptors;
		#endregion

		#region Constructors
		public StaffRateTable(DataSet data, IDataService dataService) : base(data, "Staff_Rate_Table", dataService) {
			// intentionally left blank
		}
		#endregion

		#region Properties
		public static KeyColumnDescriptor StaffKeyColumnDescriptor {
			get {
				return (_StaffKeyColumnDescriptor == null) ? _StaffKeyColumnDescriptor = new KeyColumnDescriptor(StaffRateTableEntity.StaffKey, true, false, false, "Staff") : _StaffKeyColumnDescriptor;
			}
		}

		public static DateTimeColumnDescriptor EffectiveDateColumnDescriptor {
			get {
				return (_EffectiveDateColumnDescriptor == null) ? _EffectiveDateColumnDescriptor = new DateTimeColumnDescriptor(StaffRateTableEntity.EffectiveDate, true, false) : _EffectiveDateColumnDescriptor;
			}
		}

		public static DecimalColumnDescriptor HourlyCostColumnDescriptor {
			get {
				// The fourth and fifth arguments give the allowed range, as in the full-range
				// fallback in TableModuleBase. An hourly cost is therefore checked against 0
				// through 922337203685477.5807 instead of the whole decimal range, and this column
				// is kept out of that fallback.
				return (_HourlyCostColumnDescriptor == null) ? _HourlyCostColumnDescriptor = new DecimalColumnDescriptor(StaffRateTableEntity.HourlyCost, false, false, 0, 922337203685477.5807m, false) : _HourlyCostColumnDescriptor;
			}
		}

		/// <summary>
		/// Gets the column descriptors.
		/// </summary>
		/// <value>The column descriptors.</value>
		public override ColumnDescriptorCollection ColumnDescriptors {
			get {
				return (_columnDescriptors == null) ? _columnDescriptors = new ColumnDescriptorCollection(
							StaffKeyColumnDescriptor,
							EffectiveDateColumnDescriptor,
							HourlyCostColumnDescriptor) : _columnDescriptors;
			}
		}
		#endregion
	}
}
