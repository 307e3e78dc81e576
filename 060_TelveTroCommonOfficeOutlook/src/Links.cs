using System;

namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods for MSOutlook.Links</summary>
	public interface Links : Collection {
		#region Properties ( Public )

		/// <overloads>Gets the Link object at the specified index.</overloads>
		/// <summary>Gets the Link object at the specified index.</summary>
		/// <param name="Index">The index value.</param>
		/// <returns>An Outlook Link object.</returns>
		Link this[object Index] { get; }
		
		#endregion

		#region Public Methods

		/// <summary>
		/// Links another item to this item.
		/// </summary>
		Link Add(object Item);
		/// <summary>
		/// Index is a 1-based position or a name.
		/// </summary>
		void Remove(object Index);

		#endregion

	}

}
