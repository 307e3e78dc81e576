/*
 * Lets a field item get its editor from a factory delegate supplied at construction.
 * GetEditControl translates the control when it implements ITranslator and then sets its Tag. The
 * static methods are ready-made factories that can be passed as that delegate: search boxes,
 * dropdowns and office pickers configured with add, edit and delete turned off or with active-only
 * filtering.
 */
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.SmartControls.Combo;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Controls.Filters;
using TelveTro.Practice.Controls.Grid;
using TelveTro.PracticeSchema;
using Infragistics.Win.UltraWinGrid;
using System;
using System.Windows.Forms;

namespace TelveTro.Practice.Presentation.FieldItems
{
    public class DelegateFieldItem : FieldItem
    {
        /// <summary>
        /// Factory signature. It must return a non-null control, because GetEditControl sets Tag on
        /// the result.
        /// </summary>
        public delegate Control CreateControlDelegate();

        private readonly CreateControlDelegate createControlDelegate;

        public DelegateFieldItem(string displayName, string columnName, string tableName, CreateControlDelegate createControlDelegate) : base(displayName, columnName, tableName)
        {
            this.createControlDelegate = createControlDelegate;
        }

        public override Control GetEditControl()
        {
            // The delegate runs on every call, so each caller gets whatever it returns at that
            // moment. Translation happens before the Tag is set and the control is returned.
            Control result = createControlDelegate();
            if (result is ITranslator translator)
            {
                translator.PerformTranslation();
            }
            result.Tag = this;
            return result;
        }

        /// <summary>
        /// Shared base for the activity factories: no active filtering and no add, edit or delete.
        /// The public variants switch on the filters they need.
        /// </summary>
        private static ActivitySearchTextBox CreateActivitySearchTextBox()
        {
            return new ActivitySearchTextBox()
            {
                FilterActiveOnly = false,
                AllowAdd = false,
                AllowEdit = false,
                AllowDelete = false
            };
        }

        public static Control CreateActiveActivitySearchTextBox()
        {
            ActivitySearchTextBox result = CreateActivitySearchTextBox();
            result.FilterActiveOnly = true;
            return result;
        }

        /// <summary>
        /// Same as the active version, but also limited to billable activities.
        /// </summary>
        public static Control CreateActiveBillableActivitySearchTextBox()
        {
            ActivitySearchTextBox result = CreateActivitySearchTextBox();
            result.FilterActiveOnly = true;
            result.FilterBillableOnly = true;
            return result;
        }

        /// <summary>
        /// Shared base for client search boxes; it is already active-only, with add, edit and
        /// delete turned off.
        /// </summary>
        private static ClientSearchTextBox CreateClientSearchTextBox()
        {
            return new ClientSearchTextBox()
            {
                FilterActiveOnly = true,
                AllowAdd = false,
                AllowEdit = false,
                AllowDelete = false
            };
        }

        public static Control CreateActiveClientSearchTextBox()
        {
            ClientSearchTextBox result = CreateClientSearchTextBox();
            result.FilterActiveOnly = true;
            return result;
        }

        /// <summary>
        /// Builds an office picker that shows descriptions, has drop disabled and is filtered by
        /// the given privilege for other offices. A null privilege passes no privilege.
        /// </summary>
        private static Control CreateOfficeSearchTextBox(Privilege filterByOtherOfficeSecurityPrivilege)
        {
            OfficeSearchTextBox result = new OfficeSearchTextBox()
            {
                FilterByOtherOfficeSecurityPrivilege = filterByOtherOfficeSecurityPrivilege,
                UseDescriptionForDisplayMember = true,
                AllowDrop = false
            };
            return result;
        }

        public static Control CreateOfficeSearchTextBox()
        {
            return CreateOfficeSearchTextBox(null);
        }

        /// <summary>
        /// The client, staff and invoice variants differ only in the privilege passed to the
        /// private overload.
        /// </summary>
        public static Control CreateClientOfficeSearchTextBox()
        {
            return CreateOfficeSearchTextBox(Privileges.CSP_Data_Client_Edit_MOSO);
        }

        public static Control CreateStaffOfficeSearchTextBox()
        {
            return CreateOfficeSearchTextBox(Privileges.CSP_Data_Staff_Edit_Others_MOSO);
        }

        public static Control CreateInvoiceOfficeSearchTextBox()
        {
            return CreateOfficeSearchTextBox(Privileges.CSP_Data_Billing_Bill_MOSO);
        }

        public static Control CreateDepartmentSearchTextBox()
        {
            return new DepartmentSearchTextBox() { AllowAdd = false };
        }

        public static Control CreateActiveEngagementTemplateSearchTextBox()
        {
            // Clears FilterByClientKey while keeping active-only filtering and turning off add,
            // edit and delete.
            return new EngagementSearchTextBox()
            {
                FilterActiveOnly = true,
                FilterByClientKey = null,
                AllowAdd = false,
                AllowEdit = false,
                AllowDelete = false
            };
        }

        public static Control CreateActiveStaffSearchTextBox()
        {
            return new StaffSearchTextBox()
            {
                FilterActiveOnly = true,
                AllowAdd = false,
                AllowEdit = false,
                AllowDelete = false
            };
        }

        public static Control CreateStaffLevelSearchTextBox()
        {
            return new StaffLevelSearchTextBox()
            {
                AllowAdd = false
            };
        }

        public static Control CreateStaffQualificationsDropDown()
        {
            CommonDropDownList result = new CommonDropDownList();
            // Data for the Filter list is refreshed before the dropdown is configured from it.
            DropDownListManagerBase.Instance.RefreshData("Filter");
            DropDownListManagerBase.Instance.Configure(result, "Filter", true, null);
            // The filter goes straight onto the display layout's first band. It keeps only rows
            // whose filter_type_KEY equals the ID that ActiveFilterManager gives for the Staff
            // list name.
            ColumnFilter typeFilter = result.DisplayLayout.Bands[0].ColumnFilters["filter_type_KEY"];
            var conditionFilter = typeFilter.FilterConditions.Add(FilterComparisionOperator.Equals, ActiveFilterManager.Instance.ConvertFilterListNameToID("Staff"));
            result.AllowAdd = false;
            result.AllowEdit = false;
            result.AllowDelete = false;
            conditionFilter.Tag = "SYSTEM";
            return result;
        }

        public static Control CreateStaffAssignmentTypeSearchTextBox()
        {
            // Lists staff assignment methods by key and description, starting with empty text at
            // 100 by 21 pixels.
            return new TranslatedDescriptionDropDownList("Staff_Assignment_Method", StaffAssignmentMethodEntity.StaffAssignmentMethodKey,
                StaffAssignmentMethodEntity.Description,
                String.Empty)
            { Text = String.Empty, Width = 100, Height = 21 };
        }

        public static Control CreateProjectSearchTextBox()
        {
            return new ProjectBandedSearchTextBox()
            {
                AllowAdd = false,
                AllowEdit = false,
                AllowDelete = false
            };
        }

        public static Control CreateTaskSearchTextBox()
        {
            return new TaskSearchTextBox()
            {
                AllowAdd = false,
                AllowEdit = false,
                AllowDelete = false
            };
        }

        public static Control CreateContactAddressEmailPhoneTypeDropDown(string entityTableName, int defaultValue)
        {
            var result = new CommonDropDownList();
            DropDownListManagerBase.Instance.Configure(result, entityTableName, true, null);
            // Nulls are not allowed, and the value starts at the given default key.
            result.AllowNull = Infragistics.Win.DefaultableBoolean.False;
            result.Value = defaultValue;

            return result;
        }
    }
}
