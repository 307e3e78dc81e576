/*
 * Two directions; Ascending is zero and so the default value.
 */
namespace TelveTro.PracticeSchema.Reports.Variables.DataEnumerations
   {
   public enum SortDirection
      {
      Ascending,
      Descending
      }
   }
