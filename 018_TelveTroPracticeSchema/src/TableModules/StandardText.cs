/*
 * Binds a table module to the Standard_Text table and describes its identifier and long
 * description columns for validation. Both descriptors are created on the first read of their
 * static properties and cached in static fields shared by every instance. ColumnDescriptors
 * returns them together.
 */
using System.Data;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.TableModules {
	public class StandardText : TableModuleBase {
		#region Class Fields
		private static StringColumnDescriptor _standardTextIdColumnDescriptor;
		private static StringColumnDescriptor _longDescriptionColumnDescriptor;
		private static ColumnDescriptorCollection _columnDescriptors;
		#endregion

		#region Constructors
		public StandardText(DataSet data, IDataService dataService) : base(data, "Standard_Text", dataService) {
			// intentionally left blank
		}
		#endregion

		#region Properties
		public static StringColumnDescriptor StandardTextIdColumnDescriptor {
			get {
				// Unlike the long description, the identifier descriptor gets the AlphaNumeric
				// style and upper character casing. It also passes true, true and 1 where the
				// description passes false, false and 0.
				return (_standardTextIdColumnDescriptor == null) ? _standardTextIdColumnDescriptor = new StringColumnDescriptor(StandardTextEntity.StandardTextId, true, true, 1, false, StringColumnDescriptor.Style.AlphaNumeric, CharacterCasing.Upper) : _standardTextIdColumnDescriptor;
			}
		}

		public static StringColumnDescriptor LongDescriptionColumnDescriptor {
			get {
				return (_longDescriptionColumnDescriptor == null) ? _longDescriptionColumnDescriptor = new StringColumnDescriptor(StandardTextEntity.LongDescription, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal) : _longDescriptionColumnDescriptor;
			}
		}

		/// <summary>
		/// Gets the column descriptors.
		/// </summary>
		/// <value>The column descriptors.</value>
		public override ColumnDescriptorCollection ColumnDescriptors {
			get {
				return (_columnDescriptors == null) ? _columnDescriptors = new ColumnDescriptorCollection(
							StandardTextIdColumnDescriptor,
							LongDescriptionColumnDescriptor) : _columnDescriptors;
			}
		}
		#endregion
	}
}
