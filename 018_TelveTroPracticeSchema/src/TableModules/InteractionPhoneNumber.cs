/*
 * Describes the Interaction_Phone_Number table: a key to Interaction, a key to the contact phone
 * type table, and phone number and extension strings. Descriptors are created on first access,
 * cached in static fields and shared by every instance. ColumnDescriptors assembles them into one
 * collection that is held the same way. Unlike the other key descriptors in these modules, the
 * phone type key takes its related-table name from ContactPhoneTypeEntity._TableName rather than
 * from a literal.
 */
using Item = System.Collections.Generic.KeyValuePair<string, object>;

using JetBrains.Annotations;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Model;

namespace TelveTro.PracticeSchema.TableModules
{
  public class InteractionPhoneNumber : TableModuleBase // Table
  {
    private static KeyColumnDescriptor _InteractionKeyColumnDescriptor;
    private static KeyColumnDescriptor _ContactPhoneTypeKeyColumnDescriptor;
    private static StringColumnDescriptor _PhoneNumberColumnDescriptor;
    private static StringColumnDescriptor _ExtensionColumnDescriptor;

    private static ColumnDescriptorCollection _columnDescriptors;

    public InteractionPhoneNumber([NotNull] System.Data.DataSet data, [NotNull] IDataService dataService)
      : base(data, "Interaction_Phone_Number", dataService)
    {
    }

    public static KeyColumnDescriptor InteractionKeyColumnDescriptor
    {
      get
      {
        if (_InteractionKeyColumnDescriptor == null)
        {
          // This descriptor has the same arguments and related table as the Interaction key in
          // InteractionContact, so both tables link their rows back to Interaction.
          _InteractionKeyColumnDescriptor = new KeyColumnDescriptor(InteractionPhoneNumberEntity.InteractionKey, true, false, false, "Interaction");
        }
        return _InteractionKeyColumnDescriptor;
      }
    }

    public static KeyColumnDescriptor ContactPhoneTypeKeyColumnDescriptor
    {
      get
      {
        if (_ContactPhoneTypeKeyColumnDescriptor == null)
        {
          // The related-table argument is "Contact_Phone_Type", and the first flag is false.
          _ContactPhoneTypeKeyColumnDescriptor = new KeyColumnDescriptor(InteractionPhoneNumberEntity.ContactPhoneTypeKey, false, false, false, ContactPhoneTypeEntity._TableName);
        }
        return _ContactPhoneTypeKeyColumnDescriptor;
      }
    }

    public static StringColumnDescriptor PhoneNumberColumnDescriptor
    {
      get
      {
        if (_PhoneNumberColumnDescriptor == null)
        {
          // Phone number and extension share identical string settings: length argument 0, general
          // style and normal casing.
          _PhoneNumberColumnDescriptor = new StringColumnDescriptor(InteractionPhoneNumberEntity.PhoneNumber, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
        }
        return _PhoneNumberColumnDescriptor;
      }
    }

    public static StringColumnDescriptor ExtensionColumnDescriptor
    {
      get
      {
        if (_ExtensionColumnDescriptor == null)
        {
          _ExtensionColumnDescriptor = new StringColumnDescriptor(InteractionPhoneNumberEntity.Extension, false, false, 0, true, StringColumnDescriptor.Style.General, CharacterCasing.Normal);
        }
        return _ExtensionColumnDescriptor;
      }
    }

    public override ColumnDescriptorCollection ColumnDescriptors
    {
      get
      {
        if (_columnDescriptors == null)
        {
          // The order here (interaction key, phone type, number, extension) is the order the
          // collection exposes. The same collection instance is returned on every later read.
          _columnDescriptors = new ColumnDescriptorCollection(new IColumnDescriptor[]
            {
              InteractionKeyColumnDescriptor,
              ContactPhoneTypeKeyColumnDescriptor,
              PhoneNumberColumnDescriptor,
              ExtensionColumnDescriptor,
            });
        }
        return _columnDescriptors;
      }
    }

  }
}
