using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Model.Controls;

namespace TelveTro.Common.Controls.SmartControls {
    /// <summary>
    /// Calendar drop-down whose enabled and visible states follow the view flags through the
    /// ISmartControl properties.
    /// </summary>
    public class SmartCalendarDropDown : DropDownCalendar, ISmartControl {

        /// <summary>
        /// Enabled only when the view allows editing and the control is changeable; a disabled
        /// control keeps its ReadOnly value.
        /// </summary>
        private void UpdateControlState() {
            Enabled = IsEditable && IsChangeable;

            // This always needs to be false or the user can enter any 
            // random text they want in the control.
            if ( Enabled ) {
                ReadOnly = false;
            }
        }

        private void UpdateControlVisibility() {
            // Visible only when both the view and the framework want it shown, so either one can
            // hide it.
            Visible = IsShown && IsShownFramework;
        }

        /// <summary>
        /// Used to determine if the value in the control can be null/empty.
        /// The value here specifies whether the binding on the control specifies 
        /// whether null is allowed, else we'll use the design-time specification.
        /// </summary>
        [Browsable( true )]
        [Description("Determines if we use our bindings to determine how we handle null behavior. If true, we ignore some design-time settings if they don't match our bound field's nullability.")]
        [DefaultValue( true )]
        [MergableProperty( true )]
        [Category( "CommonSettings" )]
        public bool BindingDeterminesNullBehavior {
            get {
                return _bindingDeterminesNullBehavior;
            }

            set {
                // Only stored here; the shown code does not read it.
                _bindingDeterminesNullBehavior = value;
            }
        }

        /// <summary>
        /// Tells us if common code should ignore manipulating this controls editable state.
        /// </summary>
        [Browsable(true)]
        [Category("SmartControl")]
        [Description("Tells us if common code should ignore manipulating this controls editable state.")]
        [DefaultValue( false )]
        [MergableProperty( true )]
        public bool IgnoreControl {
            get {
                return _ignoreControl;
            }

            set {
                _ignoreControl = value;
                // Setting IgnoreControl always turns SupportInterface on, even when the value set
                // is false.
                SupportInterface = true;
            }
        }

        /// <summary>
        /// Tells us if the view architecture wants this control to be editable.
        /// </summary>
        [Browsable( false )]
        [Category("SmartControl")]
        [Description("Tells us if the view wants this control to be editable.")]
        [DefaultValue( false )]
        [MergableProperty( true )]
        public bool IsEditable {
            get {
                return _isEditable;
            }

            // With IgnoreControl on, the new value is stored but Enabled is left unchanged.
            set {
                _isEditable = value;
                if ( !IgnoreControl ) {
                    UpdateControlState();
                }
            }
        }

        /// <summary>
        /// Tells us if the view programmer wants this control to be changeable.
        /// </summary>
        [Browsable(true)]
        [Category("SmartControl")]
        [Description("Use this to disable the control even when the view is in edit/add mode.")]
        [DefaultValue( true )]
        [MergableProperty( true )]
        public bool IsChangeable {
            get {
                return _isChangeable;
            }

            // Unlike IsEditable, this updates Enabled even when IgnoreControl is set.
            set {
                _isChangeable = value;
                _isChangeable = value;
                // Assigning IsChangeable at all turns SupportInterface on.
                SupportInterface = true;
                UpdateControlState();
            }
        }

        /// <summary>
        /// Tells us if the view architecture uses this control as a type 
        /// of ISmartControl for enabling/disabling.
        /// </summary>
        [Browsable( true )]
        [Category("SmartControl")]
        [Description("Set this to true if you want to use the IsChangeable flag. Tells us if the view architecture uses this control as a type of ISmartControl for enabling/disabling.")]
        [DefaultValue( false )]
        [MergableProperty( true )]
        public bool SupportInterface { get; set; }

        /// <summary>
        /// Flag that determines if we cause the dirty flag to be set when our value is changed.
        /// </summary>
        [Browsable( true )]
        [Category("SmartControl")]
        [Description("Flag that determines if we cause the dirty flag to be set when our value is changed.")]
        [DefaultValue( true )]
        [MergableProperty( true )]
        public bool SetDirtyFlagOnValueChange { 
            get {
                return setDirtyFlagOnValueChange;
            }
            set {
                setDirtyFlagOnValueChange = value;
            }
        }

        /// <summary>
        /// Tells us if the view architecture wants this control to be visible.
        /// </summary>
        [Browsable( true )]
        [Category("SmartControl")]
        [Description("Use this to hide the control outside of the available services framework.")]
        [DefaultValue( true )]
        [MergableProperty( true )]
        public bool IsShown {
            get {
                return _isShown;
            }

            set {
                _isShown = value;
                UpdateControlVisibility();
            }
        }

        /// <summary>
        /// Tells us if the available services framework wants this control to be visible.
        /// </summary>
        [Browsable( false )]
        [Category("SmartControl")]
        [Description("Tells us if the available services framework wants this control to be visible.")]
        [DefaultValue( true )]
        [MergableProperty( true )]
        public bool IsShownFramework {
            get {
                return _isShownFramework;
            }

            set {
                _isShownFramework = value;
                UpdateControlVisibility();
            }
        }

        /// <summary>
        /// The defaults here must match the DefaultValue attributes above, or the designer will
        /// serialize or reset them wrongly.
        /// </summary>
        private bool _bindingDeterminesNullBehavior = true;
        /// <summary>
        /// Tells us if the view programmer wants the control to be editable.
        /// </summary>
        private bool _ignoreControl;
        private bool _isEditable;
        private bool _isChangeable = true;
        /// <summary>
        /// Flags.
        /// </summary>
        private bool setDirtyFlagOnValueChange = true;
        private bool _isShown = true;
        private bool _isShownFramework = true;

        /// <summary>
        /// Lets the return key be handled as a dialog key while the calendar
        /// is not dropped down.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e) {

            // Return goes to ProcessDialogKey only while the calendar is closed, so a form's
            // accept button can act; when the calendar is open, or the key is not handled, the
            // base processes it.
            if(e.KeyData == Keys.Return && !DroppedDown) {

                if(ProcessDialogKey(e.KeyData)) {
                    return;
                }
            }

            base.OnKeyDown(e);
        }
    }
}
