/*
 * Server handling for the Staff table and a deferred check on staff rate changes. StaffModule
 * validates rows through a lazily created StaffSecurity. On update it writes added and modified
 * rows one at a time, so that new staff get missing benefits created through StaffBenefitModule
 * and hire-date or level changes schedule benefit entry generation. StaffRateChangeManager
 * registers an integrity test for Staff_Billing_Rate and Staff_Rate_Table changes. When that test
 * runs, it executes a stored procedure per affected staff key and turns any returned history rows
 * into one message that raises a constraint violation.
 */
using System;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class StaffModule : ServerTableModuleBase
	{
		private  StaffSecurity      _staffSecurity;

		public StaffModule(DataSet data,ServerTableModuleContext context) : base(new Staff(data,context.DataService),context)
		{
		}

		private StaffSecurity Security
		{
			get {return _staffSecurity ?? (_staffSecurity=new StaffSecurity(DataService));}
		}

		public override bool SecurityValidation(DataRow row)
		{
			return Security.ValidateSecurity(row);
		}

		public override void Update(DataSet dataSet,DataViewRowState rowState)
		{
			// Deleted rows are passed to the base update, while added and modified rows are
			// written one by one below.
			if ((rowState&DataViewRowState.Deleted)==DataViewRowState.Deleted)
				base.Update(dataSet,rowState);

			if ((rowState&DataViewRowState.Added)==DataViewRowState.Added || (rowState&DataViewRowState.ModifiedCurrent)==DataViewRowState.ModifiedCurrent)
			{
				DataTable   changes=dataSet.Tables[Entity.TableName];
				UpdateModifiedAddedRows(changes);
			}
		}

		private void UpdateModifiedAddedRows(DataTable changes)
		{
			DataRow[]   modifiedAddedRows=changes.Select(string.Empty,string.Empty,DataViewRowState.ModifiedCurrent|DataViewRowState.Added);

			if (modifiedAddedRows.Length!=0)
			{
				foreach (DataRow row in modifiedAddedRows)
				{
					EntityTools.AddRelations(DataService,changes.DataSet);

					bool    isAdded=row.RowState.Equals(DataRowState.Added);
					bool    scheduleBenefitUpdate;

					if (isAdded)
					{
						// A new row schedules benefit generation only when date_hired or
						// staff_level_KEY holds an int; DBNull in both leaves it off.
						scheduleBenefitUpdate=(row["date_hired"] is int || row["staff_level_KEY"] is int);
					}
					else
					{
						// An edited row schedules it when either column differs from its original
						// value; DBNull equals DBNull, so a column left null counts as unchanged.
						scheduleBenefitUpdate=(!row["date_hired"].Equals(row["date_hired",DataRowVersion.Original]) || !row["staff_level_KEY"].Equals(row["staff_level_KEY",DataRowVersion.Original]));
					}
					Gateway.Update(Context.CurrentTransaction,BaseEntity,row);
					// Follow-up work runs only for rows the write left free of errors, and
					// staff_KEY is read after that write.
					if (!row.HasErrors)
					{
						if (isAdded)	StaffBenefitModule.CreateMissingStaffBenefitsByStaffKey(Context,Table.DataSet,(int)row["staff_KEY"]); 
						if (scheduleBenefitUpdate)
						{
							int             staffKey=(int)row["staff_KEY"];
							StaffBenefitEntryModule.ScheduleBenefitEntryGeneration(Context,false,staffKey,null,changes.DataSet);
						}
					}
				}
			}
		}
	}


	[ContainsConstraintSchedulers]
	internal static class StaffRateChangeManager
	{
		#region Constraint schedulers

		[SchedulesTestOf("Staff_Billing_Rate")]
		[SchedulesTestOf("Staff_Rate_Table")]
		public static void RecalculateSheetEntryForStaffRateChange(CommonRequestContext context,DataSet changes)
		{

			// The query is distinct to avoid testing the same staff key and rate more than once.
			Expression  staffRatesQuery=Entities.StaffRateTable.DropAllBut(Fields.StaffRateTableKey,Fields.StaffKey).
			Join(Entities.StaffBillingRate.DropAllBut(Fields.StaffRateTableKey),Fields.StaffRateTableKey).Distinct(Fields.StaffKey,Fields.StaffRateTableKey);

			ConstraintViolationQueryDescriptor   descriptor=new ConstraintViolationQueryDescriptor(staffRatesQuery,
				new EntityRelationship(Fields.StaffKey,StaffRateTableEntity.Instance),
				new EntityRelationship(Fields.StaffRateTableKey,StaffBillingRateEntity.Instance));
			Func<Expression>				getViolationQuery=descriptor.GetViolationQueryFilteredByProposedChangesDelegate(changes,"RecalculateSheetEntryForStaffRateChange",@"C:\OnServerBuild\aafm-fm-practice-cs\TelveTro.PracticeSchema.Server\TableModules\StaffRateChangeManager.cs");

			// Null means the proposed changes give this test nothing to check, so no test is
			// queued.
			if (getViolationQuery==null)	return;

			context.AddIntegrityConstraintTest(
				delegate ()
				{
					Expression  violationQuery=getViolationQuery();
					if ((object)violationQuery == null) return;

					DataTable   data=context.DataService.QueryTable(violationQuery);
					if (data.Rows.Count==0)	return;
					
					// Each distinct staff key is recalculated once. The first key that yields a
					// message throws with all matched rows, so later keys are skipped.
					foreach (int modifiedRateStaffKey in data.AsEnumerable().Select(row => (int)row[Fields.StaffKey.Name]).Distinct())
					{
						// The cast requires the context to be a ServerTableModuleContext at run
						// time; any other type throws InvalidCastException.
						string  errorMessage=RecalculateSheetEntryForStaffRateChange(modifiedRateStaffKey,(ServerTableModuleContext)(object)context);

						if (!string.IsNullOrEmpty(errorMessage))
						{
							descriptor.BuildAndThrowDataConstraintViolation(data,errorMessage);
						}
					}
				});
		}


		/// <summary>
		/// Runs the recalculation procedure for one staff key, naming the current user's staff key
		/// as the updater, and joins the returned rows into one message. No rows gives null. Two
		/// rows give the header, a newline, the first line, a newline and the second line.
		/// </summary>
		private static string RecalculateSheetEntryForStaffRateChange(int modifiedStaffKey,ServerTableModuleContext context)
		{
			IDataService            dataService=context.DataService;
			DataAccessScript        script=context.Gateway.CreateScript();
			var             culture=dataService.LanguageProvider.Language;

			script.ExecuteLiterally(StringFormatter.Format("EXECUTE dbo.up_Recalculate_Sheet_Entry_For_Staff_Rate_Change @update__staff_KEY = {0}, @staff_KEY = {1};",dataService.Authorization.StaffKey.ToString(System.Globalization.CultureInfo.InvariantCulture),modifiedStaffKey.ToString(System.Globalization.CultureInfo.InvariantCulture)));

			string  message=null;
			
			using (var historyData=context.Gateway.ExecuteScriptReader(script,context.CurrentTransaction))
			{
				while (historyData.Read())
				{
					if (string.IsNullOrEmpty(message))
					{
						message=ServerStrings.StaffRateChangeManager_HistoricalData(culture);
					}
					var   effectiveDate=historyData["effective_date"] as DateTime?;
					var   staffId=historyData["staff_id"] as string;
					var   hourlyCost=historyData["hourly_cost"] as decimal?;
					var   billingRateTypeDescription=historyData["billing_rate_type_description"] as string;
					var   billableRate=historyData["billable_rate"] as decimal?;
					string  historyMessage=null;

					// A null billing_rate_type_KEY picks the effective-date text, built from date,
					// staff id and hourly cost. Otherwise the staff-rate text is built from rate
					// type, staff id, date and billable rate.
					if (historyData.IsDBNull(historyData.GetOrdinal("billing_rate_type_KEY")))
					{
						if (effectiveDate.HasValue && !string.IsNullOrEmpty(staffId) && hourlyCost.HasValue)
						{
							historyMessage=StringFormatter.Format(ServerStrings.StaffRateChangeManager_AddEffectiveDateErrorMessage(culture),effectiveDate.Value.ToString("d",context.DataService.GetFormatProvider()),staffId,hourlyCost.Value.FormatCurrency(culture),"<Staff>");
						}
					}
					else
					{
						if (!string.IsNullOrEmpty(billingRateTypeDescription) && !string.IsNullOrEmpty(staffId) && effectiveDate.HasValue && billableRate.HasValue)
						{
							historyMessage=StringFormatter.Format(ServerStrings.StaffRateChangeManager_AddStaffRateErrorMessage(culture),billingRateTypeDescription,staffId,effectiveDate.Value.ToString("d",context.DataService.GetFormatProvider()),billableRate.Value.FormatCurrency(culture),"<Staff>");
						}
					}
					// If a needed field was null or empty, the row's own message column is used
					// instead.
					if (string.IsNullOrEmpty(historyMessage))	historyMessage=historyData.GetString(historyData.GetOrdinal("message"));
					message+=Environment.NewLine+historyMessage;
				}
			}

			return message;
		}

		#endregion
	}
}
