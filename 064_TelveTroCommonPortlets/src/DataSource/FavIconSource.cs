/*
 * Finds a 16x16 icon for a web page and keeps a per-host PNG cache of it in a per-user directory.
 * The lookup goes through one shared instance. A page URL or a loaded HTML document is turned into
 * an icon address: either a "shortcut icon" link in the document or /favicon.ico at the page's
 * host. BitmapFromFavIconAddress then reads the cached file or downloads, scales and saves the
 * icon. Pages whose lookup failed go into a shared list, and later requests for them get the
 * placeholder without another try.
 */
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Portlets.Properties;

namespace TelveTro.Common.Portlets.DataSource
{
    public class FavIconSource
    {
        /// <summary>
        /// Runs once before the type is first used. It builds the cache directory, creating it if
        /// missing, and seeds the skip list with "about:blank" so a blank page never starts a
        /// download.
        /// </summary>
        static FavIconSource()
        {
            _instance = new FavIconSource();
            _imagesDirectory = Path.Combine(AppConfigFile.LocalUserAppDataPath, PortletStrings.PortletsSubdirectory);
            if (Directory.Exists(_imagesDirectory) == false)
            {
                Directory.CreateDirectory(_imagesDirectory);
            }
            _nonLocationSources = new Collection<string>();
            _nonLocationSources.Add("about:blank");
        }

        private FavIconSource()
        {
        }

        public static FavIconSource Instance
        {
            get
            {
                return _instance;
            }
        }

        public string FullPathFromUrl(Uri url)
        {
            if (url == null)
            {
                return string.Empty;
            }
            return Path.Combine(_imagesDirectory, FileName(url));
        }

        public Image BitmapFromUrl(Uri url)
        {
            // && binds tighter than ||, so the placeholder is returned for null, for an absolute
            // file URI, or for a URL already recorded as failing.
            if (url == null || url.IsAbsoluteUri && url.IsFile || _nonLocationSources.Contains(url.ToString()))
            {
                return Resources.FavIconUnavailable16x16;
            }
            return BitmapFromFavIconAddress(GetFavIconAddress(url), url);
        }

        public Image BitmapFromHtmlDocument(HtmlDocument htmlDocument)
        {
            if (htmlDocument == null)
            {
                return Resources.FavIconUnavailable16x16;
            }
            string favIconAddress = null;
            foreach (HtmlElement element in htmlDocument.GetElementsByTagName("link"))
            {
                if (string.Equals(element.GetAttribute("rel"), "shortcut icon", StringComparison.OrdinalIgnoreCase))
                {
                    favIconAddress = htmlDocument.Url.Scheme + Uri.SchemeDelimiter + htmlDocument.Url.Host + "/" + element.GetAttribute("href");
                    break;
                }
            }
            // With no such link, it falls back to /favicon.ico at the page's host.
            if (favIconAddress == null)
            {
                favIconAddress = GetFavIconAddress(htmlDocument.Url);
            }
            if (_nonLocationSources.Contains(htmlDocument.Url.ToString()))
            {
                return Resources.FavIconUnavailable16x16;
            }
            return BitmapFromFavIconAddress(favIconAddress, htmlDocument.Url);
        }

        private Image BitmapFromFavIconAddress(string favIconAddress, Uri url)
        {
            Bitmap image;
            try
            {
                Uri address = new Uri(favIconAddress);
                // The cache path comes from the icon address's host, which both callers build from
                // the page's host.
                string fullPath = FullPathFromUrl(address);
                if (File.Exists(fullPath))
                {
                    image = new Bitmap(fullPath);
                }
                else
                {
                    byte[] imageBytes;
                    using (WebClient client = new WebClient())
                    {
                        imageBytes = client.DownloadData(address);
                    }
                    using (MemoryStream stream = new MemoryStream(imageBytes))
                    {
                        stream.Position = 0;
                        // Decodes the downloaded bytes and scales them to exactly 16x16, whatever
                        // the source size or aspect ratio.
                        image = new Bitmap(Image.FromStream(stream), new Size(16, 16));
                    }
                    image.Save(fullPath);
                }
            }
            catch (Exception)
            {
                // Any failure, from a malformed address to a network, decode or save error, lands
                // here. The page URL string is recorded, so later requests for that exact URL
                // return the placeholder without retrying; other pages on the same host are still
                // tried.
                _nonLocationSources.Add(url.ToString());
                image = Resources.FavIconUnavailable16x16;
            }
            return image;
        }

        private static string GetFavIconAddress(Uri url)
        {
            return url.Scheme + Uri.SchemeDelimiter + url.Host + "/favicon.ico";
        }

        private static string FileName(Uri url)
        {
            string host = url.Host;
            return host + ".png";
        }

        private static FavIconSource _instance;
        private static string _imagesDirectory;
        private static Collection<string> _nonLocationSources;
    }
}
