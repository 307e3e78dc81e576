/*
 * Gets the icon Windows associates with a local file path, turning bad, network or missing paths
 * into null instead of exceptions; the bitmap variant just converts that icon.
 */
using System;
using System.Drawing;
using System.IO;
using TelveTro.Common.Log;
using JetBrains.Annotations;

namespace TelveTro.Practice.Images;

public static class IconExtractor {

    #region Public Methods

    [CanBeNull]
    public static Icon GetIcon([CanBeNull] string filePath) {
        if (filePath == null) {
            return null;
        }

        Uri url;

        // A relative path such as "bin\app.exe" fails to parse as a Uri, so it is resolved against
        // the current directory and parsed again; the resolved path is also what the later checks
        // use.
        try {
            url = new(filePath);
        } catch (UriFormatException) {
            filePath = Path.GetFullPath(filePath);

            try {
                url = new(filePath);
            } catch (UriFormatException ex) {
                Logger.Warning(ex);
                return null;
            }
        }

        if (url.IsUnc) {
            return null;
        }

        if (url.IsFile && !File.Exists(filePath)) {
            return null;
        }

        try {
            return Icon.ExtractAssociatedIcon(filePath);
        } catch (ArgumentException ex) {
            Logger.Warning(ex);

            return null;
        } catch (FileNotFoundException ex) {
            Logger.Warning(ex);

            return null;
        }
    }
    [CanBeNull]
    public static Bitmap GetIconBitmap([CanBeNull] string filePath) => GetIcon(filePath)?.ToBitmap();

    #endregion

}
