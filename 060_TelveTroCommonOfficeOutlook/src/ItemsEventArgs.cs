using System;

namespace TelveTro.Common.Office.Outlook {
	/// <summary>Carries the wrapped Outlook item of an Items event (ItemAdd, ItemChange).</summary>
	public class ItemsEventArgs : EventArgs {
		public ItemsEventArgs(object item) {
			Item = item;
		}

		/// <summary>The item that was added or changed, already wrapped.</summary>
		public object Item { get; }
	}
}
