using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using TelveTro.Common;
using TelveTro.Common.DataAccess.Server;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.PracticeSchema.Online;
using TelveTro.PracticeSchema.Settings;
using TelveTro.Common.DataAccess.SqlServer;

namespace TelveTro.PracticeSchema.Server.TableModules
{
  /// <summary>
  /// Per-request context for server table modules: opens the session through dbo.up_Session_begin,
  /// refreshes option list enumerations when the database flags them stale, and holds lazily
  /// created shared state for the request.
  /// </summary>
  public class ServerTableModuleContext : CommonRequestContext
  {
    private Dictionary<int, string> _sharedRecordedEventItems;
    private FirmSettings _firmSettings;
    private DataSet _recordedEvents;
    private DataSet _monitoredEvents;
    private int? _changeset;

    public ServerTableModuleContext(DataService dataService, Gateway gateway, IsolationLevel isolationLevel)
      : base(dataService, isolationLevel)
    {
      DataService = dataService;
      Gateway = gateway;
      string locale = String.Concat(dataService.GetLanguageInfo().Name, dataService.GetGlossaryTerms().UseDefaultTerms ? "-standard" : String.Empty);
      // BEGIN PSchema-43330
      /* Notice the direct call to[dbo].[up_Session_begin].  We need direct access to Database_Property in order to 
       * determine whether the option list needs to be updated.  IDataAccessProvider must not have direct access to 
       * this tables or sprocs through Gateway, and must not be informed of the table or sprocs true content, because 
       * IDataAccessProvider is, itself, a component of the mechanism we use to update the database.  If it were to to 
       * have direct access to this database content it would be able to edit it, and that would lead to undefined behavior 
       * between the client and server.Thus, we abuse the gateway by calling those stored procedures directly.
       * 
       * This is relatively unsafe in that we distort the expected internal behavior of Gateway, but the alternative is to 
       * either expose Get and other query methods up.getOptionListUpdateRequiredDbProperty and the associated sprocs with 
       * more specific behavior so that the client or server application write to the property values.  I can't see is how 
       * that makes this any safer; this solution is easier to trace and fits the level of abuse that the rest of IDataAccessProvider suffers. */
      DbParameter param_locale = Gateway.CreateParameter("locale", locale);
      // Sent as an empty string; only a returned value equal to "True", compared
      // case-insensitively, triggers the option list refresh below.
      DbParameter query_optionListUpdateRequired = Gateway.CreateParameter("needs_update", "");
      query_optionListUpdateRequired.Direction = ParameterDirection.Output;
      query_optionListUpdateRequired.Size = -1; // set the size of the parameter to the maximum to handle any strings.
      // Runs inside the base class's current transaction, so the session begins under the
      // isolation level passed to this constructor.
      Gateway.ExecuteNonQueryProcedure(base.CurrentTransaction, "dbo.up_Session_begin", param_locale, query_optionListUpdateRequired);
      // If the option list needs update, we need to add a transaction to the sproc to update the enumerations before the glossary can be refreshed.
      if (Boolean.TrueString.Equals(query_optionListUpdateRequired.Value as String, StringComparison.OrdinalIgnoreCase)) {
        // We need to fetch the Term table from another isolation level because the isolation level of this transaction is Serializable.
        using (var optionListAccessConnection = gateway.CreateConnection(gateway.ConnectionString)) { // Do not use datasets as we will always need to pull fresh data.
          optionListAccessConnection.Open();
          // The refresh runs on its own connection and transaction, separate from the request
          // transaction, and commits independently of it.
          DbTransaction transaction = optionListAccessConnection.BeginTransaction(IsolationLevel.Serializable);
          // We don't want to edit the option list if there's no update required.  So, we read this first.
          int optionListUpdateRequired;
          using (var cmd = gateway.CreateCommand(transaction)) {
            // Confirm if the Option list property is still in need of update, lock the row until commit.
            cmd.CommandText = @"SELECT 1 FROM Database_Property WITH (HOLDLOCK UPDLOCK ROWLOCK) 
WHERE property_name = 'Option_List Update Required' AND property_value <> 'FALSE'";
            // ExecuteScalar returns null when no row matches, so a property that is already
            // 'FALSE' or absent becomes 0 and skips the refresh.
            optionListUpdateRequired = (cmd.ExecuteScalar() as int?) ?? 0;
          }

          // The HOLDLOCK UPDLOCK read above keeps the property row locked until commit, so a
          // second context arriving at the same time blocks here and then sees the updated value
          // instead of refreshing again.
          if (optionListUpdateRequired == 1) {
            GlossaryTerms terms = new GlossaryTerms {
              DataLoadingDelegate = () => Gateway.Get(transaction, "Term", RelatedTableInfo.Empty, null)
            };
            // Loads the Term table through the refresh transaction, so the glossary reflects data
            // read under the same locks.
            terms.Refresh();
            dataService.UpdateOptionListEnumerations(transaction, terms);
          }
          // Commits even when no refresh was needed, which releases the row lock taken by the
          // SELECT.
          transaction.Commit();
        }
      }
      // END PSchema-43330
    }

