using System;

namespace TelveTro.Common.Office.Outlook {
	/// <summary>Defines wrapper properties and methods for MSOutlook.MAPIFolder</summary>
	public interface MAPIFolder : Common {
		/// <summary>Folders of the folder.</summary>
		Folders Folders { get; }
		/// <summary>Items of the folder.</summary>
		Items Items { get; }

		/// <summary>Gets the default item type for a folder.</summary>
		OlItemType DefaultItemType { get; }
		/// <summary>Returns a folder's fully qualified name, which indicates the path from the top of the folder hierarchy to the folder.</summary>
		string FullFolderPath { get; }
		/// <summary>Returns this folder name.</summary>
		string Name { get; }
		/// <summary>Returns the Store property of a MAPIFolder object, which uniquely identifies a message store.</summary>
		string StoreID { get; }
		/// <summary>The String property of a MAPIFolder object, which uniquely identifies the folder within the message store.</summary>
		string EntryID { get; }
		/// <summary>Displays the selected folder in a new folder view window.</summary>
		void Display();
	}
}
