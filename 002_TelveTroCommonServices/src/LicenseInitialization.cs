/*
 * Creates and registers the process-wide license service once. InitializeLicenseService handlers
 * get first chance to supply their own service, and a default LicenseService built from the shell
 * setup's supported products is used otherwise.
 */
namespace TelveTro.Common.Services
{
    using System.Collections.Generic;
    using TelveTro.Common.License;
    using Microsoft.Practices.CompositeUI.Collections;

    /// <summary>
    /// Licensing related functions
    /// </summary>
    public class LicenseInitialization
    {
        public static void InitializeLicenseService(ServiceCollection serviceCollection, ApplicationShellSetupBase applicationShellSetup)
        {
            // When a service already exists this returns at once, so a later call never adds it to
            // the given collection.
            if (LicenseService.CurrentLicenseService != null)
            {
                return;
            }

            // Handlers may assign LicenseService.CurrentLicenseService; the re-check below then
            // only registers that service instead of building one.
            applicationShellSetup.TriggerInitializeLicenseService();

            ILicenseService licenseService;
            if (LicenseService.CurrentLicenseService != null)
            {
                licenseService = LicenseService.CurrentLicenseService;

                if (serviceCollection != null)
                {
                    serviceCollection.Add<ILicenseService>(licenseService);
                }
            }
            else if (applicationShellSetup.SupportedProducts == null)
            {
                throw new LicensingException("No license service configured, and no supported products known.");
            }
            else
            {
                // With no trial retriever, a missing valid license for the selected product ends
                // construction with a LicensingException instead of writing trial files.
                licenseService = new LicenseService(
                    AppConfigFile.LicensePath,
                    "DAT",
                    applicationShellSetup.SupportedProducts, 
                    CreateLicenseData, 
                    SelectPrimaryProductCode,
                    null,
                    null);

                if (serviceCollection != null)
                {
                    serviceCollection.Add<ILicenseService>(licenseService);
                }

                LicenseService.CurrentLicenseService = licenseService;
            }
        }

        private static CommonLicenseData CreateLicenseData(IEnumerable<ProductInformation> supportedProducts)
        {
            return new CommonLicenseData(supportedProducts);
        }

        /// <summary>
        /// Ignores its input and returns one fixed code; the constructor throws unless that code is
        /// a supported product.
        /// </summary>
        private static string SelectPrimaryProductCode(Dictionary<string, ZenlelixLicense> anchorProducts)
        {
            return "PRCS";
        }
    }
}
