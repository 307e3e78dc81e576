using System;
using System.Windows.Forms;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors.UltraWinCalc;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Controls.SmartControls {
    /// <summary>
    /// Fixes an issue where the drop-down calculator doesn't immediately update
    /// when the user types a valid value into the editor.
    ///</summary>
    class SmartCalculatorDropDownEditor : CalcDropDownEditorWithSelectAll {

        /// <summary>
        /// Kept so Clone can hand the same drop-down control to every copy of this editor.
        /// </summary>
        private readonly SmartCalculatorDropDown _smartControl;
        /// <summary>
        /// Set when a tab switch was cancelled after failed validation, so the next exit request is
        /// refused once without validating again.
        /// </summary>
        private bool _ignoreValidation;

        public SmartCalculatorDropDownEditor( SmartCalculatorDropDown control )
            : base( control ) {

            _smartControl = control;
        }

        public SmartCalculatorDropDownEditor( EmbeddableEditorOwnerBase defaultOwner, SmartCalculatorDropDown control )
            : base( defaultOwner, control ) {

            _smartControl = control;
        }

        /// <summary>
        /// Each clone shares the drop-down control and copies its settings through InitializeFrom.
        /// </summary>
        public override EmbeddableEditorBase Clone( EmbeddableEditorOwnerBase defaultOwner ) {

            var clone = new SmartCalculatorDropDownEditor( defaultOwner, _smartControl );

            clone.InitializeFrom( this );

            return clone;
        }

        /// <summary>
        /// Before the calculator opens while editing, the typed text is reparsed and rewritten in
        /// the drop-down's own format, so the box and the calculator screen agree.
        /// </summary>
        protected override void OnBeforeDropDown( ref bool cancel ) {

            base.OnBeforeDropDown( ref cancel );

            // This was added for when the user drops-down the calculator and then changes focus
            // without closing the calculator. If the user did this, the textbox would contain
            // the user-entered value instead of the value in the drop-downs screen. This
            // change syncs the control value with the drop-downs screen before the drop-down
            // is visible.
            if( IsInEditMode ) {

                // .5932 - Used to parse the text value from within the drop-down
                //          portion which doesn't address the temporary value.
                string editorText = TextBox.Text;
                decimal? value;

                string errorMessage = _smartControl.ConvertToDecimal( editorText, out value,
                    false, false, true, false, null );

                // An empty error message means the text parsed; on any error the typed text is
                // left as it is.
                if( string.IsNullOrEmpty( errorMessage ) ) {
                    string text;

                    if( _smartControl.ConvertToString( value, out text ) ) {

                        TextBox.Text = text;
                    }
                }
            }
        }

        /// <summary>
        /// Inside a grid, failed validation cancels the exit and blocks the next tab page change,
        /// so the user stays on the cell.
        /// </summary>
        protected override void OnBeforeExitEditMode( ref bool cancel, bool forceExit, bool applyChanges ) {

            // Only setup special behavior if we're in a grid.
            if( TextBox.Parent is UltraGrid ) {

                TabControl tabControl = _smartControl.FindParentTabControl();

                if( tabControl != null ) {
                    // Removed first so repeated exits never leave more than one handler attached.
                    tabControl.Selecting -= StopTabControlSelecting;
                }

                // A tab switch was just cancelled; refuse this exit once and clear the flag so
                // later exits validate normally.
                if( _ignoreValidation ) {
                    _ignoreValidation = false;
                    cancel = true;
                    return;
                }

                // A forced exit skips validation and always reaches the base call.
                if( !forceExit ) {
                    string text = TextBox.Text;
                    // On failure the whole text is selected so the user can retype it at once.
                    cancel = !_smartControl.Validate( text, () => TextBox.Select( 0, text.Length ), false );

                    if( cancel ) {
                        if( tabControl != null ) {
                            // Only a failed validation arms the handler, so only a tab change that
                            // follows a bad value is stopped.
                            tabControl.Selecting += StopTabControlSelecting;
                        }
                        return;
                    }
                }
            }

            base.OnBeforeExitEditMode( ref cancel, forceExit, applyChanges );
        }

        /// <summary>
        /// Cancels a single tab change, marks the next exit to be refused, and puts focus back on
        /// the editor.
        /// </summary>
        private void StopTabControlSelecting( object sender, TabControlCancelEventArgs e ) {
            // Disable the Selecting logic so it only gets called once.
            TabControl tabControl = (TabControl)sender;

            tabControl.Selecting -= StopTabControlSelecting;

            e.Cancel = true;
            _ignoreValidation = true;

            Focus();
        }

        /// This was added to fix a bug where the calc displayed existing values incorrectly on edit. It thought
        /// too many chars were being typed in and thus exceeded the max calc chars allowed per value.
        /// Note that we also need to replicate all that the base does.
        protected override void InitControlToDropValue() {

            // Any other drop-down type, or a style other than EditAndDrop, takes the plain base
            // path and returns before the calculator is reloaded.
            SmartCalculatorDropDown calcDropDown = UltraCalculatorDropDown as SmartCalculatorDropDown;

            // If what we're =editing or the mode is already edit-mode, then the input buffer interception
            // algorithms will work fine. However when we're clicking on the drop-down button, our style
            // is still edit-only, so the methodology differs in that case. The bad data comes from
            // the base class, so we have to beat that into submission.
            if( calcDropDown == null || calcDropDown.CaclulatorDropDownStyle != CaclulatorDropDownStyle.EditAndDrop ) {
                base.InitControlToDropValue();
                return;
            }
            else {
                try {
                    // The style is switched to DropOnly only for the base call; finally restores
                    // EditAndDrop even if the base throws.
                    calcDropDown.CaclulatorDropDownStyle = CaclulatorDropDownStyle.DropOnly;

                    base.InitControlToDropValue();
                }
                finally {
                    calcDropDown.CaclulatorDropDownStyle = CaclulatorDropDownStyle.EditAndDrop;
                }
            }

            // Clear the calculator's state in order ensure the number was being
            //          properly entered is the value is valid.
            Calculator.Clear();

            try {

                // Zero, blank or unparseable text leaves the calculator cleared.
                decimal? value;

                string text = TextBox.Text;

                // .5839 - .5831 Original: if value entered is null - do not continue entering data
                if( !string.IsNullOrWhiteSpace( text ) && string.IsNullOrEmpty(
                   _smartControl.ConvertToDecimal( text, out value, true, false, true, false, null ) ) && value.HasValue && value.Value != Decimal.Zero ) {

                    // Calculator.PushButton() can only enter the digits 0 through 9 (and -and.). We make a string
                    // of the absolute value of the numeric text, and process the string one character
                    // at a time.
                    string digitString = Math.Abs( value.Value ).ToString( System.Globalization.CultureInfo.InvariantCulture );

                    for( int i = 0; i < digitString.Length; i++ ) {
                        char ch = digitString[ i ];
                        Calculator.PushButton( ch.ToString( System.Globalization.CultureInfo.InvariantCulture ) );
                    }

                    // The sign is applied after the digits because the digit string holds the
                    // absolute value.
                    if( value < Decimal.Zero ) {
                        Calculator.PushButton( "+/-" );
                    }
                    
                    Calculator.PushButton( "=" );
                }
            }
            catch {
                // Make sure the calculator is cleared if an exception happens.
                Calculator.Clear();
            }
        }
    }
}
