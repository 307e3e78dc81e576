/*
 * Makes a button whose Enabled and Visible are each the AND of two flags: IsEditable with
 * IsChangeable for Enabled, and IsShown with IsShownFramework for Visible. Setting any of these
 * four flags recomputes the matching property, except that IsEditable skips the recompute while
 * IgnoreControl is true. Setting IgnoreControl or IsChangeable also turns SupportInterface on.
 * Dispose does its work only on the first call.
 */
using System.ComponentModel;
using TelveTro.Common.Model.Controls;

namespace TelveTro.Common.Controls.SmartControls
{
    /// <summary>
    /// SmartButton implementation - custom button that can uses IsEditable in conjunction with the framework for setting 
    /// underlying control state.
    /// </summary>
    public class SmartButton : Infragistics.Win.Misc.UltraButton, ISmartControl
    {
        #region Fields

        private bool _ignoreControl;
        private bool _isChangeable = true;
        private bool setDirtyFlagOnValueChange = true;
        /// <summary>
        /// Starts false, but Enabled only follows it once IsEditable or IsChangeable is set; until
        /// then the button keeps its own Enabled state.
        /// </summary>
        private bool _isEditable;
        private bool _isShown = true;
        private bool _isShownFramework = true;
        private bool _disposed = false;

        #endregion

        #region Public properties

        [Browsable(true)]
        [Category("SmartControl")]
        [Description("Tells us if common code should ignore manipulating this controls editable state.")]
        [DefaultValue(false)]
        [MergableProperty(true)]
        public bool IgnoreControl
        {
            get => _ignoreControl;
            set
            {
                _ignoreControl = value;
                // Any assignment, even false, switches SupportInterface on, and nothing in this
                // class switches it back off.
                SupportInterface = true;
            }
        }

        [Browsable(false)]
        [Category("SmartControl")]
        [Description("Tells us if the view wants this control to be editable.")]
        [DefaultValue(false)]
        [MergableProperty(true)]
        public bool IsEditable
        {
            get => _isEditable;
            set
            {
                _isEditable = value;

                // The value is stored even when the control is ignored, so a later IsChangeable
                // assignment still combines it into Enabled.
                if (!IgnoreControl)
                {
                    UpdateControlState();
                }
            }
        }

        [Browsable(true)]
        [Category("SmartControl")]
        [Description("Use this to disable the control even when the view is in edit/add mode.")]
        [DefaultValue(true)]
        [MergableProperty(true)]
        public bool IsChangeable
        {
            get => _isChangeable;
            set
            {
                _isChangeable = value;
                SupportInterface = true;
                // Not gated by IgnoreControl, so this can change Enabled even on an ignored
                // control.
                UpdateControlState();
            }
        }

        /// <summary>
        /// Set this to true if you want to use the IsChangeable flag. Tells us if the view architecture uses this control
        /// as a type of <see cref="T:ISmartControl"/> for enabling/disabling.
        /// </summary>
        [Browsable(true)]
        [Category("SmartControl")]
        [Description("Set this to true if you want to use the IsChangeable flag. Tells us if the view architecture uses this control as a type of ISmartControl for enabling/disabling.")]
        [DefaultValue(false)]
        [MergableProperty(true)]
        public bool SupportInterface { get; set; }

        [Browsable(true)]
        [Category("SmartControl")]
        [Description("Flag that determines if we cause the dirty flag to be set when our value is changed.")]
        [DefaultValue(true)]
        [MergableProperty(true)]
        public bool SetDirtyFlagOnValueChange
        {
            get => setDirtyFlagOnValueChange;
            set => setDirtyFlagOnValueChange = value;
        }

        [Browsable(true)]
        [Category("SmartControl")]
        [Description("Use this to hide the control outside of the available services framework.")]
        [DefaultValue(true)]
        [MergableProperty(true)]
        public bool IsShown
        {
            get => _isShown;
            set
            {
                _isShown = value;
                // For example, IsShown true with IsShownFramework false leaves the button hidden,
                // because both must be true.
                UpdateControlVisibility();
            }
        }

        [Browsable(false)]
        [Category("SmartControl")]
        [Description("Tells us if the available services framework wants this control to be visible.")]
        [DefaultValue(true)]
        [MergableProperty(true)]
        public bool IsShownFramework
        {
            get => _isShownFramework;
            set
            {
                _isShownFramework = value;
                UpdateControlVisibility();
            }
        }
        #endregion

        #region Overrides

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // Guards against a second call disposing the base control and the event lists again.
            if (_disposed)
            {
                return;
            }
            _disposed = true;
            base.Dispose(disposing);
            // The event lists are released only on explicit disposal, after the base control has
            // been disposed.
            if (disposing)
            {
                //  free other state (managed objects).
                //
                EventsOptimized.Dispose();
                Events.Dispose();
            }
        }
        #endregion

        #region Private members

        private void UpdateControlState()
        {
            // For example, IsEditable true with IsChangeable false gives Enabled false; only both
            // true enables the button.
            Enabled = IsEditable && IsChangeable;
        }

        private void UpdateControlVisibility()
        {
            // Hiding from either source wins: the button is visible only when both IsShown and
            // IsShownFramework are true.
            Visible = IsShown && IsShownFramework;
        }

        #endregion
    }
}
