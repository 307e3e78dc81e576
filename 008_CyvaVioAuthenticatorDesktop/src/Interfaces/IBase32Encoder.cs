/*
 * Abstraction that turns a byte array into an encoded string.
 */
namespace CyvaVio.Authenticator.Desktop.Interfaces
{
    public interface IBase32Encoder
    {
        string ToString(byte[] source);
    }
}
