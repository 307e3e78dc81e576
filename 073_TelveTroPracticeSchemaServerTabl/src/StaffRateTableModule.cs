/*
 * Server rules for staff rate rows: an existing row may not be moved to another staff member, and
 * duplicate effective-date errors are reworded with the staff id and the date.
 */
using System;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema.TableModules;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.Server.TableModules
{
	[UsedImplicitly]
	internal class StaffRateTableModule : ServerTableModuleBase
	{
		public StaffRateTableModule(DataSet data,ServerTableModuleContext context) : base(new StaffRateTable(data,context.DataService),context)
		{
		}

		public override bool ValidateDataRow(DataRow row)
		{
			// Only a row with both versions, meaning an edited existing row, is checked; added
			// rows lack an Original version and deleted rows lack a Current one.
			if (row.HasVersion(DataRowVersion.Original) && row.HasVersion(DataRowVersion.Current) && !row[StaffRateTableEntity.StaffKey,DataRowVersion.Original].Equals(row[StaffRateTableEntity.StaffKey,DataRowVersion.Current]))
			{
				row.SetColumnError(StaffRateTableEntity.StaffKey,StringFormatter.Format(ServerStrings.StaffRateTableModule_EffectiveDateTransferError(DataService.LanguageProvider.Language),"<Staff>"));
				return false;
			}
			return base.ValidateDataRow(row);
		}

		public override void ClarifyErrorMessages(DataRow row)
		{
			base.ClarifyErrorMessages(row);
			if (row.HasErrors)
			{
				DataColumn  effectiveDateColumn=row.Table.Columns[StaffRateTableEntity.EffectiveDate];

				if (effectiveDateColumn!=null && row.GetColumnsInError().Contains(effectiveDateColumn))
				{
					ExtendedRowErrors   extendedErrors=row.Table.GetExtendedRowErrors();
					string              errorText=row.GetColumnError(effectiveDateColumn);
					// The extended error is looked up by the column's error text, so that text
					// must match the one stored with the extended error.
					ExtendedRowError    extendedError=extendedErrors[errorText];

					if (extendedError!=null && extendedError.Reference=="DuplicateKeyError")
					{
						// The staff row is sought in the data set or the database; if none is
						// found, the original message stays.
						DataRow staff=DataSetToolsInPractice.FindRowInDataSetOrDatabase(DataService,StaffEntity.Instance,new object[] {row[StaffRateTableEntity.StaffKey]},row.Table.DataSet,new FieldReference[] {Fields.StaffKey,Fields.StaffId});

						if (staff!=null)
						{
							errorText=StringFormatter.Format(ServerStrings.StaffRateTableModule_StaffAlreadyHasEffectiveDateError(DataService.LanguageProvider.Language),"<Staff>",staff.Field<string>("staff_id"),row.Field<DateTime>(StaffRateTableEntity.EffectiveDate).ToString("d",DataService.GetFormatProvider()));
							// The column error and the extended error both get the new text, and
							// the extended errors are written back to the table.
							row.SetColumnError(effectiveDateColumn,errorText);
							extendedError.Message=errorText;
							row.Table.SetExtendedRowErrors(extendedErrors);
						}
					}
				}
			}
		}
	}
}
