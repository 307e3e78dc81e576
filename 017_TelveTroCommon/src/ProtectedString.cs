/*
 * Keeps text in a SecureString and hands it back either as plain managed text or as an independent
 * SecureString copy. Both conversions throw ObjectDisposedException after Dispose.
 */
using System;
using System.Security;
using System.Runtime.InteropServices;

namespace TelveTro.Common
{
    public sealed class ProtectedString : IDisposable
    {
        #region Methods (3) 

        public ProtectedString(string plainText)
        {
            _safeText = new SecureString();
            foreach (var c in plainText)
                _safeText.AppendChar(c);
        }

        public string ToUnprotectedString()
        {
            if (disposedValue) throw new ObjectDisposedException("ProtectedString");

            // The text is copied into an unmanaged Unicode buffer and read into a managed string.
            // The buffer is zeroed and freed in finally, even if reading throws.
            var unmanagedBstr = Marshal.SecureStringToGlobalAllocUnicode(_safeText);
            try
            {
                var plainText = Marshal.PtrToStringUni(unmanagedBstr);
                return plainText;
            }
            finally
            {
                Marshal.ZeroFreeGlobalAllocUnicode(unmanagedBstr);
            }
        }

        public SecureString ToSecureString()
        {
            if (disposedValue) throw new ObjectDisposedException("ProtectedString");
            // The copy belongs to the caller, who disposes it; disposing the copy leaves this
            // instance intact.
            return _safeText.Copy();
        }

        #endregion Methods 

        #region Fields (2) 

        private readonly SecureString _safeText;
        private bool disposedValue;

        #endregion Fields 

        #region IDisposable Members

        private void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    _safeText.Dispose();
                }
            }
            // Set even when already disposed, so repeated Dispose calls are harmless.
            disposedValue = true;
        }
        #endregion
        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

    }
}
