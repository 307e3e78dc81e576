/*
 * Sets up a search text box for choosing an engagement, with a key column, a sortable template ID
 * column and a double-width description column. Columns are built in the constructor and rebuilt
 * on each translation, so the headers follow the current language.
 */
using System.Collections.Generic;
using TelveTro.Common.Controls.Grid;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Controls.Grid
{
    /// <summary>
    /// Represents a ultra text box for selecting a engagement.
    /// </summary>
    public class EngagementSearchTextBox : EngagementSearchTextBoxBase
    {
        /// <summary>
        /// Initializes a new instance of the EngagementSearchTextBox class.
        /// </summary>
        public EngagementSearchTextBox()
            : base(false)
        {
            // This is assigned after the base constructor has run, so the engagement initializer
            // is the one in effect.
            InitializerInformation = new DropDownSearchFilterIntializer {Entity = EngagementEntity.Instance};
            BuildColumnDescriptors();        
        }

        /// <summary>
        /// Clears before adding, so repeated calls leave exactly three columns. Headers are read
        /// from ControlStrings at build time and only change when this runs again.
        /// </summary>
        private void BuildColumnDescriptors()
        {
            InitializerInformation.Columns.Clear();
            InitializerInformation.Columns.AddRange(new[] {
                                    new GridColumnDescriptor(EngagementEntity.EngagementKey) { IsKeyValue = true },
                                    new GridColumnDescriptor(EngagementEntity.EngagementTemplateEngagementTemplateId) { Label = ControlStrings.EngagementSearchTextBox_IDColumnHeader, SortOption = GridColumnSortOption.Normal },
                                    new GridColumnDescriptor(EngagementEntity.Description) { Label = ControlStrings.EngagementSearchTextBox_DescriptionColumnHeader, Width = 2 }});
        }

        public override void PerformTranslation()
        {
            // The columns are rebuilt first, so the base translation sees the refreshed
            // descriptors.
            BuildColumnDescriptors();
            base.PerformTranslation();
        }
    }
}
