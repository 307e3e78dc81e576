/*
 * Shared setup for accountancy category search boxes: the category autocompleter, table name, key
 * and description members, description as display text, and input capped at the description
 * field's precision. No maintenance-screen delegate is set and add, edit and delete start off; a
 * derived constructor may turn them back on after FinishConstructorInitialization has run here.
 */
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;

namespace TelveTro.Practice.Controls.Grid {
   public class EducationAccountancyCategorySearchTextBoxBase : SearchUltraTextEditor {
      #region Constructors

      public EducationAccountancyCategorySearchTextBoxBase() {
         SearchTextParent.AutoCompleter = new EducationAccountancyCategoryAutoCompleter();
         SearchTextParent.TableName = "Education_Accountancy_Category";
         SearchTextParent.ChildKeyMember = EducationAccountancyCategoryEntity.EducationAccountancyCategoryKey;
         SearchTextParent.ChildDescriptionMember = EducationAccountancyCategoryEntity.Description;
         SearchTextParent.UseDescriptionForDisplayMember = true;
         MaxLength = EducationAccountancyCategoryEntity.Description.Precision;
         CreateScreenDelegate = null;
         OnTheFlyStrings = new EducationAccountancyCategoryOnTheFlyStrings();

         AllowAdd = false;
         AllowDelete = false;
         AllowEdit = false;

         FinishConstructorInitialization();
      }

      #endregion
   }
}
