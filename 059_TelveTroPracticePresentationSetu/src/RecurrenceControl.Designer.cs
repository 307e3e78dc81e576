namespace TelveTro.Practice.Presentation.Setup
{
	public partial class RecurrenceControl
	{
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
			_fyeLabel2 = new Common.Controls.CaptionLabel();
			_fyeLabel = new Common.Controls.CaptionLabel();
			_annuallyMonthDropDownList2 = new Common.Controls.Grid.CommonDropDownList();
			_annuallyDayNumericUpDown = new Practice.Controls.NumericEditor();
			_annuallyMonthDropDownList1 = new Common.Controls.Grid.CommonDropDownList();
			_annuallyTypeDropDownList = new Common.Controls.Grid.CommonDropDownList();
			_annuallyPlaceDropDownList = new Common.Controls.Grid.CommonDropDownList();
			_ofMonthLabel = new Common.Controls.CaptionLabel();
			_annuallyDueTheRadioButton = new Common.Controls.CaptionUltraCheckEditor();
			_annuallyDueMonthRadioButton = new Common.Controls.CaptionUltraCheckEditor();
			_dailyPanel = new System.Windows.Forms.Panel();
			_dailyFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			_dueDailyLabel = new Common.Controls.CaptionLabel();
			_dailyNumericUpDown = new Practice.Controls.NumericEditor();
			_daysLabel = new Common.Controls.CaptionLabel();
			_monthlyFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			_monthlyDaysNumericUpDown = new Practice.Controls.NumericEditor();
			_ofEveryLabel1 = new Common.Controls.CaptionLabel();
			_monthlyMonthsNumericUpDown1 = new Practice.Controls.NumericEditor();
			_monthsLabel1 = new Common.Controls.CaptionLabel();
			_monthlyPanel = new System.Windows.Forms.TableLayoutPanel();
			_monthsLabel2 = new Common.Controls.CaptionLabel();
			_monthlyTypeDropDownList = new Common.Controls.Grid.CommonDropDownList();
			_monthlyMonthsNumericUpDown2 = new Practice.Controls.NumericEditor();
			_monthlyDueDayRadioButton = new Common.Controls.CaptionUltraCheckEditor();
			_ofEveryLabel2 = new Common.Controls.CaptionLabel();
			_monthlyPlaceDropDownList = new Common.Controls.Grid.CommonDropDownList();
			_monthDueTheRadioButton = new Common.Controls.CaptionUltraCheckEditor();
			_weeklyPanel = new System.Windows.Forms.TableLayoutPanel();
			_weeklyFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			_dueWeeklyLabel = new Common.Controls.CaptionLabel();
			_weeklyNumericUpDown = new Practice.Controls.NumericEditor();
			_weeksLabel1 = new Common.Controls.CaptionLabel();
			_saturdayUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			_fridayUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			_thursdayUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			_wednesdayUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			_tuesdayUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			_mondayUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			_sundayUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			_recursDropDownList = new Common.Controls.Grid.CommonDropDownList();
			_recursLabel = new Common.Controls.CaptionLabel();
			_recursPanel = new System.Windows.Forms.Panel();
			_semiMonthlyPanel = new System.Windows.Forms.Panel();
			_15thLastRadioButton = new Common.Controls.CaptionUltraCheckEditor();
			_1st15thRadioButton = new Common.Controls.CaptionUltraCheckEditor();
			_quarterlyPlaceDropDownList2 = new Common.Controls.Grid.CommonDropDownList();
			_quarterlyDueTheRadioButton = new Common.Controls.CaptionUltraCheckEditor();
			_quarterlyPlaceDropDownList3 = new Common.Controls.Grid.CommonDropDownList();
			_monthOfQuarterLabel1 = new Common.Controls.CaptionLabel();
			_quarterlyPlaceDropDownList1 = new Common.Controls.Grid.CommonDropDownList();
			_ofLabel1 = new Common.Controls.CaptionLabel();
			_quarterlyDayNumericUpDown = new Practice.Controls.NumericEditor();
			_quarterlyTypeDropDownList = new Common.Controls.Grid.CommonDropDownList();
			_monthOfQuarterLabel2 = new Common.Controls.CaptionLabel();
			_quarterlyDueDayRadioButton = new Common.Controls.CaptionUltraCheckEditor();
			_ofLabel2 = new Common.Controls.CaptionLabel();
			_periodicPanel = new System.Windows.Forms.Panel();
			_periodicGrid = new Common.Controls.Grid.CommonAccessGrid();
			_periodicContextMenu = new System.Windows.Forms.ContextMenu();
			_deleteMenuItem = new System.Windows.Forms.MenuItem();
			_customPanel = new System.Windows.Forms.Panel();
			_customRecurrenceUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			_recurTestUltraTextEditor = new Infragistics.Win.UltraWinEditors.UltraTextEditor();
			_toolTip = new System.Windows.Forms.ToolTip(components);
			_dueDateMustOccurOnWeekDaysUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			_dueDateBasedOnFiscalYearEndUltraCheckEditor = new Infragistics.Win.UltraWinEditors.UltraCheckEditor();
			_errorProvider = new Practice.Controls.PracticeErrorProvider();
			_patternTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			_quarterlyFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			_quarterlyPanel = new System.Windows.Forms.TableLayoutPanel();
			_annuallyFlowLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			_annuallyPanel = new System.Windows.Forms.TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(_annuallyMonthDropDownList2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_annuallyDayNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_annuallyMonthDropDownList1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_annuallyTypeDropDownList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_annuallyPlaceDropDownList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_annuallyDueTheRadioButton)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_annuallyDueMonthRadioButton)).BeginInit();
			_dailyPanel.SuspendLayout();
			_dailyFlowLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(_dailyNumericUpDown)).BeginInit();
			_monthlyFlowLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(_monthlyDaysNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_monthlyMonthsNumericUpDown1)).BeginInit();
			_monthlyPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(_monthlyTypeDropDownList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_monthlyMonthsNumericUpDown2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_monthlyDueDayRadioButton)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_monthlyPlaceDropDownList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_monthDueTheRadioButton)).BeginInit();
			_weeklyPanel.SuspendLayout();
			_weeklyFlowLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(_weeklyNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_saturdayUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_fridayUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_thursdayUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_wednesdayUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_tuesdayUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_mondayUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_sundayUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_recursDropDownList)).BeginInit();
			_semiMonthlyPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(_15thLastRadioButton)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_1st15thRadioButton)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_quarterlyPlaceDropDownList2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_quarterlyDueTheRadioButton)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_quarterlyPlaceDropDownList3)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_quarterlyPlaceDropDownList1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_quarterlyDayNumericUpDown)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_quarterlyTypeDropDownList)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_quarterlyDueDayRadioButton)).BeginInit();
			_periodicPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(_periodicGrid)).BeginInit();
			_customPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(_customRecurrenceUltraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_recurTestUltraTextEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_dueDateMustOccurOnWeekDaysUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_dueDateBasedOnFiscalYearEndUltraCheckEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(_errorProvider)).BeginInit();
			_patternTableLayoutPanel.SuspendLayout();
			_quarterlyFlowLayoutPanel.SuspendLayout();
			_quarterlyPanel.SuspendLayout();
			_annuallyFlowLayoutPanel.SuspendLayout();
			_annuallyPanel.SuspendLayout();
			SuspendLayout();
			// 
			// _fyeLabel2
			// 
			_fyeLabel2.AddColon = false;
			_fyeLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_fyeLabel2.AutoSize = true;
			_fyeLabel2.Location = new System.Drawing.Point(434, 48);
			_fyeLabel2.Name = "_fyeLabel2";
			_fyeLabel2.Size = new System.Drawing.Size(59, 28);
			_fyeLabel2.TabIndex = 9;
			// 
			// _fyeLabel
			// 
			_fyeLabel.AddColon = false;
			_fyeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_fyeLabel.AutoSize = true;
			_fyeLabel.Location = new System.Drawing.Point(89, 0);
			_fyeLabel.Name = "_fyeLabel";
			_fyeLabel.Size = new System.Drawing.Size(53, 28);
			_fyeLabel.TabIndex = 8;
			// 
			// _annuallyMonthDropDownList2
			// 
			_annuallyMonthDropDownList2.AllowShrinkingList = false;
			_annuallyMonthDropDownList2.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
			_annuallyMonthDropDownList2.Location = new System.Drawing.Point(348, 51);
			_annuallyMonthDropDownList2.Name = "_annuallyMonthDropDownList2";
			_annuallyMonthDropDownList2.Size = new System.Drawing.Size(80, 22);
			_annuallyMonthDropDownList2.TabIndex = 7;
			// 
			// _annuallyDayNumericUpDown
			// 
			_annuallyDayNumericUpDown.Location = new System.Drawing.Point(148, 3);
			_annuallyDayNumericUpDown.MaskInput = "nn";
			_annuallyDayNumericUpDown.MaxValue = new decimal(new int[] {
            31,
            0,
            0,
            0});
			_annuallyDayNumericUpDown.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
			_annuallyDayNumericUpDown.Name = "_annuallyDayNumericUpDown";
			_annuallyDayNumericUpDown.PromptChar = ' ';
			_annuallyDayNumericUpDown.Size = new System.Drawing.Size(40, 21);
			_annuallyDayNumericUpDown.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
			_annuallyDayNumericUpDown.SpinWrap = true;
			_annuallyDayNumericUpDown.TabIndex = 2;
			_annuallyDayNumericUpDown.Value = 31;
			// 
			// _annuallyMonthDropDownList1
			// 
			_annuallyMonthDropDownList1.AllowShrinkingList = false;
			_annuallyMonthDropDownList1.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
			_annuallyMonthDropDownList1.Location = new System.Drawing.Point(3, 3);
			_annuallyMonthDropDownList1.Name = "_annuallyMonthDropDownList1";
			_annuallyMonthDropDownList1.Size = new System.Drawing.Size(80, 22);
			_annuallyMonthDropDownList1.TabIndex = 1;
			// 
			// _annuallyTypeDropDownList
			// 
			_annuallyTypeDropDownList.AllowShrinkingList = false;
			_annuallyTypeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
			_annuallyTypeDropDownList.Location = new System.Drawing.Point(162, 51);
			_annuallyTypeDropDownList.Name = "_annuallyTypeDropDownList";
			_annuallyTypeDropDownList.Size = new System.Drawing.Size(96, 22);
			_annuallyTypeDropDownList.TabIndex = 5;
			// 
			// _annuallyPlaceDropDownList
			// 
			_annuallyPlaceDropDownList.AllowShrinkingList = false;
			_annuallyPlaceDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
			_annuallyPlaceDropDownList.Location = new System.Drawing.Point(76, 51);
			_annuallyPlaceDropDownList.Name = "_annuallyPlaceDropDownList";
			_annuallyPlaceDropDownList.Size = new System.Drawing.Size(80, 22);
			_annuallyPlaceDropDownList.TabIndex = 4;
			// 
			// _ofMonthLabel
			// 
			_ofMonthLabel.AddColon = false;
			_ofMonthLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_ofMonthLabel.AutoSize = true;
			_ofMonthLabel.Location = new System.Drawing.Point(264, 48);
			_ofMonthLabel.Name = "_ofMonthLabel";
			_ofMonthLabel.Size = new System.Drawing.Size(78, 28);
			_ofMonthLabel.TabIndex = 6;
			// 
			// _annuallyDueTheRadioButton
			// 
			_annuallyDueTheRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_annuallyDueTheRadioButton.AutoSize = true;
			_annuallyDueTheRadioButton.Location = new System.Drawing.Point(0, 48);
			_annuallyDueTheRadioButton.Margin = new System.Windows.Forms.Padding(0);
			_annuallyDueTheRadioButton.Name = "_annuallyDueTheRadioButton";
			_annuallyDueTheRadioButton.Size = new System.Drawing.Size(73, 28);
			_annuallyDueTheRadioButton.TabIndex = 3;
			_annuallyDueTheRadioButton.Text = "DueThe";
			_annuallyDueTheRadioButton.CheckedChanged += new System.EventHandler(AnnuallyRadioButton_CheckedChanged);
			// 
			// _annuallyDueMonthRadioButton
			// 
			_annuallyDueMonthRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_annuallyDueMonthRadioButton.AutoSize = true;
			_annuallyDueMonthRadioButton.Checked = true;
			_annuallyDueMonthRadioButton.CheckState = System.Windows.Forms.CheckState.Checked;
			_annuallyDueMonthRadioButton.Location = new System.Drawing.Point(0, 12);
			_annuallyDueMonthRadioButton.Margin = new System.Windows.Forms.Padding(0);
			_annuallyDueMonthRadioButton.Name = "_annuallyDueMonthRadioButton";
			_annuallyDueMonthRadioButton.Size = new System.Drawing.Size(73, 28);
			_annuallyDueMonthRadioButton.TabIndex = 0;
			_annuallyDueMonthRadioButton.Text = "DueMonth";
			_annuallyDueMonthRadioButton.CheckedChanged += new System.EventHandler(AnnuallyRadioButton_CheckedChanged);
			// 
			// _dailyPanel
			// 
			_dailyPanel.Controls.Add(_dailyFlowLayoutPanel);
			_dailyPanel.Location = new System.Drawing.Point(16, 120);
			_dailyPanel.Name = "_dailyPanel";
			_dailyPanel.Size = new System.Drawing.Size(472, 88);
			_dailyPanel.TabIndex = 4;
			_dailyPanel.Visible = false;
			// 
			// _dailyFlowLayoutPanel
			// 
			_dailyFlowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_dailyFlowLayoutPanel.Controls.Add(_dueDailyLabel);
			_dailyFlowLayoutPanel.Controls.Add(_dailyNumericUpDown);
			_dailyFlowLayoutPanel.Controls.Add(_daysLabel);
			_dailyFlowLayoutPanel.Location = new System.Drawing.Point(0, 13);
			_dailyFlowLayoutPanel.Name = "_dailyFlowLayoutPanel";
			_dailyFlowLayoutPanel.Size = new System.Drawing.Size(472, 27);
			_dailyFlowLayoutPanel.TabIndex = 4;
			_dailyFlowLayoutPanel.WrapContents = false;
			// 
			// _dueDailyLabel
			// 
			_dueDailyLabel.AddColon = false;
			_dueDailyLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_dueDailyLabel.AutoSize = true;
			_dueDailyLabel.Location = new System.Drawing.Point(0, 0);
			_dueDailyLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
			_dueDailyLabel.Name = "_dueDailyLabel";
			_dueDailyLabel.Size = new System.Drawing.Size(80, 27);
			_dueDailyLabel.TabIndex = 0;
			// 
			// _dailyNumericUpDown
			// 
			_dailyNumericUpDown.Location = new System.Drawing.Point(86, 3);
			_dailyNumericUpDown.MaskInput = "nn";
			_dailyNumericUpDown.MaxValue = new decimal(new int[] {
            999,
            0,
            0,
            0});
			_dailyNumericUpDown.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
			_dailyNumericUpDown.Name = "_dailyNumericUpDown";
			_dailyNumericUpDown.PromptChar = ' ';
			_dailyNumericUpDown.Size = new System.Drawing.Size(40, 21);
			_dailyNumericUpDown.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
			_dailyNumericUpDown.SpinWrap = true;
			_dailyNumericUpDown.TabIndex = 1;
			_dailyNumericUpDown.Value = 1;
			// 
			// _daysLabel
			// 
			_daysLabel.AddColon = false;
			_daysLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_daysLabel.AutoSize = true;
			_daysLabel.Location = new System.Drawing.Point(132, 0);
			_daysLabel.Name = "_daysLabel";
			_daysLabel.Size = new System.Drawing.Size(61, 27);
			_daysLabel.TabIndex = 2;
			// 
			// _monthlyFlowLayoutPanel
			// 
			_monthlyFlowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			_monthlyFlowLayoutPanel.AutoSize = true;
			_monthlyFlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			_monthlyPanel.SetColumnSpan(_monthlyFlowLayoutPanel, 6);
			_monthlyFlowLayoutPanel.Controls.Add(_monthlyDaysNumericUpDown);
			_monthlyFlowLayoutPanel.Controls.Add(_ofEveryLabel1);
			_monthlyFlowLayoutPanel.Controls.Add(_monthlyMonthsNumericUpDown1);
			_monthlyFlowLayoutPanel.Controls.Add(_monthsLabel1);
			_monthlyFlowLayoutPanel.Location = new System.Drawing.Point(62, 12);
			_monthlyFlowLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			_monthlyFlowLayoutPanel.Name = "_monthlyFlowLayoutPanel";
			_monthlyFlowLayoutPanel.Size = new System.Drawing.Size(264, 28);
			_monthlyFlowLayoutPanel.TabIndex = 12;
			_monthlyFlowLayoutPanel.WrapContents = false;
			// 
			// _monthlyDaysNumericUpDown
			// 
			_monthlyDaysNumericUpDown.Location = new System.Drawing.Point(3, 3);
			_monthlyDaysNumericUpDown.MaskInput = "nn";
			_monthlyDaysNumericUpDown.MaxValue = new decimal(new int[] {
            31,
            0,
            0,
            0});
			_monthlyDaysNumericUpDown.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
			_monthlyDaysNumericUpDown.Name = "_monthlyDaysNumericUpDown";
			_monthlyDaysNumericUpDown.PromptChar = ' ';
			_monthlyDaysNumericUpDown.Size = new System.Drawing.Size(40, 21);
			_monthlyDaysNumericUpDown.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
			_monthlyDaysNumericUpDown.SpinWrap = true;
			_monthlyDaysNumericUpDown.TabIndex = 1;
			_monthlyDaysNumericUpDown.Value = 31;
			// 
			// _ofEveryLabel1
			// 
			_ofEveryLabel1.AddColon = false;
			_ofEveryLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_ofEveryLabel1.AutoSize = true;
			_ofEveryLabel1.Location = new System.Drawing.Point(49, 0);
			_ofEveryLabel1.Name = "_ofEveryLabel1";
			_ofEveryLabel1.Size = new System.Drawing.Size(81, 27);
			_ofEveryLabel1.TabIndex = 2;
			// 
			// _monthlyMonthsNumericUpDown1
			// 
			_monthlyMonthsNumericUpDown1.Location = new System.Drawing.Point(136, 3);
			_monthlyMonthsNumericUpDown1.MaskInput = "nn";
			_monthlyMonthsNumericUpDown1.MaxValue = new decimal(new int[] {
            12,
            0,
            0,
            0});
			_monthlyMonthsNumericUpDown1.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
			_monthlyMonthsNumericUpDown1.Name = "_monthlyMonthsNumericUpDown1";
			_monthlyMonthsNumericUpDown1.PromptChar = ' ';
			_monthlyMonthsNumericUpDown1.Size = new System.Drawing.Size(40, 21);
			_monthlyMonthsNumericUpDown1.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
			_monthlyMonthsNumericUpDown1.SpinWrap = true;
			_monthlyMonthsNumericUpDown1.TabIndex = 3;
			_monthlyMonthsNumericUpDown1.Value = 1;
			// 
			// _monthsLabel1
			// 
			_monthsLabel1.AddColon = false;
			_monthsLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_monthsLabel1.AutoSize = true;
			_monthsLabel1.Location = new System.Drawing.Point(182, 0);
			_monthsLabel1.Name = "_monthsLabel1";
			_monthsLabel1.Size = new System.Drawing.Size(79, 27);
			_monthsLabel1.TabIndex = 4;
			// 
			// _monthlyPanel
			// 
			_monthlyPanel.AutoSize = true;
			_monthlyPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			_monthlyPanel.ColumnCount = 7;
			_monthlyPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_monthlyPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_monthlyPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_monthlyPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_monthlyPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_monthlyPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_monthlyPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			_monthlyPanel.Controls.Add(_monthlyFlowLayoutPanel, 1, 1);
			_monthlyPanel.Controls.Add(_monthsLabel2, 5, 3);
			_monthlyPanel.Controls.Add(_monthlyTypeDropDownList, 2, 3);
			_monthlyPanel.Controls.Add(_monthlyMonthsNumericUpDown2, 4, 3);
			_monthlyPanel.Controls.Add(_monthlyDueDayRadioButton, 0, 1);
			_monthlyPanel.Controls.Add(_ofEveryLabel2, 3, 3);
			_monthlyPanel.Controls.Add(_monthlyPlaceDropDownList, 1, 3);
			_monthlyPanel.Controls.Add(_monthDueTheRadioButton, 0, 3);
			_monthlyPanel.Location = new System.Drawing.Point(16, 408);
			_monthlyPanel.Margin = new System.Windows.Forms.Padding(0);
			_monthlyPanel.Name = "_monthlyPanel";
			_monthlyPanel.RowCount = 5;
			_monthlyPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 12F));
			_monthlyPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			_monthlyPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			_monthlyPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			_monthlyPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 12F));
			_monthlyPanel.Size = new System.Drawing.Size(460, 88);
			_monthlyPanel.TabIndex = 7;
			_monthlyPanel.Visible = false;
			// 
			// _monthsLabel2
			// 
			_monthsLabel2.AddColon = false;
			_monthsLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_monthsLabel2.AutoSize = true;
			_monthsLabel2.Location = new System.Drawing.Point(378, 48);
			_monthsLabel2.Name = "_monthsLabel2";
			_monthsLabel2.Size = new System.Drawing.Size(79, 28);
			_monthsLabel2.TabIndex = 10;
			// 
			// _monthlyTypeDropDownList
			// 
			_monthlyTypeDropDownList.AllowShrinkingList = false;
			_monthlyTypeDropDownList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_monthlyTypeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
			_monthlyTypeDropDownList.Location = new System.Drawing.Point(143, 51);
			_monthlyTypeDropDownList.Name = "_monthlyTypeDropDownList";
			_monthlyTypeDropDownList.Size = new System.Drawing.Size(96, 22);
			_monthlyTypeDropDownList.TabIndex = 7;
			// 
			// _monthlyMonthsNumericUpDown2
			// 
			_monthlyMonthsNumericUpDown2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_monthlyMonthsNumericUpDown2.Location = new System.Drawing.Point(332, 51);
			_monthlyMonthsNumericUpDown2.MaskInput = "nn";
			_monthlyMonthsNumericUpDown2.MaxValue = new decimal(new int[] {
            12,
            0,
            0,
            0});
			_monthlyMonthsNumericUpDown2.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
			_monthlyMonthsNumericUpDown2.Name = "_monthlyMonthsNumericUpDown2";
			_monthlyMonthsNumericUpDown2.PromptChar = ' ';
			_monthlyMonthsNumericUpDown2.Size = new System.Drawing.Size(40, 21);
			_monthlyMonthsNumericUpDown2.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
			_monthlyMonthsNumericUpDown2.SpinWrap = true;
			_monthlyMonthsNumericUpDown2.TabIndex = 9;
			_monthlyMonthsNumericUpDown2.Value = 1;
			// 
			// _monthlyDueDayRadioButton
			// 
			_monthlyDueDayRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_monthlyDueDayRadioButton.AutoSize = true;
			_monthlyDueDayRadioButton.Checked = true;
			_monthlyDueDayRadioButton.CheckState = System.Windows.Forms.CheckState.Checked;
			_monthlyDueDayRadioButton.Location = new System.Drawing.Point(0, 12);
			_monthlyDueDayRadioButton.Margin = new System.Windows.Forms.Padding(0);
			_monthlyDueDayRadioButton.Name = "_monthlyDueDayRadioButton";
			_monthlyDueDayRadioButton.Size = new System.Drawing.Size(62, 28);
			_monthlyDueDayRadioButton.TabIndex = 0;
			_monthlyDueDayRadioButton.Text = "DueDay";
			_monthlyDueDayRadioButton.CheckedChanged += new System.EventHandler(MonthlyRadioButton_CheckedChanged);
			// 
			// _ofEveryLabel2
			// 
			_ofEveryLabel2.AddColon = false;
			_ofEveryLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_ofEveryLabel2.AutoSize = true;
			_ofEveryLabel2.Location = new System.Drawing.Point(245, 48);
			_ofEveryLabel2.Name = "_ofEveryLabel2";
			_ofEveryLabel2.Size = new System.Drawing.Size(81, 28);
			_ofEveryLabel2.TabIndex = 8;
			// 
			// _monthlyPlaceDropDownList
			// 
			_monthlyPlaceDropDownList.AllowShrinkingList = false;
			_monthlyPlaceDropDownList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_monthlyPlaceDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
			_monthlyPlaceDropDownList.Location = new System.Drawing.Point(65, 51);
			_monthlyPlaceDropDownList.Name = "_monthlyPlaceDropDownList";
			_monthlyPlaceDropDownList.Size = new System.Drawing.Size(72, 22);
			_monthlyPlaceDropDownList.TabIndex = 6;
			// 
			// _monthDueTheRadioButton
			// 
			_monthDueTheRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_monthDueTheRadioButton.AutoSize = true;
			_monthDueTheRadioButton.Location = new System.Drawing.Point(0, 48);
			_monthDueTheRadioButton.Margin = new System.Windows.Forms.Padding(0);
			_monthDueTheRadioButton.Name = "_monthDueTheRadioButton";
			_monthDueTheRadioButton.Size = new System.Drawing.Size(62, 28);
			_monthDueTheRadioButton.TabIndex = 5;
			_monthDueTheRadioButton.Text = "DueThe";
			_monthDueTheRadioButton.CheckedChanged += new System.EventHandler(MonthlyRadioButton_CheckedChanged);
			// 
			// _weeklyPanel
			// 
			_weeklyPanel.AutoSize = true;
			_weeklyPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			_weeklyPanel.ColumnCount = 5;
			_weeklyPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_weeklyPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_weeklyPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_weeklyPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_weeklyPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			_weeklyPanel.Controls.Add(_weeklyFlowLayoutPanel, 0, 1);
			_weeklyPanel.Controls.Add(_saturdayUltraCheckEditor, 2, 3);
			_weeklyPanel.Controls.Add(_fridayUltraCheckEditor, 1, 3);
			_weeklyPanel.Controls.Add(_thursdayUltraCheckEditor, 0, 3);
			_weeklyPanel.Controls.Add(_wednesdayUltraCheckEditor, 3, 2);
			_weeklyPanel.Controls.Add(_tuesdayUltraCheckEditor, 2, 2);
			_weeklyPanel.Controls.Add(_mondayUltraCheckEditor, 1, 2);
			_weeklyPanel.Controls.Add(_sundayUltraCheckEditor, 0, 2);
			_weeklyPanel.Location = new System.Drawing.Point(16, 216);
			_weeklyPanel.Margin = new System.Windows.Forms.Padding(0);
			_weeklyPanel.Name = "_weeklyPanel";
			_weeklyPanel.RowCount = 5;
			_weeklyPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 2F));
			_weeklyPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			_weeklyPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			_weeklyPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			_weeklyPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 2F));
			_weeklyPanel.Size = new System.Drawing.Size(221, 88);
			_weeklyPanel.TabIndex = 5;
			_weeklyPanel.Visible = false;
			// 
			// _weeklyFlowLayoutPanel
			// 
			_weeklyFlowLayoutPanel.AutoSize = true;
			_weeklyFlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			_weeklyPanel.SetColumnSpan(_weeklyFlowLayoutPanel, 5);
			_weeklyFlowLayoutPanel.Controls.Add(_dueWeeklyLabel);
			_weeklyFlowLayoutPanel.Controls.Add(_weeklyNumericUpDown);
			_weeklyFlowLayoutPanel.Controls.Add(_weeksLabel1);
			_weeklyFlowLayoutPanel.Location = new System.Drawing.Point(0, 2);
			_weeklyFlowLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			_weeklyFlowLayoutPanel.Name = "_weeklyFlowLayoutPanel";
			_weeklyFlowLayoutPanel.Size = new System.Drawing.Size(221, 27);
			_weeklyFlowLayoutPanel.TabIndex = 11;
			_weeklyFlowLayoutPanel.WrapContents = false;
			// 
			// _dueWeeklyLabel
			// 
			_dueWeeklyLabel.AddColon = false;
			_dueWeeklyLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_dueWeeklyLabel.AutoSize = true;
			_dueWeeklyLabel.Location = new System.Drawing.Point(0, 0);
			_dueWeeklyLabel.Margin = new System.Windows.Forms.Padding(0);
			_dueWeeklyLabel.Name = "_dueWeeklyLabel";
			_dueWeeklyLabel.Size = new System.Drawing.Size(93, 27);
			_dueWeeklyLabel.TabIndex = 0;
			// 
			// _weeklyNumericUpDown
			// 
			_weeklyNumericUpDown.Location = new System.Drawing.Point(96, 3);
			_weeklyNumericUpDown.MaskInput = "nn";
			_weeklyNumericUpDown.MaxValue = new decimal(new int[] {
            53,
            0,
            0,
            0});
			_weeklyNumericUpDown.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
			_weeklyNumericUpDown.Name = "_weeklyNumericUpDown";
			_weeklyNumericUpDown.PromptChar = ' ';
			_weeklyNumericUpDown.Size = new System.Drawing.Size(40, 21);
			_weeklyNumericUpDown.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
			_weeklyNumericUpDown.SpinWrap = true;
			_weeklyNumericUpDown.TabIndex = 1;
			_weeklyNumericUpDown.Value = 1;
			// 
			// _weeksLabel1
			// 
			_weeksLabel1.AddColon = false;
			_weeksLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_weeksLabel1.AutoSize = true;
			_weeksLabel1.Location = new System.Drawing.Point(142, 0);
			_weeksLabel1.Name = "_weeksLabel1";
			_weeksLabel1.Size = new System.Drawing.Size(76, 27);
			_weeksLabel1.TabIndex = 2;
			// 
			// _saturdayUltraCheckEditor
			// 
			_saturdayUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_saturdayUltraCheckEditor.AutoSize = true;
			_saturdayUltraCheckEditor.Location = new System.Drawing.Point(40, 61);
			_saturdayUltraCheckEditor.Name = "_saturdayUltraCheckEditor";
			_saturdayUltraCheckEditor.Size = new System.Drawing.Size(14, 22);
			_saturdayUltraCheckEditor.TabIndex = 10;
			// 
			// _fridayUltraCheckEditor
			// 
			_fridayUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_fridayUltraCheckEditor.AutoSize = true;
			_fridayUltraCheckEditor.Location = new System.Drawing.Point(20, 61);
			_fridayUltraCheckEditor.Name = "_fridayUltraCheckEditor";
			_fridayUltraCheckEditor.Size = new System.Drawing.Size(14, 22);
			_fridayUltraCheckEditor.TabIndex = 9;
			// 
			// _thursdayUltraCheckEditor
			// 
			_thursdayUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_thursdayUltraCheckEditor.AutoSize = true;
			_thursdayUltraCheckEditor.Location = new System.Drawing.Point(0, 61);
			_thursdayUltraCheckEditor.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			_thursdayUltraCheckEditor.Name = "_thursdayUltraCheckEditor";
			_thursdayUltraCheckEditor.Size = new System.Drawing.Size(14, 22);
			_thursdayUltraCheckEditor.TabIndex = 8;
			// 
			// _wednesdayUltraCheckEditor
			// 
			_wednesdayUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_wednesdayUltraCheckEditor.AutoSize = true;
			_wednesdayUltraCheckEditor.Location = new System.Drawing.Point(60, 33);
			_wednesdayUltraCheckEditor.Name = "_wednesdayUltraCheckEditor";
			_wednesdayUltraCheckEditor.Size = new System.Drawing.Size(14, 22);
			_wednesdayUltraCheckEditor.TabIndex = 7;
			// 
			// _tuesdayUltraCheckEditor
			// 
			_tuesdayUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_tuesdayUltraCheckEditor.AutoSize = true;
			_tuesdayUltraCheckEditor.Location = new System.Drawing.Point(40, 33);
			_tuesdayUltraCheckEditor.Name = "_tuesdayUltraCheckEditor";
			_tuesdayUltraCheckEditor.Size = new System.Drawing.Size(14, 22);
			_tuesdayUltraCheckEditor.TabIndex = 6;
			// 
			// _mondayUltraCheckEditor
			// 
			_mondayUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_mondayUltraCheckEditor.AutoSize = true;
			_mondayUltraCheckEditor.Location = new System.Drawing.Point(20, 33);
			_mondayUltraCheckEditor.Name = "_mondayUltraCheckEditor";
			_mondayUltraCheckEditor.Size = new System.Drawing.Size(14, 22);
			_mondayUltraCheckEditor.TabIndex = 5;
			// 
			// _sundayUltraCheckEditor
			// 
			_sundayUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_sundayUltraCheckEditor.AutoSize = true;
			_sundayUltraCheckEditor.Location = new System.Drawing.Point(0, 33);
			_sundayUltraCheckEditor.Margin = new System.Windows.Forms.Padding(0, 3, 3, 3);
			_sundayUltraCheckEditor.Name = "_sundayUltraCheckEditor";
			_sundayUltraCheckEditor.Size = new System.Drawing.Size(14, 22);
			_sundayUltraCheckEditor.TabIndex = 4;
			// 
			// _recursDropDownList
			// 
			_recursDropDownList.AllowShrinkingList = false;
			_recursDropDownList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_recursDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
			_recursDropDownList.Location = new System.Drawing.Point(87, 0);
			_recursDropDownList.Margin = new System.Windows.Forms.Padding(0);
			_recursDropDownList.Name = "_recursDropDownList";
			_recursDropDownList.Size = new System.Drawing.Size(88, 22);
			_recursDropDownList.TabIndex = 1;
			// 
			// _recursLabel
			// 
			_recursLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_recursLabel.AutoSize = true;
			_recursLabel.Location = new System.Drawing.Point(16, 0);
			_recursLabel.Margin = new System.Windows.Forms.Padding(0, 0, 3, 0);
			_recursLabel.Name = "_recursLabel";
			_recursLabel.Size = new System.Drawing.Size(68, 22);
			_recursLabel.TabIndex = 0;
			// 
			// _recursPanel
			// 
			_recursPanel.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			_recursPanel.Location = new System.Drawing.Point(16, 24);
			_recursPanel.Margin = new System.Windows.Forms.Padding(0);
			_recursPanel.Name = "_recursPanel";
			_recursPanel.Size = new System.Drawing.Size(1024, 88);
			_recursPanel.TabIndex = 3;
			// 
			// _semiMonthlyPanel
			// 
			_semiMonthlyPanel.Controls.Add(_15thLastRadioButton);
			_semiMonthlyPanel.Controls.Add(_1st15thRadioButton);
			_semiMonthlyPanel.Location = new System.Drawing.Point(16, 312);
			_semiMonthlyPanel.Name = "_semiMonthlyPanel";
			_semiMonthlyPanel.Size = new System.Drawing.Size(472, 88);
			_semiMonthlyPanel.TabIndex = 6;
			_semiMonthlyPanel.Visible = false;
			// 
			// _15thLastRadioButton
			// 
			appearance1.TextVAlignAsString = "Middle";
			_15thLastRadioButton.Appearance = appearance1;
			_15thLastRadioButton.AutoSize = true;
			_15thLastRadioButton.Location = new System.Drawing.Point(0, 40);
			_15thLastRadioButton.Name = "_15thLastRadioButton";
			_15thLastRadioButton.Size = new System.Drawing.Size(133, 17);
			_15thLastRadioButton.TabIndex = 1;
			_15thLastRadioButton.CheckedChanged += new System.EventHandler(SemiMonthlyRadioButton_CheckedChanged);
			// 
			// _1st15thRadioButton
			// 
			appearance2.TextVAlignAsString = "Middle";
			_1st15thRadioButton.Appearance = appearance2;
			_1st15thRadioButton.AutoSize = true;
			_1st15thRadioButton.Checked = true;
			_1st15thRadioButton.CheckState = System.Windows.Forms.CheckState.Checked;
			_1st15thRadioButton.Location = new System.Drawing.Point(0, 16);
			_1st15thRadioButton.Name = "_1st15thRadioButton";
			_1st15thRadioButton.Size = new System.Drawing.Size(127, 17);
			_1st15thRadioButton.TabIndex = 0;
			_1st15thRadioButton.CheckedChanged += new System.EventHandler(SemiMonthlyRadioButton_CheckedChanged);
			// 
			// _quarterlyPlaceDropDownList2
			// 
			_quarterlyPlaceDropDownList2.AllowShrinkingList = false;
			_quarterlyPlaceDropDownList2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_quarterlyPlaceDropDownList2.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
			_quarterlyPlaceDropDownList2.Location = new System.Drawing.Point(65, 51);
			_quarterlyPlaceDropDownList2.Name = "_quarterlyPlaceDropDownList2";
			_quarterlyPlaceDropDownList2.Size = new System.Drawing.Size(72, 22);
			_quarterlyPlaceDropDownList2.TabIndex = 6;
			// 
			// _quarterlyDueTheRadioButton
			// 
			_quarterlyDueTheRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_quarterlyDueTheRadioButton.AutoSize = true;
			_quarterlyDueTheRadioButton.Location = new System.Drawing.Point(0, 48);
			_quarterlyDueTheRadioButton.Margin = new System.Windows.Forms.Padding(0);
			_quarterlyDueTheRadioButton.Name = "_quarterlyDueTheRadioButton";
			_quarterlyDueTheRadioButton.Size = new System.Drawing.Size(62, 28);
			_quarterlyDueTheRadioButton.TabIndex = 5;
			_quarterlyDueTheRadioButton.Text = "DueThe";
			_quarterlyDueTheRadioButton.CheckedChanged += new System.EventHandler(QuarterlyRadioButton_CheckedChanged);
			// 
			// _quarterlyPlaceDropDownList3
			// 
			_quarterlyPlaceDropDownList3.AllowShrinkingList = false;
			_quarterlyPlaceDropDownList3.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
			_quarterlyPlaceDropDownList3.Location = new System.Drawing.Point(305, 51);
			_quarterlyPlaceDropDownList3.Name = "_quarterlyPlaceDropDownList3";
			_quarterlyPlaceDropDownList3.Size = new System.Drawing.Size(80, 22);
			_quarterlyPlaceDropDownList3.TabIndex = 9;
			// 
			// _monthOfQuarterLabel1
			// 
			_monthOfQuarterLabel1.AddColon = false;
			_monthOfQuarterLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_monthOfQuarterLabel1.AutoSize = true;
			_monthOfQuarterLabel1.Location = new System.Drawing.Point(195, 0);
			_monthOfQuarterLabel1.Name = "_monthOfQuarterLabel1";
			_monthOfQuarterLabel1.Size = new System.Drawing.Size(120, 28);
			_monthOfQuarterLabel1.TabIndex = 4;
			// 
			// _quarterlyPlaceDropDownList1
			// 
			_quarterlyPlaceDropDownList1.AllowShrinkingList = false;
			_quarterlyPlaceDropDownList1.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
			_quarterlyPlaceDropDownList1.Location = new System.Drawing.Point(109, 3);
			_quarterlyPlaceDropDownList1.Name = "_quarterlyPlaceDropDownList1";
			_quarterlyPlaceDropDownList1.Size = new System.Drawing.Size(80, 22);
			_quarterlyPlaceDropDownList1.TabIndex = 3;
			// 
			// _ofLabel1
			// 
			_ofLabel1.AddColon = false;
			_ofLabel1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_ofLabel1.AutoSize = true;
			_ofLabel1.Location = new System.Drawing.Point(49, 0);
			_ofLabel1.Name = "_ofLabel1";
			_ofLabel1.Size = new System.Drawing.Size(54, 28);
			_ofLabel1.TabIndex = 2;
			// 
			// _quarterlyDayNumericUpDown
			// 
			_quarterlyDayNumericUpDown.Location = new System.Drawing.Point(3, 3);
			_quarterlyDayNumericUpDown.MaskInput = "nn";
			_quarterlyDayNumericUpDown.MaxValue = new decimal(new int[] {
            31,
            0,
            0,
            0});
			_quarterlyDayNumericUpDown.MinValue = new decimal(new int[] {
            1,
            0,
            0,
            0});
			_quarterlyDayNumericUpDown.Name = "_quarterlyDayNumericUpDown";
			_quarterlyDayNumericUpDown.PromptChar = ' ';
			_quarterlyDayNumericUpDown.Size = new System.Drawing.Size(40, 21);
			_quarterlyDayNumericUpDown.SpinButtonDisplayStyle = Infragistics.Win.ButtonDisplayStyle.OnMouseEnter;
			_quarterlyDayNumericUpDown.SpinWrap = true;
			_quarterlyDayNumericUpDown.TabIndex = 1;
			_quarterlyDayNumericUpDown.Value = 1;
			// 
			// _quarterlyTypeDropDownList
			// 
			_quarterlyTypeDropDownList.AllowShrinkingList = false;
			_quarterlyTypeDropDownList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_quarterlyTypeDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Suggest;
			_quarterlyTypeDropDownList.Location = new System.Drawing.Point(143, 51);
			_quarterlyTypeDropDownList.Name = "_quarterlyTypeDropDownList";
			_quarterlyTypeDropDownList.Size = new System.Drawing.Size(96, 22);
			_quarterlyTypeDropDownList.TabIndex = 7;
			// 
			// _monthOfQuarterLabel2
			// 
			_monthOfQuarterLabel2.AddColon = false;
			_monthOfQuarterLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_monthOfQuarterLabel2.AutoSize = true;
			_monthOfQuarterLabel2.Location = new System.Drawing.Point(391, 48);
			_monthOfQuarterLabel2.Name = "_monthOfQuarterLabel2";
			_monthOfQuarterLabel2.Size = new System.Drawing.Size(120, 28);
			_monthOfQuarterLabel2.TabIndex = 10;
			// 
			// _quarterlyDueDayRadioButton
			// 
			_quarterlyDueDayRadioButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_quarterlyDueDayRadioButton.AutoSize = true;
			_quarterlyDueDayRadioButton.Checked = true;
			_quarterlyDueDayRadioButton.CheckState = System.Windows.Forms.CheckState.Checked;
			_quarterlyDueDayRadioButton.Location = new System.Drawing.Point(0, 12);
			_quarterlyDueDayRadioButton.Margin = new System.Windows.Forms.Padding(0);
			_quarterlyDueDayRadioButton.Name = "_quarterlyDueDayRadioButton";
			_quarterlyDueDayRadioButton.Size = new System.Drawing.Size(62, 28);
			_quarterlyDueDayRadioButton.TabIndex = 0;
			_quarterlyDueDayRadioButton.Text = "DueDay";
			_quarterlyDueDayRadioButton.CheckedChanged += new System.EventHandler(QuarterlyRadioButton_CheckedChanged);
			// 
			// _ofLabel2
			// 
			_ofLabel2.AddColon = false;
			_ofLabel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			_ofLabel2.AutoSize = true;
			_ofLabel2.Location = new System.Drawing.Point(245, 48);
			_ofLabel2.Name = "_ofLabel2";
			_ofLabel2.Size = new System.Drawing.Size(54, 28);
			_ofLabel2.TabIndex = 8;
			// 
			// _periodicPanel
			// 
			_periodicPanel.Controls.Add(_periodicGrid);
			_periodicPanel.Location = new System.Drawing.Point(504, 312);
			_periodicPanel.Name = "_periodicPanel";
			_periodicPanel.Size = new System.Drawing.Size(472, 88);
			_periodicPanel.TabIndex = 10;
			_periodicPanel.TabStopChanged += new System.EventHandler(PeriodicPanel_TabStopChanged);
			// 
			// _periodicGrid
			// 
			_periodicGrid.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			_periodicGrid.ContextMenu = _periodicContextMenu;
			_periodicGrid.DisplayLayout.AutoFitStyle = Infragistics.Win.UltraWinGrid.AutoFitStyle.ResizeAllColumns;
			_periodicGrid.DisplayLayout.MaxColScrollRegions = 1;
			_periodicGrid.DisplayLayout.MaxRowScrollRegions = 1;
			_periodicGrid.DisplayLayout.Override.SupportDataErrorInfo = Infragistics.Win.UltraWinGrid.SupportDataErrorInfo.RowsAndCells;
			_periodicGrid.Location = new System.Drawing.Point(0, 0);
			_periodicGrid.Name = "_periodicGrid";
			_periodicGrid.Size = new System.Drawing.Size(472, 88);
			_periodicGrid.TabIndex = 0;
			_periodicGrid.TabStop = false;
			_periodicGrid.AfterCellUpdate += new Infragistics.Win.UltraWinGrid.CellEventHandler(PeriodicGrid_AfterCellUpdate);
			_periodicGrid.InitializeLayout += new Infragistics.Win.UltraWinGrid.InitializeLayoutEventHandler(PeriodicGrid_InitializeLayout);
			_periodicGrid.AfterRowsDeleted += new System.EventHandler(PeriodicGrid_AfterRowsDeleted);
			_periodicGrid.AfterRowUpdate += new Infragistics.Win.UltraWinGrid.RowEventHandler(PeriodicGrid_AfterRowUpdate);
			_periodicGrid.BeforeCellActivate += new Infragistics.Win.UltraWinGrid.CancelableCellEventHandler(PeriodicGrid_BeforeCellActivate);
			_periodicGrid.BeforeExitEditMode += new Infragistics.Win.UltraWinGrid.BeforeExitEditModeEventHandler(PeriodicGrid_BeforeExitEditMode);
			_periodicGrid.BeforeRowsDeleted += new Infragistics.Win.UltraWinGrid.BeforeRowsDeletedEventHandler(PeriodicGrid_BeforeRowsDeleted);
			// 
			// _periodicContextMenu
			// 
			_periodicContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            _deleteMenuItem});
			_periodicContextMenu.Popup += new System.EventHandler(PeriodicContextMenu_Popup);
			// 
			// _deleteMenuItem
			// 
			_deleteMenuItem.Index = 0;
			_deleteMenuItem.Text = "";
			_deleteMenuItem.Click += new System.EventHandler(DeleteMenuItem_Click);
			// 
			// _customPanel
			// 
			_customPanel.Controls.Add(_customRecurrenceUltraTextEditor);
			_customPanel.Location = new System.Drawing.Point(504, 408);
			_customPanel.Name = "_customPanel";
			_customPanel.Size = new System.Drawing.Size(472, 88);
			_customPanel.TabIndex = 11;
			_customPanel.Visible = false;
			// 
			// _customRecurrenceUltraTextEditor
			// 
			_customRecurrenceUltraTextEditor.AcceptsReturn = true;
			_customRecurrenceUltraTextEditor.Location = new System.Drawing.Point(0, 0);
			_customRecurrenceUltraTextEditor.Multiline = true;
			_customRecurrenceUltraTextEditor.Name = "_customRecurrenceUltraTextEditor";
			_customRecurrenceUltraTextEditor.Scrollbars = System.Windows.Forms.ScrollBars.Vertical;
			_customRecurrenceUltraTextEditor.Size = new System.Drawing.Size(456, 96);
			_customRecurrenceUltraTextEditor.TabIndex = 0;
			// 
			// _recurTestUltraTextEditor
			// 
			_recurTestUltraTextEditor.AcceptsReturn = true;
			_recurTestUltraTextEditor.Location = new System.Drawing.Point(640, 24);
			_recurTestUltraTextEditor.Multiline = true;
			_recurTestUltraTextEditor.Name = "_recurTestUltraTextEditor";
			_recurTestUltraTextEditor.Scrollbars = System.Windows.Forms.ScrollBars.Vertical;
			_recurTestUltraTextEditor.Size = new System.Drawing.Size(336, 21);
			_recurTestUltraTextEditor.TabIndex = 2;
			_recurTestUltraTextEditor.TabStop = false;
			_recurTestUltraTextEditor.Visible = false;
			_recurTestUltraTextEditor.Validated += new System.EventHandler(RecurTestUltraTextEditor_Validated);
			// 
			// _toolTip
			// 
			_toolTip.AutoPopDelay = 0;
			_toolTip.InitialDelay = 500;
			_toolTip.ReshowDelay = 0;
			_toolTip.ShowAlways = true;
			// 
			// _dueDateMustOccurOnWeekDaysUltraCheckEditor
			// 
			_dueDateMustOccurOnWeekDaysUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			appearance3.TextHAlignAsString = "Left";
			appearance3.TextVAlignAsString = "Middle";
			_dueDateMustOccurOnWeekDaysUltraCheckEditor.Appearance = appearance3;
			_dueDateMustOccurOnWeekDaysUltraCheckEditor.AutoSize = true;
			_dueDateMustOccurOnWeekDaysUltraCheckEditor.Checked = true;
			_dueDateMustOccurOnWeekDaysUltraCheckEditor.CheckState = System.Windows.Forms.CheckState.Checked;
			_dueDateMustOccurOnWeekDaysUltraCheckEditor.Location = new System.Drawing.Point(178, 3);
			_dueDateMustOccurOnWeekDaysUltraCheckEditor.Name = "_dueDateMustOccurOnWeekDaysUltraCheckEditor";
			_dueDateMustOccurOnWeekDaysUltraCheckEditor.Size = new System.Drawing.Size(14, 16);
			_dueDateMustOccurOnWeekDaysUltraCheckEditor.TabIndex = 12;
			// 
			// _dueDateBasedOnFiscalYearEndUltraCheckEditor
			// 
			_dueDateBasedOnFiscalYearEndUltraCheckEditor.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right));
			appearance4.TextHAlignAsString = "Left";
			appearance4.TextVAlignAsString = "Middle";
			_dueDateBasedOnFiscalYearEndUltraCheckEditor.Appearance = appearance4;
			_dueDateBasedOnFiscalYearEndUltraCheckEditor.AutoSize = true;
			_dueDateBasedOnFiscalYearEndUltraCheckEditor.Location = new System.Drawing.Point(198, 3);
			_dueDateBasedOnFiscalYearEndUltraCheckEditor.Name = "_dueDateBasedOnFiscalYearEndUltraCheckEditor";
			_dueDateBasedOnFiscalYearEndUltraCheckEditor.Size = new System.Drawing.Size(14, 16);
			_dueDateBasedOnFiscalYearEndUltraCheckEditor.TabIndex = 13;
			// 
			// _errorProvider
			// 
			_errorProvider.ContainerControl = this;
			// 
			// _patternTableLayoutPanel
			// 
			_patternTableLayoutPanel.AutoSize = true;
			_patternTableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			_patternTableLayoutPanel.ColumnCount = 6;
			_patternTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 16F));
			_patternTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_patternTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_patternTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_patternTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_patternTableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			_patternTableLayoutPanel.Controls.Add(_dueDateBasedOnFiscalYearEndUltraCheckEditor, 4, 0);
			_patternTableLayoutPanel.Controls.Add(_recursLabel, 1, 0);
			_patternTableLayoutPanel.Controls.Add(_dueDateMustOccurOnWeekDaysUltraCheckEditor, 3, 0);
			_patternTableLayoutPanel.Controls.Add(_recursDropDownList, 2, 0);
			_patternTableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			_patternTableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			_patternTableLayoutPanel.Name = "_patternTableLayoutPanel";
			_patternTableLayoutPanel.RowCount = 1;
			_patternTableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			_patternTableLayoutPanel.Size = new System.Drawing.Size(215, 22);
			_patternTableLayoutPanel.TabIndex = 0;
			// 
			// _quarterlyFlowLayoutPanel
			// 
			_quarterlyFlowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			_quarterlyFlowLayoutPanel.AutoSize = true;
			_quarterlyFlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			_quarterlyPanel.SetColumnSpan(_quarterlyFlowLayoutPanel, 6);
			_quarterlyFlowLayoutPanel.Controls.Add(_quarterlyDayNumericUpDown);
			_quarterlyFlowLayoutPanel.Controls.Add(_ofLabel1);
			_quarterlyFlowLayoutPanel.Controls.Add(_quarterlyPlaceDropDownList1);
			_quarterlyFlowLayoutPanel.Controls.Add(_monthOfQuarterLabel1);
			_quarterlyFlowLayoutPanel.Location = new System.Drawing.Point(62, 12);
			_quarterlyFlowLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			_quarterlyFlowLayoutPanel.Name = "_quarterlyFlowLayoutPanel";
			_quarterlyFlowLayoutPanel.Size = new System.Drawing.Size(318, 28);
			_quarterlyFlowLayoutPanel.TabIndex = 11;
			_quarterlyFlowLayoutPanel.WrapContents = false;
			// 
			// _quarterlyPanel
			// 
			_quarterlyPanel.AutoSize = true;
			_quarterlyPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			_quarterlyPanel.ColumnCount = 7;
			_quarterlyPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_quarterlyPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_quarterlyPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_quarterlyPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_quarterlyPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_quarterlyPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_quarterlyPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			_quarterlyPanel.Controls.Add(_monthOfQuarterLabel2, 5, 3);
			_quarterlyPanel.Controls.Add(_quarterlyPlaceDropDownList3, 4, 3);
			_quarterlyPanel.Controls.Add(_quarterlyPlaceDropDownList2, 1, 3);
			_quarterlyPanel.Controls.Add(_quarterlyTypeDropDownList, 2, 3);
			_quarterlyPanel.Controls.Add(_ofLabel2, 3, 3);
			_quarterlyPanel.Controls.Add(_quarterlyFlowLayoutPanel, 1, 1);
			_quarterlyPanel.Controls.Add(_quarterlyDueDayRadioButton, 0, 1);
			_quarterlyPanel.Controls.Add(_quarterlyDueTheRadioButton, 0, 3);
			_quarterlyPanel.Location = new System.Drawing.Point(504, 120);
			_quarterlyPanel.Margin = new System.Windows.Forms.Padding(0);
			_quarterlyPanel.Name = "_quarterlyPanel";
			_quarterlyPanel.RowCount = 5;
			_quarterlyPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 12F));
			_quarterlyPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			_quarterlyPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			_quarterlyPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			_quarterlyPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 12F));
			_quarterlyPanel.Size = new System.Drawing.Size(514, 88);
			_quarterlyPanel.TabIndex = 8;
			_quarterlyPanel.Visible = false;
			// 
			// _annuallyFlowLayoutPanel
			// 
			_annuallyFlowLayoutPanel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left)));
			_annuallyFlowLayoutPanel.AutoSize = true;
			_annuallyFlowLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			_annuallyPanel.SetColumnSpan(_annuallyFlowLayoutPanel, 6);
			_annuallyFlowLayoutPanel.Controls.Add(_annuallyMonthDropDownList1);
			_annuallyFlowLayoutPanel.Controls.Add(_fyeLabel);
			_annuallyFlowLayoutPanel.Controls.Add(_annuallyDayNumericUpDown);
			_annuallyFlowLayoutPanel.Location = new System.Drawing.Point(73, 12);
			_annuallyFlowLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
			_annuallyFlowLayoutPanel.Name = "_annuallyFlowLayoutPanel";
			_annuallyFlowLayoutPanel.Size = new System.Drawing.Size(191, 28);
			_annuallyFlowLayoutPanel.TabIndex = 10;
			_annuallyFlowLayoutPanel.WrapContents = false;
			// 
			// _annuallyPanel
			// 
			_annuallyPanel.AutoSize = true;
			_annuallyPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			_annuallyPanel.ColumnCount = 7;
			_annuallyPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_annuallyPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_annuallyPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_annuallyPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_annuallyPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_annuallyPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
			_annuallyPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			_annuallyPanel.Controls.Add(_fyeLabel2, 5, 3);
			_annuallyPanel.Controls.Add(_annuallyFlowLayoutPanel, 1, 1);
			_annuallyPanel.Controls.Add(_annuallyMonthDropDownList2, 4, 3);
			_annuallyPanel.Controls.Add(_annuallyDueMonthRadioButton, 0, 1);
			_annuallyPanel.Controls.Add(_ofMonthLabel, 3, 3);
			_annuallyPanel.Controls.Add(_annuallyTypeDropDownList, 2, 3);
			_annuallyPanel.Controls.Add(_annuallyDueTheRadioButton, 0, 3);
			_annuallyPanel.Controls.Add(_annuallyPlaceDropDownList, 1, 3);
			_annuallyPanel.Location = new System.Drawing.Point(504, 216);
			_annuallyPanel.Margin = new System.Windows.Forms.Padding(0);
			_annuallyPanel.Name = "_annuallyPanel";
			_annuallyPanel.RowCount = 5;
			_annuallyPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 12F));
			_annuallyPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			_annuallyPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 8F));
			_annuallyPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			_annuallyPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 12F));
			_annuallyPanel.Size = new System.Drawing.Size(496, 88);
			_annuallyPanel.TabIndex = 9;
			_annuallyPanel.Visible = false;
			// 
			// RecurrenceControl
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			Controls.Add(_annuallyPanel);
			Controls.Add(_quarterlyPanel);
			Controls.Add(_weeklyPanel);
			Controls.Add(_monthlyPanel);
			Controls.Add(_patternTableLayoutPanel);
			Controls.Add(_recurTestUltraTextEditor);
			Controls.Add(_dailyPanel);
			Controls.Add(_semiMonthlyPanel);
			Controls.Add(_periodicPanel);
			Controls.Add(_recursPanel);
			Controls.Add(_customPanel);
			Margin = new System.Windows.Forms.Padding(0);
			Name = "RecurrenceControl";
			Size = new System.Drawing.Size(1148, 504);
			((System.ComponentModel.ISupportInitialize)(_annuallyMonthDropDownList2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_annuallyDayNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_annuallyMonthDropDownList1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_annuallyTypeDropDownList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_annuallyPlaceDropDownList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_annuallyDueTheRadioButton)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_annuallyDueMonthRadioButton)).EndInit();
			_dailyPanel.ResumeLayout(false);
			_dailyFlowLayoutPanel.ResumeLayout(false);
			_dailyFlowLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(_dailyNumericUpDown)).EndInit();
			_monthlyFlowLayoutPanel.ResumeLayout(false);
			_monthlyFlowLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(_monthlyDaysNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_monthlyMonthsNumericUpDown1)).EndInit();
			_monthlyPanel.ResumeLayout(false);
			_monthlyPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(_monthlyTypeDropDownList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_monthlyMonthsNumericUpDown2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_monthlyDueDayRadioButton)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_monthlyPlaceDropDownList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_monthDueTheRadioButton)).EndInit();
			_weeklyPanel.ResumeLayout(false);
			_weeklyPanel.PerformLayout();
			_weeklyFlowLayoutPanel.ResumeLayout(false);
			_weeklyFlowLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(_weeklyNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_saturdayUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_fridayUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_thursdayUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_wednesdayUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_tuesdayUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_mondayUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_sundayUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_recursDropDownList)).EndInit();
			_semiMonthlyPanel.ResumeLayout(false);
			_semiMonthlyPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(_15thLastRadioButton)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_1st15thRadioButton)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_quarterlyPlaceDropDownList2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_quarterlyDueTheRadioButton)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_quarterlyPlaceDropDownList3)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_quarterlyPlaceDropDownList1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_quarterlyDayNumericUpDown)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_quarterlyTypeDropDownList)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_quarterlyDueDayRadioButton)).EndInit();
			_periodicPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(_periodicGrid)).EndInit();
			_customPanel.ResumeLayout(false);
			_customPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(_customRecurrenceUltraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_recurTestUltraTextEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_dueDateMustOccurOnWeekDaysUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_dueDateBasedOnFiscalYearEndUltraCheckEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(_errorProvider)).EndInit();
			_patternTableLayoutPanel.ResumeLayout(false);
			_patternTableLayoutPanel.PerformLayout();
			_quarterlyFlowLayoutPanel.ResumeLayout(false);
			_quarterlyFlowLayoutPanel.PerformLayout();
			_quarterlyPanel.ResumeLayout(false);
			_quarterlyPanel.PerformLayout();
			_annuallyFlowLayoutPanel.ResumeLayout(false);
			_annuallyFlowLayoutPanel.PerformLayout();
			_annuallyPanel.ResumeLayout(false);
			_annuallyPanel.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}
	}
}
