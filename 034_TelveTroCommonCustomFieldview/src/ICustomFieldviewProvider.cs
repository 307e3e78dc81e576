using System.Collections;
using System.Collections.Generic;

namespace TelveTro.Common.CustomFieldview
{
	/// <summary>Represents behaviour that is common to any
	/// <see cref="CustomFieldviewManager">CustomFieldviewManager</see>.</summary>
	public interface ICustomFieldviewProvider
	{
		#region List Manager

		/// <summary>Adds a value to an <see cref="IList"/>.</summary>
		/// <param name="listName">the name of the list</param>
		/// <param name="newValue">the new value</param>
		void Add(string listName, string newValue);

		/// <summary>Removes a value from an <see cref="IList"/>.</summary>
		/// <param name="listName">the name of the list</param>
		/// <param name="oldValue">the value to be removed</param>
		void Remove(string listName, string oldValue);

		/// <summary>Replaces a value in the list with a different value.</summary>
		/// <param name="listName">the name of the list</param>
		/// <param name="oldValue">the old value</param>
		/// <param name="newValue">the new value</param>
		void Replace(string listName, string oldValue, string newValue);

		/// <summary>Retrieves an array of values from an list.</summary>
		/// <param name="listName">the name of the list object to use</param>
		/// <returns>an array of strings (not null)</returns>
		string[] GetValues(string listName);

		#endregion
	}
}
