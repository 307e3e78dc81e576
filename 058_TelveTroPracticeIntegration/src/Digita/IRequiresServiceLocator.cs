/*
 * Lets a component receive a service locator after it is constructed.
 */
using TelveTro.Common.DataService;

namespace TelveTro.Practice.Integration.Digita
{
    public interface IRequiresServiceLocator
	{
		void SetServiceLocator(IServiceLocator serviceLocator);
	}
}
