/*
 * Binds a spinner-style picker of seven localized phone types to optional phone and extension
 * editors, and exposes the chosen type as a one-based key. The constructor fills and styles the
 * picker, caps the editor lengths from the contact phone column limits, and selects the picker
 * entry at Index. Picker text changes are re-raised as ValueChanged, and ResetContactPhoneTypeKey
 * restores the default position held in Index.
 */
using System;
using static TelveTro.PracticeSchema.TableModules.ContactPhone;
using System.ComponentModel;
using TelveTro.Common.Controls;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win.UltraWinEditors;

namespace TelveTro.Practice.Presentation.Setup
{
    public class ContactPhoneNumber
    {
        #region Member Variables

        UltraTextEditor _ultraTextEditor1;
        ContextMenuButtonWithTableLayout _picker;
        UltraTextEditor _ultraTextEditor2;
        int _index;
        #endregion

        #region Constructor

        /// <summary>
        /// The picker is dereferenced at once, so it must not be null; either editor may be null,
        /// and then it is left unconfigured and Phone or Extension returns null.
        /// </summary>
        public ContactPhoneNumber(ContextMenuButtonWithTableLayout picker, UltraTextEditor ultraTextEditor1 = null, UltraTextEditor ultraTextEditor2 = null)
        {
            _picker = picker;
            _ultraTextEditor1 = ultraTextEditor1;
            _ultraTextEditor2 = ultraTextEditor2;

            _picker.DropButtonDockStyle = System.Windows.Forms.DockStyle.None;
            _picker.Items = PickerItems;
            _picker.Style = TelveTro.Common.Controls.ContextMenuButtonStyle.Spinner;
            _picker.TextChanged += Control_ValueChanged;

            // _index is still zero here, so the picker starts on the first item.
            ResetContactPhoneTypeKey();

            if (_ultraTextEditor1 != null)
                _ultraTextEditor1.MaxLength = PhoneColumnDescriptor.MaxLength;

            if (_ultraTextEditor2 != null)
                _ultraTextEditor2.MaxLength = ExtensionColumnDescriptor.MaxLength;
        }
        #endregion

        #region Events

        public event EventHandler ValueChanged;
        #endregion

        #region Public Properties
        [Browsable(true)]
        public int Index
        {
            get { return _index; }
            set
            {
                // Reselecting only on a change means that assigning the same Index again keeps the
                // user's picker choice; ResetContactPhoneTypeKey forces the reset.
                if (_index != value)
                {
                    _index = value;
                    ResetContactPhoneTypeKey();
                }
            }
        }

        [Browsable(false)]
        public ContextMenuButtonWithTableLayout Picker
        {
            get { return _picker; }
        }

        [Browsable(false)]
        public UltraTextEditor Phone
        {
            get { return _ultraTextEditor1; }
        }

        [Browsable(false)]
        public UltraTextEditor Extension
        {
            get { return _ultraTextEditor2; }
        }


        /// <summary>
        /// Gets or Sets the ContactPhoneTypeKey of the Phone Control.
        /// </summary>
        public int ContactPhoneTypeKey
        {
            get
            {
                // Returns Picker.Index plus one when it is a valid item position, e.g. index 2
                // gives key 3; an out-of-range index falls back to the default Index plus one.
                for (var i = 0; i < Picker.Items.Length; ++i)
                {
                    if (i == Picker.Index)
                        return i + 1;
                }

                return _index + 1;
            }
            set
            {
                // Keys are one-based, so key 1 selects the first item.
                Picker.Index = value - 1;
            }
        }
        #endregion

        #region Public Methods

        internal void PerformTranslation()
        {
            // Reassigning rebuilds the entries from the resource strings in effect now, so the
            // names follow a language change.
            _picker.Items = PickerItems;
        }

        public void ResetContactPhoneTypeKey()
        {
            Picker.Index = Index;
        }

        #endregion

        #region Event Handlers

        void Control_ValueChanged(object sender, EventArgs e)
        {
            ValueChanged?.Invoke(sender, e);
        }
        #endregion

        #region Private Properties

        internal static string[] PickerItems
        {
            get
            {
                // A new array is built on each call; the order fixes each type's key, from
                // Business as 1 to Other as 7.
                return new string[]
                           {
                               TelveTro.Practice.Resources.Strings.ContactSetup_PickerItemBusiness,
                               TelveTro.Practice.Resources.Strings.ContactSetup_PickerItemFax,
                               TelveTro.Practice.Resources.Strings.ContactSetup_PickerItemCar,
                               TelveTro.Practice.Resources.Strings.ContactSetup_PickerItemHome,
                               TelveTro.Practice.Resources.Strings.ContactSetup_PickerItemMobile,
                               TelveTro.Practice.Resources.Strings.ContactSetup_PickerItemPager,
                               TelveTro.Practice.Resources.Strings.ContactSetup_PickerItemOther
                           };
            }
        }

        #endregion
    }
}
