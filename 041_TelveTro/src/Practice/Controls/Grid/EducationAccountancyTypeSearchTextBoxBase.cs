/*
 * Shared setup for accountancy type search boxes: the type autocompleter, table name, key and
 * description members, description shown as display text, and input capped at the description
 * precision. No screen delegate is set and add, edit and delete start off, then
 * FinishConstructorInitialization runs; a derived constructor may change these afterwards.
 */
using TelveTro.Common.Controls.AutoComplete;
using TelveTro.Common.Controls.Grid;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.AutoComplete;

namespace TelveTro.Practice.Controls.Grid {
   public class EducationAccountancyTypeSearchTextBoxBase : SearchUltraTextEditor {
      #region Constructors

      public EducationAccountancyTypeSearchTextBoxBase() {
         SearchTextParent.AutoCompleter = new EducationAccountancyTypeAutoCompleter();
         SearchTextParent.TableName = "Education_Accountancy_Type";
         SearchTextParent.ChildKeyMember = EducationAccountancyTypeEntity.EducationAccountancyTypeKey;
         SearchTextParent.ChildDescriptionMember = EducationAccountancyTypeEntity.Description;
         SearchTextParent.UseDescriptionForDisplayMember = true;
         MaxLength = EducationAccountancyTypeEntity.Description.Precision;
         CreateScreenDelegate = null;
         OnTheFlyStrings = new EducationAccountancyTypeOnTheFlyStrings();

         AllowAdd = false;
         AllowDelete = false;
         AllowEdit = false;

         FinishConstructorInitialization();
      }

      #endregion
   }
}
