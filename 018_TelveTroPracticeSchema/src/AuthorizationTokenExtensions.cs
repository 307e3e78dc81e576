/*
 * Reports whether the token's catalog name starts with "CSPD", compared ordinally and
 * case-sensitively.
 */
using TelveTro.Common.Security;

namespace TelveTro.PracticeSchema {
    public static class AuthorizationTokenExtensions {
        public static bool IsDisconnectedDatabase(this AuthorizationToken token) {
            return token.CatalogName.StartsWith("CSPD", System.StringComparison.Ordinal);
        }
    }
}
