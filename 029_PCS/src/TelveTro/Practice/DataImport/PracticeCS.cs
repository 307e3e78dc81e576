/*
 * Builds an authenticated data service for one catalog and later ends its session. SetupServices
 * reads the application configuration and license, resolves a data source id, and logs in with the
 * given staff credentials. It then registers a server-side data service in the desktop service
 * container created for that security service. TearDownServices fetches the security service from
 * the data service's container and logs out the authorization that the data service holds.
 */
using System;

using TelveTro.Common;
using TelveTro.Common.Services;
using TelveTro.Common.Security;
using TelveTro.PracticeSchema.License;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Online;
using TelveTro.PracticeSchema.Server;
using PCS;


namespace TelveTro.Practice.DataImport
{
    internal static class PracticeCS
    {
        internal static IDataService SetupServices
        (
                      string productName,
                  int? dataSourceId,
                        string serverName,
                        string catalogName,
                        string staffId,
                        string staffPassword
        )
        {
                  AppConfigFile.ReadConfiguration( "TelveTro", "Practice CS" );
                  var licenseService = new LicenseService
                  (
                      AppConfigFile.LicensePath,
                      "DAT",
                      PracticeProductInformation.ProductInformation,
                      PracticeLicenseData.CreateCommonLicenseData,
                      PracticeLicenseData.SelectPrimaryProductCode,
                      PracticeLicenseData.RetrieveTrialLicense,
                      null,
                      null,
                      null
                  );

            ConnectionManager connectionManager = new ConnectionManager();

            SecurityService securityService = new SecurityService( connectionManager );

            // A server name without an explicit id yields an id from the hash code of the
            // upper-cased name, so the firm lookup below is skipped.
            if( !dataSourceId.HasValue && !String.IsNullOrEmpty( serverName ) )
                dataSourceId = serverName.ToUpper( System.Globalization.CultureInfo.InvariantCulture ).GetHashCode();

            // Without an id or a server name, the id comes from the licensed firm's catalog list.
            // Exactly one row must match catalogName and its current_version must equal
            // 3014.0.128, otherwise setup throws.
            if( !dataSourceId.HasValue )
            {
                var rows = securityService.GetFirmInfo( "CSP", new[] { licenseService.FirmId } ).Tables["Firm_List"]
                    .Select( string.Format( new DataSetExpressionFormatter(), "catalog_name = {0}", catalogName ) );
                if( rows.Length != 1 )
                    throw new Exception( StringFormatter.Format( PCSStrings.PracticeCS_ExactlyOneDatabaseNotFound, catalogName ) );
                var row = rows[0];
                dataSourceId = (int)row["data_source_ID"];
                var currentVersion = (string)row["current_version"];
                if( currentVersion != "3014.0.128" )
                    throw new InvalidOperationException( StringFormatter.Format( PCSStrings.PracticeCS_WrongDatabaseVersion, "3014.0.128", currentVersion ) );
            }

            // The container is created before login because the login call needs the language
            // provider it supplies.
            var container = PracticeConfiguration.ServiceRegistration.RegisterDesktopServices(securityService, null);

            var authorizationString = securityService.Login( dataSourceId.Value, licenseService.FirmId, catalogName, staffId, staffPassword, container.GetInstance<ILanguageProvider>(), Formatter.CurrentCulture );
            var authorization = new AuthorizationToken( authorizationString );

            var license = (PracticeLicenseData)licenseService.GetLicense();

            // Registers a factory that captures the authorization, license and connection manager,
            // then resolves it once to produce the return value.
            container.Register<IDataService>( ( serviceLocator ) => new PracticeSchema.Server.DataService( authorization, license, serviceLocator, connectionManager ) );

            return container.GetInstance<IDataService>();
        }

        /// <summary>
        /// Uses the security service from the data service's own container to end the session under
        /// the stored authorization string.
        /// </summary>
        internal static void TearDownServices(IDataService dataService)
        {
            var securityService = dataService.Services.GetInstance<ISecurityService>();
            securityService.Logout( dataService.Authorization.AuthorizationString );
        }
    }
}
