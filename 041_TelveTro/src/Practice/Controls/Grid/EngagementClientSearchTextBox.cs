/*
 * Builds the column layout for an engagement search box that lists engagements belonging to
 * clients. It passes true to the base, so an unset client filter matches every engagement that has
 * a client. BuildColumns is the one source of the five column descriptors. The constructor fills
 * the drop-down initializer's list with it, and PerformTranslation refills that same list before
 * the base translation runs. The static Columns property runs it on a fresh list and hands out an
 * independent array.
 */
using System.Collections.Generic;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Controls.Grid
{
    /// <summary>
    /// Search Text Box for Engagements
    /// </summary>
    public class EngagementClientSearchTextBox : EngagementSearchTextBoxBase
    {
        /// <summary>
        /// Gets the columns used by this instance.
        /// </summary>
        /// <value>The columns to be dispalyed</value>
        public static GridColumnDescriptor[] Columns
        {
            get
            {
                // A new list is built on every get, so callers receive their own array. The
                // initializer's list is never touched, which matters because BuildColumns clears
                // whatever list it is given.
                var scratchBuilder = new List<GridColumnDescriptor>();
                BuildColumns(scratchBuilder);
                return scratchBuilder.ToArray();
            }
        }

        /// <summary/>
        public EngagementClientSearchTextBox() : base(true)
        {
            // The initializer is created and given its entity first. Its own Columns list is then
            // filled in place rather than replaced.
            InitializerInformation = new DropDownSearchFilterIntializer();
            InitializerInformation.Entity = EngagementEntity.Instance;
            BuildColumns(InitializerInformation.Columns);
        }

        /// <summary>
        /// Performs the translation from source to a target ui culture.
        /// </summary>
        public override void PerformTranslation()
        {
            // Rebuilding first is needed because the id and description headers are formatted
            // once, from the glossary term read at build time. The client id and GalsaVelscription
            // headers come from LabelGetter lambdas that are evaluated later.
            // base.PerformTranslation therefore runs against refreshed descriptors.
            BuildColumns(InitializerInformation.Columns);

            base.PerformTranslation();
        }

        /// <summary>
        /// Clears the target list and then adds, in display order: the key column, client id,
        /// GalsaVelscription, engagement id and description. Because of the clear, repeated calls
        /// on the same list never duplicate columns. The two id columns get Normal sorting and the
        /// other two text columns get Width 2.
        /// </summary>
        private static void BuildColumns(List<GridColumnDescriptor> columns)
        {
            var glossary = GlossaryTerms.Instance;
            // Read once per build, so the id and description headers show the glossary term as it
            // was at the last call.
            var engagementTemplateSingular = glossary.GetGlossaryTerm(CustomTerm.EngagementPlural).Singular;
            columns.Clear();
            // Only the EngagementKey column is marked IsKeyValue. It has no label or width set
            // here.
            columns.AddRange(new[]
                             {
                                 new GridColumnDescriptor(EngagementEntity.EngagementKey) {IsKeyValue = true},
                                 new GridColumnDescriptor(EngagementEntity.ClientClientId)
                                     {
                                         LabelGetter =
                                             () =>
                                             DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture,
                                                                                "Engagement",
                                                                                EngagementEntity.ClientClientId),
                                         SortOption = GridColumnSortOption.Normal
                                     },
                                 new GridColumnDescriptor(EngagementEntity.GalsaVelscription)
                                     {
                                         LabelGetter =
                                             () =>
                                             DesktopEntityExtensions.GetCaption(Formatter.CurrentUICulture,
                                                                                "Engagement",
                                                                                EngagementEntity.GalsaVelscription),
                                         Width = 2
                                     },
                                 new GridColumnDescriptor(EngagementEntity.EngagementTemplateEngagementTemplateId)
                                     {
                                         Label =
                                             StringFormatter.Format(
                                                 ControlStrings.EngagementClientSearchTextBox_EngagementIdColumnHeader,
                                                 engagementTemplateSingular),
                                         SortOption = GridColumnSortOption.Normal
                                     },
                                 new GridColumnDescriptor(EngagementEntity.Description)
                                     {
                                         Label =
                                             StringFormatter.Format(
                                                 ControlStrings.
                                                     EngagementClientSearchTextBox_EngagementDescriptionColumnHeader,
                                                 engagementTemplateSingular),
                                         Width = 2
                                     }
                             });
        }
    }
}
