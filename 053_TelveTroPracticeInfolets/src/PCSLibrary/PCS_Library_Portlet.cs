/*
 * Hosts a WebView2 browser on the custom-format library page and turns its downloads into imports.
 * When the page starts a download, the portlet cancels it and passes the URL to Report.GetReport.
 * That method returns a plain Report, or a PremiumReport when the file name holds a marker. Import
 * runs license, role and user-input checks, fetches the file itself, imports it through
 * CustomFormatService and notifies a tracking URL. The portlet then shows the resulting success or
 * error message. Browser setup is asynchronous and is reported through volatile isReady and isDead
 * flags that WaitForReady polls.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Globalization;
using System.Net;
using System.Web;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Dashboard;
using static TelveTro.Common.DataSetTools;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Presentation;
using TelveTro.Practice.Reports.ImportExport;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;
using Microsoft.Web.WebView2.WinForms;
using Microsoft.Web.WebView2.Core;
using System.Threading.Tasks;

namespace TelveTro.Practice.Infolets.PCSLibrary
{
	internal class Report 
	{
		/// <summary>
		/// Marker searched for in the downloaded file name; it is stripped from the URL before a
		/// premium report fetches it.
		/// </summary>
		private const string premiumReportIdentfier = "z4s$";
		private readonly string _fullPath;
		protected readonly string _name;
		protected bool _requireInvoicePush;
		protected readonly bool _billable;

		/// <summary>
		/// Row returned by the last import; it is reset to null before each attempt.
		/// </summary>
		protected DataRow _savedReportRow;

		public Report( string fullPath, string name )
			: this( fullPath, name, false, false )
		{
		}

		protected Report( string fullPath, string name, bool billable, bool requireInvoicePush )
		{
			_billable = billable;
			_fullPath = fullPath;
			_name = name;
			_requireInvoicePush = requireInvoicePush;
		}

		public static Report GetReport( IWin32Window parentWindow, CoreWebView2DownloadStartingEventArgs e)
		{
			string urlString = e.DownloadOperation.Uri;
			var uri = new Uri(urlString);
			string fileName = Path.GetFileName(uri.LocalPath);
			// Two extensions are dropped: a path ending in Sales.v1.cfx gives Sales.v1 and then
			// Sales.
			string name = Path.GetFileNameWithoutExtension(Path.GetFileNameWithoutExtension(uri.LocalPath));
			if (fileName.Contains( premiumReportIdentfier ))
			{
				return new PremiumReport( parentWindow, urlString.Replace( premiumReportIdentfier, string.Empty), name);
			}
			return new Report( urlString, name );
		}

		public virtual string SuccessMessage
		{
			get { return PortletStrings.LibraryPortlet_ImportSuccess; }
		}

		public string ErrorMessage { get; protected set; }

		public char BillableValue
		{
			get { return _billable ? 't' : 'f'; }
		}

		/// <summary>
		/// These virtual hooks let derived reports add a license test, a required role, a user
		/// prompt and their own tracking call. The base passes all of them.
		/// </summary>
		protected virtual bool LicenseCheck()
		{
			return true;
		}

		[CanBeNull]
		protected virtual Privilege RequiredRole 
		{
			get { return null; }
		}

		protected virtual bool GetUserInput()
		{
			return true;
		}

		/// <summary>
		/// Steps run in order and stop at the first failure, with ErrorMessage set where the step
		/// provides one. A failed license check or user input returns false without setting it
		/// here.
		/// </summary>
		public virtual bool Import()
		{
			if (_name == null)
			{
				this.ErrorMessage = PortletStrings.LibraryPortlet_OrderIncomplete;
				return false;
			}

			if (!this.LicenseCheck())
			{
				return false;
			}

			if (RequiredRole != null && !ServiceManager.CurrentAuthorization.Privileges.HasRole(RequiredRole))
			{
				ErrorMessage = PortletStrings.LibraryPortlet_SecurityError;
				return false;
			}

			if ( !GetUserInput() )
				return false;

			try
			{
				var webClient = new WebClient();
				// The download goes to one fixed file under the user's local app data, so each
				// import overwrites the previous one.
				string path = Path.Combine( AppConfigFile.LocalUserAppDataPath, "TempCustomFormatImport.cfx" );

				File.WriteAllBytes( path, webClient.DownloadData( _fullPath ) );

				var customFormatService = new CustomFormatService();

				_savedReportRow = null;

				// Only InvalidOperationException is turned into ErrorMessage; other exceptions
				// propagate out of Import to the caller.
				using ( var fileStream = new FileStream( Path.Combine( path ), FileMode.Open ) )
				{
					_savedReportRow = customFormatService.ImportFromStream( fileStream );
					File.Delete( path );

					if ( _savedReportRow == null )
					{
						ErrorMessage = customFormatService.Error;
						return false;
					}
				}
			}

			catch ( InvalidOperationException ex )
			{
				ErrorMessage = ex.Message;
				return false;
			}

			var success = HitUrl();
			// A tracking failure fails the import only when an invoice push is required. Otherwise
			// Import returns true even though HitUrl has set ErrorMessage.
			return _requireInvoicePush ? success : true;
		}

		/// <summary>
		/// Sends a GET with the firm id, the HTML-encoded report name, the billable flag t or f and
		/// the staff id as query parameters. A WebException is logged and reported as the web error
		/// message.
		/// </summary>
		protected virtual bool HitUrl()
		{
			string reportName = HttpUtility.HtmlEncode(_name);
			WebResponse response = null;
			try
			{
				string uriString = StringFormatter.Format( "{0}?firmid={1}&reportname={2}&billable={3}&staffid={4}",
					GetUrl(),
					Formatter.FormatInteger( PracticeLicenseService.LicenseServiceInstance.FirmId, CultureInfo.InvariantCulture, true ),
					reportName,
					this.BillableValue.ToString(CultureInfo.InvariantCulture),
					ServiceManager.CurrentDataService.Authorization.StaffId);

				var request = (HttpWebRequest) WebRequest.Create(uriString);
				// Ten seconds, given in milliseconds.
				request.Timeout = 10000;

				response = request.GetResponse();
				return true;
			}
			catch ( WebException ex )
			{
				this.ErrorMessage = PortletStrings.LibraryPortlet_WebError;
				Logger.Error( ex );
				return false;
			}
			finally
			{
				// Closing the response releases the connection even though its body is never read.
				if ( response != null )
					response.Close();
			}
		}

		private static string GetUrl()
		{
			return "https://tracking.example/PortalService/pcsreporttracking.jsp";
		}
	}

	[Portlet]
	[SuppressMessage( "Microsoft.Maintainability", "CA1506" )]
	public class PracticeCSLibraryPortlet : PortletBase, ITranslator
	{
		private const string CustomFormatLibraryURL = "https://library.example/en-us/help/practice-cs/custom-format-library.html";

		/// <summary>
		/// Read from the app config key, falling back to the built-in library address.
		/// </summary>
		private readonly string _pcsLibraryUrl;

		/// <summary>
		/// These flags are set by the browser's async setup and its process-failure event and read
		/// by WaitForReady, so they are volatile.
		/// </summary>
		private volatile bool isReady = false;
		private volatile bool isDead = false;

		private System.ComponentModel.IContainer components;
		private WebView2 _webView;
		/// <summary>
		/// OnInitialized is called directly once the controls exist.
		/// </summary>
		public PracticeCSLibraryPortlet()
		{
			_pcsLibraryUrl = AppConfigFile.GetKeyData( "PracticeCSLibraryUrl", CustomFormatLibraryURL );
			InitializeComponent();
			OnInitialized();
		}

		/// <summary>
		/// Called from InitializeComponent without being awaited. The browser profile lives in a
		/// WebView2 folder under local app data. A failure is only logged, leaving isReady false.
		/// </summary>
		private async void InitializeWebView()
		{
			try
			{
				string userDataFolder = Path.Combine(AppConfigFile.LocalUserAppDataPath, "WebView2");
				var environment = await CoreWebView2Environment.CreateAsync(null, userDataFolder, null);
				await _webView.EnsureCoreWebView2Async(environment);
				this.isReady = true;
			}
			catch (Exception e)
			{
				Logger.Error(e.ToString());
			}
		}

		/// <summary>
		/// Polls every 500 ms until setup succeeds, then throws if the browser process has failed
		/// in the meantime.
		/// </summary>
		public async Task WaitForReady()
		{
			while (!this.isReady)
				await Task.Delay(TimeSpan.FromMilliseconds(500));

			if (this.isDead)
				throw new InvalidOperationException("WebView2 raised a \"ProcessFailed\"");
		}

		private void CoreWebView2_ProcessFailed(object sender, CoreWebView2ProcessFailedEventArgs e)
		{
			this.isDead = true;
		}

		/// <summary>
		/// Runs once the browser core exists; only then can the page be loaded and the download and
		/// failure handlers attached. Page script dialogs are also turned off here.
		/// </summary>
		private void _webView_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
		{
			if (this._webView.CoreWebView2 != null)
			{
				try
				{
					this._webView.Source = new Uri(this._pcsLibraryUrl);
					this._webView.CoreWebView2.DownloadStarting += this.WebView_Download;
					this._webView.CoreWebView2.Settings.AreDefaultScriptDialogsEnabled = false;
					this._webView.CoreWebView2.ProcessFailed += this.CoreWebView2_ProcessFailed;
				}
				catch (Exception ex)
				{
					Logger.Error(ex.ToString());
				}
			}
		}

		public static string PortletName
		{
			get
			{
				return StringFormatter.Format(Strings.PracticeCSLibraryPortlet_PortletName, BrandManager.GetProductName(Formatter.CurrentUICulture));
			}
		}
		public static bool IsAvailable { get { return true; } }
		public static System.Collections.Hashtable ContextPrivileges
		{
			get
			{
				var visibility = new System.Collections.Hashtable();
				visibility.Add("Home", Privileges.CSP_View_HomeDash_PCSConnect.Name);
				visibility.Add("Firm", Privileges.CSP_View_HomeDash_PCSConnect.Name);
				visibility.Add("Staff", Privileges.CSP_View_HomeDash_PCSConnect.Name);
				visibility.Add("Client", Privileges.CSP_View_HomeDash_PCSConnect.Name);
				return visibility;
			}
		}
		/// <summary>
		/// Shows the throbber and reloads the page from the configured address.
		/// </summary>
		public override void RefreshData()
		{
			this.ThrobberVisible = true;

			_webView.Source = new Uri(_pcsLibraryUrl);
		}

		protected override void OnInitialized()
		{
			base.OnInitialized();
		}

		public override void PerformTranslation()
		{
			base.PerformTranslation();
		}

		private void WebView_Download(object sender, CoreWebView2DownloadStartingEventArgs e)
		{
			using (new LargeObjectHeapTestDisabler())
			{
				// Cancelling stops the browser from saving the file, since Report downloads the
				// URL itself.
				e.Cancel = true;

				var report = Report.GetReport(this, e);

				// The import runs synchronously in the download event handler, so the portlet
				// waits until the download, import and tracking call finish.
				if (!report.Import())
				{
					MessageBox.Show( this, report.ErrorMessage, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error );
				}
				else
				{
					MessageBox.Show(this, report.SuccessMessage, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{					
					components.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// The completion handler is wired before InitializeWebView starts the browser setup, and
		/// all of this happens before EndInit.
		/// </summary>
		private void InitializeComponent()
		{
			this._webView = new Microsoft.Web.WebView2.WinForms.WebView2();
			((System.ComponentModel.ISupportInitialize)(this._webView)).BeginInit();
			this.SuspendLayout();
			// 
			// _webView
			// 
			this._webView.CreationProperties = null;
			this._webView.DefaultBackgroundColor = System.Drawing.Color.White;
			this._webView.Dock = System.Windows.Forms.DockStyle.Fill;
			this._webView.Location = new System.Drawing.Point(0, 0);
			this._webView.MinimumSize = new System.Drawing.Size(20, 20);
			this._webView.Name = "_webView";
			this._webView.Size = new System.Drawing.Size(329, 350);
			this._webView.TabIndex = 1;
			this._webView.ZoomFactor = 1D;
			this._webView.CoreWebView2InitializationCompleted += this._webView_CoreWebView2InitializationCompleted;
			// 
			// PracticeCSLibraryPortlet
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._webView);
			this.Name = "PracticeCSLibraryPortlet";
			this.Controls.SetChildIndex(this._webView, 0);
			this.InitializeWebView();
			((System.ComponentModel.ISupportInitialize)(this._webView)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
