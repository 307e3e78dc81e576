/*
 * Shows an aging summary grid on a dashboard and loads its figures in the background.
 * OnInitialized builds an AgingsAsyncOperation, wraps it in an AsyncOperationLimiter and hooks the
 * limiter's events. RefreshData gives the operation the firm period dates plus either the firm
 * dashboard filter or the client key, then hides the grid, shows the throbber and starts the
 * limiter. On completion the result table is bound and shown. The grid's InitializeLayout handler
 * styles the columns, and PerformTranslation relabels the first two rows and the last column.
 * Clicking the header opens a report previewer, and AddReportRequest builds that report's request.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Data;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinDock;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Reports.Variables.Data;
using TelveTro.PracticeSchema.Reports.Variables.DataEnumerations;
using TelveTro.PracticeSchema.Settings;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.Practice.Presentation.View;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Log;
using TelveTro.Practice.Reports;

namespace TelveTro.Practice.Infolets.FinancialSummary {
	/// <summary>
	/// We'll be making this available as portlet and as infolet. Here are some VS designer tips:
	/// http://msdn.microsoft.com/en-us/library/38w72d06.aspx
	/// </summary>
	[Portlet]
	public class AgingsPortlet : ClientPortletBase {
		private Container components = null;
		#region Designer filled in area

		private UltraGrid _grid;

		#endregion Designer filled in area

		/// <summary>
		/// Created in OnInitialized, so this is null until then, which is why Dispose checks it.
		/// </summary>
		private AsyncOperationLimiter _limiter;
		private AgingsAsyncOperation _operation;

		/// <summary>
		/// Lets repeated Dispose calls return at once instead of disposing the components, the
		/// limiter and the base again.
		/// </summary>
		private bool _disposed;

		protected override void Dispose( bool disposing ) {
			if ( _disposed ) {
				return;
			}

			if ( disposing ) {
				if ( components != null ) {
					this.components.Dispose();
				}

				if ( _limiter != null ) {
					_limiter.Dispose();
				}
			}

			base.Dispose( disposing );

			_disposed = true;
		}

		#region Component Designer generated code

		private void InitializeComponent() {
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
			this._grid = new Infragistics.Win.UltraWinGrid.UltraGrid();
			( (System.ComponentModel.ISupportInitialize)( this._grid ) ).BeginInit();
			this.SuspendLayout();
			// 
			// _grid
			// 
			this._grid.Cursor = System.Windows.Forms.Cursors.Default;
			appearance1.BackColor = System.Drawing.SystemColors.Window;
			appearance1.BorderColor = System.Drawing.SystemColors.Window;
			this._grid.DisplayLayout.Appearance = appearance1;
			appearance2.BackColor = System.Drawing.SystemColors.Window;
			appearance2.BorderColor = System.Drawing.SystemColors.Window;
			this._grid.DisplayLayout.CaptionAppearance = appearance2;
			this._grid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			this._grid.DisplayLayout.Override.AllowColMoving = Infragistics.Win.UltraWinGrid.AllowColMoving.NotAllowed;
			this._grid.DisplayLayout.Override.AllowColSwapping = Infragistics.Win.UltraWinGrid.AllowColSwapping.NotAllowed;
			this._grid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			this._grid.DisplayLayout.Override.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
			this._grid.DisplayLayout.Override.AllowGroupMoving = Infragistics.Win.UltraWinGrid.AllowGroupMoving.NotAllowed;
			this._grid.DisplayLayout.Override.AllowGroupSwapping = Infragistics.Win.UltraWinGrid.AllowGroupSwapping.NotAllowed;
			this._grid.DisplayLayout.Override.AllowRowFiltering = Infragistics.Win.DefaultableBoolean.False;
			this._grid.DisplayLayout.Override.AllowRowLayoutCellSizing = Infragistics.Win.UltraWinGrid.RowLayoutSizing.None;
			this._grid.DisplayLayout.Override.AllowRowSummaries = Infragistics.Win.UltraWinGrid.AllowRowSummaries.True;
			this._grid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
			this._grid.DisplayLayout.Override.BorderStyleCardArea = Infragistics.Win.UIElementBorderStyle.None;
			this._grid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.None;
			this._grid.DisplayLayout.Override.BorderStyleHeader = Infragistics.Win.UIElementBorderStyle.None;
			this._grid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.None;
			this._grid.DisplayLayout.Override.BorderStyleRowSelector = Infragistics.Win.UIElementBorderStyle.None;
			this._grid.DisplayLayout.Override.BorderStyleSummaryFooter = Infragistics.Win.UIElementBorderStyle.None;
			this._grid.DisplayLayout.Override.BorderStyleSummaryFooterCaption = Infragistics.Win.UIElementBorderStyle.None;
			this._grid.DisplayLayout.Override.BorderStyleSummaryValue = Infragistics.Win.UIElementBorderStyle.None;
			this._grid.DisplayLayout.Override.BorderStyleTemplateAddRow = Infragistics.Win.UIElementBorderStyle.None;
			appearance3.BackColor = System.Drawing.SystemColors.Window;
			appearance3.BorderColor = System.Drawing.SystemColors.Window;
			this._grid.DisplayLayout.Override.CardAreaAppearance = appearance3;
			appearance5.BackColor = System.Drawing.SystemColors.Window;
			appearance5.BorderColor = System.Drawing.SystemColors.Window;
			this._grid.DisplayLayout.Override.CardCaptionAppearance = appearance5;
			appearance6.BackColor = System.Drawing.SystemColors.Window;
			appearance6.BorderColor = System.Drawing.SystemColors.Window;
			this._grid.DisplayLayout.Override.CellAppearance = appearance6;
			this._grid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.RowSelect;
			appearance8.BackColor = System.Drawing.SystemColors.Window;
			appearance8.BorderColor = System.Drawing.SystemColors.Window;
			this._grid.DisplayLayout.Override.HeaderAppearance = appearance8;
			appearance10.BackColor = System.Drawing.SystemColors.Window;
			appearance10.ForeColor = System.Drawing.SystemColors.Window;
			this._grid.DisplayLayout.Override.RowSelectorAppearance = appearance10;
			this._grid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			this._grid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.None;
			this._grid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
			this._grid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
			this._grid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.None;
			this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._grid.Location = new System.Drawing.Point( 0, 0 );
			this._grid.Name = "_grid";
			this._grid.Size = new System.Drawing.Size( 329, 350 );
			this._grid.TabIndex = 0;
			// 
			// AgingsPortlet
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add( this._grid );
			this.Name = "AgingsPortlet";
			this.Controls.SetChildIndex( this._grid, 0 );
			( (System.ComponentModel.ISupportInitialize)( this._grid ) ).EndInit();
			this.ResumeLayout( false );

		}

		#endregion

		public AgingsPortlet()
			: base() {
			InitializeComponent();
		}

		#region Portlet and Infolet Implementation

		public static string PortletName {
			get {
				return Resources.Strings.AgingsPortlet_PortletName;
			}
		}

		/// <summary>
		/// RefreshData uses _operation and _limiter, so it must not run before this method has
		/// created them.
		/// </summary>
		protected override void OnInitialized() {
			base.OnInitialized();

			_operation = new AgingsAsyncOperation( this );
			_limiter = new AsyncOperationLimiter( _operation, this );

			_limiter.Cancelled += new EventHandler( _limiter_Cancelled );
			_limiter.Completed += new EventHandler( _limiter_Completed );
			_limiter.Failed += new ThreadExceptionEventHandler( _limiter_Failed );

			this._grid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler( this._grid_InitializeLayout );
			this._grid.DrawFilter = new NoFocusRect();
		}

		/// <summary>
		/// Only Completed shows the grid again, so after a failure the grid stays hidden and only
		/// the throbber is cleared.
		/// </summary>
		private void _limiter_Failed( object sender, ThreadExceptionEventArgs e ) {
			Logger.Warning( e.Exception );
			ThrobberVisible = false;
		}

		private void _limiter_Completed( object sender, EventArgs e ) {
			this.DataBindings.Clear();

			// Setting the source to null first drops the previous view before the new result is
			// bound.
			this._grid.DataSource = null;
			// The empty row filter keeps every current row, and the rows are sorted by LabelColumn
			// in descending order.
			this._grid.DataSource = new DataView( _operation.Results, String.Empty, "LabelColumn DESC", DataViewRowState.CurrentRows );
			this._grid.DataBind();
			ThrobberVisible = false;
			this._grid.Visible = true;
		}

		private void _limiter_Cancelled( object sender, EventArgs e ) {
			ThrobberVisible = false;
		}

		public static bool IsAvailable {
			get {
				return true;
			}
		}

		/// <summary>
		/// Maps each dashboard context name to the privilege needed to view this portlet there. A
		/// new table is built on every get.
		/// </summary>
		public static Hashtable ContextPrivileges {
			get {
				Hashtable privilegeTable = new Hashtable();
				privilegeTable[ "Client" ] = Privileges.CSP_View_ClientDash_Agings;
				privilegeTable[ "Firm" ] = Privileges.CSP_View_FirmDash_Agings;
				return privilegeTable;
			}
		}

		public override void RefreshData() {
			base.RefreshData();

			// On a client dashboard with no client key (zero or negative), nothing is started, so
			// the throbber and grid keep their current state.
			if ( ClientKey <= 0 && this.Dashboard is ClientDashboardScreen ) {
				return;
			}

			FirmDashboardScreen firmDashboard = this.Dashboard as FirmDashboardScreen;
			// A firm dashboard with a nonzero FilterId queries by filter. In every other case the
			// query uses ClientKey and the family-data flag. The period end is moved forward one
			// day, so the day after the period end is passed.
			if ( firmDashboard != null && firmDashboard.FilterId != 0 ) {
				_operation.SetValues( FirmSettings.Instance.PeriodBeginDate, FirmSettings.Instance.PeriodEndDate.AddDays( 1 ), firmDashboard.FilterConfigurationDataSet, firmDashboard.FilterId );
			} else {
				_operation.SetValues( FirmSettings.Instance.PeriodBeginDate, FirmSettings.Instance.PeriodEndDate.AddDays( 1 ), ClientKey, IncludeClientFamilyData );
			}

			ThrobberVisible = true;
			this._grid.Visible = false;
			_limiter.Start();
		}

		private void _grid_InitializeLayout( object sender, InitializeLayoutEventArgs e ) {
			int index = 0;

			foreach ( UltraGridColumn column in e.Layout.Bands[ 0 ].Columns ) {
				column.Header.Appearance.TextHAlign = Infragistics.Win.HAlign.Center;
				column.Header.Appearance.FontData.Underline = DefaultableBoolean.True;
				column.CellAppearance.TextHAlign = Infragistics.Win.HAlign.Center;

				// Column 0 is the label column: it is 30 wide and its header text is drawn in the
				// window color. Every other column gets an opaque window-colored header and
				// currency formatting.
				if ( index != 0 && index != e.Layout.Bands[ 0 ].Columns.Count ) {
					column.Header.Appearance.BackColor = System.Drawing.SystemColors.Window;
					column.Header.Appearance.ThemedElementAlpha = Alpha.Opaque;
				}

				if ( index == 0 ) {
					column.Width = 30;
					column.Header.Appearance.BackColor = System.Drawing.SystemColors.Window;
					column.Header.Appearance.ForeColor = System.Drawing.SystemColors.Window;
					column.Header.Appearance.ThemedElementAlpha = Alpha.Opaque;
				} else {
					GridEffects.SetColumnCalculatorCurrency( column );
				}

				index++;
			}

			// Rerun after layout so the row labels and the totals caption apply to the freshly
			// built columns.
			this.PerformTranslation();
		}

		public override void PerformTranslation() {
			base.PerformTranslation();

			// Before the first completed load the source is not a DataView, so nothing is
			// relabeled. Rows 0 and 1 of the underlying table get the A/R and WIP labels, so the
			// table must hold at least two rows. The last column is treated as the totals column.
			if ( this._grid.DataSource is DataView ) {
				( (DataView)this._grid.DataSource ).Table.Rows[ 0 ][ "LabelColumn" ] = PortletStrings.AgingsPortlet_A_R;
				( (DataView)this._grid.DataSource ).Table.Rows[ 1 ][ "LabelColumn" ] = PortletStrings.AgingsPortlet_Wip;

				this._grid.DisplayLayout.Bands[ 0 ].Columns[ 0 ].PerformAutoResize();

				UltraGridColumn totalsColumn = this._grid.DisplayLayout.Bands[ 0 ].Columns[ this._grid.DisplayLayout.Bands[ 0 ].Columns.Count - 1 ];

				totalsColumn.Header.Caption = PortletStrings.AgingsPortlet_Totals;

				totalsColumn.PerformAutoResize();
			}
		}

		public override void HeaderClickAction() {
			base.HeaderClickAction();

			// AddReportRequest is passed as the callback that fills in each request for the chosen
			// report format.
			ReportRequestBuilder.DisplayReportPreviewerForPortlet( this, ReportDefinition.ClientInvestmentAnalysisGuid, new AddReportRequest( AddReportRequest ) );
		}

		/// <summary>
		/// Dates the report today over all detail dates within the firm period, grouped by client
		/// key and sorted by client ID.
		/// </summary>
		private void AddReportRequest( System.Data.DataRow reportFormat, System.Data.DataTable reportRequests ) {
			UserReportOptions userDefinedReportOptions = ReportRequestBuilder.CreateUserReportOptions( reportFormat, FirmSettings.Instance.PeriodBeginDate, FirmSettings.Instance.PeriodEndDate );
			userDefinedReportOptions.ReportDate = DateTime.Today;
			userDefinedReportOptions.ReportDateOption = ReportDateOption.Today;
			userDefinedReportOptions.DetailLine1.DateRange = DetailDateRange.All;
			userDefinedReportOptions.DetailGroup.GroupBy = "[Key(Client)]";
			userDefinedReportOptions.DetailGroup.SortOn = "[ID(Client)]";

			ReportSourceData sourceData = new ReportSourceData();
			// Only -1 skips the client filter. Any other key, including 0, filters on that key.
			if ( ClientKey != -1 ) {
				sourceData.AddFilterForKey( "Key(Client)", ClientKey );
			}

			// Unlike RefreshData, the firm filter is applied here whenever the dashboard is a firm
			// dashboard, even when FilterId is 0.
			FirmDashboardScreen firmDashboard = this.Dashboard as FirmDashboardScreen;
			if ( firmDashboard != null ) {
				Utilities.ApplyFirmFilterToReport( sourceData, ServiceManager.CurrentDataService, firmDashboard.FilterConfigurationDataSet, firmDashboard.FilterId, "Key(Client)" );
			}

			ReportRequestBuilder.AddRequestForPortletOrScreen( reportRequests, reportFormat, sourceData, userDefinedReportOptions );
		}
		#endregion Porlet Implementation
	}
}
