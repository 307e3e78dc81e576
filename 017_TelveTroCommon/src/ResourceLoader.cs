// Stand-in for the missing TelveTro.Common.ResourceLoader: written from this program's calls.
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using JetBrains.Annotations;

namespace TelveTro.Common
{
    /// <summary>
    /// Loads images by name: handlers of <see cref="LoadImageEvent"/> are asked first, then this
    /// assembly's own bitmaps. Also reads embedded binary resources.
    /// </summary>
    public static class ResourceLoader
    {
        /// <summary>
        /// The size or use of an image; image libraries keep one resource folder per kind.
        /// </summary>
        public enum ImageTypes
        {
            Default = 0,
            Image16, Image32, Image, Small, SmallIcon, Medium, MediumGlass, Large, LargeImage, Normal,
            Icon, Icon16, Icon32, Icon32x32Win32, Dialog, Button, Button32, Glyph16, Glyph24, GridIcon,
            FormSmall, Group, Item, ImageList, MiscImage, Artwork, Png, PngAlpha, Bmp, Size16x16,
            Size256x256, SixtyFourPixels,
        }

        /// <summary>Raised to let another assembly supply the image asked for.</summary>
        public static event EventHandler<LoadImageEventArgs> LoadImageEvent;

        [CanBeNull]
        public static Image LoadImage([CanBeNull] string imageName)
        {
            return LoadImage(imageName, ImageTypes.Default);
        }

        /// <summary>Returns the image a handler loads, else this assembly's bitmap, else null.</summary>
        [CanBeNull]
        public static Image LoadImage([CanBeNull] string imageName, ImageTypes imageTypes)
        {
            if (string.IsNullOrEmpty(imageName))
                return null;
            var handler = LoadImageEvent;
            if (handler != null)
            {
                var e = new LoadImageEventArgs(imageName, imageTypes);
                handler(null, e);
                if (e.Image != null)
                    return e.Image;
            }
            return LoadBitmap(imageName);
        }

        /// <summary>Returns this assembly's bitmap of that name (case-insensitive), or null.</summary>
        [CanBeNull]
        public static Bitmap LoadBitmap([CanBeNull] string imageName)
        {
            if (string.IsNullOrEmpty(imageName))
                return null;
            var manager = Properties.Resources.ResourceManager;
            manager.IgnoreCase = true;
            try
            {
                return manager.GetObject(imageName, Properties.Resources.Culture) as Bitmap;
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }

        /// <summary>
        /// Reads the resource of <paramref name="assembly"/> named <paramref name="resourceName"/>,
        /// with or without its namespace prefix; null when there is none.
        /// </summary>
        [CanBeNull]
        public static byte[] LoadBinaryEmbeddedResource([NotNull] Assembly assembly, [NotNull] string resourceName)
        {
            var fullName = assembly.GetManifestResourceNames().FirstOrDefault(
                name => name == resourceName || name.EndsWith("." + resourceName, StringComparison.OrdinalIgnoreCase));
            if (fullName == null)
                return null;
            using (var stream = assembly.GetManifestResourceStream(fullName))
            using (var buffer = new MemoryStream())
            {
                stream.CopyTo(buffer);
                return buffer.ToArray();
            }
        }
    }
}
