using System.Windows.Forms;
using TelveTro.Common.Model.Controls;
using System.ComponentModel;

namespace TelveTro.Common.Controls.SmartControls {
    /// <summary>
    /// Formatted text box whose enabled and visible states follow the view flags through the
    /// ISmartControl properties.
    /// </summary>
    public class SmartTextbox : FormattedTextBox, ISmartControl {

        /// <summary>
        /// Use this to set the caption to be used in the Glossary for error messages.
        /// If this is blank we'll try to use the caption text from the <controlName>Label control.
        /// </summary>
        [Browsable( true )]
        [Description("Used to determine the database field caption the user sees when there's a problem with this control. If this is blank, then we'll use the text from the <controlName>Label control. You can also give the name of the control that you want us to match for the glossary text.")]
        [DefaultValue( null )]
        [MergableProperty( true )]
        public string GlossaryErrorCaption { get; set; }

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
                // Setting IgnoreControl always turns SupportInterface on, even when the value set
                // is false.
                _ignoreControl = value;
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

            // With IgnoreControl on, the new value is stored but Enabled and ReadOnly are left
            // unchanged.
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

            // Updates Enabled even when IgnoreControl is set, and always turns SupportInterface
            // on.
            set {
                _isChangeable = value;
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

        #region DISPOSE

        /// <summary>
        /// Prevents a second Dispose call from reaching the base dispose again.
        /// </summary>
        private bool _disposed;         // To detect redundant calls

        protected override void Dispose(bool disposing) {
            if (_disposed) return;
            _disposed = true;

            base.Dispose(disposing);
        }
        #endregion

        #region UpdateControlState
        private void UpdateControlState() {
            // A disabled box keeps whatever ReadOnly value it had; ReadOnly is reset only when the
            // box becomes enabled.
            Enabled = IsEditable && IsChangeable;

            // This always needs to be false or the user can enter any 
            // random text they want in the control.
            if ( Enabled ) {
                ReadOnly = false;
            }
        }
        #endregion

        #region UpdateControlVisibility

        private void UpdateControlVisibility() {
            // Visible only when both the view and the framework want it shown.
            Visible = IsShown && IsShownFramework;
        }
        #endregion

        /// <summary>
        /// The defaults here must match the DefaultValue attributes on the properties.
        /// </summary>
        private bool _isChangeable = true;
        /// <summary>
        /// Tells us if the view programmer wants this control to be able to set the dirty flag 
        /// state of the view's model when this control changes values.
        /// </summary>
        private bool setDirtyFlagOnValueChange = true;
        private bool _isShown = true;              
        private bool _isShownFramework = true;

        /// <summary>
        /// Tells us if the view programmer wants the control to be editable.
        /// </summary>
        private bool _ignoreControl;
        private bool _isEditable;
    }
}
