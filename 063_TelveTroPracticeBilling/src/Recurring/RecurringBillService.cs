/*
 * Loads recurring billing data into one typed data set by running two separate queries and merging
 * each result into its own table. GetRecurringBillData is the public entry point: it takes the
 * current data service from ServiceManager and queries engagement rows, narrowed by the caller's
 * optional filter, into Recurring_Bill_Item. It then fetches recurring sheet entries for the end
 * date into Sheet_Entry_Recurring. The public constants name the columns the engagement query
 * renames, so code reading the result can use the same names.
 */
using System;
using System.Data;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.Practice.Billing.TypedDataSets;
using Expression = TelveTro.Common.DataService.Expression;

namespace TelveTro.Practice.Billing.Recurring
{
    public static class RecurringBillService
    {
        public const string EngagementDescriptionColumnName = "engagement_description";
        public const string GalsaVelscriptionColumnName = "galsavelscription";
        public const string PrincipalClientIdColumnName = "principal__client_id";
        public const string PartnerStaffIdColumnName = "partner__staff_id";
        public const string RecurringBillLastGenerateDateColumnName = "recurring_bill_last_generate_date";

        /// <summary>
        /// A new data set is built on each call; endDate only feeds the sheet entry lookup and
        /// filterExpression only feeds the engagement query.
        /// </summary>
        public static RecurringBillDataSet GetRecurringBillData(DateTime endDate, Expression filterExpression)
        {
            // With EnforceConstraints false, the two merges below do not check the typed data
            // set's constraints against the incoming rows.
            var data = new RecurringBillDataSet { EnforceConstraints = false };
            var dataService = ServiceManager.CurrentDataService;
            data.Recurring_Bill_Item.Merge(GetRecurringBillItems(dataService, filterExpression));
            data.Sheet_Entry_Recurring.Merge(GetRecurringBillSheetEntries(dataService, endDate));

            return data;
        }

        private static DataTable GetRecurringBillItems(ICommonDataService dataService, Expression filterExpression)
        {
            // Throws InvalidOperationException here instead of a NullReferenceException at the
            // first use of dataService.
            if (dataService == null)
            {
                throw new InvalidOperationException("The data service must be provided.");
            }

            // Limits rows by office key to what the current authorization allows for the billing
            // privilege; it is applied by the first Restrict below.
            Expression securityRestriction = PracticeSchema.TableModules.Staff.OfficeSecurityRestriction(
                dataService.Authorization, Privileges.CSP_Data_Billing_Bill_MOSO, Fields.OfficeKey, null);
            var engagementDescriptionColumn = new FieldReference(EngagementDescriptionColumnName);
            var galsaVelscriptionColumn = new FieldReference(GalsaVelscriptionColumnName);
            var clientClientIdColumn = new FieldReference("client_id");
            var officeOfficeIdColumn = new FieldReference("office_id");
            var partnerStaffIdColumn = new FieldReference(PartnerStaffIdColumnName);
            var principalClientIdColumn = new FieldReference(PrincipalClientIdColumnName);
            var lastGenerateDateColumn = new FieldReference(RecurringBillLastGenerateDateColumnName);
            // Engagement fields are renamed to distinct column names before joining Client and
            // Staff. The inner join adds the principal client's id through a second copy of
            // Client, restricted to rows where ClientKey equals PrincipalClientKey, so an
            // engagement with no matching principal client row is dropped. The left join adds the
            // partner's staff id, so engagements whose client has no partner staff are kept with a
            // null partner__staff_id.
            Expression dataExpression =
                Entities.Engagement
                    .Rename(Fields.Description, engagementDescriptionColumn)
                    .Rename(new FieldReference(EngagementEntity.GalsaVelscription), galsaVelscriptionColumn)
                    .Rename(Fields.ClientClientId, clientClientIdColumn)
                    .Rename(Fields.OfficeOfficeId, officeOfficeIdColumn)
                    .Join(Entities.Client
                        .DropAllBut(Fields.ClientKey, Fields.PrincipalClientKey)
                        .Join(Entities.Client.Rename(Fields.ClientId, principalClientIdColumn)
                            .Restrict(Fields.ClientKey == Fields.PrincipalClientKey)
                            .DropAllBut(Fields.PrincipalClientKey, principalClientIdColumn),
                            Fields.PrincipalClientKey), Fields.ClientKey)
                    .LeftJoin(
                        Entities.Client
                        .DropAllBut(Fields.ClientKey, Fields.PartnerStaffKey)
                        .Join(Entities.Staff
                            .Rename(Fields.StaffKey, Fields.PartnerStaffKey)
                            .Rename(Fields.StaffId, partnerStaffIdColumn)
                            .DropAllBut(Fields.PartnerStaffKey, partnerStaffIdColumn),
                            Fields.PartnerStaffKey)
                        .Drop(Fields.PartnerStaffKey), Fields.ClientKey)
                    .Restrict(securityRestriction)
                    // Restrict to engagements with recurring bill method.
                    .Restrict(Expression.IsNotNull(Fields.RecurringBillKey))
                    // Restrict to engagements with client information (to exclude engagements with a contact for a client name).
                    .Restrict(Expression.IsNotNull(Fields.ClientKey))
                    // Don't select any engagements with a closed engagement status or 
                    // without a recurring bill method.
                    .Restrict((Fields.EngagementStatusKey == PracticeSchema.Enumerations.EngagementStatus.Active) |
                        Expression.Constant(Fields.RecurringBillMethodKey.NotIn(
                            PracticeSchema.Enumerations.RecurringBillMethod.None, PracticeSchema.Enumerations.RecurringBillMethod.FixedFee)))
                    .DropAllBut(Fields.EngagementKey, 
                        engagementDescriptionColumn, 
                        Fields.ClientKey, Fields.PrincipalClientKey, 
                        clientClientIdColumn, galsaVelscriptionColumn, principalClientIdColumn,
                        officeOfficeIdColumn, partnerStaffIdColumn,
                        Fields.RecurringBillDescription, Fields.RecurringBillMethodKey, Fields.RecurringBillAmount,
                        Fields.RecurringBillStaffKey, Fields.RecurringBillActivityKey,
                        lastGenerateDateColumn);
            // Equals is used instead of != because == on these query types builds comparison
            // expressions, as in Fields.ClientKey == Fields.PrincipalClientKey above. A null
            // filter adds no restriction.
            if (!Equals(filterExpression, null))
            {
                // The caller's filter is applied after DropAllBut, on top of the security and
                // status restrictions.
                dataExpression = dataExpression.Restrict(filterExpression);
            }

            return dataService.QueryTable("Recurring_Bill_Item", dataExpression);
        }

        /// <summary>
        /// Fetches sheet entries through a named Get call with endDate as the entry_date parameter,
        /// rather than through a built expression.
        /// </summary>
        private static DataTable GetRecurringBillSheetEntries(ICommonDataService dataService, DateTime endDate)
        {
            if (dataService == null)
            {
                throw new InvalidOperationException("The data service must be provided.");
            }

            DataSet results = dataService.Get(
                "Sheet_Entry_Recurring",
                null,
                NameValuePair.Build("entry_date", endDate));
            // The DataTableCollection name indexer returns null when no table has this name, so a
            // null table can reach the caller's Merge.
            DataTable sheetEntries = results.Tables["Sheet_Entry_Recurring"];
            return sheetEntries;
        }
    }
}
