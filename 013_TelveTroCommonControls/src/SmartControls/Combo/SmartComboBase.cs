using System;
using System.ComponentModel;
using TelveTro.Common.Services;
using TelveTro.Common.Security;
using TelveTro.Common.Model.Controls;

namespace TelveTro.Common.Controls.SmartControls.Combo
{
    /// <summary>
    /// Smart combo base class.
    /// </summary>
    public class SmartComboBase : Controls.Grid.CommonDropDownList, ISmartControl, IUserPrivilegeConsumer
    {
        /// <summary>
        /// flag for working with the editable flag
        /// </summary>
        private bool _ignoreControl;

        /// <summary>
        /// To track the interface of the field.
        /// </summary>
        private bool _isEditable;

        /// <summary>
        /// Flag used to check wether the object has been disposed already.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Tells us if the field can be edited internally, whether it is on a form, or in a smart grid.
        /// </summary>
        private bool _isChangeable = true;

        /// <summary>
        /// Backing field.
        /// </summary>
        private bool _setDirtyFlagOnValueChange = true;

        /// <summary>
        /// Tells us if this control is shown at data entry/edit time.
        /// </summary>
        private bool _isShown = true;

        /// <summary>
        /// Backing field.
        /// </summary>
        private bool _isShownFramework = true;

        /// <summary>
        /// Constructor
        /// </summary>
        public SmartComboBase()
        {
            // This subscription is removed in Dispose under the same IsUserPreferenceAvailable
            // check. That keeps the add and the remove paired, so the service does not keep
            // disposed combos alive.
            if (IsUserPreferenceAvailable)
            {
                CommonServiceManager.UserPreferenceService.UserPreferencesChanged += UserPreferenceService_UserPreferencesChanged;
            }
        }

        /// <summary>
        /// Raises the <see cref="E:InitializeLayout"/> event.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnInitializeLayout(Infragistics.Win.UltraWinGrid.InitializeLayoutEventArgs e)
        {
            base.OnInitializeLayout(e);

            if (IsUserPreferenceAvailable)
            {
                // The colour is applied here as well as in the change handler. The handler only
                // runs when the preference changes, so without this call a newly laid-out list
                // would miss the current setting.
                SetAlternatingRowColors(DisplayLayout, CommonServiceManager.UserPreferenceService.UseAlternateRowColor);
            }
        }

        /// <summary>
        /// Drop down manager values
        /// </summary>
        protected internal Enum DropDownManagerTable { get; set; }

        #region ISmartControl Members

        /// <summary>
        /// This property is dependent on the use of an XSD in the dataset that is populating the object being edited.  Otherwise we cannot determine the field captions and use that for error reporting.
        /// Indentifies the a field prompt that should be used in the event of a data error when this fields value was being applied.  If this is not provided the underlying .Net message will be
        /// displayed instead of the field prompt.
        /// </summary>
        /// <remarks>Any non printable (i.e. VT) characters in the underlying Label control will be removed before being used as the FieldPromptText.</remarks>
        [Browsable(true),
        Description("Used to determine the database field caption the user sees when there's a problem with this control. If this is blank, then we'll use the text from the <controlName>Label control. You can also give the name of the control that you want us to match for the glossary text."),
        DefaultValue(null),
        MergableProperty(true)]
        public string GlossaryErrorCaption { get; set; }

        /// <summary>
        /// Use this to prevent the views from messing with this control.  This will mostly be useful when calculated
        /// fields get added to the framework - users should not be able to mess with the value of the calculated controls.
        /// This property is useful for lookups as well - i.e. Counties are driven by the Utility off of the city entry,
        /// so we don't want users messing with the value of the County drop down.
        /// </summary>
        [Browsable(true),
        Category("SmartControl"),
        Description("Tells us if common code should ignore manipulating this controls editable state."),
        DefaultValue(false),
        MergableProperty(true)]
        public bool IgnoreControl
        {
            get
            {
                return _ignoreControl;
            }

            set
            {
                _ignoreControl = value;
                // Setting IgnoreControl for any value, even false, turns on SupportInterface. The
                // view architecture then treats this control as an ISmartControl.
                SupportInterface = true;
            }
        }

