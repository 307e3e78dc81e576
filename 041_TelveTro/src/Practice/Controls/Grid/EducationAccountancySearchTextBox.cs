/*
 * Search text box for accountancy records with a key-and-description drop-down. The constructor
 * builds the columns, sets the autocompleter and lookup members, wires the maintenance screen
 * through the static CreateOnTheFlyScreenDelegate, and grants add, edit and delete from the
 * current user's role before calling FinishConstructorInitialization last. PerformTranslation
 * rebuilds the columns so header labels follow the current ControlStrings.
 */
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Security;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;

namespace TelveTro.Practice.Controls.Grid {
    public class EducationAccountancySearchTextBox : SearchUltraTextEditor {

      /// <summary>
      /// Delegate function to use to open a full-blown maintenance screen for this text box.  This should be
      /// set up in the application somewhere using the OnTheFlyStrings property.
      /// </summary>
      public static OnTheFlyStarter.CreateScreenDelegate CreateOnTheFlyScreenDelegate { get; set; }

      #region Constructors ========================================================

      public EducationAccountancySearchTextBox() {
         InitializerInformation = new DropDownSearchFilterIntializer() {
            Entity = EducationAccountancyEntity.Instance
         };

         BuildColumnDescriptors();
         SearchTextParent.AutoCompleter = new EducationAccountancyAutoCompleter();
         SearchTextParent.TableName = "Education_Accountancy";
         SearchTextParent.ChildKeyMember = EducationAccountancyEntity.EducationAccountancyKey;
         SearchTextParent.ChildDescriptionMember = EducationAccountancyEntity.Description;
         SearchTextParent.UseDescriptionForDisplayMember = true;
         MaxLength = EducationAccountancyEntity.Description.Precision;

         // The static is checked once here: a box built while it is null never gets a screen
         // delegate. When it is set, the lambda ignores its argument and reads the static at call
         // time, passing this box.
         if (CreateOnTheFlyScreenDelegate == null) {
            CreateScreenDelegate = null;
         }
         else {
            CreateScreenDelegate = (builder) => CreateOnTheFlyScreenDelegate(this);
         }

         OnTheFlyStrings = new EducationAccountancyOnTheFlyStrings();

         // With no current token the three flags keep their prior values; with one, a single role
         // check sets all three alike.
         AuthorizationToken _authorizationToken = ServiceManager.TryGetCurrentAuthorization;
         if (_authorizationToken != null) {
            bool _isAuthorized = _authorizationToken.Privileges.HasRole(Privileges.CSP_Data_CPECourse_Accountanc);
            AllowAdd = _isAuthorized;
            AllowEdit = _isAuthorized;
            AllowDelete = _isAuthorized;
         }

         FinishConstructorInitialization();
      }

      #endregion Constructors

      #region Overridable Methods =================================================

      private void BuildColumnDescriptors() {
         // Clearing first lets both the constructor and PerformTranslation replace the list
         // instead of adding to it.
         InitializerInformation.Columns.Clear();
         InitializerInformation.Columns.AddRange(new GridColumnDescriptor[] {
            new GridColumnDescriptor(EducationAccountancyEntity.EducationAccountancyKey) {IsKeyValue = true},
            new GridColumnDescriptor(EducationAccountancyEntity.Description) {
               Label = ControlStrings.EducationAccountancySearchTextBox_DescriptionColumnHeader,
            }
         });
      }

      public override void PerformTranslation() {
         BuildColumnDescriptors();
         base.PerformTranslation();
      }

      #endregion
   }
}
