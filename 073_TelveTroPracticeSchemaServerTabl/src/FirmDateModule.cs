using System;
using System.Data;
using System.Data.SqlClient;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.DataAccess;
using TelveTro.Common.DataAccess.Server;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	using PracticeSchema.TableModules;
	
	/// <summary>
	/// Server-side table module for Firm_Date.
	/// </summary>
	class FirmDateModule : ServerTableModuleBase
	{
		/// <summary>
		/// Makes sure the firm date check is queued only once per module, even when Update is
		/// called once for each row state.
		/// </summary>
		private bool _validationEnqueued;

		/// <summary>
		/// Initializes a new instance of the <see cref="FirmDateModule"/> class.
		/// </summary>
		/// <param name="data">The data.</param>
		/// <param name="context">The table module context to use.</param>
		public FirmDateModule(DataSet data, ServerTableModuleContext context) :
			base(new FirmDate(data, context.DataService), context)
		{
		}

		/// <summary>
		/// Updates the specified table.
		/// </summary>
		/// <param name="dataSet">The data set.</param>
		/// <param name="rowState">The row state.</param>
		public override void Update(DataSet dataSet, DataViewRowState rowState)
		{
			DataTable changes = dataSet.Tables[Entity.TableName];
			// Selects only the rows in the requested state from the table being changed.
			DataRow[] rows = changes.Select(string.Empty, string.Empty, rowState);
			if (rows.Length > 0)
			{
				// Call this method after all operations have been addressed, 
				// so that in a full update it will apply for all rows.
				if (!_validationEnqueued)
				{
					// Queued rather than run now, so the stored procedure checks the firm dates
					// after every row in the update is written.
					Context.AddIntegrityConstraintTest(ValidateFirmDateRecords);
					_validationEnqueued = true;
				}

				// No need to distinguish between which table we are updating.  The same set 
				// of operations is to be added for each type, whether required (i.e. fiscal) or not.
				//
				if ((rowState & (DataViewRowState.Added | DataViewRowState.ModifiedCurrent)) != 0)
				{
					this.UpdateModifiedRows(changes, FirmDateType.Year);
					this.UpdateModifiedRows(changes, FirmDateType.RulesBeginDate);
					this.UpdateModifiedRows(changes, FirmDateType.BenefitYear);
				}
			}

			base.Update(dataSet, rowState);
		}

		/// <summary>
		/// Validates the data row.  
		/// </summary>
		/// <param name="row">The row to validate.</param>
		/// <returns>
		/// <c>true</c> if the data is valid, <c>false</c> otherwise.
		/// </returns>
		public override bool ValidateDataRow(DataRow row)
		{
			if (row.RowState == DataRowState.Modified)
			{
				// Both the original and the current type are read, so moving a row away from the
				// carryover type still triggers the checks.
				FirmDateType firmDateType = (FirmDateType)(int)row[FirmDateEntity.FirmDateTypeKey, DataRowVersion.Original];
				FirmDateType updatedFirmDateType = (FirmDateType)(int)row[FirmDateEntity.FirmDateTypeKey];
				object originalDate = row[FirmDateEntity.EndingDate, DataRowVersion.Original];
				object updatedDate = row[FirmDateEntity.EndingDate];

				// The checks run when the original type was carryover and either the type or the
				// ending date changed.
				if ((!firmDateType.Equals(updatedFirmDateType) || !originalDate.Equals(updatedDate)) &&
				    firmDateType == FirmDateType.BenefitYear)
				{
					StaffBenefitEntryModule.CheckCarryoverAdjustmentEntryDate(Context, Table.DataSet);
					FirmModule.AddCheckFirmDateType(Context, firmDateType, Table.DataSet);
				}
			}
			else if (row.RowState == DataRowState.Deleted)
			{
				FirmDateType firmDateType = (FirmDateType) (int)row[FirmDateEntity.FirmDateTypeKey, DataRowVersion.Original];
				if (firmDateType == FirmDateType.BenefitYear)
				{
					StaffBenefitEntryModule.CheckCarryoverAdjustmentEntryDate(Context, Table.DataSet);
					FirmModule.AddCheckFirmDateType(Context, firmDateType, Table.DataSet);
				}
			}
			return base.ValidateDataRow(row);
		}

		private void ValidateFirmDateRecords()
		{
			string result = string.Empty;
			SqlParameter outputParameter = new SqlParameter("result", SqlDbType.Bit) { Direction = ParameterDirection.Output };

			try
			{
				Context.Gateway.ExecuteNonQueryProcedure(Context.CurrentTransaction, "dbo.vp_Firm_Date_Records_Are_Valid", new [] { outputParameter });

				// If fail, then Firm Rules error
				if (!outputParameter.Value.Equals(true))
				{
					// The procedure reports invalid data either through a false result or through
					// a SqlException; both become a row error.
					result = ServerStrings.FirmDateModule_FirmDateInvalidError(Context.DataService.LanguageProvider.Language).Format("<Firm>");
				}
			}
			catch (SqlException ex)
			{
				result = ex.Message;
			}

			// The error is attached to the first row because the check covers the firm's dates as
			// a whole rather than one row.
			if (result.Length > 0 && Table.Rows.Count > 0)
			{
				Table.Rows[0].RowError = result;
			}
		}

		/// <summary>
		/// Updates any changed rows.
		/// </summary>
		/// <param name="changes">The changes.</param>
		/// <param name="firmDateType">Type of the firm date.</param>
		private void UpdateModifiedRows(DataTable changes, FirmDateType firmDateType)
		{
			string filter = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", FirmDateEntity.FirmDateTypeKey, (int)firmDateType);

			// The latest firm date will be the one that remains.
			// We use this below, so we can run in two directions when updating scheduled jobs.
			DataRow[] updatedRows = changes.Select(filter, FirmDateEntity.EndingDate, DataViewRowState.Added | DataViewRowState.ModifiedCurrent);

			// If we're referring to CarryoverRunDate, be sure to schedule or reschedule it here.
			if ((firmDateType == FirmDateType.BenefitYear) && (updatedRows.Length > 0))
			{
				// The last row in ending date order is the latest date; the value passed as
				// reschedule is whether that row was added.
				bool reschedule = updatedRows[updatedRows.Length - 1].RowState == DataRowState.Added;
				StaffBenefitEntryModule.ScheduleBenefitEntryGeneration(Context, reschedule, null, null, changes.DataSet);
			}

			// If we've modified a date...
			if (updatedRows.Length == 2)
			{
				// Time to put the modified row in the right order.
				DataRow row = updatedRows[0];
				if (row.RowState == DataRowState.Modified)
				{
					DateTime originalDate = (DateTime)row[FirmDateEntity.EndingDate, DataRowVersion.Original];
					DateTime updatedDate = (DateTime)row[FirmDateEntity.EndingDate];

					// If we've modified to a later date, let's swap the order of the existing (original data) and 
					// modified (altered data) rows before committing.
					if (updatedDate > originalDate)
					{
						updatedRows = changes.Select(filter, FirmDateEntity.EndingDate + " DESC", DataViewRowState.Added | DataViewRowState.ModifiedCurrent);
					}
				}

				// Now issue the update
				Gateway.Update(Context.CurrentTransaction, base.BaseEntity, updatedRows);
			}
		}
	}
}
