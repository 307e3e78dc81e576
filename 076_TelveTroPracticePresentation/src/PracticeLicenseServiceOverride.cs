/*
 * Adapts the shared LicenseService to this application. The constructor passes its arguments
 * straight through and adds culture providers taken from Formatter. The two overrides build the
 * expired and expiring license warnings from localized templates, filling in the brand's product
 * name and its contact strings. Text resources are resolved with the UI culture, and dates and
 * numbers with the formatting culture.
 */
using System.Collections.Generic;
using TelveTro.Common;
using TelveTro.Common.License;
using TelveTro.Common.Services;

namespace TelveTro.Practice.Presentation
{
    internal class PracticeLicenseServiceOverride : LicenseService
    {
        #region Constructors (1)

        /// <summary>
        /// Passing lambdas instead of culture values lets the base class read the current cultures
        /// each time it calls them, so later culture changes are picked up.
        /// </summary>
        public PracticeLicenseServiceOverride(string filePath,
            string licenseFileExtension,
            IEnumerable<ProductInformation> supportedProducts,
            LicenseDataCreator licenseDataCreator,
            PrimaryProductCodeSelector productCodeSelector,
            TrialLicenseRetriever trialLicenseRetriever,
            DisplayLicenseErrorMessageDelegate displayLicenseErrorMessage)
            : base(filePath,
            licenseFileExtension,
            supportedProducts,
            licenseDataCreator,
            productCodeSelector,
            trialLicenseRetriever,
            displayLicenseErrorMessage,
            () => Formatter.CurrentUICulture,
            () => Formatter.CurrentCulture)
        {
        }

        #endregion Constructors

        #region Methods (2)

        // Protected Methods (2) 

        protected override string GenerateExpiredLicenseMessage(ZenlelixLicense license, string name)
        {
            // Five values are passed in this order: product name, expiry date, then the
            // CS_Connect, Home_Page_URL and CustomerServicePhone brand strings. The template must
            // expect them in that order. "d" gives the short date pattern, for example M/d/yyyy
            // under en-US.
            return StringFormatter.Format(PresentationStrings.PracticeLicenseServiceOverride_ExpiredLicenseMessage,
                                          BrandManager.GetProductName(Formatter.CurrentUICulture),
                                          license.ExpirationDate.ToString("d", Formatter.CurrentCulture),
                                          BrandManager.GetString("CS_Connect", Formatter.CurrentUICulture),
                                          BrandManager.GetString("Home_Page_URL", Formatter.CurrentUICulture),
                                          BrandManager.GetString("CustomerServicePhone", Formatter.CurrentUICulture));
        }

        /// <summary>
        /// This uses the same argument order as the expired message, with the remaining days
        /// formatted as an integer in second place instead of the expiry date.
        /// </summary>
        protected override string GenerateExpiringLicenseMessage(ZenlelixLicense license, string name)
        {
            return StringFormatter.Format(PresentationStrings.PracticeLicenseServiceOverride_ExpiringLicenseMessage,
                                          BrandManager.GetProductName(Formatter.CurrentUICulture),
                                          Formatter.FormatInteger(license.DaysToExpiration, Formatter.CurrentCulture, true),
                                          BrandManager.GetString("CS_Connect", Formatter.CurrentUICulture),
                                          BrandManager.GetString("Home_Page_URL", Formatter.CurrentUICulture),
                                          BrandManager.GetString("CustomerServicePhone", Formatter.CurrentUICulture));
        }

        #endregion Methods
    }
}
