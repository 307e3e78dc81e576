using System;
using System.Linq;
using System.Text;
using System.Web;
using TelveTro.Common.Portlets.Enumerations;
using TelveTro.Common.Portlets.Models;

namespace TelveTro.Common.Portlets.Utilities {
	/// <summary>
	/// Utility class for web operations
	/// </summary>
	public static class WebUtility {
		/// <summary>
		/// Creates the absolute URL address.
		/// </summary>
		/// <param name="address">The absolute or relative address.</param>
		/// <returns>An absolute URL.</returns>
		/// <remarks>This will assume that relative addresses are http://relative</remarks>
		public static Uri CreateAbsoluteUrlAddress(string address) {
			Uri uri;

			// if the url created is an absolute Uri then return it.
			if(Uri.TryCreate(address, UriKind.RelativeOrAbsolute, out uri) && uri.IsAbsoluteUri) {
				return uri;
			}

			// try to turn the address into an Http Uri
			StringBuilder urlBuilder = new StringBuilder();
			urlBuilder.Append(Uri.UriSchemeHttp);
			urlBuilder.Append(Uri.SchemeDelimiter);
			urlBuilder.Append(address);

			// Prefixing the http scheme lets bare host names such as "example.com/page" resolve,
			// since they do not parse as absolute Uris on their own.
			if(Uri.TryCreate(urlBuilder.ToString(), UriKind.RelativeOrAbsolute, out uri) && uri.IsAbsoluteUri) {
				return uri;
			}

			// Null is returned when neither the raw address nor its http-prefixed form is
			// absolute, so callers must check before navigating.
			return null;
		}

		/// <summary>
		/// Generates the Title for an enclosure given a <paramref name="title"/>, uri <paramref name="address"/> and <paramref name="feedEnclosureType"/>.
		/// </summary>
		/// <param name="title">The title.</param>
		/// <param name="address">The uri address.</param>
		/// <param name="feedEnclosureType">Type of the feed enclosure.</param>
		/// <returns>If not empty, the decoded <paramref name="title"/> is returned.
		///	Otherwise, if <paramref name="feedEnclosureType"/> is <see cref="FeedEnclosureType.Comments"/> "Comments" is returned.</returns>
		/// <returns>For all other enclosures: if a file name is identified from the <paramref name="address"/> it is returned as the title,
		/// otherwise the uri <paramref name="address"/>.</returns>
		public static string EnclosureTitle(string title, string address, FeedEnclosureType feedEnclosureType) {
			// If we have a title, just return it.
			if(!string.IsNullOrEmpty(title)) {
				// Supplied titles take priority and are HTML-decoded, so "A &amp; B" becomes "A &
				// B".
				return
					HttpUtility.HtmlDecode(title);
			}

			// Comments enclosures get a fixed title ahead of any address lookup, but only when no
			// title was supplied.
			if(feedEnclosureType == FeedEnclosureType.Comments) {
				return "Comments";
			}

			// Generate the title from the address.
			if(string.IsNullOrEmpty(address)) {
				return string.Empty;
			}

			Uri uri;
			if(Uri.TryCreate(address, UriKind.RelativeOrAbsolute, out uri) && uri.IsAbsoluteUri) {
				// Segments is empty for an absolute Uri with no path, in which case the address
				// itself is decoded and returned below.
				if(uri.Segments.Length > 0) {
					string value = uri.Segments[uri.Segments.Length - 1];
					// A trailing directory segment such as "files/" becomes "files", so folder
					// links are titled by the folder name.
					if(value.EndsWith("/", StringComparison.OrdinalIgnoreCase)) {
						value = value.TrimEnd('/');
					}
					return
						HttpUtility.UrlDecode(value);
				}
			}

			return
				HttpUtility.UrlDecode(address);
		}
	}
}
