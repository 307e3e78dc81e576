/*
 * Builds an OTP URI from a TOTP secret, username and issuer, and checks a TOTP code against a
 * secret.
 */
namespace CyvaVio.Authenticator.Desktop.Interfaces
{
public interface ITotpManager
{
    string CreateOtpUri(byte[] totpSecret, string username, string issuer);

    bool ValidateTotp(string totp, byte[] totpSecret);
}
}
