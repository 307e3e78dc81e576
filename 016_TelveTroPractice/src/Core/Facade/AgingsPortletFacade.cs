/*
 * Builds a two-row aging summary: one row for ledger entries and one for sheet entries, with open
 * amounts bucketed into columns by firm period ending date and a total for each row. RefreshData
 * runs LoadTables, which loads the firm dates, then the two aging tables, then builds the columns
 * from the derived dates, and finally fills the rows. The filter members, or else the inherited
 * client key, decide which entries are queried.
 */
using System;
using System.Collections;
using System.Data;
using System.Globalization;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Common.TypedDataSets;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Settings;

namespace TelveTro.Practice.Core.Facade
{
  public class AgingsPortletFacade : ClientPortletFacadeBase
  {
    private const int NumberOfPeriodsToCalculate = 5;
    private DataTable _firmDatesTable;
    private DataTable _sheetEntryAgingsTable;
    private DataTable _ledgerEntryAgingsTable;
    private FilterConfigurationDataSet _filterConfiguration;
    private int _filterId;
    /// <summary>
    /// Period ending dates, newest first. GeneratePeriodsDateString fills this list and
    /// CreateResultsTable reads it to name and date the columns.
    /// </summary>
    private readonly ArrayList _columnDates = new ArrayList();

    private bool LoadFirmDatesTable(ICommonDataService dataService)
    {
      DataSet ds = dataService.Get("Firm_Date");
      if (ds.Tables.Count != 1)
      {
        Logger.Warning("Could not access FirmDateEntity.");
        return false;
      }
      _firmDatesTable = ds.Tables[0];
      return true;
    }

    private bool LoadAgingsEntity(ICommonDataService dataService, FilterConfigurationDataSet filterConfiguration, int filterId)
    {
      // This must run after LoadFirmDatesTable, because the call selects from _firmDatesTable and
      // refills _columnDates. An empty result means fewer than two qualifying firm dates, and it
      // ends loading.
      string periodsDateString = GeneratePeriodsDateString();
      if (String.IsNullOrEmpty(periodsDateString))
      {
        return false;
      }
      string openDateString = FirmSettings.Instance.PeriodEndDate.AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
      if (String.IsNullOrEmpty(openDateString))
      {
        return false;
      }

      DataSet sheetEntryAgingSet;
      DataSet ledgerEntryAgingSet;
      // A non-null filter configuration takes precedence and scopes both queries by filter id.
      // Otherwise a client key other than -1 scopes them to that client, optionally with its
      // family. Without either, the queries cover every entry open on the day after the period end
      // date.
      if (filterConfiguration != null)
      {
        sheetEntryAgingSet = dataService.Get("Sheet_Entry_Aging", null, filterConfiguration, filterId,
          NameValuePair.Build("open_date", openDateString));
        ledgerEntryAgingSet = dataService.Get("Ledger_Entry_Aging", null, filterConfiguration, filterId,
          NameValuePair.Build("open_date", FirmSettings.Instance.PeriodEndDate.AddDays(1)));
      }
      else if (ClientKey != -1)
      {
        sheetEntryAgingSet = dataService.Get("Sheet_Entry_Aging", null,
          NameValuePair.Build("open_date", openDateString,
            "client_KEY", ClientKey,
            "by_client_family", IncludeClientFamilyData));
        ledgerEntryAgingSet = dataService.Get("Ledger_Entry_Aging", null,
          NameValuePair.Build("open_date", openDateString,
            "client_KEY", ClientKey,
            "by_client_family", IncludeClientFamilyData));
      }
      else
      {
        sheetEntryAgingSet = dataService.Get("Sheet_Entry_Aging", null,
          NameValuePair.Build("open_date", openDateString));
        ledgerEntryAgingSet = dataService.Get("Ledger_Entry_Aging", null,
          NameValuePair.Build("open_date", openDateString));
      }
      if (sheetEntryAgingSet.Tables.Count != 1)
      {
        Logger.Warning("AgingsPortletFacade expected exactly one table in sheetEntryAgingSet.");
        return false;
      }

      if (ledgerEntryAgingSet.Tables.Count != 1)
      {
        Logger.Warning("AgingsPortletFacade expected exactly one table in ledgerEntryAgingSet.");
        return false;
      }

      _sheetEntryAgingsTable = sheetEntryAgingSet.Tables[0];
      _ledgerEntryAgingsTable = ledgerEntryAgingSet.Tables[0];

      return ((_sheetEntryAgingsTable != null) || (_ledgerEntryAgingsTable != null));
    }

    /// <summary>
    /// Selects firm dates of type key 2 that end on or before the period end date, newest first. It
    /// records all but the oldest as column dates and returns the day after each of up to five of
    /// them, as yyyy-MM-dd joined by semicolons.
    /// </summary>
    private string GeneratePeriodsDateString()
    {
      string datesString = String.Empty;
      string expression = String.Format(new DataSetExpressionFormatter(), "{0:@} = {1} AND {2:@} <= {3}",
        FirmDateEntity.FirmDateTypeKey, 2, FirmDateEntity.EndingDate, FirmSettings.Instance.PeriodEndDate);
      string sort = StringFormatter.Format("{0} DESC", FirmDateEntity.EndingDate);
      DataRow[] dateRows = _firmDatesTable.Select(expression, sort);

      _columnDates.Clear();
      // Counts down so the last row, the oldest date, is the one skipped. For rows ending D1 > D2
      // > D3 the column dates become D1 and D2.
      int endDateColumnOffset = dateRows.Length - 1;
      foreach (DataRow row in dateRows)
      {
        if (endDateColumnOffset != 0)
        {
          _columnDates.Add((DateTime) row[FirmDateEntity.EndingDate]);
        }
        endDateColumnOffset--;
      }

      // This walks the same rows again. With three rows the string is D1 plus one day, then D2
      // plus one day. With one row or none it stays empty.
      for (int index = 0; index < (dateRows.Length - 1) && index < NumberOfPeriodsToCalculate; index++)
      {
        DataRow row = dateRows[index];
        datesString += ((DateTime) row[FirmDateEntity.EndingDate]).AddDays(1).ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ";";
      }
      if (datesString.Length > 0)
      {
        datesString = datesString.Remove(datesString.Length - 1, 1);
      }
      return datesString;
    }

