/*
 * Contract exposing one read-write flag, UsedEvaluatedValueInFormulaDataColumnExpression, to
 * implementing types.
 */
namespace TelveTro.PracticeSchema.Reports.Variables
   {
   internal interface IStringVariableWithBlankDataColumnExpressionAndConstantValue
      {
      bool UsedEvaluatedValueInFormulaDataColumnExpression { get; set; }
      }
   }
