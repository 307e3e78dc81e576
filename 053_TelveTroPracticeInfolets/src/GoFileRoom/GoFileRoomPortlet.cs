/*
 * Shows a grid of GoFileRoom documents from one drawer, found by index values that a saved mapping
 * resolves for the dashboard's context. The portlet's State string carries the mapping XML and the
 * page size; setting State unpacks them, and the options dialog can replace them. RefreshData
 * authenticates a session once, resolves the mapping into indexes, hands them to a
 * GoFileRoomAsyncOperation and starts it through an AsyncOperationLimiter. The limiter's
 * Completed, Failed and Cancelled events hide the busy indicator, and Completed also binds the
 * results table. Clicking a link cell opens that document using the drawer id from the last
 * refresh.
 */
namespace TelveTro.Practice.Infolets.GoFileRoom
{
	#region Using directives

	using System;
	using System.ComponentModel;
	using System.Data;
	using System.Drawing;
	using System.Globalization;
	using System.IO;
	using System.Threading;
	using System.Windows.Forms;
	using TelveTro.Common;
	
using TelveTro.Common.Dashboard;
using TelveTro.Common.Log;
using TelveTro.Common.Settings;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Integration.GoFileRoom;
using static TelveTro.Practice.Integration.GoFileRoom.AsyncWebRequest;
using TelveTro.Practice.Presentation.Setup;
using TelveTro.Common.Controls.Grid;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win;
using System.Collections;
using System.Collections.Generic;

    #endregion

    [PortletAttribute]
	public class GoFileRoomPortlet : ClientPortletBase
	{
		/// <summary>
		/// Set at the end of Dispose, so a second call returns at once.
		/// </summary>
		private bool _disposed;

		#region Controls

		private LinkGrid _grid;

		#endregion

		#region Data

		private IGoFileRoomSession _session;
		private AsyncOperationLimiter _limiter;
		private GoFileRoomAsyncOperation _operation;
		private MenuItem _optionsMenuItem;
		/// <summary>
		/// Read from the drawer table of the mapping XML on each refresh. It stays null until a
		/// refresh runs, so link clicks do nothing before then.
		/// </summary>
		private string _drawerId;
		private string _mappingXml;
		private string _state;
		/// <summary>
		/// Rows per request; replaced whenever State is unpacked or the options dialog is accepted.
		/// </summary>
		private int _pageSize = 25;

		private void InitializeComponent()
		{
			_grid = new LinkGrid();
			((ISupportInitialize)(_grid)).BeginInit();
			SuspendLayout();
			// 
			// _grid
			// 
			_grid.Dock = DockStyle.Fill;
			_grid.Location = new Point(0, 0);
			_grid.Name = "_grid";
			_grid.Size = new Size(329, 350);
			_grid.TabIndex = 1;
			_grid.LinkClicked += _grid_LinkClicked;
			// 
			// GoFileRoomPortlet
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(_grid);
			Name = "GoFileRoomPortlet";
			Controls.SetChildIndex(_grid, 0);
			((ISupportInitialize)(_grid)).EndInit();
			ResumeLayout(false);
		}

		protected override void Dispose(bool disposing)
		{
			if (_disposed)
				return;

			if (disposing)
			{
				if (_limiter != null)
					_limiter.Dispose();
				if (_optionsMenuItem != null)
					_optionsMenuItem.Click -= _optionsMenuItem_Click;
			}

			base.Dispose(disposing);

			_disposed = true;
		}
		#endregion

		/// <summary>
		/// The limiter wraps the operation, so the operation is created first. The menu item is
		/// built here but only added to the context menu in OnInitialized.
		/// </summary>
		public GoFileRoomPortlet()
		{
			InitializeComponent();

			_optionsMenuItem = new MenuItem(PortletStrings.GoFileRoomPortlet_Options, _optionsMenuItem_Click);
			_operation = new GoFileRoomAsyncOperation(this);
			_limiter = new AsyncOperationLimiter(_operation, this);
			_limiter.Cancelled += _limiter_Cancelled;
			_limiter.Completed += _limiter_Completed;
			_limiter.Failed += _limiter_Failed;
		}

