/*
 * Read-only list of column descriptors, filled once from the constructor arguments, with lookup by
 * position or by entity column name.
 */
using System.Collections;

namespace TelveTro.PracticeSchema.TableModules
{
  public class ColumnDescriptorCollection : ReadOnlyCollectionBase
  {
    public ColumnDescriptorCollection(params IColumnDescriptor[] list)
    {
      InnerList.AddRange(list);
    }

    public IColumnDescriptor this[int index]
    {
      get { return (IColumnDescriptor)InnerList[index]; }
    }

    public IColumnDescriptor this[string columnName]
    {
      get
      {
        // Linear scan with an ordinal, case-sensitive comparison of
        // EntityColumnDescriptor.ColumnName; the first match wins, and an unknown name gives null
        // rather than an exception.
        foreach (IColumnDescriptor d in this)
        {
          if (d.EntityColumnDescriptor.ColumnName == columnName)
          {
            return d;
          }
        }
        return null;
      }
    }

    public int IndexOf(IColumnDescriptor value)
    {
      return InnerList.IndexOf(value);
    }

    public bool Contains(IColumnDescriptor value)
    {
      return InnerList.Contains(value);
    }

    public bool Contains(string columnName)
    {
      // Uses the same name test as the string indexer, so the two agree on which names are
      // present.
      foreach (IColumnDescriptor d in this)
      {
        if (d.EntityColumnDescriptor.ColumnName == columnName)
        {
          return true;
        }
      }
      return false;
    }

    public void CopyTo(IColumnDescriptor[] array, int index)
    {
      InnerList.CopyTo(array, index);
    }
  }
}
