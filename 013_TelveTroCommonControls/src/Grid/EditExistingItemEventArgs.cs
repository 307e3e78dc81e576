using System;

namespace TelveTro.Common.Controls.Grid {
		/// <summary>
		/// Provides event data for the EditExistingItem event of
		/// CommonValueList and CommonValueComboBox
		/// </summary>
		public class EditExistingItemEventArgs : EventArgs {
				/// <summary>
				/// Held as object so any value type or reference can be carried; value types arrive
				/// boxed.
				/// </summary>
				private readonly object _itemValue;

				/// <summary>
				/// Creates a new instance of this class. This object is sent as the second
				/// parameter of the EditExistingItem event
				/// </summary>
				/// <param name="itemValue">The value that was passed into the first 
				/// constructor of the valuelist or valuecombobox</param>
				public EditExistingItemEventArgs(object itemValue) {
						// No null check; ItemValue returns whatever was passed, null included.
						_itemValue = itemValue;
				}

				/// <summary>
				/// Gets the value that was passed into the first constructor of the
				/// valuelist or valuecombbox
				/// </summary>
				public object ItemValue {
						get {
								return _itemValue;
						}
				}
		}
}
