/*
 * Checks one grid row, then exposes the outcome and a message.
 */
namespace TelveTro.Practice.Billing.Integration
{
   public interface IGridRowValidator
   {
      bool Validate(GridRow row);
      bool IsValid { get; }
      string Message { get; }
   }
}
