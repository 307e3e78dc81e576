using System.ComponentModel;
using TelveTro.Common.Model.Controls;

namespace TelveTro.Common.Controls.SmartControls {
    /// <summary>
    /// Check editor whose enabled and visible states follow the view flags through the
    /// ISmartControl properties.
    /// </summary>
    public class SmartCheckbox : Infragistics.Win.UltraWinEditors.UltraCheckEditor, ISmartControl {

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

            // Setting IgnoreControl always turns SupportInterface on, even when the value set is
            // false.
            set {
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
        [Description("Tells us if the view programmer wants this control to be changeable.")]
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
        [Description("Tells us if the view architecture uses this control as a type of ISmartControl for enabling/disabling.")]
        [DefaultValue( false )]
        [MergableProperty( true )]
        public bool SupportInterface { get; set; }

        /// <summary>
        /// Tells us if the view architecture wants this control to 
        /// cause the data dirty flag to be set when it's value is changed.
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
        /// Guards against a second Dispose call, so the event lists are disposed only once.
        /// </summary>
        private bool _disposed;         // To detect redundant calls

        protected override void Dispose(bool disposing) {
            if (_disposed) return;
            _disposed = true;

            base.Dispose(disposing);

            if (disposing) {

                // The event lists are disposed after the base dispose has run, and only on an
                // explicit dispose, not from a finalizer.
                EventsOptimized.Dispose();

                Events.Dispose();
                
            }
        }
        #endregion

        #region UpdateControlState
        private void UpdateControlState() {
            // Both flags must be true; the IsEditable default of false leaves the control disabled
            // until the view enables it.
            Enabled = IsEditable && IsChangeable;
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
