/*
 * Configures a drop-down search editor over staff records whose selected value is the staff
 * member's contact key rather than the staff key. The constructor points the search at the staff
 * entity and builds the grid columns. It then wires the staff contact auto-completer and
 * on-the-fly strings, sets the add, edit and delete permissions from the current authorization,
 * and calls FinishConstructorInitialization last. PerformTranslation rebuilds the columns before
 * handing off to the base, and FilterActiveOnly feeds RebuildSystemFilter, which replaces
 * SystemFilter.
 */
using JetBrains.Annotations;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using static TelveTro.Common.Controls.OnTheFlyStarter;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;
using Expression = TelveTro.Common.DataService.Expression;
using FieldReference = TelveTro.Common.DataService.FieldReference;

namespace TelveTro.Practice.Controls.Grid
{
    public class StaffContactSearchTextBox : SearchUltraTextEditor
    {
        public StaffContactSearchTextBox()
        {
            InitializerInformation = new DropDownSearchFilterIntializer
            {
                Entity = StaffEntity.Instance,
            };

            BuildColumnDescriptors();

            SearchTextParent.AutoCompleter = new StaffContactAutoCompleter();
            SearchTextParent.TableName = "Staff";
            SearchTextParent.ChildKeyMember = "contact_KEY";
            SearchTextParent.ChildIdMember = "staff_id";
            SearchTextParent.ChildDescriptionMember = "description";
            OnTheFlyStrings = new StaffOnTheFlyStrings();

            // The static delegate is read once here. An instance built while it is null keeps no
            // create-screen delegate even if one is assigned later. A non-null delegate is wrapped
            // in a lambda that reads the static property again on each call.
            if (CreateOnTheFlyScreenDelegate == null)
            {
                CreateScreenDelegate = null;
            }
            else
            {
                CreateScreenDelegate = (args) => CreateOnTheFlyScreenDelegate(this);
            }
            DefaultMaxLength = StaffEntity.DescriptionColumnDescriptor.Precision;

            // With no current authorization, the three Allow flags are left as the base class set
            // them.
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
            // Clearing first lets this run again from PerformTranslation without duplicating
            // columns.
            InitializerInformation.Columns.Clear();
            InitializerInformation.Columns.AddRange(new[]
            {
                new GridColumnDescriptor(StaffEntity.ContactKeyColumnDescriptor)
                {
                    // The contact key, not the staff key, is the value the control hands back. The
                    // staff key column below stays hidden, with an empty label and zero width, and
                    // serves as the join value.
                    IsKeyValue = true,
                },
                new GridColumnDescriptor(StaffEntity.StaffKeyColumnDescriptor)
                {
                    Label = string.Empty,
                    Width = 0,
                    IsJoinOnValue = true
                },
                new GridColumnDescriptor(StaffEntity.StaffIdColumnDescriptor)
                {
                    LabelGetter = () => DesktopEntityExtensions.GetCaption(Common.Formatter.CurrentUICulture, "Staff", "staff_id"),
                },
                new GridColumnDescriptor(StaffEntity.DescriptionColumnDescriptor)
                {
                    LabelGetter = () => DesktopEntityExtensions.GetCaption(Common.Formatter.CurrentUICulture, "Staff", "description"),
                    Width = 2,
                },
            });
        }

        public override void PerformTranslation()
        {
            BuildColumnDescriptors();
            base.PerformTranslation();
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

        private bool _filterActiveOnly = false;

        /// <summary>
        /// Indicates whether or not only actively employed staff should be included in the search results.
        /// </summary>
        public bool FilterActiveOnly
        {
            get { return _filterActiveOnly; }
            set
            {
                // Assigning the current value again skips the rebuild.
                if (_filterActiveOnly != value)
                {
                    _filterActiveOnly = value;
                    RebuildSystemFilter();
                }
            }
        }

        private void RebuildSystemFilter()
        {
            // Starting from null means turning the option off sets SystemFilter back to null,
            // while turning it on yields a single status-equals-Active condition.
            Expression filter = null;
            if (_filterActiveOnly)
            {
                filter = Expression.And(filter, new FieldReference("staff_status_KEY") == (int)PracticeSchema.Enumerations.StaffStatus.Active);
            }

            SystemFilter = filter;
        }
    }
}
