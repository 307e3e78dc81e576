using System;
using System.Collections.Generic;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Common.Model;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;
using System.ComponentModel;
using System.Windows.Forms;

namespace TelveTro.Practice.Controls.Grid
{
    //#region BenefitEntryTypeSearchTextBox
    //.BenefitEntryTypeSearchTextBox
    //..Constructor
    //..PerformTranslation()
    //..Columns
    //..FilterByBenefitTypeKey
    //..CreateOnTheFlyScreenDelegate
    //..RebuildSystemFilter()
    //#endregion BenefitEntryTypeSearchTextBox

    public class BenefitEntryTypeSearchTextBox: SearchUltraTextEditor
    {//class BenefitEntryTypeSearchTextBox
    //#region Constructor

        /// <summary>
        /// Set up the Benefit Entry Type search text control.
        /// </summary>
        public BenefitEntryTypeSearchTextBox()
        {
            // The column list is copied so PerformTranslation can refill it.
            InitializerInformation = new DropDownSearchFilterIntializer
                {
                    Entity = BenefitEntryTypeEntity.Instance,
                    Columns = new List<GridColumnDescriptor>(Columns)
                };

            SearchTextParent.AutoCompleter = new BenefitEntryTypeAutoCompleter();

            // SearchText Parent
            SearchTextParent.TableName = "Benefit_Entry_Type";
            SearchTextParent.ChildKeyMember = (string)BenefitEntryTypeEntity.BenefitEntryTypeKey;
            SearchTextParent.ChildDescriptionMember = (string)BenefitEntryTypeEntity.Description;
            SearchTextParent.UseDescriptionForDisplayMember = true;

            // TextBox
            OnTheFlyStrings = new BenefitEntryTypeOnTheFlyStrings();

            // Context menus and permissions
            AllowAdd = false;
            AllowEdit = false;
            AllowDelete = false;
            CreateScreenDelegate = null;
            // Here the filter is built after FinishConstructorInitialization, unlike in
            // AssociationSearchTextBox.
            FinishConstructorInitialization();
            RebuildSystemFilter();
        }

    //#endregion Constructor

    //#region PerformTranslation

        // This only gets executed if the program  changed the UI language without restarting it.
        private static IEnumerable<GridColumnDescriptor> Columns
        {
            get
            {
                // A new array is built on each read so the label resource is read again in the
                // current UI culture.
                return new[] 
                           {
                               new GridColumnDescriptor(BenefitEntryTypeEntity.BenefitEntryTypeKey) {IsKeyValue = true},
                               new GridColumnDescriptor(BenefitEntryTypeEntity.Description) {Label = ControlStrings.BenefitEntryTypeSearchTextBox_DescriptionColumnHeader}
                           };
            }
        }

        /// <summary>
        /// Used for retranslating all fields on screens if language has been changed
        /// </summary>
        public override void PerformTranslation()
        {
            // Clearing first keeps the columns from being duplicated on retranslation.
            InitializerInformation.Columns.Clear();
            InitializerInformation.Columns.AddRange(Columns);
            base.PerformTranslation();
        }

    //#endregion PerformTranslation

    //#region Properties

        private int? _filterByBenefitEntryTypeKey;
        /// <summary>
    	/// Limit selection to the benefit entry type with the given key.
    	/// </summary>
    	[DefaultValue(null)]
        public int? FilterByBenefitTypeKey
    	{
            get { return _filterByBenefitEntryTypeKey; }
            set
            {
                // The filter is rebuilt only when the key changes. Setting null removes the
                // single-key restriction.
                if (_filterByBenefitEntryTypeKey != value)
                {
                    _filterByBenefitEntryTypeKey = value;
                    RebuildSystemFilter();
                }
            }
    	}

        /// <summary>
        /// Used when a benefit entry type is created from within the search screen.
        /// </summary>
        public static OnTheFlyStarter.CreateScreenDelegate CreateOnTheFlyScreenDelegate { get; set; }

    //#endregion Properties

    //#region Private methods

        /// <summary>
        /// Updates search filter, optionally limiting it to the given benefit entry type key.
        /// </summary>
        private void RebuildSystemFilter()
        {
            // Key 2 is always excluded, whether or not a key filter is set.
            Expression filter = (Fields.BenefitEntryTypeKey != 2);
            if(_filterByBenefitEntryTypeKey != null)
            {
                // Combined with the exclusion above, setting the key to 2 matches no rows.
                filter = Expression.And(filter, Fields.BenefitEntryTypeKey == FilterByBenefitTypeKey.Value);
            }
            SystemFilter = filter;
        }

    //#endregion Private methods
    }//class BenefitEntryTypeSearchTextBox
}//namespace
