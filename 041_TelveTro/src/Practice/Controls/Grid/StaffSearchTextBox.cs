/*
 * Configures a drop-down search editor that picks a staff member by staff key, with optional
 * restrictions on which staff appear. Construction is skipped entirely when any parent is in
 * design mode. Opening an entry for editing first checks the user's office rights for that staff
 * member's office, and refuses with a message when they are lacking. Each filter property stores
 * its value and, only when it changes, calls RebuildSystemFilter, which ANDs together one
 * condition per enabled option into SystemFilter.
 */
using JetBrains.Annotations;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using static TelveTro.Common.Controls.OnTheFlyStarter;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;
using Expression = TelveTro.Common.DataService.Expression;
using FieldReference = TelveTro.Common.DataService.FieldReference;

namespace TelveTro.Practice.Controls.Grid
{
    public class StaffSearchTextBox : SearchUltraTextEditor
    {
        public StaffSearchTextBox()
        {
            // In design mode the constructor returns before anything is set, including
            // FinishConstructorInitialization, so no search configuration, auto-completer or
            // permissions exist on the designer surface.
            if (ControlsZenlelixEnvironment.IsAnyParentInDesignMode(this))
            {
                return;
            }
            InitializerInformation = new DropDownSearchFilterIntializer
            {
                Entity = StaffEntity.Instance,
            };

            BuildColumnDescriptors();

            SearchTextParent.AutoCompleter = new StaffAutoCompleter();
            SearchTextParent.TableName = "Staff";
            SearchTextParent.ChildKeyMember = "staff_KEY";
            SearchTextParent.ChildIdMember = "staff_id";
            SearchTextParent.ChildDescriptionMember = "description";
            OnTheFlyStrings = new StaffOnTheFlyStrings();

            // This is checked once per instance, so a null static delegate at construction leaves
            // this instance without a create-screen delegate for good.
            if (CreateOnTheFlyScreenDelegate == null)
            {
                CreateScreenDelegate = null;
            }
            else
            {
                CreateScreenDelegate = (args) => CreateOnTheFlyScreenDelegate(this);
            }
            DefaultMaxLength = StaffEntity.DescriptionColumnDescriptor.Precision;

            // Without a current authorization, the Allow flags keep their base values.
            AuthorizationToken authorization = ServiceManager.TryGetCurrentAuthorization;
            if (authorization != null)
            {
                AllowAdd = authorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Add);
                AllowEdit = authorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Edit_Others);
                AllowDelete = authorization.Privileges.HasRole(Privileges.CSP_Data_Staff_Delete);
            }

