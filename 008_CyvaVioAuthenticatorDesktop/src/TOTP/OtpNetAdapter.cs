/*
 * Wraps the OtpNet library so the program can build an authenticator URI and check a typed code
 * with one fixed set of TOTP settings: SHA-1, six digits and 30-second steps. Both methods read
 * the same constants, so a code from an app set up with the URI is checked the same way it was
 * made.
 */
using CyvaVio.Authenticator.Desktop.Interfaces;
using OtpNet;

namespace CyvaVio.Authenticator.Desktop.TOTP
{
    internal class OtpNetAdapter : ITotpManager
    {
        private const OtpType                _otpType             = OtpType.Totp;
        private const OtpHashMode            _hashMode            = OtpHashMode.Sha1;
        private const int                    _stepSeconds         = 30;
        private const int                    _totpDigits          = 6;
        /// <summary>
        /// This window accepts the current time step and its neighbouring steps, to allow for clock
        /// or network delay.
        /// </summary>
        private readonly VerificationWindow  _verificationWindow  = VerificationWindow.RfcSpecifiedNetworkDelay;

        public string CreateOtpUri(byte[] totpSecret, string username, string issuer)
        {
            // The trailing 0 is the counter argument, which only counter-based OTP uses.
            var otpUri = new OtpUri(_otpType, totpSecret, username, issuer, _hashMode, _totpDigits, _stepSeconds, 0);
            return otpUri.ToString();
        }

        public bool ValidateTotp(string totp, byte[] totpSecret)
        {
            var totpGenerator = new Totp(totpSecret, _stepSeconds, _hashMode, _totpDigits);
            long timeStepMatched;
            return totpGenerator.VerifyTotp(totp, out timeStepMatched, _verificationWindow);
        }
    }
}
