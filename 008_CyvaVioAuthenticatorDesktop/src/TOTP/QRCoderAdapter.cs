/*
 * Turns a text payload into the PNG bytes of a QR code, using error-correction level Q and 5
 * pixels per module. The generator, the code data and the renderer are each disposed as soon as
 * the bytes are made.
 */
using CyvaVio.Authenticator.Desktop.Utilities;
using CyvaVio.Authenticator.Desktop.Interfaces;
using QRCoder;

namespace CyvaVio.Authenticator.Desktop.TOTP
{
    internal class QRCoderAdapter : IQRCodeGenerator
    {
        private const QRCodeGenerator.ECCLevel _correctionLevel = QRCodeGenerator.ECCLevel.Q;
        private const int _pixelsPerModule = 5;

        public byte[] GenerateQR(string payload, bool includeBorders)
        {
            Constraint.ThrowIfNull(payload, nameof(payload));

            byte[] qrImageBytes;

            using (var qrGenerator = new QRCodeGenerator())
            using (var qrCodeData = qrGenerator.CreateQrCode(payload, _correctionLevel))
            using (var qrCode = new PngByteQRCode(qrCodeData))
            {
                // includeBorders sets whether the blank margin around the code is drawn.
                qrImageBytes = qrCode.GetGraphic(_pixelsPerModule, includeBorders);
            }

            return qrImageBytes;
        }
    }
}