            FinishConstructorInitialization();
        }

        private void BuildColumnDescriptors()
        {
            // Cleared first so the rebuild from PerformTranslation replaces the columns rather
            // than appending to them.
            InitializerInformation.Columns.Clear();
            InitializerInformation.Columns.AddRange(new[]
            {
                new GridColumnDescriptor(StaffEntity.StaffKeyColumnDescriptor)
                {
                    IsKeyValue = true
                },
                new GridColumnDescriptor(StaffEntity.StaffIdColumnDescriptor)
                {
                    LabelGetter = () => DesktopEntityExtensions.GetCaption(Common.Formatter.CurrentUICulture, "Staff", "staff_id"),
                    SortOption = GridColumnSortOption.Normal,
                },
                new GridColumnDescriptor(StaffEntity.DescriptionColumnDescriptor)
                {
                    LabelGetter = () => DesktopEntityExtensions.GetCaption(Common.Formatter.CurrentUICulture, "Staff", "description"),
                    Width = 2,
                },
            });
        }

        /// <summary>
        /// Rebuilding first gives the base translation fresh column descriptors.
        /// </summary>
        public override void PerformTranslation()
        {
            BuildColumnDescriptors();
            base.PerformTranslation();
        }

        /// <summary>
        /// itemValue is the selected staff key and is unboxed as an int, so it must be a boxed int.
        /// </summary>
        protected override void EditEntry(object itemValue)
        {
            IDataService dataService = ServiceManager.CurrentDataService;

            // The office key lookup is passed as a function, so HasOfficeRights decides whether
            // the query against the staff row runs. The `as int?` turns any result that is not an
            // int into null.
            bool userHasOfficeRights = TableModules.Staff.HasOfficeRights(
                dataService.Authorization,
                Privileges.CSP_Data_Client_View_MOSS,
                Privileges.CSP_Data_Client_View_MOSO,
                officeKeyFunction: () =>
                {
                    var query = Entities.Staff
                            .Restrict(Fields.StaffKey == (int)itemValue)
                            .DropAllBut(Fields.OfficeKey);
                    return dataService.QueryScalar(query) as int?;
                });
            // Without rights, the user sees an information box owned by the containing form and
            // titled with the product name, with the plural glossary terms for office and staff
            // filled into the prompt. The base edit is never reached.
            if (!userHasOfficeRights)
            {
                string warning = StringFormatter.Format(ControlStrings.StaffSearchTextBox_InsufficientStaffMultiOfficeSecurityPrompt,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Office_s).Plural,
                    GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Staff_s).Plural);
                MessageBox.Show(FindForm(),
                    warning,
                    BrandManager.GetProductName(Common.Formatter.CurrentUICulture),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Information
                    );
                return;
            }

            base.EditEntry(itemValue);
        }

        private static OnTheFlyStarter.CreateScreenDelegate _createOnTheFlyScreenDelegate = null;

        public static OnTheFlyStarter.CreateScreenDelegate CreateOnTheFlyScreenDelegate
        {
            get
            {
                return _createOnTheFlyScreenDelegate;
            }
            set
            {
                _createOnTheFlyScreenDelegate = value;
            }
        }

        /// <summary>
        /// Backing store shared by FilterByStaffKey and FilterByStaffKeys; null means no key
        /// restriction.
        /// </summary>
        private IEnumerable<int> _filterByStaffKeys = null;
        /// <summary>
        /// Filters staff based on staffKey
        /// </summary>
        [DefaultValue(null)]
        public int? FilterByStaffKey
        {
            get
            {
                // Only the first key is reported: with keys {7, 9} this returns 7, and with an
                // empty collection FirstOrDefault yields 0 rather than null.
                if (_filterByStaffKeys != null)
                {
                    return _filterByStaffKeys.FirstOrDefault();
                }
                return null;
            }
            set
            {
                // A single key is stored as a one-element array and null clears the key
                // restriction, both through FilterByStaffKeys so the filter is rebuilt.
                FilterByStaffKeys = (value == null) ? null : new[] { value.Value };
            }
        }

        /// <summary>
        /// Filters staff based on staffKey
        /// </summary>
        [DefaultValue(null)]
        public IEnumerable<int> FilterByStaffKeys
        {
            get
            {
                return _filterByStaffKeys;
            }
            set
            {
                // The comparison is by reference, so assigning a new collection with the same keys
                // still rebuilds the filter.
                if (_filterByStaffKeys != value)
                {
                    _filterByStaffKeys = value;
                    RebuildSystemFilter();
                }
            }
        }

        private int? _filterByNotStaffKey = null;
        /// <summary>
        /// Excludes the staff with this staffKey
        /// </summary>
        [DefaultValue(null)]
        public int? FilterByNotStaffKey
        {
            get
            {
                return _filterByNotStaffKey;
            }
            set
            {
                if (_filterByNotStaffKey != value)
                {
                    _filterByNotStaffKey = value;
                    RebuildSystemFilter();
                }
            }
        }

        private bool _filterActiveOnly = false;

        /// <summary>
        /// Indicates whether or not only actively employed staff should be included in the search results.
        /// </summary>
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

        private bool _filterByNotLeft = false;
        /// <summary>
        /// Indicates whether or not only staff without a date left should be included in the search results.
        /// </summary>
        [DefaultValue(false)]
        public bool FilterByNotLeft
        {
            get 
            {
                return _filterByNotLeft; 
            }
            set
            {
                if (_filterByNotLeft != value)
                {
                    _filterByNotLeft = value;
                    RebuildSystemFilter();
                }
            }
        }

        private bool _filterByHasActiveBenefits = false;
        /// <summary>
        /// Indicates whether or not only staff with an active benefit should be included in the search results.
        /// </summary>
        [DefaultValue(false)]
        public bool FilterByHasActiveBenefits
        {
            get
            {
                return _filterByHasActiveBenefits;
            }
            set
            {
                if (_filterByHasActiveBenefits != value)
                {
                    _filterByHasActiveBenefits = value;
                    RebuildSystemFilter();
                }
            }
        }

        private int? _filterByActiveBenefitKey = null;
        /// <summary>
        /// Filters staff having the active benefit with this benefitKey
        /// </summary>
        [DefaultValue(null)]
        public int? FilterByActiveBenefitKey
        {
            get
            {
                return _filterByActiveBenefitKey;
            }
            set
            {
                if (_filterByActiveBenefitKey != value)
                {
                    _filterByActiveBenefitKey = value;
                    RebuildSystemFilter();
                }
            }
        }

        /// <summary>
        /// Setting this to null removes the office security condition on the next rebuild.
        /// </summary>
        private Privilege _filterByOtherOfficeSecurityPrivilege = null;
        /// <summary>
        /// Restricts staff by office security for this privilege
        /// </summary>
        [DefaultValue(null)]
        public Privilege FilterByOtherOfficeSecurityPrivilege
        {
            get
            {
                return _filterByOtherOfficeSecurityPrivilege;
            }
            set
            {
                if (_filterByOtherOfficeSecurityPrivilege != value)
                {
                    _filterByOtherOfficeSecurityPrivilege = value;
                    RebuildSystemFilter();
                }
            }
        }

        private void RebuildSystemFilter()
        {
            // Each enabled option is ANDed onto a filter that starts as null, so with no option
            // set SystemFilter becomes null. For example, FilterActiveOnly true and
            // FilterByNotStaffKey 5 give status equal to Active and staff key not equal to 5.
            Expression filter = null;
            if (_filterByStaffKeys != null)
            {
                // Each key is cast to Expression so the list can feed the In comparison.
                filter &= Fields.StaffKey.In(_filterByStaffKeys.Select(x => (Expression)x));
            }
            if (_filterByNotStaffKey.HasValue)
            {
                filter &= Fields.StaffKey != _filterByNotStaffKey.Value;
            }
            if (_filterActiveOnly)
            {
                filter &= Fields.StaffStatusKey == PracticeSchema.Enumerations.StaffStatus.Active;
            }
            if (_filterByNotLeft)
            {
                // Staff with any date left value are excluded.
                filter &= Fields.DateLeft.IsNull();
            }
            // A benefit key alone is enough to turn this on, so FilterByActiveBenefitKey implies
            // an active-benefit restriction even while FilterByHasActiveBenefits is false.
            if (_filterByHasActiveBenefits || _filterByActiveBenefitKey.HasValue)
            {
                Expression benefitFilter = Fields.Active == true;

                if (_filterByActiveBenefitKey.HasValue)
                {
                    benefitFilter &= Fields.BenefitKey == _filterByActiveBenefitKey.Value;
                }

                // Builds a subquery of StaffBenefit rows that are active, and that match the
                // benefit key when one is set, reduced to their staff keys. The staff shown are
                // those whose key is in that set.
                var staffBenefitFilter = Entities.StaffBenefit
                    .Restrict(benefitFilter)
                    .DropAllBut(Fields.StaffKey);

                filter &= Fields.StaffKey.In(staffBenefitFilter);
            }
            if (_filterByOtherOfficeSecurityPrivilege != null)
            {
                // The current authorization is read at rebuild time, so the office restriction
                // reflects the user signed in when a filter property last changed.
                filter &= TableModules.Staff.OfficeSecurityRestriction(ServiceManager.CurrentDataService.Authorization, _filterByOtherOfficeSecurityPrivilege, Fields.OfficeKey, null);
            }

            SystemFilter = filter;
        }
    }
}
