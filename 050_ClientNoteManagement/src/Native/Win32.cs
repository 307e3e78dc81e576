/*
 * Wraps a few Windows shell and user32 calls for the rest of the program. GetIcon asks
 * SHGetFileInfo for a file's icon, with the sized overload choosing flags from IconSize and
 * falling back to the plain overload when no handle comes back. The caller owns any returned icon
 * handle and releases it through destroyIcon. SafeSendMessage sends a window a message whose
 * wparam and lparam are both zero.
 */
using System.Runtime.InteropServices;
using System;
using System.Drawing;
using System.IO;
using ClientNoteManagement.DataManagement;

namespace ClientNoteManagement.Native
{

    public static class Win32
    {
        #region Structures

        struct SHFILEINFO{ 
            public IntPtr hIcon; 
            public int iIcon; 
            public uint dwAttributes; 
            /// <summary>
            /// The fixed buffer sizes make Marshal.SizeOf report the struct size that SHGetFileInfo
            /// expects in cbfileInfo.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]public string szDisplayName;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 80)]public string szTypeName;
            /// <summary>
            /// The bool is ignored; a struct constructor with parameters must assign every field,
            /// which gives the out call a fully initialized value.
            /// </summary>
            public SHFILEINFO(bool b)
            {
                hIcon = IntPtr.Zero;
                iIcon = 0;
                dwAttributes = 0;
                szDisplayName = "";
                szTypeName = "";
            }
        }
        
        #endregion

        #region Enumerations

        public enum IconSize{ Small = 0, Medium = 1, Large = 2 }

        private enum SHGFI{ 
            SHGFI_ICON				= 0x000000100,     // get icon 
            SHGFI_DISPLAYNAME		= 0x000000200,     // get display name 
            SHGFI_TYPENAME			= 0x000000400,     // get type name 
			SHGFI_ATTRIBUTES		= 0x000000800,		// get attributes 
			SHGFI_ICONLOCATION	= 0x000001000,		// get icon location 
			SHGFI_EXETYPE			= 0x000002000,		// return exe type 
			SHGFI_SYSICONINDEX	= 0x000004000,		// get system icon index 
			SHGFI_LINKOVERLAY		= 0x000008000,		// put a link overlay on icon 
			SHGFI_SELECTED			= 0x000010000,		// show icon in selected state 
			SHGFI_ATTR_SPECIFIED	= 0x000020000,		// get only specified attributes 
			/// <summary>
			/// Zero, so OR-ing it adds nothing: a large icon is what the shell returns whenever
			/// SHGFI_SMALLICON is absent.
			/// </summary>
			SHGFI_LARGEICON		= 0x000000000,		// get large icon 
			SHGFI_SMALLICON		= 0x000000001,		// get small icon 
			SHGFI_OPENICON		= 0x000000002,		// get open icon 
			SHGFI_SHELLICONSIZE	= 0x000000004,		// get shell size icon 
			SHGFI_PIDL				= 0x000000008,		// pszPath is a pidl 
			SHGFI_USEFILEATTRIBUTES 		= 0x000000010		// use passed dwFileAttribute 
        }

        public enum WindowsMessages {
            /// <summary>
            /// Messages numbered from WM_USER (0x400) upward are free for application-defined use.
            /// </summary>
            WM_USER = 0x400
        }

        #endregion

        #region Native Functions

        //icon stuff
        [DllImport("Shell32.dll", EntryPoint = "SHGetFileInfo")]
        private static extern IntPtr SHGetFileInfo(string pszPath, uint dwFileAttributes, out SHFILEINFO psfi, uint cbfileInfo, SHGFI uFlags);
        [DllImport("user32.dll", EntryPoint = "DestroyIcon")]
        private static extern bool DestroyIcon(IntPtr hicon);
        
		[DllImport("user32.dll", EntryPoint = "SendMessage")]
        private static extern IntPtr SendMessage(IntPtr hwnd,
        	uint message_index,
        	UIntPtr wparam,
        	IntPtr lparam);
        #endregion
        
        #region Helper functions using Native Methods

        public static Icon GetIcon(string strPath)
        {
            SHFILEINFO shinfo= new SHFILEINFO(true);
            int intSHFileInfoSize = Marshal.SizeOf(shinfo);
            SHGFI flags = SHGFI.SHGFI_ICON;
            
            // The native return value is discarded; success is judged only by whether hIcon came
            // back nonzero.
            SHGetFileInfo(strPath,256,out shinfo,(uint)intSHFileInfoSize, flags);

            if (shinfo.hIcon != IntPtr.Zero)
            {
                // Icon.FromHandle does not take ownership, so the native handle stays alive until
                // destroyIcon is called on this icon.
                return  Icon.FromHandle(shinfo.hIcon);
            }
            else
            {
                return null;
            }
        }

        public static Icon GetIcon(string strPath, IconSize iconSize)
        {
            //check path
            if(strPath==null)throw new ArgumentNullException("strPath is null");
            // Unlike the one-argument overload, a null or missing path throws here instead of
            // reaching the shell call.
            if(!File.Exists(strPath)) throw new ArgumentException("strPath doesn't exist");

            //then grab name
            SHFILEINFO shinfo= new SHFILEINFO(true);
            int intSHFileInfoSize = Marshal.SizeOf(shinfo);

            //determine flags from size passed in
            SHGFI flags = SHGFI.SHGFI_LARGEICON;
            if(iconSize == IconSize.Small)
            {
                flags =  SHGFI.SHGFI_ICON | SHGFI.SHGFI_SMALLICON;
            }
            else if(iconSize == IconSize.Medium)
            {
                flags = SHGFI.SHGFI_ICON;
            }
            else if(iconSize == IconSize.Large)
            {
                flags = SHGFI.SHGFI_ICON | SHGFI.SHGFI_SHELLICONSIZE;
            }
            else
            {
                throw new ArgumentException("IconSize enumeration member not supported");
            }
            
            SHGetFileInfo(strPath,256,out shinfo,(uint)intSHFileInfoSize, flags);

            //if you don't get an icon, look one up for no size
            if(shinfo.hIcon==IntPtr.Zero)
            {
                // Retries with SHGFI_ICON alone, which can still yield null.
                return GetIcon(strPath);
            }
            else
            {
                return Icon.FromHandle(shinfo.hIcon);
            }
            
        }

        public static bool destroyIcon(Icon icon)
        {
            // After this call the Icon object's handle is invalid and the object should not be
            // drawn again.
            return DestroyIcon(icon.Handle);
        }

        public static IntPtr SafeSendMessage(IntPtr hwnd, uint message_index)
        {
        	// SendMessage blocks until the target window's procedure handles the message, then
        	// returns its result.
        	return Win32.SendMessage(hwnd,message_index,UIntPtr.Zero,IntPtr.Zero);
        }

        #endregion
    }
}
