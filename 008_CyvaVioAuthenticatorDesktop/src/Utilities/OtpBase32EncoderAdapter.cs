 /*
  * Implements IBase32Encoder by passing the bytes straight to OtpNet's Base32 encoder.
  */
 using CyvaVio.Authenticator.Desktop.Interfaces;


namespace CyvaVio.Authenticator.Desktop.Utilities
{
    internal class OtpBase32EncoderAdapter: IBase32Encoder
    {
        public string ToString(byte[] source)
        {
            return OtpNet.Base32Encoding.ToString(source);
        }
    }
}
