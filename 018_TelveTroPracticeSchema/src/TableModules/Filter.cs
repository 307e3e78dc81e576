/*
 * Declares the validation rules for the three columns of the "Filter" table: a filter type key
 * referring to "Filter_Type", a description and a match-all flag. Each descriptor is created on
 * first access of its static property and then cached. ColumnDescriptors combines them once into a
 * static collection that every Filter instance returns.
 */
using System.Data;

using TelveTro.Common.DataService;
using TelveTro.Common.Schema;
using TelveTro.PracticeSchema.Resources;

namespace TelveTro.PracticeSchema.TableModules
{
  public class Filter : TableModuleBase
  {
    #region Static ColumnDescriptor definitions and ColumnDescriptor initialization
    private static KeyColumnDescriptor _FilterTypeKeyColumnDescriptor = null;
    private static StringColumnDescriptor _DescriptionColumnDescriptor = null;
    private static BooleanColumnDescriptor _MatchAllColumnDescriptor = null;

    private static ColumnDescriptorCollection _columnDescriptors = null;

    public Filter(DataSet data, IDataService dataService)
      : base(data, "Filter", dataService)
    {
    }

    public static KeyColumnDescriptor FilterTypeKeyColumnDescriptor
    {
      get
      {
        if (_FilterTypeKeyColumnDescriptor == null)
        {
          // Takes its entity column from FilterEntity.FilterTypeKeyColumnDescriptor and passes
          // defaultNotAllowed as true, as the description does.
          _FilterTypeKeyColumnDescriptor = new KeyColumnDescriptor(FilterEntity.FilterTypeKeyColumnDescriptor, true, false, false, "Filter_Type");
        }
        return _FilterTypeKeyColumnDescriptor;
      }
    }

    public static StringColumnDescriptor DescriptionColumnDescriptor
    {
      get
      {
        if (_DescriptionColumnDescriptor == null)
        {
          // Minimum length 1 with allowEmpty false: StringColumnDescriptor rejects an empty
          // description as incomplete, so at least one character is needed.
          _DescriptionColumnDescriptor = new StringColumnDescriptor(FilterEntity.DescriptionColumnDescriptor, true, false, 1, false, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
        }
        return _DescriptionColumnDescriptor;
      }
    }

    public static BooleanColumnDescriptor MatchAllColumnDescriptor
    {
      get
      {
        if (_MatchAllColumnDescriptor == null)
        {
          _MatchAllColumnDescriptor = new BooleanColumnDescriptor(FilterEntity.MatchAllColumnDescriptor, false, false);
        }
        return _MatchAllColumnDescriptor;
      }
    }

    public override ColumnDescriptorCollection ColumnDescriptors
    {
      get
      {
        if (_columnDescriptors == null)
        {
          // Reading the three properties here builds any descriptor not yet created.
          _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[]{
                                                                                FilterTypeKeyColumnDescriptor,
                                                                                DescriptionColumnDescriptor,
                                                                                MatchAllColumnDescriptor});
        }
        return _columnDescriptors;
      }
    }
    #endregion
  }
}
