/*
 * Holds one firm's saved logon state: firm, last user, email, and either a login ticket or a
 * password. It reads and writes that state through hand-written XML. LogonSettings writes the
 * surrounding FirmLogonSettings element and calls WriteXml for the children, while ReadXml
 * consumes that element itself, so both sides must keep the same child order. Passwords are
 * written encrypted with Windows DPAPI for the current user and decrypted on read.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using TelveTro.Common.Log;
using TelveTro.Common.Security;
using JetBrains.Annotations;

namespace TelveTro.Common.Settings.Client
{
	public class FirmLogonSettings : IXmlSerializable
	{
		// This is our "additional entropy" that helps deter user snooping. See
		// http://msdn.microsoft.com/en-us/library/system.security.cryptography.protecteddata.protect.aspx
		private static readonly byte[] _additionalEntropy = new byte[] { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A };

		[CanBeNull] private LoginTicket _loginTicket;

		/// <summary>
		/// Creates empty <see cref="FirmLogonSettings"/>
		/// </summary>
		/// <remarks>
		///     Required for <see cref="IXmlSerializable"/> de-serialization
		/// </remarks>
		internal FirmLogonSettings()
		{
		}

		/// <summary>
		/// Creates populated <see cref="FirmLogonSettings"/>
		/// </summary>
		/// <param name="firmName"></param>
		/// <param name="userName"></param>
		/// <param name="loginTicket"></param>
		/// <param name="userEmail"></param>
		[SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
		public FirmLogonSettings([NotNull] string firmName, string userName, LoginTicket loginTicket, string userEmail) : this()
		{
			// Null or empty firm and user names are rejected; loginTicket and userEmail may be
			// null.
			if (String.IsNullOrEmpty(firmName))
			{
				throw new ArgumentOutOfRangeException("firmName");
			}
			if (String.IsNullOrEmpty(userName))
			{
				throw new ArgumentOutOfRangeException("userName");
			}

			FirmName = firmName;
			LastUser = userName;
			LoginTicket = loginTicket;
			LastUserEmail = userEmail;
		}


		public string FirmName
		{
			get;
			private set;
		}

		public string LastUser
		{
			get;
			internal set;
		}

		/// <summary>
		///     The <see cref="Security.LoginTicket"/> to be used for logging on without entering credentials
		/// </summary>
		/// <remarks>
		///     If this value is non-<see langword="null"/> the <see cref="ProtectedPassword"/> will be <see langword="null"/> and vice-versa
		/// </remarks>
		[CanBeNull]
		public LoginTicket LoginTicket
		{
			get { return _loginTicket; }
			internal set
			{
				// Any assignment, even null, drops the stored password: saving a ticket over an
				// entry loaded with a password disposes and clears that password.
				_loginTicket = value;
				if (ProtectedPassword == null)
				{
					return;
				}

				ProtectedPassword.Dispose();
				ProtectedPassword = null;
			}
		}

		/// <summary>
		///     The <see cref="Common.ProtectedString"/> to be used for logging on without entering credentials
		/// </summary>
		/// <remarks>
		///     If this value is non-<see langword="null"/> the <see cref="LoginTicket"/> will be <see langword="null"/> and vice-versa
		/// </remarks>
		[CanBeNull]
		public ProtectedString ProtectedPassword
		{
			get;
			private set;
		}

		public string LastUserEmail
		{
			get;
			internal set;
		}

		public XmlSchema GetSchema()
		{
			return (null);
		}

		public void ReadXml(XmlReader reader)
		{
			// The reader's settings must forbid DTDs; a reader without settings, or with Parse or
			// Ignore, is refused before anything is consumed.
			if (reader.Settings == null || reader.Settings.DtdProcessing != DtdProcessing.Prohibit)
			{
				throw new ArgumentException("We require DTD processing to be explicitly prohibited as a security measure.", "reader");
			}

			// Consumes the wrapping element written by the caller; FirmName and then LastUser must
			// follow in that order, or the reads throw.
			reader.ReadStartElement();
			reader.MoveToContent();

			FirmName = reader.ReadElementContentAsString("FirmName", reader.NamespaceURI);

			reader.MoveToContent();
			if (reader.Name == "LastUser")
			{
				LastUser = reader.ReadElementContentAsString("LastUser", reader.NamespaceURI);
			}
			else
			{
				throw new InvalidOperationException("Expected LastUser element after FirmName in FirmLogonSettings XML");
			}

			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				// At most one credential element is taken. SavedPassword holds plain text and is
				// only read, never written; WriteXml emits ProtectedPassword instead.
				if (reader.Name == "SavedPassword")
				{
					ProtectedPassword = new ProtectedString(reader.ReadElementContentAsString("SavedPassword", reader.NamespaceURI));
					reader.MoveToContent();
				}
				else if (reader.Name == "ProtectedPassword")
				{
					var protectedPasswordBuffer = Convert.FromBase64String(reader.ReadElementContentAsString("ProtectedPassword", reader.NamespaceURI));
					try
					{
						// Decryption succeeds only for the same Windows user and entropy; on
						// failure the error is logged and ProtectedPassword stays null, so the
						// entry loads without a credential.
						ProtectedPassword = new ProtectedString(Encoding.Unicode.GetString(ProtectedData.Unprotect(protectedPasswordBuffer, _additionalEntropy, DataProtectionScope.CurrentUser)));
					}
					catch (Exception e)
					{
						Logger.Error("Failed to decrypt saved credentials. Ignoring them.");
						Logger.Error(e);
					}
					reader.MoveToContent();
				}
				else if (reader.Name == "LoginTicket")
				{
					// Set through the field, so the setter's password disposal does not run.
					_loginTicket = new LoginTicket(reader.ReadElementContentAsString("LoginTicket", reader.NamespaceURI));
					reader.MoveToContent();
				}

				// LastUserEmail is the only element allowed after the credential; any other name
				// throws.
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.Name == "LastUserEmail")
					{
						LastUserEmail = reader.ReadElementContentAsString("LastUserEmail", reader.NamespaceURI);
					}
					else
					{
						throw new InvalidOperationException(String.Format("Unexpected element {0} encountered in FirmLogonSettings XML.", reader.Name));
					}
				}
			}

			reader.ReadEndElement();
		}

		public void WriteXml(XmlWriter writer)
		{
			writer.WriteElementString("FirmName", FirmName);
			writer.WriteElementString("LastUser", LastUser);

			// A ticket wins over a password, matching the rule that only one of them is kept.
			if (LoginTicket != null)
			{
				writer.WriteElementString("LoginTicket", LoginTicket.ToBase64String());
			}
			else if (ProtectedPassword != null)
			{
				// UTF-16 bytes are encrypted and then Base64-encoded, the reverse of the
				// ProtectedPassword branch in ReadXml.
				var passwordBuffer = Encoding.Unicode.GetBytes(ProtectedPassword.ToUnprotectedString());
				var protectedPasswordBuffer = ProtectedData.Protect(passwordBuffer, _additionalEntropy, DataProtectionScope.CurrentUser);
				var protectedPasswordString = Convert.ToBase64String(protectedPasswordBuffer);
				writer.WriteElementString("ProtectedPassword", protectedPasswordString);
			}

			// Omitted when null, which ReadXml accepts because the element is optional.
			if (LastUserEmail != null)
			{
				writer.WriteElementString("LastUserEmail", LastUserEmail);
			}
		}
	}
}
