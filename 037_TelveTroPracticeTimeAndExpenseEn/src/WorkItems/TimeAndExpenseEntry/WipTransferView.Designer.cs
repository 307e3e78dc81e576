namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
	partial class WipTransferView
	{
		private System.ComponentModel.IContainer components = null;

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			Infragistics.Win.UltraWinSchedule.CalendarCombo.DateButton dateButton1 = new Infragistics.Win.UltraWinSchedule.CalendarCombo.DateButton();
			Infragistics.Win.UltraWinSchedule.CalendarCombo.DateButton dateButton2 = new Infragistics.Win.UltraWinSchedule.CalendarCombo.DateButton();
			Infragistics.Win.Appearance appearance1 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance2 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance3 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance7 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
			Infragistics.Win.Appearance appearance9 = new Infragistics.Win.Appearance();
			Infragistics.Win.UltraWinSchedule.CalendarCombo.DateButton dateButton3 = new Infragistics.Win.UltraWinSchedule.CalendarCombo.DateButton();
			Infragistics.Win.UltraWinSchedule.CalendarCombo.DateButton dateButton4 = new Infragistics.Win.UltraWinSchedule.CalendarCombo.DateButton();
			this._bindingSource = new System.Windows.Forms.BindingSource(this.components);
			this._toCriteriaHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
			this._fromCriteriaHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
			this._fromDateControl = new TelveTro.Common.Controls.DropDownCalendar();
			this._toDateControl = new TelveTro.Common.Controls.DropDownCalendar();
			this._toDateLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._toActivityLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._toTaskLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._toStaffLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._toProjectLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._toTaskSearchTextBox = new TelveTro.Practice.Controls.Grid.TaskSearchTextBox();
			this._fromTaskSearchTextBox = new TelveTro.Practice.Controls.Grid.TaskSearchTextBox();
			this._toProjectSearchTextBox = new TelveTro.Practice.Controls.Grid.ProjectBandedSearchTextBox();
			this._fromProjectSearchTextBox = new TelveTro.Practice.Controls.Grid.ProjectBandedSearchTextBox();
			this._toActivitySearchTextBox = new TelveTro.Practice.Controls.Grid.ActivitySearchTextBox();
			this._toStaffSearchTextBox = new TelveTro.Practice.Controls.Grid.StaffSearchTextBox();
			this._fromProjectLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._fromTaskLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._fromDateLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._fromActivitySearchTextBox = new TelveTro.Practice.Controls.Grid.ActivitySearchTextBox();
			this._fromActivityLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._fromStaffSearchTextBox = new TelveTro.Practice.Controls.Grid.StaffSearchTextBox();
			this._fromStaffLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._filterHeaderLabel = new TelveTro.Common.Controls.CaptionHeaderLabel();
			this._amountLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._editMultipleAmountControl = new TelveTro.Practice.Controls.EditMultipleAmountControl();
			this._toEngagementLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._fromEngagementLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._toEngagementSearchTextBox = new TelveTro.Practice.Controls.Grid.EngagementSearchTextBox();
			this._fromEngagementSearchTextBox = new TelveTro.Practice.Controls.Grid.EngagementSearchTextBox();
			this._toClientLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._fromClientLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._toClientSearchTextBox = new TelveTro.Practice.Controls.Grid.ClientSearchTextBox();
			this._fromClientSearchTextBox = new TelveTro.Practice.Controls.Grid.ClientSearchTextBox();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this._selectAllButton = new System.Windows.Forms.Button();
			this._deselectAllButton = new System.Windows.Forms.Button();
			this._filterSingleLine = new TelveTro.Common.Controls.Filters.FilterSingleLine();
			this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._resultLimitPanel = new TelveTro.Practice.Controls.ResultLimitIndicatorPanel();
			this._grid = new TelveTro.Common.Controls.Grid.CommonAccessGrid();
			this._selectedNumLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._topLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._fromSheetDateLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._fromSheetDateControl = new TelveTro.Common.Controls.DropDownCalendar();
			this._toSheetDateLabel = new TelveTro.Common.Controls.CaptionLabel();
			this._toSheetDateControl = new TelveTro.Common.Controls.DropDownCalendar();
			this._clientCopyOverButton = new Infragistics.Win.Misc.UltraButton();
			this._engagementCopyOverButton = new Infragistics.Win.Misc.UltraButton();
			this._sheetDateCopyOverButton = new Infragistics.Win.Misc.UltraButton();
			this._staffCopyOverButton = new Infragistics.Win.Misc.UltraButton();
			this._projectCopyOverButton = new Infragistics.Win.Misc.UltraButton();
			this._taskCopyOverButton = new Infragistics.Win.Misc.UltraButton();
			this._activityCopyOverButton = new Infragistics.Win.Misc.UltraButton();
			this._dateCopyOverButton = new Infragistics.Win.Misc.UltraButton();
			((System.ComponentModel.ISupportInitialize)(this._bindingSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._fromDateControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._toDateControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._toTaskSearchTextBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._fromTaskSearchTextBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._toProjectSearchTextBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._fromProjectSearchTextBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._toActivitySearchTextBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._toStaffSearchTextBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._fromActivitySearchTextBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._fromStaffSearchTextBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._toEngagementSearchTextBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._fromEngagementSearchTextBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._toClientSearchTextBox)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._fromClientSearchTextBox)).BeginInit();
			this.flowLayoutPanel1.SuspendLayout();
			this._tableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._grid)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._fromSheetDateControl)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this._toSheetDateControl)).BeginInit();
			this.SuspendLayout();
			// 
			// _toCriteriaHeaderLabel
			// 
			this._toCriteriaHeaderLabel.AutoSize = true;
			this._tableLayoutPanel.SetColumnSpan(this._toCriteriaHeaderLabel, 3);
			this._toCriteriaHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._toCriteriaHeaderLabel.Location = new System.Drawing.Point(312, 29);
			this._toCriteriaHeaderLabel.Name = "_toCriteriaHeaderLabel";
			this._toCriteriaHeaderLabel.Size = new System.Drawing.Size(268, 20);
			this._toCriteriaHeaderLabel.TabIndex = 115;
			// 
			// _fromCriteriaHeaderLabel
			// 
			this._fromCriteriaHeaderLabel.AutoSize = true;
			this._tableLayoutPanel.SetColumnSpan(this._fromCriteriaHeaderLabel, 3);
			this._fromCriteriaHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._fromCriteriaHeaderLabel.Location = new System.Drawing.Point(15, 29);
			this._fromCriteriaHeaderLabel.Name = "_fromCriteriaHeaderLabel";
			this._fromCriteriaHeaderLabel.Size = new System.Drawing.Size(277, 20);
			this._fromCriteriaHeaderLabel.TabIndex = 114;
			// 
			// _fromDateControl
			// 
			this._fromDateControl.DateButtons.Add(dateButton1);
			this._fromDateControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._fromDateControl.Location = new System.Drawing.Point(152, 248);
			this._fromDateControl.Name = "_fromDateControl";
			this._fromDateControl.NonAutoSizeHeight = 21;
			this._fromDateControl.NullDateLabel = "";
			this._fromDateControl.Size = new System.Drawing.Size(140, 22);
			this._fromDateControl.TabIndex = 21;
			this._fromDateControl.Value = null;
			this._fromDateControl.ValueChanged += new System.EventHandler(this._fromDateControl_ValueChanged);
			// 
			// _toDateControl
			// 
			this._toDateControl.DateButtons.Add(dateButton2);
			this._toDateControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._toDateControl.Location = new System.Drawing.Point(440, 248);
			this._toDateControl.Name = "_toDateControl";
			this._toDateControl.NonAutoSizeHeight = 22;
			this._toDateControl.NullDateLabel = "";
			this._toDateControl.Size = new System.Drawing.Size(140, 22);
			this._toDateControl.TabIndex = 23;
			this._toDateControl.Value = null;
			this._toDateControl.ValueChanged += new System.EventHandler(this._toDateControl_ValueChanged);
			// 
			// _toDateLabel
			// 
			this._toDateLabel.AutoSize = true;
			this._toDateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._toDateLabel.Location = new System.Drawing.Point(326, 245);
			this._toDateLabel.Name = "_toDateLabel";
			this._toDateLabel.Size = new System.Drawing.Size(108, 28);
			this._toDateLabel.TabIndex = 108;
			// 
			// _toActivityLabel
			// 
			this._toActivityLabel.AutoSize = true;
			this._toActivityLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._toActivityLabel.Location = new System.Drawing.Point(326, 217);
			this._toActivityLabel.Name = "_toActivityLabel";
			this._toActivityLabel.Size = new System.Drawing.Size(108, 28);
			this._toActivityLabel.TabIndex = 99;
			// 
			// _toTaskLabel
			// 
			this._toTaskLabel.AutoSize = true;
			this._toTaskLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._toTaskLabel.Location = new System.Drawing.Point(326, 189);
			this._toTaskLabel.Name = "_toTaskLabel";
			this._toTaskLabel.Size = new System.Drawing.Size(108, 28);
			this._toTaskLabel.TabIndex = 109;
			// 
			// _toStaffLabel
			// 
			this._toStaffLabel.AutoSize = true;
			this._toStaffLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._toStaffLabel.Location = new System.Drawing.Point(326, 133);
			this._toStaffLabel.Name = "_toStaffLabel";
			this._toStaffLabel.Size = new System.Drawing.Size(108, 28);
			this._toStaffLabel.TabIndex = 99;
			// 
			// _toProjectLabel
			// 
			this._toProjectLabel.AutoSize = true;
			this._toProjectLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._toProjectLabel.Location = new System.Drawing.Point(326, 161);
			this._toProjectLabel.Name = "_toProjectLabel";
			this._toProjectLabel.Size = new System.Drawing.Size(108, 28);
			this._toProjectLabel.TabIndex = 110;
			// 
			// _toTaskSearchTextBox
			// 
			this._toTaskSearchTextBox.AllowAdd = false;
			this._toTaskSearchTextBox.AllowDelete = false;
			this._toTaskSearchTextBox.AllowEdit = false;
			this._toTaskSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._toTaskSearchTextBox.Location = new System.Drawing.Point(440, 192);
			this._toTaskSearchTextBox.Name = "_toTaskSearchTextBox";
			this._toTaskSearchTextBox.Size = new System.Drawing.Size(140, 21);
			this._toTaskSearchTextBox.TabIndex = 17;
			this._toTaskSearchTextBox.KeyChanged += new System.EventHandler(this.toSearchTextBox_KeyChanged);
			// 
			// _fromTaskSearchTextBox
			// 
			this._fromTaskSearchTextBox.AllowAdd = false;
			this._fromTaskSearchTextBox.AllowDelete = false;
			this._fromTaskSearchTextBox.AllowEdit = false;
			this._fromTaskSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._fromTaskSearchTextBox.Location = new System.Drawing.Point(152, 192);
			this._fromTaskSearchTextBox.Name = "_fromTaskSearchTextBox";
			this._fromTaskSearchTextBox.Size = new System.Drawing.Size(140, 21);
			this._fromTaskSearchTextBox.TabIndex = 15;
			this._fromTaskSearchTextBox.KeyChanged += new System.EventHandler(this.fromSearchTextBox_KeyChanged);
			// 
			// _toProjectSearchTextBox
			// 
			this._toProjectSearchTextBox.AllowAdd = false;
			this._toProjectSearchTextBox.AllowDelete = false;
			this._toProjectSearchTextBox.AllowEdit = false;
			this._toProjectSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._toProjectSearchTextBox.Location = new System.Drawing.Point(440, 164);
			this._toProjectSearchTextBox.Name = "_toProjectSearchTextBox";
			this._toProjectSearchTextBox.Size = new System.Drawing.Size(140, 21);
			this._toProjectSearchTextBox.TabIndex = 14;
			this._toProjectSearchTextBox.KeyChanged += new System.EventHandler(this.toSearchTextBox_KeyChanged);
			// 
			// _fromProjectSearchTextBox
			// 
			this._fromProjectSearchTextBox.AllowAdd = false;
			this._fromProjectSearchTextBox.AllowDelete = false;
			this._fromProjectSearchTextBox.AllowEdit = false;
			this._fromProjectSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._fromProjectSearchTextBox.Location = new System.Drawing.Point(152, 164);
			this._fromProjectSearchTextBox.Name = "_fromProjectSearchTextBox";
			this._fromProjectSearchTextBox.Size = new System.Drawing.Size(140, 21);
			this._fromProjectSearchTextBox.TabIndex = 12;
			this._fromProjectSearchTextBox.KeyChanged += new System.EventHandler(this.fromSearchTextBox_KeyChanged);
			// 
			// _toActivitySearchTextBox
			// 
			this._toActivitySearchTextBox.AllowAdd = false;
			this._toActivitySearchTextBox.AllowDelete = false;
			this._toActivitySearchTextBox.AllowEdit = false;
			this._toActivitySearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._toActivitySearchTextBox.Location = new System.Drawing.Point(440, 220);
			this._toActivitySearchTextBox.Name = "_toActivitySearchTextBox";
			this._toActivitySearchTextBox.Size = new System.Drawing.Size(140, 21);
			this._toActivitySearchTextBox.TabIndex = 20;
			this._toActivitySearchTextBox.KeyChanged += new System.EventHandler(this.toSearchTextBox_KeyChanged);
			// 
			// _toStaffSearchTextBox
			// 
			this._toStaffSearchTextBox.AllowAdd = false;
			this._toStaffSearchTextBox.AllowDelete = false;
			this._toStaffSearchTextBox.AllowEdit = false;
			this._toStaffSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._toStaffSearchTextBox.Location = new System.Drawing.Point(440, 136);
			this._toStaffSearchTextBox.Name = "_toStaffSearchTextBox";
			this._toStaffSearchTextBox.Size = new System.Drawing.Size(140, 21);
			this._toStaffSearchTextBox.TabIndex = 11;
			this._toStaffSearchTextBox.KeyChanged += new System.EventHandler(this.toSearchTextBox_KeyChanged);
			// 
			// _fromProjectLabel
			// 
			this._fromProjectLabel.AutoSize = true;
			this._fromProjectLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._fromProjectLabel.Location = new System.Drawing.Point(27, 161);
			this._fromProjectLabel.Name = "_fromProjectLabel";
			this._fromProjectLabel.Size = new System.Drawing.Size(119, 28);
			this._fromProjectLabel.TabIndex = 110;
			// 
			// _fromTaskLabel
			// 
			this._fromTaskLabel.AutoSize = true;
			this._fromTaskLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._fromTaskLabel.Location = new System.Drawing.Point(27, 189);
			this._fromTaskLabel.Name = "_fromTaskLabel";
			this._fromTaskLabel.Size = new System.Drawing.Size(119, 28);
			this._fromTaskLabel.TabIndex = 109;
			// 
			// _fromDateLabel
			// 
			this._fromDateLabel.AutoSize = true;
			this._fromDateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._fromDateLabel.Location = new System.Drawing.Point(27, 245);
			this._fromDateLabel.Name = "_fromDateLabel";
			this._fromDateLabel.Size = new System.Drawing.Size(119, 28);
			this._fromDateLabel.TabIndex = 108;
			// 
			// _fromActivitySearchTextBox
			// 
			this._fromActivitySearchTextBox.AllowAdd = false;
			this._fromActivitySearchTextBox.AllowDelete = false;
			this._fromActivitySearchTextBox.AllowEdit = false;
			this._fromActivitySearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._fromActivitySearchTextBox.Location = new System.Drawing.Point(152, 220);
			this._fromActivitySearchTextBox.Name = "_fromActivitySearchTextBox";
			this._fromActivitySearchTextBox.Size = new System.Drawing.Size(140, 21);
			this._fromActivitySearchTextBox.TabIndex = 18;
			this._fromActivitySearchTextBox.KeyChanged += new System.EventHandler(this.fromSearchTextBox_KeyChanged);
			// 
			// _fromActivityLabel
			// 
			this._fromActivityLabel.AutoSize = true;
			this._fromActivityLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._fromActivityLabel.Location = new System.Drawing.Point(27, 217);
			this._fromActivityLabel.Name = "_fromActivityLabel";
			this._fromActivityLabel.Size = new System.Drawing.Size(119, 28);
			this._fromActivityLabel.TabIndex = 99;
			// 
			// _fromStaffSearchTextBox
			// 
			this._fromStaffSearchTextBox.AllowAdd = false;
			this._fromStaffSearchTextBox.AllowDelete = false;
			this._fromStaffSearchTextBox.AllowEdit = false;
			this._fromStaffSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._fromStaffSearchTextBox.Location = new System.Drawing.Point(152, 136);
			this._fromStaffSearchTextBox.Name = "_fromStaffSearchTextBox";
			this._fromStaffSearchTextBox.Size = new System.Drawing.Size(140, 21);
			this._fromStaffSearchTextBox.TabIndex = 9;
			this._fromStaffSearchTextBox.KeyChanged += new System.EventHandler(this.fromSearchTextBox_KeyChanged);
			// 
			// _fromStaffLabel
			// 
			this._fromStaffLabel.AutoSize = true;
			this._fromStaffLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._fromStaffLabel.Location = new System.Drawing.Point(27, 133);
			this._fromStaffLabel.Name = "_fromStaffLabel";
			this._fromStaffLabel.Size = new System.Drawing.Size(119, 28);
			this._fromStaffLabel.TabIndex = 99;
			// 
			// _filterHeaderLabel
			// 
			this._filterHeaderLabel.AutoSize = true;
			this._tableLayoutPanel.SetColumnSpan(this._filterHeaderLabel, 7);
			this._filterHeaderLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._filterHeaderLabel.Location = new System.Drawing.Point(15, 273);
			this._filterHeaderLabel.Name = "_filterHeaderLabel";
			this._filterHeaderLabel.Size = new System.Drawing.Size(565, 28);
			this._filterHeaderLabel.TabIndex = 100;
			// 
			// _amountLabel
			// 
			this._amountLabel.AutoSize = true;
			this._amountLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._amountLabel.Location = new System.Drawing.Point(27, 329);
			this._amountLabel.Name = "_amountLabel";
			this._amountLabel.Size = new System.Drawing.Size(119, 28);
			this._amountLabel.TabIndex = 107;
			// 
			// _editMultipleAmountControl
			// 
			this._tableLayoutPanel.SetColumnSpan(this._editMultipleAmountControl, 5);
			this._editMultipleAmountControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._editMultipleAmountControl.Location = new System.Drawing.Point(152, 332);
			this._editMultipleAmountControl.Name = "_editMultipleAmountControl";
			this._editMultipleAmountControl.Size = new System.Drawing.Size(428, 22);
			this._editMultipleAmountControl.TabIndex = 25;
			// 
			// _toEngagementLabel
			// 
			this._toEngagementLabel.AutoSize = true;
			this._toEngagementLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._toEngagementLabel.Location = new System.Drawing.Point(326, 77);
			this._toEngagementLabel.Name = "_toEngagementLabel";
			this._toEngagementLabel.Size = new System.Drawing.Size(108, 28);
			this._toEngagementLabel.TabIndex = 13;
			// 
			// _fromEngagementLabel
			// 
			this._fromEngagementLabel.AutoSize = true;
			this._fromEngagementLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._fromEngagementLabel.Location = new System.Drawing.Point(27, 77);
			this._fromEngagementLabel.Name = "_fromEngagementLabel";
			this._fromEngagementLabel.Size = new System.Drawing.Size(119, 28);
			this._fromEngagementLabel.TabIndex = 12;
			// 
			// _toEngagementSearchTextBox
			// 
			this._toEngagementSearchTextBox.AllowAdd = false;
			this._toEngagementSearchTextBox.AllowDelete = false;
			this._toEngagementSearchTextBox.AllowEdit = false;
			this._toEngagementSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._toEngagementSearchTextBox.Location = new System.Drawing.Point(440, 80);
			this._toEngagementSearchTextBox.Name = "_toEngagementSearchTextBox";
			this._toEngagementSearchTextBox.Size = new System.Drawing.Size(140, 21);
			this._toEngagementSearchTextBox.TabIndex = 5;
			this._toEngagementSearchTextBox.KeyChanged += new System.EventHandler(this.toSearchTextBox_KeyChanged);
			// 
			// _fromEngagementSearchTextBox
			// 
			this._fromEngagementSearchTextBox.AllowAdd = false;
			this._fromEngagementSearchTextBox.AllowDelete = false;
			this._fromEngagementSearchTextBox.AllowEdit = false;
			this._fromEngagementSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._fromEngagementSearchTextBox.Location = new System.Drawing.Point(152, 80);
			this._fromEngagementSearchTextBox.Name = "_fromEngagementSearchTextBox";
			this._fromEngagementSearchTextBox.Size = new System.Drawing.Size(140, 21);
			this._fromEngagementSearchTextBox.TabIndex = 3;
			this._fromEngagementSearchTextBox.KeyChanged += new System.EventHandler(this.fromSearchTextBox_KeyChanged);
			// 
			// _toClientLabel
			// 
			this._toClientLabel.AutoSize = true;
			this._toClientLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._toClientLabel.Location = new System.Drawing.Point(326, 49);
			this._toClientLabel.Name = "_toClientLabel";
			this._toClientLabel.Size = new System.Drawing.Size(108, 28);
			this._toClientLabel.TabIndex = 9;
			// 
			// _fromClientLabel
			// 
			this._fromClientLabel.AutoSize = true;
			this._fromClientLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._fromClientLabel.Location = new System.Drawing.Point(27, 49);
			this._fromClientLabel.Name = "_fromClientLabel";
			this._fromClientLabel.Size = new System.Drawing.Size(119, 28);
			this._fromClientLabel.TabIndex = 8;
			// 
			// _toClientSearchTextBox
			// 
			this._toClientSearchTextBox.AllowAdd = false;
			this._toClientSearchTextBox.AllowDelete = false;
			this._toClientSearchTextBox.AllowEdit = false;
			this._toClientSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._toClientSearchTextBox.Location = new System.Drawing.Point(440, 52);
			this._toClientSearchTextBox.Name = "_toClientSearchTextBox";
			this._toClientSearchTextBox.Size = new System.Drawing.Size(140, 21);
			this._toClientSearchTextBox.TabIndex = 2;
			this._toClientSearchTextBox.KeyChanged += new System.EventHandler(this.toSearchTextBox_KeyChanged);
			// 
			// _fromClientSearchTextBox
			// 
			this._fromClientSearchTextBox.AllowAdd = false;
			this._fromClientSearchTextBox.AllowDelete = false;
			this._fromClientSearchTextBox.AllowEdit = false;
			this._fromClientSearchTextBox.Dock = System.Windows.Forms.DockStyle.Fill;
			this._fromClientSearchTextBox.Location = new System.Drawing.Point(152, 52);
			this._fromClientSearchTextBox.Name = "_fromClientSearchTextBox";
			this._fromClientSearchTextBox.Size = new System.Drawing.Size(140, 21);
			this._fromClientSearchTextBox.TabIndex = 0;
			this._fromClientSearchTextBox.KeyChanged += new System.EventHandler(this.fromSearchTextBox_KeyChanged);
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.AutoSize = true;
			this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanel1.BackColor = System.Drawing.Color.Transparent;
			this._tableLayoutPanel.SetColumnSpan(this.flowLayoutPanel1, 4);
			this.flowLayoutPanel1.Controls.Add(this._selectAllButton);
			this.flowLayoutPanel1.Controls.Add(this._deselectAllButton);
			this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(24, 360);
			this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(296, 34);
			this.flowLayoutPanel1.TabIndex = 26;
			// 
			// _selectAllButton
			// 
			this._selectAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._selectAllButton.AutoSize = true;
			this._selectAllButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._selectAllButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._selectAllButton.Location = new System.Drawing.Point(3, 3);
			this._selectAllButton.MinimumSize = new System.Drawing.Size(75, 23);
			this._selectAllButton.Name = "_selectAllButton";
			this._selectAllButton.Size = new System.Drawing.Size(75, 23);
			this._selectAllButton.TabIndex = 0;
			this._selectAllButton.Click += new System.EventHandler(this._selectAllButton_Click);
			// 
			// _deselectAllButton
			// 
			this._deselectAllButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._deselectAllButton.AutoSize = true;
			this._deselectAllButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._deselectAllButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this._deselectAllButton.Location = new System.Drawing.Point(84, 3);
			this._deselectAllButton.MinimumSize = new System.Drawing.Size(75, 23);
			this._deselectAllButton.Name = "_deselectAllButton";
			this._deselectAllButton.Size = new System.Drawing.Size(75, 23);
			this._deselectAllButton.TabIndex = 1;
			this._deselectAllButton.Click += new System.EventHandler(this._deselectAllButton_Click);
			// 
			// _filterSingleLine
			// 
			this._filterSingleLine.AutoSize = true;
			this._filterSingleLine.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this._filterSingleLine.BackColor = System.Drawing.Color.Transparent;
			this._tableLayoutPanel.SetColumnSpan(this._filterSingleLine, 6);
			this._filterSingleLine.Dock = System.Windows.Forms.DockStyle.Fill;
			this._filterSingleLine.FilterDescriptionOverride = null;
			this._filterSingleLine.Location = new System.Drawing.Point(27, 304);
			this._filterSingleLine.Name = "_filterSingleLine";
			this._filterSingleLine.ShowSearch = false;
			this._filterSingleLine.Size = new System.Drawing.Size(553, 22);
			this._filterSingleLine.TabIndex = 24;
			// 
			// _tableLayoutPanel
			// 
			this._tableLayoutPanel.BackColor = System.Drawing.Color.Transparent;
			this._tableLayoutPanel.ColumnCount = 9;
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 12F));
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 14F));
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 14F));
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 14F));
			this._tableLayoutPanel.Controls.Add(this._resultLimitPanel, 2, 16);
			this._tableLayoutPanel.Controls.Add(this._filterSingleLine, 2, 13);
			this._tableLayoutPanel.Controls.Add(this.flowLayoutPanel1, 2, 15);
			this._tableLayoutPanel.Controls.Add(this._fromClientSearchTextBox, 3, 4);
			this._tableLayoutPanel.Controls.Add(this._toClientSearchTextBox, 7, 4);
			this._tableLayoutPanel.Controls.Add(this._fromClientLabel, 2, 4);
			this._tableLayoutPanel.Controls.Add(this._toClientLabel, 6, 4);
			this._tableLayoutPanel.Controls.Add(this._fromEngagementSearchTextBox, 3, 5);
			this._tableLayoutPanel.Controls.Add(this._toEngagementSearchTextBox, 7, 5);
			this._tableLayoutPanel.Controls.Add(this._fromEngagementLabel, 2, 5);
			this._tableLayoutPanel.Controls.Add(this._toEngagementLabel, 6, 5);
			this._tableLayoutPanel.Controls.Add(this._grid, 2, 17);
			this._tableLayoutPanel.Controls.Add(this._editMultipleAmountControl, 3, 14);
			this._tableLayoutPanel.Controls.Add(this._amountLabel, 2, 14);
			this._tableLayoutPanel.Controls.Add(this._filterHeaderLabel, 1, 12);
			this._tableLayoutPanel.Controls.Add(this._fromStaffLabel, 2, 7);
			this._tableLayoutPanel.Controls.Add(this._fromStaffSearchTextBox, 3, 7);
			this._tableLayoutPanel.Controls.Add(this._fromActivityLabel, 2, 10);
			this._tableLayoutPanel.Controls.Add(this._fromActivitySearchTextBox, 3, 10);
			this._tableLayoutPanel.Controls.Add(this._fromDateLabel, 2, 11);
			this._tableLayoutPanel.Controls.Add(this._fromTaskLabel, 2, 9);
			this._tableLayoutPanel.Controls.Add(this._fromProjectLabel, 2, 8);
			this._tableLayoutPanel.Controls.Add(this._toStaffSearchTextBox, 7, 7);
			this._tableLayoutPanel.Controls.Add(this._toActivitySearchTextBox, 7, 10);
			this._tableLayoutPanel.Controls.Add(this._fromProjectSearchTextBox, 3, 8);
			this._tableLayoutPanel.Controls.Add(this._toProjectSearchTextBox, 7, 8);
			this._tableLayoutPanel.Controls.Add(this._fromTaskSearchTextBox, 3, 9);
			this._tableLayoutPanel.Controls.Add(this._toTaskSearchTextBox, 7, 9);
			this._tableLayoutPanel.Controls.Add(this._toProjectLabel, 6, 8);
			this._tableLayoutPanel.Controls.Add(this._toStaffLabel, 6, 7);
			this._tableLayoutPanel.Controls.Add(this._toTaskLabel, 6, 9);
			this._tableLayoutPanel.Controls.Add(this._toActivityLabel, 6, 10);
			this._tableLayoutPanel.Controls.Add(this._toDateLabel, 6, 11);
			this._tableLayoutPanel.Controls.Add(this._toDateControl, 7, 11);
			this._tableLayoutPanel.Controls.Add(this._fromDateControl, 3, 11);
			this._tableLayoutPanel.Controls.Add(this._fromCriteriaHeaderLabel, 1, 3);
			this._tableLayoutPanel.Controls.Add(this._toCriteriaHeaderLabel, 5, 3);
			this._tableLayoutPanel.Controls.Add(this._selectedNumLabel, 6, 15);
			this._tableLayoutPanel.Controls.Add(this._topLabel, 1, 1);
			this._tableLayoutPanel.Controls.Add(this._fromSheetDateLabel, 2, 6);
			this._tableLayoutPanel.Controls.Add(this._fromSheetDateControl, 3, 6);
			this._tableLayoutPanel.Controls.Add(this._toSheetDateLabel, 6, 6);
			this._tableLayoutPanel.Controls.Add(this._toSheetDateControl, 7, 6);
			this._tableLayoutPanel.Controls.Add(this._clientCopyOverButton, 4, 4);
			this._tableLayoutPanel.Controls.Add(this._engagementCopyOverButton, 4, 5);
			this._tableLayoutPanel.Controls.Add(this._sheetDateCopyOverButton, 4, 6);
			this._tableLayoutPanel.Controls.Add(this._staffCopyOverButton, 4, 7);
			this._tableLayoutPanel.Controls.Add(this._projectCopyOverButton, 4, 8);
			this._tableLayoutPanel.Controls.Add(this._taskCopyOverButton, 4, 9);
			this._tableLayoutPanel.Controls.Add(this._activityCopyOverButton, 4, 10);
			this._tableLayoutPanel.Controls.Add(this._dateCopyOverButton, 4, 11);
			this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this._tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			this._tableLayoutPanel.Name = "_tableLayoutPanel";
			this._tableLayoutPanel.RowCount = 19;
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 40F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
			this._tableLayoutPanel.Size = new System.Drawing.Size(597, 597);
			this._tableLayoutPanel.TabIndex = 9;
			// 
			// _resultLimitPanel
			// 
			this._resultLimitPanel.BackColor = System.Drawing.Color.FromArgb(255, 145, 0);
			this._tableLayoutPanel.SetColumnSpan(this._resultLimitPanel, 6);
			this._resultLimitPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._resultLimitPanel.Location = new System.Drawing.Point(27, 397);
			this._resultLimitPanel.Margin = new System.Windows.Forms.Padding(3, 0, 3, 0);
			this._resultLimitPanel.MinimumSize = new System.Drawing.Size(0, 26);
			this._resultLimitPanel.Name = "_resultLimitPanel";
			this._resultLimitPanel.Padding = new System.Windows.Forms.Padding(1);
			this._resultLimitPanel.Size = new System.Drawing.Size(553, 26);
			this._resultLimitPanel.TabIndex = 10;
			this._resultLimitPanel.Visible = false;
			// 
			// _grid
			// 
			this._tableLayoutPanel.SetColumnSpan(this._grid, 6);
			appearance1.BackColor = System.Drawing.SystemColors.Window;
			appearance1.BorderColor = System.Drawing.SystemColors.InactiveCaption;
			this._grid.DisplayLayout.Appearance = appearance1;
			this._grid.DisplayLayout.BorderStyle = Infragistics.Win.UIElementBorderStyle.Solid;
			this._grid.DisplayLayout.CaptionVisible = Infragistics.Win.DefaultableBoolean.False;
			appearance2.BackColor = System.Drawing.SystemColors.ActiveBorder;
			appearance2.BackColor2 = System.Drawing.SystemColors.ControlDark;
			appearance2.BackGradientStyle = Infragistics.Win.GradientStyle.Vertical;
			appearance2.BorderColor = System.Drawing.SystemColors.Window;
			this._grid.DisplayLayout.GroupByBox.Appearance = appearance2;
			appearance3.ForeColor = System.Drawing.SystemColors.GrayText;
			this._grid.DisplayLayout.GroupByBox.BandLabelAppearance = appearance3;
			this._grid.DisplayLayout.GroupByBox.Hidden = true;
			this._grid.DisplayLayout.MaxColScrollRegions = 1;
			this._grid.DisplayLayout.MaxRowScrollRegions = 1;
			appearance4.BackColor = System.Drawing.SystemColors.Window;
			appearance4.ForeColor = System.Drawing.SystemColors.ControlText;
			this._grid.DisplayLayout.Override.ActiveCellAppearance = appearance4;
			appearance5.BackColor = System.Drawing.SystemColors.Highlight;
			appearance5.ForeColor = System.Drawing.SystemColors.HighlightText;
			this._grid.DisplayLayout.Override.ActiveRowAppearance = appearance5;
			this._grid.DisplayLayout.Override.AllowAddNew = Infragistics.Win.UltraWinGrid.AllowAddNew.No;
			this._grid.DisplayLayout.Override.AllowDelete = Infragistics.Win.DefaultableBoolean.False;
			this._grid.DisplayLayout.Override.AllowGroupBy = Infragistics.Win.DefaultableBoolean.False;
			this._grid.DisplayLayout.Override.AllowGroupMoving = Infragistics.Win.UltraWinGrid.AllowGroupMoving.NotAllowed;
			this._grid.DisplayLayout.Override.AllowGroupSwapping = Infragistics.Win.UltraWinGrid.AllowGroupSwapping.NotAllowed;
			this._grid.DisplayLayout.Override.BorderStyleCell = Infragistics.Win.UIElementBorderStyle.Dotted;
			this._grid.DisplayLayout.Override.BorderStyleRow = Infragistics.Win.UIElementBorderStyle.Dotted;
			appearance6.BackColor = System.Drawing.SystemColors.Window;
			this._grid.DisplayLayout.Override.CardAreaAppearance = appearance6;
			appearance7.BorderColor = System.Drawing.Color.Silver;
			appearance7.TextTrimming = Infragistics.Win.TextTrimming.EllipsisCharacter;
			this._grid.DisplayLayout.Override.CellAppearance = appearance7;
			this._grid.DisplayLayout.Override.CellClickAction = Infragistics.Win.UltraWinGrid.CellClickAction.EditAndSelectText;
			this._grid.DisplayLayout.Override.CellPadding = 0;
			this._grid.DisplayLayout.Override.DefaultColWidth = 70;
			appearance8.TextHAlignAsString = "Left";
			this._grid.DisplayLayout.Override.HeaderAppearance = appearance8;
			this._grid.DisplayLayout.Override.HeaderClickAction = Infragistics.Win.UltraWinGrid.HeaderClickAction.SortMulti;
			this._grid.DisplayLayout.Override.HeaderStyle = Infragistics.Win.HeaderStyle.WindowsXPCommand;
			appearance9.BackColor = System.Drawing.SystemColors.Window;
			appearance9.BorderColor = System.Drawing.Color.Silver;
			this._grid.DisplayLayout.Override.RowAppearance = appearance9;
			this._grid.DisplayLayout.Override.RowSelectors = Infragistics.Win.DefaultableBoolean.False;
			this._grid.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToFill;
			this._grid.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
			this._grid.DisplayLayout.ViewStyleBand = Infragistics.Win.UltraWinGrid.ViewStyleBand.OutlookGroupBy;
			this._grid.Dock = System.Windows.Forms.DockStyle.Fill;
			this._grid.Location = new System.Drawing.Point(27, 426);
			this._grid.Name = "_grid";
			this._grid.ReadOnlyTemplateOnBottom = true;
			this._grid.Size = new System.Drawing.Size(553, 168);
			this._grid.TabIndex = 27;
			this._grid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(this._grid_InitializeLayout);
			this._grid.CellChange += new Infragistics.Win.UltraWinGrid.CellEventHandler(this._grid_CellChange);
			// 
			// _selectedNumLabel
			// 
			this._selectedNumLabel.AddColon = false;
			this._selectedNumLabel.AutoSize = true;
			this._tableLayoutPanel.SetColumnSpan(this._selectedNumLabel, 2);
			this._selectedNumLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._selectedNumLabel.Location = new System.Drawing.Point(326, 357);
			this._selectedNumLabel.Name = "_selectedNumLabel";
			this._selectedNumLabel.Size = new System.Drawing.Size(254, 40);
			this._selectedNumLabel.TabIndex = 116;
			this._selectedNumLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// _topLabel
			// 
			this._topLabel.AddColon = false;
			this._topLabel.AutoSize = true;
			this._tableLayoutPanel.SetColumnSpan(this._topLabel, 7);
			this._topLabel.Location = new System.Drawing.Point(15, 8);
			this._topLabel.Name = "_topLabel";
			this._topLabel.Size = new System.Drawing.Size(54, 13);
			this._topLabel.TabIndex = 117;
			// 
			// _fromSheetDateLabel
			// 
			this._fromSheetDateLabel.AutoSize = true;
			this._fromSheetDateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._fromSheetDateLabel.Location = new System.Drawing.Point(27, 105);
			this._fromSheetDateLabel.Name = "_fromSheetDateLabel";
			this._fromSheetDateLabel.Size = new System.Drawing.Size(119, 28);
			this._fromSheetDateLabel.TabIndex = 108;
			// 
			// _fromSheetDateControl
			// 
			this._fromSheetDateControl.DateButtons.Add(dateButton3);
			this._fromSheetDateControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._fromSheetDateControl.Location = new System.Drawing.Point(152, 108);
			this._fromSheetDateControl.Name = "_fromSheetDateControl";
			this._fromSheetDateControl.NonAutoSizeHeight = 21;
			this._fromSheetDateControl.NullDateLabel = "";
			this._fromSheetDateControl.Size = new System.Drawing.Size(140, 22);
			this._fromSheetDateControl.TabIndex = 6;
			this._fromSheetDateControl.Value = null;
			this._fromSheetDateControl.ValueChanged += new System.EventHandler(this._fromDateControl_ValueChanged);
			// 
			// _toSheetDateLabel
			// 
			this._toSheetDateLabel.AutoSize = true;
			this._toSheetDateLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			this._toSheetDateLabel.Location = new System.Drawing.Point(326, 105);
			this._toSheetDateLabel.Name = "_toSheetDateLabel";
			this._toSheetDateLabel.Size = new System.Drawing.Size(108, 28);
			this._toSheetDateLabel.TabIndex = 108;
			// 
			// _toSheetDateControl
			// 
			this._toSheetDateControl.DateButtons.Add(dateButton4);
			this._toSheetDateControl.Dock = System.Windows.Forms.DockStyle.Fill;
			this._toSheetDateControl.Location = new System.Drawing.Point(440, 108);
			this._toSheetDateControl.Name = "_toSheetDateControl";
			this._toSheetDateControl.NonAutoSizeHeight = 22;
			this._toSheetDateControl.NullDateLabel = "";
			this._toSheetDateControl.Size = new System.Drawing.Size(140, 22);
			this._toSheetDateControl.TabIndex = 8;
			this._toSheetDateControl.Value = null;
			this._toSheetDateControl.ValueChanged += new System.EventHandler(this._toDateControl_ValueChanged);
			// 
			// _clientCopyOverButton
			// 
			this._tableLayoutPanel.SetColumnSpan(this._clientCopyOverButton, 2);
			this._clientCopyOverButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this._clientCopyOverButton.Location = new System.Drawing.Point(298, 52);
			this._clientCopyOverButton.Name = "_clientCopyOverButton";
			this._clientCopyOverButton.Size = new System.Drawing.Size(22, 22);
			this._clientCopyOverButton.TabIndex = 1;
			this._clientCopyOverButton.Click += new System.EventHandler(this._clientCopyOverButton_Click);
			// 
			// _engagementCopyOverButton
			// 
			this._tableLayoutPanel.SetColumnSpan(this._engagementCopyOverButton, 2);
			this._engagementCopyOverButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this._engagementCopyOverButton.Location = new System.Drawing.Point(298, 80);
			this._engagementCopyOverButton.Name = "_engagementCopyOverButton";
			this._engagementCopyOverButton.Size = new System.Drawing.Size(22, 22);
			this._engagementCopyOverButton.TabIndex = 4;
			this._engagementCopyOverButton.Click += new System.EventHandler(this._engagementCopyOverButton_Click);
			// 
			// _sheetDateCopyOverButton
			// 
			this._tableLayoutPanel.SetColumnSpan(this._sheetDateCopyOverButton, 2);
			this._sheetDateCopyOverButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this._sheetDateCopyOverButton.Location = new System.Drawing.Point(298, 108);
			this._sheetDateCopyOverButton.Name = "_sheetDateCopyOverButton";
			this._sheetDateCopyOverButton.Size = new System.Drawing.Size(22, 22);
			this._sheetDateCopyOverButton.TabIndex = 7;
			this._sheetDateCopyOverButton.Click += new System.EventHandler(this._sheetDateCopyOverButton_Click);
			// 
			// _staffCopyOverButton
			// 
			this._tableLayoutPanel.SetColumnSpan(this._staffCopyOverButton, 2);
			this._staffCopyOverButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this._staffCopyOverButton.Location = new System.Drawing.Point(298, 136);
			this._staffCopyOverButton.Name = "_staffCopyOverButton";
			this._staffCopyOverButton.Size = new System.Drawing.Size(22, 22);
			this._staffCopyOverButton.TabIndex = 10;
			this._staffCopyOverButton.Click += new System.EventHandler(this._staffCopyOverButton_Click);
			// 
			// _projectCopyOverButton
			// 
			this._tableLayoutPanel.SetColumnSpan(this._projectCopyOverButton, 2);
			this._projectCopyOverButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this._projectCopyOverButton.Location = new System.Drawing.Point(298, 164);
			this._projectCopyOverButton.Name = "_projectCopyOverButton";
			this._projectCopyOverButton.Size = new System.Drawing.Size(22, 22);
			this._projectCopyOverButton.TabIndex = 13;
			this._projectCopyOverButton.Click += new System.EventHandler(this._projectCopyOverButton_Click);
			// 
			// _taskCopyOverButton
			// 
			this._tableLayoutPanel.SetColumnSpan(this._taskCopyOverButton, 2);
			this._taskCopyOverButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this._taskCopyOverButton.Location = new System.Drawing.Point(298, 192);
			this._taskCopyOverButton.Name = "_taskCopyOverButton";
			this._taskCopyOverButton.Size = new System.Drawing.Size(22, 22);
			this._taskCopyOverButton.TabIndex = 16;
			this._taskCopyOverButton.Click += new System.EventHandler(this._taskCopyOverButton_Click);
			// 
			// _activityCopyOverButton
			// 
			this._tableLayoutPanel.SetColumnSpan(this._activityCopyOverButton, 2);
			this._activityCopyOverButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this._activityCopyOverButton.Location = new System.Drawing.Point(298, 220);
			this._activityCopyOverButton.Name = "_activityCopyOverButton";
			this._activityCopyOverButton.Size = new System.Drawing.Size(22, 22);
			this._activityCopyOverButton.TabIndex = 19;
			this._activityCopyOverButton.Click += new System.EventHandler(this._activityCopyOverButton_Click);
			// 
			// _dateCopyOverButton
			// 
			this._tableLayoutPanel.SetColumnSpan(this._dateCopyOverButton, 2);
			this._dateCopyOverButton.Dock = System.Windows.Forms.DockStyle.Fill;
			this._dateCopyOverButton.Location = new System.Drawing.Point(298, 248);
			this._dateCopyOverButton.Name = "_dateCopyOverButton";
			this._dateCopyOverButton.Size = new System.Drawing.Size(22, 22);
			this._dateCopyOverButton.TabIndex = 22;
			this._dateCopyOverButton.Click += new System.EventHandler(this._dateCopyOverButton_Click);
			// 
			// WipTransferView
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._tableLayoutPanel);
			this.Name = "WipTransferView";
			this.Size = new System.Drawing.Size(597, 597);
			((System.ComponentModel.ISupportInitialize)(this._bindingSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._fromDateControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._toDateControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._toTaskSearchTextBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._fromTaskSearchTextBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._toProjectSearchTextBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._fromProjectSearchTextBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._toActivitySearchTextBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._toStaffSearchTextBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._fromActivitySearchTextBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._fromStaffSearchTextBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._toEngagementSearchTextBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._fromEngagementSearchTextBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._toClientSearchTextBox)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._fromClientSearchTextBox)).EndInit();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this._tableLayoutPanel.ResumeLayout(false);
			this._tableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._grid)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._fromSheetDateControl)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this._toSheetDateControl)).EndInit();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.BindingSource _bindingSource;
		private TelveTro.Common.Controls.CaptionHeaderLabel _toCriteriaHeaderLabel;
		private TelveTro.Common.Controls.CaptionHeaderLabel _fromCriteriaHeaderLabel;
		private TelveTro.Common.Controls.DropDownCalendar _fromDateControl;
		private TelveTro.Common.Controls.DropDownCalendar _toDateControl;
		private TelveTro.Common.Controls.CaptionLabel _toDateLabel;
		private TelveTro.Common.Controls.CaptionLabel _toActivityLabel;
		private TelveTro.Common.Controls.CaptionLabel _toTaskLabel;
		private TelveTro.Common.Controls.CaptionLabel _toStaffLabel;
		private TelveTro.Common.Controls.CaptionLabel _toProjectLabel;
		private TelveTro.Practice.Controls.Grid.TaskSearchTextBox _toTaskSearchTextBox;
		private TelveTro.Practice.Controls.Grid.TaskSearchTextBox _fromTaskSearchTextBox;
		private TelveTro.Practice.Controls.Grid.ProjectBandedSearchTextBox _toProjectSearchTextBox;
		private TelveTro.Practice.Controls.Grid.ProjectBandedSearchTextBox _fromProjectSearchTextBox;
		private TelveTro.Practice.Controls.Grid.ActivitySearchTextBox _toActivitySearchTextBox;
		private TelveTro.Practice.Controls.Grid.StaffSearchTextBox _toStaffSearchTextBox;
		private TelveTro.Common.Controls.CaptionLabel _fromProjectLabel;
		private TelveTro.Common.Controls.CaptionLabel _fromTaskLabel;
		private TelveTro.Common.Controls.CaptionLabel _fromDateLabel;
		private TelveTro.Practice.Controls.Grid.ActivitySearchTextBox _fromActivitySearchTextBox;
		private TelveTro.Common.Controls.CaptionLabel _fromActivityLabel;
		private TelveTro.Practice.Controls.Grid.StaffSearchTextBox _fromStaffSearchTextBox;
		private TelveTro.Common.Controls.CaptionLabel _fromStaffLabel;
		private TelveTro.Common.Controls.CaptionHeaderLabel _filterHeaderLabel;
		private TelveTro.Common.Controls.CaptionLabel _amountLabel;
		private TelveTro.Practice.Controls.EditMultipleAmountControl _editMultipleAmountControl;
		private TelveTro.Common.Controls.CaptionLabel _toEngagementLabel;
		private TelveTro.Common.Controls.CaptionLabel _fromEngagementLabel;
		private TelveTro.Practice.Controls.Grid.EngagementSearchTextBox _toEngagementSearchTextBox;
		private TelveTro.Practice.Controls.Grid.EngagementSearchTextBox _fromEngagementSearchTextBox;
		private TelveTro.Common.Controls.CaptionLabel _toClientLabel;
		private TelveTro.Common.Controls.CaptionLabel _fromClientLabel;
		private TelveTro.Practice.Controls.Grid.ClientSearchTextBox _toClientSearchTextBox;
		private TelveTro.Practice.Controls.Grid.ClientSearchTextBox _fromClientSearchTextBox;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.Button _selectAllButton;
		private System.Windows.Forms.Button _deselectAllButton;
		private TelveTro.Common.Controls.Filters.FilterSingleLine _filterSingleLine;
		private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
		private TelveTro.Practice.Controls.ResultLimitIndicatorPanel _resultLimitPanel;
		private TelveTro.Common.Controls.Grid.CommonAccessGrid _grid;
		private TelveTro.Common.Controls.CaptionLabel _selectedNumLabel;
		private TelveTro.Common.Controls.CaptionLabel _topLabel;
		private TelveTro.Common.Controls.CaptionLabel _fromSheetDateLabel;
		private TelveTro.Common.Controls.DropDownCalendar _fromSheetDateControl;
		private TelveTro.Common.Controls.CaptionLabel _toSheetDateLabel;
		private TelveTro.Common.Controls.DropDownCalendar _toSheetDateControl;
		private Infragistics.Win.Misc.UltraButton _clientCopyOverButton;
		private Infragistics.Win.Misc.UltraButton _engagementCopyOverButton;
		private Infragistics.Win.Misc.UltraButton _sheetDateCopyOverButton;
		private Infragistics.Win.Misc.UltraButton _staffCopyOverButton;
		private Infragistics.Win.Misc.UltraButton _projectCopyOverButton;
		private Infragistics.Win.Misc.UltraButton _taskCopyOverButton;
		private Infragistics.Win.Misc.UltraButton _activityCopyOverButton;
		private Infragistics.Win.Misc.UltraButton _dateCopyOverButton;
	}
}
