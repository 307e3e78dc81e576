/*
 * Validates an integer column of a DataRow against an inclusive range given at construction.
 * Validate first runs the base class check. Only if that passes and the row is added or modified
 * does it read the column value, accepting a boxed short, int or byte. A value of any other type,
 * DBNull included, or one outside MinValue..MaxValue gets a localized column error and makes
 * Validate return false.
 */
using System;
using System.Data;
using System.Globalization;

using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Resources;

namespace TelveTro.PracticeSchema.TableModules
{
  public class IntegerColumnDescriptor : ColumnDescriptorBase, IColumnDescriptor
  {
    private readonly int _minValue;
    private readonly int _maxValue;

    public IntegerColumnDescriptor(DataColumnDescriptor entityColumnDescriptor, bool defaultNotAllowed, bool unique, int minValue, int maxValue)
      : base(entityColumnDescriptor, defaultNotAllowed, unique)
    {
      _minValue = minValue;
      _maxValue = maxValue;
    }

    public int MinValue
    {
      get { return _minValue; }
    }

    public int MaxValue
    {
      get { return _maxValue; }
    }

    public override bool Validate(DataRow row, CultureInfo language, IFormatProvider format)
    {
      bool result;
      DataColumnDescriptor entityColDesc = EntityColumnDescriptor;

      result = base.Validate(row, language, format);
      if (result)
      {
        if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified)
        {
          bool isValid = false;
          int theValue = 0;

          object such = row[entityColDesc.ColumnName];
          if (such is short)
          {
            isValid = true;
            theValue = (short)such;
          }
          if (such is int)
          {
            isValid = true;
            theValue = (int)such;
          }
          if (such is byte)
          {
            isValid = true;
            theValue = (byte)such;
          }
          // Example: with range 1 to 10, a stored 0 or 11 fails and 10 passes; a long 5 fails
          // because it matched none of the three types.
          if (!isValid || theValue < MinValue || theValue > MaxValue)
          {
            // An upper bound of int.MaxValue is treated as no upper bound, so the message states
            // only the minimum; otherwise it names both ends, formatted with the given provider.
            if (MaxValue == int.MaxValue)
            {
                row.SetColumnError(entityColDesc.ColumnName,
                    TelveTro.Common.StringFormatter.Format(
                        PracticeSchemaStrings.IntegerColumnDescriptor_MustEnterValueGreaterThanError(language), TelveTro.Common.Formatter.FormatInteger(MinValue, format, true)));
            }
            else
            {
                row.SetColumnError(entityColDesc.ColumnName,
                    TelveTro.Common.StringFormatter.Format(
                      PracticeSchemaStrings.IntegerColumnDescriptor_MustEnterValueBetweenError(language), TelveTro.Common.Formatter.FormatInteger(MinValue, format, true), TelveTro.Common.Formatter.FormatInteger(MaxValue, format, true)));
            }
            result = false;
          }
        }
      }
      return result;
    }
  }
}
