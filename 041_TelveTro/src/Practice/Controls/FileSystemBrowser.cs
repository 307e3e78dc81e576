/*
 * Wraps the shell's browse-for-folder dialog as a component and can limit the files it lists to
 * chosen extensions. ShowDialog builds a BrowseInfo from the option bits and the title, calls
 * SHBrowseForFolder, and turns the returned item list into the path kept in DirectoryPath. While
 * the dialog is open, the shell calls BrowseInfoCallback. On the IUnknown message the callback
 * hands the FileExtensionFolderFilter to the dialog's filter site; on initialization it records
 * the window handle and preselects InitialFolderPath. The filter then answers ShouldShow for each
 * item by looking up the item's upper-cased extension in its set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace TelveTro.Practice.Controls
{
	#region Constants

	public static class FileSystemBrowserConstant
	{
		public const Int32 MAX_PATH = 260;
		public const Int32 S_OK = 0;
		public const Int32 S_FALSE = 1;

		/// <summary>
		/// Resolved once from the filter-site GUID, so the callback can wrap the raw COM pointer it
		/// receives as a typed IFolderFilterSite object.
		/// </summary>
		public static readonly Type IFolderFilterSiteType = Type.GetTypeFromCLSID(new Guid(ComGuid.IFolderFilterSite));

		/// <summary>
		/// BROWSEINFO's flags (UINT). http://msdn.microsoft.com/en-us/library/bb773205(v=VS.85).aspx 
		/// </summary>
		/// <remarks>[Flags]</remarks>
		[Flags]
		public enum BffStyle : int
		{
			RestrictToFilesystem = 0x0001,
			RestrictToDomain = 0x0002,
			RestrictToSubfolders = 0x0008,
			ShowTextBox = 0x0010,
			ValidateSelection = 0x0020,
			NewDialogStyle = 0x0040,
			BrowseForComputer = 0x1000,
			BrowseForPrinter = 0x2000,
			BrowseForEverything = 0x4000,
		}

		/// <summary>
		/// Browser dialog box messages http://msdn.microsoft.com/en-us/library/bb773205(v=VS.85).aspx
		/// </summary>
		public enum BrowseForFolderMessage : int
		{
			Initialized = 0x00000001,
			SelectionChanged = 0x00000002,
			ValidateFailedAscii = 0x00000003,
			ValidateFailedWide = 0x00000004,
			IUnknown = 0x00000005,
		}

		public static class ComGuid
		{
			public const String IMalloc = "00000002-0000-0000-C000-000000000046";
			public const String IFolderFilter = "9CC22886-DC8E-11d2-B1D0-00C04F8EEB3E";
			public const String IFolderFilterSite = "C0A651F5-B48B-11d2-B5ED-006097C686F6";
		}
	}

	#endregion

	#region FileExtensionFolderFilter

	internal class FileExtensionFolderFilter : IFolderFilter
	{
		private IEnumerable<String> _fileExtensionToDisplay;
		private IDictionary<String, Boolean> _fileExtensionSet;

		private const Int32 SHCONTF_FOLDERS = 0x0020;
		private const Int32 SHCONTF_NONFOLDERS = 0x0040;

		public IEnumerable<String> FileExtensionToDisplay
		{
			get { return _fileExtensionToDisplay; }
			set
			{
				_fileExtensionToDisplay = value;
				// A new set is built on every assignment, so no entry from an earlier list
				// survives; only the keys are used for lookups.
				_fileExtensionSet = new Dictionary<String, Boolean>();

				if (_fileExtensionToDisplay != null)
				{
					foreach (String fileExtension in _fileExtensionToDisplay)
					{
						// Keys are upper-cased, and lookups strip the dot first, so extensions
						// should be given without a dot ("pdf" is stored as "PDF"). A repeated
						// extension makes Add throw, and so does a null entry.
						_fileExtensionSet.Add(fileExtension.ToUpperInvariant(), false);
					}
				}
			}
		}

		/// <summary>
		/// Returns S_OK to show an item and S_FALSE to hide it. Items with no file-system path, or
		/// with no extension (as most folders have), are shown.
		/// </summary>
		public Int32 ShouldShow(Object psf, IntPtr pidlFolder, IntPtr pidlItem)
		{
			//Get the path string.
			StringBuilder fileName = new StringBuilder(FileSystemBrowserConstant.MAX_PATH);
			NativeMethods.SHGetPathFromIDList(pidlItem, fileName);

			//Convert to upper-case for case-insensitive search.
			String fileNameWithExtension = fileName.ToString().ToUpperInvariant();

			if (String.IsNullOrEmpty(fileNameWithExtension))
			{
				return FileSystemBrowserConstant.S_OK;
			}

			//Extract the extension, including the "." character.
			String fileExtension = Path.GetExtension(fileNameWithExtension);
			if (String.IsNullOrEmpty(fileExtension))
			{
				return FileSystemBrowserConstant.S_OK;
			}

			//Remove the "." character.
			if (fileExtension[0].Equals('.'))
			{
				fileExtension = fileExtension.Substring(1);
			}

			// For example, Report.pdf is upper-cased to REPORT.PDF, its extension .PDF is trimmed
			// to PDF, and the item is shown only if PDF is in the set.
			if (_fileExtensionSet.ContainsKey(fileExtension))
			{
				return FileSystemBrowserConstant.S_OK;
			}

			return FileSystemBrowserConstant.S_FALSE;
		}

		public Int32 GetEnumFlags(Object psf, IntPtr pidlFolder, IntPtr phwnd, out UInt32 pgrfFlags)
		{
			// Asks the dialog to enumerate both folders and files, so that ShouldShow also rules
			// on files.
			pgrfFlags = (SHCONTF_FOLDERS | SHCONTF_NONFOLDERS);
			return FileSystemBrowserConstant.S_OK;
		}
	}

	#endregion

	#region FileSystemBrowser

	/// <summary>
	/// More information about BrowseDialog from MSDN: http://msdn.microsoft.com/en-us/library/bb762115(VS.85).aspx
	/// </summary>
	public sealed class FileSystemBrowser : Component
	{
		/// <summary>
		/// This is the NewDialogStyle bit; ShowDialog adds it to every request unless the calling
		/// thread is in a multithreaded apartment.
		/// </summary>
		private const Int32 PrivateOptions = 0x40;

		/// <summary>
		/// Starts with RestrictToFilesystem and RestrictToDomain set; the public Boolean properties
		/// turn single bits of this field on or off through SetOptionField.
		/// </summary>
		private Int32 _publicOptions = 0x03;
		private FileExtensionFolderFilter _filter;
		private IntPtr _handle;
		private String _directoryPath = String.Empty;

		#region Public Properties

		[Category("Navigation")]
		[Description("An IEnumerable object that contains strings, where each string is a file extension. Only files with that file extension will be displayed in the control")]
		public IEnumerable<String> FileExtensionToDisplay
		{
			// Setting null removes the filter, and the callback then passes null to the dialog's
			// filter site.
			get { return _filter != null && _filter.FileExtensionToDisplay != null ? _filter.FileExtensionToDisplay : null; }
			set
			{
				if (value != null)
				{
					_filter = new FileExtensionFolderFilter {FileExtensionToDisplay = value};
				}
				else
				{
					_filter = null;
				}
			}
		}

		[Category("Navigation")]
		[Description("Only return file system directories. If the user selects folders that are not part of the file system, the OK button is unavailable.")]
		[DefaultValue(true)]
		public Boolean OnlyFileSystem
		{
			get { return (_publicOptions & 0x0001) != 0; }
			set { SetOptionField(0x0001, value); }
		}

		[Category("Navigation")]
		[Description("Display files as well as directories in the browse tree control.")]
		[DefaultValue(true)]
		public Boolean SelectFiles
		{
			// Uses bit 0x4000, which is BrowseForEverything in BffStyle.
			get { return (_publicOptions & 0x4000) != 0; }
			set { SetOptionField(0x4000, value); }
		}

		[Category("Navigation")]
		[Description("Include an edit control in the browse dialog box that allows the user to type the name of an item.")]
		[DefaultValue(typeof(Boolean), "true")]
		public Boolean ShowEditBox
		{
			get { return (_publicOptions & 0x0010) != 0; }
			set { SetOptionField(0x0010, value); }
		}

		[Category("Navigation")]
		[Description("Full path to the file or folder selected by the user.")]
		public String DirectoryPath
		{
			// Changes only when ShowDialog returns OK; a cancelled dialog leaves the previous path
			// in place.
			get { return _directoryPath; }
		}

		public String Text { get; set; }

		public String InitialFolderPath
		{
			// Callers can only write this value; SetSelectedPath reads it once the dialog has been
			// initialized.
			private get; 
			set;
		}

		#endregion Public Properties

		public DialogResult ShowDialog([CanBeNull] IWin32Window owner = null)
		{
			// With no owner, the dialog is parented to the currently active window.
			IntPtr handle = owner != null ? owner.Handle : NativeMethods.GetActiveWindow();

			Int32 options = _publicOptions | PrivateOptions;
			if ((options & PrivateOptions) != 0 && (Int32) ApartmentState.MTA == (Int32) Application.OleRequired())
			{
				// listbox control can't handle text changes on a background thread since they come through as COM events
				// STA thread needed but no message loop required (editbox supports background thread updates)
				options &= ~PrivateOptions;
			}

			IntPtr pidl;

			// Buffer for the display name the shell writes; it is freed as soon as
			// SHBrowseForFolder returns, because only the returned item list is used after that.
			IntPtr displayName = Marshal.AllocHGlobal(FileSystemBrowserConstant.MAX_PATH);
			try
			{
				BrowseInfo bi =
					new BrowseInfo
						{
							pidlRoot = IntPtr.Zero, hwndOwner = handle, pszDisplayName = displayName,
							lpszTitle = !String.IsNullOrEmpty(Text) ? Text : ControlStrings.FileSystemBrowser_DefaultTitle,
							ulFlags = options,
							lpfn = new BFFCALLBACK(BrowseInfoCallback)
						};
				pidl = NativeMethods.SHBrowseForFolder(ref bi);
			}
			finally
			{
				Marshal.FreeHGlobal(displayName);
			}

			// A zero item list means the user cancelled the dialog.
			if (pidl == IntPtr.Zero)
			{
				return DialogResult.Cancel;
			}

			StringBuilder pathBuilder = new StringBuilder(FileSystemBrowserConstant.MAX_PATH);
			// A chosen item that has no file-system path, such as a virtual folder, also produces
			// Cancel.
			if (!NativeMethods.SHGetPathFromIDList(pidl, pathBuilder))
			{
				return DialogResult.Cancel;
			}

			_directoryPath = pathBuilder.ToString();

			return DialogResult.OK;
		}

		private void SetOptionField(Int32 mask, Boolean turnOn)
		{
			if (turnOn)
			{
				_publicOptions |= mask;
			}
			else
			{
				_publicOptions &= ~mask;
			}
		}

		private void SetSelectedPath()
		{
			Int32 BFFM_SETSELECTIONW = 0x0467;
			if (!String.IsNullOrEmpty(InitialFolderPath) && Directory.Exists(InitialFolderPath))
			{
				// A wParam of 1 tells the dialog that the last argument is a path string rather
				// than an item list. Paths that are not existing directories, including file
				// paths, are not sent.
				NativeMethods.SendMessage(_handle, (UInt32) BFFM_SETSELECTIONW, 0x0001, InitialFolderPath);
			}
		}

		private Int32 BrowseInfoCallback(IntPtr hwnd, UInt32 uMsg, IntPtr lParam, IntPtr lpData)
		{
			// Messages other than the two handled here are ignored, and the callback returns 0 for
			// every message.
			if (FileSystemBrowserConstant.BrowseForFolderMessage.IUnknown == (FileSystemBrowserConstant.BrowseForFolderMessage)uMsg)
			{
				if (lParam == IntPtr.Zero)
				{
					return 0;
				}

				//Automation is the only compatible means of accessing an interface defined at run time (such as IFolderFilterSite).
				//You must call the IUnknown's QueryInterface method to retrieve the IFolderFilterSite's pointer.
				Guid guidFolderFilterSite = new Guid(FileSystemBrowserConstant.ComGuid.IFolderFilterSite);
				IntPtr pFolderFilterSite;
				Marshal.QueryInterface(lParam, ref guidFolderFilterSite, out pFolderFilterSite);
				Object objFolderFilterSite = Marshal.GetTypedObjectForIUnknown(pFolderFilterSite, FileSystemBrowserConstant.IFolderFilterSiteType);
				IFolderFilterSite site = (IFolderFilterSite) objFolderFilterSite;
				// _filter is null when no extensions are set, and in that case null is handed to
				// the site.
				site.SetFilter(_filter);
			}
			else if (FileSystemBrowserConstant.BrowseForFolderMessage.Initialized == (FileSystemBrowserConstant.BrowseForFolderMessage)uMsg)
			{
				//The path entered should be visible when the browse for folder dialog shows.
				_handle = hwnd;

				// The handle must be stored first, because SetSelectedPath sends its message to
				// _handle.
				SetSelectedPath();
			}
			return 0;
		}
	}

	#endregion
}
