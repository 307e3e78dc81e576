/*
 * Computes service charges on past-due ledger entries, turns them into editable summary models,
 * and turns those models back into a dataset for saving. GetModels runs
 * GetServiceChargeCalculations, which queries charge rows under office security and the user's
 * filter. CreateLedgerEntryAndAdjustingRecords then groups the rows by service-charge ledger entry
 * key, builds a ledger entry row for each negative key, and holds each total within the minimum
 * and maximum charge through an adjusting row. BuildModels wraps each ledger entry and its charge
 * rows in summary and detail models. GetDataSetForSave takes those models back, giving entries
 * newly allocated keys when the staff key is an int, or deleting every row when it is DBNull.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.Practice.Core.Facade
{
	public static class AssessServiceChargesFacade
	{
		public static BindingList<IServiceChargeSummaryModel> GetModels(DateTime serviceChargeDateExclusive, [NotNull] ApplyFilterEventArgs filterEventArgs)
		{
			var dataSet = GetServiceChargeCalculations(ServiceManager.CurrentDataService, serviceChargeDateExclusive, filterEventArgs);
			// The empty-list branch covers a null dataset; otherwise each Ledger_Entry row becomes
			// one summary model.
			return dataSet == null ? new BindingList<IServiceChargeSummaryModel>() : BuildModels(dataSet);
		}

		public static DataSet GetServiceChargeCalculations(ICommonDataService dataService, DateTime serviceChargeDateExclusive, ApplyFilterEventArgs filterEventArgs)
		{
			var restriction = Staff.OfficeSecurityRestriction(dataService.Authorization, Privileges.CSP_Data_Assess_Assess_MOSO, Fields.OfficeKey, Staff.ClientRestriction);
			var filterRestriction = FilterTools.BuildSearchFilterRestriction(dataService, Fields.LedgerEntryKey, filterEventArgs);
			// Keeps rows the user may see and the filter matches; of those, either rows for a
			// service-charge entry with a negative key and a positive calculated charge, or rows
			// with a positive ledger entry service charge key.
			var finalRestriction = Expression.And(
				restriction,
				filterRestriction,
				Expression.Or(
					(Fields.ServiceChargeLedgerEntryKey < 0) & (Fields.CalculatedAmount > 0M),
					Fields.LedgerEntryServiceChargeKey > 0));
			var modelDataSet = GetModelDataSet();
			// Clone copies only the schema and is taken before the relation on the next line, so
			// the working copy gets its own relation after it is filled.
			var workingDataSet = modelDataSet.Clone();
			// This relation exists only on the model dataset, from which the adapter below is
			// built; the query results land in the working copy.
			DataSetTools.AddRelation(modelDataSet, "Ledger_Entry_Service_Charge", Fields.ServiceChargeLedgerEntryKey.Name, "Ledger_Entry", Fields.LedgerEntryKey.Name, false);
			// ReSharper disable StringLiteralTypo
			dataService.CreateDataAdapter(modelDataSet, "Ledger_Entry_Service_Charge")
				.FillFromQuery(workingDataSet, Entities.LedgerEntryComputeServiceCharges(serviceChargeDateExclusive).Restrict(finalRestriction));
			// ReSharper restore StringLiteralTypo
			DataSetTools.AddRelation(workingDataSet, "Ledger_Entry", "ledger_entry_KEY", "Ledger_Entry_Service_Charge", (string)LedgerEntryServiceChargeEntity.ServiceChargeLedgerEntryKey, false);
			// Adds CalculatedAmount and builds new and adjusting rows; the working copy is
			// returned, so the result is never null.
			CreateLedgerEntryAndAdjustingRecords(serviceChargeDateExclusive, workingDataSet);
			return workingDataSet;
		}

		private static void CreateLedgerEntryAndAdjustingRecords(DateTime serviceChargeDateExclusive, DataSet ledgerEntryServiceChargeDataSet)
		{
			var ledgerEntryTable = ledgerEntryServiceChargeDataSet.Tables["Ledger_Entry"];
			var ledgerEntryServiceChargeTable = ledgerEntryServiceChargeDataSet.Tables["Ledger_Entry_Service_Charge"];
			// Added only to this working copy; it receives each entry's final charge.
			ledgerEntryTable.Columns.Add(Fields.CalculatedAmount.Name, typeof(decimal));
			// The group and orderby operators buffer every row on first enumeration, so adjusting
			// rows added inside the loop are not regrouped.
			var ledgerEntrySummaries = GetLedgerEntrySummaries(ledgerEntryServiceChargeTable);
			foreach (var grouped in ledgerEntrySummaries)
			{
				// A negative key means the ledger entry does not exist yet and is built as a new
				// row; other keys are found by primary key in Ledger_Entry.
				var isNewLedgerEntry = (int)grouped.Key < 0;
				DataRow ledgerEntryRow = isNewLedgerEntry ? ledgerEntryTable.NewRow() : ledgerEntryTable.Rows.Find(grouped.Key);
				var postedOpenAmount = grouped.Cast<DataRow>().Sum(x => (decimal)x["posted_open_amount"]);
				var sampleServiceCharge = grouped.First();
				// Rows whose past-due and service-charge keys are equal are adjusting rows (built
				// below), so they are left out of the base charge.
				var initialCalculatedAmount = grouped
					.Where(x => (int)x[Fields.ServiceChargeLedgerEntryKey.Name] != (int)x[Fields.PastDueLedgerEntryKey.Name])
					.Sum(x => (decimal)x[(string)LedgerEntryServiceChargeEntity.CalculatedAmount]);
				if (isNewLedgerEntry)
				{
					// A new entry is skipped when the group's summed open amount is below its
					// first row's minimum balance, e.g. 40 + 30 = 70 against 100 creates nothing.
					if (postedOpenAmount < (decimal)sampleServiceCharge[Fields.MinimumBalance.Name])
					{
						continue;
					}
					ledgerEntryRow["ledger_entry_KEY"] = sampleServiceCharge[Fields.ServiceChargeLedgerEntryKey.Name];
				}
				// Each charge row of a new entry is marked Added; sampleServiceCharge ends as the
				// row returned for the last one and supplies the limits and values copied below.
				foreach (var postedServiceCharge in grouped)
				{
					if (isNewLedgerEntry)
					{
						sampleServiceCharge = DataSetToolsInPractice.MakeRowStateAdded(postedServiceCharge);
					}
				}
				var useMaximumCharge = sampleServiceCharge.Field<bool?>(Fields.UseMaximumCharge.Name);
				var maximumCharge = sampleServiceCharge.Field<decimal?>(Fields.MaximumCharge.Name);
				var minimumCharge = sampleServiceCharge.Field<decimal?>(Fields.MinimumCharge.Name);
				var adjustmentAmount = 0M;
				// The maximum is checked first: with UseMaximumCharge true, a maximum of 10 and a
				// base of 12.50 give -2.50; otherwise a minimum of 5 and a base of 3 give 2. Null
				// limits leave 0.
				if (useMaximumCharge.HasValue && useMaximumCharge.Value && maximumCharge.HasValue && initialCalculatedAmount > maximumCharge.Value)
				{
					adjustmentAmount = maximumCharge.Value - initialCalculatedAmount;
				}
				else if (minimumCharge.HasValue && initialCalculatedAmount < minimumCharge.Value)
				{
					adjustmentAmount = minimumCharge.Value - initialCalculatedAmount;
				}
				var ledgerEntryKey = ledgerEntryRow["ledger_entry_KEY"];
				// Looks for an adjusting row whose past-due and service-charge keys both equal
				// this entry's key.
				var adjustingServiceChargeRows = ledgerEntryServiceChargeTable.Select(
					// ReSharper disable StringLiteralTypo
					string.Format(new DataSetExpressionFormatter(), "{0:@}={1} and {2:@}={1}", Fields.PastDueLedgerEntryKey.Name, ledgerEntryKey, Fields.ServiceChargeLedgerEntryKey.Name)
					// ReSharper restore StringLiteralTypo
					);
				// A single match is overwritten with the new adjustment; an existing entry without
				// a match gets no new adjusting row.
				if (adjustingServiceChargeRows.Length == 1)
				{
					adjustingServiceChargeRows[0][Fields.CalculatedAmount.Name] = adjustmentAmount;
					adjustingServiceChargeRows[0][Fields.PostedOpenAmount.Name] = 0.00M;
				}
				else if (isNewLedgerEntry && adjustmentAmount != 0)
				{
					// Copies the sample's values, then points both keys at this entry so it is
					// recognised as an adjustment here and in BuildModels, with no posted open
					// amount.
					var adjustingServiceCharge = ledgerEntryServiceChargeTable.NewRow();
					DataSetTools.CopyRowValues(sampleServiceCharge, adjustingServiceCharge, null);
					adjustingServiceCharge[Fields.LedgerEntryTypeKey.Name] = LedgerEntryType.ServiceCharge;
					adjustingServiceCharge[Fields.PastDueLedgerEntryKey.Name] = ledgerEntryKey;
					adjustingServiceCharge[Fields.ServiceChargeLedgerEntryKey.Name] = ledgerEntryKey;
					adjustingServiceCharge[Fields.Amount.Name] = adjustmentAmount;
					adjustingServiceCharge[Fields.CalculatedAmount.Name] = adjustmentAmount;
					adjustingServiceCharge[Fields.PostedOpenAmount.Name] = 0.00M;
					ledgerEntryServiceChargeTable.Rows.Add(adjustingServiceCharge);
				}
				// Final charge is base plus adjustment, e.g. 12.50 + (-2.50) = 10.
				var serviceCharge = initialCalculatedAmount + adjustmentAmount;
				ledgerEntryRow[Fields.CalculatedAmount.Name] = serviceCharge;
				if (isNewLedgerEntry)
				{
					ledgerEntryRow["client_KEY"] = sampleServiceCharge["client_KEY"];
					ledgerEntryRow["posted_open_amount"] = postedOpenAmount;
					ledgerEntryRow["amount"] = serviceCharge;
					// Both dates are the day before the exclusive charge date.
					ledgerEntryRow["control_date"] = serviceChargeDateExclusive.AddDays(-1D);
					ledgerEntryRow["entry_date"] = ledgerEntryRow["control_date"];
					ledgerEntryRow["ledger_entry_type_KEY"] = (int)LedgerEntryType.ServiceCharge;
					ledgerEntryRow["client__client_id"] = sampleServiceCharge["client__client_id"];
					ledgerEntryTable.Rows.Add(ledgerEntryRow);
				}
			}
		}

		/// <summary>
		/// With an int staff key, each entry gets that staff key and a newly allocated ledger entry
		/// key passed to its details; otherwise PostedStaffKey is cleared. Rows and their children
		/// are merged into an empty ledger entry dataset.
		/// </summary>
		public static DataSet GetDataSetForSave(ICommonDataService dataService, IEnumerable<IServiceChargeSummaryModel> serviceChargeSummaryModels, object postedStaffKey)
		{
			var dataSet = LedgerEntryEntity.Instance.GetEmpty();
			LedgerEntryServiceChargeEntity.Instance.FillSchema(dataSet);
			DataSetTools.AddRelation(dataSet, "Ledger_Entry", "ledger_entry_KEY", "Ledger_Entry_Service_Charge", (string)LedgerEntryServiceChargeEntity.ServiceChargeLedgerEntryKey);
			var ledgerEntryRows = new List<DataRow>();
			var ledgerEntryServiceChargeRows = new List<DataRow>();
			foreach (var serviceChargeModel in serviceChargeSummaryModels)
			{
				var ledgerEntryRow = serviceChargeModel.DataRow;
				if (postedStaffKey is int)
				{
					serviceChargeModel.PostedStaffKey = (int)postedStaffKey;
					var ledgerEntryKey = dataService.AllocateUniqueIdentifier(LedgerEntryEntity.Instance);
					ledgerEntryRow["ledger_entry_KEY"] = ledgerEntryKey;
					foreach (var serviceChargeDetailModel in serviceChargeModel.ServiceChargeDetails)
					{
						serviceChargeDetailModel.UpdateLedgerEntryKey(ledgerEntryKey);
					}
				}
				else
				{
					serviceChargeModel.PostedStaffKey = null;
				}
				ledgerEntryRows.Add(ledgerEntryRow);
				// GetChildRows matches on the parent's current key, after any new key set above,
				// and throws if the row's dataset has no relation of this name.
				var ledgerEntryServiceChargeRowsForLedgerEntry = ledgerEntryRow.GetChildRows(@"FK_Ledger_Entry_Service_Charge__Ledger_Entry__service_charge__ledger_entry_KEY");
				ledgerEntryServiceChargeRows.AddRange(ledgerEntryServiceChargeRowsForLedgerEntry);
			}
			// Parents are merged before children; MissingSchemaAction.Ignore drops source columns
			// the save schema lacks.
			dataSet.Merge(ledgerEntryRows.ToArray(), false, MissingSchemaAction.Ignore);
			dataSet.Merge(ledgerEntryServiceChargeRows.ToArray(), false, MissingSchemaAction.Ignore);
			// With DBNull every merged row is deleted, children before parents; Added rows are
			// removed outright, others stay as Deleted.
			if (postedStaffKey is DBNull)
			{
				foreach (var ledgerEntryServiceChargeRow in dataSet.Tables["Ledger_Entry_Service_Charge"].Select())
				{
					ledgerEntryServiceChargeRow.Delete();
				}
				foreach (var ledgerEntry in dataSet.Tables["Ledger_Entry"].Select())
				{
					ledgerEntry.Delete();
				}
			}
			return dataSet;
		}


		private static DataSet GetModelDataSet()
		{
			// Invariant culture keeps string comparison and sorting in these tables independent of
			// the user's culture.
			var modelDataSet = new DataSet { Locale = System.Globalization.CultureInfo.InvariantCulture };
			// With constraints off, rows are not checked against unique or foreign key constraints
			// while loaded and edited.
			modelDataSet.EnforceConstraints = false;
			LedgerEntryServiceChargeEntity.Instance.FillSchema(modelDataSet);

			var serviceChargeTable = modelDataSet.Tables["Ledger_Entry_Service_Charge"];
			// Holds values read from each charge row later, such as the client id, open amount and
			// the charge limits used when adjusting.
			serviceChargeTable.Columns.Add(Fields.LedgerEntryTypeKey.Name, typeof(int));
			serviceChargeTable.Columns.Add(Fields.EntryNumber.Name, typeof(int));
			serviceChargeTable.Columns.Add(Fields.EntryDate.Name, typeof(DateTime));
			serviceChargeTable.Columns.Add(Fields.Reference.Name, typeof(string));
			serviceChargeTable.Columns.Add(Fields.ClientKey.Name, typeof(int));
			serviceChargeTable.Columns.Add(Fields.GalsaVelscription.Name, typeof(string));
			serviceChargeTable.Columns.Add(Fields.ClientClientId.Name, typeof(string));
			serviceChargeTable.Columns.Add(Fields.ClientOfficeOfficeId.Name, typeof(string));
			serviceChargeTable.Columns.Add(Fields.ClientPartnerStaffStaffId.Name, typeof(string));
			serviceChargeTable.Columns.Add(Fields.ClientManagerStaffStaffId.Name, typeof(string));
			serviceChargeTable.Columns.Add(Fields.PostedOpenAmount.Name, typeof(decimal));
			serviceChargeTable.Columns.Add(Fields.ServiceChargeTypeKey.Name, typeof(int));
			serviceChargeTable.Columns.Add(Fields.AnnualRate.Name, typeof(decimal));
			serviceChargeTable.Columns.Add(Fields.MinimumBalance.Name, typeof(decimal));
			serviceChargeTable.Columns.Add(Fields.MinimumCharge.Name, typeof(decimal));
			serviceChargeTable.Columns.Add(Fields.MaximumCharge.Name, typeof(decimal));
			serviceChargeTable.Columns.Add(Fields.UseMaximumCharge.Name, typeof(bool));

			LedgerEntryEntity.Instance.FillSchema(modelDataSet);
			modelDataSet.Tables["Ledger_Entry"].Columns.Remove(Fields.AppliedAmount.Name);
			return modelDataSet;
		}

		/// <summary>
		/// Groups charge rows by service-charge ledger entry key in ascending order, so negative
		/// keys come before existing ones.
		/// </summary>
		private static IOrderedEnumerable<IGrouping<object, DataRow>> GetLedgerEntrySummaries(DataTable ledgerEntryServiceChargeTable)
		{
			return from ledgerEntryServiceCharge in ledgerEntryServiceChargeTable.AsEnumerable() 
				group ledgerEntryServiceCharge by ledgerEntryServiceCharge[Fields.ServiceChargeLedgerEntryKey.Name]
				into grouped orderby grouped.Key
				select grouped;
		}

		[NotNull]
		private static BindingList<IServiceChargeSummaryModel> BuildModels(DataSet ledgerEntryServiceChargeDataSet)
		{
			var results = new BindingList<IServiceChargeSummaryModel>();
			var ledgerEntryTable = ledgerEntryServiceChargeDataSet.Tables["Ledger_Entry"];
			foreach (DataRow ledgerEntryRow in ledgerEntryTable.Rows)
			{
				var serviceCharge = new ServiceChargeSummaryModel(ledgerEntryRow);
				var ledgerEntryServiceChargeRows = ledgerEntryRow.GetChildRows(@"FK_Ledger_Entry_Service_Charge__Ledger_Entry__service_charge__ledger_entry_KEY");
				foreach (var ledgerEntryServiceChargeRow in ledgerEntryServiceChargeRows)
				{
					// Rows with a negative key and zero Amount are left out of the details; rows
					// with a non-negative key are kept whatever their amount.
					if ((int)ledgerEntryServiceChargeRow[(string)LedgerEntryServiceChargeEntity.LedgerEntryServiceChargeKey] >= 0
						|| (decimal)ledgerEntryServiceChargeRow[Fields.Amount.Name] != 0M)
					{
						string reason = null;
						// An adjusting row gets "Imported" when it is the entry's only row,
						// otherwise "Maximum", or "Minimum" for a positive amount, e.g. -2.50 is
						// Maximum and 2 is Minimum; other rows keep a null reason.
						if ((int)ledgerEntryServiceChargeRow[Fields.PastDueLedgerEntryKey.Name] == (int)ledgerEntryServiceChargeRow[Fields.ServiceChargeLedgerEntryKey.Name])
						{
							if (ledgerEntryServiceChargeRows.Length == 1)
							{
								reason = "Imported";
							}
							else
							{
								reason = "Maximum";
								if ((decimal)ledgerEntryServiceChargeRow[Fields.Amount.Name] > 0M)
								{
									reason = "Minimum";
								}
							}
						}
						serviceCharge.ServiceChargeDetails.Add(new ServiceChargeDetailModel(serviceCharge, ledgerEntryServiceChargeRow, reason));
					}
				}
				results.Add(serviceCharge);
			}
			return results;

		}

	}
}
