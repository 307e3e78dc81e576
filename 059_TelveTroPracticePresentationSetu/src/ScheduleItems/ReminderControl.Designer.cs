namespace TelveTro.Practice.Presentation.Setup.ScheduleItems {
    partial class ReminderControl {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn1 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Duration");
            Infragistics.Win.UltraWinDataSource.UltraDataColumn ultraDataColumn2 = new Infragistics.Win.UltraWinDataSource.UltraDataColumn("Minutes");
            Infragistics.Win.UltraWinGrid.UltraGridBand ultraGridBand1 = new Infragistics.Win.UltraWinGrid.UltraGridBand("Band 0", -1);
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn1 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Duration");
            Infragistics.Win.UltraWinGrid.UltraGridColumn ultraGridColumn2 = new Infragistics.Win.UltraWinGrid.UltraGridColumn("Minutes");
            Infragistics.Win.Appearance appearance4 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance5 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance6 = new Infragistics.Win.Appearance();
            this.ultraDataSource1 = new Infragistics.Win.UltraWinDataSource.UltraDataSource(this.components);
            this._reminderDropDownList = new TelveTro.Common.Controls.Grid.CommonDropDownList();
            ((System.ComponentModel.ISupportInitialize)(this.ultraDataSource1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._reminderDropDownList)).BeginInit();
            this.SuspendLayout();
            // 
            // ultraDataSource1
            // 
            ultraDataColumn2.DataType = typeof(int); 
            this.ultraDataSource1.Band.Columns.AddRange(new object[] {
            ultraDataColumn1,
            ultraDataColumn2});
            this.ultraDataSource1.Rows.AddRange(new object[] {
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        "Duration",
                        "",
                        "Minutes",
                        0}),
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        "Duration",
                        "",
                        "Minutes",
                        5}),
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        "Duration",
                        "",
                        "Minutes",
                        10}),
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        "Duration",
                        "",
                        "Minutes",
                        15}),
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        "Duration",
                        "",
                        "Minutes",
                        30}),
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        "Duration",
                        "",
                        "Minutes",
                        60}),
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        "Duration",
                        "",
                        "Minutes",
                        120}),
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        "Duration",
                        "",
                        "Minutes",
                        180}),
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        "Duration",
                        "",
                        "Minutes",
                        240}),
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        "Duration",
                        "",
                        "Minutes",
                        300}),
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        "Duration",
                        "",
                        "Minutes",
                        360}),
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        "Duration",
                        "",
                        "Minutes",
                        420}),
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        "Duration",
                        "",
                        "Minutes",
                        480}),
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        "Duration",
                        "",
                        "Minutes",
                        540}),
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        "Duration",
                        "",
                        "Minutes",
                        600}),
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        "Duration",
                        "",
                        "Minutes",
                        660}),
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        "Duration",
                        "",
                        "Minutes",
                        720}),
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        "Duration",
                        "",
                        "Minutes",
                        1080}),
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        "Duration",
                        "",
                        "Minutes",
                        1440}),
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        "Duration",
                        "",
                        "Minutes",
                        2880}),
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        "Duration",
                        "",
                        "Minutes",
                        4320}),
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        "Duration",
                        "",
                        "Minutes",
                        5760}),
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        "Duration",
                        "",
                        "Minutes",
                        10080}),
            new Infragistics.Win.UltraWinDataSource.UltraDataRow(new object[] {
                        "Duration",
                        "",
                        "Minutes",
                        20160})});
            // 
            // _reminderDropDownList
            // 
            this._reminderDropDownList.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right));
            this._reminderDropDownList.AutoCompleteMode = Infragistics.Win.AutoCompleteMode.Append;
            this._reminderDropDownList.DataSource = this.ultraDataSource1;
            ultraGridBand1.ColHeadersVisible = false;
            ultraGridColumn1.Header.VisiblePosition = 0;
            ultraGridColumn2.Header.VisiblePosition = 1;
            ultraGridColumn2.Hidden = true;
            ultraGridBand1.Columns.AddRange(new object[] {
            ultraGridColumn1,
            ultraGridColumn2});
            this._reminderDropDownList.DisplayLayout.BandsSerializer.Add(ultraGridBand1);
            appearance4.BorderAlpha = Infragistics.Win.Alpha.Transparent;
            this._reminderDropDownList.DisplayLayout.Override.CellAppearance = appearance4;
            appearance5.BackColor = System.Drawing.SystemColors.Control;
            this._reminderDropDownList.DisplayLayout.Override.RowAlternateAppearance = appearance5;
            appearance6.BorderColor = System.Drawing.SystemColors.ControlDark;
            this._reminderDropDownList.DisplayLayout.Override.RowAppearance = appearance6;
            this._reminderDropDownList.DisplayLayout.ScrollBounds = Infragistics.Win.UltraWinGrid.ScrollBounds.ScrollToLastItem;
            this._reminderDropDownList.DisplayLayout.ScrollStyle = Infragistics.Win.UltraWinGrid.ScrollStyle.Immediate;
            this._reminderDropDownList.DisplayMember = "Duration";
            this._reminderDropDownList.Location = new System.Drawing.Point(0, 0);
            this._reminderDropDownList.Name = "_reminderDropDownList";
            this._reminderDropDownList.RequireValidTextForDisplay = false;
            this._reminderDropDownList.Size = new System.Drawing.Size(221, 22);
            this._reminderDropDownList.TabIndex = 0;
            this._reminderDropDownList.ValueMember = "Duration";
            this._reminderDropDownList.Validated += new System.EventHandler(this._reminderDropDownList_Validated);
            // 
            // ReminderControl
            // 
            this.Controls.Add(this._reminderDropDownList);
            this.Name = "ReminderControl";
            this.Size = new System.Drawing.Size(221, 22);
            ((System.ComponentModel.ISupportInitialize)(this.ultraDataSource1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._reminderDropDownList)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Infragistics.Win.UltraWinDataSource.UltraDataSource ultraDataSource1;
        private Common.Controls.Grid.CommonDropDownList _reminderDropDownList;
    }
}
