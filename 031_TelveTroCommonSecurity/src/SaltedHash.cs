#region Using Directives
using System;
using System.Security.Cryptography;
using System.Text;
#endregion

namespace TelveTro.Common.Security
{
	/// <summary>
	/// Represents a salted hash of a password.
	/// </summary>
	/// <remarks>
	/// This class allows one to store a salted hash of a password into a database without ever storing the password in the database.
	/// If the password hashes are identical, then it is a successful login.
	/// </remarks>
	public sealed class SaltedHash
	{
		private readonly string _hash;
		private readonly string _salt;
		/// <summary>
		/// 6 random bytes encode to an 8-character Base64 salt.
		/// </summary>
		private const int SaltLength = 6;

		public SaltedHash(string password)
			: this(password, CreateSalt(SaltLength))
		{
		}

		public SaltedHash(string password, string salt)
		{
			_salt = salt;
			// The same password and salt always give the same hash. To verify, build with the
			// stored salt and compare Hash.
			_hash = CreatePasswordHash(password, salt);
		}

		/// <summary>
		/// Gets the salt.
		/// </summary>
		public string Salt
		{
			get { return _salt; }
		}

		/// <summary>
		/// Gets the hash based on the provided password.
		/// </summary>
		public string Hash
		{
			get { return _hash; }
		}

		/// <summary>
		/// Create a salt with given length.
		/// </summary>
		public static string CreateSalt(int size)
		{
			// A size of 0 gives an empty salt.
			byte[] buff = new byte[size];

			RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider();

			rng.GetBytes(buff);

			return Convert.ToBase64String(buff);
		}

		public static string CreatePasswordHash(string password, string salt)
		{
			// The salt goes in front of the password, and stored hashes depend on that order. The
			// result is the 28-character Base64 form of the 20-byte SHA-1 digest.
			byte[] buffer = Encoding.UTF8.GetBytes(salt + password);

			SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider();
			byte[] hash = sha1.ComputeHash(buffer);
			string result = Convert.ToBase64String(hash);

			return result;
		}
	}
}
