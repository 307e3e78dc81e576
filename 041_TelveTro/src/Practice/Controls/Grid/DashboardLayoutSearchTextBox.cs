/*
 * Sets up a search text box for picking a dashboard layout from a read-only drop-down that shows
 * each layout's key and description, optionally narrowed to one layout type. The constructor wires
 * up the drop-down, autocompletion and display members. PerformTranslation refreshes the column
 * set, and setting the type key rebuilds the system filter.
 */
using System.Collections.Generic;
using System.ComponentModel;
using TelveTro.Common;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;

namespace TelveTro.Practice.Controls.Grid
{
    public class DashboardLayoutSearchTextBox : SearchUltraTextEditor
    {
        private object _filterDashboardLayoutTypeKey;

        public DashboardLayoutSearchTextBox()
        {
            // Columns is wrapped in a mutable List because PerformTranslation later clears and
            // refills it.
            InitializerInformation = new DropDownSearchFilterIntializer {Entity = DashboardLayoutEntity.Instance, Columns = new List<GridColumnDescriptor>(Columns)};
            SearchTextParent.AutoCompleter = new DashboardLayoutAutoCompleter();
            SearchTextParent.TableName     = "Dashboard_Layout";
            SearchTextParent.ChildKeyMember         = DashboardLayoutEntity.DashboardLayoutKey;
			SearchTextParent.ChildDescriptionMember = DashboardLayoutEntity.Description;
			SearchTextParent.UseDescriptionForDisplayMember = true;
            // Caps typed text at the precision of the description column.
            DefaultMaxLength = DashboardLayoutEntity.Description.Precision;
            OnTheFlyStrings  = new DashboardLayoutOnTheFlyStrings();

            // Layouts can only be selected here, since adding, editing and deleting from the
            // drop-down are turned off.
            AllowAdd    = false;
            AllowEdit   = false;
            AllowDelete = false;

            FinishConstructorInitialization();
        }

        /// <summary>
        /// Builds a fresh descriptor array on every read. The description label is a getter, so its
        /// caption is looked up with the culture current when the label is read, not when the
        /// column is built.
        /// </summary>
        private static IEnumerable<GridColumnDescriptor> Columns
        {
            get
            {
                return new[]
                {
                    new GridColumnDescriptor(DashboardLayoutEntity.DashboardLayoutKey) {IsKeyValue = true},
                    new GridColumnDescriptor(DashboardLayoutEntity.Description) {LabelGetter = () => DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture, "Dashboard_Layout", (string) DashboardLayoutEntity.Description), Width = 2}
                };
            }
        }   
        
        public override void PerformTranslation()
        {
            // Clearing before re-adding keeps exactly two columns instead of appending duplicates
            // on each translation.
            InitializerInformation.Columns.Clear();
            InitializerInformation.Columns.AddRange(Columns);
            base.PerformTranslation();
        }

        [DefaultValue(null)]
        public object FilterDashboardLayoutTypeKey
        {
            get { return _filterDashboardLayoutTypeKey; }
            set
            {
                // On object the != operator compares references, so assigning a newly boxed int
                // equal to the stored one still counts as a change and rebuilds the filter.
                if (_filterDashboardLayoutTypeKey != value)
                {
                    _filterDashboardLayoutTypeKey = value;
                    RebuildSystemFilter();
                }
            }
        }

        private void RebuildSystemFilter()
        {
            Expression newSystemFilter = null;
            
            // Only an int key yields a filter condition, and null or any other type leaves the
            // system filter null.
            if (_filterDashboardLayoutTypeKey is int) 
            {
                // The condition is combined with the null starting expression; for example, key 3
                // gives a condition on the layout type key being equal to 3.
                newSystemFilter = Expression.And(newSystemFilter, new FieldReference(DashboardLayoutEntity.DashboardLayoutTypeKey) == (int) _filterDashboardLayoutTypeKey);
            }
            
            // Assign new system filter.
            SystemFilter = newSystemFilter;
        }
    }
}
