/*
 * Validates saves of Firm rows on the server. Added and deleted rows are always rejected. The
 * invoice and statement default report keys must point to existing top-level definitions of the
 * matching report type. Changes to period, year or benefit-year dates queue a deferred integrity
 * test. Queued date types are shared through the context's SharedItems under one key, so every
 * module using that context feeds a single list. That list is checked once, when the context runs
 * its integrity tests, against FirmDate records.
 */
using System;
using System.Collections.Generic;
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	/// <summary>
	/// Server-side DataTable module for Firm
	/// </summary>
	[UsedImplicitly]
	internal class FirmModule : ServerTableModuleBase
	{
		/// <summary>
		/// Key in context.SharedItems for the list of FirmDate types waiting to be checked; the
		/// static add and check methods both reach the same list through it.
		/// </summary>
		private const string FirmDateTypeListKey = "FirmDateTypeListKey";

		/// <summary>
		/// Firm / FirmModule
		/// </summary>
		public FirmModule(DataSet data, ServerTableModuleContext context) : base(new Firm(data, context.DataService), context)
		{
		}

		/// <summary>
		/// Adds firm date type to list. We will validate this later.
		/// </summary>
		public static void AddCheckFirmDateType(ServerTableModuleContext context, FirmDateType firmDateType, DataSet mergedDataSet)
		{
			// A null list means no date type has been queued for this context yet, so this call
			// creates the list and registers the test.
			List<FirmDateType> fdTypeList = (List<FirmDateType>)context.SharedItems[FirmDateTypeListKey];
			if (fdTypeList == null)
			{
				fdTypeList = new List<FirmDateType>();
				context.SharedItems[FirmDateTypeListKey] = fdTypeList;
				// The test is registered only on the first call, so it runs once for the whole
				// list. The lambda captures this first call's mergedDataSet; later calls'
				// mergedDataSet arguments are not used.
				context.AddIntegrityConstraintTest(() => CheckFirmDateTypeConstraint(context, mergedDataSet));
			}

			// Duplicates are skipped, so changing the period dates on two rows still queues Period
			// only once.
			if (!fdTypeList.Contains(firmDateType))
			{
				fdTypeList.Add(firmDateType);
			}
		}

		/// <summary>
		/// Verifies the business logic
		/// </summary>
		public override bool ValidateDataRow(DataRow row)
		{
			// The base result is kept, but the added and deleted checks below return false
			// whatever it was.
			bool validOperation = base.ValidateDataRow(row);

			if (row.RowState == DataRowState.Added)
			{
				row.RowError = ServerStrings.FirmSecurity_AddingTableRecordPermissionNotGranted(DataService.LanguageProvider.Language).Format(row.Table.GetDisplayTableName());
				return false;
			}

			if (row.RowState == DataRowState.Deleted)
			{
				row.RowError = ServerStrings.FirmSecurity_DeleteTablePermissionNotGranted(DataService.LanguageProvider.Language).Format(row.Table.GetDisplayTableName());
				return false;
			}

			// Runs even when base validation failed; it only queues deferred checks and sets no
			// error itself.
			ValidateDateRanges(row);

			// Report formats are looked up only when the row is still valid at this point.
			if (validOperation)
			{
				validOperation = ValidateReportFormats(row);
			}

			if (validOperation)
			{
				validOperation = ValidateIntegrationSettings(row);
			}

			// HasErrors also catches column errors set during report validation and row errors set
			// by ValidateIntegrationSettings.
			return validOperation && !row.HasErrors;
		}

		/// <summary>
		/// Sets a row error for Added or Deleted rows and returns true in every case. Any error it
		/// sets surfaces only through row.HasErrors in the caller.
		/// </summary>
		private bool ValidateIntegrationSettings(DataRow row)
		{
			switch (row.RowState)
			{
				case DataRowState.Added:
				case DataRowState.Deleted:
					row.RowError = ServerStrings.FirmModule_DeleteFirmError(Context.DataService.LanguageProvider.Language);
					break;
			}

			return true;
		}

		private bool ValidateReportFormats(DataRow row)
		{
			// Unchanged rows are not checked, so an existing default that was later removed is
			// reported only when the Firm row itself is edited.
			if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified)
			{
				// DBNull means no default invoice format is chosen, which is allowed.
				if (row["invoice__report_definition_KEY"] != DBNull.Value)
				{
					// Reads the definition inside the current transaction, so the lookup sees the
					// database as this save sees it.
					DataSet data = Gateway.Get(Context.CurrentTransaction, "Report_Definition", null, NameValuePair.Build("report_definition_KEY", row["invoice__report_definition_KEY"]));
					DataTable reportDefinitition = data.Tables["Report_Definition"];

					// No row for the key means the definition no longer exists.
					if (reportDefinitition.Rows.Count == 0)
					{
						row.SetColumnError("invoice__report_definition_KEY", ServerStrings.FirmModule_DefaultInvoiceDeleted(Context.DataService.LanguageProvider.Language));
					}
					else
					{
						// The definition must be of type Invoice and must have no parent
						// definition.
						if ((ReportType)reportDefinitition.Rows[0]["report_type_KEY"] != ReportType.Invoice ||
							reportDefinitition.Rows[0]["parent__report_definition_KEY"] != DBNull.Value)
						{
							row.SetColumnError("invoice__report_definition_KEY", ServerStrings.FirmModule_InvalidReportForDefaultInvoice(Context.DataService.LanguageProvider.Language));
						}
					}
				}

				// Same rules as the invoice check, but the definition must be of type Statement.
				if (row["statement__report_definition_KEY"] != DBNull.Value)
				{
					DataSet data = Gateway.Get(Context.CurrentTransaction, "Report_Definition", null, NameValuePair.Build("report_definition_KEY", row["statement__report_definition_KEY"]));
					DataTable reportDefinitition = data.Tables["Report_Definition"];

					if (reportDefinitition.Rows.Count == 0)
					{
						row.SetColumnError("statement__report_definition_KEY", ServerStrings.FirmModule_DefaultStatementFormatDeleted(Context.DataService.LanguageProvider.Language));
					}
					else
					{
						if ((ReportType)reportDefinitition.Rows[0]["report_type_KEY"] != ReportType.Statement ||
							reportDefinitition.Rows[0]["parent__report_definition_KEY"] != DBNull.Value)
						{
							row.SetColumnError("statement__report_definition_KEY", ServerStrings.FirmModule_InvalidReportSelectedForStatement(Context.DataService.LanguageProvider.Language));
						}
					}
				}
			}
			// Returns false if the row has any error, including errors set before this method ran.
			return !row.HasErrors;
		}

		private void ValidateDateRanges(DataRow row)
		{
			// Compares current values with the Original version. Changing either the begin or the
			// end date of a pair queues that type; for example, editing only year_end_date queues
			// Year.
			if (row.RowState == DataRowState.Modified)
			{
				if (!row["period_begin_date"].Equals(row["period_begin_date", DataRowVersion.Original])
				    || !row["period_end_date"].Equals(row["period_end_date", DataRowVersion.Original]))
				{
					AddCheckFirmDateType(Context, FirmDateType.Period, Table.DataSet);
				}
				if (!row["year_begin_date"].Equals(row["year_begin_date", DataRowVersion.Original])
				    || !row["year_end_date"].Equals(row["year_end_date", DataRowVersion.Original]))
				{
					AddCheckFirmDateType(Context, FirmDateType.Year, Table.DataSet);
				}
				if (!row["benefit_year_begin_date"].Equals(row["benefit_year_begin_date", DataRowVersion.Original])
				    || !row["benefit_year_end_date"].Equals(row["benefit_year_end_date", DataRowVersion.Original]))
				{
					AddCheckFirmDateType(Context, FirmDateType.BenefitYear, Table.DataSet);
				}
			}
		}
		/// <summary>
		/// Runs as the registered integrity test and walks every date type queued during row
		/// validation.
		/// </summary>
		private static void CheckFirmDateTypeConstraint(ServerTableModuleContext context, DataSet mergedDataSet)
		{
			List<FirmDateType> fdTypeList = (List<FirmDateType>) context.SharedItems[FirmDateTypeListKey];
			foreach (var firmDateType in fdTypeList)
			{
				CheckFirmDateType(context, firmDateType, mergedDataSet);
			}
		}

		private static void CheckFirmDateType(ServerTableModuleContext context, FirmDateType firmDateType, DataSet mergedDataSet)
		{
			FieldReference field;
			FieldReference otherField;
			string msg;
			switch (firmDateType)
			{
				// Types without a case here are not checked.
				default:
					return;
				case FirmDateType.BenefitYear:
					field = Fields.BenefitYearBeginDate;
					otherField = Fields.BenefitYearEndDate;
					msg = ServerStrings.FirmModule_BenefitYearMustHaveFirmDateRecord(context.DataService.LanguageProvider.Language).Format("<Firm>", "<Benefit>");
					break;
				case FirmDateType.Period:
					field = Fields.PeriodBeginDate;
					otherField = Fields.PeriodEndDate;
					msg = ServerStrings.FirmModule_PeriodMustHaveFirmDateRecord(context.DataService.LanguageProvider.Language).Format("<Firm>");
					break;
				case FirmDateType.Year:
					field = Fields.YearBeginDate;
					otherField = Fields.YearEndDate;
					msg = ServerStrings.FirmModule_YearMustHaveFirmDateRecord(context.DataService.LanguageProvider.Language).Format("<Firm>");
					break;
			}

			// Finds Firm records whose begin date is not an UpperDateExclusive value, or whose end
			// date is not an EndingDate value, of any FirmDate record with this type key.
			var exp = Entities.Firm.Restrict(field.NotIn(Entities.FirmDate.Restrict(Fields.FirmDateTypeKey == (int)firmDateType).DropAllBut(Fields.UpperDateExclusive)) | otherField.NotIn(Entities.FirmDate.Restrict(Fields.FirmDateTypeKey == (int)firmDateType).DropAllBut(Fields.EndingDate)));
			DataTable result = context.DataService.QueryTable(exp);

			// A single mismatching Firm is enough to put the message on the first row of the
			// merged data set.
			if (result != null && result.Rows.Count > 0)
			{
				mergedDataSet.SetFirstRowError(msg);
			}
		}
	}
}
