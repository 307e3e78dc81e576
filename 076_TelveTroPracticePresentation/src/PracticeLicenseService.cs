/*
 * Lazily creates and holds the shared license service. LicenseServiceInstance calls
 * InitializeLicenseService on first access while no current service exists. That method stamps the
 * generated paid version into CommonLicenseData and stores the result of CreateLicenseService.
 * CreateLicenseService picks a license folder and wires the Practice license-data callbacks.
 * License error messages go to a message box in interactive sessions and become a
 * LicensingException otherwise.
 */
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.License;
using TelveTro.Common.Services;
using TelveTro.PracticeSchema.License;
using System;
using System.IO;

namespace TelveTro.Practice.Presentation
{
    /// <summary>
    /// Static class that maintains an instance of the ILicenseService and provides
    /// various interface to it.
    /// </summary>
    public static class PracticeLicenseService
    {
        #region Methods

        /// <summary>
        /// Method on initializing the License Service
        /// </summary>
        public static ILicenseService LicenseServiceInstance
        {
            get
            {
                // Later reads reuse the stored LicenseService.CurrentLicenseService, so
                // initialization happens once unless something clears it.
                if (LicenseService.CurrentLicenseService == null)
                {
                    InitializeLicenseService();
                }

                return LicenseService.CurrentLicenseService;
            }
        }

        /// <summary>
        /// Creates License Service based on the App Config File Path
        /// </summary>
        public static void InitializeLicenseService()
        {
            CommonLicenseData.PaidVersion = PaidVersionGenerated.PaidVersion;

            LicenseService.CurrentLicenseService = CreateLicenseService();
        }

        /// <summary>
        /// Creates a License Service
        /// </summary>
        /// <returns>ILicenseService</returns>
        public static LicenseService CreateLicenseService()
        {
            var zipFilePath = AppConfigFile.LicensePath;
            // When the configured license path is missing, a Licenses folder under the common app
            // data path is used instead, and it is created if absent, so the service receives an
            // existing directory.
            if (Directory.Exists(zipFilePath) == false)
            {
                zipFilePath = Path.Combine(AppConfigFile.LocalCommonAppDataPath, @"Licenses");
                if (Directory.Exists(zipFilePath) == false)
                {
                    Directory.CreateDirectory(zipFilePath);
                }
            }

            // The "DAT" argument and the three PracticeLicenseData delegates supply license data
            // creation, primary product code selection and trial license lookup; the last argument
            // is the error handler below.
            return new PracticeLicenseServiceOverride(zipFilePath, "DAT", PracticeProductInformation.ProductInformation,
                                        PracticeLicenseData.CreateCommonLicenseData,
                                        PracticeLicenseData.SelectPrimaryProductCode, PracticeLicenseData.RetrieveTrialLicense,
                licenseService_DisplayLicenseErrorMessage);
        }

        private static void licenseService_DisplayLicenseErrorMessage(object sender, DataEventNullableArgs<string> e)
        {
            // UserInteractive is false for services and other non-desktop sessions where a dialog
            // could not be answered, so the message is raised as an exception instead.
            if (Environment.UserInteractive)
            {
                MessageBox.Show(null, e.Data, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                throw new LicensingException(e.Data);
            }
        }
        #endregion
    }
}
