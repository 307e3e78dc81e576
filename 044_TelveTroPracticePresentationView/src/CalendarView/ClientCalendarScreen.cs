#region Namespace Imports

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Controls.Grid;
using TelveTro.Common.Controls.IUI;
using TelveTro.Common.DataService;
using TelveTro.Common.Glossary;
using TelveTro.Practice.Presentation.View.CalendarControls;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;
using ClientCalendarView = TelveTro.Practice.Presentation.View.CalendarControls.ClientCalendarView;

#endregion

namespace TelveTro.Practice.Presentation.View.CalendarView {
  /// <summary>
  ///   Client Calendar
  /// </summary>
  [Screen( typeof( CalendarViewLinkInfo ), false, true, true )]
  public partial class ClientCalendarScreen : CalendarBaseScreen {
    #region Constructors and Destructors

    /// <summary>
    /// </summary>
    public ClientCalendarScreen()
      : base() {
      // This call is required by the Windows.Forms Designer.
      InitializeComponent();

      // Set Calendar Settings
      _clientCalendarView.CalendarSettings = CalendarSettings;
      // These assignments must happen before CalendarBaseView is set, so the view already holds
      // the shared settings when the base screen uses it.
      _clientCalendarView.ScreenSettings = ScreenSettings;
      _clientCalendarView.Settings = Settings;
      CalendarBaseView = _clientCalendarView;
    }

    #endregion

    #region Methods

    /// <summary>
    ///   Occurs when the screen is loaded for internationalization
    /// </summary>
    public override void PerformTranslation() {
      base.PerformTranslation();
      Text = StringFormatter.Format( Strings.ClientCalendarScreen_Title, GlossaryTerms.Instance.GetGlossaryTerm( CustomTerm.ClientEntity ).Singular );
    }

    /// <summary>
    /// Restore client settings
    /// </summary>
    protected override void RestoreClientSettings() {
      base.RestoreClientSettings();
      // Load ClientId when created by Client Calendars screen with a valid Client ClientId
      if( CalendarHeaderControl.ClientDropDownPanelVisible && !string.IsNullOrEmpty( CalendarSettings.ClientID ) ) {
        CalendarHeaderControl.LoadByClientId( CalendarSettings.ClientID );
        // The label text is read after LoadByClientId so the unassigned-owner name matches the
        // client just loaded.
        _clientCalendarView.SetUnassignedOwnerName( CalendarHeaderControl.ClientNameLabelText );
      }
    }

    #endregion

    #region Initialization

    /// <summary>
    /// Handles the ClientIdChanged event of the calendar header control.
    /// </summary>
    /// <param name="sender">The sender.</param>
    /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
    private void _CalendarHeaderControl_ClientIdChanged( object sender, EventArgs e ) {
      // Comparing against the stored id skips reloads when the header reports the client already
      // held in the settings.
      if( CalendarSettings != null && CalendarSettings.ClientID != CalendarHeaderControl.ClientId ) {
        _clientCalendarView.SetUnassignedOwnerName( CalendarHeaderControl.ClientNameLabelText );
        CalendarSettings.ClientID = CalendarHeaderControl.ClientId;
        // Before the screen has been shown, only the settings are updated; loading waits for the
        // show step.
        if( OnShowScreenFired ) {
          // kick off Background Worker
          StartBackgroundWorker();
        }
      }
    }

    #endregion

    #region Data Loading

    /// <summary>
    /// Gets the calendar pane selections.
    /// </summary>
    protected override CalendarPaneSelections CalendarPaneSelections {
      get {
        // The header key is an object; anything other than an int, including null, yields no
        // selections.
        int? clientKey = this.CalendarHeaderControl.GetClientKey as int?;
        if( clientKey != null ) {
          // Get Base Pane Selections
          CalendarPaneSelections selections = CalendarBaseView.GetCalendarPaneSelections();

          return new ClientCalendarViewSelections( ServiceManager.CurrentDataService.Clone(),
            selections.StartDateLocalTime,
            selections.EndDateLocalTime,
            selections.Items,
            clientKey.GetValueOrDefault(),
            selections.DateType );
        }

        // A null result reaches LoadData as a non-client selection, which cancels the load.
        return null;
      }
    }

