using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Dates;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Glossary;
using TelveTro.Common.Settings.Client;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Presentation.Setup.ManageClients;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win.UltraWinGrid;
using JetBrains.Annotations;

namespace TelveTro.Practice.Infolets
{
	[Portlet]
	public class PhoneMessagesPortlet : PortletBase, IViewPhoneMessagePortlet
	{
		private readonly PhoneMessagePortletPresenter _presenter;
		private bool _disposed;

		public PhoneMessagesPortlet()
		{
			InitializeComponent();
			_phoneMessageGrid.ApplyStandardEffect();
			_phoneMessageGrid.ApplyReadOnlyEffect();
			_phoneMessageGrid.ApplyMultipleRowSelectEffect();
			_presenter = new PhoneMessagePortletPresenter(this);
			_gridBindingSource = new BindingSource();
			InteractionSetupScreen.DataUpdated += InteractionSetupScreen_DataUpdated;
			PerformTranslation();
		}

		public static string PortletName =>
			GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Message, null).Plural;

		private void InteractionSetupScreen_DataUpdated(object sender, EventArgs e)
		{
			if (!Dashboard.IsCurrentScreen)
			{
				return;
			}

			RefreshData();
		}

		public static bool IsAvailable =>
			ServiceManager.CurrentDataService.License.IsClientManagementEnabled;

		public override void RefreshData()
		{
			base.RefreshData();

			RefreshRequested?.Invoke(this, EventArgs.Empty);
		}

