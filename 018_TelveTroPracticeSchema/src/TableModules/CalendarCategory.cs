/*
 * Table module for the Calendar_Category table, whose only described column is Description. The
 * descriptor and the collection holding it are built lazily on first access and cached in static
 * fields, so every instance shares them.
 */
using System.Data;

using TelveTro.PracticeSchema.Resources;

namespace TelveTro.PracticeSchema.TableModules
{
  public class CalendarCategory : TableModuleBase
  {
    private static StringColumnDescriptor _DescriptionColumnDescriptor;
    private static ColumnDescriptorCollection _columnDescriptors;

    public CalendarCategory(DataSet data, IDataService dataService)
      : base(data, "Calendar_Category", dataService)
    {
    }

    public static StringColumnDescriptor DescriptionColumnDescriptor
    {
      get
      {
        if (_DescriptionColumnDescriptor == null)
        {
          // Built once and kept; the ColumnDescriptors collection below reuses this same instance
          // rather than making its own.
          _DescriptionColumnDescriptor = new
            StringColumnDescriptor(CalendarCategoryEntity.Description,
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

    public override ColumnDescriptorCollection ColumnDescriptors
    {
      get
      {
        // Created on the first read; every later read returns the same collection.
        if (_columnDescriptors == null)
        {
          _columnDescriptors = new
            ColumnDescriptorCollection(new IColumnDescriptor[]
          {
            DescriptionColumnDescriptor,
          });
        }
        return _columnDescriptors;
      }
    }
  }
}