    /// <summary>
    /// Loads the data.
    /// </summary>
    /// <param name="data"> The data.</param>
    /// <param name="worker"> The worker.</param>
    /// <param name="exceptionList"> The exception list.</param>
    /// <param name="e"> </param>
    protected override void LoadData( CalendarPaneSelections data, BackgroundWorker worker, Collection<Exception> exceptionList, DoWorkEventArgs e ) {
      // Call Load Data on Base Class
      base.LoadData( data, worker, exceptionList, e );

      // Get Client Calendar Specific data
      ClientCalendarViewSelections clientData = data as ClientCalendarViewSelections;
      // Without a client selection there is nothing to query, so the work is marked cancelled.
      if( clientData == null ) {
        e.Cancel = true;
        return;
      }

      // Load Data by Dates
      List<Expression> scheduleItemsByTargetDate = new List<Expression>();
      List<Expression> scheduleItemsByScheduleDate = new List<Expression>();
      foreach( AppointmentTypeOption item in clientData.Items ) {
        ScheduleItemAppointmentTypeOption scheduleItemAppointmentTypeOption = item as ScheduleItemAppointmentTypeOption;
        if( scheduleItemAppointmentTypeOption != null ) {
          // Items are queried by Schedule Dates or Target Dates depending on the selected date type
          if( clientData.DateType == ScheduleItemDateType.Schedule ) {
            scheduleItemsByScheduleDate.Add( scheduleItemAppointmentTypeOption.Type );
          }
          else {
            scheduleItemsByTargetDate.Add( scheduleItemAppointmentTypeOption.Type );
          }
        }
      }

      // Grab available tables to query for
      List<TableQuery> queries = new List<TableQuery>();
      // Schedule Items with Target Dates
      if( scheduleItemsByTargetDate.Any() ) {
        Expression targetExp = CalendarScheduleItem.ClientExpressionTargets( data.StartDateLocalTime, data.EndDateLocalTime, clientData.ClientKey, scheduleItemsByTargetDate, clientData.ScheduleItemKey );
        queries.Add( new TableQuery( "Schedule_ItemTargetDates", targetExp ) );
      }
      // Schedule Items with Schedule Dates
      if( scheduleItemsByScheduleDate.Any() ) {
        Expression scheduleExp = CalendarScheduleItem.ClientExpressionByScheduleDates( data.StartDateLocalTime, data.EndDateLocalTime, clientData.ClientKey, scheduleItemsByScheduleDate, clientData.ScheduleItemKey );
        queries.Add( new TableQuery( "Schedule_ItemScheduleDates", scheduleExp ) );
      }

      // With no schedule item types selected, no query is sent and nothing is reported.
      if( queries.Any() ) {
        // Query for Tables
        DataSet resultsSet = ServiceManager.CurrentDataService.QueryTables( queries );
        // Loop over result tables
        foreach( DataTable resultTable in resultsSet.Tables ) {
          // Get ScheduleItemDateType
          ScheduleItemDateType dateType = resultTable.TableName == "Schedule_ItemTargetDates" ? ScheduleItemDateType.Target : ScheduleItemDateType.Schedule;
          // Loop Over Table Rows
          foreach( DataRow row in resultTable.Rows ) {
            // Report Progress for Main Client Data
            if( row.Table.Columns.Contains( Fields.StaffKey.Name ) ) {
              worker.ReportProgress( 0,
                new[] {
                  new FetchOperationResult {
                    Data = row,
                    Description = CalendarScheduleItem.GetGalsaVelscription( row, dateType ),
                    DateType = dateType,
                    OwnerKey = row.Field<int>( Fields.StaffKey.Name )
                  }
                } );
            }
            else {
              worker.ReportProgress( 0,
                new[] {
                  new FetchOperationResult {
                    Data = row,
                    Description = CalendarScheduleItem.GetGalsaVelscription( row, dateType ),
                    DateType = dateType
                  }
                } );
            }
            // If Calendar load is canceled, cancel DoWorkEventArgs
            if( worker.CancellationPending ) {
              // Cancellation is checked after each row is reported, so at most one extra row is
              // sent after a cancel request.
              e.Cancel = true;
              return;
            }
          }
        }
      }
    }

    #endregion

    #region ITranslator Members

    /// <summary>
    /// Gets the schedule item description.
    /// </summary>
    /// <param name="row"> The row.</param>
    /// <param name="ownerKey"> The owner key.</param>
    /// <param name="dateType"></param>
    /// <returns> </returns>
    protected override string GetScheduleItemDescription( DataRow row, int? ownerKey, ScheduleItemDateType dateType ) {
      return CalendarScheduleItem.GetGalsaVelscription( row, dateType );
    }

    #endregion

    #region Properties

    /// <summary>
    /// Gets the client key.
    /// </summary>
    /// <value> The client key.</value>
    private int? ClientKey {
      get {
        return CalendarHeaderControl.GetClientKey as int?;
      }
    }

    #endregion

    #region Implementation of IDataQuery

    /// <summary>
    /// Gets the data.
    /// </summary>
    /// <param name="data"> The data.</param>
    /// <returns> </returns>
    public override bool GetData( object data ) {
      // Passes the current client key, which is null when no client is chosen, and the header's
      // label text.
      return CalendarUtils.SetScheduleItemGroupModelData( data, CalendarBaseView.CalendarWithMultipleViewsControl, ClientKey, CalendarHeaderControl.ClientNameLabelText, true );
    }

    #endregion
  }
}
