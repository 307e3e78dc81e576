using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules {
	/// <seealso cref="TelveTro.PracticeSchema.TableModules.TableModuleBase" />
	public class StaffSecurityGroup : TableModuleBase {
		#region Class Fields
		/// <summary>
		/// The _ staff key column descriptor
		/// </summary>
		private static KeyColumnDescriptor _StaffKeyColumnDescriptor;
		/// <summary>
		/// The _ security group key column descriptor
		/// </summary>
		private static KeyColumnDescriptor _SecurityGroupKeyColumnDescriptor;
		/// <summary>
		/// The _column descriptors
		/// </summary>
		private static ColumnDescriptorCollection _columnDescriptors;
		#endregion

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="StaffSecurityGroup"/> class.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="dataService">The data service.</param>
		public StaffSecurityGroup(
			DataSet data
			, IDataService dataService)
			: base(data, "Staff_Security_Group", dataService) {
			// intentionally left blank
		}
		#endregion

		#region Properties
		/// <summary>
		/// Gets the staff key column descriptor.
		/// </summary>
		/// <value>The staff key column descriptor.</value>
		public static KeyColumnDescriptor StaffKeyColumnDescriptor {
			// Built on first access and kept in a static field, so every StaffSecurityGroup
			// instance shares this descriptor.
			get {
				return (_StaffKeyColumnDescriptor == null) ? _StaffKeyColumnDescriptor = new KeyColumnDescriptor(StaffSecurityGroupEntity.StaffKey, true, false, false, "Staff") : _StaffKeyColumnDescriptor;
			}
		}

		/// <summary>
		/// Gets the security group key column descriptor.
		/// </summary>
		/// <value>The security group key column descriptor.</value>
		public static KeyColumnDescriptor SecurityGroupKeyColumnDescriptor {
			get {
				// The security group key refers to the Security_Group table.
				return (_SecurityGroupKeyColumnDescriptor == null) ? _SecurityGroupKeyColumnDescriptor = new KeyColumnDescriptor(StaffSecurityGroupEntity.SecurityGroupKey, true, false, false, "Security_Group") : _SecurityGroupKeyColumnDescriptor;
			}
		}

		/// <summary>
		/// Gets the column descriptors.
		/// </summary>
		/// <value>The column descriptors.</value>
		public override ColumnDescriptorCollection ColumnDescriptors {
			get {
				// Only the two key columns are validated; any other decimal column falls back to
				// the full-range check in the base class.
				return (_columnDescriptors == null) ? _columnDescriptors = new ColumnDescriptorCollection(
							StaffKeyColumnDescriptor,
							SecurityGroupKeyColumnDescriptor) : _columnDescriptors;
			}
		}
		#endregion
	}
}
