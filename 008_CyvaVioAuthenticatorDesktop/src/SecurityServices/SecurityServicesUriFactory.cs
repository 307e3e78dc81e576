/*
 * Builds every sign-in URL from a ConfigurationBundle. The constructor fills a
 * ParameterizedUrlBuilder with fixed query parameters: the authenticator version, the process and
 * machine ids, the firm, the product flags, the application, suite, locale and service provider.
 * Security-service URLs join the configured site, always ending in a slash, with a configured or
 * formatted path. Provider URLs start from ProviderBase and need the SecurityServicesConfig that
 * the client fetched first. Only the login URL passes through the builder, so it is the only one
 * that carries the fixed parameters beside the OAuth ones.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using CyvaVio.Authenticator.Desktop.Utilities;

namespace CyvaVio.Authenticator.Desktop.SecurityServices
{
    /// <summary>
    /// Builds every URL of the sign-in: the security service routes under the configured site
    /// (ConfigurationBundle.Url) and the identity provider routes under the provider domain from
    /// the service's config. The login URL also carries the ParameterizedUrlBuilder's parameters.
    /// </summary>
    public class SecurityServicesUriFactory
    {
        private readonly ConfigurationBundle config;

        public SecurityServicesUriFactory(ConfigurationBundle configurationBundle)
        {
            config = configurationBundle ?? throw new ArgumentNullException(nameof(configurationBundle));
            ParameterizedUrlBuilder = new ParameterizedUrlBuilder();
            // The version of the running assembly, so the login request shows which authenticator
            // build signed in.
            ParameterizedUrlBuilder.SetStaticQueryParameter(Constants.QueryParameterAuthenticatorVersion, Assembly.GetExecutingAssembly().GetName().Version.ToString());
            ParameterizedUrlBuilder.SetStaticQueryParameter(Constants.QueryParameterProcessGuid, Constants.ProcessGuid);
            ParameterizedUrlBuilder.SetStaticQueryParameter(Constants.QueryParameterFirmId, config.firmId);
            // Booleans are lowercased, so True is sent as "true".
            ParameterizedUrlBuilder.SetStaticQueryParameter(Constants.QueryParameterIsVO, config.IsVO.ToString().ToLower());
            ParameterizedUrlBuilder.SetStaticQueryParameter(Constants.QueryParameterIsNetfirm, config.IsNetfirm.ToString().ToLower());
            ParameterizedUrlBuilder.SetStaticQueryParameter(Constants.QueryParameterIsSolbenor, config.IsSolbenor.ToString().ToLower());
            ParameterizedUrlBuilder.SetStaticQueryParameter(Constants.QueryParameterApplicationName, config.applicationName);
            ParameterizedUrlBuilder.SetStaticQueryParameter(Constants.QueryParameterSuiteName, config.SuiteName);
            ParameterizedUrlBuilder.SetStaticQueryParameter(Constants.QueryParameterLocale, config.Locale);
            ParameterizedUrlBuilder.SetStaticQueryParameter(Constants.QueryParameterServiceProvider, config.ServiceProvider);
            ParameterizedUrlBuilder.SetStaticQueryParameter(Constants.QueryParameterMachineId, MachineGuid.Get().ToString());
        }

        public ParameterizedUrlBuilder ParameterizedUrlBuilder { get; }

        /// <summary>
        /// Adds a trailing slash only when missing, so a Url of "svc" and one of "svc/" both give
        /// "svc/" before a path is appended.
        /// </summary>
        private string Site => config.Url.EndsWith("/") ? config.Url : config.Url + "/";

        /// <summary>
        /// The path template gets the application family as its first argument and the locale as
        /// its second.
        /// </summary>
        public string SecurityServicesConfigUri() => Site + string.Format(Constants.DefaultSecurityServiceConfigPath, config.ApplicationFamily, config.Locale);

        public string SecurityServicesTokensUri() => Site + string.Format(Constants.DefaultSecurityServiceTokensPath, config.ApplicationFamily);

        public string SessionsUri() => Site + config.UDSPath;

        public string SessionLogoutUri() => Site + config.LogoutPath;

        public string JwtValidationUri() => Site + config.JwtValidationPath;

        private static string ProviderBase(SecurityServicesConfig providerConfig)
        {
            var domain = providerConfig.Domain ?? string.Empty;
            return (domain.StartsWith("http", StringComparison.OrdinalIgnoreCase) ? domain : "https://" + domain).TrimEnd('/') + "/";
        }

        /// <summary>
        /// The provider's authorize URL for the code flow with PKCE (S256); mfa asks the provider
        /// for a fresh login with a second factor.
        /// </summary>
        public string Auth0LoginUri(SecurityServicesConfig providerConfig, bool mfa, string codeChallenge, string state)
        {
            // When the config has no scope, the default asks for OpenID profile and email claims
            // plus offline_access, which is what yields a refresh token.
            var parameters = new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("response_type", "code"),
                new KeyValuePair<string, string>("client_id", providerConfig.ClientId),
                new KeyValuePair<string, string>("redirect_uri", providerConfig.LoginRedirectUri),
                new KeyValuePair<string, string>("scope", providerConfig.Scope ?? "openid profile email offline_access"),
                new KeyValuePair<string, string>("audience", providerConfig.Audience),
                new KeyValuePair<string, string>("code_challenge", codeChallenge),
                new KeyValuePair<string, string>("code_challenge_method", "S256"),
                new KeyValuePair<string, string>("state", state),
            };
            // Forces a new interactive login and requests the multi-factor authentication policy,
            // even if the provider already has a session.
            if (mfa)
            {
                parameters.Add(new KeyValuePair<string, string>("prompt", "login"));
                parameters.Add(new KeyValuePair<string, string>("acr_values", "http://schemas.openid.net/pape/policies/2007/06/multi-factor"));
            }
            // "authorize" is appended straight to the provider base, which relies on ProviderBase
            // ending with a slash.
            return ParameterizedUrlBuilder.Build(ProviderBase(providerConfig) + "authorize", parameters);
        }

        public string Auth0TokenUri(SecurityServicesConfig providerConfig) => ProviderBase(providerConfig) + Constants.DefaultAuth0AccessTokenPath;

        public string Auth0RevokeUri(SecurityServicesConfig providerConfig) => ProviderBase(providerConfig) + Constants.DefaultAuth0RevokeRefreshTokenPath;

        /// <summary>
        /// Both values are escaped here, and a null client id or return address becomes an empty
        /// value rather than failing.
        /// </summary>
        public string Auth0LogoutUri(SecurityServicesConfig providerConfig) =>
            ProviderBase(providerConfig) + "v2/logout?client_id=" + Uri.EscapeDataString(providerConfig.ClientId ?? string.Empty) +
            "&returnTo=" + Uri.EscapeDataString(providerConfig.LogoutRedirectUri ?? string.Empty);
    }
}