        /// <summary>
        /// Used to track whether this control is editable or not
        /// </summary>
        [Browsable(false),
        Category("SmartControl"),
        Description("Tells us if the view wants this control to be editable."),
        DefaultValue(false),
        MergableProperty(true)]
        public bool IsEditable
        {
            get { return _isEditable; }
            set
            {
                _isEditable = value;
                // When IgnoreControl is true, the editable flag is recorded but Enabled is left
                // untouched. The view can still read IsEditable later.
                if (!IgnoreControl)
                {
                    UpdateControlState();
                }
            }
        }
        /// <summary>
        /// Use this to prevent the views from messing with this control.  This will mostly be useful when calculated
        /// fields get added to the framework - users should not be able to mess with the value of the calculated controls.
        /// </summary>
        [Browsable(true),
        Category("SmartControl"),
        Description("Use this to disable the control even when the view is in edit/add mode."),
        DefaultValue(true),
        MergableProperty(true)]
        public bool IsChangeable
        {
            get
            {
                return _isChangeable;
            }

            set
            {
                // Unlike IsEditable, this always updates the control state, even when
                // IgnoreControl is set. It also turns on SupportInterface.
                _isChangeable = value;
                SupportInterface = true;
                UpdateControlState();
            }
        }

        /// <summary>
        /// Used to tell the view architecture that this control uses the interface when deciding about editable state for
        /// this control.
        /// </summary>
        [Browsable(true),
        Category("SmartControl"),
        Description("Set this to true if you want to use the IsChangeable flag. Tells us if the view architecture uses this control as a type of ISmartControl for enabling/disabling."),
        DefaultValue(false),
        MergableProperty(true)]
        public bool SupportInterface { get; set; }

        /// <summary>
        /// This property flags the value of the ISmartControl specific property SetDirtyFlagOnValueChange
        /// </summary>
        [Browsable(true),
        Category("SmartControl"),
        Description("Flag that determines if we cause the dirty flag to be set when our value is changed."),
        DefaultValue(true),
        MergableProperty(true)]
        public bool SetDirtyFlagOnValueChange
        {
            get { return _setDirtyFlagOnValueChange; }
            set { _setDirtyFlagOnValueChange = value; }
        }

        /// <summary>
        /// Use this to override the framework controlled setting for Visible.
        /// </summary>
        [Browsable(true),
        Category("SmartControl"),
        Description("Use this to hide the control outside of the available services framework."),
        DefaultValue(true),
        MergableProperty(true)]
        public bool IsShown
        {
            get { return _isShown; }
            set
            {
                _isShown = value;
                // Visibility needs both the screen's IsShown and the framework's IsShownFramework.
                // Either one alone can hide the control.
                UpdateControlVisibility();
            }
        }

        /// <summary>
        /// Used to track whether this control is shown or not
        /// </summary>
        [Browsable(false),
        Category("SmartControl"),
        Description("Tells us if the available services framework wants this control to be visible."),
        DefaultValue(true),
        MergableProperty(true)]
        public bool IsShownFramework
        {
            get { return _isShownFramework; }
            set
            {
                _isShownFramework = value;
                UpdateControlVisibility();
            }
        }

        #endregion

        internal static bool IsUserPreferenceAvailable
        {
            // Both the designer and a missing preference service skip the preference hookup. The
            // constructor, layout and Dispose all use this same check.
            get { return !DesignEnvironment.InDevStudio && CommonServiceManager.UserPreferenceService != null; }
        }

        private void UpdateControlState()
        {
            // The control is enabled only when the view wants it editable and it is changeable.
            // ReadOnly is cleared when it is enabled, but is never set when it is disabled.
            Enabled = IsEditable && IsChangeable;
            if (Enabled)
            {
                ReadOnly = false;
            }
        }

        private void UpdateControlVisibility()
        {
            Visible = IsShown && IsShownFramework;
        }

        /// <summary>
        /// Configure drop down list
        /// </summary>
        public virtual void ConfigureDropDownList()
        {
            var culture = Formatter.CurrentCulture;
            // The enum values are compared as integers, so any enum whose value equals
            // DefinedLists.None counts as "no list" and configuration is skipped.
            if (Convert.ToInt32(DropDownManagerTable, culture) == Convert.ToInt32(DropDownListManagerBase.DefinedLists.None, culture))
            {
                return;
            }
            // This hands this control and its table to the shared manager instance.
            DropDownListManagerBase.Instance.ConfigureDropDownList(this, DropDownManagerTable);
        }

