/*
 * Contract for a type that exposes one DecimalVariable through a read-only property.
 */
using TelveTro.PracticeSchema.Reports.Variables.DataVariables;

namespace TelveTro.PracticeSchema.Reports.Variables
   {
   internal interface IDecimalVariableBuildingDataColumnExpressionWithFormulaParameters
      {
      DecimalVariable DecimalVariable { get; }
      }
   }
