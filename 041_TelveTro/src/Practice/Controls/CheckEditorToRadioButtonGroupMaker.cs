using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using Infragistics.Win;
using Infragistics.Win.UltraWinEditors;

namespace TelveTro.Practice.Controls
{
    /// <summary>
    /// Creates a group of ultra check editors that function as radio buttons, preventing any checks to be active except the
    /// last one actively checked by the user.
    /// </summary>
    public class CheckEditorToRadioButtonGroupMaker
    {
        #region Members

        private UltraCheckEditor _changingEditor;
        private bool _enabled;
        private readonly DynamicallyBindable<bool> ignoreCheckChanged = new DynamicallyBindable<bool>();
        private readonly List<UltraCheckEditor> _checkEditors = new List<UltraCheckEditor>();

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a group of ultra check editors that function as radio buttons, preventing any checks to be active except the
        /// last one actively checked by the user. Be sure to either pass the array of check editors into the constructor, or use the AddRange method
        /// to add the array of check editors after construction.
        /// </summary>
        /// <param name="ultraCheckEditors">Array of UltraCheckEditors to group together.</param>
        public CheckEditorToRadioButtonGroupMaker(params UltraCheckEditor[] ultraCheckEditors)
        {
            if (ultraCheckEditors != null)
            {
                AddRange(ultraCheckEditors);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Adds an array of UltraCheckEditors to make behave as a group of radio buttons. The editors affected become a group, so adding some default one
        /// in may influence the default behavior.
        /// </summary>
        /// <param name="ultraCheckEditors">Array of UltraCheckEditors to make behave as a group of radio buttons.</param>
        public void AddRange(UltraCheckEditor[] ultraCheckEditors)
        {
            // Editors are kept in the order they were added, so SelectedIndex follows the order of
            // every AddRange call combined.
            _checkEditors.AddRange(ultraCheckEditors);
            foreach (var ultraCheckEditor in ultraCheckEditors)
            {
                ultraCheckEditor.GlyphInfo = UIElementDrawParams.Office2007RadioButtonGlyphInfo;
                ultraCheckEditor.BeforeCheckStateChanged += UltraCheckEditor_BeforeCheckStateChanged;
                // The group counts as enabled when any added editor is enabled. The Enabled setter
                // then applies one state to all of them.
                if (ultraCheckEditor.Enabled)
                {
                    _enabled = true;
                }
            } 
        }
        #endregion

        #region EventHandlers

        private void UltraCheckEditor_BeforeCheckStateChanged(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Unchecking the other editors below raises this handler again. The flag lets those
            // changes through without recursing.
            if (ignoreCheckChanged.Value) return;
            var changingEditor = sender as UltraCheckEditor;
            // Clicking the editor that is already checked would uncheck it and leave the group
            // empty. Cancelling keeps exactly one editor checked.
            if (changingEditor == null || changingEditor.Checked)
            {
                e.Cancel = true;
                return;
            }
            // The flag is reset when the using block is disposed, even if setting Checked throws.
            using (ignoreCheckChanged.BoundTo(true))
            {
                // The sender is not checked yet while the handler runs, so SelectedIndex reads
                // this field during the change.
                _changingEditor = changingEditor;
                foreach (var ultraCheckEditor in _checkEditors)
                {
                    if (changingEditor != ultraCheckEditor)
                    {
                        ultraCheckEditor.Checked = false;
                    }
                }
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets whether or not the checkboxes are enabled.
        /// </summary>
        public bool Enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled!=value)
                {
                    _enabled = value;
                    foreach (var ultraCheckEditor in _checkEditors)
                    {
                        ultraCheckEditor.Enabled = value;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets which check editor is selected based on the index into the array used in AddRange
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                // While a change is in progress, the index of the editor being checked is
                // returned. Otherwise it is the first checked editor, or -1 when none is checked.
                var changingEditor = ignoreCheckChanged.Value ? _changingEditor : _checkEditors.FirstOrDefault(ultraCheckEditor => ultraCheckEditor.Checked);
                return changingEditor != null ? _checkEditors.IndexOf(changingEditor) : -1;
            }
            set
            {
                // Throws if value is outside the range of added editors. Setting Checked goes
                // through the handler above, which unchecks the rest.
                var checkedEditor = _checkEditors.First(ultraCheckEditor => _checkEditors.IndexOf(ultraCheckEditor) == value);
                checkedEditor.Checked = true;
            }
        }
        #endregion
    }
}
