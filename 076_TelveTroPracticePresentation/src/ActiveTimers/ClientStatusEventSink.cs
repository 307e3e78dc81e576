using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Linq;
using System.Text;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.TableModules.Models;
using TelveTro.PracticeSchema.Integration;
using TelveTro.Practice.Core.Facade;
using TelveTro.Practice.Integration;
using TelveTro.Common.Models;
using TelveTro.Common;

namespace TelveTro.Practice.Presentation.ActiveTimers
{
    /// <summary>
    /// Processes imported client status event table and stops any user timers that have been
    /// reported as closing from unexpected exiting of another client.  It also hits
    /// all project management items with status events that match their completion
    /// event and that have not had an actual completion date set for them.
    /// </summary>
    public sealed class ClientStatusEventSink
    {
        #region Constants
        private const string ClientOpenedEvent = "Opened client";
        private const string ClientClosedEvent = "Closed client";
        private const string ApplicationStatusEventType = "Application";
        private const string UserStatusEventType = "User";
        #endregion Constants

        #region Construction

        private ClientStatusEventSink(){}

        #endregion Construction

        #region Event Handling

        /// <summary>
        /// Handles the data import event triggered when the data import service
        /// is told to import client status event data
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">Simple holder for the client status event data</param>
        public static void OnImported(object sender, ImportedEventArgs e)
        {
            // Only client status event imports are handled; any other integration data type
            // returns without doing anything.
            if(e == null)
                throw new ArgumentNullException( nameof(e) );
            if(e.ImportedData == null)
                throw new ArgumentException( "The ImportedEventArgs.ImportedData value cannot be null.", nameof(e) );
            
            if(string.IsNullOrEmpty( e.IntegrationDataType ))
            {
              throw new ArgumentException( "The ImportedEventArgs.IntegratedDataType value cannot be null or empty.", nameof(e) );
            }
            if(!e.IntegrationDataType.Equals( "ClientStatusEvent", StringComparison.Ordinal ))
                return;

            // A missing table or an empty table is not an error, the import simply has nothing to
            // process.
            var clientStatusEventTable =
                e.ImportedData.Tables[ "Client_Status_Event" ];
            if(clientStatusEventTable == null)
                return;
            if(clientStatusEventTable.Rows.Count == 0)
                return;

            // Timers are stopped first, against the imported rows as they arrived, before any
            // project or task completion is applied.
            StopTimers( clientStatusEventTable );
            IDataService ds = ServiceManager.CurrentDataService;

            // Don't do the rest unless the current user has project management features.
            if(!ds.License.IsProjectManagementEnabled)
                return;
            
            // Maps each external process type key to its integration application name, so a
            // project's solution type can be matched to status events.
            StringDictionary externalProcessNameDictionary = GetExternalProcessNameDictionary();

            // Ignore our status event changes so we can
            // make use of the same records when completing project and tasks.
            clientStatusEventTable.RejectChanges();

            // Projects go before tasks; a completion row deleted while completing a project is no
            // longer available to a task.
            CompletePMItemsOfType( typeof( ProjectEntity ), clientStatusEventTable, externalProcessNameDictionary );
            CompletePMItemsOfType( typeof( TaskEntity ), clientStatusEventTable, externalProcessNameDictionary );

            // Catch our status items update so we use it.
            clientStatusEventTable.RejectChanges();

            // Runs after completion so that projects extended here see the new actual complete
            // dates.
            ProjectExtender.ExtendProjects( ds );
        }

        /// <summary>
        /// Stops the open timers of every user named in the client status events
        /// whose client has been reported as closed since the timer started.
        /// </summary>
        private static void StopTimers( DataTable clientStatusEventTable )
        {
            // Matches a timer user name exactly, or as the final segment after a backslash, e.g.
            // "DOMAIN\jsmith" matches "jsmith".
            const string UserNameFilter = "{0:@} = {1} OR {0:@} LIKE {2}";
            DataSet sheetEntrySet = ServiceManager.CurrentDataService.Get( "Sheet_Entry",
                RelatedTableInfo.BuildArray( new[] { "Timer" } ),
                NameValuePair.Build( "open_timers", 1 ) );
            DataTable timerTable = sheetEntrySet.Tables[ "Timer" ];
            DataTable sheetEntryTable = sheetEntrySet.Tables[ "Sheet_Entry" ];
            string[] userNames = GetUserNames( clientStatusEventTable );
            foreach(string userName in userNames)
            {
                string filter = string.Format( new DataSetExpressionFormatter(), UserNameFilter,
                    TimerEntity.UserName, userName, "*\\" + userName );
                // User names may arrive with underscores in place of dots.
                string dottedUserName = userName.Replace( '_', '.' );
                // The dotted form is added only when it differs, e.g. "j_smith" also searches
                // "j.smith"; "jsmith" gets no extra clause.
                if(Formatter.CurrentCulture.CompareInfo.Compare( userName, dottedUserName ) != 0)
                {
                    filter = filter + " OR " + string.Format( new DataSetExpressionFormatter(), UserNameFilter,
                        TimerEntity.UserName, dottedUserName, "*\\" + dottedUserName );
                }
                DataRow[] timerRows = timerTable.Select( filter );
                StopUserTimers( userName, timerRows, sheetEntryTable, clientStatusEventTable );
            }
        }

