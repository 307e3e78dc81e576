namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines constant values for MSOutlook.OlInspectorClose</summary>
	public enum OlInspectorClose {
		/// <summary>
		/// Save is 0, so a default value saves on close.
		/// </summary>
		olDiscard = 1,
		olPromptForSave = 2,
		olSave = 0
	}
}
