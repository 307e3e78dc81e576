/*
 * Builds a service locator for the desktop client by registering factory delegates that take the
 * container. These cover culture, language, security, glossary terms and firm settings.
 */
namespace PracticeConfiguration
{
	using System;
	using TelveTro.Common;
	using TelveTro.Common.DataService;
	using TelveTro.Common.Glossary;
	using TelveTro.Common.Security;
	using TelveTro.PracticeSchema;
	using TelveTro.PracticeSchema.Settings;

	class ServiceRegistration
	{
		public static ServiceLocator RegisterDesktopServices(ISecurityService currentSecurityService, ILanguageProvider language = null)
		{
			LanguageProvider.AssertOnIncorrectUse = true;
			var services = new ServiceLocator();

			Func<IServiceLocator, object> formatProvider = container => Formatter.CurrentCulture;
			// With no provider passed, each call of this delegate creates a new LanguageProvider
			// that reads the current UI culture lazily; otherwise the passed provider is returned.
			Func<IServiceLocator, object> languageProvider = language == null ? container => new LanguageProvider(() => Formatter.CurrentUICulture) : new Func<IServiceLocator, object>(container => language);
			Func<IServiceLocator, object> securityProvider = container => currentSecurityService;
			Func<IServiceLocator, object> glossaryTerms = container =>
			{
				var instance = GlossaryTerms.Instance;
				// Loading is deferred: this delegate fetches "Term" data from the container's
				// IDataService only when invoked, not during registration.
				instance.DataLoadingDelegate = () => container.GetInstance<IDataService>().Get("Term");
				return instance;
			};
			Func<IServiceLocator, object> firmSettings = container => FirmSettings.Instance;
			// Resolves IFirmDateProvider through the FirmSettings registration instead of naming
			// FirmSettings.Instance directly.
			Func<IServiceLocator, object> firmDateProvider = container => container.GetInstance<FirmSettings>();

			services.Register<IFormatProvider>(formatProvider);
			services.Register<ILanguageProvider>(languageProvider);
			services.Register<ISecurityService>(securityProvider);
			RegisterSingleton<GlossaryTerms>(services, glossaryTerms);
			services.Register<FirmSettings>(firmSettings);
			services.Register<IFirmDateProvider>(firmDateProvider);

			return services;
		}

		static void RegisterSingleton<T>(ServiceLocator services, Func<IServiceLocator, Object> constructor)
		{
			var singleton = null as object;
			// The captured local caches the first built instance, so later calls return it without
			// invoking the constructor; a constructor that returns null is invoked again next
			// time.
			Func<IServiceLocator, object> singletonConstructor = container => singleton ?? (singleton = constructor(container));
			services.Register<T>(singletonConstructor);
		}
	}
}
