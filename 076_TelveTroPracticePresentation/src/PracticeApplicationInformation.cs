using System;
using System.IO;
using TelveTro.Common;
using TelveTro.Common.CSConnectMui;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.License;
using CyvaVio.Authenticator.Desktop;

namespace TelveTro.Practice.Presentation
{
    /// <summary>
    /// Supplies license, directory and sign-in token details to the authenticator through
    /// IApplicationInformation.
    /// </summary>
    public class PracticeApplicationInformation : IApplicationInformation
    {
        /// <summary>
        /// Returns extension of the first occurring license file in the directory specified by LicenseDirectory
        /// </summary>
        public string LicenseExtension
        {
            get
            {
                // Falls back to "DAT" when the folder is missing, has no matching file, or the
                // first match ends in a dot.
                var locator = "DAT";
                if (Directory.Exists(LicenseDirectory))
                {
                    // Only files whose name ends in "name" before an extension match; the order
                    // GetFiles returns decides which one is used.
                    var names = Directory.GetFiles(LicenseDirectory, "*" + "name" + ".*");
                    if (names.GetLength(0) > 0)
                    {
                        var locatorIndex = names[0].LastIndexOf(".", StringComparison.Ordinal);
                        // Requires at least one character after the last dot, so "xname." keeps
                        // the default while "xname.lic" gives "lic".
                        if ((locatorIndex > -1) && (locatorIndex + 1 < names[0].Length))
                        {
                            locator = names[0].Substring(locatorIndex + 1);
                        }
                    }
                }
                return locator;
            }
        }

        /// <summary>
        /// license file directory
        /// </summary>
        public string LicenseDirectory { get { return AppConfigFile.LicensePath; } }

        /// <summary>
        /// Practice CSConnectWorld ID
        /// </summary>
        public int ConnectWorld { get { return CSConnectWorld.PracticeCSWorld; } }

        /// <summary>
        /// Gets user wise application modification directory path e.g, "X:\Users\<windows username>\AppData\Local\CPA Practice"
        /// </summary>
        public string ApplicationModificationDirectory
        {
            get
            {
                // Reading this property creates the per-user folder when it is missing, so the
                // returned path always exists.
                var modificationDirectory = AppConfigFile.LocalUserAppDataPath;
                if (!Directory.Exists(modificationDirectory))
                {
                    Directory.CreateDirectory(modificationDirectory);
                }

                return modificationDirectory;
            }
        }

        /// <summary>
        /// Retrieves base folder for application modification files
        /// </summary>
        public string ApplicationBaseDirectory { get { return AppConfigFile.NetworkInstallationFolder; } }

        /// <summary>
        /// Retrieves firm id from application's license
        /// </summary>
        public static string FirmId
        {
            get
            {
                // Reading this can start up the license service on first use.
                return PracticeLicenseService.LicenseServiceInstance.FirmId.ToString(Formatter.CurrentCulture);
            }
        }

        /// <summary>
        /// Retrieves previously used Firm ID#'s from application's license
        /// </summary>
        public static string FirmZip => string.Empty;

        /// <summary>
        /// Gets array of product codes from application's license
        /// </summary>
        public static string[] ProductCodes
        {
            get
            {
                // Always a single product code; the license itself is not consulted.
                return new[] { PracticeProductInformation.GetProductCodeWithoutBrand("PRCS") };
            }
        }

        /// <summary>
        /// Indicates whether the application's license indicates trial
        /// </summary>
        public static bool IsTrial
        {
            get
            {
                // The cast assumes the license service returns a PracticeLicenseData; any other
                // license type throws InvalidCastException.
                return ((PracticeLicenseData)PracticeLicenseService.LicenseServiceInstance.GetLicense()).IsPracticeTrial;
            }
        }

        /// <summary>
        /// Returns the Solbenor JWT token. This may be null if the Solbenor JWT token has not be made available yet.
        /// </summary>
        public string Jwt
        {
            get
            {
                // Passing false means the token is only read and may be null before sign-in has
                // completed.
                var jwt = Configure.GetSolbenorJwtToken(false);
                return jwt;
            }
        }

        /// <summary>
        /// Returns the CIAM access token. This may be null if the CIAM access token has not be made available yet.
        /// </summary>
        public string AccessToken
        {
            get
            {
                var accessToken = Configure.GetCiamAccessToken(false);
                return accessToken;
            }
        }

        /// <summary>
        /// Retrieves current paid version from application's GeneratedPaidVersion
        /// </summary>
        public static string CurrentPaidVersion => PaidVersionGenerated.PaidVersion.ToString();
    }
}
