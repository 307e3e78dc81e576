/*
 * Shows a GoFileRoom folder-search page in an embedded WebView2 browser as a dialog that closes
 * once the user picks a workflow. The constructor starts InitializeAsync, which creates a WebView2
 * environment under the local user data folder and then sets isReady. OnLoad logs on, waits for
 * readiness and navigates to the folder search page. When a loaded page's HTML contains
 * getfilingxml, the DOMContentLoaded handler rebuilds it as a WinForms document and reads
 * SelectedWorkflow from it. A navigation to closeprogram.asp also ends the dialog with OK.
 */
using System;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using Microsoft.Web.WebView2.Core;

namespace TelveTro.Practice.Integration.GoFileRoom
{
	public class GoFileRoomWorkflowForm : JalsaLiaForm
	{
		/// <summary>
		/// Both flags are volatile because WaitForReady polls them from async continuations while
		/// other callbacks set them.
		/// </summary>
		private volatile bool isReady;
		private volatile bool isDead;
		private System.ComponentModel.IContainer components;
		private Microsoft.Web.WebView2.WinForms.WebView2 _webView;
		
		public GoFileRoomWorkflowForm()
		{
			InitializeComponent();
			InitializeAsync();
		}

		/// <summary>
		/// This is async void, so the constructor starts it without waiting; WaitForReady is how
		/// other code learns that it has finished.
		/// </summary>
		private async void InitializeAsync()
		{
			var userDataFolder = System.IO.Path.Combine(AppConfigFile.LocalUserAppDataPath, "WebView2");
			var environment = await CoreWebView2Environment.CreateAsync(null, userDataFolder);
			await _webView.EnsureCoreWebView2Async(environment);
			_webView.CoreWebView2.ProcessFailed += CoreWebView2_ProcessFailed;
			_webView.CoreWebView2.Settings.AreDefaultScriptDialogsEnabled = false;
			ResizeRedraw = true;
			// Set last, so waiters go on only after the ProcessFailed handler and the settings are
			// in place.
			isReady = true;
		}

		/// <summary>
		/// Polls every 500 ms and returns only after InitializeAsync has set isReady, then throws
		/// if a process failure was recorded by that time.
		/// </summary>
		public async Task WaitForReady()
		{
			while (!isReady)
			{
				await Task.Delay(TimeSpan.FromMilliseconds(500));
			}
			// isDead is checked once, after readiness, so a failure raised later is not reported
			// to this waiter.
			if (isDead)
				throw new InvalidOperationException("WebView2 raised a \"ProcessFailed\"");
		}

		private void CoreWebView2_ProcessFailed(object sender, CoreWebView2ProcessFailedEventArgs e)
		{
			isDead = true;
		}

		public override void PerformTranslation()
		{
			base.PerformTranslation();
			Text = IntegrationStrings.GoFileRoomWorkflowForm_SelectWorkflow;
		}

		protected override async void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (DesignMode)
				return;
			// Item1 is the success flag. On success Item2 goes into the navigation URL, and on
			// failure it is shown as the error message.
			var loginRequest = WorkflowUtilities.LogOn();
			
			if (loginRequest.Item1)
			{
				await WaitForReady();

				_webView.Source = new Uri(WorkflowUtilities.FindNavigationUrl(GoFileRoomPageType.FolderSearch, loginRequest.Item2));
			}
			else
			{
				MessageBox.Show(FindForm(), loginRequest.Item2, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				// Setting DialogResult closes the modal form with Cancel.
				DialogResult = DialogResult.Cancel;
			}
		}

		public string ClientName { get; set; }
		public string ClientNumber { get; set; }

		public Workflow SelectedWorkflow { get; private set; }

		/// <summary>
		/// Subscribed in the InitializationCompleted handler, so it runs for every page load after
		/// that, including pages with no workflow data.
		/// </summary>
		private async void WebView_CoreWebView2_DOMContentLoaded(object sender, CoreWebView2DOMContentLoadedEventArgs e)
		{
			await WaitForReady();

			// Deserialized/not usable string version of the file content
		    var resultString = await _webView.CoreWebView2.ExecuteScriptAsync("document.body.outerHTML");
			// ExecuteScriptAsync returns the script result JSON-encoded, so the HTML arrives as a
			// quoted string that is decoded before use.
			var jsonString = resultString;
			// If we find the file in the HTML
			if (jsonString.IndexOf("getfilingxml", StringComparison.OrdinalIgnoreCase) >= 0)
			{
				// Deserialized/usable version of the file content
                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<string>(jsonString);               

				// temporary webbrowser to turn string definition of document into actual document
				var newDoc = new WebBrowser {ScriptErrorsSuppressed = true, DocumentText = jsonString};
				// The WebBrowser first holds the still-encoded text; OpenNew then replaces its
				// document and writes the decoded HTML into it.
				if (newDoc.Document != null)
				{
					var doc = newDoc.Document.OpenNew(true);
					doc.Write(result);
				}

				var document = newDoc.Document;

				// WorkflowUtilities reads the workflow fields out of the rebuilt document.
				SelectedWorkflow = WorkflowUtilities.LoadWorkflowProperties(document);

				// Closes the dialog with OK once SelectedWorkflow has been filled.
				DialogResult = DialogResult.OK;
			}
		}

		/// <summary>
		/// DOMContentLoaded can be hooked only after CoreWebView2 exists, which is why the
		/// subscription waits for this event.
		/// </summary>
		private async void WebView_CoreWebView2InitializationCompleted(object sender, CoreWebView2InitializationCompletedEventArgs e)
		{
			await WaitForReady();

			_webView.CoreWebView2.DOMContentLoaded += WebView_CoreWebView2_DOMContentLoaded;
		}

		private void WebView_NavigationStarting(object sender, CoreWebView2NavigationStartingEventArgs e)
		{
			// This also closes with OK, even when no workflow page was loaded, so SelectedWorkflow
			// can still be null.
			if (e.Uri.EndsWith("closeprogram.asp", StringComparison.OrdinalIgnoreCase))
			{
				DialogResult = DialogResult.OK;
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Disposes the designer container; base.Dispose handles the rest.
			if (disposing && components != null)
				components.Dispose();
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			_webView = new Microsoft.Web.WebView2.WinForms.WebView2();
			((System.ComponentModel.ISupportInitialize)_webView).BeginInit();
			SuspendLayout();
			// 
			// _webView
			// 
			_webView.AllowExternalDrop = true;
			_webView.CreationProperties = null;
			_webView.DefaultBackgroundColor = Color.White;
			_webView.Dock = DockStyle.Fill;
			_webView.Location = new System.Drawing.Point(0, 0);
			_webView.MinimumSize = new System.Drawing.Size(20, 20);
			_webView.Name = "_webView";
			_webView.Size = new System.Drawing.Size(997, 563);
			_webView.TabIndex = 5;
			_webView.ZoomFactor = 1D;
			_webView.CoreWebView2InitializationCompleted += WebView_CoreWebView2InitializationCompleted;
			_webView.NavigationStarting += WebView_NavigationStarting;
			// 
			// GoFileRoomWorkflowForm
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(997, 563);
			Controls.Add(_webView);
			Name = "GoFileRoomWorkflowForm";
			StartPosition = FormStartPosition.CenterScreen;
			Controls.SetChildIndex(_webView, 0);
			((System.ComponentModel.ISupportInitialize)_webView).EndInit();
			ResumeLayout(false);
		}
	}
}
