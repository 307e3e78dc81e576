using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Infragistics.Win.UltraWinToolbars;

namespace TelveTro.Practice.Presentation.Setup {
    public partial class PortalActionsButton {
        private UltraToolbarsManager _toolbarsManager;
        private IContainer components;
        private UltraToolbarsDockArea _findPortalButton_Toolbars_Dock_Area_Left;

        private UltraToolbarsDockArea _findPortalButton_Toolbars_Dock_Area_Right;

        private UltraToolbarsDockArea _findPortalButton_Toolbars_Dock_Area_Top;

        private UltraToolbarsDockArea _findPortalButton_Toolbars_Dock_Area_Bottom;


        private void InitializeComponent() {
            this.components = new Container();
            var buttonTool3 = new ButtonTool("CreatePortal");
            var stateButtonTool1 = new StateButtonTool("PrintingInvoicesEnabled", "");
            var stateButtonTool10 = new StateButtonTool("MobileCSEnabled", "");
            var popupMenuTool1 = new PopupMenuTool("FindPortalButtonMenu");
            var buttonTool1 = new ButtonTool("CreatePortal");
            var stateButtonTool2 = new StateButtonTool("FileTransferEnabled", "");
            var stateButtonTool8 = new StateButtonTool("PrintingInvoicesEnabled", "");
            var buttonTool2 = new ButtonTool("PromoteToFullNetClientCSPortal");
            var stateButtonTool11 = new StateButtonTool("MobileCSEnabled", "");
            var buttonTool4 = new ButtonTool("PromoteToFullNetClientCSPortal");
            var emailRegistrationTool1 = new ButtonTool("ResendRegistrationEmail");
            var emailRegistrationTool2 = new ButtonTool("ResendRegistrationEmail");
            this._toolbarsManager = new UltraToolbarsManager(this.components);
            this._findPortalButton_Toolbars_Dock_Area_Left = new UltraToolbarsDockArea();
            this._findPortalButton_Toolbars_Dock_Area_Right = new UltraToolbarsDockArea();
            this._findPortalButton_Toolbars_Dock_Area_Top = new UltraToolbarsDockArea();
            this._findPortalButton_Toolbars_Dock_Area_Bottom = new UltraToolbarsDockArea();
            ((System.ComponentModel.ISupportInitialize) (this._toolbarsManager)).BeginInit();
            this.SuspendLayout();
            // 
            // _toolbarsManager
            // 
            this._toolbarsManager.DesignerFlags = 1;
            this._toolbarsManager.DockWithinContainer = this;
            this._toolbarsManager.RuntimeCustomizationOptions = RuntimeCustomizationOptions.None;
            this._toolbarsManager.ShowFullMenusDelay = 500;
            this._toolbarsManager.ShowQuickCustomizeButton = false;
            this._toolbarsManager.ShowShortcutsInToolTips = true;
            this._toolbarsManager.Style = ToolbarStyle.Office2003;
            popupMenuTool1.SharedPropsInternal.DisplayStyle = ToolDisplayStyle.ImageAndText;
            stateButtonTool2.InstanceProps.IsFirstInGroup = true;
            popupMenuTool1.Tools.AddRange(
                new ToolBase[] {buttonTool1, stateButtonTool2, stateButtonTool8, buttonTool2, stateButtonTool11, emailRegistrationTool1}
            );
            this._toolbarsManager.Tools.AddRange(
                new ToolBase[] {buttonTool3, stateButtonTool1, stateButtonTool10, popupMenuTool1, buttonTool4, emailRegistrationTool2}
            );
            this._toolbarsManager.ToolClick += this._toolbarsManager_ToolClick;
            // 
            // _findPortalButton_Toolbars_Dock_Area_Left
            // 
            this._findPortalButton_Toolbars_Dock_Area_Left.AccessibleRole = AccessibleRole.Grouping;
            this._findPortalButton_Toolbars_Dock_Area_Left.BackColor = Color.FromArgb(229, 229, 215);
            this._findPortalButton_Toolbars_Dock_Area_Left.DockedPosition = DockedPosition.Left;
            this._findPortalButton_Toolbars_Dock_Area_Left.ForeColor = SystemColors.ControlText;
            this._findPortalButton_Toolbars_Dock_Area_Left.Location = new Point(0, 0);
            this._findPortalButton_Toolbars_Dock_Area_Left.Name = "_findPortalButton_Toolbars_Dock_Area_Left";
            this._findPortalButton_Toolbars_Dock_Area_Left.Size = new Size(0, 23);
            this._findPortalButton_Toolbars_Dock_Area_Left.ToolbarsManager = this._toolbarsManager;
            // 
            // _findPortalButton_Toolbars_Dock_Area_Right
            // 
            this._findPortalButton_Toolbars_Dock_Area_Right.AccessibleRole = AccessibleRole.Grouping;
            this._findPortalButton_Toolbars_Dock_Area_Right.BackColor = Color.FromArgb(229, 229, 215);
            this._findPortalButton_Toolbars_Dock_Area_Right.DockedPosition = DockedPosition.Right;
            this._findPortalButton_Toolbars_Dock_Area_Right.ForeColor = SystemColors.ControlText;
            this._findPortalButton_Toolbars_Dock_Area_Right.Location = new Point(80, 0);
            this._findPortalButton_Toolbars_Dock_Area_Right.Name = "_findPortalButton_Toolbars_Dock_Area_Right";
            this._findPortalButton_Toolbars_Dock_Area_Right.Size = new Size(0, 23);
            this._findPortalButton_Toolbars_Dock_Area_Right.ToolbarsManager = this._toolbarsManager;
            // 
            // _findPortalButton_Toolbars_Dock_Area_Top
            // 
            this._findPortalButton_Toolbars_Dock_Area_Top.AccessibleRole = AccessibleRole.Grouping;
            this._findPortalButton_Toolbars_Dock_Area_Top.BackColor = Color.FromArgb(229, 229, 215);
            this._findPortalButton_Toolbars_Dock_Area_Top.DockedPosition = DockedPosition.Top;
            this._findPortalButton_Toolbars_Dock_Area_Top.ForeColor = SystemColors.ControlText;
            this._findPortalButton_Toolbars_Dock_Area_Top.Location = new Point(0, 0);
            this._findPortalButton_Toolbars_Dock_Area_Top.Name = "_findPortalButton_Toolbars_Dock_Area_Top";
            this._findPortalButton_Toolbars_Dock_Area_Top.Size = new Size(80, 0);
            this._findPortalButton_Toolbars_Dock_Area_Top.ToolbarsManager = this._toolbarsManager;
            // 
            // _findPortalButton_Toolbars_Dock_Area_Bottom
            // 
            this._findPortalButton_Toolbars_Dock_Area_Bottom.AccessibleRole = AccessibleRole.Grouping;
            this._findPortalButton_Toolbars_Dock_Area_Bottom.BackColor = Color.FromArgb(229, 229, 215);
            this._findPortalButton_Toolbars_Dock_Area_Bottom.DockedPosition = DockedPosition.Bottom;
            this._findPortalButton_Toolbars_Dock_Area_Bottom.ForeColor = SystemColors.ControlText;
            this._findPortalButton_Toolbars_Dock_Area_Bottom.Location = new Point(0, 23);
            this._findPortalButton_Toolbars_Dock_Area_Bottom.Name = "_findPortalButton_Toolbars_Dock_Area_Bottom";
            this._findPortalButton_Toolbars_Dock_Area_Bottom.Size = new Size(80, 0);
            this._findPortalButton_Toolbars_Dock_Area_Bottom.ToolbarsManager = this._toolbarsManager;
            // 
            // PortalActionsButton
            // 
            this.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.BackColorInternal = Color.Transparent;
            this.ButtonStyle = Infragistics.Win.UIElementButtonStyle.Office2007RibbonFileMenuButton;
            this.Controls.Add(this._findPortalButton_Toolbars_Dock_Area_Left);
            this.Controls.Add(this._findPortalButton_Toolbars_Dock_Area_Right);
            this.Controls.Add(this._findPortalButton_Toolbars_Dock_Area_Top);
            this.Controls.Add(this._findPortalButton_Toolbars_Dock_Area_Bottom);
            this.PopupItemKey = "FindPortalButtonMenu";
            this.PopupItemProvider = this._toolbarsManager;
            this.Size = new Size(80, 23);
            this.Click += this.FindPortalButton_Click;
            ((System.ComponentModel.ISupportInitialize) (this._toolbarsManager)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
