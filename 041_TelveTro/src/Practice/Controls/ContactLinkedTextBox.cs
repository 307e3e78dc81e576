/*
 * Builds a contact auto-complete text box whose suggestions are narrowed by a system filter. The
 * three filter properties and every selection change call RebuildSystemFilter, which recomputes
 * the whole filter from the current state rather than patching the previous one, so the order in
 * which filters are set does not matter.
 */
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;
using TelveTro.PracticeSchema.Enumerations;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using System.ComponentModel;
using System.Windows.Forms;

namespace TelveTro.Practice.Controls
{
    /// <summary>
    /// Summary description for ContactLinkedTextBox.
    /// </summary>
    public class ContactLinkedTextBox : LinkedTextBox
    {
        private ContactType[] _filterIncludeContactTypes;
        private int? _filterByNotContactKey;
        private bool _filterActiveOnly;

        public ContactLinkedTextBox()
            : base(new ContactAutoCompleter())
        {
            // When the Visual Studio environment flag is set, the privilege lookup is skipped and
            // AllowAdd keeps its inherited value.
            if (!TelveTro.Common.ZenlelixEnvironment.InVisualStudio)
            {
                //we can only add a contact if we have the
                //CSP_Data_Contact_Standalone_Edit privilege.
                this.AllowAdd = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Contact_Standalone_Edit);
            }


            this.OnTheFlyStrings = new ContactOnTheFlyStrings();

        }

        #region filters

        [DefaultValue(null)]
        public ContactType[] FilterIncludeContactTypes
        {
            get { return _filterIncludeContactTypes; }
            set
            {
                // Arrays compare by reference here: assigning a new array with the same contents
                // still rebuilds, while changing elements of the current array in place does not
                // rebuild until something else triggers it.
                if (_filterIncludeContactTypes != value)
                {
                    _filterIncludeContactTypes = value;
                    RebuildSystemFilter();
                }
            }
        }

        [DefaultValue(null)]
        public int? FilterByNotContactKey
        {
            get { return _filterByNotContactKey; }
            set
            {
                // Nullable comparison treats two nulls as equal, so clearing an already-null key
                // does nothing.
                if (_filterByNotContactKey != value)
                {
                    _filterByNotContactKey = value;
                    // Setting a filter takes effect at once only through this rebuild.
                    // FilterIncludeContactTypes rebuilds in the same way.
                    RebuildSystemFilter();
                }
            }
        }

        [DefaultValue(false)]
        public bool FilterActiveOnly
        {
            get { return _filterActiveOnly; }
            set
            {
                if (_filterActiveOnly != value)
                {
                    _filterActiveOnly = value;
                    RebuildSystemFilter();
                }
            }
        }

        #endregion

        #region AutoComplete methods

        /// <summary>
        /// Rebuilding after each selection change removes the newly selected contacts from further
        /// suggestions.
        /// </summary>
        protected override void OnSelectionChanged()
        {
            base.OnSelectionChanged();
            RebuildSystemFilter();
        }



        #endregion

        #region Private Methods

        private void RebuildSystemFilter()
        {
            // Starts from null and ANDs in every condition that applies; for example, types T1 and
            // T2, not-key 5, active only and selected keys 7 and 9 give: type in {T1, T2} AND key
            // != 5 AND status Active AND key != 7 AND key != 9 AND the office restriction.
            Expression systemFilter = null;
            if (_filterIncludeContactTypes != null)
            {
                systemFilter &= Fields.ContactTypeKey.In(Expression.ToArray(_filterIncludeContactTypes));
            }
            if (_filterByNotContactKey != null)
            {
                systemFilter &= Fields.ContactKey != _filterByNotContactKey.Value;
            }
            if (_filterActiveOnly)
            {
                systemFilter &= Fields.ContactStatusKey == ContactStatus.Active;
            }
            int[] selectedValues = System.Linq.Enumerable.ToArray(this.GetSelectedValues());
            foreach (int conKey in selectedValues)
            {
                systemFilter &= Fields.ContactKey != conKey;
            }

            //no user should see the the contacts of users in other offices, except certain users
            systemFilter &= TableModules.Contact.GetMultipleOfficeViewRestriction(ServiceManager.CurrentDataService);

            // Assigning SystemFilter replaces the previous filter entirely.
            this.SystemFilter = systemFilter;
        }

        #endregion
    }
}
