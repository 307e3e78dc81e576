/*
 * Stores and reads a refresh token kept in a per-user file. The token is encrypted with AES, and
 * the AES key lives in a second file as base64 text protected by DPEncryptor with the current-user
 * scope. Reading follows a fixed order: read the key file, decode it from base64, decrypt it with
 * DPEncryptor, then read, decode and AES-decrypt the token file. Both file paths are rebuilt from
 * Configure templates on every access. Every low-level failure is wrapped by Handle into a
 * VODataAccessorException; the Try methods log that message and return false instead of throwing.
 */
using CyvaVio.Authenticator.Desktop.Encryptors;
using CyvaVio.Authenticator.Desktop.Exceptions;
using System;
using System.IO;
using System.Security.Cryptography;

namespace CyvaVio.Authenticator.Desktop
{
    internal class VODataAccessor
    {
        private static readonly Log log = new Log(typeof(VODataAccessor));

        /// <summary>
        /// A computed property, so changes to Configure values take effect on the next call. The
        /// firm-id placeholder is replaced first, then the username placeholder.
        /// </summary>
        private static string VODataAccessFilePath => Configure.JWTAccessPathInitialLoginIsVO.Replace(Constants.JWTAccessPathInitialLoginIsVO_Variable_FirmID, Configure.firmId).Replace(Constants.JWTAccessPathInitialLoginIsVO_Variable_Username, Environment.UserName);
        private static string PrivateKeyFilePath => Configure.PrivateKeyPathInitialLoginIsVO.Replace(Constants.JWTAccessPathInitialLoginIsVO_Variable_FirmID, Configure.firmId).Replace(Constants.JWTAccessPathInitialLoginIsVO_Variable_Username, Environment.UserName);

        public static bool TryGetRefreshToken(out string refreshToken)
        {
            // Assigned before the try block so the caller sees an empty string, not a stale value,
            // when false is returned.
            refreshToken = string.Empty;
            try
            {
                refreshToken = GetRefreshToken();
                return true;
            }
            catch (VODataAccessorException ex)
            {
                log.LogError(ex.Message);
                return false;
            }
        }

