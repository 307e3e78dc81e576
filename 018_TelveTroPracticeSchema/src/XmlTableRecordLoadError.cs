using System;
using System.Globalization;

using TelveTro.Common;

using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
	{
	/// <summary>
	/// Represents an error which occurred while loading a <see cref="XmlTableRecord"/>
	/// into the database. 
	/// </summary>
	public class XmlTableRecordLoadError
		{
		public XmlTableRecordLoadError([NotNull] string message, [NotNull] XmlTableRecord record, CultureInfo language)
			{
			Language = language;
			Message = message;
			// The display text is resolved once, in the given language, when the error is created.
			Source = record.Source ?? PracticeSchemaStrings.XmlTableRecordLoadError_UnknownSource(language);
			LineNumber = record.SourceLineNumber;
			LinePosition = record.SourceLinePosition;
			XmlRecordType = record.TableName ?? PracticeSchemaStrings.XmlTableRecordLoadError_UnknownType(language);
			// Captures the record's text form now, so later changes to the record do not alter the
			// report.
			XmlRecord = record.ToString();
			}

		private CultureInfo Language { get; set; }
		
		/// <summary>
		/// Returns a description of the error in the default language.
		/// </summary>
		/// <remarks>
		/// The text contained in the description will be terminated by <see cref="Environment.NewLine"/>.
		/// </remarks>
		public override string ToString()
			{
			// The localized format string receives seven arguments, with the newline as {1}, and
			// the order must match that resource.
			return StringFormatter.Format(
				PracticeSchemaStrings.XmlTableRecordLoadError_ToString(Language), 
				Message,
				Environment.NewLine,
				Source,
				LineNumber.ToString(CultureInfo.InvariantCulture),
				LinePosition.ToString(CultureInfo.InvariantCulture),
				XmlRecordType,
				XmlRecord);
			}

		/// <summary>
		/// The message describing the underlying error.
		/// </summary>
		public string Message { get; private set; }

		/// <summary>
		/// The import source.
		/// </summary>
		[NotNull]
		public string Source { get; private set; }

		/// <summary>
		/// The type of record which was imported.
		/// </summary>
		[NotNull]
		public string XmlRecordType { get; private set; }

		[NotNull]
		public string XmlRecord { get; private set; }

		public int LineNumber { get; private set; }

		public int LinePosition { get; private set; }
		}
	}
