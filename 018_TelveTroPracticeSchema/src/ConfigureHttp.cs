/*
 * Changes the process-wide ServicePointManager protocol flags so HTTP connections may use TLS 1.2
 * but not SSL 3, TLS 1.0 or TLS 1.1.
 */
using System.Net;
using TelveTro.Common.Log;

namespace TelveTro.PracticeSchema {
    public static class ConfigureHttp {
        public static void Configure() {
            ModifyDefaultSecurityProtocols();
        }

        private static void ModifyDefaultSecurityProtocols() {
            Logger.Info("Adding default http security protocol: TLS 1.2");
            // OR-ing adds TLS 1.2 and keeps any protocols already enabled.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls12;

            Logger.Info("Removing default http security protocols: SSL 3, TLS 1.0, TLS 1.1");
            // Each AND with a complement clears just one flag and leaves the others set.
            ServicePointManager.SecurityProtocol &= ~SecurityProtocolType.Ssl3;
            ServicePointManager.SecurityProtocol &= ~SecurityProtocolType.Tls;
            ServicePointManager.SecurityProtocol &= ~SecurityProtocolType.Tls11;
        }
    }
}
