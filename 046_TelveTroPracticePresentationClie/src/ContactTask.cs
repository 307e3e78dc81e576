/*
 * Builds contact list data for a grid. It queries contacts under a search filter and a
 * multiple-office restriction, joins portal user fields and custom field values, sorts and limits
 * the result, and folds each contact's associated contact descriptions into its description
 * column. The empty variant returns the same column shape without rows. Both work on a clone of
 * the stored data service and return the DataSet with the CustomFieldValueQueryReference that
 * describes its custom field columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.Practice.Presentation.Setup.ManageClients;
using TelveTro.Practice.Resources;
using PSEntities = TelveTro.PracticeSchema.Entities;
using PSFields = TelveTro.PracticeSchema.Fields;
using PSPrivileges = TelveTro.PracticeSchema.Privileges;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Presentation.ClientManagement
{
    internal class ContactTask
    {
        private readonly IDataService _dataService;

        /// <summary>
        /// Throws ArgumentNullException on a null service.
        /// </summary>
        public ContactTask(IDataService service)
        {
            if (service == null)
                throw new ArgumentNullException(nameof(service));

            this._dataService = service;
        }

        public Tuple<DataSet, CustomFieldValueQueryReference> GetContacts(
            ApplyFilterEventArgs args, int resultLimit,
            IEnumerable<SortElement> sortedElements, IEnumerable<int> visibleCustomFieldKeys)
        {
            var dataService = this._dataService.Clone();

            // Loads every custom field defined for the Contact table. In the dictionary below,
            // each field row maps to whether its key is among the visible custom field keys, so
            // only visible custom field values are requested.
            var customFields = dataService.QueryTable("Custom_Field",
                                                               PSEntities.CustomField.Restrict(
                                                                   PSFields.TableInformationKey ==
                                                                   PracticeSchema.TableInfo.Contact
                                                                                    .TableInformationKey));

            var cfvInfo = new CustomFieldValueQueryReference(PracticeSchema.TableInfo.Contact,
                                                              PSFields.ContactKey,
                                                              customFields.AsEnumerable()
                                                                          .ToDictionary(r => r,
                                                                              r =>
                                                                              visibleCustomFieldKeys.Contains(
                                                                                  r.Field<int>(
                                                                                      (string)CustomFieldEntity
                                                                                          .CustomFieldKey))),
                                                              PSPrivileges.CSP_Data_Contact_CustFields_View,
                                                              dataService.Authorization,
                                                              this._dataService.LanguageProvider.Language,
                                                              "Custom_Value");

            // The search filter and the office restriction are applied before the limit, so the
            // limit and ordering apply to the contacts that already passed both restrictions.
            var contactExpression = BaseExpression
                          .Restrict(FilterTools.BuildSearchFilterRestriction(dataService, PSFields.ContactKey, args))
                          .Restrict(Contact.GetMultipleOfficeViewRestriction(dataService))
                          .LeftJoinCustomFieldValues(cfvInfo, PSFields.ContactKey)
                          .Limit(resultLimit, sortedElements.ToOrderingListElements());

            // Additional contacts are restricted to the keys of the limited contact query, so only
            // associations of the returned contacts are fetched.
            var additionalContactExpression = AdditionalContactViewInfo.ViewExpression
                                                                        .Restrict(PSFields.ContactKey.In(contactExpression.DropAllBut(PSFields.ContactKey))
                                                                        );
            var ds = dataService.QueryTables(
                new TableQuery("Contact", contactExpression),
                new TableQuery("Additional_Contact", additionalContactExpression));

            // The description column is made writable because BuildAssociationLists overwrites it.
            ds.Tables["Contact"].Columns["description"].ReadOnly = false;

            // Build lists in Associated Persons column
            var relation = ds.Relations.Add("Contact__Associated_Contact", ds.Tables["Contact"].Columns["contact_KEY"], ds.Tables["Additional_Contact"].Columns["contact_KEY"], false);
            BuildAssociationLists(ds);
            ds.Relations.Remove(relation);

            ds.Tables.Remove("Additional_Contact");

            return Tuple.Create(ds, cfvInfo);
        }

        internal IDataService DataService => this._dataService;

        /// <summary>
        /// Left joins the portal user on PortalUserKey. The login is redefined so that a user with
        /// a sent registration but no registration date shows the unregistered text followed by the
        /// login in parentheses, while any other user shows the plain login. The login, first name,
        /// last name and email fields are then prefixed with "portal_user__" so they do not clash
        /// with the contact's own columns.
        /// </summary>
        private static Expression BaseExpression =>
            ContactViewInfo.ViewExpression
               .LeftJoin(PSEntities.PortalUser.Redefine(PSFields.Login,
                                                   Expression.IfThenElse(
                                                       PSFields.RegistrationDate.IsNull() &
                                                       PSFields.RegistrationSentDate.IsNotNull(),
                                                       Expression.Constant(
                                                           Strings.ClientView_UnregisteredPortalLoginText +
                                                           " (" + PSFields.Login + ")"),
                                                       PSFields.Login))
                         .DropAllBut(PSFields.PortalUserKey, PSFields.Login, PSFields.FirstName, PSFields.LastName,
                                PSFields.EmailAddress)
                         .Rename(PSFields.Login, new FieldReference("portal_user__" + PSFields.Login.Name),
                             PSFields.FirstName, new FieldReference("portal_user__" + PSFields.FirstName.Name),
                             PSFields.LastName, new FieldReference("portal_user__" + PSFields.LastName.Name),
                             PSFields.EmailAddress, new FieldReference("portal_user__" + PSFields.EmailAddress.Name))
               , PSFields.PortalUserKey);

        public Tuple<DataSet, CustomFieldValueQueryReference> GetEmptyContactsDataSet
        {
            get
            {
                var dataService = this._dataService.Clone();

                var customFields = dataService.QueryTable("Custom_Field",
                                                                   PSEntities.CustomField.Restrict(
                                                                       PSFields.TableInformationKey ==
                                                                       PracticeSchema.TableInfo.Contact
                                                                                        .TableInformationKey));

                // Every custom field maps to false here, so no custom field values are treated as
                // visible.
                var cfvInfo = new CustomFieldValueQueryReference(PracticeSchema.TableInfo.Contact,
                                                                  PSFields.ContactKey,
                                                                  customFields.AsEnumerable()
                                                                              .ToDictionary(r => r, r => false),
                                                                  PSPrivileges.CSP_Data_Contact_CustFields_View,
                                                                  dataService.Authorization,
                                                                  dataService.LanguageProvider.Language,
                                                                  "Custom_Value");

                // Restricting by false makes the query return the column shape with no rows,
                // suitable as an initial grid binding.
                var ds = dataService.QueryTables(
                    new TableQuery("Contact",
                        BaseExpression
                           .LeftJoinCustomFieldValues(cfvInfo, PSFields.ContactKey)
                           .Restrict(false)));

                return Tuple.Create(ds, cfvInfo);
            }
        }

        /// <summary>
        /// Requires the Contact__Associated_Contact relation to be present. For a contact described
        /// as "Smith" with one associated "Jones", the builder holds "Smith; Jones; ". Trim gives
        /// "Smith; Jones;" and TrimEnd gives "Smith; Jones". A contact with an empty description
        /// and no associations is left empty.
        /// </summary>
        private static void BuildAssociationLists(DataSet ds)
        {
            string description;

            // Add the main contact's description
            foreach (var row in ds.Tables["Contact"].Rows.Cast<DataRow>())
            {
                description = row["description"].ToString().Trim();
                var primaryContactBuilder = new System.Text.StringBuilder();

                if (description.Length > 0)
                {
                    // If the primary contact has a description, add this first
                     primaryContactBuilder.Append(description + "; ");
                }

                // Get child rows and add associated contact descriptions
                foreach (DataRow associatedRow in row.GetChildRows("Contact__Associated_Contact"))
                {
                     primaryContactBuilder.Append($"{associatedRow["description"].ToString().Trim()}; ");
                }

                // Trim runs before TrimEnd so the trailing space does not hide the final
                // semicolon.
                description = primaryContactBuilder.ToString().Trim();
                // Remove the trailing divider
                row["description"] = description.TrimEnd(';');
            }
        }


    }
}
