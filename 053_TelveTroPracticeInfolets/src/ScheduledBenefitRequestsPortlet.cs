/*
 * Dashboard grid listing the scheduled benefit requests of staff supervised by the signed-in user,
 * loaded through a limited async operation. RefreshData and a link-cell click start the limiter
 * with the current staff key. Its completed handler binds the resulting table to the grid, and its
 * failed or cancelled handlers clear the grid; all three hide the throbber. One list of column
 * configurations sets captions, alignment and date formats, both when the grid lays out and again
 * on translation.
 */
using TelveTro.Common.Dashboard;

using JetBrains.Annotations;

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.Glossary;
using TelveTro.Common.Log;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Infolets;
using TelveTro.Practice.Presentation.Setup.ManageStaff.ManageStaffScreen;
using TelveTro.Practice.Presentation.Setup.ScheduleItems;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

using Grid = TelveTro.Common.Controls.Grid;

namespace TelveTro.Practice.Infolets
{
	/// <summary>
	/// This portlet lists the scheduled benefit requests of the supervised staff.
	/// </summary>
	[Portlet]
	public class ScheduledBenefitRequestsPortlet : PortletBase
	{
		/// <summary>
		/// Shared by RefreshData and the cell-click handler; the completed handler reads its
		/// Output.
		/// </summary>
		private readonly LimitedAsyncOperation<int, DataTable> _limiter;
		/// <summary>
		/// Lets Dispose run its body only once.
		/// </summary>
		private bool _disposed;
		private readonly MenuItem _printGridMenuItem;
		private System.ComponentModel.IContainer components;
		private TelveTro.Common.Controls.Grid.CommonAccessGrid _grid;

		public ScheduledBenefitRequestsPortlet()
		{
			this.InitializeComponent();

			// Kept in a field because OnInitialized adds it to the context menu and
			// PerformTranslation retranslates it.
			_printGridMenuItem = this._grid.CreatePrintGridMenuItem();

			// Routes link-cell clicks to OnCellClickedEvent.
			this._grid.ApplyLinkGridEffect( this.OnCellClickedEvent );

			this._grid.ApplyStandardEffect();
			this._grid.ApplyReadOnlyEffect();
			this._grid.ApplyNoSelectionEffect();
			this._grid.InitializeLayout += this._grid_InitializeLayout;

			// This control is the operation's synchronize target; the three callbacks handle
			// success, cancellation and failure.
			_limiter = new LimitedAsyncOperation<int, DataTable>( 
				new ScheduledBenefitRequestsAsyncOperation( this ),
				this,
				this._limiter_Completed,
				this._limiter_Cancelled,
				this._limiter_Failed );
		}

		  /// <summary>
		  /// Gets the human readable name of this Component.
		  /// </summary>
		  /// <value>A string suitable for display, identifying this Component.</value>
		  public static string PortletName
		  {
		    get
		    {
		      return StringFormatter.Format(
					Resources.Strings.ScheduledBenefitRequestsPortlet_PortletName,
				GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Patient).Singular );
		    }
		  }

		protected override void OnInitialized()
		{
			base.OnInitialized();

			// The print item comes first, followed by a "-" separator, then the dashboard menu's
			// merged items.
			this.ContextMenu = new ContextMenu(new MenuItem[] { _printGridMenuItem, new MenuItem( "-" ) });
			this.ContextMenu.MergeMenu( this.DashboardContextMenu );
		}

