/*
 * A WinForms panel with four drop-down lists where the report designer picks the summary function,
 * group, running mode and type of an ActiveReports text box. Initialize fills the lists from a
 * SummaryConfiguration for that text box, selects the original values held in a FormulaEditorData,
 * and attaches one shared SelectedIndexChanged handler to all four lists. When the user changes
 * one list, the handler asks the DesignerControlTextBox validators to adjust the other lists by
 * comparing previous and new picks, records the result and then calls the caller's callback. A
 * flag keeps the panel's own selection changes from re-entering the handler.
 */
using System;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;
using DataDynamics.ActiveReports;
using JetBrains.Annotations;
using TextBox = DataDynamics.ActiveReports.TextBox;

namespace TelveTro.Practice.Reports.Design
{
    internal class DesignerSummaryPropertyPanel : UserControl, ITranslator
    {
        public DesignerSummaryPropertyPanel()
        {
            InitializeComponent();
        }

        public void PerformTranslation()
        {
            _summaryFunctionLabel.Text = DesignAttributeResourceManager.GetString( "DisplayName_SummaryFunction" , "Description_Summary_SummaryFunction_TextBox" );
            _summaryGroupLabel.Text    = DesignAttributeResourceManager.GetString( "DisplayName_SummaryGroup" , "Description_Summary_SummaryGroup_TextBox" );
            _summaryRunningLabel.Text  = DesignAttributeResourceManager.GetString( "DisplayName_SummaryRunning" , "Description_Summary_SummaryRunning_TextBox" );
            _summaryTypeLabel.Text     = DesignAttributeResourceManager.GetString( "DisplayName_SummaryType" , "Description_Summary_SummaryType_TextBox" );
        }

        internal TableLayoutPanel TableLayoutPanel => _tableLayoutPanel;

        /// <summary>
        /// Null while the list has no selection (SelectedIndex -1); otherwise the selected item
        /// unboxed as the enum.
        /// </summary>
        internal SummaryFunc? Function => _summaryFunctionComboBox.SelectedIndex == -1 ? null : ( SummaryFunc? ) _summaryFunctionComboBox.SelectedItem;

        /// <summary>
        /// Null both when nothing is selected and when the selected item is not a string.
        /// </summary>
        [CanBeNull]
        internal string Group => _summaryGroupComboBox.SelectedItem as string;

        internal SummaryRunning? Running => _summaryRunningComboBox.SelectedIndex == -1 ? null : ( SummaryRunning? ) _summaryRunningComboBox.SelectedItem;

        internal SummaryType? Type => _summaryTypeComboBox.SelectedIndex == -1 ? null : ( SummaryType? ) _summaryTypeComboBox.SelectedItem;

        /// <summary>
        /// Nullable.Value, so reading this while no function is selected throws
        /// InvalidOperationException; the same holds for the two properties below.
        /// </summary>
        internal SummaryFunc FunctionNotNull => Function.Value;

        internal SummaryRunning RunningNotNull => Running.Value;

        internal SummaryType TypeNotNull => Type.Value;

        /// <summary>
        /// Builds default data for a new summary: Sum, no running mode, the text box's own summary
        /// group, and a type taken from its section (page header or footer gives PageTotal, group
        /// header or footer gives SubTotal, any other section gives GrandTotal). No callback is
        /// passed.
        /// </summary>
        internal void Initialize(TextBox arTextBox)
        {
            Section  section     = arTextBox.Section();
            SummaryType summaryType = section.IsPageHeaderOrFooter() ? SummaryType.PageTotal :
                                      section.IsGroupHeaderOrFooter() ? SummaryType.SubTotal :
                                      SummaryType.GrandTotal;
            var formulaEditorData = new FormulaEditorData();
            formulaEditorData.Initialize( string.Empty , string.Empty , SummaryFunc.Sum , DesignerControlTextBox.GetSummaryGroup( arTextBox ) , SummaryRunning.None , summaryType );
            Initialize( arTextBox , formulaEditorData , null );
        }

