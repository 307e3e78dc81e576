using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace TelveTro.Common.Win32
{
    /// <summary>
    /// Reads native (Win32) resources out of module files.
    /// </summary>
    public static class ResourceHelper
    {
        private const uint LoadLibraryAsDatafile = 0x00000002;
        private const uint ImageBitmap = 0;
        private const uint LrCreateDibSection = 0x00002000;

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadLibraryEx(string fileName, IntPtr file, uint flags);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FreeLibrary(IntPtr module);

        [DllImport("user32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern IntPtr LoadImage(IntPtr instance, string name, uint type, int width, int height, uint load);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteObject(IntPtr gdiObject);

        /// <summary>
        /// Loads the bitmap resource of the given name (such as "$154") from a module file as an
        /// image. Returns null when the module cannot be opened or holds no such bitmap, or where
        /// the system has no Win32 resource loader.
        /// </summary>
        public static Image LoadBitmapFromFileAsImage(string moduleFileName, string resourceName)
        {
            IntPtr module;
            try
            {
                module = LoadLibraryEx(moduleFileName, IntPtr.Zero, LoadLibraryAsDatafile);
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException)
            {
                return null;
            }
            if (module == IntPtr.Zero)
            {
                return null;
            }

            try
            {
                IntPtr bitmap = LoadImage(module, resourceName, ImageBitmap, 0, 0, LrCreateDibSection);
                if (bitmap == IntPtr.Zero)
                {
                    return null;
                }

                try
                {
                    // FromHbitmap copies the pixels, so the native handle can be freed at once.
                    return Image.FromHbitmap(bitmap);
                }
                finally
                {
                    DeleteObject(bitmap);
                }
            }
            finally
            {
                FreeLibrary(module);
            }
        }
    }
}
