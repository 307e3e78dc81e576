namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines constant values for MSOutlook.OlEditorType</summary>
	internal enum OlEditorType
	{
		/// <summary>
		/// Values start at 1; 0 is not defined.
		/// </summary>
		olEditorHTML = 2,
		olEditorRTF = 3,
		olEditorText = 1,
		olEditorWord = 4
	}
}
