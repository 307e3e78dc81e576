namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods for MSOutlook.Folders</summary>
	public interface Folders : Collection {
		/// <summary>
		/// The index may be a 1-based position or a folder name.
		/// </summary>
		MAPIFolder this[object index] { get; }
		/// <summary>
		/// GetFirst resets the shared cursor that GetNext advances; both return null when no folder
		/// is left.
		/// </summary>
		MAPIFolder GetFirst();
		MAPIFolder GetNext();
		/// <summary>
		/// Type is untyped so it can be left out, giving the parent folder's default type.
		/// </summary>
		MAPIFolder Add(string Name, object Type);
	}
}
