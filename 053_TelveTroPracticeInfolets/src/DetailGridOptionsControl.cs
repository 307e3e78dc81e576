namespace TelveTro.Practice.Infolets
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    using Infragistics.Win;
    using Infragistics.Win.UltraWinGrid;

    using TelveTro.Common.Glossary;
    using TelveTro.Practice.Resources;

    /// <summary>
    /// Options for the detail grid of a summary/detail portlet: whether the details are shown (the
    /// second panel of <see cref="GridContainer"/>) and whether the detail grid may be grouped.
    /// Grouping can only be switched while the details are shown.
    /// </summary>
    public class DetailGridOptionsControl : UserControl, ITranslator
    {
        private UltraGrid _grid;
        private CheckBox _showDetailsCheckBox;
        private CheckBox _enableGroupingCheckBox;

        public DetailGridOptionsControl()
        {
            InitializeComponent();
            _showDetailsCheckBox.CheckedChanged += (sender, e) =>
            {
                _enableGroupingCheckBox.Enabled = _showDetailsCheckBox.Checked;
                if (GridContainer != null)
                    GridContainer.Panel2Collapsed = !_showDetailsCheckBox.Checked;
            };
            _enableGroupingCheckBox.CheckedChanged += (sender, e) => GroupingEnabled = _enableGroupingCheckBox.Checked;
        }

        /// <summary>
        /// The detail grid whose grouping this control switches.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UltraGrid Grid
        {
            get { return _grid; }
            set
            {
                _grid = value;
                _enableGroupingCheckBox.Checked = GroupingEnabled;
            }
        }

        /// <summary>
        /// The split container whose second panel holds the detail grid.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public SplitContainer GridContainer { get; set; }

        /// <summary>
        /// Whether the details are shown.
        /// </summary>
        [DefaultValue(false)]
        public bool ShowDetails
        {
            get { return _showDetailsCheckBox.Checked; }
            set { _showDetailsCheckBox.Checked = value; }
        }

        /// <summary>
        /// Raised when <see cref="ShowDetails"/> changes, by the user or in code.
        /// </summary>
        public event EventHandler ShowDetailsCheckedChanged
        {
            add { _showDetailsCheckBox.CheckedChanged += value; }
            remove { _showDetailsCheckBox.CheckedChanged -= value; }
        }

        /// <summary>
        /// The caption of the show-details check box, for portlets whose details are not called
        /// details.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string ShowDetailsCheckBoxText
        {
            get { return _showDetailsCheckBox.Text; }
            set { _showDetailsCheckBox.Text = value; }
        }

        /// <summary>
        /// Whether the detail grid shows the group-by box; false while no grid is set.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool GroupingEnabled
        {
            get { return _grid != null && ViewStyleBand.OutlookGroupBy == _grid.DisplayLayout.ViewStyleBand; }
            set
            {
                if (_grid == null)
                    return;

                _grid.DisplayLayout.ViewStyleBand = value ? ViewStyleBand.OutlookGroupBy : ViewStyleBand.Vertical;
                _grid.DisplayLayout.Override.AllowGroupBy = value ? DefaultableBoolean.True : DefaultableBoolean.False;
                _enableGroupingCheckBox.Checked = value;
            }
        }

        public void PerformTranslation()
        {
            _showDetailsCheckBox.Text = Strings.DetailGridOptionsControl_Show_Details;
            _enableGroupingCheckBox.Text = Strings.DetailGridOptionsControl_Enable_Grouping;
        }

        private void InitializeComponent()
        {
            this._showDetailsCheckBox = new System.Windows.Forms.CheckBox();
            this._enableGroupingCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // _showDetailsCheckBox
            // 
            this._showDetailsCheckBox.AutoSize = true;
            this._showDetailsCheckBox.Location = new System.Drawing.Point(3, 3);
            this._showDetailsCheckBox.Name = "_showDetailsCheckBox";
            this._showDetailsCheckBox.TabIndex = 0;
            this._showDetailsCheckBox.UseVisualStyleBackColor = true;
            // 
            // _enableGroupingCheckBox
            // 
            this._enableGroupingCheckBox.AutoSize = true;
            this._enableGroupingCheckBox.Enabled = false;
            this._enableGroupingCheckBox.Location = new System.Drawing.Point(24, 27);
            this._enableGroupingCheckBox.Name = "_enableGroupingCheckBox";
            this._enableGroupingCheckBox.TabIndex = 1;
            this._enableGroupingCheckBox.UseVisualStyleBackColor = true;
            // 
            // DetailGridOptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._enableGroupingCheckBox);
            this.Controls.Add(this._showDetailsCheckBox);
            this.Name = "DetailGridOptionsControl";
            this.Size = new System.Drawing.Size(162, 49);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
