/*
 * Error codes for a VO data accessor: a missing key file, data file or token, encryption or
 * decryption failure, and general cases.
 */
namespace CyvaVio.Authenticator.Desktop.Exceptions
{
    public enum VODataAccessorErrorCode
    {
        KEY_FILE_MISSED,
        DATA_FILE_MISSED,
        TOKEN_MISSED,
        DECRYPTION_ERROR,
        ENCRYPTION_ERROR,
        UNEXPECTED_ISSUE,
        UNKNOWN
    }
}
