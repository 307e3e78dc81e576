using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Security.Cryptography;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using TelveTro.Common;
using JetBrains.Annotations;

namespace TelveTro.PracticeMobileCs.Support
{
	// This class must be in a project referenced by (or inclusive in) any project consuming instances of it.
	// This is because during serialization/deserialization, Reflection will needs loading assemblies and resolving types in those assemblies. 
	// That process can fail if Reflection can't find assemblies or types. So keep this class and its consumers in close proximty
	// (ie within the same project) to avoid potential Reflection issues.
	// If this class is in a different project than its consumer(s), it doesn't need to be in the same parent project necessarily, 
	// just a project that is referenced by the consumer project or one that is inclusive of the cosnumer project (eg an Executable using a Library 
	// would mean the Executable is inclusive of the Library project).
	/// <summary>
	/// Data source configuration object used to configure the accessibilty of a CS10 database and the person using it.
	/// Note that the data contract attribute, required by the serialization process, only requires an explicit namespace to be placed
	/// on the object to structure the XML in to.
	/// Properties can live on their own as is and are processed appropriately. 
	/// </summary>
	[DataContract(Namespace = "")]
	public class PrcsDatasourceConfiguration
	{
		// The key must stay the same to retain backwards compatibility with existing configurations.
		private static readonly byte[] _entropy = Encoding.UTF8.GetBytes("PLACEHOLDER-ENCRYPTION-KEY-32CHR");

		/// <summary>
		/// will be empty if under TA on desktop
		/// </summary>
		[DataMember(IsRequired = false)]
		public string ServerName { get; set; }

		[DataMember]
		public string CatalogName { get; set; }

		[DataMember] public string StaffId
		{
			get;
			set;
		}

		[NotNull]
		public CultureInfo Language
		{
			get
			{
				// A new CultureInfo is created on every read. An unrecognised LanguageName throws
				// here rather than at load time.
				return !string.IsNullOrEmpty(LanguageName) ? new CultureInfo(LanguageName) : new CultureInfo("en-US");
			}
		}
		/// <summary>
		/// This is not a DataMember. It is set only from a raw Language element in DeserializeXml,
		/// and SerializeXml never writes it.
		/// </summary>
		private string LanguageName { get; set; }

		[DataMember]
		public string BrandId
		{
			get
			{ 
				// BrandId is a DataMember, so serializing writes this resolved value, including
				// the AppConfigFile fallback. Reading that output back stores it as the XML value.
				return !string.IsNullOrEmpty(BrandIDFromXmlConfiguration) 
					? BrandIDFromXmlConfiguration 
					: AppConfigFile.GetKeyData("BrandId", "CS");
			}
			set
			{
				BrandIDFromXmlConfiguration = value;
			}
		}
		private string BrandIDFromXmlConfiguration { get; set; }


		public string StaffPassword
		{
			// Only EncryptedStaffPassword is serialized. A null or empty password reads back as an
			// empty string.
			get { return DecryptPassword(EncryptedStaffPassword); }
			set
			{
				EncryptedStaffPassword = EncryptPassword(value);
			}
		}

		/// <summary>
		/// Provide the serialization process at least one property that is decrypted. 
		/// This will then encrypt and save a value in the password object
		/// </summary>
		[DataMember]
		public string EncryptedStaffPassword { get; set; }


		/// <summary>
		/// Provide the serialization process at least one more property that is capable of 
		/// encrypting an incoming value.
		/// </summary>
		[DataMember(Name = "StaffPassword", IsRequired = false, EmitDefaultValue = false)]
		[UsedImplicitly]
		[CanBeNull]
		[SuppressMessage("ReSharper", "UnusedMember.Local", Justification = "This is needed by the data contract serializer")]
		string ClearTextPassword
		{
			// Always returns null, and EmitDefaultValue is false, so clear text is never written
			// out.
			get { return null; }
			set
			{
				// A plain StaffPassword element in hand-edited XML is encrypted as it is read.
				EncryptedStaffPassword = EncryptPassword(value);
			}
		}

