/*
 * Shows a list of contact relationship view models in a grid beneath a one-caption toolbar.
 * SetDataBinding passes the list through a BindingSource into the grid and then applies translated
 * captions. When the grid builds its layout, the InitializeLayout handler keeps three columns
 * visible, orders and sorts them, and attaches grid settings keyed by ParentSettingsKey.
 * InitializeRow hands per-row setup of the contact type cell to ContactMultipleSelectionScreen.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Grid;
using TelveTro.Practice.Controls.SmartControls;
using TelveTro.Common.Services;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using ContactRelationship = TelveTro.PracticeSchema.Enumerations.ContactRelationship;

namespace TelveTro.Practice.Presentation.Setup
{
	public class ContactRelationshipsView : UserControl, Common.Glossary.ITranslator
	{
		public ContactRelationshipsView()
		{
			InitializeComponent();

			ParentSettingsKey = string.Empty;
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Loading
		{
			// Passes straight through to the grid's loading indicator, with no state of its own.
			get { return _grid.LoadingIndicatorVisible; }
			set { _grid.LoadingIndicatorVisible = value; }
		}

		/// <summary>
		/// Read when the grid layout is built, so a caller must set it before binding for the
		/// prefix to reach the settings key.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string ParentSettingsKey { get; set; }

		public void SetDataBinding(BindingList<ContactRelationshipViewModel> modelList)
		{
			_bindingSource.DataSource = modelList;
			_grid.DataSource = _bindingSource;

			// Runs after the grid has its data source, so the band has columns for the header
			// captions to be set on.
			PerformTranslation();
		}

		private void _grid_InitializeLayout(object sender, InitializeLayoutEventArgs e)
		{
			// The layout event can arrive before any columns exist, and in that case the grid is
			// left unconfigured.
			if (e.Layout == null ||
				e.Layout.Bands == null ||
				e.Layout.Bands.Count <= 0 ||
				e.Layout.Bands[0].Columns.Count <= 0)
			{
				return;
			}

			UltraGridBand band = e.Layout.Bands[0];

			// Settings are detached while columns are rearranged and reattached with the final key
			// at the end of this handler.
			_grid.GridSettings = null;

			e.Layout.Override.DefaultColWidth = 120;
			e.Layout.ApplyThemedAlternatingRowBackColorEffect();

			// NOTE: This is necessary to get the alignment of the ContactType (icon) column right
			band.ApplyTransparentTextEffect("ContactType");

			// Incremented before each use, so the visible positions are Relationship 1,
			// ContactType 2, Of 3.
			int count = 0;
			
			band.Columns.HideAllBut(new[] { "Relationship", "ContactType", "Of" });

			UltraGridColumn col = band.Columns["Relationship"];
			col.SortComparer = new DifferentColumnSortComparer<ContactRelationship>("ContactRelationship");
			col.Header.VisiblePosition = ++count;

			col = band.Columns["ContactType"];
			col.Header.Caption = string.Empty;
			col.Header.VisiblePosition = ++count;
			col.SortComparer = new TelveTro.Practice.Controls.SmartControls.SmartCombo.ContactTypeComparer("ContactType");
			col.LockedWidth = true;
			// The icon column is fixed at 20 pixels and locked so users cannot resize it.
			col.Width = 20;

			col = band.Columns["Of"];
			col.Header.VisiblePosition = ++count;

			// Rows sort ascending by Of first, then by Relationship within equal Of values.
			band.SortedColumns.Add("Of", false);
			band.SortedColumns.Add("Relationship", false);

			// Ties the icon column to Of so that moving one column moves the other with it.
			_grid.ApplyLinkToMoveColumnsTogether(band.Columns["ContactType"]
												, band.Columns["Of"]);

			_grid.GridSettings = new Common.Settings.Client.CommonGridSettings(ParentSettingsKey + "Relationships.Grid");
		}

		private void _grid_InitializeRow(object sender, InitializeRowEventArgs e)
		{
			// Rows that have no cells are skipped.
			if (e.Row.Cells.Count > 0)
			{
				ContactMultipleSelectionScreen.InitializeRow(e, "ContactType", "ContactType");
			}
		}


		public void PerformTranslation()
		{
			_toolbarsManager.Tools["Associations"].SharedProps.Caption = SetupStrings.ContactRelationshipsView_HeaderCaption;

			// Before any data is bound this finds no band, so only the toolbar caption changes.
			UltraGridBand band = _grid.DisplayLayout.Bands.FirstOrDefault();
			if (band != null &&
				band.Columns.Count > 0)
			{
				band.Columns["Relationship"].Header.Caption = SetupStrings.ContactRelationshipsView_Relationship;

				// Called after binding, this replaces the empty caption set in
				// _grid_InitializeLayout.
				band.Columns["ContactType"].Header.Caption = SetupStrings.ContactRelationshipsView_Type;
				band.Columns["ContactType"].Header.ToolTipText = SetupStrings.ContactRelationshipsView_Type;

				band.Columns["Of"].Header.Caption = SetupStrings.ContactRelationshipsView_Of;
			}
		}


		#region Component Designer generated code

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsManager _toolbarsManager;
		private System.Windows.Forms.Panel ContactListView_Fill_Panel;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _EditorToolbar_Toolbars_Dock_Area_Left;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _EditorToolbar_Toolbars_Dock_Area_Right;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _EditorToolbar_Toolbars_Dock_Area_Top;
		private Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea _EditorToolbar_Toolbars_Dock_Area_Bottom;
		private Common.Controls.Grid.CommonAccessGrid _grid;
		private BindingSource _bindingSource;
		/// <summary>
		/// The toolbars manager and binding source were created with the components container, so
		/// they are disposed through it here.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Infragistics.Win.UltraWinToolbars.OptionSet optionSet1 = new Infragistics.Win.UltraWinToolbars.OptionSet("AlignTools");
			Infragistics.Win.UltraWinToolbars.UltraToolbar _toolbar = new Infragistics.Win.UltraWinToolbars.UltraToolbar("_toolbar");
			Infragistics.Win.UltraWinToolbars.LabelTool Associations = new Infragistics.Win.UltraWinToolbars.LabelTool("Associations");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool Hidden = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Hidden");
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.LabelTool Associations1 = new Infragistics.Win.UltraWinToolbars.LabelTool("Associations");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool Hidden1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Hidden");
			this._EditorToolbar_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._toolbarsManager = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
			this._EditorToolbar_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._EditorToolbar_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._EditorToolbar_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this.ContactListView_Fill_Panel = new System.Windows.Forms.Panel();
			this._grid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
			this._bindingSource = new System.Windows.Forms.BindingSource(this.components);
			((System.ComponentModel.ISupportInitialize)(this._toolbarsManager)).BeginInit();
			this.ContactListView_Fill_Panel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._bindingSource)).BeginInit();
			this.SuspendLayout();
			// 
			// _EditorToolbar_Toolbars_Dock_Area_Top
			// 
			this._EditorToolbar_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._EditorToolbar_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(158, 190, 245);
			this._EditorToolbar_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
			this._EditorToolbar_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
			this._EditorToolbar_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
			this._EditorToolbar_Toolbars_Dock_Area_Top.Name = "_EditorToolbar_Toolbars_Dock_Area_Top";
			this._EditorToolbar_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(572, 24);
			this._EditorToolbar_Toolbars_Dock_Area_Top.ToolbarsManager = this._toolbarsManager;
			// 
			// _toolbarsManager
			// 
			this._toolbarsManager.DesignerFlags = 1;
			this._toolbarsManager.DockWithinContainer = this;
			optionSet1.AllowAllUp = false;
			this._toolbarsManager.OptionSets.Add(optionSet1);
			this._toolbarsManager.RuntimeCustomizationOptions = Infragistics.Win.UltraWinToolbars.RuntimeCustomizationOptions.None;
			this._toolbarsManager.ShowFullMenusDelay = 500;
			this._toolbarsManager.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.OfficeXP;
			_toolbar.DockedColumn = 0;
			_toolbar.DockedRow = 0;
			_toolbar.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            Associations,
            Hidden});
			_toolbar.Settings.AllowCustomize = Infragistics.Win.DefaultableBoolean.False;
			_toolbar.Settings.AllowDockBottom = Infragistics.Win.DefaultableBoolean.False;
			_toolbar.Settings.AllowDockLeft = Infragistics.Win.DefaultableBoolean.False;
			_toolbar.Settings.AllowDockRight = Infragistics.Win.DefaultableBoolean.False;
			_toolbar.Settings.AllowDockTop = Infragistics.Win.DefaultableBoolean.False;
			_toolbar.Settings.AllowFloating = Infragistics.Win.DefaultableBoolean.False;
			_toolbar.Settings.AllowHiding = Infragistics.Win.DefaultableBoolean.False;
			appearance1.FontData.Name = "Segoe UI Semibold";
			_toolbar.Settings.Appearance = appearance1;
			_toolbar.Settings.FillEntireRow = Infragistics.Win.DefaultableBoolean.True;
			_toolbar.Settings.GrabHandleStyle = Infragistics.Win.UltraWinToolbars.GrabHandleStyle.Hidden;
			_toolbar.ShowInToolbarList = false;
			this._toolbarsManager.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            _toolbar});
			Associations1.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyAlways;
			Hidden1.DropDownArrowStyle = Infragistics.Win.UltraWinToolbars.DropDownArrowStyle.None;
			Hidden1.SharedProps.Caption = " ";
			Hidden1.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.TextOnlyAlways;
			Hidden1.SharedProps.Enabled = false;
			this._toolbarsManager.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            Associations1,
            Hidden1});
			this._toolbarsManager.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
			// 
			// _EditorToolbar_Toolbars_Dock_Area_Bottom
			// 
			this._EditorToolbar_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._EditorToolbar_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(158, 190, 245);
			this._EditorToolbar_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
			this._EditorToolbar_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
			this._EditorToolbar_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 290);
			this._EditorToolbar_Toolbars_Dock_Area_Bottom.Name = "_EditorToolbar_Toolbars_Dock_Area_Bottom";
			this._EditorToolbar_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(572, 0);
			this._EditorToolbar_Toolbars_Dock_Area_Bottom.ToolbarsManager = this._toolbarsManager;
			// 
			// _EditorToolbar_Toolbars_Dock_Area_Left
			// 
			this._EditorToolbar_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._EditorToolbar_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(158, 190, 245);
			this._EditorToolbar_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
			this._EditorToolbar_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
			this._EditorToolbar_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 24);
			this._EditorToolbar_Toolbars_Dock_Area_Left.Name = "_EditorToolbar_Toolbars_Dock_Area_Left";
			this._EditorToolbar_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 266);
			this._EditorToolbar_Toolbars_Dock_Area_Left.ToolbarsManager = this._toolbarsManager;
			// 
			// _EditorToolbar_Toolbars_Dock_Area_Right
			// 
			this._EditorToolbar_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._EditorToolbar_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(158, 190, 245);
			this._EditorToolbar_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
			this._EditorToolbar_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
			this._EditorToolbar_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(572, 24);
			this._EditorToolbar_Toolbars_Dock_Area_Right.Name = "_EditorToolbar_Toolbars_Dock_Area_Right";
			this._EditorToolbar_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 266);
			this._EditorToolbar_Toolbars_Dock_Area_Right.ToolbarsManager = this._toolbarsManager;
			// 
			// ContactListView_Fill_Panel
			// 
			this.ContactListView_Fill_Panel.Controls.Add(this._grid);
			this.ContactListView_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
			this.ContactListView_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ContactListView_Fill_Panel.Location = new System.Drawing.Point(0, 24);
			this.ContactListView_Fill_Panel.Name = "ContactListView_Fill_Panel";
			this.ContactListView_Fill_Panel.Size = new System.Drawing.Size(572, 266);
			this.ContactListView_Fill_Panel.TabIndex = 8;
			// 
			// _grid
			// 
			this._grid.CausesValidation = false;
			this._grid.DisplayLayout.MaxColScrollRegions = 1;
			this._grid.DisplayLayout.MaxRowScrollRegions = 1;
			this._grid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			this._grid.DisplayLayout.Override.AllowColSizing = Infragistics.Win.UltraWinGrid.AllowColSizing.Free;
			this._grid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			this._grid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.True;
			this._grid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
			this._grid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			this._grid.DisplayLayout.Override.RowSizing = Infragistics.Win.UltraWinGrid.RowSizing.Fixed;
			this._grid.DisplayLayout.Override.RowSizingArea = Infragistics.Win.UltraWinGrid.RowSizingArea.RowSelectorsOnly;
			this._grid.DisplayLayout.Override.SelectTypeCell = Infragistics.Win.UltraWinGrid.SelectType.Single;
            this._grid.DisplayLayout.Override.SelectTypeCol = Infragistics.Win.UltraWinGrid.SelectType.None;
			this._grid.DisplayLayout.Override.SelectTypeGroupByRow = Infragistics.Win.UltraWinGrid.SelectType.None;
            this._grid.DisplayLayout.Override.SelectTypeRow = Infragistics.Win.UltraWinGrid.SelectType.None;
			this._grid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
			this._grid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this._grid.DisplayLayout.TabNavigation = Infragistics.Win.UltraWinGrid.TabNavigation.NextControl;
			this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._grid.Location = new System.Drawing.Point(0, 0);
			this._grid.Name = "_grid";
			this._grid.ReadOnlyTemplateOnBottom = true;
			this._grid.Size = new System.Drawing.Size(572, 266);
			this._grid.TabIndex = 6;
			this._grid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._grid_InitializeLayout);
			this._grid.InitializeRow += new Infragistics.Win.UltraWinGrid.InitializeRowEventHandler(this._grid_InitializeRow);
			// 
			// ContactRelationshipsView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.ContactListView_Fill_Panel);
			this.Controls.Add(this._EditorToolbar_Toolbars_Dock_Area_Left);
			this.Controls.Add(this._EditorToolbar_Toolbars_Dock_Area_Right);
			this.Controls.Add(this._EditorToolbar_Toolbars_Dock_Area_Top);
			this.Controls.Add(this._EditorToolbar_Toolbars_Dock_Area_Bottom);
			this.Name = "ContactRelationshipsView";
			this.Size = new System.Drawing.Size(572, 290);
			((System.ComponentModel.ISupportInitialize)(this._toolbarsManager)).EndInit();
			this.ContactListView_Fill_Panel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._bindingSource)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
	}
}
