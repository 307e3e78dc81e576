namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods for MSOutlook.Explorer</summary>
	internal interface Explorer : Common {
		/// <summary>Gets the caption of an explorer.</summary>
		string Caption { get; }
		/// <summary>Returns or sets the folder displayed in the explorer.</summary>
		MAPIFolder CurrentFolder { get; set; }
		/// <summary>
		/// Closes this explorer window.
		/// </summary>
		void Close();
		/// <summary>
		/// Shows the explorer window.
		/// </summary>
		void Display();
		/// <summary>
		/// Brings the explorer to the front and gives it focus.
		/// </summary>
		void Activate();
	}
}
