using System;

namespace TelveTro.Common.Controls.Grid {
		/// <summary>
		/// Provides event data for the ItemAdded event of 
		/// CommonValueList and CommonValueComboBox
		/// </summary>
		public class ItemAddedEventArgs : EventArgs {
				/// <summary>
				/// The storage field for the TableName property
				/// </summary>
				private readonly string _tableName;

				/// <summary>
				/// The storage field for the IdentifierName propery
				/// </summary>
				private readonly string _identifierName;

				/// <summary>
				/// The storage field for the NewItem property
				/// </summary>
				private readonly string _newItem;

				/// <summary>
				/// The storage field for the CurrentValue property
				/// </summary>
				private readonly object _currentValue;

				/// <summary>
				/// Creates a new class instance of this class. This object is sent as
				/// the second parameter of the ItemAdd event.
				/// </summary>
				/// <param name="tableName">The storage for the TableName property</param>
				/// <param name="identifierName">The storage for the IdentifierName property</param>
				/// <param name="newItem">The storage for the NewItem property</param>
				/// <param name="currentValue">The storage for the CurrentValue property</param>
				public ItemAddedEventArgs(string tableName, string identifierName,
																	string newItem, object currentValue) {
						// All four values are fixed at construction; only ContinueWithUpdateMethod
						// can change afterwards.
						_tableName = tableName;
						_identifierName = identifierName;
						_newItem = newItem;
						_currentValue = currentValue;
						// Starts true so handlers that ignore this flag keep the normal update
						// path; a handler must set false explicitly to skip it.
						ContinueWithUpdateMethod = true;
				}

				/// <summary>
				/// The name of the codetable where the item was added to.
				/// </summary>
				public string TableName {
						get {
								return _tableName;
						}
				}

				/// <summary>
				/// Gets the name of the identifier that was added to the codetable.
				/// </summary>
				public string IdentifierName {
						get {
								return _identifierName;
						}
				}

				/// <summary>
				/// Gets the value that the user typed to add to the codetable.
				/// </summary>
				public string NewItem {
						get {
								return _newItem;
						}
				}

				/// <summary>
				/// Gets the value of the control when the new item was added. This is
				/// usually the previously selected item.
				/// </summary>
				public Object CurrentValue {
						// May be null when the control had no value; it is stored without any
						// check or copy of the reference.
						get {
								return _currentValue;
						}
				}

				/// <summary>
				/// This value is usually true. This flag should be set to false to not
				/// call ValueList_PropertyChanged. This is usually the result of the
				/// valuelist not being bound to a dataobject.
				/// </summary>
				public Boolean ContinueWithUpdateMethod {
						// Handlers share this one instance, so the last handler to assign it
						// decides the outcome.
						get;
						set;
				}
		}
}
