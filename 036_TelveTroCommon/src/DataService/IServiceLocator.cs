using System;

namespace TelveTro.Common.DataService
{
    /// <summary>
    /// Allows an external DataService or framework to register
    /// dependency injection elements.
    /// </summary>
    public interface IServiceLocator
    {
        /// <summary>
        /// The creator receives the locator itself so it can resolve its own dependencies.
        /// </summary>
        void Register<T>(Func<IServiceLocator,object> creator);
        T GetInstance<T>();
    }
}
