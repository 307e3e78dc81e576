using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.KernelStackSpaceProtection;
using TelveTro.Common.Controls.Setup;
using TelveTro.Common.Glossary;

namespace TelveTro.Common.Portlets.Configuration
{
	internal partial class CustomPortletSetupDetail
	{
		#region Component Designer generated code

		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private IContainer components;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance10 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance11 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance12 = new Infragistics.Win.Appearance();
			this._descriptionUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._publicPortletCheckBox = new System.Windows.Forms.CheckBox();
			this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._portletConfigurationPanel = new KernelStackSpaceProtectionPanel();
			this.headerLabel3 = new CaptionHeaderLabel();
			this.headerLabel2 = new TelveTro.Common.Controls.CaptionHeaderLabel();
			this._typeCombo = new CommonDropDownList();
			this.label3 = new TelveTro.Common.Controls.CaptionLabel();
			this.label6 = new CaptionLabel();
			this._setupScreenSequencer = new SetupScreenSequencer(this.components);
			((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this._tableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._typeCombo)).BeginInit();
			this.SuspendLayout();
			// 
			// _descriptionUltraTextEditor
			// 
			this._tableLayoutPanel.SetColumnSpan(this._descriptionUltraTextEditor, 2);
			this._descriptionUltraTextEditor.Dock = System.Windows.Forms.DockStyle.Fill;
			this._descriptionUltraTextEditor.Location = new System.Drawing.Point(52, 22);
			this._descriptionUltraTextEditor.MaxLength = 30;
			this._descriptionUltraTextEditor.Name = "_descriptionUltraTextEditor";
			this._descriptionUltraTextEditor.Size = new System.Drawing.Size(685, 21);
			this._descriptionUltraTextEditor.TabIndex = 2;
			this._descriptionUltraTextEditor.ValueChanged += new System.EventHandler(this._descriptionUltraTextEditor_ValueChanged);
			this._descriptionUltraTextEditor.Validating += new System.ComponentModel.CancelEventHandler(this._descriptionUltraTextBox_Validating);
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// _publicPortletCheckBox
			// 
			this._publicPortletCheckBox.AutoSize = true;
			this._publicPortletCheckBox.Checked = true;
			this._publicPortletCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
			this._publicPortletCheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._publicPortletCheckBox.Location = new System.Drawing.Point(722, 49);
			this._publicPortletCheckBox.Name = "_publicPortletCheckBox";
			this._publicPortletCheckBox.Size = new System.Drawing.Size(15, 22);
			this._publicPortletCheckBox.TabIndex = 5;
			this._publicPortletCheckBox.UseVisualStyleBackColor = true;
			this._publicPortletCheckBox.CheckedChanged += new System.EventHandler(this._publicPortletCheckBox_CheckedChanged);
			// 
			// _tableLayoutPanel
			// 
			this._tableLayoutPanel.AutoSize = true;
			this._tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._tableLayoutPanel.ColumnCount = 5;
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
			this._tableLayoutPanel.Controls.Add(this.headerLabel2, 0, 0);
			this._tableLayoutPanel.Controls.Add(this._publicPortletCheckBox, 3, 2);
			this._tableLayoutPanel.Controls.Add(this.headerLabel3, 0, 3);
			this._tableLayoutPanel.Controls.Add(this._typeCombo, 2, 2);
			this._tableLayoutPanel.Controls.Add(this.label3, 1, 1);
			this._tableLayoutPanel.Controls.Add(this._descriptionUltraTextEditor, 2, 1);
			this._tableLayoutPanel.Controls.Add(this.label6, 1, 2);
			this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Top;
			this._tableLayoutPanel.Location = new System.Drawing.Point(8, 8);
			this._tableLayoutPanel.MinimumSize = new System.Drawing.Size(480, 100);
			this._tableLayoutPanel.Name = "_tableLayoutPanel";
			this._tableLayoutPanel.RowCount = 4;
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.Size = new System.Drawing.Size(752, 100);
			this._tableLayoutPanel.TabIndex = 1;
			// 
			// _portletConfigurationPanel
			// 
			this._portletConfigurationPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._portletConfigurationPanel.Location = new System.Drawing.Point(8, 108);
			this._portletConfigurationPanel.Name = "_portletConfigurationPanel";
			this._portletConfigurationPanel.Padding = new System.Windows.Forms.Padding(8, 0, 14, 8);
			this._portletConfigurationPanel.Size = new System.Drawing.Size(752, 325);
			this._portletConfigurationPanel.TabIndex = 7;
			// 
			// headerLabel3
			// 
			this._tableLayoutPanel.SetColumnSpan(this.headerLabel3, 5);
			this.headerLabel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.headerLabel3.Location = new System.Drawing.Point(3, 74);
			this.headerLabel3.Name = "headerLabel3";
			this.headerLabel3.Size = new System.Drawing.Size(746, 26);
			this.headerLabel3.TabIndex = 6;
			// 
			// headerLabel2
			// 
			this._tableLayoutPanel.SetColumnSpan(this.headerLabel2, 5);
			this.headerLabel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.headerLabel2.Location = new System.Drawing.Point(3, 0);
			this.headerLabel2.Name = "headerLabel2";
			this.headerLabel2.Size = new System.Drawing.Size(746, 19);
			this.headerLabel2.TabIndex = 0;
			// 
			// _typeCombo
			// 
			this._typeCombo.AllowAdd = false;
			this._typeCombo.AllowDelete = false;
			this._typeCombo.AllowEdit = false;
			this._typeCombo.AllowPopupMenu = false;
			this._typeCombo.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
			appearance1.BackColor = System.Drawing.SystemColors.Window;
			appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
			this._typeCombo.DisplayLayout.Appearance = appearance1;
			this._typeCombo.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			this._typeCombo.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
			appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
			appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			appearance2.BorderColor = System.Drawing.SystemColors.Window;
			this._typeCombo.DisplayLayout.GroupByBox.Appearance = appearance2;
			appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
			this._typeCombo.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
			this._typeCombo.DisplayLayout.GroupByBox.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			appearance4.BackColor = System.Drawing.SystemColors.ControlLightLight;
			appearance4.BackColor2 = System.Drawing.SystemColors.Control;
			appearance4.BackGradientStyle = Infragistics.Win.GradientStyle.BackwardDiagonal;
			appearance4.ForeColor = System.Drawing.SystemColors.GrayText;
			this._typeCombo.DisplayLayout.GroupByBox.PromptAppearance = appearance4;
			this._typeCombo.DisplayLayout.MaxColScrollRegions = 1;
			this._typeCombo.DisplayLayout.MaxRowScrollRegions = 1;
			appearance5.BackColor = System.Drawing.SystemColors.Window;
			appearance5.ForeColor = System.Drawing.SystemColors.ControlText;
			this._typeCombo.DisplayLayout.Override.ActiveCellAppearance = appearance5;
			appearance6.BackColor = System.Drawing.SystemColors.Highlight;
			appearance6.ForeColor = System.Drawing.SystemColors.HighlightText;
			this._typeCombo.DisplayLayout.Override.ActiveRowAppearance = appearance6;
			this._typeCombo.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
			this._typeCombo.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
			appearance7.BackColor = System.Drawing.SystemColors.Window;
			this._typeCombo.DisplayLayout.Override.CardAreaAppearance = appearance7;
			appearance8.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
			this._typeCombo.DisplayLayout.Override.CellAppearance = appearance8;
			this._typeCombo.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
			this._typeCombo.DisplayLayout.Override.CellPadding = 0;
			appearance9.BackColor = System.Drawing.SystemColors.Control;
			appearance9.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance9.BackGradientAlignment = Infragistics.Win.GradientAlignment.Element;
			appearance9.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			appearance9.BorderColor = System.Drawing.SystemColors.Window;
			this._typeCombo.DisplayLayout.Override.GroupByRowAppearance = appearance9;
			appearance10.TextHAlignAsString = "Left";
			this._typeCombo.DisplayLayout.Override.HeaderAppearance = appearance10;
			this._typeCombo.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
			this._typeCombo.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.XPThemed;
			appearance11.BackColor = System.Drawing.SystemColors.Window;
			this._typeCombo.DisplayLayout.Override.RowAppearance = appearance11;
			this._typeCombo.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			appearance12.BackColor = System.Drawing.SystemColors.ControlLight;
			this._typeCombo.DisplayLayout.Override.TemplateAddRowAppearance = appearance12;
			this._typeCombo.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
			this._typeCombo.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this._typeCombo.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
			this._typeCombo.DropDownStyle = Infragistics.Win.UltraWinGrid.UltraComboStyle.DropDownList;
			this._typeCombo.Location = new System.Drawing.Point(52, 49);
			this._typeCombo.MinimumSize = new System.Drawing.Size(50, 22);
			this._typeCombo.Name = "_typeCombo";
			this._typeCombo.RequireValidEntry = true;
			this._typeCombo.Size = new System.Drawing.Size(177, 22);
			this._typeCombo.TabIndex = 4;
			this._typeCombo.BeforeDropDown += new System.ComponentModel.CancelEventHandler(this._typeUltraComboEditor_BeforeDropDown);
			this._typeCombo.RowSelected += new Infragistics.Win.UltraWinGrid.RowSelectedEventHandler(this._typeUltraComboEditor_RowSelected);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label3.Location = new System.Drawing.Point(11, 19);
			this.label3.MinimumSize = new System.Drawing.Size(0, 21);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(35, 27);
			this.label3.TabIndex = 1;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label6.Location = new System.Drawing.Point(11, 46);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(35, 28);
			this.label6.TabIndex = 3;
			// 
			// CustomPortletSetupDetail
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._portletConfigurationPanel);
			this.Controls.Add(this._tableLayoutPanel);
			this.Name = "CustomPortletSetupDetail";
			this.Padding = new System.Windows.Forms.Padding(8, 8, 0, 0);
			this.Size = new System.Drawing.Size(760, 433);
			((System.ComponentModel.ISupportInitialize)(this._descriptionUltraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this._tableLayoutPanel.ResumeLayout(false);
			this._tableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._typeCombo)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
		private CaptionLabel label3;
		private CaptionHeaderLabel headerLabel2;
		private CaptionLabel label6;
		private CaptionHeaderLabel headerLabel3;
		private Infragistics.Win.UltraWinEditors.UltraTextEditor _descriptionUltraTextEditor;
		private SetupScreenSequencer _setupScreenSequencer;
		private ErrorProvider _errorProvider;
		private KernelStackSpaceProtectionPanel _portletConfigurationPanel;
		private CheckBox _publicPortletCheckBox;
		private CommonDropDownList _typeCombo;
		private TableLayoutPanel _tableLayoutPanel;
	}
}
