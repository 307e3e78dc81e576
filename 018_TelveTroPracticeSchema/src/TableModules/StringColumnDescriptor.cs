/*
 * Validates text columns of a DataRow and may rewrite their case. For added or modified rows with
 * a non-null value, Validate runs the base check, then tests in order that the value is a string,
 * that its length meets the empty and minimum rules, and that it fits the column precision. It
 * then has FixCharacterCasing store an upper- or lower-cased copy and checks the characters
 * against the chosen Style. The first failing test sets one column error and ends the chain.
 */
using System;
using System.Data;
using System.Globalization;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Resources;

namespace TelveTro.PracticeSchema.TableModules
{
  public class StringColumnDescriptor : ColumnDescriptorBase, IColumnDescriptor
  {
    private readonly int _minLength;
    private readonly bool _allowEmpty;
    private readonly Style _style;
    private readonly string _additionalAllowedCharacters;
    private readonly CharacterCasing _characterCasing;

    /// <summary>
    /// Shorter form used by most columns: it forwards an empty extra-character list, so
    /// ValidateStyle gets no additional characters and uses the message variants without that list.
    /// </summary>
    public StringColumnDescriptor(DataColumnDescriptor entityColumnDescriptor, bool defaultNotAllowed, bool unique, int minLength = 0, bool allowEmpty = true, Style style = Style.General, CharacterCasing characterCasing = CharacterCasing.Normal)
      : this(entityColumnDescriptor, defaultNotAllowed, unique, minLength, allowEmpty, style, string.Empty, characterCasing)
    { }

    public StringColumnDescriptor(DataColumnDescriptor entityColumnDescriptor, bool defaultNotAllowed, bool unique, int minLength, bool allowEmpty, Style style, string additionalAllowedCharacters, CharacterCasing characterCasing)
      : base(entityColumnDescriptor, defaultNotAllowed, unique)
    {
      _minLength = minLength;
      _allowEmpty = allowEmpty;
      _style = style;
      _additionalAllowedCharacters = additionalAllowedCharacters;
      _characterCasing = characterCasing;
    }

    public int MinLength
    {
      get { return _minLength; }
    }

    public int MaxLength
    {
      get
      {
        int precision = EntityColumnDescriptor.Precision;

        // A precision of -1 is reported as 1073741823 here; Validate itself skips its length test
        // for -1 instead of using this value.
        if (precision == -1)
        {
          return 1073741823;
        }
        else
        {
          return precision;
        }
      }
    }

    public bool AllowEmpty
    {
      get { return _allowEmpty; }
    }

    public Style StringStyle
    {
      get { return _style; }
    }

    public CharacterCasing CharacterCasing
    {
      get { return _characterCasing; }
    }

    public override bool Validate(DataRow row, CultureInfo language, IFormatProvider format)
    {
      bool result;

      result = base.Validate(row, language, format);
      if (result)
      {
        if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified)
        {
          DataColumnDescriptor entityColumnDesc = EntityColumnDescriptor;
          DataColumn dataColumn = row.Table.Columns[entityColumnDesc.ColumnName];
          if (!row.IsNull(dataColumn))
          {
            string theString = row[dataColumn] as string;
            if (theString == null)
            {
              // 'as string' yields null for any non-string value, which is reported as the wrong
              // type using the column caption.
              row.SetColumnError(dataColumn, StringFormatter.Format(PracticeSchemaStrings.StringColumnDescriptor_WrongTypeError(language), dataColumn.Caption));
              result = false;
            }
            else if ((theString.Length == 0 && !AllowEmpty) || (theString.Length < MinLength && !(theString.Length == 0 && AllowEmpty)))
            {
              // Reached when the text is empty and empties are not allowed, or shorter than
              // MinLength and not an allowed empty. With MinLength 3 and AllowEmpty true, ""
              // passes, "ab" fails and "abc" passes; with AllowEmpty false, "" fails.
              row.SetColumnError(dataColumn, StringFormatter.Format(PracticeSchemaStrings.StringColumnDescriptor_NotCompleteError(language), dataColumn.Caption));
              result = false;
            }
            else if (entityColumnDesc.Precision != -1 && theString.Length > entityColumnDesc.Precision)
            {
              // Example: precision 10 rejects an 11-character value and names 10 in the message.
              row.SetColumnError(dataColumn,
                StringFormatter.Format(PracticeSchemaStrings.StringColumnDescriptor_ExceedsMaximumLengthError(language), dataColumn.Caption, Formatter.FormatInteger(entityColumnDesc.Precision, format, true)));
              result = false;
            }
            else
            {
              // Casing is fixed before the style check, but the check receives the text as read,
              // not the rewritten copy.
              FixCharacterCasing(row, dataColumn, theString);

              string errorString = ValidateStyle(dataColumn, theString, language);
              // ValidateStyle signals success with an empty string, so only a non-empty result
              // becomes the column error.
              if (errorString.Length > 0)
              {
                result = false;
                row.SetColumnError(dataColumn, errorString);
              }
            }
          }
        }
      }

