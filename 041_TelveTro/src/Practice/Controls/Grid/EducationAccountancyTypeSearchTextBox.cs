/*
 * Search text box for accountancy types whose drop-down lists the key plus accountancy and credit
 * type descriptions. Columns returns a newly built array on each read, so the constructor and
 * every PerformTranslation call pick up the labels current in ControlStrings. The base class
 * constructor has already set the autocompleter, table, length and disabled permissions before
 * this constructor replaces the initializer.
 */
using TelveTro.Common.Controls;
using TelveTro.Common.Controls.Grid;
using TelveTro.PracticeSchema;
using System.Collections.Generic;

namespace TelveTro.Practice.Controls.Grid {
   public class EducationAccountancyTypeSearchTextBox : EducationAccountancyTypeSearchTextBoxBase {

      #region Properties

      public static GridColumnDescriptor[] Columns {
         get {
            return new GridColumnDescriptor[] {
               new GridColumnDescriptor(EducationAccountancyTypeEntity.EducationAccountancyTypeKey) {IsKeyValue = true},
               new GridColumnDescriptor(EducationAccountancyTypeEntity.EducationAccountancyDescription) {
                  Label = ControlStrings.EducationAccountancyTypeSearchTextBox_AccountancyColumnHeader,
               },
               new GridColumnDescriptor(EducationAccountancyTypeEntity.Description) {
                  Label = ControlStrings.EducationAccountancyTypeSearchTextBox_CreditTypeColumnHeader,
               }
            };
         }
      }

      #endregion Properties

      #region Constructors ========================================================

      public EducationAccountancyTypeSearchTextBox() {

         InitializerInformation = new DropDownSearchFilterIntializer() {
            Entity = EducationAccountancyTypeEntity.Instance,
            Columns = new List<GridColumnDescriptor>(Columns)
         };
      }

      #endregion Constructors

      #region Public Methods =====================================================

       public override void PerformTranslation() {
         InitializerInformation.Columns.Clear();
         // Replacing the whole list keeps exactly three columns however often translation runs,
         // and it is done before the base call.
         InitializerInformation.Columns.AddRange(Columns);
         base.PerformTranslation();
      }

      #endregion Public Methods
   }
}
