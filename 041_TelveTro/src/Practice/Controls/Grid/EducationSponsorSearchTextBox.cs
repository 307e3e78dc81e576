/*
 * Search text box for education sponsors whose drop-down shows key, ID and description, and which
 * sets the sponsor ID as its ID member in addition to key and description. The constructor builds
 * columns, sets autocomplete and lookup members, wires the maintenance screen through the static
 * CreateOnTheFlyScreenDelegate, caps length at the description precision and grants add, edit and
 * delete from the sponsor role. FinishConstructorInitialization runs last, and PerformTranslation
 * rebuilds the columns with fresh labels.
 */
using System;
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Security;
using TelveTro.Practice.Controls;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;

namespace TelveTro.Practice.Controls.Grid {
   public class EducationSponsorSearchTextBox : SearchUltraTextEditor {
      #region Fields

      /// <summary>
      /// Backing store for CreateOnTheFlyScreenDelegate, shared by all instances.
      /// </summary>
      private static OnTheFlyStarter.CreateScreenDelegate _createOnTheFlyScreenDelegate;

      #endregion

      #region Constructors

      public EducationSponsorSearchTextBox() {
         
         InitializerInformation = new DropDownSearchFilterIntializer() {
            Entity = EducationSponsorEntity.Instance
         };

         BuildColumnDescriptors();
         SearchTextParent.AutoCompleter = new EducationSponsorAutoCompleter();
         SearchTextParent.TableName = "Education_Sponsor";
         SearchTextParent.ChildKeyMember = EducationSponsorEntity.EducationSponsorKey;
         SearchTextParent.ChildIdMember = EducationSponsorEntity.EducationSponsorId;
         SearchTextParent.ChildDescriptionMember = EducationSponsorEntity.Description;
         OnTheFlyStrings = new EducationSponsorOnTheFlyStrings();

         // Read once here: a box built while the static is null keeps no screen delegate. When
         // set, the lambda ignores its argument and reads the static at call time, passing this
         // box.
         if (CreateOnTheFlyScreenDelegate == null) {
            CreateScreenDelegate = null;
         }
         else {
            CreateScreenDelegate = (builder) => CreateOnTheFlyScreenDelegate(this);
         }

         MaxLength = EducationSponsorEntity.Description.Precision;

         // Sponsor boxes check the sponsor role, not the accountancy one; without a token the
         // three flags keep their prior values.
         AuthorizationToken _authorizationToken = ServiceManager.TryGetCurrentAuthorization;
         if (_authorizationToken != null) {
            bool _isAuthorized = _authorizationToken.Privileges.HasRole(Privileges.CSP_Data_CPECourse_Sponsor);
            AllowAdd = _isAuthorized;
            AllowEdit = _isAuthorized;
            AllowDelete = _isAuthorized;
         }

         FinishConstructorInitialization();
      }

      #endregion

      #region Overridable Methods

      private void BuildColumnDescriptors() {
         InitializerInformation.Columns.Clear();
         // The ID column has weight 1 with the proportional option and the description weight 2
         // with normal sorting; because the list is cleared first, each translation rebuilds these
         // settings along with the labels.
         InitializerInformation.Columns.AddRange(new GridColumnDescriptor[] {
            new GridColumnDescriptor(EducationSponsorEntity.EducationSponsorKey) { IsKeyValue = true },
            new GridColumnDescriptor(EducationSponsorEntity.EducationSponsorId) {Label = ControlStrings.EducationSponsorSearchTextBox_IDColumnHeader, Width = 1, Proportional = GridColumnWidthOption.Proportional},
            new GridColumnDescriptor(EducationSponsorEntity.Description) {Label = ControlStrings.EducationSponsorSearchTextBox_DescriptionColumnHeader, Width = 2, SortOption = GridColumnSortOption.Normal},
         });
      }

      public override void PerformTranslation() {
         BuildColumnDescriptors();
         base.PerformTranslation();
      }

      #region Static Methods
      /// <summary>
      /// Delegate function to use to open a full-blown maintenance screen for this text box.  This should be
      /// set up in the application somewhere using the OnTheFlyStrings property.
      /// </summary>
      public static OnTheFlyStarter.CreateScreenDelegate CreateOnTheFlyScreenDelegate {
         // A plain pass-through to the shared field; changing it affects only boxes built after
         // the change that were built with it unset, since the lambda already reads it at call
         // time.
         get {
            return _createOnTheFlyScreenDelegate;
         }
         set {
            _createOnTheFlyScreenDelegate = value;
         }
      }
      #endregion  
      #endregion
   }
}
