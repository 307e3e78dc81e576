using System;
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Model.Controls;
using TelveTro.Common.Services;
using Infragistics.Shared;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

namespace TelveTro.Common.Controls.SmartControls {
    #region UltraComboEditor Descendants

    /// <summary>
    ///     The smart time selector control.
    /// </summary>
    public class SmartTimeSelector : UltraComboEditor, ISmartControl {
        /// <summary>
        ///     Field used to cache value behind the <i>IsChangeable</i> property.
        /// </summary>
        private bool _isChangeable = true;

        /// <summary>
        ///     Field used to cache value behind the <i>IsEditable</i> property.
        /// </summary>
        private bool _isEditable;

        /// <summary>
        ///     Field used to cache value behind the <i>IsShown</i> property.
        /// </summary>
        private bool _isShown = true;

        /// <summary>
        ///     Field used to determine if the framework wants the control to be visible.
        /// </summary>
        private bool _isShownFramework = true;

        /// <summary>
        ///     Cached value behind the <i>SetDirtyFlagOnValueChange</i> property.
        /// </summary>
        private bool _setDirtyFlagOnValueChange = true;

        /// <summary>
        ///     Flag used to keep track of whether the control is disposed or not.
        /// </summary>
        private bool _disposed;

        /// <summary>
        ///     Cached value behind the <i>IgnoreControl</i> property
        /// </summary>
        private bool _ignoreControl;

        /// <summary>
        ///     Tells us if common code should ignore manipulating this controls editable state.
        /// </summary>
        [Browsable(true)]
        [Category("SmartControl")]
        [Description("Tells us if common code should ignore manipulating this controls editable state.")]
        [DefaultValue(false)]
        [MergableProperty(true)]
        public bool IgnoreControl {
            get => _ignoreControl;
            set {
                _ignoreControl = value;
                // Setting this property, even to false, also turns on SupportInterface, so a
                // designer-set value always opts the control into the interface.
                SupportInterface = true;
            }
        }

        /// <summary>
        ///     Tells us if the view wants this control to be editable.
        /// </summary>
        [Browsable(false)]
        [Category("SmartControl")]
        [Description("Tells us if the view wants this control to be editable.")]
        [DefaultValue(false)]
        [MergableProperty(true)]
        public bool IsEditable {
            get => _isEditable;
            set {
                _isEditable = value;
                if (!IgnoreControl) {
                    // When IgnoreControl is set, the view's request is stored but the Enabled and
                    // ReadOnly state is left untouched; a later IsChangeable change still applies
                    // it.
                    updateControlState();
                }
            }
        }

        /// <summary>
        ///     Use this to disable the control even when the view is in edit/add mode.
        /// </summary>
        [Browsable(true)]
        [Category("SmartControl")]
        [Description("Use this to disable the control even when the view is in edit/add mode.")]
        [DefaultValue(true)]
        [MergableProperty(true)]
        public bool IsChangeable {
            get => _isChangeable;
            set {
                _isChangeable = value;
                // Unlike IsEditable, this setter always updates the state regardless of
                // IgnoreControl, and also turns on SupportInterface.
                SupportInterface = true;
                updateControlState();
            }
        }

        /// <summary>
        ///     Tells us if the view architecture uses this control as a type of ISmartControl for enabling/disabling.
        /// </summary>
        [Browsable(true)]
        [Category("SmartControl")]
        [Description("Set this to true if you want to use the IsChangeable flag. " +
                     "Tells us if the view architecture uses this control as a type of ISmartControl for enabling/disabling.")]
        [DefaultValue(false)]
        [MergableProperty(true)]
        public bool SupportInterface { get; set; }

        /// <summary>
        ///     Flag that determines if we cause the dirty flag to be set when our value is changed.
        /// </summary>
        [Browsable(true)]
        [Category("SmartControl")]
        [Description("Flag that determines if we cause the dirty flag to be set when our value is changed.")]
        [DefaultValue(true)]
        [MergableProperty(true)]
        public bool SetDirtyFlagOnValueChange {
            get => _setDirtyFlagOnValueChange;
            set => _setDirtyFlagOnValueChange = value;
        }

        /// <summary>
        ///     Use this to hide the control outside of the available services framework.
        /// </summary>
        [Browsable(true)]
        [Category("SmartControl")]
        [Description("Use this to hide the control outside of the available services framework.")]
        [DefaultValue(true)]
        [MergableProperty(true)]
        public bool IsShown {
            get => _isShown;
            set {
                _isShown = value;
                // Visibility needs both this flag and IsShownFramework, so either one alone can
                // hide the control.
                UpdateControlVisibility();
            }
        }

        /// <summary>
        ///     Tells us if the available services framework wants this control to be visible.
        /// </summary>
        [Browsable(false)]
        [Category("SmartControl")]
        [Description("Tells us if the available services framework wants this control to be visible.")]
        [DefaultValue(true)]
        [MergableProperty(true)]
        public bool IsShownFramework {
            get => _isShownFramework;
            set {
                _isShownFramework = value;
                UpdateControlVisibility();
            }
        }

        /// <summary>
        ///     Overriden method.
        /// </summary>
        /// <param name="disposing">
        ///     Flag used to dispose objects.
        /// </param>
        /// <exception cref="Exception">
        ///     Thrown by the base class.
        /// </exception>
        protected override void Dispose(bool disposing) {
            // Guards against running the base dispose and the event list disposal twice when
            // Dispose is called more than once.
            if (_disposed) {
                return;
            }

            _disposed = true;

            // Base disposal runs first, so the event lists are disposed only after the base class
            // has finished with them.
            base.Dispose(disposing);

            if (disposing) {
                EventsOptimized.Dispose();
                Events.Dispose();
            }
        }

        /// <summary>
        ///     Used to disable the control when any requirements are not met.
        /// </summary>
        private void updateControlState() {
            // Enabled only when the view wants editing and the control is changeable; for example
            // IsEditable true with IsChangeable false leaves it disabled.
            Enabled = IsEditable && IsChangeable;

            // ReadOnly is cleared only on enabling; disabling leaves ReadOnly as it was, so a
            // control made read-only elsewhere stays so once re-enabled.
            if (Enabled) {
                ReadOnly = false;
            }
        }

        /// <summary>
        ///     Used to hide the control when any requirements are not met.
        /// </summary>
        private void UpdateControlVisibility() {
            // Both flags start true, so the control stays visible until one of them is set false.
            Visible = IsShown && IsShownFramework;
        }
    }

    #endregion
}
