/*
 * Shows a dashboard portlet that lists machine, product, datasharing and connection details in a
 * read-only two-column grid. RefreshData hides the grid, shows the throbber and queues background
 * work. That work enumerates GetModels, resolves each row's Deferred value, copies it into Value
 * and writes every row to the system data file. The completion delegate then binds the list and
 * bolds the header rows. PerformTranslation refreshes names and values of the bound list, and
 * HeaderClickAction reads the data file back into a dialog, showing an error box instead when the
 * file is absent.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.IO;
using System.Resources;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Datasharing;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Practice.Controls.Grid;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;
namespace TelveTro.Practice.Infolets.SystemInformation
{
	[Portlet]
	public class SystemInformationPortlet : PortletBase
	{
        #region Fields
        /// <summary>
        /// Created on first use by the ResourceManager property and shared by every instance; each
        /// row model's default display name reads through it.
        /// </summary>
        private static DecoratingResourceManager _resourceManager;
        private System.ComponentModel.IContainer components;
		private Common.Controls.Grid.CommonAccessGrid _grid;
        /// <summary>
        /// Holds the model-building work queued by RefreshData; Dispose cancels all of its tasks.
        /// </summary>
        private readonly BackgroundTaskQueue _taskQueue = new BackgroundTaskQueue();
        #endregion

        #region Constructors
        public SystemInformationPortlet()
		{
			// Must run before the effect calls below, because it is what creates _grid.
			InitializeComponent();

		    _grid.ApplyStandardEffect();
		    _grid.ApplyReadOnlyEffect();
		    _grid.ApplyNoSelectionEffect();
        }
		#endregion

		#region Properties
		public static string PortletName
		{
			get 
			{
				return TelveTro.Practice.Resources.Strings.SystemInformationPortlet_PortletName;
			}
		}

		/// <summary>
		/// The portlet is offered only when the virtual office environment flag is false.
		/// </summary>
		public static bool IsAvailable
		{
			get
			{
				return !ZenlelixEnvironment.ZenlelixVirtualOffice;
			}
		}

		/// <summary>
		/// Each of the four dashboard contexts maps to the same system information view privilege.
		/// </summary>
		public static System.Collections.Hashtable ContextPrivileges
		{
			get
			{
				System.Collections.Hashtable privs = new System.Collections.Hashtable();
				privs["Home"] = Privileges.CSP_View_HomeDash_SystemInfo;
				privs["Firm"] = Privileges.CSP_View_HomeDash_SystemInfo;
				privs["Staff"] = Privileges.CSP_View_HomeDash_SystemInfo;
				privs["Client"] = Privileges.CSP_View_HomeDash_SystemInfo;
				return privs;
			}
		}
		#endregion

		#region Dashboard Implementation

		public override void HeaderClickAction()
		{
			string data = string.Empty;
			// Copied while data is still empty, so the form's second argument is the empty string
			// whatever the file holds.
			string powerActionData = data;
			if (File.Exists(SystemInfo.SystemDataFileLocation))
			{
				try
				{
					// FileShare.Read lets other readers open the file at the same time but not
					// writers.
					using (FileStream fileStream = new FileStream(SystemInfo.SystemDataFileLocation, FileMode.Open, FileAccess.Read, FileShare.Read))
					{
						// The buffer is sized to the stream length at open time and filled by one
						// Read call before UTF-8 decoding.
						byte[] textBytes = new byte[fileStream.Length];
						fileStream.Read(textBytes, 0, (int) fileStream.Length);
						data = Encoding.UTF8.GetString(textBytes);
					}
				}
				catch (IOException exception)
				{
					// An IOException is only logged; control still reaches the dialog, with data
					// left empty if decoding was never reached.
					Logger.Info(exception);
				}
			}
			else
			{
				// When the file is missing, an error box titled with the product name for the
				// current UI culture is shown and no dialog opens.
				MessageBox.Show(PortletStrings.SystemInformationPortlet_Error_File_not_found, 
					BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			Logger.Info(data);

			// The form is disposed as soon as the modal dialog closes.
			using (SystemInformationForm form = new SystemInformationForm(PortletStrings.SystemInformationPortlet_System_Data, powerActionData, data))
			{
                form.ShowDialog();
			}
		}

        internal static ResourceManager ResourceManager
        {
            get
            {
                // Lazy creation: the first access builds the manager over the PortletStrings
                // resources of this assembly, and later accesses return the same object.
                if (_resourceManager == null)
                {
                    _resourceManager = new DecoratingResourceManager("TelveTro.Practice.Infolets.PortletStrings", System.Reflection.Assembly.GetExecutingAssembly());
                }
                return _resourceManager;
            }
        }

        /// <summary>
        /// Wired to the grid's InitializeLayout in InitializeComponent, so it runs when a data
        /// source is bound; it strips every border style from band 0 and hides column headers.
        /// </summary>
        private static void _grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
        {
            const Infragistics.Win.UIElementBorderStyle borderStyle = Infragistics.Win.UIElementBorderStyle.None;
            e.Layout.Bands[0].Override.BorderStyleCardArea = borderStyle;
            e.Layout.Bands[0].Override.BorderStyleCell = borderStyle;
            e.Layout.Bands[0].Override.BorderStyleHeader = borderStyle;
            e.Layout.Bands[0].Override.BorderStyleRow = borderStyle;
            e.Layout.Bands[0].Override.BorderStyleRowSelector = borderStyle;
            e.Layout.Bands[0].Override.BorderStyleSummaryFooter = borderStyle;
            e.Layout.Bands[0].Override.BorderStyleSummaryFooterCaption = borderStyle;
            e.Layout.Bands[0].Override.BorderStyleSummaryValue = borderStyle;
            e.Layout.Bands[0].Override.BorderStyleTemplateAddRow = borderStyle;

            e.Layout.Bands[0].ColHeadersVisible = false;

            // Every bound column is hidden first, so only DisplayName and Value, which are
            // re-shown below, appear; IsHeader, Data and DisplayNameMethod stay out of sight.
            foreach (var column in e.Layout.Bands[0].Columns)
            {
                column.Hidden = true;
            }
            
            var displayName = e.Layout.Bands[0].Columns["DisplayName"];
            var valueColumn = e.Layout.Bands[0].Columns["Value"];

            // A starting width of 65; the PerformAutoResize calls below then size both columns to
            // the content of the visible rows.
            displayName.Width = 65;
            displayName.Hidden = false;

            valueColumn.CellAppearance.FontData.Underline = Infragistics.Win.DefaultableBoolean.False;
            valueColumn.Hidden = false;

            displayName.PerformAutoResize(PerformAutoSizeType.VisibleRows);
            valueColumn.PerformAutoResize(PerformAutoSizeType.VisibleRows);
        }

        public override void RefreshData()
        {
            // In the designer, or when no dashboard hosts the portlet, nothing is loaded;
            // CheckForDisposal runs before the grid is touched.
            if (DesignMode)
                return;

            CheckForDisposal();

            if (Dashboard == null)
                return;

            // Hiding and unbinding the grid first keeps stale rows out of view while the throbber
            // shows during the reload.
            _grid.Visible = false;
            ThrobberVisible = true;
            _grid.DataSource = null;
            // The first delegate builds the list; enumerating GetModels already evaluates the
            // processor, registry and license rows and calls the datasharing service. The second
            // delegate receives the returned list.
            _taskQueue.EnqueueSkippableFunction(() =>
            {
                var models = new BindingList<SystemInfoPortletModel>(GetModels().ToList());
                foreach (var model in models)
                {
                    // DoWork must come before PerformTranslation, because PerformTranslation
                    // copies Data.Result into Value.
                    model.Data.DoWork();
                    model.PerformTranslation();
                }
                // The file written here is the one HeaderClickAction later reads and shows.
                WriteDataToFile(models);

                return models;
            }, models =>
            {
                // Binding raises InitializeLayout, which hides borders and columns before the
                // header rows are bolded below.
                _grid.DataSource = models;

                // Grid Layouts are only created when the grid becomes visible.
                // This is a workaround to make the grid appear faster while still maintaining our bold headers.
                var headerRows = _grid.DisplayLayout.Bands[0].Layout.Rows.Where(row => ((SystemInfoPortletModel) row.ListObject).IsHeader).Select(row => row);
                // Header rows are the System and product name rows; bolding is applied per row
                // once the rows exist.
                foreach (var row in headerRows)
                {
                    row.Appearance.FontData.Bold = Infragistics.Win.DefaultableBoolean.True;
                }
                ThrobberVisible = false;
                _grid.Visible = true;
            });
        }

        /// <summary>
        /// DisplayName is produced by a delegate on each read, so it follows the current UI
        /// culture; Value is copied again from Data.Result here without any DoWork call.
        /// </summary>
        public override void PerformTranslation()
        {
            base.PerformTranslation();

            // Returns early when no refresh has bound a list yet.
            var models = _grid.DataSource as BindingList<SystemInfoPortletModel>;
            if (models == null)
                return;

            foreach (var model in models)
            {
                model.PerformTranslation();
            }

            var band = _grid.DisplayLayout.Bands[0];
            band.Columns["DisplayName"].PerformAutoResize(PerformAutoSizeType.VisibleRows);
            band.Columns["Value"].PerformAutoResize(PerformAutoSizeType.VisibleRows);

            // RefreshDisplay redraws the rows so the new names and values appear after the resize.
            band.Layout.Rows.Refresh(RefreshRow.RefreshDisplay);
        }
        #endregion

        #region Methods

        /// <summary>
        /// An iterator: nothing here runs until RefreshData's queued work calls ToList, and some
        /// rows are emitted only after their values are evaluated during enumeration.
        /// </summary>
        private IEnumerable<SystemInfoPortletModel> GetModels()
        {
            // A header row carrying an empty value; RefreshData bolds it after binding.
            yield return new SystemInfoPortletModel
                         {
                             Key = "SystemInformation_System",
                             Data = new Deferred<string>(() => { }, () => string.Empty),
                             IsHeader = true
                         };
            yield return new SystemInfoPortletModel { Key = "SystemInformation_OperatingSystem", Data = SystemInfo.OSFullName };
            yield return new SystemInfoPortletModel { Key = "SystemInformation_OperatingSystemVersion", Data = SystemInfo.OSVersion };
            // The processor name is evaluated up front, and its row is emitted only when the
            // result is non-empty; the row's Data is read again from SystemInfo.ProcessorName.
            var processor = SystemInfo.ProcessorName;
            processor.DoWork();
            if (processor.Result.Length > 0)
                yield return new SystemInfoPortletModel { Key = "SystemInformation_Processor", Data = SystemInfo.ProcessorName };
            yield return new SystemInfoPortletModel { Key = "SystemInformation_PhysicalMemory", Data = SystemInfo.TotalPhysicalMemory };
            yield return new SystemInfoPortletModel { Key = "SystemInformation_DiskSize", Data = SystemInfo.SystemDiskSize };
            yield return new SystemInfoPortletModel { Key = "SystemInformation_Video", Data = SystemInfo.MonitorInformation };
            yield return new SystemInfoPortletModel { Key = "SystemInformation_VideoDriver", Data = SystemInfo.VideoDriver };
            // These lambdas run only when RefreshData's loop calls DoWork, inside the queued work.
            yield return new SystemInfoPortletModel { Key = "SystemInformation_UserId", Data = new Deferred<string>(() => System.Windows.Forms.SystemInformation.UserName) };
            yield return new SystemInfoPortletModel { Key = "SystemInformation_Machine", Data = new Deferred<string>(() => Environment.MachineName) };
            yield return new SystemInfoPortletModel { Key = "SystemInformation_UserLocalAdmin", Data = SystemInfo.AdminPrivileges };
            yield return new SystemInfoPortletModel { Key = "SystemInformation_InternetExplorerVersion", Data = SystemInfo.IEVersion };
            yield return new SystemInfoPortletModel { Key = "SystemInformation_SqlVersion", Data = SystemInfo.SqlServerVersion };
            yield return new SystemInfoPortletModel { Key = "SystemInformation_DotNetVersion", Data = new Deferred<string>(() => Environment.Version.ToString()) };
            yield return new SystemInfoPortletModel { Key = "SystemInformation_MdacVersion", Data = SystemInfo.MdacVersion };
            yield return new SystemInfoPortletModel { Key = "SystemInformation_WindowsDirectory", Data = SystemInfo.WindowsRootDirectory };
            yield return new SystemInfoPortletModel { Key = "SystemInformation_TempDirectory", Data = SystemInfo.TempDirectory };

            // Outlook Information
            yield return new SystemInfoPortletModel { Key = "SystemInformation_DefaultMail", Data = SystemInfo.DefaultMail };
            yield return new SystemInfoPortletModel { Key = "SystemInformation_Outlook", Data = SystemInfo.IsOutlookInstalled };
            yield return new SystemInfoPortletModel { Key = "SystemInformation_OutlookVersion", Data = SystemInfo.OutlookVersion };
            yield return new SystemInfoPortletModel { Key = "SystemInformation_OutlookPublicFolder", Data = SystemInfo.IsOutlookPublicFolder };

            // Printer Information
            yield return new SystemInfoPortletModel { Key = "SystemInformation_PrinterName", Data = SystemInfo.PrinterName };
            yield return new SystemInfoPortletModel { Key = "SystemInformation_PrinterPort", Data = SystemInfo.PrinterPort };
            yield return new SystemInfoPortletModel { Key = "SystemInformation_PrinterType", Data = SystemInfo.PrinterDriverName };
            yield return new SystemInfoPortletModel { Key = "SystemInformation_PrinterStatus", Data = SystemInfo.PrinterStatus };

            // A second header; its label formats the branded product name into the resource text
            // each time DisplayName is read.
            yield return new SystemInfoPortletModel
                         {
                             Key = "SystemInformation_ProductName",
                             Data = new Deferred<string>(() => string.Empty),
                             DisplayNameMethod = () => StringFormatter.Format(PortletStrings.SystemInformation_ProductName, BrandManager.GetProductName(Formatter.CurrentUICulture)),
                             IsHeader = true
                         };

            yield return new SystemInfoPortletModel { Key = "SystemInformation_Version", Data = SystemInfo.ProductVersion };
            // The registry path is evaluated here and its row is kept only when the result is not
            // null, empty or whitespace; the license path below follows the same rule.
            var regSystemInfoPortletModel = new SystemInfoPortletModel { Key = "SystemInformation_RegistryApplicationPath", Data = SystemInfo.RegistryAppPath };
            regSystemInfoPortletModel.Data.DoWork();
            if (!string.IsNullOrWhiteSpace(regSystemInfoPortletModel.Data.Result))
            {
                yield return regSystemInfoPortletModel;
            }
            yield return new SystemInfoPortletModel { Key = "SystemInformation_IntegrationDatasharingPath", Data = SystemInfo.AppDataPath };

            // The server name is asked of the security service for the current authorization's
            // data source when DoWork runs.
            yield return new SystemInfoPortletModel
                         {
                             Key = "SystemInformation_DatabaseServer",
                             Data = new Deferred<string>(() => ServiceManager.CurrentSecurityService.GetDataSourceServerName(ServiceManager.CurrentAuthorization.DataSourceId))
                         };
            yield return new SystemInfoPortletModel { Key = "SystemInformation_FirmId", Data = SystemInfo.FirmId };
            var licenseSystemInfoPortletModel = new SystemInfoPortletModel { Key = "SystemInformation_LicensePath", Data = SystemInfo.LicensePath };
            licenseSystemInfoPortletModel.Data.DoWork();
            if (!string.IsNullOrWhiteSpace(licenseSystemInfoPortletModel.Data.Result))
            {
                yield return licenseSystemInfoPortletModel;
            }

            // Datasharing rows are inserted at this point, between the firm and license rows and
            // the virtual office row.
            foreach (var model in AddDatasharingRows())
            {
                yield return model;
            }

            // Yes or No is chosen from the virtual office flag at DoWork time; the label embeds a
            // branded string.
            yield return new SystemInfoPortletModel
                         {
                             Key = "SystemInformation_VirtualOffice",
                             Data = new Deferred<string>(() => ZenlelixEnvironment.ZenlelixVirtualOffice ? PortletStrings.SystemInformation_Yes : PortletStrings.SystemInformation_No),
                             DisplayNameMethod = () => StringFormatter.Format(PortletStrings.SystemInformation_VirtualOffice, BrandManager.GetString(@"Virtual_Office_CS", Formatter.CurrentUICulture))
                         };
            yield return new SystemInfoPortletModel { Key = "SystemInformation_TerminalServer", Data = SystemInfo.TerminalServicesRunning };
            yield return new SystemInfoPortletModel { Key = "SystemInformation_Connection", Data = SystemInfo.ConnectionMethod };
            yield return new SystemInfoPortletModel { Key = "SystemInformation_ConnectServer", Data = SystemInfo.ZenlelixConnectServer };
        }

        /// <summary>
        /// Adds a primary row only when the datasharing path is non-empty, then one row per group
        /// returned by the practice datasharing service. All group rows share one Key, so each
        /// shows the same display name.
        /// </summary>
        [NotNull]
        private static IEnumerable<SystemInfoPortletModel> AddDatasharingRows()
        {
            if (!string.IsNullOrEmpty(DatasharingLogicBase.Instance.DatasharingPath))
            {
                yield return new SystemInfoPortletModel
                             {
                                 Key = "SystemInformation_DataSharing",
                                 Data = new Deferred<string>(() => DatasharingLogicBase.Instance.DatasharingPath),
                                 DisplayNameMethod = () => StringFormatter.Format(PortletStrings.SystemInformation_DataSharing, BrandManager.GetProductName(Formatter.CurrentUICulture))
                             };
            }

            var commonDataService = ServiceManager.CurrentDataService;
            // This service call happens when enumeration reaches it, inside RefreshData's queued
            // work.
            var groups = TelveTro.Practice.Datasharing.PracticeDatasharingService.GetModels(commonDataService);
            foreach (var group in groups)
            {
                yield return new SystemInfoPortletModel
                             {
                                 Key = "SystemInformation_DatasharingSecondary",
                                 Data = new Deferred<string>(() => StringFormatter.Format(PortletStrings.SystemInformation_DatasharingUltraTaxCsaInfo,
                                                                                          string.IsNullOrEmpty(group.UltraTaxPath) ? PortletStrings.SystemInformation_Datasharing_NotSpecified : group.UltraTaxPath,
                                                                                          string.IsNullOrEmpty(group.AccountingPath) ? PortletStrings.SystemInformation_Datasharing_NotSpecified : group.AccountingPath))
                             };
            }
        }

        /// <summary>
        /// Rewrites the system data file on each refresh, one line per row with the display name
        /// and value joined by a single space; a row whose value is empty yields its name followed
        /// by one trailing space.
        /// </summary>
        private static void WriteDataToFile([NotNull] IEnumerable<SystemInfoPortletModel> models)
        {
            string fileFullname = SystemInfo.SystemDataFileLocation;
            // Only IOException is caught: the outer catch covers opening the file and the inner
            // catch covers the writes.
            try
            {
                using (StreamWriter sw = new StreamWriter(fileFullname))
                {
                    try
                    {
                        foreach (var model in models)
                        {
                            sw.WriteLine(@"{0} {1}", model.DisplayName, model.Value);
                        }
                    }
                    catch (IOException exception)
                    {
                        Logger.Info(exception);
                    }
                }
            }
            catch (IOException exception)
            {
                Logger.Info(exception);
            }
        }
        #endregion

        #region Windows Component Designer generated code
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
			    if (components != null)
			    {
			        components.Dispose();
			    }

                // Queued model building is cancelled when the portlet is disposed; the call is not
                // awaited.
                _taskQueue.CancelAllTasksAsync();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// The grid starts hidden with fixed row sizing and is docked to fill the portlet;
		/// RefreshData makes it visible once rows are bound.
		/// </summary>
		private void InitializeComponent()
		{
            Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("", -1);
            this._grid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
            ((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
            this.SuspendLayout();
            // 
            // _grid
            // 
            this._grid.Cursor = System.Windows.Forms.Cursors.Default;
            appearance1.BackColor = System.Drawing.SystemColors.Window;
            this._grid.DisplayLayout.Appearance = appearance1;
            ultraGridBand1.CardSettings.AutoFit = true;
            ultraGridBand1.ColHeadersVisible = false;
            this._grid.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            this._grid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
            this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
            this._grid.Location = new System.Drawing.Point(0, 0);
            this._grid.Name = "_grid";
            this._grid.Size = new System.Drawing.Size(553, 324);
            this._grid.TabIndex = 0;
            this._grid.Visible = false;
            this._grid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(_grid_InitializeLayout);
            // 
            // SystemInformationPortlet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._grid);
            this.Name = "SystemInformationPortlet";
            this.Size = new System.Drawing.Size(553, 324);
            this.Controls.SetChildIndex(this._grid, 0);
            ((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
            this.ResumeLayout(false);
        }
		#endregion

        /// <summary>
        /// One grid row: the label comes from a delegate and the shown value is a snapshot of
        /// Data.Result taken by PerformTranslation.
        /// </summary>
        private class SystemInfoPortletModel
        {
            public SystemInfoPortletModel()
            {
                // The default label looks up Key through the shared resource manager when read;
                // object initializers set Key after this constructor, before any read.
                DisplayNameMethod = () => ResourceManager.GetString(Key);
                IsHeader = false;
            }

            /// <summary>
            /// The getter is private, so Key can be read only inside the model.
            /// </summary>
            public string Key { private get; set; }

            public string DisplayName
            {
                get { return DisplayNameMethod(); }
            }

            public Func<string> DisplayNameMethod { get; set; }

            /// <summary>
            /// Only PerformTranslation sets this, so it stays null until that call.
            /// </summary>
            public string Value { get; private set; }

            public bool IsHeader { get; set; }

            public void PerformTranslation()
            {
                // Data must be set and already evaluated by DoWork, or this copies whatever Result
                // holds at the time.
                Value = Data.Result;
            }

            public Deferred<string> Data { get; set; }
        }
    }
}