        /// <summary>
        /// The data sources must be set before ResetOriginalValues, or the original items could not
        /// be found in the lists. The handlers are attached afterwards, and the callback is stored
        /// afterwards too, so the load triggers no validation, and the callback call inside
        /// ResetOriginalValues finds none on a first call.
        /// </summary>
        internal void Initialize(TextBox arTextBox , FormulaEditorData formulaEditorData , MethodInvoker selectionChanged)
        {
            var configuration = new DesignerControlTextBox.SummaryConfiguration( arTextBox );

            _summaryFunctionComboBox.DataSource                         = DesignerControlTextBox.SummaryConfiguration.FunctionList;
            _summaryGroupComboBox.DataSource                            = configuration.GroupList;
            _summaryRunningComboBox.DataSource                          = configuration.RunningList;
            _summaryTypeComboBox.DataSource                             = configuration.TypeList;

            ResetOriginalValues( formulaEditorData );
            _selectionChanged           = selectionChanged;
            _defaultGroup               = configuration.DefaultGroup;
            // Without a default group the group list stays disabled.
            _summaryGroupComboBox.Enabled            = _defaultGroup != null;
            _summaryFunctionComboBox.SelectedIndexChanged += SummaryComboBox_SelectedIndexChanged;
            _summaryGroupComboBox.SelectedIndexChanged    += SummaryComboBox_SelectedIndexChanged;
            _summaryRunningComboBox.SelectedIndexChanged  += SummaryComboBox_SelectedIndexChanged;
            _summaryTypeComboBox.SelectedIndexChanged     += SummaryComboBox_SelectedIndexChanged;
        }

        /// <summary>
        /// A hidden panel never reports a change. Lifted nullable comparisons mean a null pick
        /// against a set original counts as changed.
        /// </summary>
        internal bool OriginalValuesChanged(FormulaEditorData formulaEditorData)
        {
            if ( !Visible ) return false;

            return  Function != formulaEditorData.OriginalSummaryFunction
                || Group    != formulaEditorData.OriginalSummaryGroup
                || Running  != formulaEditorData.OriginalSummaryRunning
                || Type     != formulaEditorData.OriginalSummaryType;
        }

        /// <summary>
        /// Does nothing while hidden. The flag blocks the handler while the four lists are set, the
        /// previous values are then made equal to the originals, and the callback fires once after
        /// the flag is cleared.
        /// </summary>
        internal void ResetOriginalValues(FormulaEditorData formulaEditorData)
        {
            if ( !Visible ) return;

            try
            {
                _skipSelectionChanged = true;
                SetSelectedItem( _summaryFunctionComboBox , formulaEditorData.OriginalSummaryFunction );
                SetSelectedItem( _summaryGroupComboBox , formulaEditorData.OriginalSummaryGroup );
                SetSelectedItem( _summaryRunningComboBox , formulaEditorData.OriginalSummaryRunning );
                SetSelectedItem( _summaryTypeComboBox , formulaEditorData.OriginalSummaryType );
                ResetPreviousValues();
            }
            finally
            {
                _skipSelectionChanged = false;
            }
            SelectionChanged();
        }

