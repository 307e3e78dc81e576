namespace TelveTro.Practice.Presentation.Setup
{
	using System.ComponentModel;

	using Infragistics.Win;
	using Infragistics.Win.UltraWinToolbars;

	partial class ContactSetupControlWithHeader
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Infragistics.Win.UltraWinToolbars.OptionSet optionSet1 = new Infragistics.Win.UltraWinToolbars.OptionSet("AlignTools");
			Infragistics.Win.UltraWinToolbars.UltraToolbar _toolbar = new Infragistics.Win.UltraWinToolbars.UltraToolbar("_toolbar");
			Infragistics.Win.UltraWinToolbars.LabelTool contactHeader = new Infragistics.Win.UltraWinToolbars.LabelTool("contactHeader");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool _contactHeader_toolbarMenuTool = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Hidden");
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinToolbars.LabelTool contactHeader1 = new Infragistics.Win.UltraWinToolbars.LabelTool("contactHeader");
			Infragistics.Win.UltraWinToolbars.PopupMenuTool _contactHeader_toolbarMenuTool1 = new Infragistics.Win.UltraWinToolbars.PopupMenuTool("Hidden");
			this._contactSetupControl = new ContactSetupControl();
			this._toolbarsManager = new Infragistics.Win.UltraWinToolbars.UltraToolbarsManager(this.components);
			this._EditorToolbar_Toolbars_Dock_Area_Top = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._EditorToolbar_Toolbars_Dock_Area_Bottom = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._EditorToolbar_Toolbars_Dock_Area_Left = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			this._EditorToolbar_Toolbars_Dock_Area_Right = new Infragistics.Win.UltraWinToolbars.UltraToolbarsDockArea();
			((System.ComponentModel.ISupportInitialize)(this._toolbarsManager)).BeginInit();
			this.SuspendLayout();
			// 
			// _contactSetupControl
			// 
			this._contactSetupControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._contactSetupControl.Location = new System.Drawing.Point(0, 24);
			this._contactSetupControl.Margin = new System.Windows.Forms.Padding(0);
			this._contactSetupControl.Name = "_contactSetupControl";
			this._contactSetupControl.Size = new System.Drawing.Size(566, 488);
			this._contactSetupControl.TabIndex = 3;
			// 
			// _toolbarsManager
			// 
			this._toolbarsManager.DesignerFlags = 1;
			this._toolbarsManager.DockWithinContainer = this;
			optionSet1.AllowAllUp = false;
			this._toolbarsManager.OptionSets.Add(optionSet1);
			this._toolbarsManager.RuntimeCustomizationOptions = Infragistics.Win.UltraWinToolbars.RuntimeCustomizationOptions.None;
			this._toolbarsManager.ShowFullMenusDelay = 500;
			this._toolbarsManager.Style = Infragistics.Win.UltraWinToolbars.ToolbarStyle.Office2003;
			_toolbar.DockedColumn = 0;
			_toolbar.DockedRow = 0;
			_toolbar.NonInheritedTools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            contactHeader,
            _contactHeader_toolbarMenuTool});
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
			_toolbar.Settings.GrabHandleStyle = Infragistics.Win.UltraWinToolbars.GrabHandleStyle.NotPresent;
			_toolbar.ShowInToolbarList = false;
			this._toolbarsManager.Toolbars.AddRange(new Infragistics.Win.UltraWinToolbars.UltraToolbar[] {
            _toolbar});
			contactHeader1.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
			_contactHeader_toolbarMenuTool1.DropDownArrowStyle = Infragistics.Win.UltraWinToolbars.DropDownArrowStyle.None;
			_contactHeader_toolbarMenuTool1.SharedProps.Caption = " ";
			_contactHeader_toolbarMenuTool1.SharedProps.DisplayStyle = Infragistics.Win.UltraWinToolbars.ToolDisplayStyle.ImageAndText;
			_contactHeader_toolbarMenuTool1.SharedProps.Enabled = false;
			this._toolbarsManager.Tools.AddRange(new Infragistics.Win.UltraWinToolbars.ToolBase[] {
            contactHeader1,
            _contactHeader_toolbarMenuTool1});
			this._toolbarsManager.UseFlatMode = Infragistics.Win.DefaultableBoolean.True;
			// 
			// _EditorToolbar_Toolbars_Dock_Area_Top
			// 
			this._EditorToolbar_Toolbars_Dock_Area_Top.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._EditorToolbar_Toolbars_Dock_Area_Top.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(158)))), ((int)(((byte)(190)))), ((int)(((byte)(245)))));
			this._EditorToolbar_Toolbars_Dock_Area_Top.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Top;
			this._EditorToolbar_Toolbars_Dock_Area_Top.ForeColor = System.Drawing.SystemColors.ControlText;
			this._EditorToolbar_Toolbars_Dock_Area_Top.Location = new System.Drawing.Point(0, 0);
			this._EditorToolbar_Toolbars_Dock_Area_Top.Name = "_EditorToolbar_Toolbars_Dock_Area_Top";
			this._EditorToolbar_Toolbars_Dock_Area_Top.Size = new System.Drawing.Size(566, 24);
			this._EditorToolbar_Toolbars_Dock_Area_Top.ToolbarsManager = this._toolbarsManager;
			// 
			// _EditorToolbar_Toolbars_Dock_Area_Bottom
			// 
			this._EditorToolbar_Toolbars_Dock_Area_Bottom.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._EditorToolbar_Toolbars_Dock_Area_Bottom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(158)))), ((int)(((byte)(190)))), ((int)(((byte)(245)))));
			this._EditorToolbar_Toolbars_Dock_Area_Bottom.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Bottom;
			this._EditorToolbar_Toolbars_Dock_Area_Bottom.ForeColor = System.Drawing.SystemColors.ControlText;
			this._EditorToolbar_Toolbars_Dock_Area_Bottom.Location = new System.Drawing.Point(0, 512);
			this._EditorToolbar_Toolbars_Dock_Area_Bottom.Name = "_EditorToolbar_Toolbars_Dock_Area_Bottom";
			this._EditorToolbar_Toolbars_Dock_Area_Bottom.Size = new System.Drawing.Size(566, 0);
			this._EditorToolbar_Toolbars_Dock_Area_Bottom.ToolbarsManager = this._toolbarsManager;
			// 
			// _EditorToolbar_Toolbars_Dock_Area_Left
			// 
			this._EditorToolbar_Toolbars_Dock_Area_Left.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._EditorToolbar_Toolbars_Dock_Area_Left.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(158)))), ((int)(((byte)(190)))), ((int)(((byte)(245)))));
			this._EditorToolbar_Toolbars_Dock_Area_Left.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Left;
			this._EditorToolbar_Toolbars_Dock_Area_Left.ForeColor = System.Drawing.SystemColors.ControlText;
			this._EditorToolbar_Toolbars_Dock_Area_Left.Location = new System.Drawing.Point(0, 24);
			this._EditorToolbar_Toolbars_Dock_Area_Left.Name = "_EditorToolbar_Toolbars_Dock_Area_Left";
			this._EditorToolbar_Toolbars_Dock_Area_Left.Size = new System.Drawing.Size(0, 488);
			this._EditorToolbar_Toolbars_Dock_Area_Left.ToolbarsManager = this._toolbarsManager;
			// 
			// _EditorToolbar_Toolbars_Dock_Area_Right
			// 
			this._EditorToolbar_Toolbars_Dock_Area_Right.AccessibleRole = System.Windows.Forms.AccessibleRole.Grouping;
			this._EditorToolbar_Toolbars_Dock_Area_Right.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(158)))), ((int)(((byte)(190)))), ((int)(((byte)(245)))));
			this._EditorToolbar_Toolbars_Dock_Area_Right.DockedPosition = Infragistics.Win.UltraWinToolbars.DockedPosition.Right;
			this._EditorToolbar_Toolbars_Dock_Area_Right.ForeColor = System.Drawing.SystemColors.ControlText;
			this._EditorToolbar_Toolbars_Dock_Area_Right.Location = new System.Drawing.Point(566, 24);
			this._EditorToolbar_Toolbars_Dock_Area_Right.Name = "_EditorToolbar_Toolbars_Dock_Area_Right";
			this._EditorToolbar_Toolbars_Dock_Area_Right.Size = new System.Drawing.Size(0, 488);
			this._EditorToolbar_Toolbars_Dock_Area_Right.ToolbarsManager = this._toolbarsManager;
			// 
			// ContactSetupControlWithHeader
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._contactSetupControl);
			this.Controls.Add(this._EditorToolbar_Toolbars_Dock_Area_Left);
			this.Controls.Add(this._EditorToolbar_Toolbars_Dock_Area_Right);
			this.Controls.Add(this._EditorToolbar_Toolbars_Dock_Area_Bottom);
			this.Controls.Add(this._EditorToolbar_Toolbars_Dock_Area_Top);
			this.Name = "ContactSetupControlWithHeader";
			this.Size = new System.Drawing.Size(566, 512);
			((System.ComponentModel.ISupportInitialize)(this._toolbarsManager)).EndInit();
			this.ResumeLayout(false);

		}

		#endregion
		private ContactSetupControl _contactSetupControl;
		private UltraToolbarsManager _toolbarsManager;
		private UltraToolbarsDockArea _EditorToolbar_Toolbars_Dock_Area_Left;
		private UltraToolbarsDockArea _EditorToolbar_Toolbars_Dock_Area_Right;
		private UltraToolbarsDockArea _EditorToolbar_Toolbars_Dock_Area_Top;
		private UltraToolbarsDockArea _EditorToolbar_Toolbars_Dock_Area_Bottom;
	}
}
