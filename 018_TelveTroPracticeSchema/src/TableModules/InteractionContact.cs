/*
 * Describes the Interaction_Contact table, which holds keys to Interaction and Contact plus a key
 * to Interaction_Association. As in the sibling modules, each descriptor is built on the first
 * read of its static property and shared through a static field. ColumnDescriptors wraps all three
 * in one cached collection.
 */
using Item = System.Collections.Generic.KeyValuePair<string, object>;

using JetBrains.Annotations;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Model;

namespace TelveTro.PracticeSchema.TableModules
{
  public class InteractionContact : TableModuleBase // Table
  {
    private static KeyColumnDescriptor _InteractionKeyColumnDescriptor;
    private static KeyColumnDescriptor _ContactKeyColumnDescriptor;
    private static KeyColumnDescriptor _InteractionAssociationKeyColumnDescriptor;
    private static ColumnDescriptorCollection _columnDescriptors;

    public InteractionContact([NotNull] System.Data.DataSet data, [NotNull] IDataService dataService)
      : base(data, "Interaction_Contact", dataService)
    {
    }

    public static KeyColumnDescriptor InteractionKeyColumnDescriptor
    {
      get
      {
        if (_InteractionKeyColumnDescriptor == null)
        {
          // The related-table string "Interaction" matches the name the Interaction module passes
          // to its base constructor.
          _InteractionKeyColumnDescriptor = new KeyColumnDescriptor(InteractionContactEntity.InteractionKey, true, false, false, "Interaction");
        }
        return _InteractionKeyColumnDescriptor;
      }
    }

    public static KeyColumnDescriptor ContactKeyColumnDescriptor
    {
      get
      {
        if (_ContactKeyColumnDescriptor == null)
        {
          _ContactKeyColumnDescriptor = new KeyColumnDescriptor(InteractionContactEntity.ContactKey, true, false, false, "Contact");
        }
        return _ContactKeyColumnDescriptor;
      }
    }

    public static KeyColumnDescriptor InteractionAssociationKeyColumnDescriptor
    {
      get
      {
        if (_InteractionAssociationKeyColumnDescriptor == null)
        {
          // This key differs from the two above only in its related table and in its second
          // argument, which is false instead of true.
          _InteractionAssociationKeyColumnDescriptor = new KeyColumnDescriptor(InteractionContactEntity.InteractionAssociationKey, false, false, false, "Interaction_Association");
        }
        return _InteractionAssociationKeyColumnDescriptor;
      }
    }

    public override ColumnDescriptorCollection ColumnDescriptors
    {
      get
      {
        if (_columnDescriptors == null)
        {
          // Reading the properties here forces any descriptor not yet created to be built before
          // the collection itself is built.
          _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[]
            {
              InteractionKeyColumnDescriptor,
              ContactKeyColumnDescriptor,
              InteractionAssociationKeyColumnDescriptor,
            });
        }
        return _columnDescriptors;
      }
    }

  }
}
