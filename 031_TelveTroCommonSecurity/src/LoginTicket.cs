using System;
using System.Collections.Generic;
using System.Linq;

using JetBrains.Annotations;

namespace TelveTro.Common.Security
{
	/// <summary>
	/// Holds a user-presentable login ticket that can be used to persistently log users in.
	/// </summary>
	public class LoginTicket
	{
		private readonly byte[] _data;
		private IReadOnlyCollection<byte> _dataWrapper;

		/// <summary>
		/// Constructs a new login ticket with the specified bytes.
		/// </summary>
		/// <param name="data">The bytes to use.</param>
		public LoginTicket([NotNull] IReadOnlyCollection<byte> data)
		{
			if (data == null)
				throw new ArgumentNullException("data");

			// Copied into a private array so later changes to the caller's collection leave the
			// ticket unchanged.
			_data = data.ToArray();
		}

		/// <summary>
		/// Constructs a new login ticket from the Base64-encoded data.
		/// </summary>
		/// <param name="base64">The encoded ticket.</param>
		public LoginTicket([NotNull] string base64)
		{
			if (base64 == null)
				throw new ArgumentNullException("base64");

			// Throws FormatException if the text is not valid Base64.
			_data = Convert.FromBase64String(base64);
		}

		/// <summary>
		/// Gets the bytes of the ticket. It's up to the security service implementation for content.
		/// </summary>
		public IReadOnlyCollection<byte> Data
		{
			get
			{
				// A read-only view over the same array, built once, so callers cannot change the
				// ticket bytes.
				if (_dataWrapper == null)
					_dataWrapper = new System.Collections.ObjectModel.ReadOnlyCollection<byte>(_data);

				return _dataWrapper;
			}
		}

		/// <summary>
		/// Encodes the bytes of the ticket into Base64.
		/// </summary>
		/// <returns>The encoded ticket.</returns>
		public string ToBase64String()
		{
			return Convert.ToBase64String(_data);
		}
	}
}
