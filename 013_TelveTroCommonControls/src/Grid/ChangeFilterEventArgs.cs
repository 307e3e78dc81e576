using System;

namespace TelveTro.Common.Controls.Grid {
		/// <summary>
		/// provides data for the ChangeFilter event of CommonValueList and 
		/// CommonValueComboBox
		/// </summary>
		public class ChangeFilterEventArgs : EventArgs {
				/// <summary>
				/// Read-only after construction, so a handler cannot redirect the filter change to
				/// another list.
				/// </summary>
				private readonly string _listName;

				/// <summary>
				/// Creates an instance of this object. This object is sent as the second
				/// parameter of the ChangeFilter event
				/// </summary>
				/// <param name="listName">The value that the user wants to change</param>
				public ChangeFilterEventArgs(string listName) {
						// Stored without validation; may be null or empty.
						_listName = listName;
				}

				/// <summary>
				/// The name of the code table to change the filter of
				/// </summary>
				public string ListName {
						get {
								return _listName;
						}
				}
		}
}
