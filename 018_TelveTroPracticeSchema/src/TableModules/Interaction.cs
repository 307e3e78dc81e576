/*
 * Declares the six-column Interaction table module: keys to Interaction_Subtype,
 * Integration_Application and Priority, a UTC entry date, and subject and body strings. Every
 * descriptor is created on first read by its static property, stored in a static field and reused
 * by all instances. The ColumnDescriptors override gathers them into one cached collection. Other
 * modules point their key columns at this table through the string "Interaction", the same name
 * passed to the base constructor here.
 */
using Item = System.Collections.Generic.KeyValuePair<string, object>;

using JetBrains.Annotations;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Model;

namespace TelveTro.PracticeSchema.TableModules
{
  public class Interaction : TableModuleBase // Table
  {
    private static KeyColumnDescriptor _InteractionSubtypeKeyColumnDescriptor;
    private static KeyColumnDescriptor _IntegrationApplicationKeyColumnDescriptor;
    private static DateTimeColumnDescriptor _EntryDateUtcColumnDescriptor;
    private static StringColumnDescriptor _SubjectColumnDescriptor;
    private static StringColumnDescriptor _BodyColumnDescriptor;
    private static KeyColumnDescriptor _PriorityKeyColumnDescriptor;

    private static ColumnDescriptorCollection _columnDescriptors;

    /// <summary>
    /// Passing "Interaction" to the base ties this module to that table name. Key descriptors in
    /// InteractionContact and InteractionPhoneNumber use the same string, so renaming it means
    /// changing them too.
    /// </summary>
    public Interaction([NotNull] System.Data.DataSet data, [NotNull] IDataService dataService)
      : base(data, "Interaction", dataService)
    {
    }

    public static KeyColumnDescriptor InteractionSubtypeKeyColumnDescriptor
    {
      get
      {
        if (_InteractionSubtypeKeyColumnDescriptor == null)
        {
          // The first three descriptors (subtype, application and entry date) pass true as their
          // second argument, while subject, body and priority pass false.
          _InteractionSubtypeKeyColumnDescriptor = new KeyColumnDescriptor(InteractionEntity.InteractionSubtypeKey, true, false, false, "Interaction_Subtype");
        }
        return _InteractionSubtypeKeyColumnDescriptor;
      }
    }

    public static KeyColumnDescriptor IntegrationApplicationKeyColumnDescriptor
    {
      get
      {
        if (_IntegrationApplicationKeyColumnDescriptor == null)
        {
          _IntegrationApplicationKeyColumnDescriptor = new KeyColumnDescriptor(InteractionEntity.IntegrationApplicationKey, true, false, false, "Integration_Application");
        }
        return _IntegrationApplicationKeyColumnDescriptor;
      }
    }

    public static DateTimeColumnDescriptor EntryDateUtcColumnDescriptor
    {
      get
      {
        if (_EntryDateUtcColumnDescriptor == null)
        {
          _EntryDateUtcColumnDescriptor = new DateTimeColumnDescriptor(InteractionEntity.EntryDateUtc, true, false);
        }
        return _EntryDateUtcColumnDescriptor;
      }
    }

    public static StringColumnDescriptor SubjectColumnDescriptor
    {
      get
      {
        if (_SubjectColumnDescriptor == null)
        {
          // Subject and body use identical string settings: length argument 0, general style and
          // normal casing.
          _SubjectColumnDescriptor = new StringColumnDescriptor(InteractionEntity.Subject, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
        }
        return _SubjectColumnDescriptor;
      }
    }

    public static StringColumnDescriptor BodyColumnDescriptor
    {
      get
      {
        if (_BodyColumnDescriptor == null)
        {
          _BodyColumnDescriptor = new StringColumnDescriptor(InteractionEntity.Body, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
        }
        return _BodyColumnDescriptor;
      }
    }

    public static KeyColumnDescriptor PriorityKeyColumnDescriptor
    {
      get
      {
        if (_PriorityKeyColumnDescriptor == null)
        {
          // Priority is the only key here whose related table is "Priority". It is also the only
          // key in this module with false as its second argument.
          _PriorityKeyColumnDescriptor = new KeyColumnDescriptor(InteractionEntity.PriorityKey, false, false, false, "Priority");
        }
        return _PriorityKeyColumnDescriptor;
      }
    }

    public override ColumnDescriptorCollection ColumnDescriptors
    {
      get
      {
        if (_columnDescriptors == null)
        {
          // The collection is built once from the public properties, so it holds the very objects
          // those properties cache and return. The listed order is the column order it exposes.
          _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[]
            {
              InteractionSubtypeKeyColumnDescriptor,
              IntegrationApplicationKeyColumnDescriptor,
              EntryDateUtcColumnDescriptor,
              SubjectColumnDescriptor,
              BodyColumnDescriptor,
              PriorityKeyColumnDescriptor,
            });
        }
        return _columnDescriptors;
      }
    }

  }
}