    private void CreateResultsTable()
    {
      ResultsTable = new DataTable
      {
        Locale = CultureInfo.InvariantCulture,
        TableName = "ResultsTable"
      };
      ResultsTable.Columns.Add("LabelColumn");
      // Column names are the dates in the current culture's short date format. The last column
      // built gets a + suffix because GenerateRows also adds every older entry into it.
      for (int index = 0; (index < _columnDates.Count) && index < NumberOfPeriodsToCalculate; index++)
      {
        var date = (DateTime) _columnDates[index];
        string columnName = date.ToString("d", Formatter.CurrentCulture);
        if (index == (_columnDates.Count - 1) || index == NumberOfPeriodsToCalculate - 1)
        {
          columnName += "+";
        }
        // A default of 0 lets AddToResults cast and add to a cell that no entry has touched yet.
        var column = new DataColumn(columnName, typeof (decimal))
        {
          DefaultValue = 0m
        };
        column.ExtendedProperties.Add("upper_date", date);
        ResultsTable.Columns.Add(column);
      }
      ResultsTable.Columns.Add("Totals", typeof (decimal));
    }

    // Merges rows of Select(sQuery) with rows in dataRow and returns result in dataRow.
    private static void AddToResults(ref decimal aTotal, DataTable table, string sQuery, DataRow aRow, string sColName)
    {
      // Each matching row's posted_open_amount goes both into the named cell of aRow and into the
      // caller's running total, so the Totals cell equals the sum of the date cells.
      DataRow[] rows = table.Select(sQuery);
      foreach (DataRow row in rows)
      {
        var amount = (decimal) row["posted_open_amount"];

        aRow[sColName] = (decimal) aRow[sColName] + amount;

        aTotal += amount;
      }
    }

    private void GenerateRows()
    {
      DataRow ledgerEntryResultsRow = ResultsTable.NewRow();
      DataRow sheetEntryResultsRow = ResultsTable.NewRow();
      var sheetEntryTotal = 0m;
      var ledgerEntryTotal = 0.0m;
      DateTime upperDate = DateTime.MinValue; // The date that makes makes sroted data query fill the column spanning from it to the 'next' date
      string columnName = String.Empty; // Name of the column that is being filled

      // For every period that fits into a column fill in sheet and ledger entries quantity.  
      foreach (DataColumn column in ResultsTable.Columns)
      {
        // Only date columns carry upper_date. An entry lands in a column only when its upper_date
        // equals that column's date exactly.
        if (column.ColumnName != "LabelColumn" && column.ColumnName != "Totals")
        {
          columnName = column.ColumnName;
          upperDate = (DateTime)column.ExtendedProperties["upper_date"];
          string query = string.Format(new DataSetExpressionFormatter(), "{0:@} = {1}", "upper_date", upperDate);
          AddToResults(ref sheetEntryTotal, _sheetEntryAgingsTable, query, sheetEntryResultsRow, columnName);
          AddToResults(ref ledgerEntryTotal, _ledgerEntryAgingsTable, query, ledgerEntryResultsRow, columnName);
        }
      }

      // Add the ones that did not fit into any of our colunmns.
      var olderEntriesQuery = string.Format(new DataSetExpressionFormatter(), "{0:@} < {1}", "upper_date", upperDate);
      // After the loop, upperDate and columnName still hold the last, oldest date column, so
      // entries with an earlier upper_date are added into that + column. With column dates D1 and
      // D2, an entry at D3 goes to the D2+ column.
      AddToResults(ref sheetEntryTotal, _sheetEntryAgingsTable, olderEntriesQuery, sheetEntryResultsRow, columnName);
      AddToResults(ref ledgerEntryTotal, _ledgerEntryAgingsTable, olderEntriesQuery, ledgerEntryResultsRow, columnName);

      // Fill sums and labels
      ledgerEntryResultsRow["Totals"] = ledgerEntryTotal;
      sheetEntryResultsRow["Totals"] = sheetEntryTotal;
      ledgerEntryResultsRow[AgingsPortletFacadeStringConstants.LabelColumnName] = AgingsPortletFacadeStringConstants.ArLabel;
      sheetEntryResultsRow[AgingsPortletFacadeStringConstants.LabelColumnName] = AgingsPortletFacadeStringConstants.WipLabel;

      // add the rows
      ResultsTable.Rows.Add(ledgerEntryResultsRow);
      ResultsTable.Rows.Add(sheetEntryResultsRow);
    }

    private bool LoadTables()
    {
      IDataService dataService = ServiceManager.CurrentDataService;
      if (!LoadFirmDatesTable(dataService) || !LoadAgingsEntity(dataService, _filterConfiguration, _filterId))
      {
        return false;
      }
      CreateResultsTable();
      GenerateRows();
      return true;
    }

    /// <summary>
    /// The success flag of LoadTables is dropped. When loading stops before CreateResultsTable,
    /// ResultsTable keeps whatever it held before.
    /// </summary>
    public override void RefreshData()
    {
      LoadTables();
    }

    public FilterConfigurationDataSet FilterConfiguration
    {
      set { _filterConfiguration = value; }
    }

    public int FilterId
    {
      set { _filterId = value; }
    }
  }
}