    /// <summary>
    /// Created empty on first access and kept for the life of the context.
    /// </summary>
    public Dictionary<int, string> SharedRecordedEventItems
    {
      get
      {
        if (_sharedRecordedEventItems == null)
        {
          _sharedRecordedEventItems = new Dictionary<int, string>();
        }

        return _sharedRecordedEventItems;
      }
    }

    public IDataService DataService { get; private set; }

    public Gateway Gateway { get; private set; }

    public FirmSettings FirmSettings
    {
      get
      {
        if (_firmSettings == null)
        {
          _firmSettings = new FirmSettings(DataService);
        }

        return _firmSettings;
      }
    }

    public DataSet RecordedEvents
    {
      get
      {
        if (_recordedEvents == null)
        {
          _recordedEvents = new DataSet { Locale = System.Globalization.CultureInfo.InvariantCulture };
        }

        return _recordedEvents;
      }
    }

    /// <summary>
    /// False when RecordedEvents was never touched, without creating the DataSet.
    /// </summary>
    public bool HasRecordedEvents
    {
      get { return _recordedEvents != null && _recordedEvents.HasChanges(); }
    }

    public DataSet MonitoredEvents
    {
      get
      {
        if (_monitoredEvents == null)
        {
          _monitoredEvents = new DataSet { Locale = System.Globalization.CultureInfo.InvariantCulture };
        }

        return _monitoredEvents;
      }
    }

    /// <summary>
    /// Returns the same changeset key for every call within one context until OnCommitting ends it.
    /// </summary>
    public int CreateChangeset()
    { 
      if (_changeset.HasValue)
      {
        // only need to start one changeset per context
        return _changeset.Value;
      }

      // changesets are used to track the changes that were made in a web service request so that
      // the server push mechanism will skip pushing changes from the requesting client back to the
      // source.  The requesting client already has these changes, so pushing them back introduces
      // a discrepancy between the timestamp in the request, and the timestamps in the original push.
      // these discrepancies will result in an error to the user, and incrementally out-of-sync data.
      
      var changesetPatternGuid = DataService.Authorization.UserSessionPatternGuid;

      var outputParameter = Gateway.CreateParameter("changeset_KEY", 0);
      outputParameter.Direction = ParameterDirection.Output;
      Gateway.ExecuteNonQueryProcedure(base.CurrentTransaction, "dbo.up_Changeset_begin", outputParameter, Gateway.CreateParameter("user_session_pattern_guid", changesetPatternGuid));

      // The output parameter is created with an int value, and the cast assumes the procedure
      // always sets it.
      var changeset = (int)outputParameter.Value;
      _changeset = changeset;
      return changeset;
    }

    /// <summary>
    /// Closes the open changeset inside the same transaction before commit and clears it, so a
    /// later CreateChangeset starts a new one.
    /// </summary>
    protected override void OnCommitting()
    {
      if (_changeset.HasValue)
      {
        var changeset = _changeset.Value;
        Gateway.ExecuteNonQueryProcedure(base.CurrentTransaction, "dbo.up_Changeset_end", Gateway.CreateParameter("changeset_KEY", changeset));
        _changeset = null;
      }
    }
  }
}
