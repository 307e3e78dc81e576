namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods of the security-free wrapper around an Outlook TaskItem</summary>
	[ComProgIdAttribute("TelveTro.CsSafeTaskItem")]
	internal interface SafeTaskItem : System.IDisposable {
		/// <summary>Gets or sets the Outlook item this wrapper reads.</summary>
		object Item { get; set; }
		/// <summary>Gets the plain text body.</summary>
		string Body { get; }
	}
}