        /// <summary>
        /// Each branch lets the validators adjust the other lists from old and new values; the
        /// changes it makes itself are not revalidated, because the flag is set until the end.
        /// </summary>
        private void SummaryComboBox_SelectedIndexChanged(object sender , EventArgs e)
        {
            if ( _skipSelectionChanged ) return;

            try
            {
                _skipSelectionChanged  = true;
                // Read before any list is touched, so later adjustments do not alter which
                // branches run.
                bool typeHasValue = Type.HasValue;

                if ( sender == _summaryFunctionComboBox )
                {
                    // Needs a previous function to compare against; the first change after a load
                    // without one leaves the type as it is.
                    if ( typeHasValue && _previousFunction.HasValue )
                    {
                        SetSummaryType( DesignerControlTextBox.ValidateSummaryTypeForFunction( Type.Value , _previousFunction.Value , FunctionNotNull , Group ) );
                    }
                }
                else if ( sender == _summaryGroupComboBox )
                {
                    // A group the validator rejects is cleared, and the type is then checked
                    // against the cleared group.
                    if ( DesignerControlTextBox.ValidateSummaryGroup( Group ) == null )
                    {
                        SetSelectedItem( _summaryGroupComboBox , null );
                    }
                    if ( typeHasValue )
                    {
                        SetSummaryType( DesignerControlTextBox.ValidateSummaryTypeForGroup( Type.Value , _previousGroup , Group ) );
                    }
                }
                else if ( sender == _summaryRunningComboBox )
                {
                    if ( typeHasValue && _previousRunning.HasValue )
                    {
                        SetSummaryType( DesignerControlTextBox.ValidateSummaryTypeForRunning( Type.Value , _previousRunning.Value , RunningNotNull ) );
                    }
                }
                else if ( sender == _summaryTypeComboBox )
                {
                    // A type change adjusts function, group and running mode against the old type;
                    // with no previous type only the type is re-selected.
                    if ( _previousType.HasValue )
                    {
                        SummaryType previousType = _previousType.Value;
                        SummaryType currentType  = TypeNotNull;

                        if ( Function.HasValue )
                        {
                            SetSelectedItem( _summaryFunctionComboBox , DesignerControlTextBox.ValidateSummaryFunctionForType( Function.Value , previousType , currentType ) );
                        }
                        SetSelectedItem( _summaryGroupComboBox , DesignerControlTextBox.ValidateSummaryGroupForType( Group , _defaultGroup , previousType , currentType ) );
                        if ( Running.HasValue )
                        {
                            SetSelectedItem( _summaryRunningComboBox , DesignerControlTextBox.ValidateSummaryRunningForType( Running.Value , previousType , currentType ) );
                        }
                    }
                    // Re-selects the current type; throws if the type list has no selection.
                    SetSummaryType( TypeNotNull );
                }

                // Stored after the adjustments, so the next change is compared with the state the
                // validators left.
                ResetPreviousValues();
            }
            finally
            {
                _skipSelectionChanged = false;
            }
            SelectionChanged();
        }

        private void ResetPreviousValues()
        {
            _previousFunction = Function;
            _previousGroup    = Group;
            _previousRunning  = Running;
            _previousType     = Type;
        }

        private void SetSummaryType(SummaryType summaryType)
        {
            SetSelectedItem( _summaryTypeComboBox , summaryType );
        }

        /// <summary>
        /// If the first assignment does not leave the requested item selected, it is assigned once
        /// more; the second result is not checked. The static Equals also accepts null on either
        /// side.
        /// </summary>
        private static void SetSelectedItem(ComboBox comboBox , object selectedItem)
        {
            comboBox.SelectedItem = selectedItem;
            if ( !Equals( comboBox.SelectedItem , selectedItem ) )
            {
                comboBox.SelectedItem = selectedItem;
            }
        }

        /// <summary>
        /// The callback is optional; without one the panel only updates its own lists.
        /// </summary>
        private void SelectionChanged()
        {
            _selectionChanged?.Invoke();
        }

