/*
 * Binds a table module to the Staff_Locator table of a DataSet, describes four of its columns for
 * validation, and adds new rows stamped with the current UTC time. Each column descriptor is built
 * on the first read of its static property and cached in a static field, so every instance shares
 * the same objects. ColumnDescriptors gathers them into the collection that TableModuleBase walks
 * when it validates a row. The two key columns name Staff and Staff_Locator_Status as the tables
 * they refer to.
 */
using System;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules {
	public class StaffLocator : TableModuleBase {
		#region Class Fields
		private static KeyColumnDescriptor _staffKeyColumnDescriptor;
		private static KeyColumnDescriptor _staffLocatorStatusKeyColumnDescriptor;
		private static DateTimeColumnDescriptor _returningUtcColumnDescriptor;
		private static StringColumnDescriptor _commentsColumnDescriptor;
		private static ColumnDescriptorCollection _columnDescriptors;
		#endregion

		#region Constructors
		public StaffLocator(DataSet data, IDataService dataService) : base(data, "Staff_Locator", dataService) {
			// intentionally left blank
		}
		#endregion

		#region Properties
		public static KeyColumnDescriptor StaffKeyColumnDescriptor {
			get {
				if(_staffKeyColumnDescriptor == null) {
					_staffKeyColumnDescriptor = new KeyColumnDescriptor(StaffLocatorEntity.StaffKey
						, false, false, true, "Staff");
				}
				return _staffKeyColumnDescriptor;
			}
		}

		public static KeyColumnDescriptor StaffLocatorStatusKeyColumnDescriptor {
			get {
				if(_staffLocatorStatusKeyColumnDescriptor == null) {
					_staffLocatorStatusKeyColumnDescriptor = new KeyColumnDescriptor(StaffLocatorEntity.StaffLocatorStatusKey
						, false, false, true, "Staff_Locator_Status");
				}
				return _staffLocatorStatusKeyColumnDescriptor;
			}
		}

		public static DateTimeColumnDescriptor ReturningUtcColumnDescriptor {
			get {
				if(_returningUtcColumnDescriptor == null) {
					_returningUtcColumnDescriptor = new DateTimeColumnDescriptor(StaffLocatorEntity.ReturningUtc
						, false, false);
				}
				return _returningUtcColumnDescriptor;
			}
		}

		public static StringColumnDescriptor CommentsColumnDescriptor {
			get {
				if(_commentsColumnDescriptor == null) {
					_commentsColumnDescriptor = new StringColumnDescriptor(StaffLocatorEntity.Comments
						, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
				}
				return _commentsColumnDescriptor;
			}
		}

		/// <summary>
		/// Gets the column descriptors.
		/// </summary>
		/// <value>The column descriptors.</value>
		public override ColumnDescriptorCollection ColumnDescriptors {
			get {
				if(_columnDescriptors == null) {
					// Reading the four static properties here also creates any descriptor not yet
					// built, so the first read of this collection may build all of them at once.
					_columnDescriptors = new ColumnDescriptorCollection(
							StaffKeyColumnDescriptor,
							StaffLocatorStatusKeyColumnDescriptor,
							ReturningUtcColumnDescriptor,
							CommentsColumnDescriptor);
				}
				return _columnDescriptors;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// Creates a row for the given staff key and sets ReturningUtc to the current UTC time
		/// passed through DateTimeTools.TruncateToMinute. The row is added to Table before it is
		/// returned, so the caller gets a row already in the table in the Added state. The status
		/// key and comments keep whatever defaults the table's columns carry.
		/// </summary>
		public DataRow CreateStaffLocator(int staffKey) {

			var row = Table.NewRow();
			row[StaffLocatorEntity.StaffKey] = staffKey;
			row[StaffLocatorEntity.ReturningUtc] = DateTimeTools.TruncateToMinute(DateTime.UtcNow);

			Table.Rows.Add(row);
			return row;
		}
		#endregion
	}
}
