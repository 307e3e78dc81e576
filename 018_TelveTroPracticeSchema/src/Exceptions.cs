using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using TelveTro.Common;
using TelveTro.Common.Dates;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Resources;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
	/// <summary>
	/// A LoginFailedException is raised when a login fails.
	/// </summary>
	[Serializable]
	public class LoginFailedException : Exception, IFormattable
	{
		#region Constructors and Destructors

		/// <summary>
		/// Creates a new instance of the <see cref="LoginFailedException"/> class.
		/// </summary>
		public LoginFailedException() { }
		/// <summary>
		/// Creates a new instance of the <see cref="LoginFailedException"/> class.
		/// </summary>
		public LoginFailedException(string message) : base(message) { }
		/// <summary>
		/// Creates a new instance of the <see cref="LoginFailedException"/> class.
		/// </summary>
		public LoginFailedException(string message, Exception innerException) : base(message, innerException) { }
		/// <summary>
		/// Creates a new instance of the <see cref="LoginFailedException"/> class.
		/// </summary>
		protected LoginFailedException([NotNull] SerializationInfo info, StreamingContext context) : base(info, context) { }

		#endregion

		#region Public Methods

		/// <summary>
		/// Attempts to return the message, translated.
		/// </summary>
		public string GetTranslatedMessage(CultureInfo culture, IFormatProvider formatProvider)
		{
			// Falls back to the untranslated Message whenever it does not have the DATABASE_LOCKED
			// shape or its date cannot be parsed.
			var message = Message;

			try
			{
				// Expects "DATABASE_LOCKED;staff;lockedAt;computerName". The first two groups are
				// lazy, so they stop at the next semicolon, and the last one takes the rest of the
				// text, semicolons included.
				var regex = new Regex("DATABASE_LOCKED;(.*?);(.*?);(.*)");
				var match = regex.Match(Message);

				// Groups.Count is always 4 for this pattern on a match, counting group 0, so the
				// real test is Success.
				if (match.Success && match.Groups.Count == 4)
				{
					// An empty staff field is allowed and selects the message variant that has no
					// staff name.
					var staff = match.Groups[1].Value;
					var lockedAt = match.Groups[2].Value;
					var computerName = match.Groups[3].Value;

					// The lock time is parsed with the caller's format provider, so a different
					// text format raises FormatException and the raw message is kept.
					var lockedDateTime = DateTime.Parse(lockedAt, formatProvider);
					// ToLocalTime treats an Unspecified kind as UTC, so the text is shown in this
					// machine's zone.
					var localTime = lockedDateTime.ToLocalTime();

					// Arguments are passed in the order computer, time, staff. The localized
					// templates must use that index order, and the staff-less template simply
					// ignores index 2.
					message = StringFormatter.Format(
						string.IsNullOrEmpty(staff)
							? PracticeSchemaStrings.DatabaseLockedMessage(culture)
							: PracticeSchemaStrings.DatabaseLockedWithStaffMessage(culture),
						computerName,
						localTime.ToString("g", formatProvider),
						staff);
				}
			}
			catch (FormatException) { }

			return message;
		}

		#endregion

		#region IFormattable Members

		/// <summary>
		/// Provides a string representation of this instance of <see cref="LoginFailedException"/> using the specified
		/// culture and formatting instructions.
		/// </summary>
		public string ToString(string format, IFormatProvider formatProvider)
		{
			// The format string is ignored. The culture for translation comes from the provider,
			// so callers get the localized lock message through string formatting.
			return GetTranslatedMessage(CurrentCultureInfo.GetInstance(formatProvider), formatProvider);
		}

		#endregion
	}

	/// <summary>
	/// The exception thrown when incomplete arguments were passed to the input file function.
	/// </summary>
	[Serializable]
	public class IncompleteInputFileArgumentException : ArgumentException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="IncompleteInputFileArgumentException"/> class with no reason.
		/// </summary>
		public IncompleteInputFileArgumentException() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="IncompleteInputFileArgumentException"/> class with a specified reason.
		/// </summary>
		public IncompleteInputFileArgumentException(string message) : base(message) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="IncompleteInputFileArgumentException"/> class with a specified reason
		/// and inner exception.
		/// </summary>
		public IncompleteInputFileArgumentException(string message, Exception innerException) : base(message, innerException) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="IncompleteInputFileArgumentException"/> class with serialized data.
		/// </summary>
		protected IncompleteInputFileArgumentException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}

	/// <summary>
	/// The exception thrown when an input file created on an older version is passed in.
	/// </summary>
	[Serializable]
	public class IncorrectVersionInputFileArgumentException : ArgumentException
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="IncorrectVersionInputFileArgumentException"/> class with no reason.
		/// </summary>
		public IncorrectVersionInputFileArgumentException() { }

		/// <summary>
		/// Initializes a new instance of the <see cref="IncorrectVersionInputFileArgumentException"/> class with a specified
		/// reason.
		/// </summary>
		public IncorrectVersionInputFileArgumentException(string message) : base(message) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="IncorrectVersionInputFileArgumentException"/> class with a specified
		/// reason and inner exception.
		/// </summary>
		public IncorrectVersionInputFileArgumentException(string message, Exception innerException) : base(message, innerException) { }

		/// <summary>
		/// Initializes a new instance of the <see cref="IncorrectVersionInputFileArgumentException"/> class with serialized data.
		/// </summary>
		protected IncorrectVersionInputFileArgumentException(SerializationInfo info, StreamingContext context) : base(info, context) { }
	}
}
