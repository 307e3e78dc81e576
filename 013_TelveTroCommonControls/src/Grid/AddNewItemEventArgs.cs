using System;

namespace TelveTro.Common.Controls.Grid {
		/// <summary>
		/// Provides event data for the AddNewItem event of 
		/// CommonValueList and CommonValueComboBox
		/// </summary>
		public class AddNewItemEventArgs : EventArgs {
				/// <summary>
				/// The storage field for the NewItem property
				/// </summary>
				private readonly string _newItem;

				/// <summary>
				/// Creates and instance of this class. This is sent as the second
				/// parameter to the AddNewItem event.
				/// </summary>
				/// <param name="newItem">The storage field for the NewItem property</param>
				public AddNewItemEventArgs(string newItem) {
						// Stored as given; no null check, so NewItem may be null when the caller
						// passes null.
						_newItem = newItem;
				}

				/// <summary>
				/// Gets the value the user typed to add to the code table.
				/// </summary>
				public string NewItem {
						get {
								return _newItem;
						}
				}

				/// <summary>
				/// Gets or sets if the "NotAvailablePrompt" should not be shown
				/// when an invalid item is selected.
				/// </summary>
				public bool HideNotAvailablePrompt {
						// Defaults to false, so the prompt is shown unless a handler sets this to
						// true.
						get;
						set;
				}
		}
}