        /// <summary>
        /// Set actual complete date for Projects and Tasks when the client status event
        /// matches with their completion event and has not already been set.
        /// </summary>
        private static void CompletePMItemsOfType( Type entityType, 
            DataTable clientStatusEventTable, StringDictionary externalProcessNameDictionary )
        {
            DataSet statusEventSet = ServiceManager.CurrentDataService.Get(
                "Status_Event" );
            DataTable statusEventTable = statusEventSet.Tables[ "Status_Event" ];
            // Without a "User" status event type, no completion event can be matched, so nothing
            // is completed.
            int userStatusEventTypeKey = GetStatusEventTypeKey( UserStatusEventType );
            if(userStatusEventTypeKey == 0)
                return;
            int[] clientKeys = GetClientKeys( clientStatusEventTable );
            using(var schemaSetupFacade = new ProjectSetupFacade())
            {
                schemaSetupFacade.Initialize();
                DataTable pmItemTable;
                string dateColumnName;
                ModelBase pmItemModel;
                if(entityType.Equals( typeof( ProjectEntity ) ))
                {
                    pmItemTable = schemaSetupFacade.ProjectTable;
                    dateColumnName = ProjectEntity.CurrentDueDate;
                    pmItemModel = new ProjectModel( ServiceManager.CurrentDataService );
                }
                else if(entityType.Equals( typeof( TaskEntity ) ))
                {
                    pmItemTable = schemaSetupFacade.TaskTable;
                    dateColumnName = TaskEntity.TargetCompleteDate;
                    pmItemModel = new TaskModel( ServiceManager.CurrentDataService );
                }
                else
                {
                    return;
                }
                foreach(int clientKey in clientKeys)
                {
                    // The facade is cleared per client so only that client's open projects and
                    // their tasks are loaded and saved together.
                    schemaSetupFacade.Clear();
                    schemaSetupFacade.LoadOpenProjectsForClient( clientKey );
                    foreach(DataRow project in schemaSetupFacade.Tables[ "Project" ].Rows)
                    {
                        schemaSetupFacade.LoadTasksForProject( (int)project[ ProjectEntity.ProjectKey ] );
                    }
                    // Constraints are off while tasks and projects are loaded and dates changed;
                    // they are turned back on before saving, which is where violations surface.
                    schemaSetupFacade.EnforceConstraints = false;
                    pmItemTable.BeginLoadData();
                    DataSet integrationApplicationSet = ServiceManager.CurrentDataService.Get(
                        "Integration_Application" );
                    DataTable integrationApplicationTable =
                        integrationApplicationSet.Tables[ "Integration_Application" ];
                    
                    if(pmItemTable.Rows.Count>0)
                    {
                        // Count up the number of items updated.
                        int updatedItemsCount = 0;
                        // Rows are sorted by due or target date so the earliest item claims the
                        // earliest matching event row.
                        foreach(DataRow pmItem in pmItemTable.Select( "", dateColumnName ))
                        {
                            string completionEventDesc = pmItem.Field<string>( ProjectEntity.CompletionEvent );
                            if(completionEventDesc.Length==0)
                                continue;
                            if(pmItem.IsNull( ProjectEntity.SolutionTypeName ))
                                continue;
                            // Get the external process type for the row, and from that
                            // get the integration application name.
                            string externalProcessType = pmItem.Field<string>( ProjectEntity.SolutionTypeName );
                            // StringDictionary returns null for an unknown key, so items with an
                            // unrecognised solution type are skipped.
                            string integrationAppName = externalProcessNameDictionary[ externalProcessType ];
                            if(integrationAppName==null)
                                continue;

                            int integrationApplicationKey = GetIntegrationApplicationKey(
                                integrationApplicationTable, integrationAppName );
                            if(integrationApplicationKey==0)
                                continue;
                            int completionEventStatusEventKey = GetStatusEventKey(
                                userStatusEventTypeKey, integrationApplicationKey,
                                completionEventDesc, statusEventTable );
                            if(completionEventStatusEventKey==0)
                                continue;

                            // Only events after the recorded completion event date count, so an
                            // item with no recorded date is never completed here.
                            if(pmItem.IsNull( ProjectEntity.CompletionEventRecordedDateUtc ))
                                continue;
                            DateTime completionEventRecordedDate =
                                (DateTime)pmItem[ ProjectEntity.CompletionEventRecordedDateUtc ];
                            DataRow[] completionEventRows = GetCompletionClientStatusEventRows( 
                                clientStatusEventTable, clientKey, pmItem[ ProjectEntity.ActualStartDate ] as DateTime?, 
                                completionEventStatusEventKey, completionEventRecordedDate );
                            if(completionEventRows.Length==0)
                                continue;
                            // Don't apply task complete to projectless tasks.
                            if(entityType.Equals( typeof( TaskEntity ) ))
                            {
                                // Tasks with no parent project in the loaded set are left alone.
                                if(pmItem.GetParentRow( "FK_Task__Project") == null)
                                    continue;
                            }
                            // Rows are sorted by event date, so the first is the earliest
                            // qualifying event; its UTC time becomes a local calendar date.
                            var completionEventRow = completionEventRows[0];
                            pmItemModel.DataSourceRow = pmItem;
                            ( (ITrackingDependencyModel)pmItemModel ).ActualCompleteDate =
                                ( (DateTime)completionEventRow[ ClientStatusEventEntity.EventDateUtc ] ).ToLocalTime()
                                .Date;
                            // Remove the row from the client status event table, so that
                            // it isn't used to set the actual completion date of another project, or 
                            // to stop a timer.
                            completionEventRow.Delete();
                            updatedItemsCount++;
                        }
                        // Don't save changes if nothing changed.
                        if(updatedItemsCount == 0)
                            continue;
                        try
                        {
                            // Re-enabling constraints throws ConstraintException if the loaded
                            // data is inconsistent; that client is then logged and skipped without
                            // saving.
                            schemaSetupFacade.EnforceConstraints = true;
                        }
                        // Specifically catch ConstraintException here to log - we don't want to return to 
                        // the calling level though, we want to continue on with the next iteration.
                        catch(ConstraintException ex)
                        {
                            Logger.Error( ex );
                            continue;
                        }
                        // A failed save does not stop the loop; row and column errors are logged
                        // and the next client is processed.
                        if(!schemaSetupFacade.Save())
                        {
                            // Something failed to update. Log it, then continue.
                            LogDataSetErrors( schemaSetupFacade );
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Log the errors of a <see cref="DataSet"/>.
        /// </summary>
        /// <param name="dataSet"><see cref="DataSet"/> to log errors for.</param>
        private static void LogDataSetErrors(DataSet dataSet)
        {
            // Always produces at least the header line, so a verbose entry is written even when
            // the data set reports no errors.
            var sb = new StringBuilder();
            sb.Append( "Errors were encountered in ClientStatusEventSink."+Environment.NewLine);
            if(dataSet.HasErrors)
            {
                foreach(DataTable dataTable in dataSet.Tables)
                {
                    if(dataTable.HasErrors)
                    {
                        foreach(DataRow dataRow in dataTable.Rows)
                        {
                            if(dataRow.HasErrors)
                            {
                                sb.Append( dataRow.RowError+Environment.NewLine );
                                foreach(DataColumn col in dataRow.GetColumnsInError())
                                {
                                    sb.Append( dataRow.GetColumnError( col )+Environment.NewLine );
                                }
                            }
                            
                        }
                    }
                    
                }
            }

            string logString = sb.ToString();
            if (logString != null)
                Logger.Verbose(logString);
        }

        /// <summary>
        /// Stops each of the user's timers whose client was opened and then closed in the linked
        /// application after the timer started.
        /// </summary>
        private static void StopUserTimers( string userName, DataRow[] timerRows,
            DataTable sheetEntryTable, DataTable clientStatusEventTable )
        {
            DataSet statusEventSet = ServiceManager.CurrentDataService.Get( "Status_Event" );
            DataTable statusEventTable = statusEventSet.Tables[ "Status_Event" ];
            int applicationStatusEventTypeKey = GetStatusEventTypeKey( ApplicationStatusEventType );
            if(applicationStatusEventTypeKey == 0)
                return;
            DataSet integrationApplicationSet =
                ServiceManager.CurrentDataService.Get( "Integration_Application" );
            DataTable integrationApplicationTable =
                integrationApplicationSet.Tables[ "Integration_Application" ];
            foreach(DataRow timerRow in timerRows)
            {
                // Timers lacking a client on their sheet entry, or an integration application
                // name, cannot be matched to events and are skipped.
                DataRow sheetEntryRow = timerRow.GetParentRow( "FK_Timer__Sheet_Entry" );
                if(sheetEntryRow.IsNull( "client_KEY" ))
                    continue;
                int clientKey = (int)sheetEntryRow[ "client_KEY" ];
                if(timerRow.IsNull( TimerEntity.IntegrationApplicationName ))
                    continue;
                string integrationAppName = timerRow.Field<string>( TimerEntity.IntegrationApplicationName );
                if(integrationAppName.Length==0)
                    continue;
                int integrationApplicationKey = GetIntegrationApplicationKey(
                    integrationApplicationTable, timerRow.Field<string>( TimerEntity.IntegrationApplicationName ) );
                if(integrationApplicationKey == 0)
                    continue;
                // Both the opened and closed events must be defined for the timer's application;
                // if either is missing the timer is left running.
                int clientOpenedStatusEventKey = GetStatusEventKey(
                    applicationStatusEventTypeKey, integrationApplicationKey, 
                    ClientOpenedEvent, statusEventTable );
                if(clientOpenedStatusEventKey == 0)
                    continue;
                int clientClosedStatusEventKey = GetStatusEventKey(
                    applicationStatusEventTypeKey, integrationApplicationKey, 
                    ClientClosedEvent, statusEventTable );
                if(clientClosedStatusEventKey == 0)
                    continue;
                // The stored start time is treated as UTC so it compares correctly with the UTC
                // event dates in the filter.
                var dateTime = DateTime.SpecifyKind((DateTime)timerRow[TimerEntity.TimerStartUtc], DateTimeKind.Utc);
                DataRow[] clientStatusEventRows = GetTimersClientStatusEventRows(
                    clientStatusEventTable, clientKey, userName,
                    dateTime, clientOpenedStatusEventKey, clientClosedStatusEventKey );
                StopTimerIfClosed( clientStatusEventRows, (int)timerRow[ TimerEntity.TimerKey ],
                    clientOpenedStatusEventKey, clientClosedStatusEventKey );
            }
            statusEventSet.Dispose();
            integrationApplicationSet.Dispose();
        }

        /// <summary>
        /// Determines the <see cref="IntegrationApplicationEntity.IntegrationApplicationKey"/> value
        /// for the named <see cref="IntegrationApplicationEntity.Description"/>.
        /// </summary>
        /// <param name="applicationTable">
        /// This table is pre-loaded with the Integration_Application entries from the server.  It
        /// is here so we don't have to load the Integration_Application table every time we need
        /// to look up a key.
        /// </param>
        /// <param name="applicationDesc">value of the <see cref="IntegrationApplicationEntity.Description"/></param>
        /// <returns>
        /// <see cref="IntegrationApplicationEntity.IntegrationApplicationKey"/> of the
        /// named entry, or 0 if not found.
        /// </returns>
        private static int GetIntegrationApplicationKey( DataTable applicationTable, string applicationDesc )
        {
            // When several applications share a description, the first row wins; no match gives 0,
            // which callers treat as "skip".
            DataRow[] applicationEntryRows = applicationTable.Select(
                string.Format( new DataSetExpressionFormatter(), "{0:@} = {1}",
                    IntegrationApplicationEntity.Description, applicationDesc ) );
            if(applicationEntryRows.Length == 0)
                return 0;
            return (int)applicationEntryRows[ 0 ][ IntegrationApplicationEntity.IntegrationApplicationKey ];
        }

        /// <summary>
        /// Determines the <see cref="StatusEventEntity.StatusEventKey"/> value
        /// for the <see cref="StatusEventEntity.Description"/>.
        /// </summary>
        /// <param name="statusEventTypeKey">type of status event, user, time, application, etc...</param>
        /// <param name="applicationKey">
        /// the external application the event being looked up corresponds to
        /// </param>
        /// <param name="description">value of the <see cref="StatusEventEntity.Description"/> to search for</param>
        /// <param name="statusEventTable">
        /// contains status events loaded from the client - will search all of these statuses for the matching description;
        /// 0 is returned if the filter cannot be evaluated
        /// </param>
        private static int GetStatusEventKey(
            int statusEventTypeKey, int applicationKey,
            string description, DataTable statusEventTable )
        {
            string filterExpression = string.Format( new DataSetExpressionFormatter(),
                "{0:@} = {1} AND "
                +"{2:@} = {3} AND "
                +"{4:@} = {5}",
                StatusEventEntity.StatusEventTypeKey, statusEventTypeKey,
                StatusEventEntity.IntegrationApplicationKey, applicationKey,
                StatusEventEntity.Description, description );

            DataRow[] statusEventRows;
            // A description containing characters the filter cannot parse yields 0 rather than an
            // exception.
            try
            {
                statusEventRows = statusEventTable.Select(filterExpression);
            }
            catch (SyntaxErrorException)
            {
                return 0;
            }

            if(statusEventRows.Length==0)
                return 0;
            return (int)statusEventRows[ 0 ][ StatusEventEntity.StatusEventKey ];
        }

        /// <summary>
        /// Queries the data service on each call; returns 0 when no type has this description.
        /// </summary>
        private static int GetStatusEventTypeKey( string statusEventTypeDesc )
        {
            DataSet statusEventTypeDataSet = ServiceManager.CurrentDataService.Get(
                "Status_Event_Type", null,
                NameValuePair.Build( StatusEventTypeEntity.Description, statusEventTypeDesc ) );
            DataTable statusEventTypeTable =
                statusEventTypeDataSet.Tables[ "Status_Event_Type" ];
            if(statusEventTypeTable.Rows.Count == 0)
                return 0;
            return (int)statusEventTypeTable.Rows[ 0 ][ StatusEventTypeEntity.StatusEventTypeKey ];
        }

        /// <summary>
        /// Rows arrive sorted by event date. An "opened" row counts only before any "closed" one,
        /// and a "closed" row only after an "opened" one, so a close with no prior open in the
        /// window is ignored.
        /// </summary>
        private static void StopTimerIfClosed( DataRow[] clientStatusEventRows,
            int timerKey, int openedStatusEventKey, int closedStatusEventKey )
        {
            DataRow openedEventRow = null;
            DataRow closedEventRow = null;
            foreach(DataRow clientStatusEvent in clientStatusEventRows)
            {
                if((int)clientStatusEvent[ ClientStatusEventEntity.StatusEventKey ] == openedStatusEventKey
                   && closedEventRow == null)
                {
                    openedEventRow = clientStatusEvent;
                }
                if((int)clientStatusEvent[ ClientStatusEventEntity.StatusEventKey ] == closedStatusEventKey
                   && openedEventRow != null)
                {
                    closedEventRow = clientStatusEvent;
                }
                if(openedEventRow != null && closedEventRow != null)
                {
                    var closedStampTime = (DateTime)closedEventRow[ ClientStatusEventEntity.EventDateUtc ];
                    DateTime openedStamp = (DateTime)openedEventRow[ ClientStatusEventEntity.EventDateUtc ];
                    ActiveTimerManager.Instance.StopTimer(
                        timerKey, DateTime.SpecifyKind(closedStampTime, DateTimeKind.Utc), null );
                    // The timer is stopped at the close event's time, marked UTC, and only the
                    // first open and close pair is used.
                    return; // finished.  stop the timer, or timers.
                }
            }
        }

        private static DataRow[] GetTimersClientStatusEventRows(
            DataTable clientStatusEventTable, int clientKey, string userName,
            DateTime timerStartUtc, int openedStatusEventKey, int closedStatusEventKey )
        {
            string filter = string.Format( new DataSetExpressionFormatter(),
                "{0:@} = {1} AND {2:@} = {3} "
                +" AND {4:@} >= {5} AND ({6:@} = {7} "
                +"OR {6:@} = {8})",
                ClientStatusEventEntity.ClientKey, clientKey,
                ClientStatusEventEntity.UserName, userName,
                ClientStatusEventEntity.EventDateUtc, timerStartUtc,
                ClientStatusEventEntity.StatusEventKey, openedStatusEventKey, closedStatusEventKey );
            // CurrentRows excludes rows already deleted when they completed a project or task.
            DataRow[] clientStatusEventRows = clientStatusEventTable.Select(
                filter, ClientStatusEventEntity.EventDateUtc, DataViewRowState.CurrentRows );
            return clientStatusEventRows;
        }

        /// <summary>
        /// Distinct user names, case-insensitively, in the current culture; sorting first makes
        /// comparing each name with the previous one enough to drop duplicates.
        /// </summary>
        private static string[] GetUserNames( DataTable clientStatusEventTable )
        {
            var userNameCollection = new StringCollection();
            string previousUserName = "";

            DataRow[] clientStatusEventRows = clientStatusEventTable.Select( "",
                ClientStatusEventEntity.UserName );
            foreach(DataRow clientStatusEventRow in clientStatusEventRows)
            {
                string currentUserName = Convert.ToString(
                    clientStatusEventRow[ ClientStatusEventEntity.UserName ], Formatter.CurrentCulture );
                if(Formatter.CurrentCulture.CompareInfo.Compare(
                        previousUserName, currentUserName, System.Globalization.CompareOptions.IgnoreCase ) != 0)
                {
                    previousUserName = currentUserName;
                    userNameCollection.Add( currentUserName );
                }
            }
            var userNames = new string[userNameCollection.Count];
            userNameCollection.CopyTo( userNames, 0 );
            return userNames;
        }

        /// <summary>
        /// Only consecutive duplicates are dropped since rows are not sorted by client key, so a
        /// key can appear more than once; a client key of 0 is never added.
        /// </summary>
        private static int[] GetClientKeys( DataTable clientStatusEventTable )
        {
            int previousKey = 0;
            var keyList = new ArrayList();
            DataRow[] clientStatusEventRows = clientStatusEventTable.Select( "", "",
                DataViewRowState.CurrentRows );
            foreach(DataRow clientStatusEventRow in clientStatusEventRows)
            {
                var key = (int)clientStatusEventRow[ ClientStatusEventEntity.ClientKey ];
                if(key != previousKey)
                {
                    previousKey = key;
                    keyList.Add( key );
                }
            }
            return (int[])keyList.ToArray( typeof( int ) );
        }

        /// <summary>
        /// Get the <see cref="ClientStatusEventEntity"/> rows with the matching <see cref="ClientStatusEventEntity.ClientKey"/>,
        /// <see cref="ClientStatusEventEntity.StatusEventKey"/> and which are later in time than the completion event's
        /// recorded date but have not yet been processed.
        /// </summary>
        /// <returns>
        /// an array of <see cref="ClientStatusEventEntity"/> <see cref="DataRow">data rows</see>
        /// valid for the search described above.
        /// </returns>
        private static DataRow[] GetCompletionClientStatusEventRows(
            DataTable clientStatusEventTable, int clientKey, DateTime? actualStartDate,
            int completionEventStatusEventKey,
            DateTime completionEventRecordedDate )
        {
            string filterExpression = string.Format( new DataSetExpressionFormatter(),
                "{0:@} = {1} "
                +"AND {2:@} = {3} "
                +"AND {4:@} > {5}",
                ClientStatusEventEntity.ClientKey, clientKey,
                ClientStatusEventEntity.StatusEventKey, completionEventStatusEventKey,
                ClientStatusEventEntity.EventDateUtc, completionEventRecordedDate );

            DataRow[] completionEventRows = clientStatusEventTable.Select(
                filterExpression, ClientStatusEventEntity.EventDateUtc, DataViewRowState.CurrentRows );

            // The actual start date is local, so event times are converted to local before
            // comparing; events before the item started are dropped.
            if(actualStartDate.HasValue)
            {
                // Add additional checks to ignore events with timestamps earlier than our actual start date.
                return completionEventRows.Where(r => r.Field<DateTime>(ClientStatusEventEntity.EventDateUtc).ToLocalTime() >= actualStartDate.Value )
                    .ToArray();
            }
            return completionEventRows;
        }

        private static StringDictionary GetExternalProcessNameDictionary()
        {
            var externalProcessNameDictionary = new StringDictionary();

            var externalProcessTypes =
                ExternalProcessFactory.GetExternalProcesses(false, null);

            foreach(var externalProcessType in externalProcessTypes)
            {
                // Only processes implementing IIntegrationApplicationProcess contribute an entry;
                // others have no integration application name.
                IExternalProcess externalProcess = ExternalProcessFactory.CreateExternalProcess( externalProcessType.Key );
                var integrationApplicationProcess = externalProcess as IIntegrationApplicationProcess;
                if(integrationApplicationProcess != null)
                {
                    externalProcessNameDictionary.Add(
                        externalProcessType.Key, integrationApplicationProcess.IntegrationApplicationName );
                }
            }
            return externalProcessNameDictionary;
        }
        #endregion Event Handling
    }
}
