namespace TelveTro.Common.Office.Outlook {
	using System.Runtime.CompilerServices;
	
	/// <summary>Defines wrapper properties and methods for MSOutlook.Attachments</summary>
	public interface Attachments : Common {
		/// <summary>
		/// Position and display name are untyped so they can be left out; the source is a path or
		/// an item depending on attachmentType.
		/// </summary>
		Attachment Add(object Source, OlAttachmentType attachmentType, object position, object displayname);
	}
}
