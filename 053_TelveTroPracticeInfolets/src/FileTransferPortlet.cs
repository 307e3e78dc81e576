/*
 * Hosts a file transfer control on a client, staff or firm dashboard. RefreshData first sets the
 * control's ImplicitRestriction for the current context and then refreshes it. The constructor
 * gives the control the current data service and builds the print and options menu items.
 * OnInitialized merges these items and the dashboard's menu into the control's own context menu.
 * Changes to options visibility and translation are passed through to the control.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Dashboard;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Presentation.ClientManagement;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Practice.Presentation.Setup.ManageClients;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using JetBrains.Annotations;
using TelveTro.Common.DataService;

namespace TelveTro.Practice.Infolets
{
	/// <summary>
	/// This portlet displays file transfers.
	/// </summary>
    [Portlet]
	[SuppressMessage( "Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity" )]
	[SuppressMessage( "Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling" )]
	public class FileTransferPortlet : ClientPortletBase
	{
		#region Fields (4) 

		private readonly MenuItem _printGridMenuItem;
        private readonly MenuItem _showOptionsMenuItem;
		private IContainer components = null;
		private FileTransferControl  _fileTransferControl;

		#endregion Fields 

		#region .Ctors (1) 

		public FileTransferPortlet()
		{
			InitializeComponent();

			_printGridMenuItem = new MenuItem( PortletStrings.PriorInvoicesPortlet_Print_Grid_Menu_Item, _printGridMenuItem_Clicked );

			_showOptionsMenuItem = Utilities.CreateShowHideOptionsMenuItem( this );

			OptionsVisible = true;
			OptionsVisible = false;

			// The control needs its data service before any RefreshData; the firm branch also
			// passes it to the filter builder.
			_fileTransferControl.DataService = ServiceManager.CurrentDataService;
		}

		#endregion .Ctors 

		#region Methods (9) 

		#region INameable Members

		public static string PortletName
		{
			get { return Strings.FileTransferPortlet_PortletName; }
		}

		#endregion Name Members

		public override void RefreshData()
		{
			base.RefreshData();

            // The order of the checks matters. On a client dashboard with no client selected, the
            // staff and firm checks also fail, so the method returns without refreshing the
            // control.
            if(IsClientDashboard && IsClientSelected )
            {
                // Keeps transfers whose OfContactKey is set and is one of the contact keys of
                // Client rows with the current ClientKey.
                _fileTransferControl.ImplicitRestriction = Fields.OfContactKey.IsNotNull() & Fields.OfContactKey.In(
                        Entities.Client
                            .DropAllBut(Fields.ClientKey, Fields.ContactKey)
                            .Restrict( Fields.ClientKey == ClientKey )
                            .DropAllBut(Fields.ContactKey ) );
            }
            else if(IsStaffDashboard)
                _fileTransferControl.ImplicitRestriction =
                    Entities.Staff.Restrict( Fields.StaffKey == ServiceManager.CurrentDataService.Authorization.StaffKey )
                        .DropAllBut( Fields.ContactKey )
                        .Scalar()
                        .In(Fields.StaffContactKey, Fields.ContactContactKey, Fields.OfContactKey);
            else if(FirmDashboard != null)
            {
                // Firm dashboards restrict by client key, using the dashboard's current search
                // filter arguments.
                _fileTransferControl.ImplicitRestriction = FilterTools.BuildSearchFilterRestriction(
                       _fileTransferControl.DataService, Fields.OfClientKey, FirmDashboard.FilterArgs );
            }
            else
            {
                // The control keeps its previous restriction and data.
                return;
            }

			_fileTransferControl.RefreshData();
		}

		protected override void OnInitialized()
		{
			base.OnInitialized();
            
            ContextMenu = new ContextMenu( new[] { _showOptionsMenuItem, _printGridMenuItem });
			ContextMenu.MergeMenu(DashboardContextMenu);

			// Adds a separator and then the portlet's menu to the control's own menu, so
			// right-clicking the control also shows options, print and the dashboard items.
			_fileTransferControl.FileTransferContextMenu.MenuItems.Add("-");
			_fileTransferControl.FileTransferContextMenu.MergeMenu(ContextMenu);
		}

		private void _printGridMenuItem_Clicked( object sender, EventArgs args )
		{
			_fileTransferControl.PrintGrid();
		}

		public override bool OptionsAvailable => true;

        protected override void OnOptionsVisibleChanged()
		{
			// Passes the portlet's options visibility on to the control whenever it changes.
			_fileTransferControl.OptionsVisible = OptionsVisible;
		}

		#region IPortletInfo Members

        /// <summary>
        /// Reports that this infolet is available to be used.
        /// </summary>
        [UsedImplicitly, PublicAPI]
        public static bool IsAvailable
        {
            // Both license checks must pass.
            get
            {
                //The portlet for file transfer (upload and download)
                //should not be visible if Client Management license is not active.
                return ServiceManager.CurrentDataService.License.IsPracticePortal &&
                       ServiceManager.CurrentDataService.License.IsClientManagementEnabled;
            }
        }

		/// <summary>
		/// Gets the context panel view privileges for this information tool.
		/// </summary>
		/// <value></value>
        [UsedImplicitly, PublicAPI]
		public static Hashtable ContextPrivileges
		{
			get
			{
				// One view privilege for each of the three dashboard contexts.
				Hashtable ret = new Hashtable
				{
					{ "Firm", Privileges.CSP_View_FirmDash_FileTrans },
					{ "Client", Privileges.CSP_View_ClientDash_FileTrans },
					{ "Staff", Privileges.CSP_View_StaffDash_FileTrans }
				};

				return ret;
			}
		}

        #endregion IPortletInfo Members

        [PublicAPI]
		public override void HeaderClickAction()
		{
			base.HeaderClickAction();
			if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Actions_ManClients_FileTrans))
			{
				// Opens the client management screen on tab index 3, but only for users with the
				// file transfer role.
				ScreenContainerPanel.GetMyScreenContainer(this).DoLink(typeof(ClientManagementScreen), new ManageClientsLinkInfo { SelectedTabIndex = 3 });
			}
		}

		public override void PerformTranslation()
		{
			base.PerformTranslation();

			// The menu item texts are translated here, before the control's own translation.
			Utilities.PerformTranslationOnMenuItems(_printGridMenuItem, _showOptionsMenuItem );
			_fileTransferControl.PerformTranslation();
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this._fileTransferControl = new FileTransferControl();
			this.SuspendLayout();
			// 
			// _fileTransferControl
			// 
			this._fileTransferControl.AutoSize = true;
			this._fileTransferControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._fileTransferControl.Location = new System.Drawing.Point(0, 0);
			this._fileTransferControl.Name = "_fileTransferControl";
			this._fileTransferControl.Size = new System.Drawing.Size(329, 350);
			this._fileTransferControl.TabIndex = 1;
			// 
			// FileTransferPortlet
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add(this._fileTransferControl);
			this.Name = "FileTransferPortlet";
			this.Controls.SetChildIndex(this._fileTransferControl, 0);
			this.ResumeLayout(false);

		}
		#endregion

		#endregion Methods 
	}
}
