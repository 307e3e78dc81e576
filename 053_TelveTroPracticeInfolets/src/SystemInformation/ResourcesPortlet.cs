/*
 * Shows a dashboard portlet with a two-column table of icons and link labels. The constructor
 * builds the controls and loads one image per row. It then sizes the icon column and calls
 * PerformTranslation, which gives each label its localized text and, for most labels, a link
 * target in Links[0].LinkData. Most label clicks go through resources_Click to ProcessLink, which
 * opens the target in an in-app browser screen or hands it to Process.Start. The help and
 * bulletins labels call help directly. OnLoad hides three rows for brand "DT", and RefreshData
 * hides the download label when ZenlelixVirtualOffice is set.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Controls.Web;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Settings;
using TelveTro.Practice.Resources;
using TelveTro.Practice.Images;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Infolets.SystemInformation
{
	/// <summary>
	/// The Resources portlet for the Home Dashboard.
	/// Provides links to useful external sites for our customers.
	/// </summary>
	public class ResourcesPortlet : PortletBase
	{
		/// <summary>
		/// Only ever disposed; InitializeComponent never assigns it, which is why Dispose checks it
		/// for null.
		/// </summary>
		private IContainer components;
		private LinkLabel 
			_helpTopicsLinkLabel,
			_productDownloadLinkLabel,
			_bulletinsLinkLabel,
			_askSupportLinkLabel,
			_csHomePageLinkLabel,
			_gettingStartedLinkLabel,
			_arne2LinkLabel,
			_supportPhoneQueuesLinkLabel,
			_supportHoursLinkLabel;
        private TableLayoutPanel _tableLayout;
        private PictureBox 
            _productDownloadPicture,
            _arne2Picture,
            _supportHoursPicture,
            _supportPhoneQueuesPicture,
            _askSupportPicture,
            _csHomePagePicture,
            _bulletinsPicture,
            _gettingStartedPicture,
            _helpTopicsPicture;

		/// <summary>
		/// Constructor.
		/// </summary>
		public ResourcesPortlet()
		{
			// Must run first: every following line dereferences controls created here.
			InitializeComponent();
            
            _supportHoursPicture.Image = Loader.LoadImage("PortletSupportHours", ResourceLoader.ImageTypes.Png);
            _supportPhoneQueuesPicture.Image = Loader.LoadImage("PortletSupportPhoneQueues", ResourceLoader.ImageTypes.Png);
            _arne2Picture.Image = Loader.LoadImage("PortletArne2", ResourceLoader.ImageTypes.Png);
            _gettingStartedPicture.Image = Loader.LoadImage("PortletGettingStartedGuide", ResourceLoader.ImageTypes.Png);
            _helpTopicsPicture.Image = Loader.LoadImage("PortletHelpTopics", ResourceLoader.ImageTypes.Png);
            _productDownloadPicture.Image = Loader.LoadImage("PortletProductDownload", ResourceLoader.ImageTypes.Png);
            _bulletinsPicture.Image = Loader.LoadImage("PortletBulletins", ResourceLoader.ImageTypes.Png);
            _askSupportPicture.Image = Loader.LoadImage("PortletAskSupportViaEmail", ResourceLoader.ImageTypes.Png);
            _csHomePagePicture.Image = Loader.LoadImage("PortletCSHomePage", ResourceLoader.ImageTypes.Png);
            
            // All pictures sit in column 0, so one picture's column index and width serve for the
            // whole icon column. The designer gives that width as 30.
            _tableLayout.ColumnStyles[_tableLayout.GetColumn(_supportHoursPicture)].Width = _supportHoursPicture.Width;

			// Without this call, every LinkData stays unset, and ProcessLink ignores clicks on
			// those labels.
			PerformTranslation();
		}

		#region Public Portlet Properties

		/// <summary>
		/// The name of this portlet.
		/// </summary>
		public static String PortletName
		{
			get
			{
				return Strings.ResourcesPortlet_PortletName;
			}
		}

		/// <summary>
		/// Is this portlet available for the current system settings?
		/// </summary>
		public static bool IsAvailable
		{
			get
			{
				// False only when the brand id is "DPM".
				return BrandManager.BrandId != "DPM";
			}
		}

		/// <summary>
		/// Collection of privileges, one for each context type.
		/// </summary>
		public static Hashtable ContextPrivileges
		{
			get
			{
				// A new table is built on each read, and all four context keys map to the same
				// privilege.
				Hashtable can_do = new Hashtable();
				can_do["Home"] = Privileges.CSP_View_HomeDash_Resources;
				can_do["Firm"] = Privileges.CSP_View_HomeDash_Resources;
				can_do["Staff"] = Privileges.CSP_View_HomeDash_Resources;
				can_do["Client"] = Privileges.CSP_View_HomeDash_Resources;
				return can_do;
			}
		}

		#endregion

		#region Public Methods

		public override void HeaderClickAction()
		{
			// A header click opens help, the same as the help topics label.
			RequestHelp();
		}

		public override void RefreshData()
		{
			ThrobberVisible = true;
			_tableLayout.Visible = false;

            // Only the label is hidden; its picture in row 8 stays visible. Nothing here shows the
            // label again once it is hidden.
            if (ZenlelixEnvironment.ZenlelixVirtualOffice)
            {
                _productDownloadLinkLabel.Visible = false;
            }
            
            ThrobberVisible = false;
			_tableLayout.Visible = true;
        }

		public override void PerformTranslation()
		{
			// Base work runs first, then link targets, then texts.
			base.PerformTranslation();

			// Set documents of link labels.
			_gettingStartedLinkLabel.Links[0].LinkData = new WebBrowserLinkInfo(new WebBrowserPage( 
				PortletStrings.ResourcesPortlet_Getting_Started_Guide, 
				ZenlelixHelp.Default.GetHelpUri().AbsoluteUri, 
				WebBrowserPageType.WebPage ), null);

			_csHomePageLinkLabel.Links[0].LinkData = new WebBrowserLinkInfo( 
				WebBrowserPageAddresses.Instance.TelveTroHomePage, null);

			_askSupportLinkLabel.Links[0].LinkData = new WebBrowserLinkInfo( 
				WebBrowserPageAddresses.Instance.ContactSupportViaWeb, null); 

			_supportPhoneQueuesLinkLabel.Links[0].LinkData = new WebBrowserLinkInfo(
				WebBrowserPageAddresses.Instance.SupportPhoneQueues, null); 

			_supportHoursLinkLabel.Links[0].LinkData = new WebBrowserLinkInfo(
				WebBrowserPageAddresses.Instance.SupportHours, null); 

			_productDownloadLinkLabel.Links[0].LinkData = new WebBrowserLinkInfo(
				WebBrowserPageAddresses.Instance.ProductSupportAndServices, null);

			_arne2LinkLabel.Links[0].LinkData = new WebBrowserLinkInfo( 
				WebBrowserPageAddresses.Instance.Arne2, null);

			// Just set the link labels' Text property.
			_gettingStartedLinkLabel.Text = PortletStrings.ResourcesPortlet_Getting_Started_Guide;
			_arne2LinkLabel.Text = PortletStrings.ResourcesPortlet_The_ARNE_Community;
			_supportPhoneQueuesLinkLabel.Text = PortletStrings.ResourcesPortlet_Support_Queue_Options;
			_supportHoursLinkLabel.Text = PortletStrings.ResourcesPortlet_Support_Hours;
			_helpTopicsLinkLabel.Text = PortletStrings.ResourcesPortlet_Help____How_To;
			_productDownloadLinkLabel.Text = PortletStrings.ResourcesPortlet_Product_Downloads;
			_bulletinsLinkLabel.Text = PortletStrings.ResourcesPortlet_Bulletins;
			// These two texts come from BrandManager rather than PortletStrings, so they vary with
			// the brand.
			_askSupportLinkLabel.Text = BrandManager.GetString("Product_Support", Formatter.CurrentUICulture);

			_csHomePageLinkLabel.Text = BrandManager.GetString("Home_Page", Formatter.CurrentUICulture);
		}
		
		#endregion

		#region Control Overrides

		/// <summary>
		/// Hide the links that don't apply to the current brand.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad (e);

			// In design mode all rows stay visible, so the designer shows the full layout.
			if (!ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this))
			{
				// For "DT", both the label and the picture of the community, phone queue and
				// support hours rows are hidden, so those rows show nothing.
				bool is_dt = BrandManager.BrandId == "DT";

				_arne2LinkLabel.Visible = !is_dt;
                _arne2Picture.Visible = !is_dt;
                
				_supportPhoneQueuesLinkLabel.Visible = !is_dt;
                _supportPhoneQueuesPicture.Visible = !is_dt;

                _supportHoursLinkLabel.Visible = !is_dt;
                _supportHoursPicture.Visible = !is_dt;
            }
		}
		#endregion

		#region Event Processing

		/// <summary>
		/// Launch help for this portlet.
		/// </summary>
		private static void RequestHelp()
		{
			ZenlelixHelp.Default.RequestHelp(String.Empty);
		}

		/// <summary>
		/// Launch the bulletins file.
		/// </summary>
		private static void LaunchBulletins()
		{
			// Uses the parameterless RequestHelp overload, unlike RequestHelp above.
			ZenlelixHelp.Default.RequestHelp();
		}

		/// <summary>
		/// Create the path to the bulletins file (in the installation folder).
		/// </summary>
		/// <returns></returns>
		public static string CreateBulletinPath()
		{
			// Example: brand "DT" with a French UI culture gives
			// StartupPath\Bulletins\DTBulletins.fr.xml. "DT" with any other language gives
			// DTBulletins.en.xml. Any other brand gives Bulletins.xml.
			string file;
			if (BrandManager.BrandId == "DT")
			{
				if (Formatter.CurrentUICulture.TwoLetterISOLanguageName == "fr")
				{
					file = "DTBulletins.fr.xml";
				}
				else
				{
					file = "DTBulletins.en.xml";
				}
			}
			else
			{
				file = "Bulletins.xml";
			}
			// The inner Combine puts the file under the Bulletins subfolder of the startup folder.
			file = Path.Combine(Application.StartupPath, Path.Combine("Bulletins", file));
			return file;
		}

		/// <summary>
		/// Process link.
		/// </summary>
		/// <param name="link"></param>
		private void ProcessLink(LinkLabel.Link link)
		{
			// if we get a link and it isn't null
			if ( link.LinkData != null )
			{
				// Open the CSBrowser if its a WebBrowserLink
				if ( link.LinkData.GetType() == typeof( WebBrowserLinkInfo ) )
				{
					// Finds the screen container holding this portlet and asks it to open a
					// WebBrowserScreen with the link data.
					ScreenContainerPanel.GetMyScreenContainer( this ).DoLink(
						typeof( WebBrowserScreen ), link.LinkData );
				}
				else
				{
					// Otherwise, use ShellExecute(ish)
					if (link.LinkData.ToString().Length > 0)
					{
						// Launch new browser instance with the URL specified.
						try
						{
							// Passes the data's text to the shell. Only Win32Exception is caught
							// below; other exceptions propagate.
							Process.Start(link.LinkData.ToString());
						}
						catch (Win32Exception e)
						{
							// The message shows the link data and the exception in the current UI
							// culture, titled with the product name.
							string msg = string.Format(Formatter.CurrentUICulture, PortletStrings.ResourcesPortlet_LaunchBrowserError, link.LinkData, e);
							MessageBox.Show(this, msg, BrandManager.GetProductName(Formatter.CurrentUICulture));
						}
					}
				}
			}
		}

		/// <summary>
		/// A user clicked on a link label, so process the link.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void resources_Click(object sender, EventArgs e)
		{
			// Senders that are not LinkLabels are ignored, and only the first link of a label is
			// used.
			LinkLabel ll = sender as LinkLabel;
			if (ll != null)
			{
				ProcessLink(ll.Links[0]);
			}
		}

		private void _helpTopicsLinkLabel_Click(object sender, System.EventArgs e)
		{
			// Launch Help.
			RequestHelp();
		}

		private void _bulletinsLinkLabel_Click(object sender, System.EventArgs e)
		{
			LaunchBulletins();		
		}

		/// <summary>
		/// Handle changes to the table layout panels size.
		/// Update the AutoScrollMinSize to stay current with our sizing needs.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void _tableLayout_Resize(object sender, EventArgs e)
		{
			// Keeps the scroll minimum equal to the table's size, replacing the designer's
			// 220x250, so the portlet scrolls whenever it is smaller than its content.
			AutoScrollMinSize = _tableLayout.Size;
		}

		#endregion

        #region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Managed components are released only on an explicit Dispose, not from a finalizer.
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			// Base disposal still runs in both cases and handles the child controls.
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this._supportHoursLinkLabel = new System.Windows.Forms.LinkLabel();
            this._supportPhoneQueuesLinkLabel = new System.Windows.Forms.LinkLabel();
            this._arne2LinkLabel = new System.Windows.Forms.LinkLabel();
            this._gettingStartedLinkLabel = new System.Windows.Forms.LinkLabel();
            this._helpTopicsLinkLabel = new System.Windows.Forms.LinkLabel();
            this._productDownloadLinkLabel = new System.Windows.Forms.LinkLabel();
            this._bulletinsLinkLabel = new System.Windows.Forms.LinkLabel();
            this._askSupportLinkLabel = new System.Windows.Forms.LinkLabel();
            this._csHomePageLinkLabel = new System.Windows.Forms.LinkLabel();
            this._tableLayout = new System.Windows.Forms.TableLayoutPanel();
            this._productDownloadPicture = new System.Windows.Forms.PictureBox();
            this._arne2Picture = new System.Windows.Forms.PictureBox();
            this._supportHoursPicture = new System.Windows.Forms.PictureBox();
            this._supportPhoneQueuesPicture = new System.Windows.Forms.PictureBox();
            this._askSupportPicture = new System.Windows.Forms.PictureBox();
            this._csHomePagePicture = new System.Windows.Forms.PictureBox();
            this._bulletinsPicture = new System.Windows.Forms.PictureBox();
            this._gettingStartedPicture = new System.Windows.Forms.PictureBox();
            this._helpTopicsPicture = new System.Windows.Forms.PictureBox();
            this._tableLayout.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._productDownloadPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._arne2Picture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._supportHoursPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._supportPhoneQueuesPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._askSupportPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._csHomePagePicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._bulletinsPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._gettingStartedPicture)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._helpTopicsPicture)).BeginInit();
            this.SuspendLayout();
            // 
            // _supportHoursLinkLabel
            // 
            this._supportHoursLinkLabel.AutoSize = true;
            this._supportHoursLinkLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this._supportHoursLinkLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._supportHoursLinkLabel.LinkColor = System.Drawing.Color.Blue;
            this._supportHoursLinkLabel.Location = new System.Drawing.Point(39, 216);
            this._supportHoursLinkLabel.Name = "_supportHoursLinkLabel";
            this._supportHoursLinkLabel.Size = new System.Drawing.Size(1, 36);
            this._supportHoursLinkLabel.TabIndex = 0;
            this._supportHoursLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._supportHoursLinkLabel.VisitedLinkColor = System.Drawing.Color.Blue;
            this._supportHoursLinkLabel.Click += new System.EventHandler(this.resources_Click);
            // 
            // _supportPhoneQueuesLinkLabel
            // 
            this._supportPhoneQueuesLinkLabel.AutoSize = true;
            this._supportPhoneQueuesLinkLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this._supportPhoneQueuesLinkLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._supportPhoneQueuesLinkLabel.LinkColor = System.Drawing.Color.Blue;
            this._supportPhoneQueuesLinkLabel.Location = new System.Drawing.Point(39, 180);
            this._supportPhoneQueuesLinkLabel.Name = "_supportPhoneQueuesLinkLabel";
            this._supportPhoneQueuesLinkLabel.Size = new System.Drawing.Size(1, 36);
            this._supportPhoneQueuesLinkLabel.TabIndex = 0;
            this._supportPhoneQueuesLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._supportPhoneQueuesLinkLabel.VisitedLinkColor = System.Drawing.Color.Blue;
            this._supportPhoneQueuesLinkLabel.Click += new System.EventHandler(this.resources_Click);
            // 
            // _arne2LinkLabel
            // 
            this._arne2LinkLabel.AutoSize = true;
            this._arne2LinkLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this._arne2LinkLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._arne2LinkLabel.LinkColor = System.Drawing.Color.Blue;
            this._arne2LinkLabel.Location = new System.Drawing.Point(39, 252);
            this._arne2LinkLabel.Name = "_arne2LinkLabel";
            this._arne2LinkLabel.Size = new System.Drawing.Size(1, 36);
            this._arne2LinkLabel.TabIndex = 0;
            this._arne2LinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._arne2LinkLabel.VisitedLinkColor = System.Drawing.Color.Blue;
            this._arne2LinkLabel.Click += new System.EventHandler(this.resources_Click);
            // 
            // _gettingStartedLinkLabel
            // 
            this._gettingStartedLinkLabel.AutoSize = true;
            this._gettingStartedLinkLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this._gettingStartedLinkLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gettingStartedLinkLabel.LinkColor = System.Drawing.Color.Blue;
            this._gettingStartedLinkLabel.Location = new System.Drawing.Point(39, 36);
            this._gettingStartedLinkLabel.Name = "_gettingStartedLinkLabel";
            this._gettingStartedLinkLabel.Size = new System.Drawing.Size(1, 36);
            this._gettingStartedLinkLabel.TabIndex = 0;
            this._gettingStartedLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._gettingStartedLinkLabel.VisitedLinkColor = System.Drawing.Color.Blue;
            this._gettingStartedLinkLabel.Click += new System.EventHandler(this.resources_Click);
            // 
            // _helpTopicsLinkLabel
            // 
            this._helpTopicsLinkLabel.AutoSize = true;
            this._helpTopicsLinkLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this._helpTopicsLinkLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._helpTopicsLinkLabel.LinkColor = System.Drawing.Color.Blue;
            this._helpTopicsLinkLabel.Location = new System.Drawing.Point(39, 0);
            this._helpTopicsLinkLabel.Name = "_helpTopicsLinkLabel";
            this._helpTopicsLinkLabel.Size = new System.Drawing.Size(1, 36);
            this._helpTopicsLinkLabel.TabIndex = 0;
            this._helpTopicsLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._helpTopicsLinkLabel.VisitedLinkColor = System.Drawing.Color.Blue;
            this._helpTopicsLinkLabel.Click += new System.EventHandler(this._helpTopicsLinkLabel_Click);
            // 
            // _productDownloadLinkLabel
            // 
            this._productDownloadLinkLabel.AutoSize = true;
            this._productDownloadLinkLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this._productDownloadLinkLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._productDownloadLinkLabel.LinkColor = System.Drawing.Color.Blue;
            this._productDownloadLinkLabel.Location = new System.Drawing.Point(39, 288);
            this._productDownloadLinkLabel.Name = "_productDownloadLinkLabel";
            this._productDownloadLinkLabel.Size = new System.Drawing.Size(1, 36);
            this._productDownloadLinkLabel.TabIndex = 0;
            this._productDownloadLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._productDownloadLinkLabel.VisitedLinkColor = System.Drawing.Color.Blue;
            this._productDownloadLinkLabel.Click += new System.EventHandler(this.resources_Click);
            // 
            // _bulletinsLinkLabel
            // 
            this._bulletinsLinkLabel.AutoSize = true;
            this._bulletinsLinkLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this._bulletinsLinkLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._bulletinsLinkLabel.LinkColor = System.Drawing.Color.Blue;
            this._bulletinsLinkLabel.Location = new System.Drawing.Point(39, 72);
            this._bulletinsLinkLabel.Name = "_bulletinsLinkLabel";
            this._bulletinsLinkLabel.Size = new System.Drawing.Size(1, 36);
            this._bulletinsLinkLabel.TabIndex = 0;
            this._bulletinsLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._bulletinsLinkLabel.VisitedLinkColor = System.Drawing.Color.Blue;
            this._bulletinsLinkLabel.Click += new System.EventHandler(this._bulletinsLinkLabel_Click);
            // 
            // _askSupportLinkLabel
            // 
            this._askSupportLinkLabel.AutoSize = true;
            this._askSupportLinkLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this._askSupportLinkLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._askSupportLinkLabel.LinkColor = System.Drawing.Color.Blue;
            this._askSupportLinkLabel.Location = new System.Drawing.Point(39, 144);
            this._askSupportLinkLabel.Name = "_askSupportLinkLabel";
            this._askSupportLinkLabel.Size = new System.Drawing.Size(1, 36);
            this._askSupportLinkLabel.TabIndex = 0;
            this._askSupportLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._askSupportLinkLabel.VisitedLinkColor = System.Drawing.Color.Blue;
            this._askSupportLinkLabel.Click += new System.EventHandler(this.resources_Click);
            // 
            // _csHomePageLinkLabel
            // 
            this._csHomePageLinkLabel.AutoSize = true;
            this._csHomePageLinkLabel.Cursor = System.Windows.Forms.Cursors.Hand;
            this._csHomePageLinkLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._csHomePageLinkLabel.LinkColor = System.Drawing.Color.Blue;
            this._csHomePageLinkLabel.Location = new System.Drawing.Point(39, 108);
            this._csHomePageLinkLabel.Name = "_csHomePageLinkLabel";
            this._csHomePageLinkLabel.Size = new System.Drawing.Size(1, 36);
            this._csHomePageLinkLabel.TabIndex = 0;
            this._csHomePageLinkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this._csHomePageLinkLabel.VisitedLinkColor = System.Drawing.Color.Blue;
            this._csHomePageLinkLabel.Click += new System.EventHandler(this.resources_Click);
            // 
            // _tableLayout
            // 
            this._tableLayout.AutoSize = true;
            this._tableLayout.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._tableLayout.ColumnCount = 2;
            this._tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayout.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayout.Controls.Add(this._productDownloadPicture, 0, 8);
            this._tableLayout.Controls.Add(this._arne2Picture, 0, 7);
            this._tableLayout.Controls.Add(this._supportHoursPicture, 0, 6);
            this._tableLayout.Controls.Add(this._supportPhoneQueuesPicture, 0, 5);
            this._tableLayout.Controls.Add(this._askSupportPicture, 0, 4);
            this._tableLayout.Controls.Add(this._csHomePagePicture, 0, 3);
            this._tableLayout.Controls.Add(this._bulletinsPicture, 0, 2);
            this._tableLayout.Controls.Add(this._gettingStartedPicture, 0, 1);
            this._tableLayout.Controls.Add(this._productDownloadLinkLabel, 1, 8);
            this._tableLayout.Controls.Add(this._arne2LinkLabel, 1, 7);
            this._tableLayout.Controls.Add(this._supportHoursLinkLabel, 1, 6);
            this._tableLayout.Controls.Add(this._helpTopicsLinkLabel, 1, 0);
            this._tableLayout.Controls.Add(this._supportPhoneQueuesLinkLabel, 1, 5);
            this._tableLayout.Controls.Add(this._gettingStartedLinkLabel, 1, 1);
            this._tableLayout.Controls.Add(this._bulletinsLinkLabel, 1, 2);
            this._tableLayout.Controls.Add(this._csHomePageLinkLabel, 1, 3);
            this._tableLayout.Controls.Add(this._askSupportLinkLabel, 1, 4);
            this._tableLayout.Controls.Add(this._helpTopicsPicture, 0, 0);
            this._tableLayout.Location = new System.Drawing.Point(3, 3);
            this._tableLayout.Name = "_tableLayout";
            this._tableLayout.RowCount = 11;
            this._tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayout.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayout.Size = new System.Drawing.Size(42, 324);
            this._tableLayout.TabIndex = 2;
            this._tableLayout.Resize += new System.EventHandler(this._tableLayout_Resize);
            // 
            // _productDownloadPicture
            // 
            this._productDownloadPicture.Dock = System.Windows.Forms.DockStyle.Fill;
            this._productDownloadPicture.Location = new System.Drawing.Point(3, 291);
            this._productDownloadPicture.Name = "_productDownloadPicture";
            this._productDownloadPicture.Size = new System.Drawing.Size(30, 30);
            this._productDownloadPicture.TabIndex = 9;
            this._productDownloadPicture.TabStop = false;
            // 
            // _arne2Picture
            // 
            this._arne2Picture.Dock = System.Windows.Forms.DockStyle.Fill;
            this._arne2Picture.Location = new System.Drawing.Point(3, 255);
            this._arne2Picture.Name = "_arne2Picture";
            this._arne2Picture.Size = new System.Drawing.Size(30, 30);
            this._arne2Picture.TabIndex = 8;
            this._arne2Picture.TabStop = false;
            // 
            // _supportHoursPicture
            // 
            this._supportHoursPicture.Dock = System.Windows.Forms.DockStyle.Fill;
            this._supportHoursPicture.Location = new System.Drawing.Point(3, 219);
            this._supportHoursPicture.Name = "_supportHoursPicture";
            this._supportHoursPicture.Size = new System.Drawing.Size(30, 30);
            this._supportHoursPicture.TabIndex = 7;
            this._supportHoursPicture.TabStop = false;
            // 
            // _supportPhoneQueuesPicture
            // 
            this._supportPhoneQueuesPicture.Dock = System.Windows.Forms.DockStyle.Fill;
            this._supportPhoneQueuesPicture.Location = new System.Drawing.Point(3, 183);
            this._supportPhoneQueuesPicture.Name = "_supportPhoneQueuesPicture";
            this._supportPhoneQueuesPicture.Size = new System.Drawing.Size(30, 30);
            this._supportPhoneQueuesPicture.TabIndex = 6;
            this._supportPhoneQueuesPicture.TabStop = false;
            // 
            // _askSupportPicture
            // 
            this._askSupportPicture.Dock = System.Windows.Forms.DockStyle.Fill;
            this._askSupportPicture.Location = new System.Drawing.Point(3, 147);
            this._askSupportPicture.Name = "_askSupportPicture";
            this._askSupportPicture.Size = new System.Drawing.Size(30, 30);
            this._askSupportPicture.TabIndex = 5;
            this._askSupportPicture.TabStop = false;
            // 
            // _csHomePagePicture
            // 
            this._csHomePagePicture.Dock = System.Windows.Forms.DockStyle.Fill;
            this._csHomePagePicture.Location = new System.Drawing.Point(3, 111);
            this._csHomePagePicture.Name = "_csHomePagePicture";
            this._csHomePagePicture.Size = new System.Drawing.Size(30, 30);
            this._csHomePagePicture.TabIndex = 4;
            this._csHomePagePicture.TabStop = false;
            // 
            // _bulletinsPicture
            // 
            this._bulletinsPicture.Dock = System.Windows.Forms.DockStyle.Fill;
            this._bulletinsPicture.Location = new System.Drawing.Point(3, 75);
            this._bulletinsPicture.Name = "_bulletinsPicture";
            this._bulletinsPicture.Size = new System.Drawing.Size(30, 30);
            this._bulletinsPicture.TabIndex = 3;
            this._bulletinsPicture.TabStop = false;
            // 
            // _gettingStartedPicture
            // 
            this._gettingStartedPicture.Dock = System.Windows.Forms.DockStyle.Fill;
            this._gettingStartedPicture.Location = new System.Drawing.Point(3, 39);
            this._gettingStartedPicture.Name = "_gettingStartedPicture";
            this._gettingStartedPicture.Size = new System.Drawing.Size(30, 30);
            this._gettingStartedPicture.TabIndex = 2;
            this._gettingStartedPicture.TabStop = false;
            // 
            // _helpTopicsPicture
            // 
            this._helpTopicsPicture.Dock = System.Windows.Forms.DockStyle.Fill;
            this._helpTopicsPicture.Location = new System.Drawing.Point(3, 3);
            this._helpTopicsPicture.Name = "_helpTopicsPicture";
            this._helpTopicsPicture.Size = new System.Drawing.Size(30, 30);
            this._helpTopicsPicture.TabIndex = 1;
            this._helpTopicsPicture.TabStop = false;
            // 
            // ResourcesPortlet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScrollMinSize = new System.Drawing.Size(220, 250);
            this.Controls.Add(this._tableLayout);
            this.Name = "ResourcesPortlet";
            this.Size = new System.Drawing.Size(270, 349);
            this.Controls.SetChildIndex(this._tableLayout, 0);
            this._tableLayout.ResumeLayout(false);
            this._tableLayout.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._productDownloadPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._arne2Picture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._supportHoursPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._supportPhoneQueuesPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._askSupportPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._csHomePagePicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._bulletinsPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._gettingStartedPicture)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._helpTopicsPicture)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

    }
}
