namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods for MSOutlook.Items</summary>
	public interface Items : Collection, ItemsEvents {
		#region Properties

		/// <summary>Returns an object representing an item in the collection.</summary>
		object this[object index] { get; }

		#endregion

		/// <summary>
		/// GetFirst and GetLast reset the shared cursor that GetNext advances; each returns null
		/// when there is nothing left.
		/// </summary>
		object GetFirst();
		/// <summary>
		/// Sort first for a defined last item.
		/// </summary>
		object GetLast();
		object GetNext();
		/// <summary>
		/// Filter uses the client's restriction syntax; FindNext continues from the last match and
		/// returns null when none is left.
		/// </summary>
		object Find(string Filter);
		object FindNext();

		/// <summary>Lets a Microsoft Outlook object return a new object by sorting.</summary>
		void Sort(string property, object descending);

		/// <summary>Determines whether an Items collection ccreated with GetTable includes all occurrences of recurring items or only the first recurrence</summary>
		bool IncludeRecurrences { get; set; }

		/// <summary>
		/// Loads only the listed comma-separated properties to speed up enumeration.
		/// </summary>
		void SetColumns(string columns);
		/// <summary>
		/// Returns a new filtered collection; this one is left unchanged.
		/// </summary>
		Items Restrict(string Filter);

		/// <summary>Creates and returns an item of the specified type.</summary>
		object Add(OlItemType type);
	}
}
