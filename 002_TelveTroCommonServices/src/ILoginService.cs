/*
 * Contract with a single parameterless call that runs a login and returns nothing.
 */
namespace TelveTro.Common.Services
{
   public interface ILoginService
   {
      void RunLogin();
   }
}
