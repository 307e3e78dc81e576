/*
 * Column rule for key columns: besides the base check, an added or modified row must hold a key
 * boxed as int or byte, while DBNull passes. IsPrimary and TableName are only stored for callers,
 * since Validate does not use them.
 */
using System;
using System.Data;
using System.Globalization;

using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Resources;

namespace TelveTro.PracticeSchema.TableModules
{
  public class KeyColumnDescriptor : ColumnDescriptorBase, IColumnDescriptor
  {
    private readonly bool _isPrimary;
    private readonly string _tableName;

    public KeyColumnDescriptor(DataColumnDescriptor entityColumnDescriptor, bool defaultNotAllowed, bool unique, bool isPrimary, string tableName)
      : base(entityColumnDescriptor, defaultNotAllowed, unique)
    {
      _isPrimary = isPrimary;
      _tableName = tableName;
    }

    public bool IsPrimary
    {
      get { return _isPrimary; }
    }

    public string TableName
    {
      get { return _tableName; }
    }

    public override bool Validate(DataRow row, CultureInfo language, IFormatProvider format)
    {
      bool result;
      DataColumnDescriptor entityColumnDesc = EntityColumnDescriptor;

      result = base.Validate(row, language, format);
      if (result)
      {
        if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified)
        {
          // Null keys skip the type test; whether a key must be present is not decided here.
          if (!row.IsNull(entityColumnDesc.ColumnName))
          {
            bool isValid = false;
            Type colType = row[entityColumnDesc.ColumnName].GetType();
            // The type is compared exactly, so a short or long key fails here even though
            // IntegerColumnDescriptor accepts short.
            if (colType == typeof(int) || colType == typeof(byte))
            {
              isValid = true;
            }
            if (!isValid)
            {
              row.SetColumnError(entityColumnDesc.ColumnName, PracticeSchemaStrings.KeyColumnDescriptor_IncorrectTypeError(language));
              result = false;
            }
          }
        }
      }
      return result;
    }
  }
}
