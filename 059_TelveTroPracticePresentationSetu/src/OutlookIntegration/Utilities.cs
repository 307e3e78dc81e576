using System;
using TelveTro.Practice.Presentation.Setup.OutlookIntegration.EmailSharing;
using TelveTro.Common.Office.Outlook;
using TelveTro.PracticeSchema;
using TelveTro.Common.DataService;
using System.Collections.Generic;

// The shared folder id is read from the Outlook_Index_Folder_Firm table

namespace TelveTro.Practice.Presentation.Setup.OutlookIntegration {
	/// <summary>
	/// Helpers for locating the firm's shared Outlook folder, from the stored index row and from a
	/// folder path string.
	/// </summary>
	public static class Utilities {
		/// <summary>
		/// Returns false when no Outlook_Index_Folder_Firm row exists or the store id for its store
		/// key cannot be resolved; the out values then keep null, null and -1 unless the row was
		/// found.
		/// </summary>
		public static bool GetCurrentSharedFolder(out string entryID, out string storeID, out int outlookStoreKey) {
			entryID = null;
            storeID = null;
            outlookStoreKey = -1;

			AddFolderDataSet sharedtDataSet = new AddFolderDataSet();
			ICommonDataAdapter folderAdapter = ServiceManager.CurrentDataService.CreateDataAdapter(sharedtDataSet, "Outlook_Index_Folder_Firm");
			folderAdapter.Fill(sharedtDataSet, new FieldReference("firm_KEY") > -1);

			// if we don't have any entries, return false to be caught in DataStore
			if (sharedtDataSet.Outlook_Index_Folder_Firm.Rows.Count == 0) {
				return false;				
			}

			// Retrieve the outlook_store_KEY, and pass it to OutlookUtilities
			AddFolderDataSet.Outlook_Index_Folder_FirmRow SharedFolderRow = sharedtDataSet.Outlook_Index_Folder_Firm[0];
            entryID = OutlookUtilities.ToString((byte[])SharedFolderRow["entry_id"]);
            outlookStoreKey = SharedFolderRow.outlook_store_KEY;
			int outlookStoreKeyFromIndexRow = (int)SharedFolderRow["outlook_store_KEY"];            

			if (!OutlookUtilities.TryGetOutlookStoreId(ServiceManager.CurrentDataService, outlookStoreKeyFromIndexRow, out storeID)) {
				return false;
			}

			return true;
		}

		/// <summary>
		/// Path is expected to begin with two separator characters, which are dropped
		/// unconditionally, so a path shorter than two characters throws from Remove.
		/// </summary>
		public static MAPIFolder FindFolder(NameSpace nameSpace, string folderPath) {
			if (folderPath == null) {
				throw new ArgumentNullException("folderPath");
			}
			if (folderPath.Length == 0) {
				throw new ArgumentOutOfRangeException("folderPath", "Parameter must not be of length 0.");
			}
			
			// strip "\\", "//", and replace any forward with backslashes
			folderPath = folderPath.Remove(0,2);
			folderPath = folderPath.Replace('/', '\\');

			// split the (whole) folder path in a list of single folders
			string[] path;
			path = folderPath.Split('\\');

			// Outlook collections are 1-based, so the loop below runs from 1 to Count inclusive.
			if (nameSpace.Folders.Count == 0) return null;

			// index number 1 on the Outlook side, go through the whole list and find the topmost MAPIFolder (string path[0])
			Folders folders = nameSpace.Folders;
			MAPIFolder folder = null;
			bool Found = false;
			for (int i=1; i<=folders.Count; i++) {
				folder = folders[i];

				if (path[0] == folder.Name) {
					Found = true;
					break;
				}
			}

			// If not anywhere among the "root folders", return null and let CS_Shared handles creation of new folder
			if (!Found) return null;

			// parent folders match
			string outlookFolderPath = folder.FullFolderPath; // returns for example "\\\\Mailbox/Inbox/newfolderparent"
			// The root folder alone matches the whole path when the path names no subfolder.
			if (folderPath == outlookFolderPath.Remove(0,2)) return folder; // clip away the first 2 "\" forming the folder path
					
			// Walks the remaining path segments; on a missing segment, or when a folder has no
			// subfolders, the result is null.
			for(int j=1; j< path.Length; j++) {
				// if there are no subfolders insight the OlDefaultfolder named and they are a part of path, return null and let CS_Shared handles creation of new folder
				if (folder.Folders.Count == 0) return null;

				folder = folder.Folders[path[j]];
                if (folder == null) break;
			}

			return folder; // returns appropriate folder 
		}
	}
}
