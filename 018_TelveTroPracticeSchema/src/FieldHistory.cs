/*
 * Presents one changed column of a history row for display: its localized caption plus its old and
 * new values. Raw values are stored as given and formatted on every read in the data service's
 * current language, so booleans, enums and deferred calculations appear as localized text. A
 * subclass replaces the old value with a localized unknown marker.
 */
using System;
using System.Globalization;
using TelveTro.Common;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema
{
	public class FieldHistory
	{
		public FieldHistory(IDataService dataService, string tableName, string fieldName, object oldValue, object newValue)
		{
			DataService = dataService;
			this._tableName = tableName;
			FieldName = fieldName;
			_oldValue = oldValue;
			_newValue = newValue;
		}

		public string Field
		{
			get
			{
				CultureInfo culture = DataService.LanguageProvider.Language;
				// The update timestamp column gets a fixed localized label instead of a caption
				// looked up for the table.
				if (FieldName == "update_date_utc")
				{
					return PracticeSchemaStrings.FieldHistory_LastUpdatedDateUTCFieldName(culture);
				}
				return DataService.GetCaption(_tableName, FieldName);
			}
		}

		protected IDataService DataService { get; private set; }

		public string FieldName { get; private set; }

		public virtual object OldValue
		{
			get { return FormatValue(_oldValue); }
			set { _oldValue = value; }
		}

		public virtual object NewValue
		{
			get { return FormatValue(_newValue); }
			set { _newValue = value; }
		}

		/// <summary>
		/// Tests run in order: a boxed bool becomes yes or no; an enum becomes its translated
		/// description, with its number appended through the key-and-id format when the underlying
		/// type is int; a HistoryValueCalculation shows only its original value when the
		/// calculation is null or empty, otherwise both; anything else, including null, passes
		/// through unchanged.
		/// </summary>
		private object FormatValue(object value)
		{
			var culture = DataService.LanguageProvider.Language;

			var nullableBool = value as bool?;
			if (nullableBool != null)
			{
				return nullableBool.Value ? PracticeSchemaStrings.DisplayYes(culture) : PracticeSchemaStrings.DisplayNo(culture);
			}

			var enumerationValue = value as System.Enum;
			if (enumerationValue != null)
			{
				string glossaryTermTranslated = DataService.GetGlossaryTerms().Translate(culture.GetDescription(enumerationValue));

				if (System.Enum.GetUnderlyingType(enumerationValue.GetType()) == typeof(int))
				{
					string formattedKey = StringFormatter.Format(PracticeSchemaStrings.FieldHistory_KeyAndId(culture), glossaryTermTranslated, Formatter.FormatInteger((int)value, DataService.GetFormatProvider(), false));
					return formattedKey;
				}
				return glossaryTermTranslated;
			}

			HistoryValueCalculation calculatedValue = value as HistoryValueCalculation;
			if (calculatedValue != null)
			{
				// Reading CalculatedValue runs the deferred work the first time.
				string calculation = calculatedValue.CalculatedValue;
				return string.IsNullOrEmpty(calculation)
					? calculatedValue.OriginalValue
					: string.Format(DataService.GetFormatProvider(), PracticeSchemaStrings.FieldHistory_KeyAndId(culture), calculation, calculatedValue.OriginalValue) ;
			}

			return value;
		}

		private readonly string _tableName;
		private object _oldValue;
		private object _newValue;
	}

	public class UnknownOldValueFieldHistory : FieldHistory
	{
		public UnknownOldValueFieldHistory(IDataService dataService, string tableName, string @field, object newValue)
			: base(dataService, tableName, @field, null, newValue)
		{
		}

		/// <summary>
		/// The stored old value is never shown, and the setter discards assignments.
		/// </summary>
		public override object OldValue
		{
			get { return PracticeSchemaStrings.UnknownOldValueFieldHistory__UnknownOldValue(DataService.LanguageProvider.Language); }
			set { }
		}
	}
}
