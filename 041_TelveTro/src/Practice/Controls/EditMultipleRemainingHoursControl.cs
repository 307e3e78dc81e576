/*
 * Collects a remaining-hours amount and an optional comment for a multi-item edit, and returns
 * them under the column name supplied at construction. The constructor builds the layout first,
 * then sets the hours editor's decimal places and its minimum and maximum from the schedule item
 * budgeted-hours definitions. SaveValues writes one entry per call, and PerformTranslation sets
 * the comment box's placeholder text.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls.SmartControls;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using Strings = TelveTro.Practice.Resources.Strings;

namespace TelveTro.Practice.Controls
{
    public class EditMultipleRemainingHoursControl : UserControl, IMultiEditControl, ITranslator
    {
        #region Fields

        /// <summary>
        /// Key under which SaveValues stores the pair; the constructor sets it and it never
        /// changes.
        /// </summary>
        private readonly string _columnName;
        private System.ComponentModel.IContainer components;
        private LongTextValueControl _commentEditor;
        private SmartCalculatorDropDown _remainingHoursEditor;

        #endregion

        #region Constructors

        public EditMultipleRemainingHoursControl( string columnName )
        {
            // Must run first because it creates _remainingHoursEditor; the limit assignments below
            // would otherwise hit a null field.
            this.InitializeComponent();
            _remainingHoursEditor.DecimalDigits = ScheduleItemEntity.BudgetedHours.Scale;
            _remainingHoursEditor.MinValue = ScheduleItem.BudgetedHoursColumnDescriptor.MinValue;
            _remainingHoursEditor.MaxValue = ScheduleItemEntity.BudgetedHours.DetermineMaxSupportedValue();

            _columnName = columnName;
        }

        #endregion

        #region Methods

        #region IMultiEditControl Members

        public bool SaveValues( Hashtable ht )
        {
            // A cleared hours box (AllowDBNull) is stored as 0, and an empty comment as null.
            // Hashtable.Add throws if the key is already present, so each table can take this
            // control's values only once.
            ht.Add( _columnName, new Tuple<decimal, string>( _remainingHoursEditor.DecimalValue.GetValueOrDefault(), _commentEditor.Value?.ToString() ) );

            // Nothing here can reject input, so the result is always true.
            return true;
        }

        #endregion

        #region ITranslator Members

        public void PerformTranslation()
        {
            _commentEditor.NullText = ControlStrings.EditMultipleRemainingHoursControl_CommentEditorNullText;
        }

        #endregion

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            if ( disposing && components != null )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            Infragistics.Win.Appearance appearance8 = new Infragistics.Win.Appearance();
            Infragistics.Win.Appearance appearance28 = new Infragistics.Win.Appearance();
            _commentEditor = new LongTextValueControl();
            _remainingHoursEditor = new SmartCalculatorDropDown();
            ((ISupportInitialize)(_commentEditor)).BeginInit();
            ((ISupportInitialize)(_remainingHoursEditor)).BeginInit();
            this.SuspendLayout();
            // 
            // _commentEditor
            // 
            _commentEditor.AllowNull = true;
            this._commentEditor.Anchor = ( (System.Windows.Forms.AnchorStyles)( ( ( System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left ) | System.Windows.Forms.AnchorStyles.Right ) ) );
            _commentEditor.KeyName = null;
            this._commentEditor.Location = new System.Drawing.Point( 103, 3 );
            _commentEditor.Multiline = true;
            this._commentEditor.Name = "_commentEditor";
            appearance8.ForeColor = System.Drawing.Color.Silver;
            _commentEditor.NullTextAppearance = appearance8;
            this._commentEditor.Size = new System.Drawing.Size( 137, 21 );
            this._commentEditor.TabIndex = 1;
            // 
            // _remainingHoursEditor
            // 
            _remainingHoursEditor.AllowDBNull = true;
            appearance28.TextHAlignAsString = "Right";
            _remainingHoursEditor.Appearance = appearance28;
            _remainingHoursEditor.CalculatorDropDownStyle = Infragistics.Win.UltraWinEditors.UltraWinCalc.CalculatorDropDownStyle.NumericEntryOnly;
            _remainingHoursEditor.CalculatorShowMemoryButtons = false;
            _remainingHoursEditor.ImpliedDecimal = TelveTro.Common.ImpliedDecimalType.Hours;
            this._remainingHoursEditor.Location = new System.Drawing.Point( 3, 3 );
            this._remainingHoursEditor.Name = "_remainingHoursEditor";
            this._remainingHoursEditor.Size = new System.Drawing.Size( 94, 21 );
            this._remainingHoursEditor.TabIndex = 0;
            // 
            // EditMultipleRemainingHoursControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 13F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add( _remainingHoursEditor );
            this.Controls.Add( _commentEditor );
            this.Name = "EditMultipleRemainingHoursControl";
            this.Size = new System.Drawing.Size( 246, 29 );
            ((ISupportInitialize)(_commentEditor)).EndInit();
            ((ISupportInitialize)(_remainingHoursEditor)).EndInit();
            this.ResumeLayout( false );
            this.PerformLayout();
        }

        #endregion
    }
}
