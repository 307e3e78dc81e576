/*
 * Holds fixed string constants that serve as keys. They fall into groups: evaluated dates and
 * evaluated rows for period and year arithmetic, the filter report option list, invoice format
 * data, and two alias maps for tables and foreign keys. Each value is plain literal text, so two
 * constants with equal text would name the same key; values must stay distinct.
 */
namespace TelveTro.PracticeSchema.Reports.Variables.Data
   {
   internal static class ScratchHashKey
      {
      internal const string EvaluatedDatesForPeriodContaining         = "EvaluatedDates_For_PeriodContaining";
      internal const string EvaluatedDatesForYearContaining           = "EvaluatedDates_For_YearContaining";

      internal const string EvaluatedRowsForAddPeriods                = "EvaluatedRows_For_AddPeriods";
      internal const string EvaluatedRowsForAddYears                  = "EvaluatedRows_For_AddYears";
      internal const string EvaluatedRowsForPeriodStart               = "EvaluatedRows_For_PeriodStart";
      internal const string EvaluatedRowsForPeriodEnd                 = "EvaluatedRows_For_PeriodEnd";
      internal const string EvaluatedRowsForYearStart                 = "EvaluatedRows_For_YearStart";
      internal const string EvaluatedRowsForYearEnd                   = "EvaluatedRows_For_YearEnd";

      internal const string FilterReportOptionList                    = "Filter_Report_Option_List";

      /// <summary>
      /// Unlike every other constant here, this value ends with an underscore, so it reads as a
      /// prefix rather than a whole key.
      /// </summary>
      internal const string InvoiceComposedFormatData                 = "Invoice_Composed_Format_Data_";

      internal const string TableAliasBasisToEnumerator               = "TableAliasBasis_To_Enumerator";
      internal const string ForeignKeyToChildTableAlias               = "ForeignKey_To_ChildTableAlias";
      }
   }
