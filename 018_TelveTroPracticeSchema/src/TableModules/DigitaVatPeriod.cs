/*
 * Table module for Digita_Vat_Period with description, start date and end date columns, whose
 * descriptors are built lazily and shared statically. During validation the table temporarily gets
 * a Description column computed from start_date while the base validation runs, and the column is
 * removed again afterwards. Each added or modified row is then checked to end after it starts.
 */
#region

using System;
using System.Data;

using TelveTro.PracticeSchema.Resources;

using TelveTro.Common.DataService;

using static TelveTro.PracticeSchema.Entities;

#endregion

namespace TelveTro.PracticeSchema.TableModules
{
  public class DigitaVatPeriod : TableModuleBase
  {
    #region Header

    private static StringColumnDescriptor _DescriptionColumnDescriptor;
    private static DateTimeColumnDescriptor _StartDateColumnDescriptor;
    private static DateTimeColumnDescriptor _EndDateColumnDescriptor;
    private static ColumnDescriptorCollection _columnDescriptors;
    /// <summary>
    /// One DataColumn shared by every instance; a DataColumn can belong to only one table at a
    /// time, so it must be removed before another table can take it.
    /// </summary>
    private static DataColumn _descriptionColumn;

    #endregion

    #region Constructors

    public DigitaVatPeriod(DataSet data, IDataService dataService)
      : base(data, "Digita_Vat_Period", dataService)
    {
    }

    public static StringColumnDescriptor DescriptionColumnDescriptor
    {
      get
      {
        if (_DescriptionColumnDescriptor == null)
        {
          _DescriptionColumnDescriptor = new
            StringColumnDescriptor(DigitaVatPeriodEntity.Description,
                                   true,
                                   true,
                                   1,
                                   false,
                                   StringColumnDescriptor.Style.General,
                                   CharacterCasing.Normal);
        }
        return _DescriptionColumnDescriptor;
      }
    }

    public static DateTimeColumnDescriptor StartDateColumnDescriptor
    {
      get
      {
        if (_StartDateColumnDescriptor == null)
        {
          _StartDateColumnDescriptor = new
            DateTimeColumnDescriptor(DigitaVatPeriodEntity.StartDate,
                                     true,
                                     true);
        }
        return _StartDateColumnDescriptor;
      }
    }

    public static DateTimeColumnDescriptor EndDateColumnDescriptor
    {
      get
      {
        if (_EndDateColumnDescriptor == null)
        {
          _EndDateColumnDescriptor = new
            DateTimeColumnDescriptor(DigitaVatPeriodEntity.EndDate,
                                     true,
                                     true);
        }
        return _EndDateColumnDescriptor;
      }
    }

    #endregion

    #region Properties

    public override ColumnDescriptorCollection ColumnDescriptors
    {
      get
      {
        if (_columnDescriptors == null)
        {
          _columnDescriptors = new
            ColumnDescriptorCollection(new IColumnDescriptor[]
            {
              DescriptionColumnDescriptor,
              StartDateColumnDescriptor,
              EndDateColumnDescriptor,
            });
        }
        return _columnDescriptors;
      }
    }

    #endregion

    #region Methods

    public override bool DataValidation(DataRow row)
    {
      if (_descriptionColumn == null)
      {
        // The expression column converts start_date to text, so each row's Description value
        // follows its start date.
        _descriptionColumn = new
          DataColumn("Description",
                     typeof(string),
                     "CONVERT(start_date, System.String)");
      }
      // Only added when the table lacks a Description column; an existing one is left in place
      // and, because of the Table check below, is not removed either.
      if (Table.Columns["Description"] == null)
      {
        Table.Columns.Add(_descriptionColumn);
      }
      // The finally block removes the computed column even when the base validation throws. Without it
      // the computed column would be left on the table.
      try
      {
        base.DataValidation(row);
      }
      finally
      {
        if (_descriptionColumn.Table == Table)
        {
          Table.Columns.Remove(_descriptionColumn);
        }
      }
      // Only added or modified rows are date-checked; running after the base validation lets
      // ValidateDates skip rows that validation already flagged.
      if (row.RowState == DataRowState.Added ||
          row.RowState == DataRowState.Modified)
      {
        ValidateDates(row);
      }
      // Reports on the whole table, so an error on any row, not just this one, makes the result
      // false.
      return !Table.HasErrors;
    }

    private void ValidateDates(DataRow row)
    {
      // Rows that already carry an error keep only that error.
      if (!row.HasErrors)
      {
        DateTime startDate = (DateTime)row[DigitaVatPeriodEntity.StartDate];
        DateTime endDate = (DateTime)row[DigitaVatPeriodEntity.EndDate];
        // Equal dates fail too, because the end must be strictly later than the start; the error
        // is put on EndDate in the data service's language.
        if (startDate >= endDate)
        {
          row.SetColumnError(DigitaVatPeriodEntity.EndDate,
                             PracticeSchemaStrings.DigitaVatPeriodsControl_EndDateMustBeAfterStartDate(DataService.LanguageProvider.Language));
        }
      }
    }

    #endregion
  }
}
