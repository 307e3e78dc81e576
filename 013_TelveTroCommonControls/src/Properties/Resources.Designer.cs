// Missing from the tree (no designer): the images the controls read, written from their calls.
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace TelveTro.Common.Controls.Properties
{
	[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	internal class Resources
	{
		private static ResourceManager resourceMan;

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get { return resourceMan ?? (resourceMan = new ResourceManager("TelveTro.Common.Controls.Properties.Resources", typeof(Resources).Assembly)); }
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture { get; set; }

		private static Bitmap GetBitmap(string name)
		{
			return (Bitmap)ResourceManager.GetObject(name, Culture);
		}

		internal static Bitmap BigRedX { get { return GetBitmap("BigRedX"); } }
		internal static Bitmap BrowserNavigateBack16x16 { get { return GetBitmap("BrowserNavigateBack16x16"); } }
		internal static Bitmap BrowserNavigateForward16x16 { get { return GetBitmap("BrowserNavigateForward16x16"); } }
		internal static Bitmap BrowserRefresh16x16 { get { return GetBitmap("BrowserRefresh16x16"); } }
		internal static Bitmap BrowserStopLoading16x16 { get { return GetBitmap("BrowserStopLoading16x16"); } }
		internal static Bitmap DownChevrons { get { return GetBitmap("DownChevrons"); } }
		internal static Bitmap Information16x16 { get { return GetBitmap("Information16x16"); } }
		internal static Bitmap TaskDialogHideDetails { get { return GetBitmap("TaskDialogHideDetails"); } }
		internal static Bitmap TaskDialogShowDetails { get { return GetBitmap("TaskDialogShowDetails"); } }
		internal static Bitmap UpChevrons { get { return GetBitmap("UpChevrons"); } }
		internal static Bitmap view { get { return GetBitmap("view"); } }
	}
}
