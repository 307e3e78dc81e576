/*
 * Builds and runs interaction queries for the interaction grid: across all interactions under a
 * search filter, for one client, or for one contact, plus an empty result with the same shape.
 * Each query starts from the interaction entity joined to its subtype, optionally narrows to
 * recent entries, left-joins the values of interaction custom fields, limits and sorts the rows,
 * and returns a data set with one table named "Interaction" together with the custom field
 * reference used to build it. Callers bind both parts, since the reference describes the custom
 * field columns in the result.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.Practice.Controls;
using TelveTro.Practice.Integration;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;

namespace TelveTro.Practice.Presentation.Setup.ManageClients
{
    public class InteractionTask
    {
        /// <summary>
        /// Kept as a template: every query method and EmptyDataSource calls Clone() on it and works
        /// with what Clone returns.
        /// </summary>
        private readonly IDataService _dataService;

        public InteractionTask(IDataService service)
        {
            // A null service fails here rather than at the first query.
            if (service == null)
                throw new ArgumentNullException("service");

            _dataService = service.Clone();
        }

        /// <summary>
        /// Runs a search over all interactions; resultLimit and the sort order go together into
        /// Limit, and visibleCustomFieldKeys decides which interaction custom fields are flagged
        /// visible in the returned reference.
        /// </summary>
        public Tuple<DataSet, CustomFieldValueQueryReference> GetInteractions(ApplyFilterEventArgs filterEventArgs, bool recentOnly, int resultLimit,
                                                              IEnumerable<SortElement> sortedElements,
                                                              IEnumerable<int> visibleCustomFieldKeys)
        {
            var dataService = _dataService.Clone();

            // The search filter from the filter control becomes a restriction keyed on
            // Fields.InteractionKey.
            var filterExpression = FilterTools.BuildSearchFilterRestriction(dataService, Fields.InteractionKey,
                                                                            filterEventArgs);

            if (recentOnly)
            {
                // Combined with the search restriction by &, so recent-only narrows the search
                // rather than replacing it; here the column name comes from
                // InteractionViewInfo.EntryDateUtc, while the client and contact queries pass
                // Fields.EntryDateUtc.Name.
                filterExpression = filterExpression &
                                   InteractionView.GetInteractionFilterExpression(
                                       InteractionViewInfo.EntryDateUtc);
            }

            // A custom field row counts as visible when its CustomFieldKey appears in
            // visibleCustomFieldKeys; for example, keys {5} with custom fields 5 and 7 mark 5
            // visible and 7 not.
            var customFieldValueInfo = GetCustomFieldInfo(dataService,
                row => visibleCustomFieldKeys.Contains(row.Field<int>(CustomFieldEntity.CustomFieldKey)));

            // The filter is applied before the custom field join here; the client and contact
            // methods join first and restrict afterwards.
            Expression mediatorExpression =
                BaseExpression
                    .Restrict(filterExpression)
                    .LeftJoinCustomFieldValues(customFieldValueInfo,
                                               Fields.InteractionKey);

            // The single TableQuery is named "Interaction", matching
            // InteractionViewInfo.TableName, which the presenter passes when binding the result.
            var dataSet =
                dataService.QueryTables(
                    new[]
                    {
                        new TableQuery("Interaction", mediatorExpression.Limit(resultLimit, sortedElements.ToOrderingListElements()))
                    });


            return Tuple.Create(dataSet, customFieldValueInfo);
        }

        /// <summary>
        /// Shared by GetInteractions and EmptyDataSource; the client and contact methods build the
        /// same reference inline with the visibility test written out.
        /// </summary>
        private static CustomFieldValueQueryReference GetCustomFieldInfo(ICommonDataService dataService,
                                                                         Func<DataRow, bool> isVisibleCustomField)
        {
            // Loads only the custom fields defined for the Interaction table.
            DataTable customFieldTable = dataService.QueryTable("Custom_Field",
                                                                     Entities.CustomField.Restrict(
                                                                         (Fields.TableInformationKey ==
                                                                          TableInfo.Interaction.TableInformationKey)),
                                                                     null);

            // Each custom field row maps to its visibility flag, keyed by the row object itself;
            // the reference also carries the view privilege for interaction custom fields, the
            // service's authorization and its current language.
            var customFieldValueInfo =
                new CustomFieldValueQueryReference(TableInfo.Interaction,
                                                   Fields.InteractionKey,
                                                   customFieldTable.AsEnumerable().ToDictionary(r => r,
                                                                                                isVisibleCustomField),
                                                   Privileges.CSP_Data_Interact_CustFields_View,
                                                   dataService.Authorization,
                                                   dataService.LanguageProvider.Language);
            return customFieldValueInfo;
        }

        /// <summary>
        /// Returns interactions linked to the given client through its contacts, with the same
        /// recent-only, limit, sort and custom field handling as GetInteractions.
        /// </summary>
        public Tuple<DataSet, CustomFieldValueQueryReference> GetClientInteractions(int clientKey, bool recentOnly, int resultLimit,
                                                                    IEnumerable<SortElement> sortElements,
                                                                    IEnumerable<int> visibleCustomFieldKeys)
        {
            // Stays null unless recentOnly is set, and is passed to Restrict either way.
            Expression filterExpression = null;
            if (recentOnly)
            {
                filterExpression = InteractionView.GetInteractionFilterExpression(
                    Fields.EntryDateUtc.Name);
            }

            IDataService dataService = _dataService.Clone();
            // Same Custom_Field lookup and visibility rule as GetCustomFieldInfo, written inline.
            DataTable customFieldTable = dataService.QueryTable("Custom_Field",
                                                                     Entities.CustomField.Restrict(
                                                                         (Fields.TableInformationKey ==
                                                                          TableInfo.Interaction.TableInformationKey)),
                                                                     null);

            var customFieldValueInfo =
                new CustomFieldValueQueryReference(TableInfo.Interaction,
                                                   Fields.InteractionKey,
                                                   customFieldTable.AsEnumerable().ToDictionary(r => r,
                                                                                                r => visibleCustomFieldKeys.Contains(r.Field<int>(CustomFieldEntity.CustomFieldKey))),
                                                   Privileges.CSP_Data_Interact_CustFields_View,
                                                   dataService.Authorization,
                                                   dataService.LanguageProvider.Language);

            // The subquery keeps interaction keys whose interaction-contact row has the client's
            // ContactKey and an association key whose InteractionAssociation row has
            // AssociateWithObject true; only those interactions pass.
            var mediatorExpression =
                BaseExpression
                    .LeftJoinCustomFieldValues(customFieldValueInfo,
                                               Fields.InteractionKey)
                    .Restrict(filterExpression)
                    .Restrict(Fields.InteractionKey.In(
                            Entities.InteractionContact
                            .Join(Entities.Client.Restrict(Fields.ClientKey == clientKey)
                                    .DropAllBut(Fields.ContactKey),
                                  Fields.ContactKey)
                            .Join(Entities.InteractionAssociation.Restrict(Fields.AssociateWithObject == true)
                                .DropAllBut(Fields.InteractionAssociationKey),
                                  Fields.InteractionAssociationKey)
                            .DropAllBut(Fields.InteractionKey)
                ));

            // Named "Interaction" like the other queries, so the same binding code serves every
            // result.
            var dataSet =
                dataService.QueryTables(
                    new[]
                    {
                        new TableQuery("Interaction", mediatorExpression.Limit(resultLimit, sortElements.ToOrderingListElements()))
                    });


            return Tuple.Create(dataSet, customFieldValueInfo);
        }

        /// <summary>
        /// Returns interactions where the given contact is recorded with the Of or Contact
        /// association, without going through the client entity.
        /// </summary>
        public Tuple<DataSet, CustomFieldValueQueryReference> GetContactInteractions(int contactKey, bool recentOnly, int resultLimit,
                                                                     IEnumerable<SortElement> sortElements,
                                                                     IEnumerable<int> visibleCustomFieldKeys)
        {
            Expression filterExpression = null;
            if (recentOnly)
            {
                filterExpression = InteractionView.GetInteractionFilterExpression(
                    Fields.EntryDateUtc.Name);
            }

            IDataService dataService = _dataService.Clone();

            DataTable customFieldTable = dataService.QueryTable("Custom_Field",
                                                                     Entities.CustomField.Restrict(
                                                                        (Fields.TableInformationKey ==
                                                                         TableInfo.Interaction.TableInformationKey)),
                                                                     null);

            var interactionCustomFieldValueInfo =
                new CustomFieldValueQueryReference(TableInfo.Interaction,
                                                   Fields.InteractionKey,
                                                   customFieldTable.AsEnumerable().ToDictionary(r => r,
                                                                                                r => visibleCustomFieldKeys.Contains(r.Field<int>(CustomFieldEntity.CustomFieldKey))),
                                                   Privileges.CSP_Data_Interact_CustFields_View,
                                                   dataService.Authorization,
                                                   dataService.LanguageProvider.Language);

            // Unlike the client query, the association is matched directly against
            // InteractionAssociation.Of and InteractionAssociation.Contact, with no
            // AssociateWithObject lookup.
            var mediatorExpression =
                BaseExpression
                    .LeftJoinCustomFieldValues(interactionCustomFieldValueInfo, Fields.InteractionKey)
                    .Restrict(filterExpression)
                    .Restrict(Fields.InteractionKey.In(
                            Entities.InteractionContact
                                .Restrict(Fields.ContactKey == contactKey
                                          &
                                          Fields.InteractionAssociationKey.In(
                                              InteractionAssociation.Of,
                                              InteractionAssociation.Contact))
                                .DropAllBut(Fields.InteractionKey)
                ));

            var dataSet =
                dataService.QueryTables(
                    new[]
                    {
                        new TableQuery("Interaction", mediatorExpression.Limit(resultLimit, sortElements.ToOrderingListElements()))
                    });

            return Tuple.Create(dataSet, interactionCustomFieldValueInfo);
        }

        /// <summary>
        /// Runs a query with the full interaction shape but no rows, for binding the grid before
        /// any real search; a new query runs on every read of this property.
        /// </summary>
        public Tuple<DataSet, CustomFieldValueQueryReference> EmptyDataSource
        {
            get
            {
                var dataService = _dataService.Clone();
                // Every custom field is flagged not visible, since nothing has been chosen for
                // display yet.
                var customFieldValueInfo = GetCustomFieldInfo(dataService, r => false);

                // Restrict(false) excludes every row, so no Limit or sort is applied.
                var mediatorExpression =
                    BaseExpression
                        .LeftJoinCustomFieldValues(customFieldValueInfo,
                                                   Fields.InteractionKey)
                        .Restrict(false);

                var dataSet = dataService.QueryTables(
                    new[]
                        {
                            new TableQuery("Interaction", mediatorExpression)
                        });
                return Tuple.Create(dataSet, customFieldValueInfo);
            }
        }

        /// <summary>
        /// Expression-bodied, so each access builds a new expression; the subtype entity is cut
        /// down to its key and Description before the join on InteractionSubtypeKey.
        /// </summary>
        private static Expression BaseExpression =>
            Entities.Interaction
                .Join(Entities.InteractionSubtype.DropAllBut(
                    Fields.InteractionSubtypeKey,
                    Fields.Description),
                      Fields.InteractionSubtypeKey);
    }
}