        internal Enum DetermineDefaultDDListType()
        {
            // With no binding on "Value", the current table is kept unchanged rather than reset to
            // None.
            var binding = DataBindings["Value"];
            if(binding == null)
            {
                return DropDownManagerTable;
            }
            return DetermineDefaultDDListType(binding.BindingMemberInfo.BindingField);
        }

        /// <summary>
        /// Determine default dd list type.
        /// </summary>
        /// <param name="p"></param>
        internal static Enum DetermineDefaultDDListType(string p)
        {
            var culture = Formatter.CurrentCulture;
            foreach (var definition in DropDownListManagerBase.ListDefinitions)
            {
                // Calculator and calendar lists are skipped, as are definitions with no
                // ValueMember, so only lookup lists can be picked from the field name.
                if (Convert.ToInt32(definition.DefinedList, culture) != Convert.ToInt32(DropDownListManagerBase.DefinedLists.CALCULATORDROPDOWN, culture)
                    && Convert.ToInt32(definition.DefinedList, culture) != Convert.ToInt32(DropDownListManagerBase.DefinedLists.CALCULATORDROPDOWNDOLLAR, culture)
                    && Convert.ToInt32(definition.DefinedList, culture) != Convert.ToInt32(DropDownListManagerBase.DefinedLists.CALCULATORDROPDOWNHOURS, culture)
                    && Convert.ToInt32(definition.DefinedList, culture) != Convert.ToInt32(DropDownListManagerBase.DefinedLists.CALCULATORDROPDOWNPERCENT, culture)
                    && Convert.ToInt32(definition.DefinedList, culture) != Convert.ToInt32(DropDownListManagerBase.DefinedLists.CALCULATORDROPDOWNRATE, culture)
                    && Convert.ToInt32(definition.DefinedList, culture) != Convert.ToInt32(DropDownListManagerBase.DefinedLists.CALENDARDROPDOWN, culture)
                    && !string.IsNullOrEmpty(definition.ValueMember))
                {
                    // This is a substring match, and the first definition in ListDefinitions order
                    // wins. For example, a ValueMember of "StateId" matches the field
                    // "BillStateId". A null field name would throw here.
                    if (p.Contains(definition.ValueMember))
                    {
                        return definition.DefinedList;
                    }
                }
            }

            // When no definition matches, the result is None, and ConfigureDropDownList then does
            // nothing.
            return DropDownListManagerBase.DefinedLists.None;
        }
        
        /// <summary>
        /// Determine default dd list type.
        /// </summary>
        /// <param name="p"></param>
         internal void DefaultDDListType(string p)
         {
             DropDownManagerTable = DetermineDefaultDDListType(p);
         }

        void UserPreferenceService_UserPreferencesChanged(object sender, EventArgs e)
         {
             // Called when the user changes preferences, so an open list picks up the new
             // alternating-row setting without being rebuilt.
             SetAlternatingRowColors(DisplayLayout, CommonServiceManager.UserPreferenceService.UseAlternateRowColor);
         }

        #region Dispose Methods
        /// <summary>
        /// Releases the unmanaged resources used by the <see cref="T:System.ComponentModel.Component"/> and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release.</param>
        protected override void Dispose(bool disposing)
        {
            // The guard makes repeated Dispose calls harmless. The unsubscribe and the base
            // dispose each run once.
            if (_disposed)
            {
                return;
            }

            // The handler is detached only on an explicit dispose. It is skipped when the service
            // was not available, which matches the constructor.
            if (disposing && IsUserPreferenceAvailable)
            {
                CommonServiceManager.UserPreferenceService.UserPreferencesChanged -= UserPreferenceService_UserPreferencesChanged;
            }

            _disposed = true;
            base.Dispose(disposing);
        }

        #endregion

        /// <summary>
        /// Applies the privileges.
        /// </summary>
        /// <param name="privileges">The privileges.</param>
        public virtual void ApplyPrivileges(PrivilegesBase privileges)
        {
        }
    }
}
