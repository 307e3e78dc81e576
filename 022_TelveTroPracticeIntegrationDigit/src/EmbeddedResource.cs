/*
 * Loads images and icons embedded in this assembly, found by prefixing the given file name with
 * the Resources namespace.
 */
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace TelveTro.Practice.Integration.Digita
{
	public static class EmbeddedResource
	{
		public static Image LoadImage(string imageName)
		{
			using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(
				string.Format(CultureInfo.InvariantCulture, "TelveTro.Practice.Integration.Digita.Resources.{0}", imageName)))
			{
				// The buffer is not disposed, because an Image read from a stream needs that
				// stream to stay open for the image's whole lifetime.
				MemoryStream buffer = new MemoryStream();
				stream.CopyTo(buffer);
				return Image.FromStream(buffer);
			}
		}
		
		public static Icon LoadIcon(string iconName)
		{
			using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(
				string.Format(CultureInfo.InvariantCulture, "TelveTro.Practice.Integration.Digita.Resources.{0}", iconName)))
			{
				return new Icon(stream);
			}
		}
	}
}
