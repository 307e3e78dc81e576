using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace TelveTro.Common.Properties
{
	[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[DebuggerNonUserCode]
	internal class Resources
	{
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;

		internal Resources()
		{
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager
		{
			get
			{
				if (resourceMan == null)
				{
					var temp = new ResourceManager("TelveTro.Common.Properties.Resources", typeof(Resources).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		private static Bitmap GetBitmap(string name)
		{
			object obj = ResourceManager.GetObject(name, resourceCulture);
			return (Bitmap)obj;
		}

		internal static Bitmap address_book2 { get { return GetBitmap("address_book2"); } }

		internal static Icon ApplicationIcon
		{
			get
			{
				object obj = ResourceManager.GetObject("ApplicationIcon", resourceCulture);
				return (Icon)obj;
			}
		}

		internal static Bitmap arrow_right_green { get { return GetBitmap("arrow_right_green"); } }
		internal static Bitmap arwMd_dwn { get { return GetBitmap("arwMd_dwn"); } }
		internal static Bitmap arwMd_up { get { return GetBitmap("arwMd_up"); } }
		internal static Bitmap Ascending1 { get { return GetBitmap("Ascending1"); } }
		internal static Bitmap ClientsGroup { get { return GetBitmap("ClientsGroup"); } }
		internal static Bitmap CustomFormatDraft { get { return GetBitmap("CustomFormatDraft"); } }
		internal static Bitmap CustomFormatFolderClosed { get { return GetBitmap("CustomFormatFolderClosed"); } }
		internal static Bitmap CustomFormatFolderOpened { get { return GetBitmap("CustomFormatFolderOpened"); } }
		internal static Bitmap CustomFormatNode { get { return GetBitmap("CustomFormatNode"); } }
		internal static Bitmap Dashboard_clients24 { get { return GetBitmap("Dashboard_clients24"); } }
		internal static Bitmap Dashboard_firm24 { get { return GetBitmap("Dashboard_firm24"); } }
		internal static Bitmap Dashboard_staff24 { get { return GetBitmap("Dashboard_staff24"); } }
		internal static Bitmap Dashboard_template24 { get { return GetBitmap("Dashboard_template24"); } }
		internal static Bitmap Descending1 { get { return GetBitmap("Descending1"); } }
		internal static Bitmap DocumentClose { get { return GetBitmap("DocumentClose"); } }
		internal static Bitmap DocumentSave { get { return GetBitmap("DocumentSave"); } }
		internal static Bitmap FileAddDocument { get { return GetBitmap("FileAddDocument"); } }
		internal static Bitmap FilePrint { get { return GetBitmap("FilePrint"); } }
		internal static Bitmap FilePrintPreview { get { return GetBitmap("FilePrintPreview"); } }
		internal static Bitmap FirmGroup { get { return GetBitmap("FirmGroup"); } }
		internal static Bitmap HelpTopics { get { return GetBitmap("HelpTopics"); } }
		internal static Bitmap ReportViewerCopy { get { return GetBitmap("ReportViewerCopy"); } }
		internal static Bitmap ReportViewerFind { get { return GetBitmap("ReportViewerFind"); } }
		internal static Bitmap ReportViewerFirstPage { get { return GetBitmap("ReportViewerFirstPage"); } }
		internal static Bitmap ReportViewerLastPage { get { return GetBitmap("ReportViewerLastPage"); } }
		internal static Bitmap ReportViewerMultiplePage { get { return GetBitmap("ReportViewerMultiplePage"); } }
		internal static Bitmap ReportViewerNextPage { get { return GetBitmap("ReportViewerNextPage"); } }
		internal static Bitmap ReportViewerPreviousPage { get { return GetBitmap("ReportViewerPreviousPage"); } }
		internal static Bitmap ReportViewerPrint { get { return GetBitmap("ReportViewerPrint"); } }
		internal static Bitmap ReportViewerSinglePage { get { return GetBitmap("ReportViewerSinglePage"); } }
		internal static Bitmap ReportViewerTableOfContents { get { return GetBitmap("ReportViewerTableOfContents"); } }
		internal static Bitmap ReportViewerZoomIn { get { return GetBitmap("ReportViewerZoomIn"); } }
		internal static Bitmap ReportViewerZoomOut { get { return GetBitmap("ReportViewerZoomOut"); } }
		internal static Bitmap SetupBankAccounts { get { return GetBitmap("SetupBankAccounts"); } }
		internal static Bitmap SetupClients { get { return GetBitmap("SetupClients"); } }
		internal static Bitmap SetupFirm { get { return GetBitmap("SetupFirm"); } }
		internal static Bitmap SetupStaff { get { return GetBitmap("SetupStaff"); } }
		internal static Bitmap StaffGroup { get { return GetBitmap("StaffGroup"); } }
		internal static Bitmap User_pref16 { get { return GetBitmap("User_pref16"); } }
		internal static Bitmap User_pref24 { get { return GetBitmap("User_pref24"); } }
		internal static Bitmap view { get { return GetBitmap("view"); } }
		internal static Bitmap ViewGoToBack { get { return GetBitmap("ViewGoToBack"); } }
		internal static Bitmap ViewGoToFavorite { get { return GetBitmap("ViewGoToFavorite"); } }
		internal static Bitmap ViewGoToForward { get { return GetBitmap("ViewGoToForward"); } }
		internal static Bitmap ViewGoToHome { get { return GetBitmap("ViewGoToHome"); } }
		internal static Bitmap ViewOutlookMail { get { return GetBitmap("ViewOutlookMail"); } }
		internal static Bitmap Warning32 { get { return GetBitmap("Warning32"); } }
		internal static Bitmap WebSite { get { return GetBitmap("WebSite"); } }
		internal static Bitmap white_refresh16 { get { return GetBitmap("white_refresh16"); } }
		internal static Bitmap window_down16 { get { return GetBitmap("window_down16"); } }
		internal static Bitmap window_up16 { get { return GetBitmap("window_up16"); } }
	}
}
