/*
 * Builds and returns a service locator for the server side, holding culture settings, language,
 * license, connection, security, glossary and firm-settings services. Most entries are registered
 * as lazily created singletons through RegisterSingleton. Callers get the container back and
 * resolve services from it. IDataService is not registered here, so it must be added to the
 * returned locator before GlossaryTerms, FirmSettings or IFirmDateProvider is resolved.
 */
using System;
using System.Globalization;
using System.Threading;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.Common.Services;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Online;
using TelveTro.PracticeSchema.Server;
using TelveTro.PracticeSchema.Settings;
using License = TelveTro.PracticeSchema.License;

namespace PracticeConfiguration
{
    public static class ServiceRegistration
    {
        public static ServiceLocator RegisterServerServices(string licensePath,
            Func<IServiceLocator, IConnectionManager> createConnectionManager, CultureInfo language = null,
            CultureInfo formatProvider = null)
        {
            LanguageProvider.AssertOnIncorrectUse = true;

            // A null argument falls back to the calling thread's cultures, read once here, so
            // later changes to the thread culture do not affect the registered services.
            formatProvider = formatProvider ?? Thread.CurrentThread.CurrentCulture;
            language = language ?? Thread.CurrentThread.CurrentUICulture;
            var services = new ServiceLocator();
            services.Register<IFormatProvider>(container => formatProvider);
            RegisterSingleton<ILanguageProvider>(services,
                container =>
                    new LanguageProvider(() => language));
            RegisterSingleton<LicenseService>(services, container => new LicenseService(licensePath, "DAT",
                License.PracticeProductInformation.ProductInformation, License.PracticeLicenseData.CreateCommonLicenseData,
                License.PracticeLicenseData.SelectPrimaryProductCode, License.PracticeLicenseData.RetrieveTrialLicense, null));
            // The caller's factory is registered directly rather than through RegisterSingleton,
            // so whether it is shared depends on the factory itself.
            services.Register<IConnectionManager>(createConnectionManager);
            services.Register<ISecurityService>(container => new SecurityService(container.GetInstance<IConnectionManager>()));
            // Glossary data is not read here: the delegate asks the container for IDataService
            // only when the terms are loaded.
            RegisterSingleton<GlossaryTerms>(services, container =>
                new GlossaryTerms
                {
                    DataLoadingDelegate = () =>
                        container.GetInstance<IDataService>().Get("Term"),
                    CurrentUICulture = language
                });
            RegisterSingleton<FirmSettings>(services, container =>
                new FirmSettings(container.GetInstance<IDataService>()));
            // Resolves to the same cached FirmSettings instance, so both service types share one
            // object.
            services.Register<IFirmDateProvider>(container =>
                container.GetInstance<FirmSettings>());
            return services;
        }

        /// <summary>
        /// Each call captures its own singleton variable, so every registered type gets a separate
        /// cache. The constructor runs on the first resolve and not during registration.
        /// </summary>
        private static void RegisterSingleton<T>(ServiceLocator services,
            Func<IServiceLocator, object> constructor)
        {
            object singleton = null;
            services.Register<T>(container => singleton ?? (singleton = constructor(container)));
        }
    }
}