        public static bool TrySetRefreshToken(string refreshToken)
        {
            try
            {
                SetRefreshToken(refreshToken);
                return true;
            }
            catch (VODataAccessorException ex)
            {
                log.LogError(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Can throw VODataAccessor exception
        /// </summary>
        /// <returns></returns>
        public static string GetRefreshToken()
        {
            var privateKey = ReadAndDecryptPrivateKey();
            var refreshToken = ReadAndDecryptRefreshToken(privateKey);
            // A decrypted token that is null, empty or whitespace counts as missing and raises
            // TOKEN_MISSED.
            if (string.IsNullOrWhiteSpace(refreshToken))
            {
                throw new VODataAccessorException(VODataAccessorErrorCode.TOKEN_MISSED);
            }
            return refreshToken;
        }

        /// <summary>
        ///  Can throw VODataAccessor exception
        /// </summary>
        /// <param name="refreshToken"></param>
        public static void SetRefreshToken(string refreshToken)
        {
            // The key file must already exist: setting a token never creates a key, and throws
            // KEY_FILE_MISSED when the key is absent.
            var privateKey = ReadAndDecryptPrivateKey();
            EncryptAndWriteRefreshToken(refreshToken, privateKey);
        }

        /// <summary>
        /// Can throw VODataAccessor exception
        /// </summary>
        /// <returns></returns>
        private static byte[] ReadAndDecryptPrivateKey()
        {
            if (!File.Exists(PrivateKeyFilePath))
            {
                // The path is passed as the exception content so the log message can name the
                // missing file.
                throw new VODataAccessorException(VODataAccessorErrorCode.KEY_FILE_MISSED, PrivateKeyFilePath);
            }
            return DPDecrypt(ConvertFromBase64(ReadFromFile(PrivateKeyFilePath)));
        }

        /// <summary>
        /// Can throw VODataAccessor exception
        /// </summary>
        /// <returns></returns>
        private static string ReadAndDecryptRefreshToken(byte[] privateKey)
        {
            // Checked before decryption so a missing token file raises DATA_FILE_MISSED rather
            // than a generic read error.
            if (!File.Exists(VODataAccessFilePath))
            {
                throw new VODataAccessorException(VODataAccessorErrorCode.DATA_FILE_MISSED, VODataAccessFilePath);
            }
            return AESDecrypt(ConvertFromBase64(ReadFromFile(VODataAccessFilePath)), privateKey);
        }

        private static void EncryptAndWriteRefreshToken(string refreshToken, byte[] privateKey)
        {
            // A blank token is not encrypted; the token file is overwritten with empty text
            // instead.
            if (string.IsNullOrWhiteSpace(refreshToken))
            {
                CreateOrWriteToFile(VODataAccessFilePath, string.Empty);
                return;
            }
            // Despite its name, this variable holds the base64 form of the encrypted token, not a
            // key.
            var AESPrivateKey = System.Convert.ToBase64String(AESEncrypt(refreshToken, privateKey));
            CreateOrWriteToFile(VODataAccessFilePath, AESPrivateKey);
        }

        /// <summary>
        /// Can throw VODataAccessor exception
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private static string ReadFromFile(string path)
        {
            // Uses the default UNEXPECTED_ISSUE code and passes no content, so a read failure does
            // not carry the file path.
            return Handle(() => File.ReadAllText(path));
        }

        /// <summary>
        /// Can throw VODataAccessor exception
        /// </summary>
        /// <param name="path"></param>
        /// <param name="data"></param>
        private static void CreateOrWriteToFile(string path, string data)
        {
            Handle(() => File.WriteAllText(path, data));
        }

        /// <summary>
        /// Can throw VODataAccessor exception
        /// </summary>
        /// <param name="string"></param>
        /// <returns></returns>
        private static byte[] ConvertFromBase64(string @string)
        {
            return Handle(() => System.Convert.FromBase64String(@string));
        }

        private static byte[] DPDecrypt(byte[] data)
        {
            // Decryption failures of the key and of the token share the DECRYPTION_ERROR code.
            return Handle(() => DPEncryptor.Decrypt(data, DataProtectionScope.CurrentUser), VODataAccessorErrorCode.DECRYPTION_ERROR);
        }

        private static string AESDecrypt(byte[] data, byte[] key)
        {
            return Handle(() => AESEncryptor.Decrypt(data, key), VODataAccessorErrorCode.DECRYPTION_ERROR);
        }

        private static byte[] AESEncrypt(string data, byte[] key)
        {
            return Handle(() => AESEncryptor.Encrypt(data, key).EncryptedData, VODataAccessorErrorCode.ENCRYPTION_ERROR);
        }

        /// <summary>
        /// Runs the operation and wraps any exception, including a VODataAccessorException, into a
        /// new one with the given code and content, keeping the original exception as the inner
        /// exception.
        /// </summary>
        private static T Handle<T>(Func<T> operation, VODataAccessorErrorCode errorCode = VODataAccessorErrorCode.UNEXPECTED_ISSUE, string content = null)
        {
            try
            {
                return operation();
            }
            catch (Exception ex)
            {
                throw new VODataAccessorException(errorCode, content, ex);
            }
        }

        /// <summary>
        /// Same wrapping as the generic overload, for operations that return nothing, such as file
        /// writes.
        /// </summary>
        private static void Handle(Action operation, VODataAccessorErrorCode errorCode = VODataAccessorErrorCode.UNEXPECTED_ISSUE, string content = null)
        {
            try
            {
                operation();
            }
            catch (Exception ex)
            {
                throw new VODataAccessorException(errorCode, content, ex);
            }
        }
    }
}
