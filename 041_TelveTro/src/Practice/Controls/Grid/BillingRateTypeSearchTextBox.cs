using System;
using System.Collections.Generic;
using System.ComponentModel;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;
using System.Collections.ObjectModel;

namespace TelveTro.Practice.Controls.Grid
{
    //#region BillingRateTypeSearchTextBox
    //.BillingRateTypeSearchTextBox
    //..Constructor
    //..PerformTranslation()
    //..Columns
    //..FilterByStaffKey
    //..FilterByRateTypeKeys
    //..CreateOnTheFlyScreenDelegate
    //..RebuildSystemFilter()
    //#endregion BillingRateTypeSearchTextBox

    public class BillingRateTypeSearchTextBox: SearchUltraTextEditor
    {//class BillingRateTypeSearchTextBox
    //#region Constructor

        /// <summary>
        /// Set up the Billing Rate Type search text control.
        /// </summary>
        public BillingRateTypeSearchTextBox()
        {
            // The column list is copied so PerformTranslation can clear and refill it.
            InitializerInformation = new DropDownSearchFilterIntializer
                {
                    Entity = BillingRateTypeEntity.Instance,
                    Columns = new List<GridColumnDescriptor>(Columns)
                };

            SearchTextParent.AutoCompleter = new BillingRateTypeAutoCompleter();

            // SearchText Parent
            SearchTextParent.TableName = "Billing_Rate_Type";
            SearchTextParent.ChildKeyMember = (string)BillingRateTypeEntity.BillingRateTypeKey;
            SearchTextParent.ChildDescriptionMember = (string)BillingRateTypeEntity.Description;
            SearchTextParent.UseDescriptionForDisplayMember = true;

            // TextBox
            OnTheFlyStrings = new BillingRateTypeOnTheFlyStrings();

            // Context menus and permissions
            AllowAdd = false;
            AllowEdit = false;
            AllowDelete = false;
            CreateScreenDelegate = null;
            FinishConstructorInitialization();
            // The constructor builds the filter with both filters null, so the control starts out
            // matching no rows.
            RebuildSystemFilter();
        }

    //#endregion Constructor

    //#region PerformTranslation

        // This only gets executed if the program  changed the UI language without restarting it.
        private static IEnumerable<GridColumnDescriptor> Columns
        {
            get
            {
                // A new array is built on each read so the header label follows the current UI
                // culture.
                return new[] 
                           {
                               new GridColumnDescriptor(BillingRateTypeEntity.BillingRateTypeKey) {IsKeyValue = true},
                               new GridColumnDescriptor(BillingRateTypeEntity.Description) {Label = ControlStrings.BillingRateTypeSearchTextBox_DescriptionColumnHeader}
                           };
            }
        }

        /// <summary>
        /// Used for retranslating all fields on screens if language has been changed
        /// </summary>
        public override void PerformTranslation()
        {
            InitializerInformation.Columns.Clear();
            InitializerInformation.Columns.AddRange(Columns);
            base.PerformTranslation();
        }

    //#endregion PerformTranslation

    //#region Properties

        private int? _filterByStaffKey;
        /// <summary>
        /// Limit billing rate types to only include those assigned to the given staff key.
        /// </summary>
        [DefaultValue(null)]
        public int? FilterByStaffKey
        {
            get { return _filterByStaffKey; }
            set
            {
                if (_filterByStaffKey != value)
                {
                    _filterByStaffKey = value;
                    RebuildSystemFilter();
                }
            }
        }

        /// <summary>
        /// Only a reference change triggers a rebuild. Adding to or removing from the same
        /// collection leaves the filter unchanged until the property is assigned again.
        /// </summary>
        private Collection<int> _filterByRateTypeKeys;
        /// <summary>
        /// Childs rate table must have one of the values set in this collection as its rate type key.
        /// </summary>
        public Collection<int> FilterByRateTypeKeys
        {
            get { return _filterByRateTypeKeys; }
            set
            {
                if (_filterByRateTypeKeys != value)
                {
                    _filterByRateTypeKeys = value;
                    RebuildSystemFilter();
                }
            }
        }

        /// <summary>
        /// Used when a billing rate type is created from within the search screen.
        /// </summary>
        public static OnTheFlyStarter.CreateScreenDelegate CreateOnTheFlyScreenDelegate { get; set; }

    //#endregion Properties

    //#region Private methods

        /// <summary>
        /// Updates search filter to show billing rate types assigned to the Staff key and using the rate types defined.
        /// </summary>
        private void RebuildSystemFilter()
        {
            // The filter starts as null and relies on Expression.And accepting a null operand, as
            // the Or(null, ...) pattern in AssociationSearchTextBox does.
            Expression filter = null;
            if (_filterByStaffKey != null)
            {
                // The staff filter keeps rate types that appear in StaffBillingRate rows joined on
                // StaffRateTableKey to that staff member's rate tables.
                filter = Expression.And(filter,Fields.BillingRateTypeKey.In(
                    Entities.StaffBillingRate.Join(Entities.StaffRateTable.DropAllBut(Fields.StaffRateTableKey, Fields.StaffKey)
                      .Restrict(Fields.StaffKey == FilterByStaffKey.Value), Fields.StaffRateTableKey)
                     .DropAllBut(Fields.BillingRateTypeKey)));
            }
            // A null or empty key collection adds "key is NULL" instead of dropping the
            // restriction, so no rate types match until keys are supplied.
            if (_filterByRateTypeKeys != null && _filterByRateTypeKeys.Count > 0)
            {
                // For keys {1, 3} this adds BillingRateTypeKey IN (1, 3), ANDed with any staff
                // restriction.
                filter = Expression.And(filter, Fields.BillingRateTypeKey.In(Expression.ToArray(_filterByRateTypeKeys)));
            }
            else
            {
                filter = Expression.And(filter, Fields.BillingRateTypeKey == DBNull.Value);
            }

            SystemFilter = filter;
        }
    //#endregion Private methods
    }//class BillingRateTypeSearchTextBox
}//namespace