        /// <summary>
        /// A two-column table: captions in column 0, drop-downs in column 1, four rows of 28
        /// pixels. DropDownList style lets users pick only listed items.
        /// </summary>
        private void InitializeComponent()
        {
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._summaryFunctionLabel = new CaptionLabel();
            this._summaryGroupLabel = new CaptionLabel();
            this._summaryRunningLabel = new CaptionLabel();
            this._summaryTypeLabel = new CaptionLabel();
            this._summaryFunctionComboBox = new System.Windows.Forms.ComboBox();
            this._summaryGroupComboBox = new System.Windows.Forms.ComboBox();
            this._summaryRunningComboBox = new System.Windows.Forms.ComboBox();
            this._summaryTypeComboBox = new System.Windows.Forms.ComboBox();
            this._tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            //
            // _tableLayoutPanel
            //
            this._tableLayoutPanel.AutoSize = true;
            this._tableLayoutPanel.ColumnCount = 2;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.Controls.Add(this._summaryFunctionLabel, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._summaryGroupLabel, 0, 1);
            this._tableLayoutPanel.Controls.Add(this._summaryRunningLabel, 0, 2);
            this._tableLayoutPanel.Controls.Add(this._summaryTypeLabel, 0, 3);
            this._tableLayoutPanel.Controls.Add(this._summaryFunctionComboBox, 1, 0);
            this._tableLayoutPanel.Controls.Add(this._summaryGroupComboBox, 1, 1);
            this._tableLayoutPanel.Controls.Add(this._summaryRunningComboBox, 1, 2);
            this._tableLayoutPanel.Controls.Add(this._summaryTypeComboBox, 1, 3);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(8, 8);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 4;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(624, 112);
            this._tableLayoutPanel.TabIndex = 0;
            //
            // _summaryFunctionLabel
            //
            this._summaryFunctionLabel.AddColon = false;
            this._summaryFunctionLabel.AutoSize = true;
            this._summaryFunctionLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._summaryFunctionLabel.Location = new System.Drawing.Point(0, 0);
            this._summaryFunctionLabel.Margin = new System.Windows.Forms.Padding(0, 0, 4, 6);
            this._summaryFunctionLabel.MinimumSize = new System.Drawing.Size(496, 0);
            this._summaryFunctionLabel.Name = "_summaryFunctionLabel";
            this._summaryFunctionLabel.Size = new System.Drawing.Size(496, 22);
            this._summaryFunctionLabel.TabIndex = 1;
            //
            // _summaryGroupLabel
            //
            this._summaryGroupLabel.AddColon = false;
            this._summaryGroupLabel.AutoSize = true;
            this._summaryGroupLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._summaryGroupLabel.Location = new System.Drawing.Point(0, 28);
            this._summaryGroupLabel.Margin = new System.Windows.Forms.Padding(0, 0, 4, 6);
            this._summaryGroupLabel.MinimumSize = new System.Drawing.Size(496, 0);
            this._summaryGroupLabel.Name = "_summaryGroupLabel";
            this._summaryGroupLabel.Size = new System.Drawing.Size(496, 22);
            this._summaryGroupLabel.TabIndex = 2;
            //
            // _summaryRunningLabel
            //
            this._summaryRunningLabel.AddColon = false;
            this._summaryRunningLabel.AutoSize = true;
            this._summaryRunningLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._summaryRunningLabel.Location = new System.Drawing.Point(0, 56);
            this._summaryRunningLabel.Margin = new System.Windows.Forms.Padding(0, 0, 4, 6);
            this._summaryRunningLabel.MinimumSize = new System.Drawing.Size(496, 0);
            this._summaryRunningLabel.Name = "_summaryRunningLabel";
            this._summaryRunningLabel.Size = new System.Drawing.Size(496, 22);
            this._summaryRunningLabel.TabIndex = 3;
            //
            // _summaryTypeLabel
            //
            this._summaryTypeLabel.AddColon = false;
            this._summaryTypeLabel.AutoSize = true;
            this._summaryTypeLabel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._summaryTypeLabel.Location = new System.Drawing.Point(0, 84);
            this._summaryTypeLabel.Margin = new System.Windows.Forms.Padding(0, 0, 4, 6);
            this._summaryTypeLabel.MinimumSize = new System.Drawing.Size(496, 0);
            this._summaryTypeLabel.Name = "_summaryTypeLabel";
            this._summaryTypeLabel.Size = new System.Drawing.Size(496, 22);
            this._summaryTypeLabel.TabIndex = 4;
            //
            // _summaryFunctionComboBox
            //
            this._summaryFunctionComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._summaryFunctionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._summaryFunctionComboBox.Location = new System.Drawing.Point(500, 0);
            this._summaryFunctionComboBox.Margin = new System.Windows.Forms.Padding(0);
            this._summaryFunctionComboBox.MinimumSize = new System.Drawing.Size(120, 0);
            this._summaryFunctionComboBox.Name = "_summaryFunctionComboBox";
            this._summaryFunctionComboBox.Size = new System.Drawing.Size(124, 21);
            this._summaryFunctionComboBox.TabIndex = 5;
            //
            // _summaryGroupComboBox
            //
            this._summaryGroupComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._summaryGroupComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._summaryGroupComboBox.Location = new System.Drawing.Point(500, 28);
            this._summaryGroupComboBox.Margin = new System.Windows.Forms.Padding(0);
            this._summaryGroupComboBox.MinimumSize = new System.Drawing.Size(120, 0);
            this._summaryGroupComboBox.Name = "_summaryGroupComboBox";
            this._summaryGroupComboBox.Size = new System.Drawing.Size(124, 21);
            this._summaryGroupComboBox.TabIndex = 6;
            //
            // _summaryRunningComboBox
            //
            this._summaryRunningComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._summaryRunningComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._summaryRunningComboBox.Location = new System.Drawing.Point(500, 56);
            this._summaryRunningComboBox.Margin = new System.Windows.Forms.Padding(0);
            this._summaryRunningComboBox.MinimumSize = new System.Drawing.Size(120, 0);
            this._summaryRunningComboBox.Name = "_summaryRunningComboBox";
            this._summaryRunningComboBox.Size = new System.Drawing.Size(124, 21);
            this._summaryRunningComboBox.TabIndex = 7;
            //
            // _summaryTypeComboBox
            //
            this._summaryTypeComboBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._summaryTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._summaryTypeComboBox.Location = new System.Drawing.Point(500, 84);
            this._summaryTypeComboBox.Margin = new System.Windows.Forms.Padding(0);
            this._summaryTypeComboBox.MinimumSize = new System.Drawing.Size(120, 0);
            this._summaryTypeComboBox.Name = "_summaryTypeComboBox";
            this._summaryTypeComboBox.Size = new System.Drawing.Size(124, 21);
            this._summaryTypeComboBox.TabIndex = 8;
            //
            // DesignerSummaryPropertyPanel
            //
            this.AutoSize = true;
            this.Controls.Add(this._tableLayoutPanel);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "DesignerSummaryPropertyPanel";
            this.Padding = new System.Windows.Forms.Padding(8);
            this.Size = new System.Drawing.Size(640, 128);
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private MethodInvoker _selectionChanged;

        /// <summary>
        /// True while the panel sets selections itself; SummaryComboBox_SelectedIndexChanged
        /// returns at once while it is set.
        /// </summary>
        private bool _skipSelectionChanged;

        /// <summary>
        /// From the configuration; null disables the group list, and it is passed to the group
        /// validator when the type changes.
        /// </summary>
        private string _defaultGroup;

        /// <summary>
        /// The picks as of the last reset or handled change; the validators receive these as the
        /// old values.
        /// </summary>
        private SummaryFunc? _previousFunction;
        private string       _previousGroup;
        private SummaryRunning? _previousRunning;
        private SummaryType?    _previousType;

        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private CaptionLabel _summaryFunctionLabel;
        private CaptionLabel _summaryGroupLabel;
        private CaptionLabel _summaryRunningLabel;
        private CaptionLabel _summaryTypeLabel;
        private ComboBox _summaryFunctionComboBox;
        private ComboBox _summaryGroupComboBox;
        private ComboBox _summaryRunningComboBox;
        private ComboBox _summaryTypeComboBox;
    }
}
