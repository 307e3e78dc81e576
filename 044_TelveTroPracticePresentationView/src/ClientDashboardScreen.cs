/*
 * Shows a tabbed dashboard for one client. The client key reaches the screen in three ways: from
 * link info when the screen is shown or loaded, from the panel's Apply Filter button, or from a
 * ClientKeyChanged event raised by the link info. RefreshData pushes the client name and whether
 * the family-data checkbox is visible into the panel, then lets the base class refresh the
 * portlets. The family-data flag is kept in the current staff's client settings under a screen,
 * grid and column key path, and layout deserialization reads it back. GetData pre-fills new
 * records with the current client when they are created from this screen.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows.Forms;
using JetBrains.Annotations;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Presentation.Setup.ManageClients;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.Practice.Controls;
using TelveTro.Common.DataService;

namespace TelveTro.Practice.Presentation.View {
	[Screen("Client Dashboard Screen", typeof(object), "tbd", true, true, true)]
	[System.CLSCompliant(false)] 
	public partial class ClientDashboardScreen : PracticeTabbedDashboardScreenBase, IAddOnTheFlyData {

		/// <summary>
		/// Key the dashboard is showing. It can differ from the panel's key, which the user edits,
		/// until ApplyFilter copies the panel's key here.
		/// </summary>
		private System.Nullable<int> _clientKey;
		private ClientDashboardScreenLinkInfo _linkInfo;
		private bool _disposed;
		/// <summary>
		/// These three keys are the screen, grid and column path under which the family-data flag
		/// is stored. Save and read must use the same path.
		/// </summary>
		private const string ClientSettingsKey = "ClientDashboardScreen";
		private const string GridSettingsKey = "Band 0";
		private const string IncludeClientFamilyDataChangedKey = "IncludeClientFamilyData";

		/// <summary>
		/// Initializes a new instance of the ClientDashboardScreen class.
		/// </summary>
		public ClientDashboardScreen() {
			DashboardContext = "Client";
			InitializeComponent();
		}

		protected override string SerializationColumnName {
			get { return UserPreferenceEntity.ClientDashboardLayout; }
		}

		public override void PerformTranslation() {
			Text = StringFormatter.Format(
				ControlStrings.ClientDashboardScreen_ClientDashboard,
				TelveTro.Common.Glossary.GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular
			);

			_clientDashboardPanel.PerformTranslation();
			base.PerformTranslation();
		}

		/// <summary>
		/// The base result is ignored, so success depends only on the panel.
		/// </summary>
		protected override bool Serialize(DataSet dataSet) {
			base.Serialize(dataSet);
			return _clientDashboardPanel.Serialize(dataSet);
		}

		/// <summary>
		/// The panel is only deserialized if the base layout loaded. The screen key is then taken
		/// from whatever key the panel holds afterwards.
		/// </summary>
		protected override bool Deserialize(DataSet dataSet) {
			var serializeValue = base.Deserialize(dataSet);

			if (serializeValue) {
				serializeValue = _clientDashboardPanel.Deserialize(dataSet);
			}

			var includeClientFamilyData = GetIncludeClientFamilyDataClientSetting();
			// A stored setting overrides the panel's value. When no setting exists (null), the
			// panel keeps its value.
			if (includeClientFamilyData != null) {
				_clientDashboardPanel.IncludeClientFamilyData = (bool)includeClientFamilyData;
			}
			// include client family data only available for parent clients
			_clientDashboardPanel.IncludeClientFamilyDataCheckboxVisible =
				_clientDashboardPanel.ClientKey != null && IsParentClient((int)_clientDashboardPanel.ClientKey);
			_clientKey = _clientDashboardPanel.ClientKey;

			return serializeValue;
		}

		protected override string DefaultLayoutFile {
			get { return "TelveTro.Practice.Presentation.View.DefaultClientDashboardLayout.xml"; }
		}

		protected override DashboardLayoutType DashboardLayoutType {
			get { return DashboardLayoutType.Client; }
		}

		protected override string LogCategory {
			get { return "Client Dashboard: "; }
		}

		public System.Nullable<int> ClientKey {
			get { return _clientKey; }
			set { _clientKey = value; }
		}

		public string ClientId {
			get { return _clientDashboardPanel.ClientId; }
		}

		public string GalsaVelscription {
			get { return _clientDashboardPanel.GalsaVelscription; }
		}

		/// <summary>
		/// Returns null without querying when no key is set. Otherwise it queries the ClientKey
		/// column of this client's row, with the office security restriction added, so the scalar
		/// is either the same key or whatever QueryScalar yields when the restriction removes the
		/// row.
		/// </summary>
		public System.Nullable<int> ClientKeyByClientOffice {
			get {
				if (!_clientKey.HasValue) {
					return null;
				}

				// Office security filter.
				var dataService = ServiceManager.CurrentDataService;
				var queryExpression =
					Entities.Client
						.Restrict(Fields.ClientKey == _clientKey.Value)
						.Restrict(PracticeSchema.TableModules.Staff.OfficeSecurityClientRestriction(dataService))
						.DropAllBut(Fields.ClientKey)
						;
				return (System.Nullable<int>)dataService.QueryScalar(queryExpression);
			}
		}

		/// <summary>
		/// Same query as ClientKeyByClientOffice, but with the restriction that also admits clients
		/// through engagements.
		/// </summary>
		public System.Nullable<int> ClientKeyByClientOfficeOrEngagement {
			get {
				if (!_clientKey.HasValue) {
					return null;
				}

				// Office security filter.
				var dataService = ServiceManager.CurrentDataService;
				var queryExpression =
					Entities.Client
						.Restrict(Fields.ClientKey == _clientKey.Value)
						.Restrict(PracticeSchema.TableModules.Staff.OfficeSecurityClientEngagementRestriction(dataService))
						.DropAllBut(Fields.ClientKey)
						;
				return (System.Nullable<int>)dataService.QueryScalar(queryExpression);
			}
		}

		/// <summary>
		/// With no key, nothing happens, not even the base refresh. The parent check and the name
		/// lookup each query the database on every refresh.
		/// </summary>
		public override void RefreshData() {
			if (ClientKey != null) {
				_clientDashboardPanel.ClientName = GetClientName1(ServiceManager.CurrentDataService, (int)ClientKey);
				_clientDashboardPanel.IncludeClientFamilyDataCheckboxVisible = IsParentClient((int)ClientKey);
				base.RefreshData();
			}
		}

		/// <summary>
		/// The screen key only changes when the panel has a key, so clearing the panel's client
		/// leaves the dashboard on the previous client.
		/// </summary>
		void ApplyFilter() {
			if (_clientDashboardPanel.ClientKey != null) {
				_clientKey = _clientDashboardPanel.ClientKey.Value;
				RefreshData();
			}
		}

		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);

			// Removing the handler before adding it keeps a single subscription, even when
			// SetLinkInfo already subscribed it in OnShowScreen.
			if (_linkInfo != null) {
				_linkInfo.ClientKeyChanged -= new EventHandler(this._linkInfo_ClientKeyChanged);
				_linkInfo.ClientKeyChanged += new EventHandler(this._linkInfo_ClientKeyChanged);
				_clientKey = _linkInfo.ClientKey;
				_clientDashboardPanel.ClientKey = _linkInfo.ClientKey;
				// include client family data only available for parent clients
				_clientDashboardPanel.IncludeClientFamilyDataCheckboxVisible = IsParentClient(_linkInfo.ClientKey);
			}
			// remove header text panel 
			RemoveInheritedHeaderControl();
		}

		/// <summary>
		/// Matching controls are collected first and removed in a second loop, because removing
		/// from Controls while enumerating it would break the foreach. The name comparison ignores
		/// case.
		/// </summary>
		private void RemoveInheritedHeaderControl() {
			IList<Control> toDel = new List<Control>();
			foreach (Control control in Controls) {
				if (control.Name.Equals("_topStuffPanel", StringComparison.OrdinalIgnoreCase)) {
					toDel.Add(control);
				}
			}
			foreach (Control control in toDel) {
				Controls.Remove(control);
			}
		}


		#region public void OnScreenVisible()
		protected override void OnScreenVisible() {
			base.OnScreenVisible();

			//focus on client name textbox
			_clientDashboardPanel.Focus();
		}
		#endregion
		#region protected virtual void OnShowScreen()
		protected override void OnShowScreen() {
			// If LinkInfo is missing or of another type, the cast gives null and the key stays as
			// it was.
			ClientDashboardScreenLinkInfo linkInfo = LinkInfo as ClientDashboardScreenLinkInfo;

			if (linkInfo != null) {
				SetLinkInfo(linkInfo);
				this.ClientKey = linkInfo.ClientKey;
				_clientDashboardPanel.ClientKey = linkInfo.ClientKey;

				RefreshData();
			}

			base.OnShowScreen();
		}
		#endregion
		/// <summary>
		/// The remove-then-add pair keeps a repeated call with the same object from subscribing the
		/// handler twice.
		/// </summary>
		public void SetLinkInfo(ClientDashboardScreenLinkInfo linkInfo) {
			_linkInfo = linkInfo;
			//we only want to update this. don't do anything else here
			_linkInfo.ClientKeyChanged -= new EventHandler(this._linkInfo_ClientKeyChanged);
			_linkInfo.ClientKeyChanged += new EventHandler(this._linkInfo_ClientKeyChanged);
		}

		/// <summary>
		/// Copies the key out into the caller's object. SetLinkInfo must have run first, or
		/// _linkInfo is null.
		/// </summary>
		public void GetLinkInfo(ClientDashboardScreenLinkInfo linkInfo) {
			linkInfo.ClientKey = _linkInfo.ClientKey;
		}

		void _clientDashboardPanel_AddViewClick(object sender, EventArgs e) {
			CreateNewTab();
		}

		void _clientDashboardPanel_SelectPortletsClick(object sender, EventArgs e) {
			AddPortletToActiveTab();
		}

		/// <summary>
		/// The setting is saved before the refresh. The stored value comes from the
		/// IncludeClientFamilyData property, not directly from the checkbox.
		/// </summary>
		void _clientDashboardPanel_IncludeClientFamilyDataChanged(object sender, EventArgs e) {
			SaveIncludeClientFamilyDataSetting();
			RefreshData();
		}

		private void _clientDashboardPanel_ApplyFilterClick(object sender, EventArgs e) {
			ApplyFilter();
		}

		#region private void _linkInfo_ClientKeyChanged(object sender, EventArgs e)
		private void _linkInfo_ClientKeyChanged(object sender, EventArgs e) {
			if (!_disposed) {
				// An event is ignored while the screen has no key, or when the new link key equals
				// the current one. This avoids a redundant refresh.
				if (ClientKey != null) {
					if ((int)ClientKey != _linkInfo.ClientKey) {
						_clientDashboardPanel.ClientKey = _linkInfo.ClientKey;
						ApplyFilter();
					}
				}
			}
		}
		#endregion

		/// <summary>
		/// Returns -1 when the client has no contact. Callers store that value as a contact key as
		/// is.
		/// </summary>
		public static int GetContactKey([NotNull] ICommonDataService dataService, int clientKey) {
			var result = PracticeSchema.TableModules.Contact.GetClientContactKey(dataService, clientKey);
			return result != null ? (int)result : -1;
		}

		/// <summary>
		/// Only call when we have an IDataService to work with.
		/// </summary>
		public static string GetClientName1(IDataService dataService, int clientKey) {
			if (dataService == null) {
				throw new ArgumentNullException("dataService");
			}
			var result =
				dataService.QueryScalar(new TableReference("Client").Restrict(Fields.ClientKey == clientKey)
				.DropAllBut(Fields.Name1));
			// An empty string stands for no matching row or a null name.
			return result != null ? result.ToString() : String.Empty;
		}

		/// <summary>
		/// Only call when we have an IDataService to work with.
		/// </summary>
		public static string GetClientID(IDataService dataService, int clientKey) {
			if (dataService == null) {
				throw new ArgumentNullException("dataService");
			}
			var result =
				dataService.QueryScalar(new TableReference("Client").Restrict(Fields.ClientKey == clientKey)
				.DropAllBut(Fields.ClientId));
			return result != null ? result.ToString() : String.Empty;
		}

		/// <summary>
		/// A client counts as a parent when it appears as principal in at least one row of the
		/// principal view. A null table counts as not a parent.
		/// </summary>
		private static bool IsParentClient(int clientKey) {
			var parentClients = ServiceManager.CurrentDataService.QueryTable(new PhysicalTableReference("Client_Is_Principal_View").Restrict(new FieldReference("principal__client_KEY") == clientKey));
			return parentClients != null && parentClients.Rows.Count > 0;
		}

		/// <summary>
		/// Model types are tried in order, and the first match is filled and returns true. Projects
		/// and to-dos get the client key, id and description from the panel. Phone calls and
		/// interactions get the client's contact key in both contact fields. The method returns
		/// false when no key is set or the type is not one of these four.
		/// </summary>
		public bool GetData(object data) {
			if (ClientKey != null) {
				int clientKey = (int)ClientKey;

				ProjectModel catalogBaseModel = data as ProjectModel;
				if (catalogBaseModel != null) {
					catalogBaseModel.ClientKey = clientKey;
					catalogBaseModel.EngagementClientClientId = _clientDashboardPanel.ClientId;
					catalogBaseModel.EngagementClientGalsaVelscription = _clientDashboardPanel.GalsaVelscription;
					return true;
				}

				ScheduledPhoneCallModel scheduledPhoneCallModel = data as ScheduledPhoneCallModel;
				if (scheduledPhoneCallModel != null) {
					int contactKey = GetContactKey(ServiceManager.CurrentDataService, clientKey);
					scheduledPhoneCallModel.WithContactKey = contactKey;
					scheduledPhoneCallModel.OfContactKey = contactKey;
					return true;
				}

				ToDoModel model = data as ToDoModel;
				if (model != null) {
					model.ClientKey = clientKey;
					model.ClientId = _clientDashboardPanel.ClientId;
					model.GalsaVelscription = _clientDashboardPanel.GalsaVelscription;
					return true;
				}

				InteractionModel interactionModel = data as InteractionModel;
				if (interactionModel != null) {
					int contactKey = GetContactKey(ServiceManager.CurrentDataService, (int)ClientKey);
					interactionModel.ContactContactKEY = contactKey;
					interactionModel.OfContactKEY = contactKey;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Returns true, when the dashboard is for a "parent" client and the
		/// user wants to include child family client data in the results.
		/// </summary>
		public bool IncludeClientFamilyData {
			// All three conditions must hold. For a non-parent client, a ticked checkbox still
			// reads as false, and each read runs the parent query.
			get {
				return ClientKey != null && IsParentClient((int)ClientKey) && _clientDashboardPanel.IncludeClientFamilyData;
			}
		}

		/// <summary>
		/// Any missing level of the screen, grid or column path is created and added, so after this
		/// call the path always exists.
		/// </summary>
		void SaveIncludeClientFamilyDataSetting() {
			var screenSettingsCollection = ClientSettings.Instance.CurrentStaffSettings.ScreenSettingsCollection;
			var screenSettings = screenSettingsCollection[ClientSettingsKey];
			if (screenSettings == null) {
				screenSettings = new ScreenSettings { Key = ClientSettingsKey };
				ClientSettings.Instance.CurrentStaffSettings.ScreenSettingsCollection.Add(screenSettings);
			}
			var gridSettingsCollection = screenSettings.GridSettingsCollection;
			var gridSettings = gridSettingsCollection[GridSettingsKey];
			if (gridSettings == null) {
				gridSettings = new GridSettings { Key = GridSettingsKey };
				screenSettings.GridSettingsCollection.Add(gridSettings);
			}
			var columnSettingsCollection = gridSettings.ColumnSettingsCollection;
			var columnSettings = columnSettingsCollection[IncludeClientFamilyDataChangedKey];
			if (columnSettings == null) {
				columnSettings = new ColumnSettings { Key = IncludeClientFamilyDataChangedKey };
				gridSettings.ColumnSettingsCollection.Add(columnSettings);
			}
			// The flag is stored in the column's IsGroupByColumn field. Because it comes from
			// IncludeClientFamilyData, a non-parent client always saves false.
			columnSettings.IsGroupByColumn = IncludeClientFamilyData;
		}

		/// <summary>
		/// Returns null when any level of the path is missing. That tells Deserialize to leave the
		/// panel's value untouched.
		/// </summary>
		static bool? GetIncludeClientFamilyDataClientSetting() {
			var screenSettingsCollection = ClientSettings.Instance.CurrentStaffSettings.ScreenSettingsCollection;
			var screenSettings = screenSettingsCollection[ClientSettingsKey];
			if (screenSettings != null) {
				var gridSettingsCollection = screenSettings.GridSettingsCollection;
				var gridSettings = gridSettingsCollection[GridSettingsKey];
				if (gridSettings != null) {
					var columnSettingsCollection = gridSettings.ColumnSettingsCollection;
					var columnSettings = columnSettingsCollection[IncludeClientFamilyDataChangedKey];
					if (columnSettings != null) {
						return columnSettings.IsGroupByColumn;
					}
				}
			}
			return null;
		}
	}
}
