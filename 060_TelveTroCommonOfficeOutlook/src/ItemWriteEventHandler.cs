namespace TelveTro.Common.Office.Outlook {
	/// <summary>This delegate defines the signature of the handler method for the Write event.</summary>
	public delegate void ItemWriteEventHandler(object sender, ref bool cancel);
}
