namespace TelveTro.Practice.Infolets
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    using Infragistics.Win;
    using Infragistics.Win.UltraWinGrid;
    using JetBrains.Annotations;

    using TelveTro.Common.Glossary;
    using TelveTro.Practice.Resources;

    /// <summary>
    /// A UserControl that provides options to the user regarding how grid data is displayed.
    /// </summary>
    public class GridOptionsControl
        : System.Windows.Forms.UserControl,
            ITranslator
    {
        /// <summary>
        /// Null until a container assigns a grid; every option then reads and writes as false or a
        /// no-op.
        /// </summary>
        private UltraGrid _grid;
        private IEnumerable<UltraGridColumn> _dateColumns;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.CheckBox _enableGroupingCheckBox;
        private System.Windows.Forms.CheckBox _groupByRelativeDatesCheckBox;

        /// <summary>
        /// Initializes a new instance of the <see cref="GridOptionsControl"/> class.
        /// </summary>
        public GridOptionsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Container will connect this component to a grid
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public UltraGrid Grid
        {
            get
            {
                return _grid;
            }

            set
            {
                // Only do this if we need to.
                if (false == Object.ReferenceEquals(_grid, value))
                {
                    // Remember.
                    _grid = value;

                    // Destroy and replace data bindings.
                    _enableGroupingCheckBox.DataBindings.Clear();
                    // OnPropertyChanged pushes each click to the grid at once rather than on
                    // validation.
                    _enableGroupingCheckBox.DataBindings.Add("Checked", this, "GroupingEnabled")
                        .DataSourceUpdateMode = System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged;

                    // Bindings are cleared before re-adding, since adding a second binding to
                    // "Checked" would throw.
                    _groupByRelativeDatesCheckBox.DataBindings.Clear();
                    _groupByRelativeDatesCheckBox.DataBindings.Add("Checked", this, "GroupByOutlookDates")
                        .DataSourceUpdateMode = System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged;

                    // Ensure it is only enabled when grouping is enabled.
                    _groupByRelativeDatesCheckBox.DataBindings.Add("Enabled", _enableGroupingCheckBox, "Checked");
                }
            }
        }

        /// <summary>
        /// Bind this component to the grouping settings of a grid
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool GroupingEnabled
        {
            get
            {
                // Short-circuit.
                if (null == this.Grid)
                {
                    return false;
                }

                // Grouping counts as on only in OutlookGroupBy view style; any other style reads
                // as off.
                return ViewStyleBand.OutlookGroupBy == this.Grid.DisplayLayout.ViewStyleBand;
            }

            set
            {
                // Short-circuit.
                if (null == this.Grid)
                {
                    return;
                }

                // Can only be enabled by one of these settings.
                this.Grid.DisplayLayout.ViewStyleBand =
                    value
                        ? ViewStyleBand.OutlookGroupBy
                        : ViewStyleBand.Vertical;

                // AllowGroupBy is set with the view style so switching grouping off also stops
                // users dragging columns into groups.
                this.Grid.DisplayLayout.Override.AllowGroupBy =
                    value
                        ? DefaultableBoolean.True
                        : DefaultableBoolean.False;
            }
        }

        /// <summary>
        /// Bind this component to the Outlook Date Grouping of the <see cref="DateColumns"/>.
        /// Only true when any of the date columns groups by <see cref="GroupByMode.OutlookDate"/>.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool GroupByOutlookDates
        {
            get
            {
                // Short-circuit.
                if (null == this.Grid || !this.DateColumns.Any())
                {
                    return false;
                }

                // Check whether any column is using the outlook group by mode.
                return
                    this.DateColumns.Any(column => GroupByMode.OutlookDate == column.GroupByMode);
            }

            set
            {
                this.UpdateColumnGroupByMode(value);
            }
        }

        /// <summary>
        /// Updates Outlook Date Grouping for all <see cref="DateColumns"/>
        /// </summary>
        /// <param name="useOutlookGroupBy">
        /// Determines if all <see cref="DateColumns"/> should have <see cref="GroupByMode"/> = <see cref="GroupByMode.OutlookDate"/> or not
        /// </param>
        private void UpdateColumnGroupByMode(bool useOutlookGroupBy)
        {
            // Short-circuit.
            if (null == this.Grid || !this.DateColumns.Any())
            {
                return;
            }

            foreach (var column in this.DateColumns)
            {
                // Applies to every date column at once, so after this the columns agree and the
                // getter reflects the whole set.
                column.GroupByMode = useOutlookGroupBy ? GroupByMode.OutlookDate : GroupByMode.Default;
            }
        }

        /// <summary>
        /// The set of UltraGridColumn instances for which Outlook Date Grouping should be supported
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [NotNull]
        public IEnumerable<UltraGridColumn> DateColumns
        {
            // Never null; an unset value behaves as an empty list.
            get { return this._dateColumns ?? Enumerable.Empty<UltraGridColumn>(); }
            set
            {
                this._dateColumns = value;
                // Normalizes the new columns to the current mode: if any of them already uses
                // OutlookDate, all of them are switched to it.
                this.UpdateColumnGroupByMode(this.GroupByOutlookDates);
            }
        }

        /// <summary>
        /// Indicates whether or not the user may select Outlook Date Grouping using the Outlook Dates checkbox.
        /// </summary>
        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(false)]
        public bool ShowOutlookDatesCheckBox
        {
            get { return _groupByRelativeDatesCheckBox.Visible; }
            set { _groupByRelativeDatesCheckBox.Visible = value; }
        }

        /// <summary>
        /// Performs translation of the UI elements and consequently any text strings displayed.
        /// </summary>
        public void PerformTranslation()
        {
            // Checkbox captions are set only here, so they stay blank until PerformTranslation is
            // called.
            _enableGroupingCheckBox.Text = Strings.GridOptionsControl_Enable_Grouping;

            _groupByRelativeDatesCheckBox.Text = Strings.GridOptionsControl_Group_by_relative_dates;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this._enableGroupingCheckBox = new System.Windows.Forms.CheckBox();
            this._groupByRelativeDatesCheckBox = new System.Windows.Forms.CheckBox();
            this.SuspendLayout();
            // 
            // _enableGroupingCheckBox
            // 
            this._enableGroupingCheckBox.AutoSize = true;
            this._enableGroupingCheckBox.Location = new System.Drawing.Point(3, 3);
            this._enableGroupingCheckBox.Name = "_enableGroupingCheckBox";
            this._enableGroupingCheckBox.Size = new System.Drawing.Size(105, 17);
            this._enableGroupingCheckBox.TabIndex = 1;
            this._enableGroupingCheckBox.UseVisualStyleBackColor = true;
            // 
            // _groupByRelativeDatesCheckBox
            // 
            this._groupByRelativeDatesCheckBox.AutoSize = true;
            this._groupByRelativeDatesCheckBox.Location = new System.Drawing.Point(24, 27);
            this._groupByRelativeDatesCheckBox.Name = "_groupByRelativeDatesCheckBox";
            this._groupByRelativeDatesCheckBox.Size = new System.Drawing.Size(135, 17);
            this._groupByRelativeDatesCheckBox.TabIndex = 2;
            this._groupByRelativeDatesCheckBox.UseVisualStyleBackColor = true;
            this._groupByRelativeDatesCheckBox.Visible = false;
            // 
            // GridOptionsControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this._groupByRelativeDatesCheckBox);
            this.Controls.Add(this._enableGroupingCheckBox);
            this.Name = "GridOptionsControl";
            this.Size = new System.Drawing.Size(162, 47);
            this.ResumeLayout(false);
        }
    }
}
