/*
 * Data contract for a session record: user name and email, client IP, creation, session and orphan
 * expiry times kept as strings, and session identifiers and tokens. Setters are internal, so code
 * outside the assembly can only read the values.
 */
using System.Runtime.Serialization;

namespace CyvaVio.Authenticator.Desktop.SecurityServices
{
	[DataContract]
	public class SolbenorSession
	{
		[DataMember(Name = "CreatedDateTime")]
		public string CreatedDateTime { get; internal set; }

		[DataMember(Name = "EmailAddress")]
		public string EmailAddress { get; internal set; }

		[DataMember(Name = "FirstName")]
		public string FirstName { get; internal set; }

		[DataMember(Name = "LastName")]
		public string LastName { get; internal set; }

		[DataMember(Name = "IpAddress")]
		public string IpAddress { get; internal set; }

		[DataMember(Name = "OrphanExpiresDateTime")]
		public string OrphanExpiresDateTime { get; internal set; }

		[DataMember(Name = "PrismGuid")]
		public string PrismGuid { get; internal set; }
		[DataMember(Name = "SeamlessAuthenticationToken")]
		public string SeamlessAuthenticationToken { get; internal set; }

		[DataMember(Name = "SessionExpiresDateTime")]
		public string SessionExpiresDateTime { get; internal set; }

		[DataMember(Name = "SessionId")]
		public string SessionId { get; internal set; }

		/// <summary>
		/// Internal yet marked as a data member, so data contract serialization still reads and
		/// writes it even though other assemblies cannot access it.
		/// </summary>
		[DataMember(Name = "LongToken")]
		internal string LongToken { get; set; }
	}
}
