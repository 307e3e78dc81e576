/*
 * Edits the period and year dates on the first Firm row and the list of firm ending dates in
 * Firm_Date, marking the facade dirty on column edits in either table. Load fills both tables and
 * adds a culture-formatted display column. Save refreshes firm settings when the firm row changed,
 * and Validate runs both the firm and firm-date checks. Initialize must run before Load, because
 * Load uses DataService.
 */
using System;
using System.Data;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules;
using TelveTro.Common;
using TelveTro.Common.Controls;
using TelveTro.Common.Security;
using TelveTro.Common.DataService;
using TelveTro.PracticeSchema;
using Entities = TelveTro.PracticeSchema.Entities;

namespace TelveTro.Practice.Core.Facade
{
	public class FirmDateFacade : SetupFacade
	{
		/// <summary>
		/// Names a display column that Load adds to Firm_Date, holding each ending date as
		/// short-date text in the current culture.
		/// </summary>
		public const string EndingDateString = "ending_date_string";
        private readonly DataTable _firmDateTable;
        private readonly DataTable _firmTable;

		public FirmDateFacade()
		{
			FirmDateEntity.Instance.FillSchema(this, false);
			FirmEntity.Instance.FillSchema(this, false);

			_firmDateTable = Tables["Firm_Date"];
			_firmDateTable.ColumnChanged += ColumnChangedDirty;

			_firmTable = Tables["Firm"];
			_firmTable.ColumnChanged += ColumnChangedDirty;
    }

		public DataTable FirmDateTable => _firmDateTable;

		public DataTable FirmTable => _firmTable;

        public DateTime PeriodBeginDate
		{
			get
			{
				DataRow row = _firmTable.Rows[0];
				return (DateTime) row["period_begin_date"];
			}
			// Writing only when the value actually changes stops an equal value from raising
			// ColumnChanged and marking the facade dirty. All four date properties work this way
			// on row 0 of Firm.
			set
			{
				DataRow row = _firmTable.Rows[0];
				if (value != (DateTime)row["period_begin_date"])
				row["period_begin_date"] = value;
			}
		}

		public DateTime PeriodEndDate
		{
			get
			{
				DataRow row = _firmTable.Rows[0];
				return (DateTime) row["period_end_date"];
			}
			set
			{
				DataRow row = _firmTable.Rows[0];
				if (value != (DateTime)row["period_end_date"])
				row["period_end_date"] = value;
			}
		}

		public DateTime YearBeginDate
		{
			get
			{
				DataRow row = _firmTable.Rows[0];
				return (DateTime) row["year_begin_date"];
			}
			set
			{
				DataRow row = _firmTable.Rows[0];
				if (value != (DateTime)row["year_begin_date"])
				row["year_begin_date"] = value;
			}
		}

        public DateTime YearEndDate
		{
			get
			{
				DataRow row = _firmTable.Rows[0];
				return (DateTime) row["year_end_date"];
			}
			set
			{
				DataRow row = _firmTable.Rows[0];
				if (value != (DateTime)row["year_end_date"])
				row["year_end_date"] = value;
			}
		}

		public void Load()
		{
			DataSet dataSet = DataService.Get("Firm_Date");
			DataTable table = dataSet.Tables["Firm_Date"];
			table.Columns.Add(EndingDateString, typeof(string));
			foreach (DataRow row in table.Rows)
			{
				row[EndingDateString] = ((DateTime) row[FirmDateEntity.EndingDate]).ToString("d", Formatter.CurrentCulture);
			}
			// AcceptChanges keeps the rows Unchanged after the text column is filled.
			// MissingSchemaAction.Add carries that extra column into this set's Firm_Date table.
			table.AcceptChanges();
			Merge(dataSet, false, MissingSchemaAction.Add);

			Merge(DataService.Get("Firm"));

			// Clears any dirty mark raised while the tables were loading.
			SetDirty(false);
		}

		public static void AddNewEndingDate( DataTable firmDateTable, FirmDateType type, DateTime endingDate )
		{
			DataRow row = firmDateTable.NewRow();
			row[FirmDateEntity.FirmDateTypeKey] = (int) type;
			row[FirmDateEntity.EndingDate] = endingDate;
            firmDateTable.Rows.Add(row);
		}

		public static void AddNewEndingDate( DataTable firmDateTable, FirmDateType type, DateTime endingDate, DateTime oldEndingDate )
		{
            // The second-to-last row is used when its type matches; otherwise the last row is
            // used. That row is removed when its item 5 date equals oldEndingDate, differs from
            // endingDate, and item 6 is empty text. Any exception, such as fewer than two rows,
            // skips the removal, and the new row is still added.
            try
            {
                var previousRow = firmDateTable.Rows[firmDateTable.Rows.Count - 2];
                var endingCharacterRow = firmDateTable.Rows[firmDateTable.Rows.Count - 1];
                DataRow useRow;
                if ((int)previousRow[FirmDateEntity.FirmDateTypeKey] == (int)type)
                {
                    useRow = previousRow;
                }
                else
                {
                    useRow = endingCharacterRow;
                }
                var oldDate = DateTime.Parse(useRow.ItemArray[5].ToString());

                if (oldDate != endingDate && oldDate == oldEndingDate && useRow.ItemArray[6].ToString() == string.Empty)
                {
                    firmDateTable.Rows.Remove(useRow);
                }
            }
            catch (Exception ex)
            {
                var s = ex.Message;
            }

            DataRow row = firmDateTable.NewRow();
            row[FirmDateEntity.FirmDateTypeKey] = (int)type;
            row[FirmDateEntity.EndingDate] = endingDate;
            firmDateTable.Rows.Add(row);
        }

		protected override void OnInitialize()
		{
			DataService = ServiceManager.CurrentDataService;

			EntityTools.AddRelations(DataService, this);

			base.OnInitialize();
		}

		public override bool Save()
		{
			// see if firm
			bool refreshSettings = (Tables["Firm"].Rows[0].RowState == DataRowState.Modified);
			if (base.Save())
			{
				if (refreshSettings)
					PracticeSchema.Settings.FirmSettings.Refresh(ServiceManager.CurrentDataService);

				return true;
			}
			return false;
		}

        public override bool Validate(DataSet dataSet)
        {
            DataSetTools.ClearErrors(dataSet);
            var valid = new Firm(dataSet, DataService).DataValidation();
            // The &= operator does not short-circuit, so firm-date validation runs and records its
            // errors even after firm validation fails.
            valid &= new FirmDate(dataSet, DataService).DataValidation();
            return valid;
        }
	}
}
