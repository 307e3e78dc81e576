/*
 * Contract exposing one read-only string, OldVariableName1, to implementers.
 */
namespace TelveTro.PracticeSchema.Reports.Variables
   {
   public interface IUpdateFormula
      {
      string OldVariableName1 { get; }
      }
   }
