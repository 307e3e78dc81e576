namespace TelveTro.Common.Office.Outlook {
	/// <summary>This delegate defines the signature of the handler method for the ItemsEvents events.</summary>
	public delegate void ItemsEventHandler(object sender, ItemsEventArgs e);
}
