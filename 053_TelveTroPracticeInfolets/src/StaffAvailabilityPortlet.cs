/*
 * Shows a dashboard grid of active staff, each with an icon for whether they seem to be working,
 * their locator status, comments and expected return time. OnInitialized loads the staff filter
 * and queues its first apply; the apply handler stores the filter arguments and calls RefreshData.
 * RefreshData builds a query that joins staff, locator rows, per-staff session summaries and
 * locator status, runs it through the background queue, marks rows active from idle minutes and
 * binds the table to the grid. The grid's InitializeLayout and InitializeRow handlers then set up
 * columns, icons and tooltips. The logged-in-only checkbox, which State saves, and cell clicks
 * lead back to RefreshData and to the in/out board screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Dashboard;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Images;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using ButtonDisplayStyle = Infragistics.Win.UltraWinGrid.ButtonDisplayStyle;
using JetBrains.Annotations;


namespace TelveTro.Practice.Infolets
{
	/// <summary>
	/// Represents a portlet that shows current status of Staff, including logged in, out and returning indicator.
	/// </summary>
	[Portlet]
	public class StaffAvailabilityPortlet : PortletBase
	{
		/// <summary>
		/// Generates a new instance of <see cref="StaffAvailabilityPortlet"/>.
		/// </summary>
		public StaffAvailabilityPortlet()
		{
			// This must run first, because the menu items and grid effects below use the _grid
			// instance it creates.
			InitializeComponent();

			// Both menu items are only created here; OnInitialized puts them on the context menu.
			_printGridMenuItem = Utilities.CreatePrintGridMenuItem(_grid);
			_showOptionsMenuItem = Utilities.CreateShowHideOptionsMenuItem(this);

			// subscribe to cell clicked event and apply link grid
			UseCustomPortletTitle = true;
			GridEffects.ApplyStandardEffect(_grid);
			GridEffects.ApplyNoSelectionEffect(_grid);
			GridEffects.ApplyReadOnlyEffect(_grid);
			// Cell clicks are routed to _grid_CellClicked, which checks privileges and links to
			// the in/out board for that row's staff member.
			GridEffects.ApplyLinkGridEffect(_grid, _grid_CellClicked);
			GridEffects.ApplyColumnChooserEffect(_grid.DisplayLayout);

			// Turning options on and then off leaves the filter and checkbox hidden at start, and
			// goes through OnOptionsVisibleChanged on the way.
			OptionsVisible = true;
			OptionsVisible = false;
		}


		/// <summary>
		/// Gets the portlet name to be displayed as pane text.
		/// </summary>
		public static string PortletName
		{
			// Fills the portlet name with the plural glossary term for staff, so it follows any
			// custom wording.
			get { return StringFormatter.Format(Strings.StaffAvailabilityPortlet_PortletName, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Plural); }
		}
		#region Event Handlers
		/// <inheritdoc />
		protected override void OnInitialized()
		{
			ContextMenu = new ContextMenu(new [] { _showOptionsMenuItem, _printGridMenuItem });
			// The portlet's own items come first and the dashboard's shared items are merged in
			// after them.
			ContextMenu.MergeMenu(DashboardContextMenu);

			// Each filter apply, including the first one queued below, replaces _filterArgs and
			// reloads the grid.
			var loadFilterArgs = new LoadFilterArgs
			{
				FilterListName = "Staff",
				ApplyFilterEventHandler = (sender,
				                           filterArgs) =>
				                          {
					                          _filterArgs = filterArgs;
					                          RefreshData();
				                          },
				FilterSettings = CreateFilterSettings("StaffAvailabilityPortletFilter"),
			};
			_filterOptionsControl.LoadFilter(loadFilterArgs);

			// note:  use the filter after initialized or it causes infinite loop
			// by calling FireRaiseApplyFilterEvent we initialize it with the entire
			// filter so that when a user is removed from other offices the user
			// will see nothing although the filter displayed says everything
			// refreshing the data will avoid scenarios like this
			BeginInvoke((Action<bool>)_filterOptionsControl.FireRaiseApplyFilterEvent, false);
		}
		#endregion
		/// <summary>
		/// Holds the last applied filter and stays null until the apply handler first runs;
		/// RefreshData and UpdatePaneText both read it.
		/// </summary>
		private TelveTro.Common.Controls.Filters.ApplyFilterEventArgs _filterArgs;
		/// <inheritdoc />
		public override bool OptionsAvailable
		{
			get { return true; }
		}
		/// <inheritdoc />
		protected override void OnOptionsVisibleChanged()
		{
			base.OnOptionsVisibleChanged();
			// The filter control and the logged-in-only checkbox are shown and hidden together
			// with the options area.
			_filterOptionsControl.Visible = OptionsVisible;
			_loggedInStaffOnlyCheckBox.Visible = OptionsVisible;
		}
		/// <inheritdoc />
		public override void RefreshData()
		{
			base.RefreshData();

			// The checkbox is read here, before the work is queued, so the background function
			// keeps the value from the time of the request and does not touch the control.
			bool loggedInOnly = _loggedInStaffOnlyCheckBox.Checked;

			UpdatePaneText();
			// The first delegate builds and runs the query and returns the table with a server
			// timestamp; the second takes that tuple and binds only Item1 to the grid.
			_taskQueue.EnqueueSkippableFunction(
				() =>
				{
					// The query keeps only successful sessions and reduces them to one row per
					// staff key, with MostRecentActivity as the maximum last_access_date and
					// IdleMinutes as the minimum idle_minutes. It left-joins this to the locator
					// rows and left-joins the result to staff, so staff with no locator or session
					// still appear with nulls. It then adds the status description as Availability
					// and keeps only staff the office privileges allow, with no DateLeft, that
					// match the filter.
					var userSessions = new TableReference("User_Session"); // user session table
					var sessionStatus = new FieldReference("user_session_status_KEY"); // session status
					var lastAccessField = new FieldReference("last_access_date"); // last access field
					var idleMinutesField = new FieldReference("idle_minutes"); // idle time field
					var workingIdleMinutesField = new FieldReference("IdleMinutes"); // idle time field column definition
					var mostRecentAccessField = new FieldReference("MostRecentActivity"); // most recent activity column definition

					// arrange data to get max last access time grouped on staff key
					// then join to staff so that we have the correct max for all users
					var sortExpression = Entities.Staff
						.DropAllBut(
							Fields.StaffKey,
							Fields.Description,
							Fields.StaffId,
							Fields.DateLeft,
							Fields.OfficeKey)
						.LeftJoin(Entities.StaffLocator
							.DropAllBut(
								Fields.StaffKey,
								Fields.Comments,
								Fields.ReturningUtc,
								Fields.StaffLocatorStatusKey)
							.LeftJoin(
								userSessions
									.Restrict(sessionStatus == UserSessionStatus.AccessSucceeded)
									.SummarizeBy(
										new List<FieldReference> {Fields.StaffKey},
										new Expression.ColumnDefinition[]
										{
											mostRecentAccessField.DefinedAs(Expression.Max(lastAccessField)),
											workingIdleMinutesField.DefinedAs(Expression.Min(idleMinutesField))
										}),
								Fields.StaffKey)
							.DropAllBut(
								Fields.StaffKey,
								Fields.Comments,
								Fields.ReturningUtc,
								Fields.StaffLocatorStatusKey,
								workingIdleMinutesField,
								mostRecentAccessField),
						   Fields.StaffKey)
							.LeftJoin(
								Entities.StaffLocatorStatus
									.DropAllBut(
										Fields.Description,
										Fields.StaffLocatorStatusKey)
									.Rename(
										Fields.Description,
										"Availability"),
								Fields.StaffLocatorStatusKey)
							.Restrict(
								TelveTro.PracticeSchema.TableModules.Staff.OfficeSecurityForSelfAndOthersRestriction(
									ServiceManager.CurrentDataService,
									Privileges.CSP_Data_StaffLoc_View_ForSelf,
									Fields.StaffKey,
									Privileges.CSP_Data_StaffLoc_View_ForOthers_MOSS,
									Privileges.CSP_Data_StaffLoc_View_ForOthers_MOSO,
									Fields.OfficeKey))
							.Restrict(
								// restrict to exclude inactive staff
								Expression.IsNull(Fields.DateLeft))
							.Restrict(
								FilterTools.BuildSearchFilterRestriction(
									ServiceManager.CurrentDataService,
									Fields.StaffKey,
									_filterArgs))
							.Extend("sessionActive", false);
					// Every returned row starts with sessionActive set to false, from the Extend
					// on the query.
					DataTable results = ServiceManager.CurrentDataService.QueryTable("Staff", sortExpression);
					// Makes the computed column writable so the loop below can store each row's
					// flag.
					results.Columns["sessionActive"].ReadOnly = false; // to make value editable
					foreach (DataRow row in results.AsEnumerable())
					{
						// IdleMinutes is null for staff with no successful session. A null
						// compared with 15 gives false, so such staff count as not active.
						int? idleMinutes = row.Field<int?>("IdleMinutes");
						// determine availability based on idle minutes (no other information is available to determine active only with user session recording)
						bool available = idleMinutes < 15;
						row.SetField("sessionActive", available);
						if (loggedInOnly && !available)
						{
							// Only marks the row; AcceptChanges below drops deleted rows and
							// commits the sessionActive edits.
							row.Delete();
						}
					}
					results.AcceptChanges();
					// The timestamp is returned but the completion delegate ignores it.
					return Tuple.Create(results, ServiceManager.CurrentDataService.GetCurrentTimestamp());
				},
				results =>
				{
					_grid.DataSource = results.Item1;
					// The throbber is hidden only after the new table is bound.
					ThrobberVisible = false;
				});
		}
		/// <summary>
		/// Sets up the icon column for each staff row, from the same 15-minute idle rule used in
		/// RefreshData.
		/// </summary>
		private void _grid_InitializeRow(
			object sender,
			InitializeRowEventArgs e)
		{
			UltraGridRow row = e.Row;
			// Only rows of the Staff band that are bound to a DataRowView are decorated; others
			// keep default cells.
			if (row != null && row.Band != null && row.Band.Key == "Staff")
			{
				if (row.ListObject is DataRowView)
				{
					var idleMinutes = row.GetRowValue<int?>("IdleMinutes");
					// "description" is the staff description, because the status description was
					// renamed to Availability in the query; it becomes the tooltip's first
					// argument.
					var availability = row.GetRowValue<string>("description");
					// The stored access time is tagged as UTC so that GenerateToolTipText turns it
					// into local time.
					var lastContact = row.GetRowValue<DateTime?>("MostRecentActivity").ChangeKind(DateTimeKind.Utc);

					// determine availability based on idle minutes (no other information is available to determine active only with user session recording)
					bool available = idleMinutes < 15;

					var cell = row.Cells[_iconColumnName];
					// The availability flag is kept on the icon cell as well as being shown as the
					// LoggedIn or LoggedOut image.
					cell.Tag = available;
					cell.Appearance.Image = available ? Loader.LoadImage("LoggedIn") : Loader.LoadImage("LoggedOut");
					cell.ToolTipText = GenerateToolTipText(availability, lastContact);
				}
			}
		}

		/// <summary>
		/// Indicates whether the portlet is available based on privileges, context & screen requirements.
		/// </summary>
		public static bool IsAvailable
		{
			get { return true; }
		}
		/// <summary>
		/// Gets the list of privileges required to construct a portlet which is context-based.
		/// </summary>
		public static Hashtable ContextPrivileges
		{
			get
			{
				var table = new Hashtable();
				// In the Firm context, the portlet needs the firm dashboard staff-availability
				// privilege.
				table["Firm"] = Privileges.CSP_View_FirmDash_StaffAvail;
				return table;
			}
		}
		/// <summary>
		/// Performs an action when the header has been clicked when it supports that interaction.
		/// </summary>
		public override void HeaderClickAction()
		{
			base.HeaderClickAction();
			// Clicking the header opens the in/out board only for users who may update other
			// staff's locators; others get no action past the base call.
			if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_StaffLoc_Update_ForOthers))
			{
				// Passing null opens the board without a particular staff member chosen.
				this.GetMyScreenContainer().DoLink(typeof(StaffInOutBoardScreen), null);
			}
		}
		private void _grid_CellClicked([NotNull] UltraGridCell cell)
		{
			// Rows not bound to a DataRowView give null here and the click does nothing.
			var rowView = cell.Row.ListObject as DataRowView;
			if (rowView != null)
			{
				DataRow rowData = rowView.Row;
				// check privileges for viewing inout board
				if (!ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_View_InOutBoard))
				{
					// Users without the in/out board view privilege get a warning naming the
					// singular staff term, and no link is made.
					MessageBox.Show(
						this,
						StringFormatter.Format(PortletStrings.StaffAvailabilityPortlet_Privilege_Error, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular),
						BrandManager.GetProductName(Formatter.CurrentUICulture),
						MessageBoxButtons.OK,
						MessageBoxIcon.Exclamation);
					return;
				}
				// The row's staff_KEY is passed so the board opens on that staff member.
				this.GetMyScreenContainer().DoLink(typeof(StaffInOutBoardScreen), (int)rowData["staff_KEY"]);
			}
		}
		#region Setup - IDisposable & ISupportInitialize & ISkinnable
		/// <summary>
		/// Performs the core Dispose action.
		/// </summary>
		/// <param name="disposing">Flag indicating that this is a managed Dispose.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// _disposed keeps components from being disposed twice, while base.Dispose still
				// runs on every call.
				if (_disposed) return;

				if (components != null)
				{
					components.Dispose();
				}
				_disposed = true;
			}
			base.Dispose(disposing);
		}
		#endregion
		#region Setup - Grid
		/// <summary>
		/// Gets a collection of column configurations used to compose the columns in the grid.
		/// </summary>
		[NotNull]
		private static IEnumerable<ColumnConfiguration> ColumnConfigurations
		{
			get
			{
				// In each entry, the first action sets caption text and the second sets width,
				// alignment and other display settings. InitializeLayout and PerformTranslation
				// both use this list.
				var configs =
					new List<ColumnConfiguration>
					{
						new ColumnConfiguration(
							_iconColumnName,
							column => column.ColumnChooserCaption = PortletStrings.StaffAvailabilityPortlet_Status_Indicator,
							column =>
							{
								column.CellActivation = Activation.NoEdit;
								column.CellAppearance.ImageHAlign = HAlign.Center;
								column.CellAppearance.ImageVAlign = VAlign.Top;
								column.ButtonDisplayStyle = ButtonDisplayStyle.Always;
								// Sorting on the icon column goes through
								// StaffAvailabilitySortComparer rather than the default
								// comparison.
								column.SortComparer = new StaffAvailabilitySortComparer();
								column.Header.Caption = string.Empty;
								column.Width = 25;
							}),
						new ColumnConfiguration(
							"description",
							column => column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular,
							column =>
							{
								column.CellAppearance.TextHAlign = HAlign.Left;
								column.Width = 125;
							}),
						new ColumnConfiguration(
							"staff_id",
							column => column.Header.Caption = GlossaryTerms.Instance.Translate(
								StringFormatter.Format(PortletStrings.StaffAvailabilityPortlet_Staff_Id, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular)),
							column =>
							{
								column.CellAppearance.TextHAlign = HAlign.Left;
								column.Width = 75;
							}),
						new ColumnConfiguration(
							"Availability",
							column => column.Header.Caption = PortletStrings.StaffAvailabilityPortlet_Availability,
							column =>
							{
								column.CellAppearance.TextHAlign = HAlign.Left;
								column.Width = 100;
							}),
						new ColumnConfiguration(
							(string)StaffLocatorEntity.Comments,
							column => column.Header.Caption = PortletStrings.StaffAvailabilityPortlet_Comment,
							column =>
							{
								column.CellAppearance.TextHAlign = HAlign.Left;
								column.Width = 150;
							}),
						new ColumnConfiguration(
							(string)StaffLocatorEntity.ReturningUtc,
							column => column.Header.Caption = PortletStrings.StaffAvailabilityPortlet_Returning,
							column =>
							{
								column.CellAppearance.TextHAlign = HAlign.Left;
								// ReturningUtc is stored in UTC and shown in local time with the
								// "g" general date-time pattern.
								GridEffects.SetDateTimeUtcToLocalTimeDataFilter(column, "g");
								column.Width = 125;
							}),
					};
				return configs;
			}
		}
		private void _grid_InitializeLayout(
			object sender,
			InitializeLayoutEventArgs e)
		{
			using (new GridSettings(_grid, Dashboard, "StaffAvailabilityPortlet"))
			{
				var band = e.Layout.Bands[0];
				// The icon column is not in the query results, so it is added unbound; the check
				// stops a second copy when the layout is set up again.
				if (!band.Columns.Exists(_iconColumnName))
				{
					band.Columns.Add(_iconColumnName);                    
				}
				GridEffects.InitializeLayout(band, ColumnConfigurations);
				// Rows start sorted by staff description in ascending order, as false here means
				// not descending.
				band.SortedColumns.Add(band.Columns["description"], false);
			}
		}
		#endregion
		#region Setup - Translation
		/// <summary>
		/// Updates the translation context using the current Culture selected in the user settings.
		/// </summary>
		public override void PerformTranslation()
		{
			base.PerformTranslation();
			_filterOptionsControl.PerformTranslation();
			_loggedInStaffOnlyCheckBox.Text =
				StringFormatter.Format(
					PortletStrings.StaffAvailabilityPortlet_LoggedInStaffOnly,
					GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff).Singular);
			// Only the first band is translated, and it may be null if the layout has no bands
			// yet.
			GridEffects.PerformTranslation(_grid.DisplayLayout.Bands.Cast<UltraGridBand>().FirstOrDefault(), ColumnConfigurations);

			UpdatePaneText();

			Utilities.PerformTranslationOnMenuItems(_printGridMenuItem, _showOptionsMenuItem);
			// Fires InitializeRow again so tooltips are rebuilt with the new culture's strings and
			// date formats.
			_grid.DisplayLayout.Rows.Refresh(RefreshRow.FireInitializeRow);
		}

		private void UpdatePaneText()
		{
			// The pane text joins the portlet name with the current filter description and
			// arguments.
			Utilities.UpdatePaneText(
				Pane,
				PortletName,
				_filterOptionsControl.FilterDescription,
				_filterArgs);
		}
		#endregion
		#region State
		/// <summary>
		/// Gets or sets the state of the portlet, which holds whether only logged in staff are shown.
		/// </summary>
		public override string State
		{
			// The state is "True" or "False" in the invariant culture, which the setter reads back
			// with bool.TryParse.
			get { return _loggedInStaffOnlyCheckBox.Checked.ToString(CultureInfo.InvariantCulture); }
			set
			{
				// A null, empty or unparsable value leaves the checkbox as it is, but
				// StateInitialized is still set.
				if (!string.IsNullOrEmpty(value))
				{
					bool checkBoxValue;
					if (bool.TryParse(value, out checkBoxValue))
					{
						// If this changes the checked value, CheckedChanged fires and reloads the
						// data.
						_loggedInStaffOnlyCheckBox.Checked = checkBoxValue;
					}
				}
				StateInitialized = true;
			}
		}
		#endregion
		#region Private Methods
		/// <summary>
		/// Returns an empty string when there was no activity. An activity earlier today shows only
		/// the local time, for example "9:05 AM". An older one shows both the short date and the
		/// time.
		/// </summary>
		private static string GenerateToolTipText(string staffId, DateTime? lastActivity)
		{
			if (lastActivity == null)
			{
				return string.Empty;
			}
			DateTime lastActivityLocal = lastActivity.Value.ToLocalTime();
			return lastActivityLocal.Date == DateTime.Today
			       	? StringFormatter.Format(
			       		PortletStrings.StaffAvailabilityPortlet_Last_Activity,
			       		staffId,
			       		BrandManager.GetProductName(Formatter.CurrentUICulture),
			       		lastActivityLocal.ToString("t", Formatter.CurrentCulture))
			       	: StringFormatter.Format(
			       		PortletStrings.StaffAvailabilityPortlet_Last_Activity_With_Date,
			       		staffId,
			       		BrandManager.GetProductName(Formatter.CurrentUICulture),
			       		lastActivityLocal.ToString("d", Formatter.CurrentCulture),
			       		lastActivityLocal.ToString("t", Formatter.CurrentCulture));
		}
		private void _loggedInStaffOnlyCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			// Ticking or clearing the box runs a full reload, because the logged-in filter is
			// applied inside RefreshData.
			RefreshData();
		}
		/// <summary>
		/// Initializes the form components.
		/// </summary>
		private void InitializeComponent()
		{
			Infragistics.Win.Appearance grid_DisplayLayout_Override_RowAlternateAppearance = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance grid_DisplayLayout_Override_RowAppearance = new Infragistics.Win.Appearance();

			_grid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
			_filterOptionsControl = new TelveTro.Common.Controls.Filters.FilterSingleLine();
			_loggedInStaffOnlyCheckBox = new System.Windows.Forms.CheckBox();
			tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(_grid)).BeginInit();
			tableLayoutPanel1.SuspendLayout();
			SuspendLayout();
			// 
			// _grid
			// 
			_grid.DisplayLayout.MaxColScrollRegions = 1;
			_grid.DisplayLayout.MaxRowScrollRegions = 1;
			grid_DisplayLayout_Override_RowAlternateAppearance.BackColor = System.Drawing.SystemColors.Control;
			_grid.DisplayLayout.Override.RowAlternateAppearance = grid_DisplayLayout_Override_RowAlternateAppearance;
			grid_DisplayLayout_Override_RowAppearance.BorderColor = System.Drawing.SystemColors.ControlDark;
			_grid.DisplayLayout.Override.RowAppearance = grid_DisplayLayout_Override_RowAppearance;
			_grid.Dock = System.Windows.Forms.DockStyle.Fill;
			_grid.Location = new System.Drawing.Point(1, 82);
			_grid.Margin = new System.Windows.Forms.Padding(1, 1, 0, 0);
			_grid.Name = "_grid";
			_grid.Size = new System.Drawing.Size(443, 298);
			_grid.TabIndex = 1;
			_grid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(_grid_InitializeLayout);
			_grid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(_grid_InitializeRow);
			// 
			// _filterOptionsControl
			// 
			_filterOptionsControl.Dock = System.Windows.Forms.DockStyle.Fill;
			_filterOptionsControl.Location = new System.Drawing.Point(1, 26);
			_filterOptionsControl.Margin = new System.Windows.Forms.Padding(1, 3, 1, 3);
			_filterOptionsControl.Name = "_filterOptionsControl";
			_filterOptionsControl.Size = new System.Drawing.Size(442, 52);
			_filterOptionsControl.TabIndex = 1;
			// 
			// _loggedInStaffOnlyCheckBox
			// 
			_loggedInStaffOnlyCheckBox.AutoSize = true;
			_loggedInStaffOnlyCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
			_loggedInStaffOnlyCheckBox.Location = new System.Drawing.Point(1, 3);
			_loggedInStaffOnlyCheckBox.Margin = new System.Windows.Forms.Padding(1, 3, 1, 3);
			_loggedInStaffOnlyCheckBox.Name = "_loggedInStaffOnlyCheckBox";
			_loggedInStaffOnlyCheckBox.Size = new System.Drawing.Size(442, 17);
			_loggedInStaffOnlyCheckBox.TabIndex = 2;
			_loggedInStaffOnlyCheckBox.UseVisualStyleBackColor = true;
			_loggedInStaffOnlyCheckBox.CheckedChanged += new System.EventHandler(_loggedInStaffOnlyCheckBox_CheckedChanged);
			// 
			// tableLayoutPanel1
			// 
			tableLayoutPanel1.ColumnCount = 1;
			tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			tableLayoutPanel1.Controls.Add(_loggedInStaffOnlyCheckBox, 0, 0);
			tableLayoutPanel1.Controls.Add(_filterOptionsControl, 0, 1);
			tableLayoutPanel1.Controls.Add(_grid, 0, 2);
			tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
			tableLayoutPanel1.Name = "tableLayoutPanel1";
			tableLayoutPanel1.RowCount = 3;
			tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
			tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			tableLayoutPanel1.Size = new System.Drawing.Size(444, 380);
			tableLayoutPanel1.TabIndex = 6;
			// 
			// StaffAvailabilityPortlet
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(tableLayoutPanel1);
			Name = "StaffAvailabilityPortlet";
			Size = new System.Drawing.Size(444, 380);
			Controls.SetChildIndex(tableLayoutPanel1, 0);
			((System.ComponentModel.ISupportInitialize)(_grid)).EndInit();
			tableLayoutPanel1.ResumeLayout(false);
			tableLayoutPanel1.PerformLayout();
			ResumeLayout(false);

		}
		#endregion
		#region Data Members
		private bool _disposed;
		private readonly MenuItem _printGridMenuItem;
		private readonly MenuItem _showOptionsMenuItem;
		/// <summary>
		/// This name is both the key of the unbound icon column and the key of its
		/// ColumnConfiguration, so they stay matched.
		/// </summary>
		private const string _iconColumnName = "_iconColumnName";
		/// <summary>
		/// Queue used to retrieve the data in the background.
		/// </summary>
		private readonly BackgroundTaskQueue _taskQueue = new BackgroundTaskQueue();

		private System.ComponentModel.IContainer components;
		private CommonAccessGrid _grid;
		private FilterSingleLine _filterOptionsControl;
		private System.Windows.Forms.CheckBox _loggedInStaffOnlyCheckBox;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		#endregion
	}
}