		static string EncryptPassword(string clearTextPassword)
		{
			// Empty and null both store an empty string rather than ciphertext, and
			// DecryptPassword maps that back to empty.
			if (string.IsNullOrEmpty(clearTextPassword))
				return string.Empty;

			using (var msEncrypt = new MemoryStream())
			{
				using (var tdsOutput = Aes.Create("AesManaged"))
				{
					Debug.Assert(tdsOutput != null, "tdsOutput != null");
					tdsOutput.Key = _entropy;
					// The IV is the last 16 key bytes in reverse order. DecryptPassword must
					// derive it the same way, and the key must keep a valid AES length, or stored
					// passwords cannot be read.
					tdsOutput.IV = _entropy
						.Reverse()
						.TakeWhile((b, i) => i < 16)
						.ToArray();
					using (var msCrypto = new CryptoStream(msEncrypt, tdsOutput.CreateEncryptor(), CryptoStreamMode.Write))
					{
						using (var swEncrypt = new StreamWriter(msCrypto))
						{
							//Write all data to the stream.
							swEncrypt.Write(clearTextPassword);
							// Both flushes must come before ToArray. Without them the final padded
							// block would be missing from the output.
							swEncrypt.Flush();
							msCrypto.FlushFinalBlock();
							byte[] encryptedBytes = msEncrypt.ToArray();
							// Return the encrypted bytes from the memory stream. 
							return Convert.ToBase64String(encryptedBytes, 0, encryptedBytes.Length);
						}
					}
				}
			}
		}

		static string DecryptPassword(string encryptedPassword)
		{
			if (string.IsNullOrEmpty(encryptedPassword))
				return string.Empty;

			// Convert the base64 string to a byte array.
			// Note that we could actually just convert the serialized value to a byte array instead of base64-encoding,
			// and then convert the byte array back to a string.
			// We do this for simplicity, and because base64 makes it easier to move data around in string format.
			var encryptedBytes = Convert.FromBase64String(encryptedPassword);
			using (var msDecrypt = new MemoryStream(encryptedBytes))
			{
				using (var tdsInput = Aes.Create("AesManaged"))
				{
					Debug.Assert(tdsInput != null, "tdsInput != null");
					tdsInput.Key = _entropy;
					tdsInput.IV = _entropy
						.Reverse()
						.TakeWhile((b, i) => i < 16)
						.ToArray();
					using (var decryptor = tdsInput.CreateDecryptor())
					{
						using (var csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read))
						{
							using (var srDecrypt = new StreamReader(csDecrypt))
							{
								// Read the decrypted bytes from the decrypting stream
								// and place them in a string.
								return srDecrypt.ReadToEnd();
							}
						}
					}
				}
			}
		}


		[DataMember]
		public bool AllowSchemaUpdates { get; set; }

		/// <summary>
		/// Invokes serialization process to turn an XML string into an instance of this.
		/// </summary>
		public static PrcsDatasourceConfiguration DeserializeXml(string xml)
		{
			var deserializer = new DataContractSerializer(typeof(PrcsDatasourceConfiguration));

			PrcsDatasourceConfiguration configuration;
			using (XmlReader reader = XmlReader.Create(new StringReader(xml)))
			{
				configuration = (PrcsDatasourceConfiguration)(deserializer.ReadObject(reader));
			}
			if (configuration == null)
				throw new InvalidOperationException("Unable to deserialize data source configuration.");
			// DataContractSerializer skips the Language and Brand elements, so they are read
			// separately from the namespace-free root. Brand overrides any BrandId element.
			var xmlLanguage = XDocument.Parse(xml).Elements("PrcsDatasourceConfiguration").Elements("Language").FirstOrDefault();
			if (xmlLanguage != null)
				configuration.LanguageName = xmlLanguage.Value;

			var xmlBrand = XDocument.Parse(xml).Elements("PrcsDatasourceConfiguration").Elements("Brand").FirstOrDefault();
			if (xmlBrand != null)
				configuration.BrandIDFromXmlConfiguration = xmlBrand.Value;

			return configuration;
		}

		public static string SerializeXml(PrcsDatasourceConfiguration configuration)
		{
			var serializer =
				new DataContractSerializer(typeof(PrcsDatasourceConfiguration));
			using (var stringWriter = new StringWriter())
			{
				// CloseOutput is false so the StringWriter stays open. It is read only after the
				// XmlWriter is disposed, which flushes it.
				using (var xmlWriter = XmlWriter.Create(stringWriter, new XmlWriterSettings { Indent = true, CloseOutput = false }))
				{
					serializer.WriteObject(xmlWriter, configuration);
				}
				return stringWriter.ToString();
			}
		}
	}
}
