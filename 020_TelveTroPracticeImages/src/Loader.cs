using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using TelveTro.Common;
using JetBrains.Annotations;
using ResourceLoader = TelveTro.Common.ResourceLoader;

namespace TelveTro.Practice.Images;

/// <summary>
/// Loads images from assembly using a Type to fix resource paths
/// </summary>
public static class Loader {

    #region Private Methods

    /// <summary>
    /// Lets the common ResourceLoader resolve image names through this assembly's embedded
    /// resources.
    /// </summary>
    static void ResourceLoader_LoadImageEvent(object sender, LoadImageEventArgs e) => e.Image = LoadImage(e.ImageName, e.ImageTypes);

    #endregion

    #region Public Methods

    /// <summary>
    /// Subscribes the handler. Calling this more than once adds the handler again.
    /// </summary>
    public static void PrepareCommonToLoadPracticeImages() => ResourceLoader.LoadImageEvent += ResourceLoader_LoadImageEvent;

    [CanBeNull]
    public static Image LoadImage([CanBeNull] string imageName) => LoadImage(imageName, ResourceLoader.ImageTypes.Default);

    [CanBeNull]
    public static Image LoadImage([CanBeNull] string imageName, ResourceLoader.ImageTypes type) => LoadImage(imageName, type, false);

    [CanBeNull]
    public static Image LoadImage([CanBeNull] string imageName, ResourceLoader.ImageTypes type, bool disabled) {
        // Null or empty names return null without touching the cache.
        if (string.IsNullOrEmpty(imageName)) {
            return null;
        }

        //	create a image key
        string canonical = Canonicalize(type, disabled, imageName), imagePath;

        //  First see if the image is already loaded
        if (LoadImageFromCache(canonical) is { } cachedImage) {
            return cachedImage;
        }

        //	Path is namespace + type, then either default + image name or palette + image name
        //  All images are embedded resources
        imagePath = StringFormatter.Format(formatString, type.ToString(), imageName);
        
        Image image;
        
        // Embedded resources are tried first, then the common ResourceLoader. Neither source is
        // consulted again after a miss is cached.
        if (assembly.GetManifestResourceStream(imagePath) is { } imageStream) {
            image = Image.FromStream(imageStream);
        } else {
            image = ResourceLoader.LoadBitmap(imageName);
        }

        if (image != null) {
            if (disabled) {
                // Greying makes a new bitmap, and the loaded original is then dropped. The cache
                // key already carries the disabled flag, so enabled and disabled copies are kept
                // apart.
                image = MakeGray(image);
            }

            CacheImage(canonical, image);
            // The cache keeps the instance it stores, and the caller gets a clone.
            return (Image) image.Clone();
        }

        // mark it as a miss in the cache so we don't keep trying
        CacheImage(canonical, string.Empty);

        return null;
    }

    #endregion

    #region Public Properties

    [NotNull]
    public static Icon ApplicationIcon => new(typeof(Loader), IconName);

    #endregion

    #region Private Methods

    /// <summary>
    /// Returns a clone on a hit, or null both for a cached miss and for an entry that was never
    /// loaded or has been collected.
    /// </summary>
    static Image LoadImageFromCache(string canonical) {
        var result = false;

        try {
            if (cache.TryGetValue(canonical, out var weakRef)) {
                object inCache = weakRef.Target;

                if (inCache is Image image) {
                    result = true;
                    return (Image) image.Clone();
                }

                // A miss is recorded by storing string.Empty. The reference comparison relies on
                // that same instance being stored.
                if (inCache == (object) string.Empty) {
                    // we know this bitmap wasn't in this library and didn't exist in resource loader so don't attempt
                    result = true;
                    return null;
                }
            }

            return null;
        } finally {
            if (result) {
                if (_cacheHits++ % 100 == 0) {
                }
            } else {
                ++_cacheMisses;
            }
        }
    }
    static void CacheImage(string canonical, object image) {
        _cacheLoads++;

        // Existing weak references are retargeted, so a key keeps a single entry even after its
        // target is collected.
        if (cache.TryGetValue(canonical, out var weakRef)) {
            weakRef.Target = image;
        } else {
            weakRef = new(image);
            cache[canonical] = weakRef;
        }
    }

    /// <summary>
    /// Key is the numeric image type, then D or E for disabled/enabled, then the name; e.g. type
    /// value 0, disabled, "ActionsAddTask" gives "0DActionsAddTask".
    /// </summary>
    static string Canonicalize(System.Enum type, bool disabled, string imageName) => type.ToString("d") + (disabled ? "D" : "E") + imageName;
    [NotNull]
    static Image MakeGray([NotNull] Image original) {
        // Do the math.
        // This is nothing but an affine transformation on the rgb cube.
        //
        // Luminance = 0.3 * Red + 0.59 * Green + 0.11 * Blue;
        const float rWt = 0.3f, gWt = 0.59f, bWt = 0.11f;
        // Each output channel gets the same weighted sum, so the result is grey. The alpha row
        // passes transparency through unchanged.
        ColorMatrix matix = new(new[] {
            new[] {
                rWt, rWt, rWt, 0.0f, 0.0f
            }, new[] {
                gWt, gWt, gWt, 0.0f, 0.0f
            }, new[] {
                bWt, bWt, bWt, 0.0f, 0.0f
            }, new[] {
                0.0f, 0.0f, 0.0f, 1.0f, 0.0f
            }, new[] {
                0.0f, 0.0f, 0.0f, 0.0f, 1.0f
            }
        });

        Bitmap grey = new(original.Width, original.Height);
        using (var gfx = Graphics.FromImage(grey)) {
            using (ImageAttributes attrs = new()) {
                // Set the matrix.
                attrs.SetColorMatrix(matix);

                // Draw the image onto the new bitmap while applying the new ColorMatrix.
                gfx.DrawImage(original, new(0, 0, original.Width, original.Height), 0, 0, original.Width, original.Height, GraphicsUnit.Pixel, attrs);
            }
        }

        return grey;
    }

    #endregion

    const string IconName = "PCS.ico";

    #region Static Fields

    /// <summary>
    /// Gives resource names like "TelveTro.Practice.Images.Default.SetupStaff.png" for the Default
    /// type.
    /// </summary>
    static readonly string formatString = typeof(Loader).Namespace + ".{0}.{1}.png";

    static readonly Assembly assembly = typeof(Loader).Assembly;
    /// <summary>
    /// Weak references let the garbage collector reclaim unused images, so a later request may load
    /// the image again.
    /// </summary>
    static readonly Dictionary<string, WeakReference> cache = new();

    #endregion

    #region Instance Fields

    static uint _cacheHits;
    static uint _cacheLoads;
    static uint _cacheMisses;

    #endregion

}
