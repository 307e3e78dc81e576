/*
 * Keeps the TOTP secret and its pairing date under two user-data keys. The secret is encrypted
 * with DPEncryptor for the current user, Base64-encoded, and stored as a string. Loading reverses
 * these steps and throws when the value is missing. The date is stored in the round-trip "o"
 * format and parsed back with its offset. The public save and remove methods handle both keys
 * together, and saving stamps the current local time.
 */
using System;
using System.Globalization;
using System.Security.Cryptography;
using CyvaVio.Authenticator.Desktop.Encryptors;
using CyvaVio.Authenticator.Desktop.Exceptions;

namespace CyvaVio.Authenticator.Desktop.TOTP
{
    internal class TotpSecretManager
    {
        private const string             _userKeyTotpSecret      = "totp_secret";
        private const string             _userKeyTotpPairingDate = "totp_pairing_date";
        private const string             _pairingDateFormat      = "o";
        private const DateTimeStyles     _pairingDateStyle       = DateTimeStyles.RoundtripKind;
        private const DataProtectionScope _dataProtectionScope   = DataProtectionScope.CurrentUser;
        private readonly CultureInfo      _pairingDateCulture     = CultureInfo.InvariantCulture;
        private readonly UserData         _userData               = new UserData();

        public byte[] GenerateTotpSecret()
        {
            // 20 bytes (160 bits) matches the SHA-1 output size that the OTP adapter uses, and the
            // bytes come from a cryptographic random generator.
            byte[] totpSecret = new byte[20];
            using (var rng = RandomNumberGenerator.Create())
            {
                rng.GetBytes(totpSecret);
            }
            return totpSecret;
        }

        private void EncryptAndSaveTotpSecret(byte[] totpSecret)
        {
            var dpEncryptedTotpSecret = DPEncryptor.Encrypt(totpSecret, _dataProtectionScope);
            var base64TotpSecret = Convert.ToBase64String(dpEncryptedTotpSecret);
            _userData.Set(_userKeyTotpSecret, base64TotpSecret);
        }

        public byte[] LoadAndDecryptTotpSecret()
        {
            var base64TotpSecret = _userData.Get(_userKeyTotpSecret);

            // Null and empty are both treated as no secret stored.
            if (string.IsNullOrEmpty(base64TotpSecret))
            {
                throw new InvalidTotpSecretException("TOTP secret is either empty or absent");
            }

            var dpEncryptedTotpSecret = Convert.FromBase64String(base64TotpSecret);
            var totpSecret = DPEncryptor.Decrypt(dpEncryptedTotpSecret, _dataProtectionScope);

            return totpSecret;
        }

        private void RemoveTotpSecret()
        {
            _userData.Remove(_userKeyTotpSecret);
        }

        public bool IsTotpSecretStored()
        {
            // Checks only that a value exists under the key. It does not decrypt, so a value that
            // fails to decrypt still counts as stored.
            return !string.IsNullOrEmpty(_userData.Get(_userKeyTotpSecret));
        }

        private void SaveTotpPairingDate(DateTimeOffset pairingDate)
        {
            string pairingDateString = pairingDate.ToString(_pairingDateFormat, _pairingDateCulture);
            _userData.Set(_userKeyTotpPairingDate, pairingDateString);
        }

        public DateTimeOffset LoadTotpPairingDate()
        {
            var pairingDateString = _userData.Get(_userKeyTotpPairingDate);
            // RoundtripKind keeps the offset written by the "o" format. Any stored text that does
            // not parse makes this throw, and TotpRemovalScreen catches that.
            return DateTimeOffset.Parse(pairingDateString, _pairingDateCulture, _pairingDateStyle);
        }

        private void RemoveTotpPairingDate()
        {
            _userData.Remove(_userKeyTotpPairingDate);
        }

        public void SaveTotpSecretAndPairingDate(byte[] totpSecret)
        {
            EncryptAndSaveTotpSecret(totpSecret);
            // DateTimeOffset.Now records local time with its UTC offset.
            SaveTotpPairingDate(DateTimeOffset.Now);
        }

        public void RemoveTotpSecretAndPairingDate()
        {
            // The secret is removed first, so if that throws, the pairing date is left in place.
            RemoveTotpSecret();
            RemoveTotpPairingDate();
        }
    }
}
