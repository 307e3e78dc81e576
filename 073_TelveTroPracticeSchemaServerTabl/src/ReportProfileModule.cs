/*
 * Validates report profiles so that no two profiles with the same staff key and report type share
 * a description, ignoring case. After base validation passes, an added or modified row is compared
 * against every stored profile that has the same staff key (or also none) and report type but a
 * different profile key. The first clash puts a column error on the description.
 */
using System;
using System.Data;
using TelveTro.PracticeSchema.Online;
using TelveTro.Common;
using TelveTro.Common.DataService;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	using TableModules = TelveTro.PracticeSchema.TableModules;

	/// <summary>
	/// Provides access to the report profile table.  Validates that each profile description is unique.
	/// </summary>
	internal class ReportProfileModule : ServerTableModuleBase
	{
        public ReportProfileModule(DataSet data, ServerTableModuleContext context)
            : base(new TableModules.ReportProfile(data, context.DataService), context)
        {
        }

	    public override bool ValidateDataRow(DataRow row)
	    {
            // Stops early when the base rules fail, so the uniqueness query runs only for
            // otherwise valid rows.
            if (!base.ValidateDataRow(row))
                return false;

            if (row.RowState == DataRowState.Added || row.RowState == DataRowState.Modified)
            {
                // A null staff key must be matched with IS NULL, because an equality test against
                // null matches no rows.
                var staffKeyFilter = (row[ReportProfileEntity.StaffKey] == DBNull.Value) ? 
                    "IS NULL" : string.Format(new DataSetExpressionFormatter(), "= {0}", row[ReportProfileEntity.StaffKey]);
                // Loads the whole report profile table and then narrows it in memory with the view
                // filter.
                var reportProfileData = DataService.Get(ReportProfileEntity._TableName);
                var checkView = TelveTro.Common.DataSetTools.GetDataView(reportProfileData.Tables[ReportProfileEntity._TableName], 
                    string.Format(new DataSetExpressionFormatter(), "{0:@} {1:@} AND {2:@} = {3} AND {4:@} <> {5}",
                    ReportProfileEntity.StaffKey, staffKeyFilter,
                    ReportProfileEntity.ReportTypeKey, row[ReportProfileEntity.ReportTypeKey],
                    ReportProfileEntity.ReportProfileKey, row[ReportProfileEntity.ReportProfileKey]));
                var description = (string)ReportProfileEntity.Description;
                var value = row[description].ToString();
                var upperValue = value.ToUpperInvariant();
                foreach (DataRowView drv in checkView)
                {               
                    // Both sides are upper-cased invariantly, so "Monthly" and "MONTHLY" both
                    // become "MONTHLY" and count as duplicates.
                    if (upperValue.Equals(drv[description].ToString().ToUpperInvariant() ))
                    {
                        row.SetColumnError(description, TableModules.TableModuleData.GetColumnMustBeUniqueError("Report_Profile", description, DataService, row));
                        break;
                    }
                }
            }
            // Also returns false for errors already on the row before this check.
            return ! row.HasErrors;
        }
	}
}
