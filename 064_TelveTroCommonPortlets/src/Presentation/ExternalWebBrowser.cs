using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace TelveTro.Common.Portlets.Presentation
{
    /// <summary>
    /// Represents an external browser.
    /// </summary>
    public static class ExternalWebBrowser
    {
        /// <summary>
        /// Launches the specified browser.
        /// </summary>
        /// <param name="address">The address to launch.</param>
        public static void Launch([CanBeNull] string address)
        {
            // Null or empty addresses do nothing.
            if (string.IsNullOrEmpty(address))
            {
                return;
            }

            var process = new Process {EnableRaisingEvents = false};
            var url = address;
            try
            {
                Uri uri;
                if (Uri.TryCreate(address, UriKind.RelativeOrAbsolute, out uri))
                {
                    if (uri.IsAbsoluteUri && uri.IsFile)
                    {
                        url = uri.LocalPath;
                    }
                    else if (!uri.IsAbsoluteUri)
                    {
                        url = "http://" + url;
                    }
                }
                else
                {
                    url = InvariantCulture.ToLower(url);
                    if (!url.StartsWith("mailto:", StringComparison.OrdinalIgnoreCase)
                        && !url.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                        && !url.StartsWith("http://", StringComparison.OrdinalIgnoreCase)
                        )
                    {
                        url = "http://" + url;
                    }
                }
            }
            catch (InvalidOperationException)
            {
                url = "http://" + url;
            }

            // The string is escaped and then unescaped before it is used as the process file name.
            var toLaunch = Uri.UnescapeDataString(Uri.EscapeDataString(url));
            process.StartInfo.FileName = toLaunch;
            process.StartInfo.Arguments = string.Empty;
            try
            {
                process.Start();
            }
            catch (Win32Exception w32x)
            {
                // Start errors, such as a missing file, are shown to the user with the product
                // name as the caption.
                MessageBox.Show(w32x.Message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (UriFormatException ufx)
            {
                MessageBox.Show(ufx.Message, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

    }
}
