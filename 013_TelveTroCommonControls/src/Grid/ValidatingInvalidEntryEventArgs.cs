using System.ComponentModel;

namespace TelveTro.Common.Controls.Grid {
		/// <summary>
		/// Provides event data for the ValidatingInvalidEntry event of 
		/// CommonValueList and CommonValueComboBox
		/// </summary>
		public class ValidatingInvalidEntryEventArgs : CancelEventArgs {
				/// <summary>
				/// The storage field for the InvalidItem property
				/// </summary>
				private readonly string _invalidItem;

				/// <summary>
				/// Creiates an instance of this object. This object is passed as the
				/// second parameter of the ValidatingInvalidEntryEventArgs event.
				/// </summary>
				/// <param name="invalidItem">The storage field for the 
				/// InvalidItem property</param>
				public ValidatingInvalidEntryEventArgs(string invalidItem) {
						// Stored as typed, unvalidated and possibly null; handlers get the raw
						// entry.
						_invalidItem = invalidItem;
				}

				/// <summary>
				/// Gets the value of the invalid item typed into the control.
				/// </summary>
				public string InvalidItem {
						get {
								return _invalidItem;
						}
				}

				/// <summary>
				/// Gets or sets a value that will display as the control
				/// text if the invalid item is not continued with.
				/// </summary>
				public object ValidValue {
						// Only meaningful when the invalid entry is not kept; defaults to null if
						// no handler sets it.
						get;
						set;
				}

				/// <summary>
				/// Gets or sets a value indicating if "Handled = false" or not. A
				/// value of false indicates that the valuelist or valuecombobox will
				/// cancel the ValidatingInvalidEntry event and not move forward with
				/// the default behaviour of the event.
				/// </summary>
				public bool Handled {
						// Separate from the inherited Cancel flag; both default to false, so a
						// handler must set whichever the control reads.
						get;
						set;
				}
		}
}
