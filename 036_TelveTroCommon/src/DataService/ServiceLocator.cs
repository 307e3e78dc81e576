/*
 * Maps each requested type to a factory delegate. GetInstance runs the factory on every call and
 * passes the locator itself, so a factory can resolve other services. An instance is shared only
 * if the factory returns the same object each time.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using JetBrains.Annotations;

namespace TelveTro.Common.DataService
{
    /// <summary>
    /// Responsible for finding implementations of various kinds of services.
    /// Allows registration of mocks and other different services in unit test scenarios.
    /// </summary>
    public class ServiceLocator : IServiceLocator
    {
        public void Register<T>(Func<IServiceLocator, object> creator)
        {
            // Dictionary.Add throws ArgumentException if the same type is registered twice.
            _registeredTypes.Add(typeof(T), creator);
        }

        [NotNull]
        public static IServiceLocator CreateLocatorForUnitTesting()
        {
            ServiceLocator var = new ServiceLocator();
            // Register providers that can be constructed independently without injection.
            var.Register<ILanguageProvider>(container => new LanguageProvider(() => CultureInfo.CurrentUICulture));
            return var;
        }

        #region IServiceLocator members

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1004:GenericMethodsShouldProvideTypeParameter", Justification="This is a service locator.")]
        [NotNull]
        public T GetInstance<T>()
        {
            Type type = typeof(T);
            Func<IServiceLocator, object> creator;
            if (_registeredTypes.TryGetValue(type, out creator))
            {
                object instance = creator(this);
                if (instance != null)
                {
                    return (T) instance;
                }
            }
            // Reached both for a type with no registration and for a factory that returned null. A
            // non-null result of the wrong type fails earlier, at the cast.
            throw new InvalidOperationException(type.FullName + " has not been registered.");
        }

        #endregion

        private readonly Dictionary<Type, Func<IServiceLocator, object>> _registeredTypes = new Dictionary<Type, Func<IServiceLocator, object>>();
    }
}
