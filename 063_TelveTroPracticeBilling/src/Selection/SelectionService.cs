/*
 * Builds the query expressions behind a billing selection grid and turns the rows a user picks
 * into invoice records. CreateSelectionQuery takes a view for the billing method, limits it by the
 * user's office billing privilege and joins in principal client data. It then adds the open WIP
 * totals, summed from the open value cache up to an end date. CreateSelectionRestriction narrows
 * that query by WIP sign and by the user's filter or search; for the project method, client-level
 * criteria apply to client_KEY and the rest to project_KEY. CreateInvoiceInfos checks each
 * selected row against sheet entries and groups the rows into one invoice per principal client.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Log;
using TelveTro.Common.DataService;
using TelveTro.Common.TypedDataSets;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;
using static TelveTro.PracticeSchema.Entities;
using static TelveTro.PracticeSchema.Fields;
using static TelveTro.Common.DataService.Expression;
using Expression = TelveTro.Common.DataService.Expression;
using FilterRow = TelveTro.Common.TypedDataSets.FilterConfigurationDataSet.FilterRow;
using BillingMethod = TelveTro.PracticeSchema.Enumerations.BillingMethod;
using Staff = TelveTro.PracticeSchema.TableModules.Staff;

namespace TelveTro.Practice.Billing.Selection
{
    /// <summary>
    /// Stateless helpers; every method rebuilds its expressions from the arguments, so calls can be
    /// made in any order.
    /// </summary>
    public static class SelectionService
    {
        /// <summary>
        /// Column that holds the summed open WIP, both in the summary expression and in the
        /// selection rows.
        /// </summary>
        private static readonly FieldReference _wipAmount = new FieldReference("wip_amount");
        /// <summary>
        /// Project key with nulls replaced by the negated client key, so every project-method row
        /// has a usable key; see GetNonNullProjectKeyExpression.
        /// </summary>
        private static readonly FieldReference _nonNullProjectKey = new FieldReference("non_null_project_KEY");
        /// <summary>
        /// Nullable project key column, used as a join and filter key for the project method.
        /// </summary>
        private static readonly FieldReference _projectKey = new FieldReference("project_KEY");

        /// <summary>
        /// Column names shared between the query built here and the DataRows read back in
        /// CreateInvoiceInfos; renaming one requires changing both sides.
        /// </summary>
        public const string SelectedColumnName = "selected";
        public const string PrincipalClientIdColumnName = "principal__client_id";
        public const string PrincipalGalsaVelscriptionColumnName = "principal__galsavelscription";
        public const string SecondaryKeyColumnName = "secondary_KEY";
        public const string SecondaryDescriptionColumnName = "secondary_description";
        public const string WipAmountColumnName = "wip_amount";
        public const string HasChildrenColumnName = "has_children";

        /// <summary>
        /// Returns the unrestricted selection query for a method, with wip_amount summed up to
        /// endDate and a selected column. The WIP flags decide only the join type here; the sign
        /// test itself is applied by CreateSelectionRestriction.
        /// </summary>
        public static Expression CreateSelectionQuery(ICommonDataService dataService, BillingMethod method, DateTime endDate, bool positiveWip, bool negativeWip)
        {
            Expression tableExpression = GetTableExpression(dataService, method);

            var summarizedWipExpression = GetSummarizedWipExpression(dataService, method, endDate);

            FieldReference[] joinFields;
            // Project rows are matched on client plus the coalesced project key rather than the
            // raw project key, so project-less WIP still has a concrete value to match the view's
            // non_null_project_KEY.
            if (method == BillingMethod.Project)
            {
                joinFields = new[] {ClientKey, _nonNullProjectKey};

                // project_KEY is dropped after the coalesced key is added so that the summary
                // shares only the join columns with the table expression.
                summarizedWipExpression = summarizedWipExpression
                    .Extend(_nonNullProjectKey, GetNonNullProjectKeyExpression())
                    .Drop(_projectKey);
            }
            else
            {
                joinFields = GetJoinFields(method).ToArray();
            }

            // When a WIP sign is requested, an inner join drops rows with no open WIP summary.
            // Otherwise a left join keeps them and their missing wip_amount becomes 0, so such
            // rows show zero instead of null.
            if (positiveWip || negativeWip)
                tableExpression = tableExpression.Join(summarizedWipExpression, joinFields);
            else
                tableExpression = tableExpression
                    .LeftJoin(summarizedWipExpression, joinFields)
                    .Redefine(_wipAmount, Coalesce(_wipAmount, 0));

            // Every row starts unselected; the grid is expected to toggle this column.
            tableExpression = tableExpression.Extend(new FieldReference(SelectedColumnName), false);

            return tableExpression;
        }

        /// <summary>
        /// Builds the WHERE-style restriction for the selection query: WIP greater than 0 and/or
        /// less than 0 (combined with OR when both are requested), ANDed with the method's filter
        /// or search restriction.
        /// </summary>
        public static Expression CreateSelectionRestriction(ICommonDataService dataService, BillingMethod method,
            bool positiveWip, bool negativeWip, ApplyFilterEventArgs applyFilterEventArgs)
        {
            Expression selectionRestriction = null;
            Expression positiveWipExpression = null;
            Expression negativeWipExpression = null;

            if (positiveWip)
                positiveWipExpression = _wipAmount > 0;

            if (negativeWip)
                negativeWipExpression = _wipAmount < 0;

            selectionRestriction &= (positiveWipExpression | negativeWipExpression) &
                                    GetFilterExpression(dataService, method, applyFilterEventArgs);

            return selectionRestriction;
        }

        /// <summary>
        /// Names the column(s) that identify a selection row for each method; for projects it is
        /// the coalesced key, so a client's project-less row has its own key.
        /// </summary>
        public static string[] GetSelectionKeys(BillingMethod method)
        {
            switch (method)
            {
                case BillingMethod.Client:
                    return new[] {"client_KEY"};
                case BillingMethod.Engagement:
                    return new[] {"engagement_KEY"};
                case BillingMethod.Project:
                    return new[] {_nonNullProjectKey.Name};
                default:
                    throw new ArgumentException("The billing method is invalid.", nameof (method));
            }
        }

        /// <summary>
        /// Groups the selected rows by principal client key. The first valid row for a principal
        /// creates a new, editable InvoiceInfo, and results keep that first-seen order. Each valid
        /// row adds its own ClientBillingInfo to the principal's invoice. Rows without a parent are
        /// logged and skipped. Rows that fail validation are skipped and recorded in clientErrors.
        /// </summary>
        public static IEnumerable<Practice.Billing.Models.InvoiceInfo> CreateInvoiceInfos(IDataService dataService,
            IEnumerable<DataRow> selections, BillingMethod billingMethod, RowValidationMethod rowValidationMethod,
            Dictionary<string, bool> clientErrors)
        {
            // Looks up the invoice already started for a principal client, so that later rows of
            // the same principal join it.
            var lookupMap = new Dictionary<int, Models.InvoiceInfo>();
            var results = new List<Models.InvoiceInfo>();

            foreach (var selection in selections)
            {
                var principalClientKey = (int) selection["principal__client_KEY"];
                var clientKey = (int) selection["client_KEY"];
                var clientId = selection.Field<string>("client__client_id");
                var galsaVelscription = selection.Field<string>("client__description");
                var secondaryKey = (int) selection[SecondaryKeyColumnName];
                var wipAmount = (decimal) selection[WipAmountColumnName];

                // The parent row carries the principal client's id and description columns; the
                // rows are expected to sit in a DataSet with a relation named ParentRelation.
                var parent = selection.GetParentRow("ParentRelation");

                if (parent == null)
                {
                    Logger.Error("SelectionService.CreateInvoiceInfos had entry without a parent.");
                    continue;
                }

                var principalClientId = parent.Field<string>(PrincipalClientIdColumnName);
                var principalGalsaVelscription = parent.Field<string>(PrincipalGalsaVelscriptionColumnName);

                // Validation runs only after a parent was found, so rows without a parent never
                // reach the database checks or clientErrors.
                if (!ValidateSelection(dataService, selection, billingMethod, rowValidationMethod, clientErrors))
                    continue;

                Models.InvoiceInfo invoiceInfo;

                if (lookupMap.ContainsKey(principalClientKey))
                {
                    invoiceInfo = lookupMap[principalClientKey];
                }
                else
                {
                    invoiceInfo = new Models.InvoiceInfo
                    {
                        PrincipalClientKey = principalClientKey,
                        IsNew = true,
                        InvoiceEditability = InvoiceEditability.Editable
                    };
                    lookupMap[principalClientKey] = invoiceInfo;
                    results.Add(invoiceInfo);
                }

                // These are rewritten for every row of the principal; all of that principal's rows
                // come from the same parent columns.
                invoiceInfo.PrincipalId = principalClientId;
                invoiceInfo.PrincipalSort = principalGalsaVelscription;

                var clientBillingInfo = new Models.ClientBillingInfo
                {
                    ClientKey = clientKey,
                    ClientId = clientId,
                    GalsaVelscription = galsaVelscription
                };

                // The secondary key means different things per method: engagement key, real
                // project key, or (for the client method) the client key. Only the first two are
                // stored as keys.
                if (billingMethod == BillingMethod.Engagement)
                {
                    clientBillingInfo.EngagementKeys.Add(secondaryKey);
                    clientBillingInfo.EngagementWIPAmounts[secondaryKey] = wipAmount;
                }
                else
                {
                    if (billingMethod == BillingMethod.Project)
                    {
                        // A non-positive key comes from the coalesce to the negated client key.
                        // For example, client 57 with no project gives -57, and its WIP is stored
                        // as the null-project amount.
                        if (secondaryKey > 0)
                        {
                            clientBillingInfo.ProjectKeys.Add(secondaryKey);
                            clientBillingInfo.ProjectWIPAmounts[secondaryKey] = wipAmount;
                        }
                        else
                        {
                            clientBillingInfo.NullProjectKeyExists = true;
                            clientBillingInfo.NullProjectWIPAmount = wipAmount;
                        }
                    }
                    else
                    {
                        clientBillingInfo.ClientWIPAmount = wipAmount;
                    }
                }

                invoiceInfo.ClientBillingInfos.Add(clientBillingInfo);
            }

            return results;
        }

        /// <summary>
        /// Used by automatic billing. Tests whether any sheet entry dated before the day after the
        /// default invoice date exists for the selection, whatever its amount. No office
        /// restriction is applied here.
        /// </summary>
        private static bool CanBill(IDataService dataService, int clientKey, int secondaryKey, BillingMethod withMethod)
        {
            var projectKeyReference = new FieldReference("project_KEY");
            var sheetEntries = Entities.SheetEntry
                .Restrict(EntryDate < Models.InvoiceModel.InvoiceDateDefault.AddDays(1))
                .DropAllBut(SheetEntryKey, ClientKey, EngagementKey, projectKeyReference);

            // For the client method a principal client covers itself and every client whose
            // principal is that client. The other methods match only the exact client.
            if (withMethod == BillingMethod.Client)
                sheetEntries = sheetEntries
                    .Restrict(ClientKey.In(Entities.Client
                        .DropAllBut(ClientKey, PrincipalClientKey)
                        .Restrict(PrincipalClientKey == clientKey | ClientKey == clientKey)
                        .Drop(PrincipalClientKey)));
            else
                sheetEntries = sheetEntries.Restrict(ClientKey == clientKey);

            switch (withMethod)
            {
                case BillingMethod.Engagement:
                    sheetEntries = sheetEntries.Restrict(EngagementKey == secondaryKey);
                    break;
                case BillingMethod.Project:
                    // A real project key matches that project; a non-positive key (the coalesced
                    // null-project case) matches the client's entries with no project.
                    sheetEntries = secondaryKey > 0
                        ? sheetEntries.Restrict(projectKeyReference == secondaryKey)
                        : sheetEntries.Restrict(IsNull(projectKeyReference));
                    break;
            }

            return dataService.Exists(sheetEntries);
        }

        /// <summary>
        /// Used by quick billing. Tests whether the client has any office-permitted sheet entry
        /// before the day after the default invoice date with a non-zero open amount in the value
        /// cache. Only the engagement method narrows further; the client and project methods check
        /// all of the client's entries.
        /// </summary>
        private static bool CanQuickBill(IDataService dataService, int clientKey, int secondaryKey,
            BillingMethod withMethod)
        {
            Expression officeRestriction = Staff.OfficeSecurityRestriction(dataService,
                Privileges.CSP_Data_Billing_Bill_MOSO, OfficeKey,
                restriction =>
                    EngagementKey.In(Entities.Engagement.Restrict(restriction).DropAllBut(EngagementKey)));

            Expression entryIDExpr = Entities.SheetEntry
                .Restrict(officeRestriction)
                .Restrict(ClientKey == clientKey &
                          EntryDate < Models.InvoiceModel.InvoiceDateDefault.AddDays(1))
                .DropAllBut(SheetEntryKey, EngagementKey);

            if (withMethod == BillingMethod.Engagement)
                entryIDExpr = entryIDExpr.Restrict(EngagementKey == secondaryKey);

            var cacheTable = new TableReference("Sheet_Entry_Open_Value_Cache");
            var billable_amountFieldName = new FieldReference("billable_live_open_amount");
            // The inner join with the cache drops entries with no cache row, and the != 0 test
            // ignores entries whose open amount is already zero.
            entryIDExpr = entryIDExpr
                .Join(cacheTable
                        .Rename(billable_amountFieldName, _wipAmount)
                        .DropAllBut(SheetEntryKey, _wipAmount),
                    new FieldReference[] {SheetEntryKey})
                .Restrict(_wipAmount != 0);

            return dataService.Exists(entryIDExpr);
        }

        /// <summary>
        /// Returns false and records an error when the chosen check finds nothing billable. Any
        /// other validation method passes without a database check.
        /// </summary>
        private static bool ValidateSelection(IDataService dataService, DataRow selection,
            BillingMethod billingMethod, RowValidationMethod validationMethod,
            IDictionary<string, bool> clientErrors)
        {
            var clientKey = (int) selection["client_KEY"];
            var clientId = selection.Field<string>("client__client_id");
            var secondaryKey = (int) selection[SecondaryKeyColumnName];
            var secondaryDescription = selection.Field<string>(SecondaryDescriptionColumnName);

            switch (validationMethod)
            {
                case RowValidationMethod.QuickBill:
                    if (!CanQuickBill(dataService, clientKey, secondaryKey, billingMethod))
                    {
                        AddClientError(clientErrors, billingMethod, clientId, secondaryDescription);
                        return false;
                    }

                    break;
                case RowValidationMethod.AutomaticBill:
                    if (!CanBill(dataService, clientKey, secondaryKey, billingMethod))
                    {
                        AddClientError(clientErrors, billingMethod, clientId, secondaryDescription);
                        return false;
                    }

                    break;
            }

            return true;
        }

        /// <summary>
        /// Records a failed row in clientErrors with value false. The key is the client id for the
        /// client method, and otherwise the formatted pair of client id and secondary description.
        /// Repeats of the same key overwrite one entry.
        /// </summary>
        private static void AddClientError(IDictionary<string, bool> clientErrors, BillingMethod billByMethod,
            string clientId, string secondaryDescription)
        {
            if (billByMethod == BillingMethod.Client)
                clientErrors[clientId] = false;
            else
                clientErrors[
                    StringFormatter.Format(BillingStrings.IntegratedInvoices_DuplicateIDSortPair,
                        clientId, secondaryDescription)] = false;
        }
        
        
        /// <summary>
        /// Picks the selection view for the method and adds uniform secondary_KEY and
        /// secondary_description columns so later code can read any method the same way. It then
        /// applies the office billing privilege, joins principal client columns and adds
        /// has_children.
        /// </summary>
        private static Expression GetTableExpression(ICommonDataService dataService, BillingMethod method)
        {
            var clientSortable = new FieldReference(ClientId.Name + "_sortable");
            var secondaryKeyColumnReference = new FieldReference(SecondaryKeyColumnName);
            var secondaryDescriptionColumnName = new FieldReference(SecondaryDescriptionColumnName);

            Expression tableExpression;
            switch (method)
            {
                case BillingMethod.Client:
                    // Client rows are visible when the client has at least one engagement in an
                    // office the user may bill.
                    var clientRestriction = Staff.OfficeSecurityRestriction(dataService,
                        Privileges.CSP_Data_Billing_Bill_MOSO, OfficeKey,
                        officeRestriction => 
                            ClientKey.In(Entities.Engagement.Restrict(officeRestriction).DropAllBut(ClientKey)));

                    tableExpression = BillingSelectionByClientView
                        .Extend(secondaryKeyColumnReference, new Expression(ClientKey))
                        .Extend(secondaryDescriptionColumnName, new Expression(GalsaVelscription))
                        .Restrict(clientRestriction);
                    break;
                case BillingMethod.Engagement:
                    var engagementRestriction = Staff.OfficeSecurityRestriction(dataService,
                        Privileges.CSP_Data_Billing_Bill_MOSO, OfficeKey,
                        officeRestriction => 
                            EngagementKey.In(Entities.Engagement.Restrict(officeRestriction).DropAllBut(EngagementKey)));

                    // Rows with a null engagement key are removed, so every engagement-method row
                    // has a real secondary key for CreateInvoiceInfos to cast.
                    tableExpression = BillingSelectionByEngagementView
                        .Extend(secondaryKeyColumnReference, EngagementKey)
                        .Extend(secondaryDescriptionColumnName, new FieldReference("engagement__description"))
                        .Restrict(engagementRestriction)
                        .Restrict(IsNotNull(EngagementKey));
                    break;
                case BillingMethod.Project:
                    // Rows with a project need that project's engagement in a permitted office.
                    // Rows without a project need the client to have any engagement in a permitted
                    // office.
                    var projectRestriction = Staff.OfficeSecurityRestriction(dataService, 
                        Privileges.CSP_Data_Billing_Bill_MOSO, OfficeKey,
                        officeRestriction =>
                            ((ProjectProjectKey.IsNotNull() & ProjectProjectKey.In(
                                 Entities.Project
                                     .Restrict(EngagementKey.In(
                                         Entities.Engagement.Restrict(officeRestriction)
                                             .DropAllBut(EngagementKey)))
                                     .DropAllBut(ProjectKey)))
                             | (ProjectProjectKey.IsNull() & ClientKey.In(
                                 Entities.Engagement.Restrict(officeRestriction)
                                     .DropAllBut(ClientKey))))
                    );

                    // The coalesced key doubles as the secondary key, and the description is left
                    // empty for projects.
                    tableExpression = BillingSelectionByProjectView
                        .Extend(_projectKey, new FieldReference("project__project_KEY"))
                        .Extend(_nonNullProjectKey, GetNonNullProjectKeyExpression())
                        .Extend(secondaryKeyColumnReference, _nonNullProjectKey)
                        .Extend(secondaryDescriptionColumnName, new Expression((object) String.Empty))
                        .Restrict(projectRestriction);
                    break;
                default:
                    throw new ArgumentException("The billing method is invalid.", nameof (method));
            }

            // Join in Principal Client information
            var clientTable = Entities.Client
                .DropAllBut(ClientKey, PrincipalClientKey, ClientId, clientSortable, Description)
                .Restrict(ClientKey == PrincipalClientKey)
                .Drop(ClientKey)
                .Rename(ClientId, new FieldReference(PrincipalClientIdColumnName))
                .Rename(clientSortable, new FieldReference("principal__client_id_sortable"))
                .Rename(Description, new FieldReference(PrincipalGalsaVelscriptionColumnName));
            // The client table keeps only principal rows (client key equals principal key) and
            // drops client_KEY, so the join shares only principal__client_KEY with the view and
            // leaves the view's own client columns intact.
            tableExpression = tableExpression.Join(clientTable, PrincipalClientKey);

            var hasChildrenColumnName = new FieldReference(HasChildrenColumnName);
            // True when at least one other client names this row's client as its principal; a
            // client pointing at itself does not count.
            tableExpression = tableExpression.Extend(hasChildrenColumnName, IfThenElse(
                Expression.Exists(Entities.Client.DropAllBut(ClientKey, PrincipalClientKey).Prefix("", "child__")
                    .Restrict(new FieldReference("child__principal__client_KEY") == ClientKey &
                              new FieldReference("child__client_KEY") != ClientKey)), true, false));

            return tableExpression;
        }

        /// <summary>
        /// Replaces a null project key with the negated client key, e.g. client 57 without a
        /// project gives -57. This keeps these keys apart from real project keys when the secondary
        /// key is tested for &gt; 0.
        /// </summary>
        private static Expression GetNonNullProjectKeyExpression()
        {
            return Coalesce(_projectKey, -1*ClientKey);
        }

        /// <summary>
        /// Client and engagement use the shared search filter builder on their own key. Project
        /// needs its own builder because its criteria can target either the client or the project.
        /// </summary>
        private static Expression GetFilterExpression(ICommonDataService dataService, BillingMethod method, [NotNull] ApplyFilterEventArgs applyFilterEventArgs)
        {
            switch (method)
            {
                case BillingMethod.Client:
                    return FilterTools.BuildSearchFilterRestriction(dataService, ClientKey, applyFilterEventArgs);
                case BillingMethod.Engagement:
                    return FilterTools.BuildSearchFilterRestriction(dataService, EngagementKey, applyFilterEventArgs);
                case BillingMethod.Project:
                    return BuildProjectClientRestriction(dataService, applyFilterEventArgs);
                default:
                    throw new ArgumentException("The billing method is invalid.", nameof (method));
            }
        }

        /// <summary>
        /// Returns null when no filter arguments are given. The filter dataset is merged into a
        /// fresh copy first, because both helpers below rewrite filter rows and add a row, and the
        /// caller's dataset must stay unchanged.
        /// </summary>
        private static Expression BuildProjectClientRestriction(ICommonDataService dataService, ApplyFilterEventArgs applyFilterEventArgs)
        {
            if (applyFilterEventArgs == null)
                return null;

            var filterConfigurationDataSetCopy =
                new FilterConfigurationDataSet();
            filterConfigurationDataSetCopy.Merge(applyFilterEventArgs.FilterDataSet);

            Expression filterRestriction = GetFilterRestriction(dataService, filterConfigurationDataSetCopy,
                applyFilterEventArgs);
            Expression searchRestriction = GetSearchRestriction(dataService, filterConfigurationDataSetCopy,
                applyFilterEventArgs);

            // The saved filter and the free-text search must both hold.
            return filterRestriction & searchRestriction;
        }

        /// <summary>
        /// Finds the active filter in the copied dataset. A filter whose description differs from
        /// the fixed marker string is used whole. For the marker filter, only lines with a base
        /// type count, and some lines are retargeted at clients. The result is applied to
        /// client_KEY when the filter type ends as 4 and to project_KEY otherwise.
        /// </summary>
        private static Expression GetFilterRestriction(ICommonDataService dataService,
            FilterConfigurationDataSet dataCopy, ApplyFilterEventArgs applyFilterEventArgs)
        {
            var dataFilterRow = applyFilterEventArgs.FilterFilterRow != null
                ? dataCopy.Filter.FindByFilterID(applyFilterEventArgs.FilterFilterRow.FilterID)
                : null;

            var restrictionFound = false;

            if (dataFilterRow != null)
            {
                if (dataFilterRow.Description != "550DC4B4AF7A457a83C97AADDFD727")
                {
                    restrictionFound = true;
                }
                else
                {
                    foreach (var filterLineRow in dataFilterRow.GetFilterLineRowsByFilterFilterLine())
                    {
                        if (!filterLineRow.IsFilterBaseTypeIDNull())
                        {
                            var filterLineIsBase = filterLineRow.IsSubfilterFilterIDNull();

                            // A base line of type 126, or a subfilter line whose subfilter has
                            // type 4, turns the whole filter into type 4 and the line into base
                            // type 21. One such line is enough to switch the whole filter to
                            // client_KEY.
                            if ((filterLineIsBase && filterLineRow.FilterBaseTypeID == 126) ||
                                (!filterLineIsBase && filterLineRow.FilterRowByFilterFilterLineBySubfilterFilterID.FilterTypeID == 4))
                            {
                                dataFilterRow.FilterTypeID = 4;
                                filterLineRow.FilterBaseTypeID = 21;
                            }

                            restrictionFound = true;
                        }
                    }
                }
            }

            Expression filterRestriction;

            // With no active filter, or a marker filter with no typed lines, null is returned and
            // the filter is treated as absent.
            if (restrictionFound)
            {
                filterRestriction = dataService.FilterToExpression(dataFilterRow);
                if (dataFilterRow.FilterTypeID == 4)
                    filterRestriction = ClientKey.In(filterRestriction);
                else
                    filterRestriction = _projectKey.In(filterRestriction);
            }
            else
                filterRestriction = null;

            return filterRestriction;
        }

        /// <summary>
        /// Returns null for empty search text. Otherwise it builds one search keyed on project_KEY
        /// and one keyed on client_KEY and ORs them, so a row matches if either side matches.
        /// </summary>
        private static Expression GetSearchRestriction(ICommonDataService dataService,
            FilterConfigurationDataSet filterConfigurationDataSet, ApplyFilterEventArgs applyFilterEventArgs)
        {
            Expression searchRestriction;

            if (String.IsNullOrEmpty(applyFilterEventArgs.Search))
                searchRestriction = null;
            else
            {
                // split our fields into two categories. if any of the fields are from 
                // the principal table, those go to the clients and the rest go to the projects
                var projectAdditionalSearchFields = new List<DataColumnDescriptor>();
                var clientAdditionalSearchFields = new List<DataColumnDescriptor>();
                foreach (var dataColumnDescriptor in applyFilterEventArgs.SelectedAdditionalSearchFields)
                {
                    if (dataColumnDescriptor.ColumnName == "client__client_id"
                        || dataColumnDescriptor.ColumnName == "client__description"
                        || dataColumnDescriptor.ColumnName == PrincipalClientIdColumnName
                        || dataColumnDescriptor.ColumnName == PrincipalGalsaVelscriptionColumnName)
                    {
                        clientAdditionalSearchFields.Add(dataColumnDescriptor);
                    }
                    else
                    {
                        projectAdditionalSearchFields.Add(dataColumnDescriptor);
                    }
                }

                // A new type 4 filter row with a fresh GUID description is added to the copy, with
                // the same MatchAll, and lines of base type 126 are moved onto it as base type 21.
                // For example, a search with one 126 line and one other line becomes a client
                // filter with one line and a project filter with one line.
                FilterRow searchFilter = null;
                FilterRow clientSearchFilter = null;
                if (applyFilterEventArgs.SearchFilterRow != null)
                {
                    searchFilter = filterConfigurationDataSet.Filter.FindByFilterID(applyFilterEventArgs.SearchFilterRow.FilterID);
                    clientSearchFilter = filterConfigurationDataSet.Filter.NewFilterRow();
                    clientSearchFilter.Description = Guid.NewGuid().ToString("D", CultureInfo.InvariantCulture);
                    clientSearchFilter.FilterTypeID = 4;
                    clientSearchFilter.MatchAll = searchFilter.MatchAll;
                    filterConfigurationDataSet.Filter.AddFilterRow(clientSearchFilter);
                    //Set all filter lines that are my "client" filter lines to reference my new
                    // client filter.
                    foreach (var filterLineRow in searchFilter.GetFilterLineRowsByFilterFilterLine())
                    {
                        if (filterLineRow.FilterBaseTypeID == 126)
                        {
                            filterLineRow.FilterID = clientSearchFilter.FilterID;
                            filterLineRow.FilterBaseTypeID = 21;
                        }
                    }
                    // A filter left with no lines is dropped, so that side gets no filter row in
                    // the proxy arguments.
                    if (searchFilter.GetFilterLineRowsByFilterFilterLine().Length == 0)
                        searchFilter = null;
                    if (clientSearchFilter.GetFilterLineRowsByFilterFilterLine().Length == 0)
                        clientSearchFilter = null;
                }

                // get the expression for the projects and clients. if the filter row is null, id like to 
                // return a null expression but because its a chain restriction it comes
                // out as "true" if all subordinate ANDs are true. so in that case, pass null
                // as a shortcut
                var projectRestriction = GetSearchFilterExpression(dataService, applyFilterEventArgs,
                    filterConfigurationDataSet, searchFilter, projectAdditionalSearchFields, _projectKey);
                var clientRestriction = GetSearchFilterExpression(dataService, applyFilterEventArgs,
                    filterConfigurationDataSet, clientSearchFilter, clientAdditionalSearchFields, ClientKey);

                searchRestriction = projectRestriction | clientRestriction;
            }

            return searchRestriction;
        }

        /// <summary>
        /// Returns null when there are neither extra fields nor a filter for this side. Otherwise
        /// it builds fresh filter arguments from the copied dataset, the given filter, the original
        /// search text and option, and the given fields, and hands them to the shared builder keyed
        /// on tableKeyReference.
        /// </summary>
        private static Expression GetSearchFilterExpression(ICommonDataService dataService, 
            ApplyFilterEventArgs sourceFilterEventArgs, FilterConfigurationDataSet searchFilterDataSet, 
            FilterRow searchFilter, IEnumerable<DataColumnDescriptor> additionalSearchFields,
            FieldReference tableKeyReference)
        {
            if (additionalSearchFields.Any() || searchFilter != null)
            {
                // proxy the app args so we have a custom mode to operate, using a custom filter
                // and custom fields
                var applyFilterEventArgs = new ApplyFilterEventArgs(searchFilterDataSet, null, searchFilter,
                    sourceFilterEventArgs.Search, null, sourceFilterEventArgs.SearchOption, additionalSearchFields);

                return FilterTools.BuildSearchRestriction(dataService, tableKeyReference, applyFilterEventArgs);
            }

            return null;
        }
        
        /// <summary>
        /// Columns that WIP is grouped and joined on per method. An unknown method gives an empty
        /// list, which GetSummarizedWipExpression rejects.
        /// </summary>
        private static List<FieldReference> GetJoinFields(BillingMethod method)
        {
            var joinFields = new List<FieldReference>();
            if (method == BillingMethod.Client)
                joinFields.Add(ClientKey);
            else if (method == BillingMethod.Engagement)
                joinFields.Add(EngagementKey);
            else if (method == BillingMethod.Project)
            {
                joinFields.Add(ClientKey);
                joinFields.Add(_projectKey);
            }
            return joinFields;
        }

        /// <summary>
        /// Sums the cache's billable live open amount per join key into wip_amount for sheet
        /// entries dated before the day after endDate. For example, an end date of the 31st at
        /// midnight admits entries through the end of the 31st.
        /// </summary>
        private static Expression GetSummarizedWipExpression(ICommonDataService dataService, BillingMethod method, DateTime endDate)
        {
            var tableName = new TableReference("Sheet_Entry_Open_Value_Cache");
            var billable_amountFieldName = new FieldReference("billable_live_open_amount");
            var joinFields = GetJoinFields(method);
            // An empty list means the method is unknown; it is rejected here rather than
            // summarising with no grouping columns.
            if (joinFields.Count == 0)
                throw new InvalidOperationException("There must be at least one join field.");

            // Besides the grouping columns, the entry key is kept for the cache join and the entry
            // date for the date cut-off.
            var fieldList = new List<FieldReference>(joinFields){SheetEntryKey, EntryDate};
            
            Expression officeRestriction;
            // Client WIP counts only entries on engagements in offices the user may bill. Project
            // WIP lets entries with a project through and checks the engagement only for entries
            // without one. Engagement WIP applies no office restriction here.
            switch (method)
            {
                case BillingMethod.Client:
                    officeRestriction = Staff.OfficeSecurityRestriction(dataService,
                        Privileges.CSP_Data_Billing_Bill_MOSO, OfficeKey,
                        restriction =>
                            EngagementKey.In(Entities.Engagement.Restrict(restriction).DropAllBut(EngagementKey)));
                    break;
                case BillingMethod.Project:
                    officeRestriction = Staff.OfficeSecurityRestriction(dataService,
                        Privileges.CSP_Data_Billing_Bill_MOSO, OfficeKey,
                        restriction =>
                            ProjectKey.IsNotNull() | (ProjectKey.IsNull() & EngagementKey.In(
                                Entities.Engagement.Restrict(restriction).DropAllBut(EngagementKey))));
                    break;
                default:
                    officeRestriction = null;
                    break;
            }

            return tableName
                .Join(Entities.SheetEntry
                    .Restrict(officeRestriction)
                    .DropAllBut(fieldList.ToArray()),
                    SheetEntryKey)
                .Restrict(EntryDate < endDate.AddDays(1))
                .SummarizeBy(joinFields.ToArray(), _wipAmount.DefinedAs(Sum(billable_amountFieldName)));
        }
    }
}
