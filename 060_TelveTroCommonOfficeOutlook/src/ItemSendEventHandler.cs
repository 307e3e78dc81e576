namespace TelveTro.Common.Office.Outlook {
  /// <summary>
  /// This delegate defines the signature of the handler method for the ApplicationEvents::ItemSend event.
  /// </summary>
  /// <param name="sender">The object raising the event.</param>
  /// <param name="e">The event args</param>
  public delegate void ItemSendEventHandler(object sender, ItemSendEventArgs e);
}
