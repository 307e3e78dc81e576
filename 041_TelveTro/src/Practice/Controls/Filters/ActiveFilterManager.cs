/*
 * Keeps the current staff member's saved active filters in a local DataSet and serves lookups,
 * adds, updates, removals and saves on it through one shared instance that loads on first use.
 * Each access through Instance retries the load until one succeeds. Until then, the methods that
 * read or change filters return null, -1 or an empty string, or do nothing. Rows are found by a
 * composite key of filter type list name, staff key and description. That key is swapped for the
 * active filter key only while SaveActiveFilters writes changes back. FilterProvider events for a
 * filter key update or delete matching rows and raise FilterRefresh, and the class also converts
 * between filter type IDs, list names and descriptions and fetches filter result tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;

using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Schema;
using TelveTro.Common.TypedDataSets;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Controls.Filters
{
// ReSharper disable RedundantNameQualifier
  public class ActiveFilterManager : TelveTro.Common.Controls.Filters.IActiveFilterManager
  {
    /// <summary>
    /// Created by the type initializer; with the constructor private this is the only instance, so
    /// the event subscriptions in the constructor are made once.
    /// </summary>
    private static readonly ActiveFilterManager _instance = new ActiveFilterManager();

    private ActiveFilterManager()
    {
      // Runs first so both DataSet fields are set before any event handler or property can reach
      // them.
      Clear();

      // These events are subscribed through the FilterProvider type itself and this class never
      // unsubscribes, so the instance keeps receiving them; both handlers do nothing until a load
      // has succeeded.
      FilterProvider.ActiveFilterRefresh += FilterProvider_ActiveFilterRefresh;
      FilterProvider.ActiveFilterRemove += FilterProvider_ActiveFilterRemove;
    }

    public static ActiveFilterManager Instance
    {
      get 
      {
        // Each access tries a load when none has succeeded yet, so a failed first load is retried
        // on the next access, and after ClearInstance the next access reloads from the data
        // service.
        _instance.Initialize();
        return _instance;
      }
    }

    private void Initialize()
    {
      if (_initialized)
      {
        return;
      }
      try
      {
        // Fetches only the Active_Filter rows whose staff key is the current user's.
        var activeFilters =
          ServiceManager.CurrentDataService.Get(
                                      "Active_Filter",
                                      null,
                                      NameValuePair.Build(ActiveFilterEntity.StaffKey,
                                                          ServiceManager.CurrentAuthorization.StaffKey));
        // The local DataSet is empty on every attempt, because it starts that way and every
        // failure calls Clear.
        _activeFilters.Merge(activeFilters);
        // Must succeed before the flag is set: if loaded rows repeat a list name, staff key and
        // description, setting the key throws and the catch resets everything.
        ChangePrimaryKey(true);
        _initialized = true;
      }
      catch (Exception)
      {
        // Any failure leaves the manager unloaded with fresh empty DataSets, so the next Instance
        // access tries again.
        Clear();
      }
    }

    /// <summary>
    /// True sets the composite key of list name, staff key and description, which every Find call
    /// here passes in that order; false sets the single active filter key column, used only while
    /// saving.
    /// </summary>
    private void ChangePrimaryKey(bool toLocalPrimaryKey)
    {
      if (toLocalPrimaryKey)
      {
        _activeFilters.Tables["Active_Filter"].PrimaryKey = new[]
                                                                         {
                                                                           _activeFilters.Tables["Active_Filter"].Columns[ActiveFilterEntity.FilterFilterTypeListName],
                                                                           _activeFilters.Tables["Active_Filter"].Columns[ActiveFilterEntity.StaffKey],
                                                                           _activeFilters.Tables["Active_Filter"].Columns[ActiveFilterEntity.Description],
                                                                         };
      }
      else
      {
        _activeFilters.Tables["Active_Filter"].PrimaryKey = new[]
                                                                         {
                                                                           _activeFilters.Tables["Active_Filter"].Columns[ActiveFilterEntity.ActiveFilterKey]
                                                                         };
      }
    }

    /// <summary>
    /// Staff_Benefit, Client and Contact are the only types refused; any other ID, including one
    /// not in the enum, is allowed. Only ConvertFilterTypeIDToDescription uses this.
    /// </summary>
    private static bool AllowCustomFilters(int filterTypeID)
    {
      switch (filterTypeID)
      {
        case (int)TelveTro.PracticeSchema.Enumerations.FilterType.Staff_Benefit:
        case (int)TelveTro.PracticeSchema.Enumerations.FilterType.Client:
        case (int)TelveTro.PracticeSchema.Enumerations.FilterType.Contact:
          return false;
      }

      return true;
    }

    /// <summary>
    /// Replaces both DataSets instead of emptying them, so references taken earlier from the two
    /// properties keep the old data; the new active filter DataSet has no tables until Initialize
    /// merges loaded ones.
    /// </summary>
    private void Clear()
    {
      _initialized = false;
      _filterResultDataSet = new DataSet("Filter_Result") { Locale = CultureInfo.InvariantCulture };
      _activeFilters = new DataSet { Locale = CultureInfo.InvariantCulture };
    }

    /// <summary>
    /// Drops all loaded data; the next Instance access reloads with whatever staff key is current
    /// at that time.
    /// </summary>
    public static void ClearInstance()
    {
      var instance = _instance;
      instance?.Clear();
    }

    /// <summary>
    /// Returns the FilterResult table of a newly filled filter configuration, or null when nothing
    /// is loaded or no refresh happens. A refresh happens when forceRefresh is true or the result
    /// DataSet has no table named after the list name.
    /// </summary>
    public DataTable GetFilterResultData(int filterKEY, string filterTypeListName, 
                                                string activeFilterDescription,
                                                NameValuePair[] keys, 
                                                bool forceRefresh)
    {
      if (!_initialized)
      {
        return null;
      }

      if (!_filterResultDataSet.Tables.Contains(filterTypeListName))
      {
        forceRefresh = true;
      }

      if (forceRefresh)
      {
        var filterConfigDataSet = RefreshFilter(filterTypeListName);

        // Fills the new configuration DataSet from the common data service for the given filter
        // key and key/value pairs; the returned table comes from this call.
        Common.Controls.CommonServiceManager.CurrentDataService
          .Get(null, null, filterConfigDataSet, filterKEY, keys);

        return filterConfigDataSet.Tables["FilterResult"];
      }
            
      return null;
    }

    /// <summary>
    /// Drops any result table cached under the list name, clearing its rows first, then returns a
    /// new FilterConfigurationDataSet filled by a FilterProvider over the common data service.
    /// </summary>
    private FilterConfigurationDataSet RefreshFilter(string filterTypeListName)
    {
      if (_filterResultDataSet.Tables.Contains(filterTypeListName))
      {
        _filterResultDataSet.Tables[filterTypeListName].Clear();
        _filterResultDataSet.Tables.Remove(filterTypeListName);
      }
            
      var filterConfigDataSet = new FilterConfigurationDataSet();
      var filterProvider = new FilterProvider(Common.Controls.CommonServiceManager.CurrentDataService);
      filterProvider.RefreshFilter(filterConfigDataSet);

      return filterConfigDataSet;
    }

    /// <summary>
    /// Adds a row for the current staff member unless one with the same list name and description
    /// exists, in which case it updates that row only when updateIfAlreadyExists is true. A new row
    /// stays in Added state until SaveActiveFilters sends it.
    /// </summary>
    private void AddActiveFilter(int filterKey, string filterTypeListName, string activeFilterDescription,
                                        bool updateIfAlreadyExists)
    {
      if (!_initialized)
      {
        return;
      }
      var row = _activeFilters
                    .Tables["Active_Filter"]
                    .Rows
                    .Find(new object[] {
                            filterTypeListName,
                            ServiceManager.CurrentAuthorization.StaffKey,
                            activeFilterDescription
                    });

      if (row != null)
      {
        // we already have a filter saved with this name
        if (updateIfAlreadyExists)
        {
          // Passes false so UpdateActiveFilter cannot call back into this method.
          UpdateActiveFilter(filterKey, filterTypeListName, activeFilterDescription, false);
        }
      }
      else
      {
        var newRow = _activeFilters.Tables["Active_Filter"].NewRow();
        newRow[ActiveFilterEntity.StaffKey] = ServiceManager.CurrentAuthorization.StaffKey;
        newRow[ActiveFilterEntity.FilterKey] = filterKey;
        newRow[ActiveFilterEntity.Description] = activeFilterDescription;
        newRow[ActiveFilterEntity.FilterFilterTypeListName] = filterTypeListName;
        _activeFilters.Tables["Active_Filter"].Rows.Add(newRow);
      }
    }

    private void RefreshActiveFilters(int filterKey)
    {
      if (!_initialized)
      {
        return;
      }
      // Rows are selected by the same key value they are then given, so the loop leaves values as
      // they are. Only rows that had no pending change are marked saved again, so pending edits,
      // adds and deletes are kept for SaveActiveFilters.
      var filter = string.Format(new TelveTro.Common.DataSetExpressionFormatter(), @"{0:@} = {1}",
                                        ActiveFilterEntity.FilterKey, filterKey);
            
      var rows = _activeFilters.Tables["Active_Filter"].Select(filter);
      foreach (DataRow row in rows)
      {
        var wasUnchanged = row.RowState == DataRowState.Unchanged;
        row[ActiveFilterEntity.FilterKey] = filterKey;
        if (wasUnchanged)
        {
          row.AcceptChanges();
        }
      }

      // Raised even when no row matched the filter key.
      FilterRefresh?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Finds the current staff member's row by list name and description and edits it inside one
    /// BeginEdit/EndEdit pair. The filter key is written only when above zero, so 0 or a negative
    /// key keeps the stored one, and text values are written only when not null. With no match,
    /// addIfDoesNotExist decides whether a row is added, passing false so AddActiveFilter cannot
    /// call back here.
    /// </summary>
    public void UpdateActiveFilter(int filterKey, string filterTypeListName, string activeFilterDescription, 
                                          bool addIfDoesNotExist)
    {
      if (!_initialized)
      {
        return;
      }
      var row = _activeFilters
                    .Tables["Active_Filter"]
                    .Rows
                    .Find(new object[] {
                            filterTypeListName,
                            ServiceManager.CurrentAuthorization.StaffKey,
                            activeFilterDescription
                    });
      
      if (row != null)
      {
        row.BeginEdit();
        if (filterKey > 0)
        {
          row[ActiveFilterEntity.FilterKey] = filterKey;
        }
        if (filterTypeListName != null)
        {
          row[ActiveFilterEntity.FilterFilterTypeListName] = filterTypeListName;
        }
        if (activeFilterDescription != null)
        {
          row[ActiveFilterEntity.Description] = activeFilterDescription;
        }
        row.EndEdit();
      }
      else if (addIfDoesNotExist)
      {
        AddActiveFilter(filterKey, filterTypeListName, activeFilterDescription, false);
      }
    }

    /// <summary>
    /// Deletes every row with this filter key, whatever its list name or description. Delete drops
    /// an Added row at once and marks a loaded row Deleted so SaveActiveFilters can send the
    /// removal; FilterRefresh is raised even when nothing matched.
    /// </summary>
    private void RemoveActiveFilter(int filterKey)
    {
      if (!_initialized)
      {
        return;
      }

      var filter = string.Format(new TelveTro.Common.DataSetExpressionFormatter(), @"{0:@} = {1}",
                                        ActiveFilterEntity.FilterKey, filterKey);

      var rows = _activeFilters.Tables["Active_Filter"].Select(filter);
      foreach (var row in rows)
      {
        row.Delete();
      }

      FilterRefresh?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Deletes the one matching row if there is one; unlike the filter key overload it raises no
    /// FilterRefresh.
    /// </summary>
    public void RemoveActiveFilter(string filterTypeListName, string activeFilterDescription)
    {
      if (!_initialized)
      {
        return;
      }
      var row = _activeFilters
                    .Tables["Active_Filter"]
                    .Rows
                    .Find(new object[] {
                            filterTypeListName,
                            ServiceManager.CurrentAuthorization.StaffKey,
                            activeFilterDescription
                    });
      row?.Delete();
    }

    /// <summary>
    /// Returns the stored filter key for the current staff member's list name and description, or
    /// -1 when not loaded or not found.
    /// </summary>
    public int GetActiveFilter(string filterTypeListName, string activeFilterDescription)
    {
      if (!_initialized)
      {
        return -1;
      }
      var row = _activeFilters
                    .Tables["Active_Filter"]
                    .Rows
                    .Find(new object[] {
                            filterTypeListName,
                            ServiceManager.CurrentAuthorization.StaffKey,
                            activeFilterDescription
                    });
      if (row != null)
      {
        return (int)row[ActiveFilterEntity.FilterKey];
      }

      return -1;
    }

    /// <summary>
    /// Filter types defined in the enum map to their enum name with no service call; other IDs are
    /// looked up in Filter_Type by key and the first row's list_name is returned. Null means not
    /// loaded or no such type.
    /// </summary>
    public string ConvertFilterTypeIDToListName(int filterTypeID)
    {
      if (!_initialized)
      {
        return null;
      }
      if (Enum.IsDefined(typeof(TelveTro.PracticeSchema.Enumerations.FilterType), filterTypeID))
      {
        return System.Enum.GetName(typeof (TelveTro.PracticeSchema.Enumerations.FilterType), filterTypeID);
      }

      var filterDataSet =
        Common.Controls.CommonServiceManager.CurrentDataService.Get("Filter_Type", null,
                                                                      NameValuePair.Build("filter_type_KEY", filterTypeID));
      if (filterDataSet != null && filterDataSet.Tables["Filter_Type"].Rows.Count > 0)
      {

        var row = filterDataSet.Tables["Filter_Type"].Select();
        return row[0].Field<string>("list_name");
      }

      return null;
    }

    /// <summary>
    /// Returns an empty string when not loaded, for the three refused types, and for unknown IDs;
    /// otherwise the enum description from EnumCache, or the description column of the Filter_Type
    /// row.
    /// </summary>
    public string ConvertFilterTypeIDToDescription(int filterTypeID)
    {
      if (!_initialized || !AllowCustomFilters(filterTypeID))
      {
        return string.Empty;
      }
      if (Enum.IsDefined(typeof(TelveTro.PracticeSchema.Enumerations.FilterType), filterTypeID))
      {
        return EnumCache.GetEnumDescription((TelveTro.PracticeSchema.Enumerations.FilterType)filterTypeID);
      }

      var filterDataSet =
        Common.Controls.CommonServiceManager.CurrentDataService.Get("Filter_Type", null,
                                                                      NameValuePair.Build("filter_type_KEY", filterTypeID));
      if (filterDataSet != null && filterDataSet.Tables["Filter_Type"].Rows.Count > 0)
      {

        var row = filterDataSet.Tables["Filter_Type"].Select();
        var id = row[0].Field<string>("description");
        return id;
      }

      return string.Empty;
    }

    /// <summary>
    /// Names are first tried against the enum, case-sensitively; otherwise list_name is matched in
    /// every Filter_Type row. Returns -1 when not loaded or nothing matches.
    /// </summary>
    public int ConvertFilterListNameToID(string filterListName)
    {
      if (!_initialized)
      {
        return -1;
      }
      if (Enum.TryParse(filterListName, out TelveTro.PracticeSchema.Enumerations.FilterType ft))
      {
        return (int)ft;
      }

      var filterDataSet =
          Common.Controls.CommonServiceManager.CurrentDataService.Get("Filter_Type");
      var filterTypeTable = filterDataSet.Tables["Filter_Type"];
      // Sorting by filter_type_KEY ascending makes the first row the lowest key when several rows
      // share a list name.
      var rows = filterTypeTable.Select(string.Format(new TelveTro.Common.DataSetExpressionFormatter(), @"{0:@} = {1}", "list_name", filterListName),
                                        "filter_type_KEY ASC");

      if (rows.Length > 0)
      {
        return (int)rows[0]["filter_type_KEY"];
      }
      return -1;
    }

    /// <summary>
    /// Sends pending adds, edits and deletes through the common data service. The key is switched
    /// to the active filter key only for the Update call and restored afterwards, also when Update
    /// throws, because every Find here passes three values and needs the composite key. Exceptions
    /// are caught here and not rethrown.
    /// </summary>
    public void SaveActiveFilters()
    {
      if (!_initialized)
      {
        return;
      }
      try
      {
        ChangePrimaryKey(false);
        if (_activeFilters != null)
        {
          Common.Controls.CommonServiceManager.CurrentDataService.Update(_activeFilters);
        }
        ChangePrimaryKey(true);
      }
      catch (Exception)
      {
        ChangePrimaryKey(true);
      }
    }
    #region Events

    /// <summary>
    /// Raised after filter-key refreshes and removals that arrive through the FilterProvider
    /// events.
    /// </summary>
    public event EventHandler FilterRefresh;

    private void FilterProvider_ActiveFilterRefresh(int filterId)
    {
      RefreshActiveFilters(filterId);
    }

    private void FilterProvider_ActiveFilterRemove(int filterId)
    {
      RemoveActiveFilter(filterId);
    }

    #endregion

    #region Properties

    /// <summary>
    /// Exposes the live DataSet, not a copy; Clear replaces it, so a reference taken before
    /// ClearInstance no longer reflects the manager.
    /// </summary>
    public DataSet ActiveFilterDataSet => _activeFilters;

    public DataSet FilterResultDataSet => _filterResultDataSet;

    #endregion

    #region Data

    private DataSet _activeFilters;
    private DataSet _filterResultDataSet;

    /// <summary>
    /// Set only after a successful load and reset by Clear; every read and edit method checks it
    /// first.
    /// </summary>
    private bool _initialized;

    #endregion
  }
// ReSharper restore RedundantNameQualifier
}
