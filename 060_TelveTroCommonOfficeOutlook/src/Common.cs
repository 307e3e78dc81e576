namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods for MSOutlook objects.</summary>
	public interface Common : System.IDisposable {
		/// <summary>Returns the object that is the parent (or container) for the current object.</summary>
		object Parent { get; }
		/// <summary>Returns the object type.</summary>
		OlObjectClass Class { get; }
	}
}