		public override void HeaderClickAction()
		{
			base.HeaderClickAction();

			if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Actions_ManClients))
			{
				var args = new ManageClientsLinkInfo();
				args.SelectedTabIndex = 2;
				ShowScreen(this, "ClientManagementScreen", "TelveTro.Practice.Presentation.ClientManagement", args);
			}
		}

		public override void PerformTranslation()
		{
			base.PerformTranslation();

			var grid = _phoneMessageGrid;
			var clearMenuItem = _clearSelectedMenuItem;
			var text1 = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Message, null).Plural;
			clearMenuItem.Text = StringFormatter.Format(Strings.PhoneMessagesPortlet_ClearSelectedMessagesMenuItem, text1);
			_selectAllMenuItem.Text = Strings.PhoneMessagesPortlet_SelectAllContextMenuItem;
			_deselectAllMenuItem.Text = Strings.PhoneMessagesPortlet_DeselectAllContextMenuItem;
			_clearSelectedMenuItem.Text = Strings.PhoneMessagesPortlet_ClearSelectedMessagesContextMenuItem;

			grid.DisplayLayout.Bands.FirstOrDefault().PerformTranslation(ColumnConfigurations);
			if (grid.DataSource != null)
			{
				grid.DisplayLayout.Bands[0].Columns["body"].Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Message, null).Singular;
			}
		}

		protected override void OnInitialized()
		{
			base.OnInitialized();

			if (!DesignMode)
			{
				// setup context menu
				_contextMenu.MergeMenu(DashboardContextMenu);
				ContextMenu = _contextMenu;
			}
		}

		public static System.Collections.Hashtable ContextPrivileges
		{
			get
			{
				var contextPrivTable = new System.Collections.Hashtable { { "Staff", Privileges.CSP_View_StaffDash_PhoneMess } };
				return contextPrivTable;
			}
		}

		public void SetInteractionBinding(object dataSource, string dataMember)
		{
			if (_disposed)
			{
				return;
			}

			// Assign binding on portlet bindingsource
			var gridBindingSource = _gridBindingSource;
			gridBindingSource.SuspendBinding();
			gridBindingSource.DataMember = dataMember;
			gridBindingSource.DataSource = dataSource;
			gridBindingSource.ResumeBinding();

			// set initial binding on the grid
			if (dataSource != null && _phoneMessageGrid.DataSource == null)
			{
				_phoneMessageGrid.DataSource = gridBindingSource;
			}

			SelectTopRow();
		}

		private void SelectTopRow()
		{
			var gridRows = _phoneMessageGrid?.Rows;
			if (gridRows == null)
			{
				return;
			}

			if (gridRows.Count <= 0)
			{
				return;
			}

			var selected = _phoneMessageGrid.Selected;
			if (selected == null)
			{
				return;
			}

			selected.Rows?.Clear();
			var enumerator = gridRows.GetEnumerator();
			if (enumerator == null)
			{
				return;
			}

			if (!enumerator.MoveNext())
			{
				return;
			}

			var row = (UltraGridRow)enumerator.Current;
			if (row == null)
			{
				return;
			}

			row.Selected = true;
			row.Activate();
		}

		public event EventHandler<EventArgs> RefreshRequested;

		private void phoneMessageGrid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			var grid = (CommonAccessGrid)sender;

			grid.GridSettings = new CommonGridSettings(
				string.Format(CultureInfo.InvariantCulture, "{0}.{1}", Dashboard.Name, Name));

			e.Layout.Bands.FirstOrDefault().InitializeLayout(ColumnConfigurations);
		}

		[NotNull]
		private static IEnumerable<ColumnConfiguration> ColumnConfigurations => new[]
		{
			new ColumnConfiguration(InteractionEntity.PriorityKey, col =>
			{
				col.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Interaction", InteractionEntity.PriorityKey);
				col.SetTranslationDataFilter<Priority>(priority => DesktopEnumerationExtensions.GetTranslatedDescription(Formatter.CurrentUICulture, priority));
			}),
			new ColumnConfiguration("contact_list", col => { col.Header.Caption = Strings.PhoneMessagesPortlet_From; }),
			new ColumnConfiguration("entry_date_utc", col => { col.Header.Caption = PortletStrings.InteractionsPortlet_Date_Time; }, col=>col.SetDateTimeUtcToLocalTimeDataFilter("g")),
			new ColumnConfiguration("subject", col => { col.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Interaction", InteractionEntity.Subject); }),
			new ColumnConfiguration("body", col => { col.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Interaction", InteractionEntity.Body); }),
			new ColumnConfiguration(InteractionEntity.InteractionSubtypeKey, col =>
			{
				col.Header.Caption = DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Interaction", InteractionEntity.InteractionSubtypeKey);
				col.SetTranslationDataFilter<InteractionSubtype>(subtype => DesktopEnumerationExtensions.GetTranslatedDescription(Formatter.CurrentUICulture, subtype));
			}),
		};

		private void phoneMessageGrid_DoubleClickCell(object sender, DoubleClickCellEventArgs e)
		{
			if (e.Cell.Row.IsDataRow)
			{
				BeginInvoke((MethodInvoker)delegate
				{
					ClientManagementEditOnTheFly.ShowInteraction(
						this, InteractionType.PhoneMessage, e.Cell.Row.Cells["interaction_KEY"].Value);
				});
			}
		}

		public event EventHandler<PhoneMessageViewEventArgs> MessagesCleared;

		private void selectAllMenuItem_Click(object sender, EventArgs e)
		{
			_phoneMessageGrid.Selected.Rows.Clear();
			_phoneMessageGrid.Selected.Rows.AddRange((UltraGridRow[])_phoneMessageGrid.Rows.All);
		}

		private void deselectAllMenuItem_Click(object sender, EventArgs e)
		{
			_phoneMessageGrid.Selected.Rows.Clear();
		}

		private void clearSelectedMenuItem_Click(object sender, EventArgs e)
		{
			if (_phoneMessageGrid.Selected.Rows.Count == 0)
			{
				return;
			}

			if (MessagesCleared != null)
			{
				var rowKeys = new int[_phoneMessageGrid.Selected.Rows.Count];
				var i = 0;
				foreach (UltraGridRow gridRow in _phoneMessageGrid.Selected.Rows)
				{
					rowKeys[i++] = (int)gridRow.Cells["interaction_KEY"].Value;
				}

				MessagesCleared(this, new PhoneMessageViewEventArgs
				{
					SelectedInteractionKeys = rowKeys,
				});
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (_disposed)
			{
				return;
			}

			if (disposing)
			{
				components?.Dispose();
				InteractionSetupScreen.DataUpdated -= InteractionSetupScreen_DataUpdated;
				_presenter?.Dispose();
			}

			base.Dispose(disposing);
			_disposed = true;
		}

		#region Component Designer generated code

		private System.ComponentModel.IContainer components;
		private CommonAccessGrid _phoneMessageGrid;
		private BindingSource _gridBindingSource;
		private ContextMenu _contextMenu;
		private MenuItem _selectAllMenuItem;
		private MenuItem _deselectAllMenuItem;
		private MenuItem _clearSelectedMenuItem;
		private MenuItem _menuItem;

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			_phoneMessageGrid = new CommonAccessGrid();
			_gridBindingSource = new BindingSource(components);
			_contextMenu = new ContextMenu();
			_selectAllMenuItem = new System.Windows.Forms.MenuItem();
			_deselectAllMenuItem = new System.Windows.Forms.MenuItem();
			_clearSelectedMenuItem = new System.Windows.Forms.MenuItem();
			_menuItem = new System.Windows.Forms.MenuItem();
			((ISupportInitialize)_phoneMessageGrid).BeginInit();
			((ISupportInitialize)_gridBindingSource).BeginInit();
			SuspendLayout();
			// 
			// _phoneMessageGrid
			// 
			_phoneMessageGrid.Dock = DockStyle.Fill;
			_phoneMessageGrid.Location = new Point(0, 0);
			_phoneMessageGrid.Name = "_phoneMessageGrid";
			_phoneMessageGrid.Size = new Size(632, 315);
			_phoneMessageGrid.TabIndex = 0;
			_phoneMessageGrid.InitializeLayout += new InitializeLayoutEventHandler(phoneMessageGrid_InitializeLayout);
			_phoneMessageGrid.DoubleClickCell += new DoubleClickCellEventHandler(phoneMessageGrid_DoubleClickCell);
			// 
			// _contextMenu
			// 
			_contextMenu.MenuItems.AddRange(new MenuItem[] { _selectAllMenuItem, _deselectAllMenuItem, _clearSelectedMenuItem, _menuItem });
			// 
			// _selectAllMenuItem
			// 
			_selectAllMenuItem.Index = 0;
			_selectAllMenuItem.Click += new EventHandler(selectAllMenuItem_Click);
			// 
			// _deselectAllMenuItem
			// 
			_deselectAllMenuItem.Index = 1;
			_deselectAllMenuItem.Click += new EventHandler(deselectAllMenuItem_Click);
			// 
			// _clearSelectedMenuItem
			// 
			_clearSelectedMenuItem.Index = 2;
			_clearSelectedMenuItem.Click += new EventHandler(clearSelectedMenuItem_Click);
			// 
			// _menuItem
			// 
			_menuItem.Index = 3;
			_menuItem.Text = "-";
			// 
			// PhoneMessagesPortlet
			// 
			AutoScaleDimensions = new SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			Controls.Add(_phoneMessageGrid);
			Name = "PhoneMessagesPortlet";
			Size = new Size(632, 315);
			((ISupportInitialize)_phoneMessageGrid).EndInit();
			((ISupportInitialize)_gridBindingSource).EndInit();
			ResumeLayout(false);
		}

		#endregion
	}
}
