/*
 * Builds the ordered list of label and value rows that describe one client, for display as rows
 * that bind to a list. Get loads the client through a setup facade and then, depending on the
 * current user's privileges, appends sections in a fixed order: name and TIN, addresses, phones,
 * emails, website, staff roles and entity, additional contacts, then custom fields. Every section
 * helper writes straight into the one shared list. Most helpers end their section with an empty
 * row, and only when they added something. The staff, additional-contact, category and
 * custom-field sections run their own data-service queries.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing.Imaging;
using System.Globalization;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.Practice.Resources;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Controls;
using TelveTro.Common;
using TelveTro.Common.Office;
using TelveTro.Common.Dashboard;
using TelveTro.Common.Controls;
using TelveTro.Common.Model;
using TelveTro.Common.DataSharing;
using System.Collections.Generic;
using JetBrains.Annotations;

namespace TelveTro.Practice.Infolets
{
    /// <summary>
    /// Extension methods here are declared on ICollection&lt;ClientDataModel&gt;, so calls like
    /// list.Add(queryRow, ...) resolve to these helpers rather than to the collection's own Add.
    /// </summary>
    internal static class ClientInformationData
    {
        /// <summary>
        /// Returns an empty list, never null, when the facade does not hold exactly one client row.
        /// The TIN row shows the raw value with the view role. With only the edit role it shows the
        /// value after MaskText. With neither role there is no TIN row.
        /// </summary>
        [NotNull]
        public static BindingList<ClientDataModel> Get(Int32 clientKey)
        {
            var dataSource = new BindingList<ClientDataModel>();
            ClientSetupFacade setupFacade = new ClientSetupFacade();
            setupFacade.Initialize();
            setupFacade.Load(clientKey, false);

            // Load fills the facade's tables, and the client table is read from them here.
            DataRowCollection clientRows = setupFacade.Tables[ClientEntity._TableName].Rows;
            if (clientRows.Count == 1)
            {
                DataRow clientRow = clientRows[0];
                // The contact row reached through the parent relation feeds the name, address,
                // phone, email, website and additional-contact sections.
                DataRow contactRow = clientRow.GetParentRow(ClientEntity.RelationToContact);
                // The privilege is checked once and reused at two points, so that additional
                // contacts are listed after the staff section rather than with the other contact
                // rows.
                bool mayViewContact = ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Contact_Client_View);

                if (mayViewContact)
                {
                    // The name row carries the contact key as well as the text, unlike the TIN and
                    // address rows.
                    dataSource.Add(new ClientDataModel {Label = GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Client).Singular, Data = contactRow[ContactEntity.FileAs] as String, ContactKey = (Int32)contactRow[ContactEntity.ContactKey]});

                    if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Client_Main_EIN_View))
                    {
                        dataSource.Add(new ClientDataModel {Label = BrandManager.GetString("TIN", Formatter.CurrentUICulture), Data = clientRow[ClientEntity.FederalTin] as String});
                    }
                    else if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Client_Main_EIN_Edit))
                    {
                        dataSource.Add(new ClientDataModel {Label = BrandManager.GetString("TIN", Formatter.CurrentUICulture), Data = MaskedIdentificationNumberFormattedTextBox.MaskText(ServiceManager.CurrentAuthorization, true, true, false, clientRow[ClientEntity.FederalTin] as String, clientRow[ClientEntity.FederalTin] as String)});
                    }
                    AddAddressModels(dataSource, contactRow);
                    AddPhoneModels(dataSource, contactRow);
                    AddEmailModels(dataSource, contactRow);
                    AddUrl(dataSource, contactRow, ContactEntity.Url, Strings.ClientInformationPortlet_Website);
                }

                // The staff and entity section depends only on this privilege, so it can appear
                // even when contact details are hidden.
                if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Client_Main_View))
                {
                    AddAssociateManagerPartnerEntity(clientKey, dataSource);
                }

                if (mayViewContact)
                {
                    AddAdditionalContactModels(dataSource, (Int32) contactRow[ContactEntity.ContactKey]);
                }
                if (ServiceManager.CurrentAuthorization.Privileges.HasRole(Privileges.CSP_Data_Client_CustFields_View))
                {
                    AddCustomFieldModels(dataSource, clientKey);
                }
            }
            return dataSource;
        }

        /// <summary>
        /// Staff joined to the contact's primary phone type, and then to the phone row of that
        /// type, so each staff description gains that phone's extension. For example, description
        /// "Staff A" with extension "42" becomes "Staff A (x42)". A null or "" extension leaves the
        /// description unchanged. Left joins keep staff that have no contact or no matching phone.
        /// </summary>
        private static readonly Expression staffContactKeyAndDescriptionWithPrimaryExtension = Entities.Staff
            .LeftJoin(Entities.Contact.DropAllBut(Fields.ContactKey, Fields.PrimaryContactPhoneTypeKey), Fields.ContactKey)
            .LeftJoin(Entities.ContactPhone.DropAllBut(Fields.ContactKey, Fields.ContactPhoneTypeKey, Fields.Extension).Rename(Fields.ContactPhoneTypeKey, Fields.PrimaryContactPhoneTypeKey), Fields.ContactKey, Fields.PrimaryContactPhoneTypeKey)
            .Redefine(Fields.Description, Fields.Description + Expression.IfThenElse(
                Fields.Extension.IsNull() | (Fields.Extension == ""),
                "",
                " (x" + Fields.Extension + ")"))
            .DropAllBut(Fields.StaffKey, Fields.ContactKey, Fields.Description);

        /// <summary>
        /// The empty row marks the end of a section so the display shows a gap between groups.
        /// </summary>
        private static void AddBlankModel([NotNull] ICollection<ClientDataModel> list)
        {
            list.Add(new ClientDataModel {Label = String.Empty, Data = String.Empty});
        }

        /// <summary>
        /// Returns the added model so callers such as AddUrl can set more flags on it. Returns null
        /// and adds nothing when the column is DBNull, not a string, or empty. The label is passed
        /// through the glossary's Translate before use.
        /// </summary>
        [CanBeNull]
        private static ClientDataModel Add([NotNull] this ICollection<ClientDataModel> list, [NotNull] DataRow queryRow, [NotNull] String label, [NotNull] String columnName)
        {
            var data = queryRow[columnName] as String;
            if (!String.IsNullOrEmpty(data))
            {
                var model = new ClientDataModel {Label = GlossaryTerms.Instance.Translate(label), Data = data};
                list.Add(model);
                return model;
            }
            return null;
        }
        
        /// <summary>
        /// Column names are the prefix joined to the base name, for example "associate__" plus the
        /// contact key name. These match the columns produced by Prefix("", "associate__") in the
        /// staff query. A DBNull key becomes a null ContactKey through the as int? cast.
        /// </summary>
        private static void AddContact([NotNull] this ICollection<ClientDataModel> list, [NotNull] DataRow queryRow, [NotNull] String label, [NotNull] String prefix)
        {
            String contactKeyColumn = prefix + ContactEntity.ContactKey;
            String descriptionColumn = prefix + ContactEntity.Description;
            var description = queryRow[descriptionColumn] as String;
            if (!String.IsNullOrEmpty(description))
            {
                var contactKey = queryRow[contactKeyColumn] as int?;
                var model = new ClientDataModel {Label = GlossaryTerms.Instance.Translate(label), Data = description, ContactKey = contactKey};
                list.Add(model);
            }
        }
        
        /// <summary>
        /// The parameter order here puts columnName before label, while Add takes them the other
        /// way round. The call below swaps them back. No empty separator row is added for the
        /// website.
        /// </summary>
        private static void AddUrl([NotNull] this ICollection<ClientDataModel> list, [NotNull] DataRow queryRow, [NotNull] String columnName, [NotNull] String label)
        {
            var model = list.Add(queryRow, label, columnName);
            if (model != null) 
                model.IsUrl = true;
        }
        
        /// <summary>
        /// One query returns a single row that holds the associate, manager and partner staff. Each
        /// role joins the shared staff expression under its own prefix, so the three sets of key
        /// and description columns stay distinct. The entity description is renamed to its own
        /// column name for the same reason.
        /// </summary>
        private static void AddAssociateManagerPartnerEntity(int clientKey, [NotNull] ICollection<ClientDataModel> list)
        {
            // The count before the section decides whether anything was added and so whether a
            // separator is needed.
            var sizeBefore = list.Count;
            var descriptionColumn = new FieldReference("entity__description");
            Expression joinExpression = Entities.Client
                .LeftJoin(Entities.Office.DropAllBut(Fields.OfficeKey, Fields.OfficeId), Fields.OfficeKey)
                .Restrict(Fields.ClientKey == clientKey)
                .DropAllBut(Fields.EntityKey, Fields.AssociateStaffKey, Fields.ManagerStaffKey, Fields.PartnerStaffKey, Fields.OfficeId)
                .LeftJoin(Entities.Entity.Rename(Fields.Description, descriptionColumn).DropAllBut(Fields.EntityKey, descriptionColumn), Fields.EntityKey)
                .LeftJoin(staffContactKeyAndDescriptionWithPrimaryExtension.Prefix("", "associate__"), Fields.AssociateStaffKey)
                .LeftJoin(staffContactKeyAndDescriptionWithPrimaryExtension.Prefix("", "manager__"), Fields.ManagerStaffKey)
                .LeftJoin(staffContactKeyAndDescriptionWithPrimaryExtension.Prefix("", "partner__"), Fields.PartnerStaffKey);
            // When QueryRow returns null, no rows are added, and so no separator is added either.
            var queryRow = ServiceManager.CurrentDataService.QueryRow(joinExpression);

            if (queryRow != null)
            {
                AddContact(list, queryRow, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Associate).Singular, "associate__");
                AddContact(list, queryRow, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Manager).Singular, "manager__");
                AddContact(list, queryRow, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Partner).Singular, "partner__"); // Presently, we map the "Partner" staff field to "Client Contact."
                // The entity row goes through Add, which also applies Translate to the glossary
                // label. It is skipped when the entity has no description.
                list.Add(queryRow, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Entity).Singular, descriptionColumn.Name);
            }
            // Ensure an empty model is added if we added any rows so the portlet shows the empty entries.
            if (sizeBefore < list.Count)
                AddBlankModel(list);
        }

        /// <summary>
        /// Adds one row per email child row with a non-empty address. The label is the email type's
        /// description. Primary is set when the row's type key equals the contact's primary email
        /// type key.
        /// </summary>
        private static void AddEmailModels([NotNull] ICollection<ClientDataModel> list, [NotNull] DataRow contactRow)
        {
            Boolean emailFound = false;
            DataRow[] childRows = contactRow.GetChildRows(ContactEmailEntity.RelationToContact);
            foreach (DataRow childRow in childRows)
            {
                if (!String.IsNullOrEmpty(childRow[ContactEmailEntity.Email] as String))
                {
                    list.Add(new ClientDataModel
                                 {Label = EnumCache.GetEnumDescription((ContactEmailType) childRow[ContactEmailEntity.ContactEmailTypeKey]),
                                     Data = (String) childRow[ContactEmailEntity.Email],
                                     Primary = ((Int32) contactRow["primary__contact_email_type_KEY"] == (Int32) childRow[ContactEmailEntity.ContactEmailTypeKey]),
                                     IsEmail = true
                                 });
                    emailFound = true;
                }
            }

            // Ensure a marker model is added if any email addresses were found so the initial blank space is shown.
            if (emailFound)
                AddBlankModel(list);
        }
        
        /// <summary>
        /// Each address becomes up to three rows: address1, address2, and a city line. Only the
        /// first of these rows carries the address type as its label, so the others read as its
        /// continuation. All rows of one address share the same AddressData tuple. That tuple's
        /// first item is address1, or address2 when address1 is empty. For example, an empty
        /// address1, address2 "Suite 5" and city "CityA" give two rows, and the tuple starts with
        /// "Suite 5".
        /// </summary>
        private static void AddAddressModels([NotNull] ICollection<ClientDataModel> list, [NotNull] DataRow contactRow)
        {
            int start = list.Count;
            DataRow[] addressRows = contactRow.GetChildRows(ContactAddressEntity.RelationToContact);
            var rowGroup = new List<ClientDataModel>();
            foreach (DataRow addressRow in addressRows)
            {
                // Clearing and reusing the group is safe because list.Add(rowGroup) copies each
                // model into list rather than keeping the group.
                rowGroup.Clear();
                var address1 = (String)addressRow[ContactAddressEntity.Address1];
                var address2 = (String)addressRow[ContactAddressEntity.Address2];
                var city = (String)addressRow[ContactAddressEntity.City];
                var state = (String)addressRow[ContactAddressEntity.StateAbbreviation];
                var postalCode = (String)addressRow[ContactAddressEntity.PostalCode];
                var country = (String)addressRow[ContactAddressEntity.Country];
                String singleLine = String.IsNullOrEmpty(address1) ? address2 : address1;

                var addressData = Tuple.Create(singleLine, city, state, postalCode);

                // Make sure the model is associated with the primary address.
                var isPrimaryAddress = (Int32) contactRow["primary__contact_address_type_KEY"] == (Int32) addressRow[ContactAddressEntity.ContactAddressTypeKey];

                if (!String.IsNullOrEmpty(address1))
                {
                    rowGroup.Add(new ClientDataModel {Label = String.Empty, Data = address1, Primary = isPrimaryAddress, IsAddress = true, AddressData = addressData});
                }
                if (!String.IsNullOrEmpty(address2))
                {
                    rowGroup.Add(new ClientDataModel {Label = String.Empty, Data = address2, Primary = isPrimaryAddress, IsAddress = true, AddressData = addressData});
                }
                
                // The city line is emitted if any of city, state, postal code or country is
                // non-empty, so a country alone still produces a row.
                if (!String.IsNullOrEmpty(city) || !String.IsNullOrEmpty(state) || !String.IsNullOrEmpty(postalCode) || !String.IsNullOrEmpty(country))
                {
                    rowGroup.Add(new ClientDataModel {Label = String.Empty, Data = FormatCityRow(city, state, postalCode, country), Primary = isPrimaryAddress, IsAddress = true, AddressData = addressData});
                }

                if (rowGroup.Count > 0)
                {
                    // The type label goes on whichever row ended up first. If every part of an
                    // address is empty, the group is empty and nothing is added.
                    rowGroup[0].Label = EnumCache.GetEnumDescription((ContactAddressType)addressRow[ContactAddressEntity.ContactAddressTypeKey]);
                }
                // A List is not a ClientDataModel, so this resolves to the generic Add<TElement>
                // extension below, which appends each item in order.
                list.Add(rowGroup);
            }
            if (start < list.Count)
                AddBlankModel(list);
        }

        /// <summary>
        /// Each non-empty part gets a trailing space. A comma is used after the city only when a
        /// state is also present. For example, "CityA", "ST", "12345", "C" give "CityA, ", "ST ",
        /// "12345 ", "C". Without a state the city part is "CityA ". The country is passed as it is
        /// to the resource format.
        /// </summary>
        [NotNull]
        private static String FormatCityRow([CanBeNull] String city, [CanBeNull] String state, [CanBeNull] String zip, [CanBeNull] String country)
        {
            Boolean addComma = !String.IsNullOrEmpty(city) && !String.IsNullOrEmpty(state);
            return StringFormatter.Format(Strings.ClientInformationPortlet_Address,
                                          String.IsNullOrEmpty(city) ? String.Empty : addComma ? city + ", " : city + " ",
                                          String.IsNullOrEmpty(state) ? String.Empty : state + " ",
                                          String.IsNullOrEmpty(zip) ? String.Empty : zip + " ",
                                          country);
        }

        /// <summary>
        /// Appends the items of source to destination in enumeration order. It throws
        /// ArgumentNullException if either argument is null.
        /// </summary>
        private static void Add<TElement>([NotNull] this ICollection<TElement> destination, [NotNull] IEnumerable<TElement> source)
        {
            if (destination == null) throw new ArgumentNullException("destination");
            if (source == null) throw new ArgumentNullException("source");

            foreach (var item in source)
                destination.Add(item);
        }

        /// <summary>
        /// Adds one row per phone child row whose formatted text is non-empty. Primary is set by
        /// comparing the row's phone type key with the contact's primary phone type key.
        /// </summary>
        private static void AddPhoneModels([NotNull] ICollection<ClientDataModel> list, [NotNull] DataRow contactRow)
        {
            Boolean phoneFound = false;
            DataRow[] childRows = contactRow.GetChildRows(ContactPhoneEntity.RelationToContact);
            foreach (DataRow childRow in childRows)
            {
                // Phone and extension are combined before the empty check, so a row counts as
                // found only if FormatPhone returns text.
                var data = FormatPhone((String) childRow[ContactPhoneEntity.Phone], (String)childRow[ContactPhoneEntity.Extension]);
                if (!String.IsNullOrEmpty(data))
                {
                    list.Add(new ClientDataModel
                                 {Label = EnumCache.GetEnumDescription((ContactPhoneType) childRow[ContactPhoneEntity.ContactPhoneTypeKey]),
                                     Data = data,
                                     Primary = ((Int32) contactRow["primary__contact_phone_type_KEY"] == (Int32) childRow[ContactPhoneEntity.ContactPhoneTypeKey])
                                 });
                    phoneFound = true;
                }
            }

            // Ensure a marker model is added if any phone number was found so the initial blank space is shown.
            if (phoneFound)
                AddBlankModel(list);
        }

        /// <summary>
        /// The custom-field query runs only when this foreach starts enumerating, because
        /// GetClientCustomFieldValue is an iterator.
        /// </summary>
        private static void AddCustomFieldModels([NotNull] ICollection<ClientDataModel> list, Int32 clientKey)
        {
            Boolean customFieldFound = false;
            foreach(var clientDataModel in GetClientCustomFieldValue(ServiceManager.CurrentDataService, clientKey))
            {
                list.Add(clientDataModel);
                customFieldFound = true;
            }

            // Ensure a marker model is added if any custom field was found so the initial blank space is shown.
            if (customFieldFound)
                AddBlankModel(list);
        }

        /// <summary>
        /// A DBNull column gives String.Empty instead of failing the cast.
        /// </summary>
        private static String GetText([NotNull] DataRow row, [NotNull] String columnName)
        {
            return row.IsNull(columnName) ? String.Empty : (String) row[columnName];
        }

        /// <summary>
        /// For each additional contact of the primary contact, adds a header row that holds the
        /// contact key, with Primary set to true. Below it come optional phone, email and category
        /// rows. Their labels start with five spaces so they appear indented under the header. One
        /// separator ends the whole section if any contact was listed.
        /// </summary>
        private static void AddAdditionalContactModels([NotNull] ICollection<ClientDataModel> list, Int32 primaryContactKey)
        {
            var sizeBefore = list.Count;
            var table = TableModules.Contact.GetAdditionalContactInfo(ServiceManager.CurrentDataService, primaryContactKey);
            foreach (DataRow row in table.Rows)
            {
                var contactKey = (Int32) row["contact_KEY"];
                var email = GetText(row, ContactEmailEntity.Email);
                // A null primary email type key gives an empty description, so the email row then
                // has only the indent as its label.
                var emailDescription = row.IsNull("primary__contact_email_type_KEY") ? String.Empty : EnumCache.GetEnumDescription((ContactEmailType) (int) row["primary__contact_email_type_KEY"]);
                var phone = GetText(row, ContactPhoneEntity.Phone);
                var extension = GetText(row, ContactPhoneEntity.Extension);
                var phoneDescription = row.IsNull("primary__contact_phone_type_KEY") ? String.Empty : EnumCache.GetEnumDescription((ContactPhoneType) (int) row["primary__contact_phone_type_KEY"]);
                String phoneString = FormatPhone(phone, extension);
                Boolean showPhone = !String.IsNullOrEmpty(phoneString);
                Boolean showEmail = !String.IsNullOrEmpty(email);
                
                // The header row is added even when the contact has no phone, email or categories.
                list.Add(new ClientDataModel
                           {
                               Label = StringFormatter.Format(Strings.ClientInformationPortlet_AdditionalContact, GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.Contact).Singular),
                               Data = (row["file_as"] as String) ?? String.Empty,
                               ContactKey = contactKey,
                               Primary = true
                           });
                if (showPhone)
                {
                    list.Add(new ClientDataModel
                                 {
                                     Label = "     " + phoneDescription,
                                     Data = phoneString
                                 });
                }
                if (showEmail)
                {
                    list.Add(new ClientDataModel
                                 {
                                     Label = "     " + emailDescription,
                                     Data = email,
                                     IsEmail = true
                                 });
                }
                // This runs a separate category query for each additional contact.
                String categoryList = GetCategories(ServiceManager.CurrentDataService, contactKey);
                if (!String.IsNullOrEmpty(categoryList))
                {
                    list.Add(new ClientDataModel
                                 {
                                     Label = "     " + GlossaryTerms.Instance.GetGlossaryTerm(CustomTerm.ContactCategory).Plural,
                                     Data = categoryList
                                 });
                }
            }
            if (sizeBefore < list.Count)
                AddBlankModel(list);
        }

        /// <summary>
        /// An empty extension returns the phone unchanged. Otherwise both go through the
        /// phone-and-extension resource format, for example phone "555-0100" with extension "12".
        /// </summary>
        [NotNull]
        private static String FormatPhone([NotNull] String phone, [NotNull] String extension)
        {
            return String.IsNullOrEmpty(extension) ? 
                phone : 
                StringFormatter.Format(Strings.ClientInformationPortlet_PhoneAndExtension, phone, extension);
        }
  
        /// <summary>
        /// Queries the contact's category descriptions, sorted by description, and joins them with
        /// ", ". For example, categories "B" and "A" give "A, B".
        /// </summary>
        [NotNull]
        private static String GetCategories([NotNull] ICommonDataService dataService, Int32 contactKey)
        {
            var dataTable = dataService.QueryTable("ContactCategories", 
                                                   Entities.ContactContactCategory.Join(
                                                       Entities.ContactCategory.DropAllBut(Fields.ContactCategoryKey, Fields.Description),
                                                       Fields.ContactCategoryKey).Restrict(Fields.ContactKey == contactKey).DropAllBut(Fields.Description),
                                                   new OrderingListElement[] { Fields.Description });
            return StringTools.ToSeparatedList(dataTable.Rows, ", ", row => (String) row[ContactCategoryEntity.Description]);
        }

        /// <summary>
        /// Yields one model per client custom field that has a stored value for this client. The
        /// inner Join to CustomValue drops fields with no value row. Results are ordered by Sort
        /// and then Description. Staff values take their description from the shared staff
        /// expression. Grouping values take "Description (Id)" from the extended grouping column.
        /// </summary>
        private static IEnumerable<ClientDataModel> GetClientCustomFieldValue([NotNull] ICommonDataService dataService, Int32 clientKey)
        {
            var fieldDescriptionColumn = new FieldReference("custom_grouping__description");
            var dataTable = dataService.QueryTable("Custom_Value",
                                                   Entities.CustomField
                                                       .Restrict(Fields.TableInformationKey == TableInfo.Client.TableInformationKey)
                                                       .DropAllBut(Fields.CustomFieldKey, Fields.CustomFieldTypeKey, Fields.Description, Fields.Sort, Fields.Scale)
                                                       .Join(Entities.CustomValue.Restrict(Fields.RowKey == clientKey & Fields.TableInformationKey == TableInfo.Client.TableInformationKey)
                                                                 .Rename(new FieldReference("custom_value__staff_KEY"), Fields.StaffKey,
                                                                         new FieldReference("custom_value__custom_grouping_KEY"), Fields.CustomGroupingKey)
                                                                 .DropAllBut(Fields.CustomValueKey, Fields.CustomFieldKey, Fields.CustomValue, Fields.CustomValueAsCheckbox, new FieldReference("custom_value_as_date"), Fields.StaffKey, Fields.CustomGroupingKey),
                                                             Fields.CustomFieldKey)
                                                       .LeftJoin(staffContactKeyAndDescriptionWithPrimaryExtension.Rename(Fields.Description, Fields.StaffDescription), Fields.StaffKey)
                                                       .LeftJoin(Entities.CustomGrouping.Extend(
                                                           fieldDescriptionColumn,
                                                           Fields.Description + " (" + Fields.CustomGroupingId + ")")
                                                                     .DropAllBut(Fields.CustomGroupingKey, fieldDescriptionColumn),
                                                                 Fields.CustomGroupingKey),
                                                   new OrderingListElement[] { Fields.Sort, Fields.Description });
            foreach (DataRow row in dataTable.Rows)
            {
                var clientData = new ClientDataModel {Label = row[CustomFieldEntity.Description] as String ?? String.Empty};
                // A type not handled below leaves Data unset, so the row shows only its label.
                var customFieldType = (CustomFieldType)(Int32)row["custom_field_type_KEY"];
                switch (customFieldType)
                {
                    case CustomFieldType.Text:
                        clientData.Data = row.Field<String>(CustomValueEntity.CustomValue);
                        break;
                    case CustomFieldType.Date:
                        if (!row.IsNull("custom_value_as_date"))
                        {
                            var customValueDate = (DateTime) row["custom_value_as_date"];
                            // Dates are shown in the current culture's short date pattern, "d".
                            clientData.Data = customValueDate.ToString("d", Formatter.CurrentCulture);
                        }
                        break;
                    case CustomFieldType.Number:
                        Decimal numericValue;
                        // Numbers are stored as invariant-culture text. They are parsed and then
                        // shown in the current culture, rounded to the field's Scale. Text that
                        // fails to parse leaves Data unset.
                        if (Formatter.TryParseDecimalNumber(row.Field<String>(CustomValueEntity.CustomValue), CultureInfo.InvariantCulture, out numericValue))
                        {
                            clientData.Data = Formatter.FormatNumber(numericValue, Formatter.CurrentCulture, (Int32) row[CustomFieldEntity.Scale]);
                        }
                        break;
                    case CustomFieldType.CheckBox:
                        // A null checkbox value is shown the same as false.
                        if (row.IsNull(CustomValueEntity.CustomValueAsCheckbox) || !(Boolean)row[CustomValueEntity.CustomValueAsCheckbox])
                            clientData.Data = Strings.DisplayNo;
                        else
                            clientData.Data = Strings.DisplayYes;
                        break;
                    case CustomFieldType.Grouping:
                        // This is the extended column, such as "Region (R1)". A DBNull value
                        // becomes an empty string.
                        clientData.Data = row[fieldDescriptionColumn.Name] as String ?? String.Empty;
                        break;
                    case CustomFieldType.Staff:
                        // The staff description includes any primary phone extension. The contact
                        // key is null when no staff or contact matched the left joins.
                        clientData.Data = row.Field<String>(Fields.StaffDescription.Name);
                        clientData.ContactKey = row[Fields.ContactKey.Name] as Int32?;
                        break;
                }
                // Models are produced lazily, one for each row of the already loaded table.
                yield return clientData;
            }
        }
    }
}
