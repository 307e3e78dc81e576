namespace TelveTro.Common.Office.Outlook {
	using System;
	using System.Runtime.CompilerServices;

	/// <summary>Source interface (outgoing interface) for the Outlook.Items class.</summary>
	[ComEvents(typeof(ItemsEventSink), "00063077-0000-0000-C000-000000000046")]
	public interface ItemsEvents {
		/// <summary>Occurs when new item is added to the folder or the items collection.</summary>
		event ItemsEventHandler ItemAdd;
		/// <summary>Occurs when an item in the folder or in the items collection is changed.</summary>
		event ItemsEventHandler ItemChange;
		/// <summary>Occurs when the folder or items collection item is removed from the folder or items collection.</summary>
		event EventHandler ItemRemove;
	}
}
