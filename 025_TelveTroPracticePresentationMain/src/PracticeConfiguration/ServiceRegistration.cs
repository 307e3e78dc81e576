/*
 * Builds the desktop service locator. It registers a format provider, a language provider, the
 * given security service, glossary terms and firm settings, each as a delegate run when the
 * service is resolved.
 */
using System;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;

namespace PracticeConfiguration
{
	/// <summary>
	///   Class ServiceRegistration.
	/// </summary>
	internal class ServiceRegistration
	{
		public static ServiceLocator RegisterDesktopServices(ISecurityService currentSecurityService, ILanguageProvider language = null)
		{
			LanguageProvider.AssertOnIncorrectUse = true;

			var services = new ServiceLocator();

			services.Register<IFormatProvider>(container => Formatter.CurrentCulture);

			// Without a supplied provider, each resolve creates a new LanguageProvider that reads
			// the UI culture when it is called.
			services.Register<ILanguageProvider>(
				language == null
					? (Func<IServiceLocator, object>) (container => new LanguageProvider(() => Formatter.CurrentUICulture))
					: container => language);

			services.Register<ISecurityService>(container => currentSecurityService);

			RegisterSingleton<GlossaryTerms>(
				services,
				container =>
					{
						var terms = GlossaryTerms.Instance;
						// Loading is deferred; IDataService is not registered here, so it must be
						// added to the returned locator before terms load.
						terms.DataLoadingDelegate = 
							() => container.GetInstance<IDataService>().Get("Term");
						return terms;
					});

			services.Register<FirmSettings>(container => FirmSettings.Instance);
			// IFirmDateProvider resolves to the same FirmSettings registration.
			services.Register<IFirmDateProvider>(container => container.GetInstance<FirmSettings>());

			return services;
		}

		private static void RegisterSingleton<T>(ServiceLocator services, Func<IServiceLocator, object> constructor)
		{
			object singleton = null;
			// The captured variable caches the first result, so later resolves reuse it.
			services.Register<T>(container => singleton ?? (singleton = constructor(container)));
		}
	}
}
