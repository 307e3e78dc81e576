/*
 * Search text box for education delivery formats with a key-and-description drop-down. The
 * constructor builds the columns, sets the autocompleter, table and lookup members with
 * description as display text, sets no screen delegate, and turns add, edit and delete off for
 * every user without any role check. Unlike the other boxes here it sets no maximum length.
 * PerformTranslation rebuilds the columns so the header label follows ControlStrings.
 */
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;

namespace TelveTro.Practice.Controls.Grid {
    public class EducationDeliveryFormatSearchTextBox : SearchUltraTextEditor {

        /// <summary>
        /// Delegate function to use to open a full-blown maintenance screen for this text box.  This should be
        /// set up in the application somewhere using the OnTheFlyStrings property.
        /// </summary>
        public static OnTheFlyStarter.CreateScreenDelegate CreateOnTheFlyScreenDelegate { get; set; }

        #region Constructors ========================================================

        public EducationDeliveryFormatSearchTextBox() {
            InitializerInformation = new DropDownSearchFilterIntializer() {
                 Entity = EducationDeliveryFormatEntity.Instance
            };

            // Columns are built before the other settings, and FinishConstructorInitialization is
            // called after everything else.
            BuildColumnDescriptors();
            SearchTextParent.AutoCompleter = new EducationDeliveryFormatAutoCompleter();
            SearchTextParent.TableName = "Education_Delivery_Format";
            SearchTextParent.ChildKeyMember = EducationDeliveryFormatEntity.EducationDeliveryFormatKey;
            SearchTextParent.ChildDescriptionMember = EducationDeliveryFormatEntity.Description;
            SearchTextParent.UseDescriptionForDisplayMember = true;
            CreateScreenDelegate = null;
            OnTheFlyStrings = new EducationDeliveryFormatOnTheFlyStrings();

            AllowAdd = false;
            AllowDelete = false;
            AllowEdit = false;

            FinishConstructorInitialization();
        }

        #endregion Constructors

        #region Implementation ======================================================

        private void BuildColumnDescriptors() {
            // Clearing first means the constructor and each later PerformTranslation leave exactly
            // these two columns, with the description label read again from ControlStrings.
            InitializerInformation.Columns.Clear();
            InitializerInformation.Columns.AddRange(new GridColumnDescriptor[] {
                 new GridColumnDescriptor(EducationDeliveryFormatEntity.EducationDeliveryFormatKey) { IsKeyValue = true },
                 new GridColumnDescriptor(EducationDeliveryFormatEntity.Description) { Label = ControlStrings.EducationDeliveryFormatSearchTextBox_DescriptionColumnHeader},
            });
        }

        /// <summary>
        /// Refreshes the column labels before the base translation runs.
        /// </summary>
        public override void PerformTranslation() {
            BuildColumnDescriptors();
            base.PerformTranslation();
        }

        #endregion Implementation
    }
}