		public static string PortletName
		{
			get
			{
				return StringFormatter.Format(TelveTro.Practice.Resources.Strings.GoFileRoomPortlet_PortletName, BrandManager.GetString("GoFileRoom", Formatter.CurrentUICulture));
			}
		}

		private void _grid_LinkClicked(object sender, LinkGrid.LinkClickedEventArgs args)
		{
			// Needs a string documentId in the clicked row and a known drawer id; otherwise the
			// click is ignored.
			var guid = args.Cell.Row.Cells["documentId"].Value as string;
			var drawerId = _drawerId;
			if (!string.IsNullOrEmpty(guid) && !string.IsNullOrEmpty(drawerId))
			{
				Utilities.LaunchDocument(drawerId, guid);
			}
		}

		public override void HeaderClickAction()
		{
			base.HeaderClickAction();

			var token = Utilities.AuthenticateInternetExplorer(this);
			if (!string.IsNullOrEmpty(token))
			{
				// We do not want to pass a name for the IE Window (_blank), because that will replace an existing
				// third party webpage.
				Utilities.LaunchInternetExplorer(new Uri(AppConfigFile.GoFileRoomUrl + "/loginpage.asp?ref=SSO&token=" + token));
			}
		}

		protected override void OnInitialized()
		{
			base.OnInitialized();

			// The Options item and a separator come first, followed by the dashboard's own menu
			// items merged in.
			_grid.InitializeLayout += _grid_InitializeLayout;
			_grid.DrawFilter = new TelveTro.Common.Controls.Grid.NoFocusRect();
			this.ContextMenu = new ContextMenu(new[] { _optionsMenuItem, new MenuItem("-") });
			this.ContextMenu.MergeMenu(this.DashboardContextMenu);
		}

		private void _grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			// Settings are detached while the default document layout is applied, then reattached
			// under a key built from the dashboard name. For example, a dashboard named Staff
			// gives the key Staff.GoFileRoomPortlet.
			_grid.GridSettings = null;

			Utilities.ConfigureDocumentGrid(_grid.DisplayLayout);
			Utilities.ConfigureDocumentBand(e.Layout.Bands[0]);

			if (Dashboard != null && Dashboard.Name != null)
			{
				_grid.GridSettings = new CommonGridSettings(Dashboard.Name + "." + nameof(GoFileRoomPortlet));
			}
			else
			{
				Logger.Warning("GFR portlet: Dashboard and Dashboard.Name properties not expected to be null.");
			}
		}

		private void _limiter_Failed(object sender, ThreadExceptionEventArgs e)
		{
			Logger.Warning(e.Exception);
			ThrobberVisible = false;
		}

		private void _limiter_Completed(object sender, EventArgs e)
		{
			// Settings are detached before the new results table is bound, and the grid hidden in
			// RefreshData is shown again.
			_grid.GridSettings = null;
			_grid.DataSource = _operation.ResultsTable;
			ThrobberVisible = false;
			_grid.Visible = true;
		}

		private void _limiter_Cancelled(object sender, EventArgs e)
		{
			ThrobberVisible = false;
		}