      return result;
    }

    private string ValidateStyle(DataColumn dataColumn, string value, CultureInfo language)
    {
      // General, and any value not listed, skips the character test. Each checked style picks the
      // message variant that lists the additional characters when there are any.
      switch (StringStyle)
      {
        case Style.Alpha:
          if (!StringTools.IsAlpha(value, _additionalAllowedCharacters))
          {
            if (_additionalAllowedCharacters.Length > 0)
            {
              return StringFormatter.Format(PracticeSchemaStrings.StringColumnDescriptor_AlphaOnlyWithAdditionalError(language), dataColumn.Caption, _additionalAllowedCharacters);
            }
            else
            {
              return StringFormatter.Format(PracticeSchemaStrings.StringColumnDescriptor_AlphaOnlyError(language), dataColumn.Caption);
            }
          }
          break;
        case Style.AlphaNumeric:
          if (!StringTools.IsAlphaNumeric(value, _additionalAllowedCharacters))
          {
            if (_additionalAllowedCharacters.Length > 0)
            {
              return StringFormatter.Format(PracticeSchemaStrings.StringColumnDescriptor_AlphaNumericOnlyWithAdditionalError(language), dataColumn.Caption, _additionalAllowedCharacters);
            }
            else
            {
              return StringFormatter.Format(PracticeSchemaStrings.StringColumnDescriptor_AlphaNumericOnlyError(language), dataColumn.Caption);
            }
          }
          break;
        case Style.Numeric:
          if (!StringTools.IsNumeric(value, _additionalAllowedCharacters))
          {
            if (_additionalAllowedCharacters.Length > 0)
            {
              return StringFormatter.Format(PracticeSchemaStrings.StringColumnDescriptor_NumericOnlyWithAdditionalError(language), dataColumn.Caption, _additionalAllowedCharacters);
            }
            else
            {
              return StringFormatter.Format(PracticeSchemaStrings.StringColumnDescriptor_NumericOnlyError(language), dataColumn.Caption);
            }
          }
          break;
      }
      return string.Empty;
    }

    private void FixCharacterCasing(DataRow row, DataColumn dataColumn, string value)
    {
      string valueFixed;

      if (CharacterCasing == CharacterCasing.Upper)
      {
        valueFixed = value.ToUpperInvariant();
      }
      else if (CharacterCasing == CharacterCasing.Lower)
      {
        valueFixed = InvariantCulture.ToLower(value);
      }
      else
      {
        return;
      }

      // Writes only when the cased text differs from the stored value, so a value already in the
      // right case is left untouched.
      if (!valueFixed.Equals(row[dataColumn]))
      {
        // ReadOnly is lifted just for this write and then restored, so casing is fixed even on a
        // read-only column.
        bool retainMe = dataColumn.ReadOnly;
        dataColumn.ReadOnly = false;
        row[dataColumn] = valueFixed;
        dataColumn.ReadOnly = retainMe;
      }
    }

    /// <summary>
    /// General applies no character restriction; the other three map to the StringTools checks in
    /// ValidateStyle.
    /// </summary>
    public enum Style
    {
      General,
      Alpha,
      Numeric,
      AlphaNumeric
    }
  }
}
