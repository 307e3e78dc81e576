/*
 * Public enum whose two values each name a query-optimization outcome.
 */
namespace TelveTro.PracticeSchema.Reports.Variables.Data
   {
   public enum ReportQueryFeedback
      {
      FailedToOptimizeDetailSummaryCalculations,
      QueryOptimizationCancelledForDetailByFirm
      }
   }
