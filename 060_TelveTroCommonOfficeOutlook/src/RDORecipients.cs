namespace TelveTro.Common.Office.Outlook {
	using System;

	/// <summary>Defines wrapper properties and methods from IRDO/"MAPI Object Wrapper Library" RDORecipients</summary>
	internal interface RDORecipients : System.IDisposable {
		/// <summary>Gets the number of recipients.</summary>
		int Count { get; }
		/// <summary>Returns the recipient at the one-based index.</summary>
		RDORecipient Item(object Index);
		/// <summary>Resolves every recipient, prompting owned by the given window where asked.</summary>
		bool ResolveAll(object ShowDialog, object ParentWndHandle);
	}
}
