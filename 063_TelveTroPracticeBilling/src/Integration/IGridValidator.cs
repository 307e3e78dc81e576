/*
 * Checks a whole grid view, then exposes the outcome and a message.
 */
namespace TelveTro.Practice.Billing.Integration
{
   public interface IGridValidator
   {
      bool Validate(IGridView grid);
      bool IsValid { get; }
      string Message { get; }
   }
}
