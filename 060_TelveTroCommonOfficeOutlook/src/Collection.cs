namespace TelveTro.Common.Office.Outlook {
	using System.Collections;
	using System.Runtime.CompilerServices;

	/// <summary>Defines wrapper properties and methods for MSOutlook.Collection</summary>
	public interface Collection : Common, IEnumerable {
		/// <summary>Gets the number of objects in the Collection object.</summary>
		int Count { get; }
		/// <summary>Deletes an object from a collection.</summary>
		void Remove(int index);
	}
}