		public override void RefreshData()
		{
			base.RefreshData();

			// The session is created once and reused; if authentication yields none, the refresh
			// stops.
			if (_session == null)
			{
				_session = Utilities.CreateAuthenticatedSession(this, null, null);
			}

			if (_session == null)
				return;

			// With no saved State, the user must accept the options dialog before anything runs.
			// With no mapping XML, no search is made.
			if (string.IsNullOrEmpty(State) && DialogResult.OK != ShowOptionsForm())
				return;

			// Execute the operation

			if (!string.IsNullOrEmpty(_mappingXml))
			{
				var dataSet = new DataSet("GoFileRoomIndexMappingData") { Locale = CultureInfo.InvariantCulture };
				dataSet.ReadXml(new StringReader(_mappingXml));
				var mappingTable = dataSet.Tables["Mapping"];

				// Expects the mapping XML to hold at least one drawer row; the id from the first
				// row is used.
				_drawerId = dataSet.Tables[Strings.DrawerTable._TableName].Rows[0][Strings.DrawerTable.Id] as string;

				// A ClientKey of -1 is passed as null, so indexes are resolved without a client.
				var mappingIndexValues = new List<IndexMapping>(Utilities.GetResolvedIndexValues(TelveTro.PracticeSchema.ServiceManager.CurrentDataService, _session, mappingTable, ClientKey == -1 ? null : ClientKey, DateTime.Today, string.Empty, _drawerId));

				// Format the GFR request

				var indices = new List<Index>();

				foreach (var indexMapping in mappingIndexValues)
					indices.Add(indexMapping.Index);

				if (_session != null)
				{
					// Requests file size, last modifier, checked-out user, document type and page
					// count for each result. The grid is then cleared and the busy indicator shown
					// before the limiter starts.
					_operation.SetState(_session, _drawerId, mappingIndexValues, indices, new[] { Strings.SearchDrawerProperty.FileSize, Strings.SearchDrawerProperty.LastModifiedBy, Strings.SearchDrawerProperty.CheckedOutBy, Strings.SearchDrawerProperty.DocumentType, Strings.SearchDrawerProperty.PageCount }, _pageSize);
					ThrobberVisible = true;
					_grid.Visible = false;
					_grid.GridSettings = null;
					_grid.DataSource = null;

					_limiter.Start();
				}
			}
		}

		public override void PerformTranslation()
		{
			base.PerformTranslation();

			// Reapplies the localized Options text after a language change.
			_optionsMenuItem.Text = PortletStrings.GoFileRoomPortlet_Options;
		}

		public static System.Collections.Hashtable ContextPrivileges
		{
			get
			{
				System.Collections.Hashtable hash = new System.Collections.Hashtable();
				hash["Firm"] = TelveTro.PracticeSchema.Privileges.CSP_View_FirmDash_GFRDocs;
				hash["Client"] = TelveTro.PracticeSchema.Privileges.CSP_View_ClientDash_GFRDocs;
				hash["Staff"] = TelveTro.PracticeSchema.Privileges.CSP_View_StaffDash_GFRDocs;
				return hash;
			}
		}

		public static bool IsAvailable
		{
			get
			{
				return Utilities.GoFileRoomInstalled;
			}
		}

		private void _optionsMenuItem_Click(object sender, EventArgs e)
		{
			// Data is refreshed only when the dialog is accepted.
			if (DialogResult.OK == ShowOptionsForm())
				RefreshData();
		}

		/// <summary>
		/// The form starts from the current State, with the mapping context set to ClientDashboard
		/// on a client dashboard and NoClientFields elsewhere. On OK, State is assigned first, and
		/// then _mappingXml and _pageSize are overwritten with the form's values. Any other result
		/// changes nothing.
		/// </summary>
		private DialogResult ShowOptionsForm()
		{
			using (var form = new GoFileRoomPortletSetupForm())
			{
				form.State = State;
				form.MappingContext = (IsClientDashboard) ? MappingContext.ClientDashboard : MappingContext.NoClientFields;
				form.ShowDialog(this);
				
				if (form.DialogResult == DialogResult.OK)
				{
					State = form.State;

					_mappingXml = form.MappingXml;
					_pageSize = form.PageSize;
				}

				return form.DialogResult;
			}
		}

		#region IPortletWithSettings Members

		public override string State
		{
			get
			{
				CheckForDisposal();

				// A null or empty stored value reads as an empty string.
				if (!string.IsNullOrEmpty(_state))
				{
					return _state;
				}
				else
				{
					return string.Empty;
				}
			}
			set
			{
				CheckForDisposal();

				_state = value;

				// An empty value leaves the previous mapping XML and page size in place, but
				// StateInitialized is still set.
				if (!string.IsNullOrEmpty(_state))
				{
					GoFileRoomPortletSetupForm.UnpackXml(_state, out _mappingXml, out _pageSize);
				}

				StateInitialized = true;
			}
		}

		#endregion
	}
}
