/*
 * Configures a read-only search text box for picking month-info records, with adding, editing and
 * deleting turned off. The constructor sets the entity, grid columns, autocompleter and the key,
 * id and description members, then calls FinishConstructorInitialization once everything is
 * assigned. PerformTranslation rebuilds the columns so their headers follow the current language.
 * A static delegate, shared by every instance, supplies the on-the-fly screen.
 */
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using TelveTro.Practice.Controls.DataFilters;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;

namespace TelveTro.Practice.Controls.Grid {
    public class MonthInfoSearchTextBox : SearchUltraTextEditor {
        /// <summary>
        /// This is static, so one assignment applies to every instance, and it must be set before a
        /// box is constructed to take effect there.
        /// </summary>
        private static OnTheFlyStarter.CreateScreenDelegate _createOnTheFlyScreenDelegate;

        public MonthInfoSearchTextBox() {
            InitializerInformation = new DropDownSearchFilterIntializer { Entity = MonthInfoEntity.Instance };
            BuildColumnDescriptors();
            SearchTextParent.AutoCompleter = new MonthInfoAutoCompleter();
            SearchTextParent.TableName = "Month_Info";
            SearchTextParent.ChildKeyMember = MonthInfoEntity.MonthInfoKey;
            SearchTextParent.ChildIdMember = MonthInfoEntity.MonthInfoId;
            SearchTextParent.ChildDescriptionMember = MonthInfoEntity.Description;
            SearchTextParent.UseDescriptionForDisplayMember = true;
            // The delegate is checked once, at construction. If it is null then, the box gets no
            // screen delegate. If it is not null, the lambda reads the static again on each call,
            // so a later reassignment is picked up.
            CreateScreenDelegate = CreateOnTheFlyScreenDelegate == null ? null : _ => CreateOnTheFlyScreenDelegate( this );
            DefaultMaxLength = MonthInfoEntity.Description.Precision;
            OnTheFlyStrings = new MonthInfoOnTheFlyStrings();
            AllowAdd = false;
            AllowEdit = false;
            AllowDelete = false;
            FinishConstructorInitialization();
        }

        private void BuildColumnDescriptors() {
            // Clearing first lets PerformTranslation call this again without duplicating columns.
            // Header labels are read from ControlStrings each time, so a rebuild picks up the
            // current language.
            InitializerInformation.Columns.Clear();
            InitializerInformation.Columns.AddRange(        new[] {
                                                                       new GridColumnDescriptor( MonthInfoEntity.MonthInfoKey ) {
                                                                                                                                    // Only the key column is marked as the key value,
                                                                                                                                    // and it gets no header label, unlike the id and
                                                                                                                                    // description columns.
                                                                                                                                    IsKeyValue = true
                                                                                                                                },
                                                                       new GridColumnDescriptor( MonthInfoEntity.MonthInfoId ) {
                                                                                                                                   Label = ControlStrings.MonthInfoSearchTextBox_NumberColumnHeader,
                                                                                                                                   SortOption = GridColumnSortOption.Normal
                                                                                                                               },
                                                                       new GridColumnDescriptor( MonthInfoEntity.Description ) {
                                                                                                                                   Label = ControlStrings.MonthInfoSearchTextBox_NameColumnHeader, Width = 2
                                                                                                                               }
                                                                   }
                                                               );
        }

        public override void PerformTranslation() {
            BuildColumnDescriptors();
            base.PerformTranslation();
        }

        public static OnTheFlyStarter.CreateScreenDelegate CreateOnTheFlyScreenDelegate {
            get => _createOnTheFlyScreenDelegate;
            set => _createOnTheFlyScreenDelegate = value;
        }
    }
}
