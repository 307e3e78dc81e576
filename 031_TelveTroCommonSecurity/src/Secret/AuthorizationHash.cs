#region Using Directives
using System;
using System.Globalization;
using System.Security;
using System.Security.Cryptography;
using System.Text;
#endregion

namespace TelveTro.Common.Security.Secret
{
	public sealed class AuthorizationHash
	{
		public AuthorizationHash(string seed)
		{
			byte[] keyData = new byte[24];

			int j = 0;

			// The seed is the login time's ticks in decimal digits (the token's Timestamp).
			// Two digits make up one byte, read from the end.

			for (int i = seed.Length - 2; i >= 0; i -= 2)
			{
				keyData[j] = Convert.ToByte(seed.Substring(i, 2), CultureInfo.InvariantCulture);

				if (++j >= keyData.Length)
				{
					break;
				}
			}

			// Additional key data (placeholder values; set the deployment's key bytes here)
			keyData[10] = 0;
			keyData[11] = 0;
			keyData[12] = 0;
			keyData[13] = 0;
			keyData[14] = 0;
			keyData[15] = 0;
			keyData[16] = 0;
			keyData[17] = 0;
			keyData[18] = 0;
			keyData[19] = 0;
			keyData[20] = 0;
			keyData[21] = 0;
			keyData[22] = 0;
			keyData[23] = 0;

			_hashAlgorithm = KeyedHashAlgorithm.Create("MACTripleDES");
			_hashAlgorithm.Key = keyData;
		}

		private readonly KeyedHashAlgorithm _hashAlgorithm;

		public string CalculateHash(string token)
		{
			byte[] inputBytes = Encoding.UTF8.GetBytes(token);
			byte[] hashBytes = _hashAlgorithm.ComputeHash(inputBytes);
			string[] splitBase64 = Convert.ToBase64String(hashBytes).Split('|');
			StringBuilder sbTemp = new StringBuilder();

			foreach (string s in splitBase64)
			{
				sbTemp.Append(s);
				sbTemp.Append('x');
			}

			sbTemp.Length -= 1;

			return sbTemp.ToString();
		}

		public void VerifyHash(string authString, AuthorizationToken authToken)
		{
			string authTokenSubstring = authString.Substring(0, authString.Length - authToken.Hash.Length);
			string newHash = CalculateHash(authTokenSubstring);

			// Should be equal.
			if (authToken.Hash != newHash)
			{
				throw new SecurityException("AuthorizationToken hash mismatch");
			}
		}
	}
}
