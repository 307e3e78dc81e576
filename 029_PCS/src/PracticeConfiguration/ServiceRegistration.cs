/*
 * Builds the desktop ServiceLocator by registering factory delegates for formatting culture,
 * language, security, glossary terms and firm settings. The glossary goes through
 * RegisterSingleton, which keeps the first object its factory returns and hands that back on later
 * resolutions. The glossary and date-provider factories use the container passed to them, so what
 * they resolve is looked up when they run, not when this method registers them.
 */
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;

namespace PracticeConfiguration
{
    internal class ServiceRegistration
    {
        public static ServiceLocator RegisterDesktopServices(ISecurityService currentSecurityService, ILanguageProvider language = null)
        {
            LanguageProvider.AssertOnIncorrectUse = true;

            var services = new ServiceLocator();
            services.Register<System.IFormatProvider>(container => Formatter.CurrentCulture);
            // When no language provider is passed, each call of this factory creates a new
            // LanguageProvider that reads Formatter.CurrentUICulture through a delegate.
            services.Register<ILanguageProvider>(language != null
                ? (_ => language)
                : (_ => new LanguageProvider(() => Formatter.CurrentUICulture)));
            services.Register<ISecurityService>(_ => currentSecurityService);
            RegisterSingleton<GlossaryTerms>(services, container =>
                                        {
                                            var glossary = GlossaryTerms.Instance;
                                            // IDataService is not registered in this method; it is
                                            // resolved only when the glossary calls this loader.
                                            glossary.DataLoadingDelegate = () => container.GetInstance<IDataService>().Get("Term");
                                            return glossary;
                                        });
            services.Register<FirmSettings>(_ => FirmSettings.Instance);
            // The date provider resolves through the FirmSettings registration, so both give back
            // FirmSettings.Instance.
            services.Register<IFirmDateProvider>(container => container.GetInstance<FirmSettings>());

            return services;
        }

        private static void RegisterSingleton<T>(ServiceLocator services, System.Func<IServiceLocator, object> constructor)
        {
            object singleton = null;
            // The captured variable is shared by every call of this factory; if constructor
            // returns null, it runs again on the next resolution.
            services.Register<T>(container => singleton ?? (singleton = constructor(container)));
        }
    }
}
