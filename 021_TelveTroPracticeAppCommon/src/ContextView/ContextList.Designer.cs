using System;
using System.Windows.Forms;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common.Controls.SmartControls.Grid;
using TelveTro.Common.Controls.SmartControls;

namespace TelveTro.Practice.AppCommon.ContextView
{
    partial class ContextList
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #region ...windows form generated code...

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this._gridBindingSource = new BindingSource(this.components);
            this._modificationPanel = new Panel();
            this._delete = new Button();
            this._edit = new Button();
            this._add = new Button();
            this._gridPanel = new Panel();
            this._smartGrid = new SmartGridBase();
            this.smartPanelControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._gridBindingSource)).BeginInit();
            this._modificationPanel.SuspendLayout();
            this._gridPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._smartGrid)).BeginInit();
            this.SuspendLayout();
            // 
            // smartPanelControl
            // 
            this.smartPanelControl.BackColor = System.Drawing.SystemColors.Control;
            this.smartPanelControl.Controls.Add(this._gridPanel);
            this.smartPanelControl.Controls.Add(this._modificationPanel);
            this.smartPanelControl.Size = new System.Drawing.Size(213, 360);
            // 
            // _gridBindingSource
            // 
            this._gridBindingSource.ListChanged += new System.ComponentModel.ListChangedEventHandler(_gridBindingSource_ListChanged);
            // 
            // _modificationPanel
            // 
            this._modificationPanel.Controls.Add(this._delete);
            this._modificationPanel.Controls.Add(this._edit);
            this._modificationPanel.Controls.Add(this._add);
            this._modificationPanel.Dock = DockStyle.Bottom;
            this._modificationPanel.Location = new System.Drawing.Point(0, 329);
            this._modificationPanel.Name = "_modificationPanel";
            this._modificationPanel.Size = new System.Drawing.Size(213, 31);
            this._modificationPanel.TabIndex = 2;
            // 
            // _delete
            // 
            this._delete.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._delete.Location = new System.Drawing.Point(145, 4);
            this._delete.Name = "_delete";
            this._delete.Size = new System.Drawing.Size(64, 23);
            this._delete.TabIndex = 2;
            this._delete.UseVisualStyleBackColor = false;
            // 
            // _edit
            // 
            this._edit.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._edit.Location = new System.Drawing.Point(75, 4);
            this._edit.Name = "_edit";
            this._edit.Size = new System.Drawing.Size(64, 23);
            this._edit.TabIndex = 1;
            this._edit.UseVisualStyleBackColor = false;
            // 
            // _add
            // 
            this._add.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._add.Location = new System.Drawing.Point(5, 4);
            this._add.Name = "_add";
            this._add.Size = new System.Drawing.Size(64, 23);
            this._add.TabIndex = 0;
            this._add.UseVisualStyleBackColor = false;
            // 
            // _gridPanel
            // 
            this._gridPanel.Controls.Add(this._smartGrid);
            this._gridPanel.Dock = DockStyle.Fill;
            this._gridPanel.Location = new System.Drawing.Point(0, 0);
            this._gridPanel.Name = "_gridPanel";
            this._gridPanel.Size = new System.Drawing.Size(213, 329);
            this._gridPanel.TabIndex = 3;
            // 
            // _smartGrid
            // 
            this._smartGrid.CausesValidation = false;
            this._smartGrid.DataSource = this._gridBindingSource;
            this._smartGrid.DisplayLayout.AutoFitStyle = AutoFitStyle.ResizeAllColumns;
            this._smartGrid.DisplayLayout.MaxColScrollRegions = 1;
            this._smartGrid.DisplayLayout.MaxRowScrollRegions = 1;
            this._smartGrid.DisplayLayout.Override.AllowAddNew = AllowAddNew.No;
            this._smartGrid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
            this._smartGrid.DisplayLayout.Override.AllowUpdate = Infragistics.Win.DefaultableBoolean.False;
            this._smartGrid.DisplayLayout.Override.CellClickAction = CellClickAction.RowSelect;
            this._smartGrid.DisplayLayout.Override.HeaderClickAction = HeaderClickAction.SortMulti;
            this._smartGrid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
            this._smartGrid.DisplayLayout.Override.RowSizing = RowSizing.Fixed;
            this._smartGrid.DisplayLayout.Override.RowSizingArea = RowSizingArea.RowBordersOnly;
            this._smartGrid.DisplayLayout.Override.SelectTypeCell = SelectType.None;
            this._smartGrid.DisplayLayout.Override.SelectTypeCol = SelectType.None;
            this._smartGrid.DisplayLayout.Override.SelectTypeGroupByRow = SelectType.None;
            this._smartGrid.DisplayLayout.Override.SelectTypeRow = SelectType.Single;
            this._smartGrid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
            this._smartGrid.DisplayLayout.ScrollStyle = ScrollStyle.Immediate;
            this._smartGrid.DisplayLayout.TabNavigation = TabNavigation.NextControl;
            this._smartGrid.DisplayLayout.ViewStyle = ViewStyle.SingleBand;
            this._smartGrid.Dock = DockStyle.Fill;
            this._smartGrid.Location = new System.Drawing.Point(0, 0);
            this._smartGrid.Name = "_smartGrid";
            this._smartGrid.Size = new System.Drawing.Size(213, 329);
            this._smartGrid.TabIndex = 0;
            this._smartGrid.InitializeLayout += new InitializeLayoutEventHandler(this._smartGrid_InitializeLayout);
            this._smartGrid.InitializeRow += new InitializeRowEventHandler(this._smartGrid_InitializeRow);
            this._smartGrid.AfterRowActivate += new EventHandler(_smartGrid_AfterRowActivate);
            this._smartGrid.AfterSelectChange += new AfterSelectChangeEventHandler(_smartGrid_AfterSelectChange);
            this._smartGrid.BeforeRowDeactivate += new System.ComponentModel.CancelEventHandler(this._smartGrid_BeforeRowDeactivate);
            this._smartGrid.BeforeSortChange += new BeforeSortChangeEventHandler(_smartGrid_BeforeSortChange);
            this._smartGrid.AfterSortChange += new BandEventHandler(_smartGrid_AfterSortChange);
            this._smartGrid.DoubleClick += new EventHandler(_smartGrid_DoubleClick);
            // 
            // ContextList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "ContextList";
            this.Size = new System.Drawing.Size(213, 360);
            this.smartPanelControl.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._gridBindingSource)).EndInit();
            this._modificationPanel.ResumeLayout(false);
            this._gridPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._smartGrid)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        public BindingSource _gridBindingSource;
        public Panel _gridPanel;
        public SmartGridBase _smartGrid;
        public Button _delete;
        public Button _edit;
        public Button _add;
        public Panel _modificationPanel;
    }
}
