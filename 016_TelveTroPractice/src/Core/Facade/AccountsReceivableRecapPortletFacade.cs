/*
 * Fetches an accounts receivable recap for the BeginDate–EndDate range and exposes one summary row
 * as decimal properties. RefreshData picks one of four parameter sets for the same data-service
 * query: a filter configuration, no client key, a client with its family, or a single client. It
 * keeps the first table, and that table's row only when there is exactly one row. The balance and
 * activity properties read that cached row and fall back to zero when there is no row or the value
 * is DBNull. FilterConfiguration and FilterId are write-only and must be set before RefreshData to
 * take effect.
 */
using System.Data;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.TypedDataSets;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Core.Facade
{
  public class AccountsReceivableRecapPortletFacade : ClientPortletFacadeBase
  {
    private FilterConfigurationDataSet _filterConfiguration;
    private int _filterId;

    public FilterConfigurationDataSet FilterConfiguration
    {
      set
      {
        _filterConfiguration = value;
      }
    }

    public int FilterId
    {
      set
      {
        _filterId = value;
      }
    }

    public override void RefreshData()
    {
      base.RefreshData();

      // Both a configuration and a non-zero id are needed. A zero FilterId falls through to the
      // client-key branches even when a configuration is set.
      if (_filterConfiguration != null && _filterId != 0)
      {
        var values = NameValuePair.Build("lower_date", BeginDate, "upper_date", EndDate, "Use Client Filter", true);
        ResultsSet = ServiceManager.CurrentDataService.Get("Accounts_Receivable_Recap_Portlet_Data", null, _filterConfiguration, _filterId, values);
      }
      else if (ClientKey == -1)
      {
        // A ClientKey of -1 sends only the date range, with no client key parameter.
        var values = NameValuePair.Build("lower_date", BeginDate, "upper_date", EndDate);
        ResultsSet = ServiceManager.CurrentDataService.Get("Accounts_Receivable_Recap_Portlet_Data", null, values);
      }
      else if (IncludeClientFamilyData)
      {
        ResultsSet = ServiceManager.CurrentDataService.Get("Accounts_Receivable_Recap_Portlet_Data", null, NameValuePair.Build(
          "lower_date", BeginDate,
          "upper_date", EndDate,
          "Client Key", ClientKey,
          "Include Client Family", true));
      }
      else
      {
        ResultsSet = ServiceManager.CurrentDataService.Get("Accounts_Receivable_Recap_Portlet_Data", null, NameValuePair.Build(
          "lower_date", BeginDate,
          "upper_date", EndDate,
          "Client Key", ClientKey));
      }

      if (ResultsSet.Tables.Count == 1)
      {
        ResultsTable = ResultsSet.Tables[0];
        // Zero rows or more than one row leave _resultsRow null, so every amount property then
        // reports zero.
        _resultsRow = (ResultsTable.Rows.Count == 1) ? ResultsTable.Rows[0] : null;
      }
      else
      {
        // Both fields are reset together, so the properties cannot read a row left from an earlier
        // refresh.
        ResultsTable = null;
        _resultsRow = null;
        Common.Log.Logger.Warning("Expected exactly one result table from AccountsReceivableRecapPortletDataEntity.");
      }
    }

    private DataRow _resultsRow;

    public decimal BeginningBalance
    {
      get
      {
        // Unlike GetValue, this also checks ResultsTable. Both fields are nulled together, so the
        // results match.
        if (ResultsTable == null)
        {
          return decimal.Zero;
        }

        if (_resultsRow != null && _resultsRow[AccountsReceivableRecapPortletDataEntity.BeginningBalance] != System.DBNull.Value)
        {
          return (decimal)_resultsRow[AccountsReceivableRecapPortletDataEntity.BeginningBalance];
        }

        return decimal.Zero;
      }
    }

    /// <summary>
    /// Returns zero for a missing row or a DBNull cell. A non-null cell is unboxed directly, so it
    /// must actually hold a decimal or the cast throws InvalidCastException.
    /// </summary>
    private decimal GetValue(string columnName)
    {
      if (_resultsRow == null)
      {
        return decimal.Zero;
      }

      if (_resultsRow[columnName] != System.DBNull.Value)
      {
        return (decimal)_resultsRow[columnName];
      }

      return decimal.Zero;
    }

    public decimal EndingBalance
    {
      get
      {
        return GetValue(AccountsReceivableRecapPortletDataEntity.EndingBalance);
      }
    }

    public decimal Invoices
    {
      get
      {
        return GetValue(AccountsReceivableRecapPortletDataEntity.Invoice);
      }
    }

    public decimal Receipts
    {
      get
      {
        return GetValue(AccountsReceivableRecapPortletDataEntity.AccountsReceivableReceived);
      }
    }

    public decimal Adjustments
    {
      get
      {
        return GetValue(AccountsReceivableRecapPortletDataEntity.AccountsReceivableAdjustment);
      }
    }

    public decimal ServiceCharges
    {
      get
      {
        return GetValue(AccountsReceivableRecapPortletDataEntity.AccountsReceivableServiceCharge);
      }
    }
  }
}
