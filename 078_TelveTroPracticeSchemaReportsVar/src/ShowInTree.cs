/*
 * Four values in order; Never is zero and so the default.
 */
namespace TelveTro.PracticeSchema.Reports.Variables
   {
   public enum ShowInTree
      {
      Never,
      IsNotDigitaPM,
      GotDetailLine,
      Always
      }
   }
