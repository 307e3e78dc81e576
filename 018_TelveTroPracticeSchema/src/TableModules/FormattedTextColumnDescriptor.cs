/*
 * Extends string validation with a format check. Once the string rules pass, the value must
 * already be in the exact form the common text formatter produces for the chosen format type.
 */
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Resources;
using System.Data;
using System.Globalization;

namespace TelveTro.PracticeSchema.TableModules
{
    public class FormattedTextColumnDescriptor : StringColumnDescriptor
    {
        private readonly FormatType _formatType;

        public FormattedTextColumnDescriptor(DataColumnDescriptor entityColumnDescriptor, bool defaultNotAllowed, bool unique, int minLength, bool allowEmpty, Style style, CharacterCasing characterCasing, FormatType formatType) : base(entityColumnDescriptor, defaultNotAllowed, unique, minLength, allowEmpty, style, characterCasing)
        {
            _formatType = formatType;
        }

        public FormatType FormatType
        {
            get { return _formatType; }
        }

        public override bool Validate(DataRow row, CultureInfo language, System.IFormatProvider format)
        {
            var isResolved = true;

            DataColumnDescriptor dataColumnDescriptor = EntityColumnDescriptor;
            isResolved = base.Validate(row, language, format);
            if (isResolved)
            {

                if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified)
                {
                    // Unlike the other descriptors, there is no null skip here: a DBNull value
                    // becomes an empty string and goes through the formatter.
                    string test = row[dataColumnDescriptor.ColumnName].ToString();

                    var textFormatter = new CommonTextFormatter 
                                            {
                                                LanguageProvider = new LanguageProvider(() => language),
                                                Format = _formatType
                                        };
                    // Both tests must pass, so valid text that FormatText would change is still
                    // rejected; only values already in formatted form are accepted.
                    if (!textFormatter.IsValid(test, true) || textFormatter.FormatText(test, true) != test)
                    {
                        // The message combines the column caption with the formatter's own
                        // FormatErrorText.
                        var message = PracticeSchemaStrings.FormattedTextColumnDescriptor_InvalidFormatError(language).Format(row.Table.Columns[dataColumnDescriptor.ColumnName].Caption, textFormatter.FormatErrorText);
                        
                        row.SetColumnError(dataColumnDescriptor.ColumnName, message);
                        isResolved = false;
                    }

                }
            }

            return isResolved;
        }
    }
}
