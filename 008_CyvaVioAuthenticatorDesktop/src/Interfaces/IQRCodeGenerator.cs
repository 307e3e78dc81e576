/*
 * Turns a payload string into QR code image bytes, with or without borders.
 */
namespace CyvaVio.Authenticator.Desktop.Interfaces
{
public interface IQRCodeGenerator
{
    byte[] GenerateQR(string payload, bool includeBorders);
}
}
