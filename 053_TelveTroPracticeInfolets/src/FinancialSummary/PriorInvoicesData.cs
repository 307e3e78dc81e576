/*
 * Builds and runs query expressions that list a client's posted invoices, and the billed sheet
 * entries of one invoice, returning each as a DataTable. Get has two ways to build invoice rows.
 * One reads totals straight from the invoice entity. The other rebuilds them by summing billing
 * decisions on the client's billing-activity sheet entries. Either way, Get then applies the
 * search filter, runs the query and adds a realization ratio per row. GetDetail joins one
 * invoice's billing decisions to entry, rate, activity, engagement, client, staff, project and
 * schedule details. Both add 0/1 link and custom field flags through
 * AddCustomFieldsAndLinksColumns, and DetailColumns names the detail result's columns.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.Common.Services;
using JetBrains.Annotations;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.TableModules;
using static TelveTro.PracticeSchema.Privileges;

namespace TelveTro.Practice.Infolets.FinancialSummary
{
	#pragma warning disable 612
	public static class PriorInvoicesData
	{
		public const string SummaryColumnHasLinks = "HasLinks";
		public const string SummaryColumnHasCustomFields = "HasCustomFields";
		public const string SummaryColumnDividend = @"realization_dividend";
		public const string SummaryColumnDivisor = @"realization_divisor";
		public const string SummaryColumnInvoiceOfficeKey = "invoice_office_KEY";
		public const string SummaryColumnDrillDownEnabled = "DrillDownEnabled";
		
		/// <summary>
		/// Adds two integer flag columns. The links column is 1 when any link group row has the
		/// given table information key and the row's key. The custom fields column is 1 when any
		/// custom value row matches the named table's key and the row's key. Otherwise each is 0.
		/// The Exists subqueries keep only their key column because only row existence matters.
		/// </summary>
		[NotNull]
		private static Expression AddCustomFieldsAndLinksColumns([NotNull] this Expression existingExpression, [NotNull] string hasLinksColumnName, [NotNull] string hasCustomFieldsColumnName, [NotNull] string customFieldsTableName, int linksTableInformationKey, [NotNull] Expression parentPrimaryKeyField)
		{
			return existingExpression
				.Extend(hasLinksColumnName, Expression.IfThenElse(Expression.Exists(Entities.LinkGroup.Restrict(Fields.TableInformationKey == linksTableInformationKey & Fields.RowKey == parentPrimaryKeyField).DropAllBut(Fields.LinkGroupKey)), 1, 0))
				.Extend(hasCustomFieldsColumnName, Expression.IfThenElse(Expression.Exists(Entities.CustomValue.Restrict(Fields.TableInformationKey == TableInfo.ForName(customFieldsTableName).TableInformationKey & Fields.RowKey == parentPrimaryKeyField).DropAllBut(Fields.CustomValueKey)), 1, 0));
		}
		#region Get

		/// <summary>
		/// Returns rows of the client's posted invoices with amount, discount, realization inputs
		/// and ratio, a drill-down flag and the link and custom field flags. When byClientFamily is
		/// true, the invoice's own ClientKey must equal clientKey. Otherwise an invoice qualifies
		/// through sheet entries whose ClientKey equals clientKey.
		/// </summary>
		[NotNull]
		public static DataTable Get([NotNull] ICommonDataService dataService, int clientKey, bool byClientFamily, [CanBeNull] ApplyFilterEventArgs filterArgs)
		{
			var dividend = new FieldReference(SummaryColumnDividend);
			var divisor = new FieldReference(SummaryColumnDivisor);
			var invoiceOffices = new FieldReference(SummaryColumnInvoiceOfficeKey);
			var drillDownEnabled = new FieldReference(SummaryColumnDrillDownEnabled);
			var hasLink = new FieldReference(SummaryColumnHasLinks);
			var hasCusomField = new FieldReference(SummaryColumnHasCustomFields);
			var invoiceTableInformationKey = TableInfo.LedgerEntry.TableInformationKey;
			var officeRestriction = TableModules.Staff.OfficeSecurityRestriction(dataService, CSP_Data_Billing_Bill_MOSO, invoiceOffices, null);
			// With no office restriction every row gets true. Otherwise the restriction becomes a
			// per-row true/false value, so rows failing it stay in the result with drill-down
			// false instead of being removed.
			Expression drillDownEnabledExpression = object.ReferenceEquals(officeRestriction, null) ? true : Expression.IfThenElse(officeRestriction, true, false);
			// Output columns for the byClientFamily branch only; the other branch gets its columns
			// from SummarizeBy and the Extend calls after it.
			var cols = new[]
			{
				Fields.LedgerEntryKey,
				Fields.InvoiceNumber,
				Fields.Reference,
				Fields.InvoiceDate,
				Fields.Comments,
				Fields.Amount,
				Fields.Discount,
				dividend,
				divisor,
				drillDownEnabled,
				hasLink,
				hasCusomField,
				Fields.ClientKey,
				Fields.InvoiceKey,
				Fields.LedgerEntrySubtypeKey,
				Fields.ReportDefinitionKey,
				Fields.InvoiceFormat,
				Fields.InvoiceFormatCompressed
			};
			Expression expression;
			if (byClientFamily)
			{
				// Totals come from the invoice row itself. Example: time billed 1000, time
				// adjusted 100 and no expense give dividend 1000 and divisor 900. Invoices with a
				// null PostedStaffKey are left out.
				expression = Entities.Invoice.LeftJoin(Entities.InvoiceOffice.Rename(Fields.OfficeKey, invoiceOffices), Fields.LedgerEntryKey)
					.Extend(dividend, Fields.TimeAmountBilled + Fields.ExpenseAmountBilled)
					.Extend(divisor, Fields.TimeAmountBilled - Fields.TimeAmountAdjusted + Fields.ExpenseAmountBilled - Fields.ExpenseAmountAdjusted)
					.Extend(drillDownEnabled, drillDownEnabledExpression)
					.AddCustomFieldsAndLinksColumns(hasLink.Name, hasCusomField.Name, "Invoice", invoiceTableInformationKey, Fields.InvoiceKey)
					.Restrict(Expression.IsNotNull(Fields.PostedStaffKey) & Fields.ClientKey == clientKey)
					.DropAllBut(cols);
			}
			else
			{
				// InvoiceKey is dropped from billing decisions so that only the Invoice join
				// supplies it. Only the client's sheet entries on billing-class activities count,
				// and only posted invoices. SummarizeBy groups by invoice and office key. The
				// amount is bill amount minus discount plus surcharge, sales tax and service tax.
				// Dividend and divisor sum BillAmount and BillAmount minus Adjustment over
				// non-expense entries, with expense entries adding 0 to both.
				expression = Entities.BillingDecision.Drop(Fields.InvoiceKey)
					.Join(Entities.SheetEntry.Restrict(Fields.ClientKey == clientKey).DropAllBut(Fields.SheetEntryKey, Fields.SheetEntryTypeKey, Fields.ActivityKey), Fields.SheetEntryKey)
					.Join(Entities.Activity.Restrict(Fields.ActivityClassKey == Enumerations.ActivityClass.ActivityClass_Billing).DropAllBut(Fields.ActivityKey), Fields.ActivityKey)
					.Join(Entities.Invoice.Restrict(Expression.IsNotNull(Fields.PostedStaffKey)).DropAllBut(Fields.LedgerEntryKey, Fields.InvoiceNumber, Fields.Reference, Fields.InvoiceDate, Fields.Comments, Fields.ClientKey, Fields.InvoiceKey, Fields.LedgerEntrySubtypeKey, Fields.ReportDefinitionKey, Fields.InvoiceFormat, Fields.InvoiceFormatCompressed), Fields.LedgerEntryKey)
					.LeftJoin(Entities.InvoiceOffice.Rename(Fields.OfficeKey, invoiceOffices), Fields.LedgerEntryKey)
					.SummarizeBy(new[]{Fields.LedgerEntryKey, Fields.InvoiceNumber, Fields.Reference, Fields.InvoiceDate, Fields.Comments, invoiceOffices, Fields.ClientKey, Fields.InvoiceKey, Fields.LedgerEntrySubtypeKey, Fields.ReportDefinitionKey, Fields.InvoiceFormat, Fields.InvoiceFormatCompressed},
						new FieldReference("amount").DefinedAs(
							Expression.Sum(Fields.BillAmount) -  
							Expression.Sum(Fields.Discount) +
							Expression.Sum(Fields.Surcharge) +
							Expression.Sum(Fields.SalesTax) +
							Expression.Sum(Fields.ServiceTax)),
						new FieldReference(Fields.Discount.Name).DefinedAs(Expression.Sum(Fields.Discount)),
						new FieldReference(SummaryColumnDividend).DefinedAs(
							Expression.Sum(
								Expression.Case(
									Fields.SheetEntrySheetEntryTypeKey == Enumerations.SheetEntryType.Expense,
									0,
									true, Fields.BillAmount))),
						new FieldReference(SummaryColumnDivisor).DefinedAs(
							Expression.Sum(
								Expression.Case(
									Fields.SheetEntrySheetEntryTypeKey == Enumerations.SheetEntryType.Expense,
									0,
									true, Fields.BillAmount - Fields.Adjustment))))
					.Extend(drillDownEnabled, drillDownEnabledExpression)
					.AddCustomFieldsAndLinksColumns(hasLink.Name, hasCusomField.Name, "Invoice", invoiceTableInformationKey, Fields.InvoiceKey);
			}
			// Applied after either branch so the search filter restricts on InvoiceKey the same
			// way in both.
			expression = expression.Restrict(FilterTools.BuildSearchFilterRestriction(dataService, Fields.InvoiceKey, filterArgs));
			var dataTable = dataService.QueryTable(expression);
			
			// Add realization percentage
			dataTable.Columns.Add("realization_percentage", typeof(decimal));
			// The ratio is computed in memory after the query, from the dividend and divisor
			// columns each branch supplies.
			foreach (DataRow row in dataTable.Rows)
			{
				CalculateRealizationRatio(row);
			}
			
			return dataTable;
		}
		#endregion

		#region GetDetail
		/// <summary>
		/// Returns the billed sheet entries of one invoice with descriptive columns, Carryover and
		/// the link and custom field flags. It uses ServiceManager's current data service, not one
		/// passed in. Columns named in unneededColumnNames come back empty.
		/// </summary>
		public static DataTable GetDetail(int invoiceKey, IEnumerable<string> unneededColumnNames)
		{
			var dataService = ServiceManager.CurrentDataService;
			// The sheet entry's rate type key column. It is renamed onto the billing rate type key
			// so the left join matches on it, and dropped once the description is joined in.
			const string billing_rate = "staff_billing_rate__billing_rate_type_KEY";
			var rateColumn = new FieldReference(billing_rate);
			// Holds the sheet entry table's key, so the links flag matches sheet entry rows, as
			// the custom field flag on Sheet_Entry does.
			var invoiceTableInformationKey = TableInfo.SheetEntry.TableInformationKey;
			// Activity, engagement, client and staff are inner joins, so an entry lacking one is
			// not returned. Rate type, project and schedule item are left joins, so their columns
			// stay null when absent. Example: amount 500, bill amount 400 and adjustment 20 give
			// Carryover 500 - 400 + 20 = 120.
			var expression = Entities.BillingDecision
				.DropAllBut(Fields.SheetEntryKey, Fields.LedgerEntryKey, Fields.InvoiceKey, Fields.BillAmount, Fields.Adjustment)
				.Join(Entities.SheetEntry.DropAllBut(Fields.SheetEntryKey, Fields.ActivityKey, Fields.EngagementKey, Fields.ClientKey, Fields.StaffKey, Fields.ProjectKey, Fields.Amount, Fields.EntryDate, Fields.Units, rateColumn, Fields.BillerNote, Fields.Comment), Fields.SheetEntryKey)
				.LeftJoin(Entities.BillingRateType
					.Rename(Fields.Description, Fields.BillingRateTypeDescription)
					.Rename(Fields.BillingRateTypeKey, rateColumn)
					.DropAllBut(rateColumn, Fields.BillingRateTypeDescription), rateColumn)
				.Drop(rateColumn)
				.Join(Entities.Activity.Rename(Fields.Description, Fields.ActivityDescription).DropAllBut(Fields.ActivityKey, Fields.ActivityId, Fields.ActivityMethodKey, Fields.ActivityDescription), Fields.ActivityKey)
				.Drop(Fields.ActivityKey)
				.Extend(DetailColumns.Carryover, Fields.Amount - Fields.BillAmount + Fields.Adjustment)
				.Join(Entities.Engagement.Rename(Fields.Description, Fields.EngagementDescription).DropAllBut(Fields.EngagementKey, Fields.EngagementDescription, Fields.EngagementTemplateEngagementTemplateId), Fields.EngagementKey)
				.Join(Entities.Client.Rename(Fields.Description, Fields.GalsaVelscription).DropAllBut(Fields.ClientKey, Fields.ClientId, Fields.GalsaVelscription), Fields.ClientKey)
				.Drop(Fields.ClientKey)
				.Join(Entities.Staff.Rename(Fields.Description, Fields.StaffDescription).DropAllBut(Fields.StaffKey, Fields.StaffDescription, Fields.StaffId), Fields.StaffKey)
				.Drop(Fields.StaffKey)
				.LeftJoin(Entities.Project.Rename(Fields.Description, Fields.ProjectDescription).DropAllBut(Fields.ProjectKey, Fields.ScheduleItemKey, Fields.ProjectDescription, Fields.ProjectTemplateProjectTemplateId), Fields.ProjectKey)
				.Drop(Fields.ProjectKey)
				.LeftJoin(Entities.ScheduleItem.DropAllBut(Fields.ScheduleItemKey, Fields.CurrentDueDateUtc), Fields.ScheduleItemKey)
				.Drop(Fields.ScheduleItemKey)
				.AddCustomFieldsAndLinksColumns(SummaryColumnHasLinks, SummaryColumnHasCustomFields, "Sheet_Entry", invoiceTableInformationKey, Fields.SheetEntryKey)
				.Restrict(Fields.InvoiceKey == invoiceKey);
			// A null or empty list means every column is queried.
			bool columnsAreUnneeded = unneededColumnNames != null && unneededColumnNames.Any();
			if (columnsAreUnneeded)
			{
				// Dropping the columns before the query keeps them out of the fetched data.
				expression = expression.Drop(unneededColumnNames.Select(columnName => new FieldReference(columnName)));
			}
			var dataTable = dataService.QueryTable(expression);
			// Re-adding them as string columns with no values keeps the result's column set whole
			// for callers.
			if (columnsAreUnneeded)
			{
				foreach (var columnName in unneededColumnNames)
				{
					dataTable.Columns.Add(columnName);
				}
			}
			return dataTable;
		}

		#endregion

		#region Summary
		/// <summary>
		/// Column names of the GetDetail result, usable as the unneeded column names passed to it.
		/// Billed and Adjusted use the same strings as BillAmount and Adjustment.
		/// </summary>
		public static class DetailColumns
		{
			public const string ActivityId = @"activity_id";
			public const string ActivityMethodKey = @"activity_method_KEY";
			public const string Adjustment = @"adjustment";
			public const string WipAmount = @"amount";
			public const string BillAmount = @"bill_amount";
			public const string ClientId = @"client_id";
			public const string EntryDate = @"entry_date";
			public const string StaffId = @"staff_id";
			public const string Hours = @"units";
			public const string BillerNote = @"biller_note";
			public const string Billed = @"bill_amount";
			public const string Adjusted = @"adjustment";
			public const string Carryover = @"Carryover";
			public const string Comment = @"comment";
			public const string SheetEntryKey = @"sheet_entry_KEY";
			public const string HasLinks = @"HasLinks";
			public const string HasCustomFields = @"HasCustomFields";

			/// <summary>
			/// These take their names from field definitions, so they are set at type
			/// initialization rather than being compile-time constants.
			/// </summary>
			public static readonly string ActivityDescription = Fields.ActivityDescription.Name;
			public static readonly string GalsaVelscription = Fields.GalsaVelscription.Name;
			public static readonly string CurrentDueDateUtc = (string)ScheduleItemEntity.CurrentDueDateUtc; 
			public static readonly string EngagementId = Fields.EngagementTemplateEngagementTemplateId.Name;
			public static readonly string EngagementDescription = Fields.EngagementDescription.Name;
			public static readonly string ProjectDescription = Fields.ProjectDescription.Name;
			public static readonly string ProjectId = Fields.ProjectTemplateProjectTemplateId.Name;
			public static readonly string StaffDescription = Fields.StaffDescription.Name;
			public static readonly string RateDescription = Fields.BillingRateTypeDescription.Name;

			/// <summary>
			/// Builds a new array on each access; ProjectColumns below does the same.
			/// </summary>
			[NotNull]
			public static IEnumerable<string> AsEnumerable => new[]
			{
				ActivityId,
				ActivityDescription,
				ActivityMethodKey,
				Adjustment,
				WipAmount,
				BillAmount,
				ClientId,
				GalsaVelscription,
				CurrentDueDateUtc,
				EntryDate,
				EngagementId,
				EngagementDescription,
				ProjectDescription,
				ProjectId,
				StaffDescription,
				Hours,
				RateDescription,
				BillerNote,
				Billed,
				Adjusted,
				Carryover,
				Comment,
				SheetEntryKey,
				HasLinks,
				HasCustomFields
			};
			[NotNull]
			public static IEnumerable<string> ProjectColumns => new[]
			{
				ProjectDescription,
				ProjectId
			};
		}
		#endregion

		/// <summary>
		/// Stores dividend divided by divisor in realization_percentage as a fraction, not scaled
		/// by 100. Example: dividend 900 and divisor 1000 give 0.9.
		/// </summary>
		private static void CalculateRealizationRatio(DataRow row)
		{
			decimal dividend = (decimal)row[SummaryColumnDividend];
			decimal divisor = (decimal)row[SummaryColumnDivisor];
			// Decimal division by zero throws DivideByZeroException, so a zero divisor, and also a
			// zero dividend, yields 0.
			if (dividend == 0m || divisor == 0m)
			{
				row["realization_percentage"] = 0.0;
				return;
			}
			row["realization_percentage"] = dividend / divisor;
		}
	}
}