		/// <summary>
		/// Builds a fresh list on each read. In each entry, the first lambda sets the header
		/// caption from glossary terms or strings, and the second sets appearance. Layout and
		/// PerformTranslation can therefore both reapply current captions.
		/// </summary>
		[NotNull]
		private static IEnumerable<ColumnConfiguration> ColumnConfigurations
		{
			get
			{
				return
					new List<ColumnConfiguration>()
					{
						new ColumnConfiguration( ScheduledBenefitRequestsData.Constants.ColumnNames.StaffDescription,
							column => column.Header.Caption = GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.Clinician ).Singular,
							column =>
							{
								column.CellAppearance.TextHAlign = HAlign.Left;
							}
						),
						new ColumnConfiguration( ScheduledBenefitRequestsData.Constants.ColumnNames.BenefitDescription,
							column => column.Header.Caption =  GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ClientBenefitDefinition).Singular,
							column =>
							{
								column.CellAppearance.TextHAlign = HAlign.Left;
							}
						),
						new ColumnConfiguration( ScheduledBenefitRequestsData.Constants.ColumnNames.StartDateLocal,
							column => column.Header.Caption = PortletStrings.ScheduledBenefitRequestsPortlet_Start,
							column =>
							{
								column.CellAppearance.TextHAlign = HAlign.Left;
								// "g" shows the local date with short time in the current culture.
								column.Format = "g";
								column.FormatInfo = Formatter.CurrentCulture;
							}
						),
						new ColumnConfiguration( ScheduledBenefitRequestsData.Constants.ColumnNames.EndDateLocal,
							column => column.Header.Caption = PortletStrings.ScheduledBenefitRequestsPortlet_End,
							column =>
							{
								column.CellAppearance.TextHAlign = HAlign.Left;
								column.Format = "g";
								column.FormatInfo = Formatter.CurrentCulture;
							}
						),
						new ColumnConfiguration( ScheduledBenefitRequestsData.Constants.ColumnNames.Hours,
							column => column.Header.Caption = PortletStrings.ScheduledBenefitRequestsPortlet_Hours,
							column =>
							{
								column.CellAppearance.TextHAlign = HAlign.Right;
							}
						)
					};
			}
		}

		  /// <summary>
		  /// Performs the GridSettings associated with this portlet at Initialize
		  /// </summary>
		  /// <param name="sender">Object that initialized the event.</param>
		  /// <param name="e">Event arguments.</param>
		  void _grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		  {
				using (new GridSettings(this._grid, this.Dashboard, nameof(ScheduledBenefitRequestsPortlet)))
				{
					// Only the first band is configured, since the bound table is flat.
					this._grid.DisplayLayout.Bands.Cast<UltraGridBand>().FirstOrDefault()
						.InitializeLayout(ColumnConfigurations);
				}
		  }

		/// <summary>
		/// Performs translation on different controls.
		/// </summary>
		public override void PerformTranslation()
		{
			base.PerformTranslation();

			this._grid.DisplayLayout.Bands.Cast<UltraGridBand>().FirstOrDefault()
				.PerformTranslation(ColumnConfigurations);

			_printGridMenuItem.PerformTranslationOnMenuItems();
		}

		private void OnCellClickedEvent( UltraGridCell cell )
		{
			// Clicks with no row behind them do nothing.
			if ( cell?.Row == null )
			{
				return;
			}
			var rowView = cell.Row.ListObject as DataRowView;
			// Rows not bound to a DataRowView, or with a null key, open nothing.
			if ( rowView?.Row == null || rowView.Row.IsNull( ScheduledBenefitRequestsData.Constants.ColumnNames.ScheduleItemKey ) )
			{
				return;
			}

			var scheduleItemKey = ( int ) rowView[ScheduledBenefitRequestsData.Constants.ColumnNames.ScheduleItemKey];
			SchedulingItemForm.OpenScheduleItem( this.FindForm(),
				new OpenScheduleItemArgs()
					{ ScheduleItemType = ScheduleItemType.Benefit, ScheduleItemKey = scheduleItemKey } );
			// Reloads the list for the signed-in user once the open call returns.
			this._limiter.Start( ServiceManager.CurrentAuthorization.StaffKey );
		}
		private void _limiter_Completed( object sender, EventArgs e )
		{
			this.ThrobberVisible = false;
			// The DataTable from ScheduledBenefitRequestsData.Calculate.
			this._grid.DataSource = this._limiter.Output;
		}

		/// <summary>
		/// A failed load is only logged, the throbber is hidden and the grid is cleared.
		/// </summary>
		private void _limiter_Failed( object sender, ThreadExceptionEventArgs e )
		{
			// The failure is only logged as a warning; the user sees an empty grid.
			Logger.Warning(e.Exception);
			this.ThrobberVisible = false;
			this._grid.DataSource = null;
		}

		private void _limiter_Cancelled( object sender, EventArgs e )
		{
			this.ThrobberVisible = false;
			this._grid.DataSource = null;
		}

		/// <summary>
		/// Action taken when header link is clicked
		/// </summary>
		public override void HeaderClickAction()
		{
			base.HeaderClickAction();
			// Without this privilege, a header click performs only the base action.
			if ( ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Actions_ManStaff_Benefits)  )
			{
				var container = ScreenContainerPanel.GetMyScreenContainer( this );
				container.DoLink( typeof( ManageStaffScreen ), new ManageStaffLinkInfo() { SelectedTab = ManageStaffScreenTab.Benefits } );
			}
		}

		/// <summary>
		/// Refreshes the data
		/// </summary>
		public override void RefreshData()
		{
			base.RefreshData();
			// The signed-in staff key is used as the supervisor key. Only requests of staff this
			// user supervises are listed.
			this._limiter.Start( ServiceManager.CurrentAuthorization.StaffKey );
		}

		/// <summary>
		/// Gets if this portal should be available
		/// </summary>
		public static bool IsAvailable => ServiceManager.CurrentDataService.License.IsStaffManagementEnabled;

		/// <summary>
		/// Gets the privileges for each context - here for table info form compatibility
		/// </summary>
		new public static Hashtable ContextPrivileges
		{
			// Returns a new one-entry table on each read, mapping the "Staff" context to the view
			// privilege.
			get
			{
				Hashtable contextPrivileges = new Hashtable();
				contextPrivileges.Add( "Staff", Privileges.CSP_View_StaffDash_BenRequest );
				return contextPrivileges;
			}
		}

		protected override void Dispose( bool disposing )
		{
			// A repeated Dispose call returns here without disposing anything again.
			if ( _disposed )
			{
				return;
			}
			if ( disposing )
			{
				if ( this.components != null )
				{
					this.components.Dispose();
				}
				// The limiter is disposed only on an explicit Dispose, not on the finalizer path.
				_limiter.Dispose();
			}
			base.Dispose( disposing );
			// The flag is set after base disposal completes.
			this._disposed = true;
		}

		#region Component Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// </summary>
		private void InitializeComponent()
		{
			this._grid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
			this.SuspendLayout();
			// 
			// _grid
			// 
			this._grid.AutoSize = true;
			this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._grid.Location = new System.Drawing.Point( 0, 0 );
			this._grid.Name = "_grid";
			this._grid.Size = new System.Drawing.Size( 0, 13 );
			this._grid.TabIndex = 1;
			// 
			// ScheduledBenefitRequestsPortlet
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this._grid );
			this.Name = "ScheduledBenefitRequestsPortlet";
			this.Controls.SetChildIndex( this._grid, 0 );
			this.ResumeLayout( false );
		 }
		#endregion
	}

}
