/*
 * Seven format categories, General through Custom; General is zero and so the default.
 */
namespace TelveTro.PracticeSchema.Reports.Variables.DataEnumerations
   {
   public enum OutputFormatCategory
      {
      General,
      Number,
      Currency,
      Date,
      Time,
      Percentage,
      Custom
      }
   }
