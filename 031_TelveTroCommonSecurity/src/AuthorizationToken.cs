/*
 * Holds a user's login session as 17 fields and converts it to and from one '|'-separated
 * authorization string. One constructor takes the field values and the other parses a string. Both
 * finish by calling BuildString, so AuthorizationString is always rebuilt from the parsed values
 * rather than copied from the input. Equality and hashing compare only that rebuilt string. Hash
 * is written last, so AuthorizationHash.VerifyHash can drop the final Hash.Length characters and
 * recompute the MAC over the rest.
 */
#region Using Directives
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Security;
using System.Text;
#endregion

namespace TelveTro.Common.Security
{
	[SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	public sealed class AuthorizationToken
		: IEquatable<AuthorizationToken>
	{
		public const char Separator = '|';		// Between the fields of an authorization string.

		/// <summary>
		/// Same as the full constructor with OfficeKey left null, which serializes as an empty
		/// field.
		/// </summary>
		public AuthorizationToken(
			Guid userSessionGuid,
			int staffKey,
			Guid userSessionPatternGuid,
			string staffId,
			string hostName,
			string privilegeData,
			string applicationName,
			string providerName,
			DateTime loginDate,
			string interfaceVersion,
			int dataSourceId,
			string catalogName,
			string timestamp,
			string hash,
			bool mustChangePassword,
			bool securityEnabled)
			: this(
					userSessionGuid,
					staffKey,
					userSessionPatternGuid,
					staffId,
					hostName,
					privilegeData,
					applicationName,
					providerName,
					loginDate,
					interfaceVersion,
					dataSourceId,
					catalogName,
					timestamp,
					hash,
					mustChangePassword,
					securityEnabled,
					null)
		{
		}

		public AuthorizationToken(
			Guid userSessionGuid,
			int staffKey,
			Guid userSessionPatternGuid,
			string staffId,
			string hostName,
			string privilegeData,
			string applicationName,
			string providerName,
			DateTime loginDate,
			string interfaceVersion,
			int dataSourceId,
			string catalogName,
			string timestamp,
			string hash,
			bool mustChangePassword,
			bool securityEnabled,
			int? officeKey)
		{
			this.UserSessionGuid = userSessionGuid;
			this.StaffKey = staffKey;
			this.UserSessionPatternGuid = userSessionPatternGuid;
			this.StaffId = staffId;
			this.HostName = hostName;
			// The privilege text is handed to the factory delegate that a PrivilegesBase subclass
			// must register; if none is set, this throws InvalidOperationException.
			this.Privileges = PrivilegesBase.CreateApplicationPrivileges(privilegeData);
			this.ApplicationName = applicationName;
			this.ProviderName = providerName;
			// LoginDate is kept in UTC so that its "o" text ends in "Z" and parses back with the
			// same Kind.
			this.LoginDate = loginDate.ToUniversalTime();
			this.InterfaceVersion = interfaceVersion;
			this.DataSourceId = dataSourceId;
			this.CatalogName = catalogName;
			this.Timestamp = timestamp;
			this.Hash = hash;
			this.MustChangePassword = mustChangePassword;
			this.SecurityEnabled = securityEnabled;
			this.OfficeKey = officeKey;
			// This must run last, because BuildString reads every property, including Privileges.
			this.AuthorizationString = this.BuildString();
		}

		/// <summary>
		/// Numbers and booleans are written and read with the invariant culture, so a string built
		/// on one machine parses on another whatever its locale.
		/// </summary>
		private static readonly CultureInfo _formatProvider = CultureInfo.InvariantCulture;

		/// <summary>
		/// The round-trip "o" format keeps the full ticks and the UTC marker of LoginDate.
		/// </summary>
		private const string _dateFormat = "o";

		public AuthorizationToken(string authorization)
		{
			// A field that itself contains '|' changes the field count, so the check below rejects
			// the string.
			string[] authorizationFields = authorization.Split(Separator);
			int authorizationFieldLength = authorizationFields.Length;

			// There must be exactly 17 fields, indexes 0 to 16; for example, a 16-field string
			// throws a SecurityException whose message gives length 16.
			if (authorizationFieldLength != 17)
			{
				string message = string.Format(CultureInfo.InvariantCulture, "Invalid authorization string (bad length:{0})", authorizationFieldLength);
				throw new SecurityException(message);
			}

			this.UserSessionGuid = new Guid(authorizationFields[0]);
			this.StaffKey = Convert.ToInt32(authorizationFields[1], _formatProvider);
			this.UserSessionPatternGuid = new Guid(authorizationFields[2]);
			this.StaffId = authorizationFields[3];
			this.HostName = authorizationFields[4];
			this.Privileges = PrivilegesBase.CreateApplicationPrivileges(authorizationFields[5]);
			this.ApplicationName = authorizationFields[6];
			this.ProviderName = authorizationFields[7];

			int officeKey;

			// RoundtripKind keeps the "Z" suffix as DateTimeKind.Utc, so the later ToUniversalTime
			// in BuildString does not shift the time.
			this.LoginDate = DateTime.ParseExact(authorizationFields[8], _dateFormat, _formatProvider, DateTimeStyles.RoundtripKind);
			this.InterfaceVersion = authorizationFields[9];
			this.DataSourceId = Convert.ToInt32(authorizationFields[10], _formatProvider);
			this.CatalogName = authorizationFields[11];
			this.Timestamp = authorizationFields[12];
			this.MustChangePassword = Convert.ToBoolean(authorizationFields[13], _formatProvider);
			this.SecurityEnabled = Convert.ToBoolean(authorizationFields[14], _formatProvider);

			// An empty field, written for a null OfficeKey, fails TryParse and becomes null again.
			// For example, "42" gives 42 and "" gives null.
			if (int.TryParse(authorizationFields[15], NumberStyles.Integer, _formatProvider, out officeKey))
			{
				this.OfficeKey = officeKey;
			}
			else
			{
				this.OfficeKey = null;
			}

			this.Hash = authorizationFields[16];
			// Rebuilding puts the string into canonical form. For example, an upper-case GUID in
			// the input comes back lower-case here.
			this.AuthorizationString = this.BuildString();
		}

		public override bool Equals(Object obj)
		{
			if (obj == null)
			{
				return false;
			}

			if (ReferenceEquals(this, obj))
			{
				return true;
			}

			// The exact type is compared, so only an AuthorizationToken can be equal to another.
			if (obj.GetType() != typeof(AuthorizationToken))
			{
				return false;
			}

			return this.Equals((AuthorizationToken)obj);
		}

		public string StaffId { get; private set; }

		public int StaffKey { get; private set; }

		public int? OfficeKey { get; private set; }

		public string ApplicationName { get; private set; }

		public string ProviderName { get; private set; }

		public DateTime LoginDate { get; private set; }

		public string InterfaceVersion { get; private set; }

		public string HostName { get; private set; }

		public int DataSourceId { get; private set; }

		public string CatalogName { get; private set; }

		public Guid UserSessionGuid { get; private set; }

		public Guid UserSessionPatternGuid { get; private set; }

		public string Timestamp { get; private set; }

		public PrivilegesBase Privileges { get; private set; }

		public bool SecurityEnabled { get; set; }

		public string Hash { get; private set; }

		public bool MustChangePassword { get; private set; }

		public string AuthorizationString { get; private set; }

		private string BuildString()
		{
			StringBuilder sb = new StringBuilder();

			sb.Append(this.UserSessionGuid.ToString());
			sb.Append(Separator);
			sb.Append(this.StaffKey.ToString(_formatProvider));
			sb.Append(Separator);
			sb.Append(this.UserSessionPatternGuid.ToString());
			sb.Append(Separator);
			sb.Append(this.StaffId);
			sb.Append(Separator);
			sb.Append(this.HostName);
			sb.Append(Separator);
			sb.Append(this.Privileges.ToString());
			sb.Append(Separator);
			sb.Append(this.ApplicationName);
			sb.Append(Separator);
			sb.Append(this.ProviderName);
			sb.Append(Separator);
			sb.Append(this.LoginDate.ToUniversalTime().ToString(_dateFormat, _formatProvider));
			sb.Append(Separator);
			sb.Append(this.InterfaceVersion);
			sb.Append(Separator);
			sb.Append(this.DataSourceId.ToString(_formatProvider));
			sb.Append(Separator);
			sb.Append(this.CatalogName);
			sb.Append(Separator);
			sb.Append(this.Timestamp);
			sb.Append(Separator);
			sb.Append(this.MustChangePassword.ToString(_formatProvider));
			sb.Append(Separator);
			sb.Append(this.SecurityEnabled.ToString(_formatProvider));
			sb.Append(Separator);
			sb.Append(System.Convert.ToString(this.OfficeKey, _formatProvider));
			sb.Append(Separator);
			sb.Append(this.Hash);

			return sb.ToString();
		}

		#region IEquatable<AuthorizationToken> Members

		public bool Equals(AuthorizationToken other)
		{
			if (ReferenceEquals(other, null))
			{
				return false;
			}

			if (ReferenceEquals(this, other))
			{
				return true;
			}

			//compare the authorization strings

			return object.Equals(other.AuthorizationString, this.AuthorizationString);
		}

		#endregion

		/// <summary>
		/// Consistent with Equals, because both use AuthorizationString.
		/// </summary>
		public override int GetHashCode()
		{
			return this.AuthorizationString.GetHashCode();
		}

		/// <summary>
		/// object.Equals returns true for two nulls and false for exactly one null; otherwise it
		/// calls the Equals override above.
		/// </summary>
		public static bool operator ==(AuthorizationToken left, AuthorizationToken right)
		{
			return object.Equals(left, right);
		}

		public static bool operator !=(AuthorizationToken left, AuthorizationToken right)
		{
			return !object.Equals(left, right);
		}
	}
}
