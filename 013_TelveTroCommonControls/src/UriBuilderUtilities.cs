/*
 * Extends UriBuilder so that path segments can be joined onto its existing path. Backslashes
 * become forward slashes, and a slash is added or dropped at each join so that exactly one
 * separates the pieces.
 */
using System;
using System.Text;
using JetBrains.Annotations;

namespace TelveTro.Common.Controls {
  public static class UriBuilderUtilities {
    public static void AppendToPath([NotNull] this UriBuilder uriBuilder, [NotNull] params string[] uriPaths) {
      var pathBuilder = new StringBuilder();
      foreach (var uriPath in uriPaths) {
        var normalizedUriPath = uriPath.Replace('\\', '/');
        // Only the boundary is checked, so an empty segment still adds "/". For example, path
        // "/docs/" with ("a\\b", "/c") builds "/a/b/c", and the step below makes it "/docs/a/b/c".
        if (!pathBuilder.ToString().EndsWith("/", StringComparison.OrdinalIgnoreCase) &&
            !normalizedUriPath.StartsWith("/", StringComparison.OrdinalIgnoreCase)) {
          pathBuilder.Append("/" + normalizedUriPath);
        } else if (pathBuilder.ToString().EndsWith("/", StringComparison.OrdinalIgnoreCase) &&
                   normalizedUriPath.StartsWith("/", StringComparison.OrdinalIgnoreCase)) {
          pathBuilder.Append(normalizedUriPath.Substring(1));
        } else {
          pathBuilder.Append(normalizedUriPath);
        }
      }

      // Drops the leading slash when the existing path already ends with one, to avoid "//" where
      // the two parts meet.
      if (uriBuilder.Path.EndsWith("/", StringComparison.Ordinal) &&
          pathBuilder.ToString().StartsWith("/", StringComparison.Ordinal)) {
        pathBuilder.Remove(0, 1);
      }

      uriBuilder.Path += pathBuilder.ToString();
    }
  }
}
