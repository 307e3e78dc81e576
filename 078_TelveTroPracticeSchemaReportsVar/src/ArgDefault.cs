/*
 * Internal enum with two values, Row and Row_Zero_Last, carrying no behavior.
 */
namespace TelveTro.PracticeSchema.Reports.Variables
   {
   internal enum ArgDefault
      {
      Row,
      Row_Zero_Last,
      }
   }
