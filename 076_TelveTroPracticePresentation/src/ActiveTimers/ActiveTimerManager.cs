namespace TelveTro.Practice.Presentation.ActiveTimers
{
	using System;
	using System.Collections;
	using System.Data;
	using System.Diagnostics.CodeAnalysis;
	using System.Globalization;
	using System.Security.Principal;
	using System.Text;
	using System.Windows.Forms;
	using TelveTro.Common;
	using TelveTro.Common.Controls.VistaStyleTaskDialog;
	using TelveTro.Common.DataService;
	using TelveTro.Common.Glossary;
	using TelveTro.Common.Log;
	using TelveTro.Common.Models;
	using TelveTro.Practice.Images;
	using TelveTro.PracticeSchema;
	using TelveTro.PracticeSchema.Enumerations;
	using TelveTro.PracticeSchema.TableModules.Models;
	using TelveTro.PracticeSchema.Settings;
	using Formatter = TelveTro.Common.Formatter;

	/// <summary>
	/// This class manages the Practice application's active timers.
	/// It's essentially a wrapper around a hashtable that stores
	/// active timer objects.  This class also handles events raised
	/// when timers are started or stopped.
	/// </summary>
	public class ActiveTimerManager
	{
		/// <summary>
		/// The ActiveTimerManager singleton.
		/// </summary>
		public static readonly ActiveTimerManager Instance = new ActiveTimerManager();

		private Hashtable _currentActiveTimersCore;
		/// <summary>
		/// Stores the current timers if the Timer or SheetEntryCore hasn't fired its own initialization.
		/// </summary>
		private Hashtable CurrentActiveTimers
		{
			get
			{
				// The collection loads lazily on first access. When no data service is set yet, it
				// stays empty and is never reloaded, because the field is now non-null.
				if (_currentActiveTimersCore == null)
				{
					_currentActiveTimersCore = new Hashtable();
					if (!ServiceManager.IsCurrentDataServiceNull())
					{
						IDataService dataService = ServiceManager.CurrentDataService;
						var staffKey = dataService.Authorization.StaffKey;
						// Only sheet entries with open timers for the signed-in staff member are
						// loaded, with the related timer rows included.
						var timerData = dataService.Get(SheetEntryEntity._TableName
							, RelatedTableInfo.BuildArray(TimerEntity._TableName)
							, NameValuePair.Build("open_timers", 1
							, SheetEntryEntity.StaffKey, staffKey));

						foreach (DataRow sheetRow in timerData.Tables[SheetEntryEntity._TableName].Rows)
						{
							// There may be a timer that's been stopped, so we don't want to add that result.
							if (!sheetRow.IsNull(SheetEntryEntity.TimerKey))
							{
								// Find depends on the timer table having a primary key from the
								// related-table fill. A missing timer row would throw on the next
								// line.
								DataRow timerRow = timerData.Tables[TimerEntity._TableName].Rows.Find(sheetRow[SheetEntryEntity.TimerKey]);
								var newTimer = new ActiveTimerClass(timerRow.IsNull(TimerEntity.UserName) ? string.Empty : (string)timerRow[TimerEntity.UserName]);
								newTimer.TimerKey = (int)sheetRow[SheetEntryEntity.TimerKey];
								newTimer.SheetEntryKey = (int)sheetRow[SheetEntryEntity.SheetEntryKey];
								// Entries are keyed by timer key. A duplicate key in the result
								// would make Hashtable.Add throw.
								_currentActiveTimersCore.Add((int)sheetRow[TimerEntity.TimerKey], newTimer);
							}
						}
					}
				}

				return _currentActiveTimersCore;
			}
		}

		/// <summary>
		/// Returns the number of active timers.
		/// </summary>
		public int Count
		{
			get
			{
				return CurrentActiveTimers.Count;
			}
		}

		/// <summary>
		/// Returns a collection of the active timers.
		/// A copy of the collection is returned, so manipulating
		/// the array will not affect the original collection.  Also,
		/// a change to the underlying active timers collection will
		/// not affect the returned array.
		/// </summary>
		public ActiveTimerClass[] ActiveTimers
		{
			get
			{
				// The array is sized before the lock is taken. If another thread adds a timer in
				// between, CopyTo throws because the array is too small.
				var timerList = new ActiveTimerClass[CurrentActiveTimers.Count];

				lock (CurrentActiveTimers)
				{
					CurrentActiveTimers.Values.CopyTo(timerList, 0);
				}

				return timerList;
			}
		}

		/// <summary>
		/// This event fires whenever a timer is started.
		/// </summary>
		public event EventHandler<ActiveTimerEventArgs> TimerStarted;
		/// <summary>
		/// This event fires whenever a timer is stopped.
		/// </summary>
		public event EventHandler<ActiveTimerEventArgs> TimerStopped;
		/// <summary>
		/// This is fired when the timer couldn't be started or stopped because the underlying data layer flagged
		/// row errors.
		/// </summary>
		public event EventHandler<ActiveTimerFailedEventArgs> TimerActionFailed;
		/// <summary>
		/// This is fired when form needs to be shown in order to continue the process.  The sheet entry
		/// can then be modified with validation.
		/// </summary>
		public event EventHandler<ActiveTimerEventArgs> TimerFormPrompted;

		/// <summary>
		/// Stops the specified timer.
		/// </summary>
		public bool StopTimer(int timerKey, object sender)
		{
			/* We're just going to pass things along with the forced defaults */
			return StopTimer(timerKey, DateTime.UtcNow, sender);
		}

		/// <summary>
		/// Stops the specified timer.
		/// </summary>
		/// <returns>True, if and only if, the timer stopped successfully.</returns>
		public bool StopTimer(int timerKey, DateTime stopTime, object sender)
		{
			IDataService dataService = ServiceManager.CurrentDataService;
			var timerData = InvariantCulture.NewDataSet();
			DataRow timerRow = GetTimerRow(dataService, timerKey, timerData);

			if (timerRow != null)
			{
				var sheetEntryKey = (int)timerRow[TimerEntity.SheetEntryKey];

				DataRow sheetRow = GetSheetEntryRow(dataService, sheetEntryKey, timerData);

				if (sheetRow != null)
				{
					// The update only happens when the sheet entry still points at this timer.
					// When it points elsewhere, nothing is saved, yet the timer is still removed
					// from the collection below.
					if (sheetRow[SheetEntryEntity.TimerKey].Equals(timerKey))
					{
						/* Take the data from the timer row and adjust the timer row fields as well as the sheet entry row fields. */
						CalculateTimerAndAdjustSheetEntry(dataService, timerRow, sheetRow, stopTime);
						/* Save changes */
						dataService.Update(timerData);
					}
				}
				else
				{
					return false;
				}
			}
			// This is also reached when no timer row exists. In that case the dataset has no
			// errors, so the local entry is dropped and true is returned.
			if (!timerData.HasErrors)
			{
				RemoveTimer(timerKey, true, sender);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Deletes the specified timer.
		/// </summary>
		/// <returns>True, if and only if, the timer was deleted successfully.</returns>
		public bool DeleteTimer(int timerKey, object sender)
		{
			IDataService dataService = ServiceManager.CurrentDataService;

			DataSet dataSet = dataService.GetByKey(TimerEntity._TableName, TimerEntity.TimerKey, timerKey);

			DataTable timerTable = dataSet.Tables[TimerEntity._TableName];
			DataRow timerRow = timerTable.Rows.Find(timerKey);

			/* We get the timer to find the associated sheet entry. */
			if (timerRow != null)
			{
				var sheetEntryKey = (int)timerRow[TimerEntity.SheetEntryKey];
				dataSet.Merge(dataService.GetByKey(SheetEntryEntity._TableName, SheetEntryEntity.SheetEntryKey, (int)timerRow[TimerEntity.SheetEntryKey]));
				DataTable sheetEntryTable = dataSet.Tables[SheetEntryEntity._TableName];

				DataRow sheetEntryRow = sheetEntryTable.Rows.Find(sheetEntryKey);

				if (sheetEntryRow != null)
				{
					if (sheetEntryRow[SheetEntryEntity.SheetEntryTypeKey].Equals((int)SheetEntryType.TimerEntry))
					{
						sheetEntryRow.Delete();
						dataSet = dataService.Update(dataSet);
					}
					else
					{
						if (TimerActionFailed != null)
						{
							var args = new ActiveTimerFailedEventArgs(PresentationStrings.ActiveTimerManager_CannotDeleteTimerThatIsNowTimeEntryError);
							TimerActionFailed(sender, args);
						}

						return false;
					}
				}
				else
				{
					if (TimerActionFailed != null)
					{
						var args = new ActiveTimerFailedEventArgs(PresentationStrings.ActiveTimerManager_CannotFindEntryError);
						TimerActionFailed(sender, args);
					}

					return false;
				}
			}

			if (!dataSet.HasErrors)
			{
				RemoveTimer(timerKey, true, sender);
				return true;
			}

			return false;
		}

		/// <summary>
		/// Removes all timers from the collection.
		/// </summary>
		public void Clear()
		{
			lock (CurrentActiveTimers)
			{
				// Entries are copied first because a Hashtable cannot be modified while it is
				// being enumerated.
				var keysToRemove = new DictionaryEntry[CurrentActiveTimers.Count];
				CurrentActiveTimers.CopyTo(keysToRemove, 0);
				foreach (DictionaryEntry dictionaryEntry in keysToRemove)
				{
					CurrentActiveTimers.Remove(dictionaryEntry.Key);
					((ActiveTimerClass)dictionaryEntry.Value).Dispose();
				}
			}
		}

		/// <summary>
		/// Stops the specified timer, and removes it from the
		/// collection of active timers.
		/// </summary>
		public void RemoveTimer(int timerKey, bool fireStopEvent, object sender)
		{
			lock (CurrentActiveTimers)
			{
				foreach (DictionaryEntry dictionaryEntry in CurrentActiveTimers)
				{
					var activeTimer = (ActiveTimerClass)dictionaryEntry.Value;
					if (activeTimer.TimerKey == timerKey)
					{
						// Removing inside the foreach is only safe because the break that follows
						// ends the enumeration straight away.
						CurrentActiveTimers.Remove(timerKey);
						if (fireStopEvent && TimerStopped != null)
						{
							// TimerStopped is raised inside the lock, so handlers run while the
							// collection is locked. Lock reentrancy lets handlers on the same
							// thread call back into the manager.
							TimerStopped(this, new ActiveTimerEventArgs(activeTimer.TimerKey, activeTimer.SheetEntryKey, sender, true));
						}
						activeTimer.Dispose();
						break;
					}
				}
			}
		}

		public void RemoveSheetEntryTimer(int sheetEntryKey, bool fireStopEvent, object sender)
		{
			lock (CurrentActiveTimers)
			{
				foreach (ActiveTimerClass activeTimer in CurrentActiveTimers.Values)
				{
					if (activeTimer.SheetEntryKey == sheetEntryKey)
					{
						// The nested call re-enters the same lock, which is allowed because
						// Monitor is reentrant on the same thread. The break then avoids
						// enumerating a collection that has just changed.
						RemoveTimer(activeTimer.TimerKey, fireStopEvent, this);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Adds the specified timer to the collection of active timers.
		/// If specified, the TimerStarted event is fired.
		/// </summary>
		public void AddTimer(int timerKey, int sheetEntryKey, bool fireStartEvent, object sender)
		{
			WindowsIdentity user = WindowsIdentity.GetCurrent();

			if (user != null)
			{
				AddTimer(timerKey, sheetEntryKey, user.Name, fireStartEvent, sender);
			}
			else
			{
				AddTimer(timerKey, sheetEntryKey, PresentationStrings.ActiveTimerManager_UnknownUserName, fireStartEvent, sender);
			}
		}

		/// <summary>
		/// Adds the specified timer to the collection of active timers.
		/// If specified, the TimerStarted event is fired.
		/// </summary>
		public void AddTimer(int timerKey, int sheetEntryKey, string userName, bool fireStartEvent, object sender)
		{
			bool activeTimerExists;

			lock (CurrentActiveTimers)
			{
				// Despite the variable's name, it is true when the key is absent, which is exactly
				// when a new timer is added and the event raised.
				activeTimerExists = !CurrentActiveTimers.ContainsKey(timerKey);
				if (activeTimerExists)
				{
					CurrentActiveTimers.Add(timerKey, new ActiveTimerClass(userName, timerKey, sheetEntryKey));
				}
			}
			if (activeTimerExists)
			{
				if (fireStartEvent && TimerStarted != null)
				{
					TimerStarted(this, new ActiveTimerEventArgs(timerKey, sheetEntryKey, sender, true));
				}
			}
		}

		/// <summary>
		/// Stops the timer on the specified sheet entry, if any exists.and refreshes the
		///  sheet entries row(s). Does not always fire the TimerEnded event since it may be called internally.
		/// </summary>
		/// <param name="sheetEntryKey">The sheet entry's key to stop the running timer if there is one.</param>
		/// <param name="sender">The object initiating this call.</param>
		/// <param name="fireStopEvent">Should the ActiveTimerStopped event be fired.</param>
		/// <returns>True, if the timer was stopped, otherwise False.</returns>
		public bool StopSheetEntryTimer(int sheetEntryKey, object sender, bool fireStopEvent = true)
		{
			IDataService dataService = ServiceManager.CurrentDataService;
			var timerData = InvariantCulture.NewDataSet();
			DataRow sheetRow = GetSheetEntryRow(dataService, sheetEntryKey, timerData);
			// This checks TimerEntity.TimerKey on a sheet entry row, which only works because both
			// entities use the same column name, as the literal "timer_KEY" on the next line
			// shows.
			if (sheetRow != null && !sheetRow.IsNull(TimerEntity.TimerKey))
			{
				var timerKey = (int)sheetRow["timer_KEY"];
				var timerRow = GetTimerRow(dataService, timerKey, timerData);

				if (timerRow != null)
				{
					/* Take the data from the timer row and adjust the timer row fields as well as the sheet entry row fields. */
					CalculateTimerAndAdjustSheetEntry(dataService, timerRow, sheetRow, DateTime.UtcNow);

					/* Save changes */
					dataService.Update(timerData);

					EventHandler<ActiveTimerFailedEventArgs> handler = TimerActionFailed;

					// The failure event is raised here, but execution then falls through and
					// returns false, without removing the timer.
					if (timerData.HasErrors && handler != null)
					{
						string errorMessage = DataSetTools.GetFirstError(timerData);
						var eventArgs = new ActiveTimerFailedEventArgs(errorMessage);
						eventArgs.InitialSender = sender;
						handler(this, eventArgs);
					}
				}
				else
				{
					return false;
				}
				if (!timerData.HasErrors)
				{
					/* This will remove the timer. */
					RemoveTimer(timerKey, fireStopEvent, this);
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Gets and fills a timer sheet entry row and adds that table to the timerData store.
		/// </summary>
		/// <param name="dataService">The data service to use when gathering the sheet entry row.</param>
		/// <param name="sheetEntryKey">The key of the sheet entry row to gather.</param>
		/// <param name="timerData">The return data store to bind the sheet data to.</param>
		/// <returns>The DataRow that was filled for the sheet entry and added to the timerData set.</returns>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This method needs to check several things at once.  Does not need to be broken up.")]
		private static DataRow GetSheetEntryRow(IDataService dataService, int sheetEntryKey, DataSet timerData)
		{
			/* Get the sheet entry row, and sheet data, and fill it from the database. */
			SheetEntryEntity.Instance.FillSchema(timerData, false);

			ICommonDataAdapter dataAdapter = dataService.CreateDataAdapter(timerData, SheetEntryEntity._TableName);
			dataAdapter.Fill(timerData, Fields.SheetEntryKey == sheetEntryKey);
			DataRow sheetEntryRow = timerData.Tables[SheetEntryEntity._TableName].Rows.Find(sheetEntryKey);
			return sheetEntryRow;
		}

		/// <summary>
		/// Gets and fills a timer Timer row and adds that table to the timerData store.
		/// </summary>
		/// <param name="dataService">The data service to use when gathering the Timer row.</param>
		/// <param name="timerKey">The key of the Timer row to gather.</param>
		/// <param name="timerData">The return data store to bind the Timer data to.</param>
		/// <returns>The DataRow that was filled for the Timer and added to the timerData set.</returns>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This method needs to check several things at once.  Does not need to be broken up.")]
		private static DataRow GetTimerRow(IDataService dataService, int timerKey, DataSet timerData)
		{
			/* Get the timer row, and timer data, and fill it from the database. */
			TimerEntity.Instance.FillSchema(timerData, false);

			ICommonDataAdapter dataAdapter = dataService.CreateDataAdapter(timerData, TimerEntity._TableName);
			dataAdapter.Fill(timerData, Fields.TimerKey == timerKey);
			DataRow timerRow = timerData.Tables[TimerEntity._TableName].Rows.Find(timerKey);
			return timerRow;
		}

		public static DateTime NewTimerSheetDate
		{
			get
			{
				// With a PreviousUsedDate preference and no sheet entries, the switch breaks out
				// and today's date is used.
				if (UserPreferences.Instance.EntrySheetDate != null)
				{
					switch (UserPreferences.Instance.EntrySheetDate)
					{
						case UserPreferenceDefaultSheetDate.LastUsed:
							DataSet dataSet = ServiceManager.CurrentDataService.GetByKey(SheetEntryEntity._TableName, SheetEntryEntity.StaffKey, ServiceManager.CurrentAuthorization.StaffKey);
							var dataView = new DataView(dataSet.Tables[SheetEntryEntity._TableName]);
							if (dataView.Count > 0)
							{
								dataView.Sort = StringFormatter.Format("{0} DESC", SheetEntryEntity.SheetDate);
								return (DateTime)dataView[0][SheetEntryEntity.SheetDate];
							}
							break;
						case UserPreferenceDefaultSheetDate.Today:
							return DateTime.Today;
					}
				}
				return DateTime.Today;
			}
		}

		/// <summary>
		/// Used to Start Timer for a Project.
		/// </summary>
		public int StartTimerForProject(DataRow projectRow, bool launchTarget, object sender, bool showTimerForm = true, int sheetEntryKey = -1)
		{
			IExternalProcess process = null;

			// A row from another table is accepted only when it carries every project column used
			// below. Otherwise an ArgumentException is thrown before any process is created.
			if (projectRow.Table.TableName != ProjectEntity._TableName)
			{
				/* The projectRow has to be a derivative from the project table. */
				if (!projectRow.Table.Columns.Contains(ProjectEntity.Target)
					|| !projectRow.Table.Columns.Contains(ProjectEntity.SolutionTypeName)
					|| !projectRow.Table.Columns.Contains(ProjectEntity.EngagementClientKey)
					|| !projectRow.Table.Columns.Contains(ProjectEntity.EngagementKey))
				{
					throw new ArgumentException(StringFormatter.Format("The projectRow does not have all of the necessary data from the {0} table.", ProjectEntity._TableName), "projectRow");
				}
			}

			bool startProcess = launchTarget && !projectRow.IsNull(ProjectEntity.Target);
			if (startProcess)
			{
				process = ExternalProcessFactory.CreateExternalProcess(projectRow.Field<string>(ProjectEntity.SolutionTypeName));
				var cpProcess = process as ITelveTroProcess;
				if (cpProcess != null)
				{
					/* Give it a client ID if there is one. */
					if (!projectRow.IsNull(ProjectEntity.EngagementClientKey))
					{
						var query = Entities.Client.Restrict(Fields.ClientKey == (int)projectRow[ProjectEntity.EngagementClientKey]).DropAllBut(Fields.ClientId);
						var clientId = (string)ServiceManager.CurrentDataService.QueryScalar(query);
						if (clientId != null)
						{
							cpProcess.ClientId = clientId;
						}
					}
				}
				else
				{
					process.Path = (string)projectRow[ProjectEntity.Target];
				}
			}

			object[] sheetEntryValues;
			if (sheetEntryKey < 0)
			{
				// The values come as name/value pairs and are written onto a new sheet entry. When
				// an existing entry is passed in, none are supplied, so its project and client are
				// left as they are.
				sheetEntryValues = new object[] {"project_KEY", projectRow[ProjectEntity.ProjectKey],
					"engagement_KEY", projectRow[ProjectEntity.EngagementKey],
					"client_KEY", projectRow[ProjectEntity.EngagementClientKey]
				};
			}
			else
			{
				sheetEntryValues = new object[] { };
			}

			return StartProcessAndTimer(sender, process, sheetEntryKey, showTimerForm, sheetEntryValues);
		}

		/// <summary>
		/// Used to Start Timer for a Task.
		/// </summary>
		public int StartTimerForTask(DataRow taskRow, bool launchTarget, object sender, bool showTimerForm = true, int sheetEntryKey = -1)
		{
			IExternalProcess process = null;

			/* The taskRow has to be a row from the task table. */
			if (taskRow.Table.TableName != TaskEntity._TableName)
			{
				throw new ArgumentException(StringFormatter.Format("The taskRow must be a row from the {0} table.", TaskEntity._TableName), "taskRow");
			}

			DataTable projectTable = taskRow.Table.DataSet.Tables[ProjectEntity._TableName];
			if (projectTable == null)
			{
				/* Go get the project data and the tasks. */
				projectTable = ServiceManager.CurrentDataService.GetByKey(ProjectEntity._TableName, ProjectEntity.ProjectKey, (int)taskRow[TaskEntity.ProjectKey]).Tables[ProjectEntity._TableName];
			}

			// ReSharper disable once PossibleNullReferenceException
			DataRow projectRow = projectTable.Rows.Find((int)taskRow[TaskEntity.ProjectKey]);

			// This test looks at the table, not at the row just found. A missing project row is
			// therefore not caught here, and it fails later when projectRow is indexed.
			if (projectTable == null)
			{
				throw new ArgumentException("Cannot find the Project row for the selected Task row.  Key:  " + ((int)taskRow[TaskEntity.TaskKey]));
			}

			bool startProcess = launchTarget && !taskRow.IsNull(TaskEntity.Target);
			if (startProcess)
			{
				process = ExternalProcessFactory.CreateExternalProcess(taskRow.Field<string>(TaskEntity.SolutionTypeName));
				var cpProcess = process as ITelveTroProcess;
				if (cpProcess != null)
				{
					/* Give it a client ID if there is one. */
					string clientId = null;
					if (!taskRow[TaskEntity.EngagementClientKey].Equals(DBNull.Value))
					{
						var query = Entities.Client.Restrict(Fields.ClientKey == (int)taskRow[TaskEntity.EngagementClientKey]).DropAllBut(Fields.ClientId);
						clientId = ServiceManager.CurrentDataService.QueryScalar(query) as string;
					}
					if (!String.IsNullOrEmpty(clientId))
					{
						cpProcess.ClientId = clientId;
					}
				}
				else
				{
					process.Path = (string)taskRow[ProjectEntity.Target];
				}
			}

			object[] timerValues;
			if (sheetEntryKey < 0)
			{
				timerValues = new object[] {"project_KEY", projectRow[ProjectEntity.ProjectKey],
					"engagement_KEY", projectRow[ProjectEntity.EngagementKey],
					"client_KEY", projectRow[ProjectEntity.EngagementClientKey],
					"activity_KEY", taskRow[TaskEntity.ActivityKey],
					"task_KEY", taskRow[TaskEntity.TaskKey]
				};
			}
			else
			{
				timerValues = new object[] { };
			}

			return StartProcessAndTimer(sender, process, sheetEntryKey, showTimerForm, timerValues);
		}

		/// <summary>
		/// Given a project process, show the timer form, call start timer and then
		/// startprocess.
		/// </summary>
		/// <param name="sender">The object activating the timer</param>
		/// <param name="externalProcess">An external process that has already been set. It
		/// may be null (no process launched).</param>
		/// <param name="sheetEntryKey">The key of the sheet entry to update or -1 to add a new
		/// sheet entry.</param>
		/// <param name="showTimerForm">Is the timer form showing?</param>
		/// <param name="sheetEntryValues">The sheet entry values to bind - name, value, name, value.</param>
		/// <returns>A timer key that represents a new timer.</returns>
		private int StartProcessAndTimer(
			object sender,
			IExternalProcess externalProcess, int sheetEntryKey,
			bool showTimerForm,
			params object[] sheetEntryValues)
		{
			var timerKey = 0;

			// The timer is only started when there is a process whose path validates, so passing
			// no process always ends in the invalid-path message and a return of 0.
			if (externalProcess != null && externalProcess.ValidatePath())
			{
				bool createTimer = UserPreferences.Instance.EntryStartTimerForProjects;

				/* Auto start timer */
				if (createTimer)
				{
					/* We need to set this handler so we know what the problem is if the timer could not
					 * start. */
					TimerActionFailed += ActiveTimerManager_TimerActionFailed;
					timerKey = StartTimer(
						sheetEntryKey,
						externalProcess,
						sender,
						sheetEntryValues);
					TimerActionFailed -= ActiveTimerManager_TimerActionFailed;
					if (showTimerForm && timerKey > 0)
					{
						ExposeTimerForm(timerKey);
					}
				}

				/* If process.Open() returns false, we don't want to keep the time entry. */
				bool processCompleted = false;
				try
				{
					processCompleted = externalProcess.Open();
				}
				finally
				{
					if (!processCompleted && timerKey > 0)
					{
						if (sheetEntryKey < 0)
						{
							DeleteTimer(timerKey, sender);
						}
						else
						{
							StopTimer(timerKey, sender);
						}
						timerKey = 0;
					}
				}
			}
			else
			{
				MessageBox.Show(
					PresentationStrings.ActiveTimerManager_SolutionPathNotValidPrompt,
					BrandManager.GetProductName(Formatter.CurrentUICulture));
			}
			return timerKey;
		}

		/// <summary>
		/// When a sheet entry could not be saved properly this handler is used to
		/// show the (first) error message.
		/// </summary>
		/// <param name="sender">The sender (possibly user control) invoking this</param>
		/// <param name="e">Datatable with the errors in the RowError and the field columns.</param>
		private static void ActiveTimerManager_TimerActionFailed(object sender, ActiveTimerFailedEventArgs e)
		{
			string msg = GlossaryTerms.Instance.Translate(PresentationStrings.ActiveTimerManager_TimerCouldNotBeStartedMessage + Environment.NewLine + e.ReasonFailed);
			var winSender = sender as IWin32Window;

			/* Sometimes we get additional information about the reason a row failed */
			if (e.ExtendedRowError != null && e.ExtendedRowError.Reference == "SheetEntryConstraints.CheckCanOnlyAddEntryToActiveClientAndEngagement")
			{
				VistaStyleTaskDialog.ShowOptionalPrompt(
					winSender,
					msg,
					"Timer_StartTimerFromProjectTaskFail",
					BrandManager.GetProductName(Formatter.CurrentUICulture),
					VistaStyleTaskDialog.CommonButton.OK,
					Loader.LoadImage("information", ResourceLoader.ImageTypes.MiscImage),
					false);
			}
			else
			{
				MessageBox.Show(
					winSender,
					msg,
					BrandManager.GetProductName(Formatter.CurrentUICulture),
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Creates a timer on the database, and selects it from the data, so any triggers that ran
		/// on the server are updated.  Then a new ActiveTimerClass item is added to the internal list.
		/// </summary>
		/// <param name="sheetEntryKey">
		/// The key of the sheet entry to use when storing timer information.  If -1, then new sheet entry
		/// row will be created.
		/// </param>
		/// <param name="sender">The object calling the action (for exception handling purposes).</param>
		/// <param name="sheetEntryValues">Additional values to write on top of the core default values.</param>
		/// <returns>The timerKey of the timer that was added, or 0 if the operation didn't succeed.</returns>
		public int StartTimer(int sheetEntryKey, object sender, params object[] sheetEntryValues)
		{
			return StartTimer(sheetEntryKey, null, sender, sheetEntryValues);
		}

		/// <summary>
		/// This method is called in various capacities.
		/// </summary>
		[SuppressMessage("Microsoft.Maintainability", "CA1502:AvoidExcessiveComplexity", Justification = "This method pretty much has to do all of this sequence.")]
		[SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode", Justification = "Not actually uncalled.")]
		private int StartTimer(int sheetEntryKey, IExternalProcess externalProcess, object sender, params object[] sheetEntryValues)
		{
			var timerData = InvariantCulture.NewDataSet();
			string integrationApplicationName = String.Empty;
			// Values must come in name/value pairs, because ModifySheetEntry reads them two at a
			// time. A null array is allowed and means no values.
			if (sheetEntryValues != null && sheetEntryValues.Length % 2 != 0)
			{
				throw new ArgumentException("An even number of parameters must be supplied.");
			}

			TimerEntity.Instance.FillSchema(timerData, false);
			SheetEntryEntity.Instance.FillSchema(timerData, false);
			var integrationProcess = externalProcess as IIntegrationApplicationProcess;
			if (integrationProcess != null)
			{
				integrationApplicationName = integrationProcess.IntegrationApplicationName;
			}

			IDataService dataService = ServiceManager.CurrentDataService;

			if (sheetEntryKey < 0)
			{
				// A new entry gets its key allocated on the client right away, so the timer row
				// can reference it before anything is saved.
				sheetEntryKey = AddNewSheetEntry(dataService, timerData.Tables[SheetEntryEntity._TableName]);
			}
			else
			{
				timerData.Merge(dataService.GetByKey(SheetEntryEntity._TableName, SheetEntryEntity.SheetEntryKey, sheetEntryKey));
			}

			AddNewTimerEntry(timerData.Tables[TimerEntity._TableName], sheetEntryKey, integrationApplicationName);
			DataRow sheetEntryRow = timerData.Tables[SheetEntryEntity._TableName].Rows.Find(sheetEntryKey);
			if (sheetEntryRow == null)
			{
				Logger.Warning(new Exception(StringFormatter.Format("The specified {0} could not be found. ({0} = {1})", SheetEntryEntity.SheetEntryKey, sheetEntryKey.ToString(CultureInfo.InvariantCulture))));
				var args = new ActiveTimerFailedEventArgs(PresentationStrings.ActiveTimerManager_EntryCouldNotBeFoundError) { InitialSender = sender };
				if (TimerActionFailed != null)
				{
					TimerActionFailed(this, args);
				}
				return 0;
			}
			// When the entry already has a running timer, the failure event fires, but the
			// existing timer key is returned instead of 0, so callers treat it as started.
			if (!sheetEntryRow[SheetEntryEntity.TimerKey].Equals(DBNull.Value))
			{
				var args = new ActiveTimerFailedEventArgs(PresentationStrings.ActiveTimerManager_TimerIsAlreadyRunningError) { InitialSender = sender };
				if (TimerActionFailed != null)
				{
					TimerActionFailed(this, args);
				}
				return (int)sheetEntryRow[SheetEntryEntity.TimerKey];
			}

			/* In the case where SIMULTANEOUS TIMERS are NOT allowed */
			if (!UserPreferences.Instance.EntryAllowSimultaneousTimers)
			{
				// The user may be asked whether to stop another running timer. Declining, or a
				// stop that fails, aborts the start and returns 0 before anything is saved.
				bool timerStoppedOrNoOtherTimer = ToggleSimultaneousRunningTimerIfNecessary(dataService, sender, sheetEntryKey, sheetEntryRow.Field<int>(SheetEntryEntity.StaffKey));
				if (!timerStoppedOrNoOtherTimer)
				{
					return 0;
				}
			}

			ModifySheetEntry(sheetEntryRow, sheetEntryValues);
			// Relations are added before the update, presumably so the data service can order the
			// inserts of parent and child rows.
			EntityTools.AddRelations(dataService, timerData);
			DataSet returnTimerData = dataService.Update(timerData);

			if (returnTimerData.HasErrors)
			{
				if (TimerActionFailed != null)
				{
					DataTable timerEntries = returnTimerData.Tables[SheetEntryEntity._TableName];
					DataRow[] sheetErrors = timerEntries.GetErrors();

					if (sheetErrors.Length == 0)
					{
						/*
						 * If no errors have been set on the table, look for timer errors.
						 * */
						sheetErrors = returnTimerData.Tables[TimerEntity._TableName].GetErrors();
					}

					if (sheetErrors.Length != 0)
					{
						string error = sheetErrors[0].RowError;
						if (String.IsNullOrEmpty(error))
						{
							// When the row has no message of its own, the first column error is
							// used. This assumes at least one column is flagged as in error.
							DataColumn[] fieldsInError = sheetErrors[0].GetColumnsInError();
							error = sheetErrors[0].GetColumnError(fieldsInError[0].ColumnName);
						}
						// The raw error text, before translation, is the key used to look up the
						// extended error details.
						var args = new ActiveTimerFailedEventArgs(GlossaryTerms.Instance.Translate(error)) { InitialSender = sender, ExtendedRowError = returnTimerData.Tables[SheetEntryEntity._TableName].GetExtendedRowErrors()[error] };

						TimerActionFailed(this, args);
					}
				}
				return 0;
			}

			/* Since the rows didn't have errors, then there shouldn't be any errors in data */
			string userName = string.Empty;
			// Row 0 is read on the assumption that the returned dataset holds only this start's
			// timer and sheet entry rows.
			if (!(returnTimerData.Tables[TimerEntity._TableName].Rows[0].IsNull(TimerEntity.UserName)))
			{
				userName = (string)(returnTimerData.Tables[TimerEntity._TableName].Rows[0][TimerEntity.UserName]);
			}
			var outTimerKey = (int)(returnTimerData.Tables[TimerEntity._TableName].Rows[0][TimerEntity.TimerKey]);
			sheetEntryKey = (int)(returnTimerData.Tables[SheetEntryEntity._TableName].Rows[0]["sheet_entry_KEY"]);

			lock (CurrentActiveTimers)
			{
				if (!CurrentActiveTimers.ContainsKey(outTimerKey))
				{
					CurrentActiveTimers.Add(outTimerKey, new ActiveTimerClass(userName, outTimerKey, sheetEntryKey, externalProcess));
				}
			}

			if (TimerStarted != null)
			{
				TimerStarted(this, new ActiveTimerEventArgs(outTimerKey, sheetEntryKey, sender, true));
			}

			return outTimerKey;
		}

		/// <summary>
		/// Checks for simultaneous running timers for the same staff, and will display a dialog
		/// asking whether or not the user want to stop the previously running timer before continuing.
		/// </summary>
		/// <param name="dataService">The data service to use to query for previous running timer(s)</param>
		/// <param name="sender">The object triggering the new timer.</param>
		/// <param name="sheetEntryKey">The key of the timer tiggering this request.</param>
		/// <param name="staffKey">The key of the staff member triggering this timer.</param>
		/// <returns>True, if there is no currently running timer, or the user opts to stop the currently running timer and we are able to; otherwise False.</returns>
		private bool ToggleSimultaneousRunningTimerIfNecessary(IDataService dataService, object sender, int sheetEntryKey, int staffKey)
		{
			DataTable returnTable = dataService.QueryTable(Entities.SheetEntry.Restrict(Fields.StaffKey == staffKey & Fields.SheetEntryKey != sheetEntryKey & Fields.TimerKey.IsNotNull()).DropAllBut(Fields.TimerKey, Fields.TimerStartUtc, Fields.SheetDate, Fields.ClientClientId, Fields.EngagementEngagementTemplateEngagementTemplateId, Fields.StaffStaffId));
			if (returnTable.Rows.Count > 0)
			{
				/* We want to check with the user that they really do want to stop that running timer. */
				DataRow row = returnTable.Rows[0];
				var timerStartUtc = DateTime.SpecifyKind((DateTime)row[TimerEntity.TimerStartUtc], DateTimeKind.Utc);
				var runningTimerTime = DateTime.UtcNow.Subtract(timerStartUtc);
				var sheetDate = row.Field<DateTime?>(SheetEntryEntity.SheetDate);
				var clientId = row.Field<string>(Fields.ClientClientId.Name);
				var engagementId = row.Field<string>(Fields.EngagementEngagementTemplateEngagementTemplateId.Name);
				var staffId = row.Field<string>(Fields.StaffStaffId.Name);
				// The dialog's owner is the sender's form, or the first open form when the sender
				// is not a control. It can stay null.
				IWin32Window winSender = sender as Form;
				if (winSender == null)
				{
					winSender = sender as Control;
					if (winSender != null)
					{
						winSender = ((Control)winSender).FindForm();
					}
					else if (Application.OpenForms.Count > 0)
					{
						winSender = Application.OpenForms[0];
					}
				}

				var result = VistaStyleTaskDialog.ShowOptionalPrompt(winSender, "T&EE_Toggle_Simultaneous_Running_Timers_Dialog"
				, delegate(VistaStyleTaskDialog dialog)
					{
						dialog.Text = PresentationStrings.ActiveTimerManager_ToggleSimultaneousRunningTimersDialog_Title;
						dialog.BoxIcon = Loader.LoadImage("information", ResourceLoader.ImageTypes.MiscImage);
						dialog.InstructionText = PresentationStrings.ActiveTimerManager_ToggleSimultaneousRunningTimersDialog_InstructionText;
						dialog.PromptText = PresentationStrings.ActiveTimerManager_ToggleSimultaneousRunningTimersDialog_PromptText;
						var terms = GlossaryTerms.Instance;
						var detailText = new StringBuilder();
						detailText.Append(StringFormatter.Format(PresentationStrings.ActiveTimerManager_ToggleSimultaneousRunningTimersDialog_DetailTextTimerStarted, timerStartUtc.ToLocalTime().ToString("g", Formatter.CurrentCulture)));
						detailText.Append(StringFormatter.Format("\r\n   " + PresentationStrings.ActiveTimerManager_ToggleSimultaneousRunningTimersDialog_DetailTextElapsedTime, runningTimerTime.GetDurationInWords(Formatter.CurrentUICulture, false)));
						// The staff ID is shown only when the running timer belongs to someone
						// other than the signed-in staff member.
						if (staffKey != dataService.Authorization.StaffKey && !String.IsNullOrEmpty(staffId))
						{
							detailText.Append(StringFormatter.Format("\r\n   " + PresentationStrings.ActiveTimerManager_ToggleSimultaneousRunningTimersDialog_DetailTextInfo, terms.GetGlossaryTerm(CustomTerm.Staff).Singular, staffId));
						}
						if (sheetDate != null)
						{
							detailText.Append(StringFormatter.Format("\r\n   " + PresentationStrings.ActiveTimerManager_ToggleSimultaneousRunningTimersDialog_DetailTextSheetDate, ((DateTime)sheetDate).ToString("d", Formatter.CurrentCulture)));
						}
						if (!String.IsNullOrEmpty(clientId))
						{
							detailText.Append(StringFormatter.Format("\r\n   " + PresentationStrings.ActiveTimerManager_ToggleSimultaneousRunningTimersDialog_DetailTextInfo, terms.GetGlossaryTerm(CustomTerm.Client).Singular, clientId));
							if (!String.IsNullOrEmpty(engagementId))
							{
								detailText.Append(StringFormatter.Format("\r\n   " + PresentationStrings.ActiveTimerManager_ToggleSimultaneousRunningTimersDialog_DetailTextInfo, terms.GetGlossaryTerm(CustomTerm.Engagement).Singular, engagementId));
							}
						}
						dialog.DetailText = detailText.ToString();
						// "No" has the initial focus and is disabled when "don't show again" is
						// ticked, so a remembered choice can only ever be "yes".
						dialog.TaskButtons = new[] { new VistaStyleTaskDialog.TaskButton("yes") { Text = PresentationStrings.ActiveTimerManager_ToggleSimultaneousRunningTimersDialog_YesButtonText }, new VistaStyleTaskDialog.TaskButton("no") { Text = PresentationStrings.ActiveTimerManager_ToggleSimultaneousRunningTimersDialog_NoButtonText, InitialFocus = true, DisableWhenDontShowAgainChecked = true } };
						dialog.CommonButtons = 0;
						dialog.DontShowAgainVisible = true;
					}, false);

				/* If the dialog returns yes the results of calling stopping the timer are what should be returned here. */
				if (result.TaskButtonResultKey == "yes")
				{
					if (!StopTimer(row.Field<int>("timer_KEY"), sender))
					{
						MessageBox.Show(winSender, PresentationStrings.ActiveTimerManager_ToggleSimultaneousRunningTimersDialog_CouldNotStopTimerPrompt
							, BrandManager.GetProductName(Formatter.CurrentUICulture), MessageBoxButtons.OK
							, MessageBoxIcon.Asterisk);
						return false;
					}
				}
				else
				{
					/* If they chose no, we don't continue, because they chose no */
					return false;
				}
			}
			/* Return true if we can move on, whether we stopped a timer or not. */
			return true;
		}

		/// <summary>
		/// (Helper for web applications)  Event handler will still have to open the form.
		/// </summary>
		/// <param name="timerKey">Key of the timer</param>
		/// <param name="showMiniView">Should the mini-view be initially shown.</param>
		public void ExposeTimerForm(int timerKey, bool showMiniView = true)
		{
			if (TimerFormPrompted != null)
			{
				TimerFormPrompted(this, new ActiveTimerEventArgs(timerKey, -1, this, showMiniView));
			}
		}

		public void RefreshData()
		{
			int staffKey = ServiceManager.CurrentAuthorization.StaffKey;
			DataSet dataSet = ServiceManager.CurrentDataService.Get(SheetEntryEntity._TableName, RelatedTableInfo.BuildArray(TimerEntity._TableName), NameValuePair.Build("open_timers", 1, "staff_KEY", staffKey));

			// This removes local timers whose rows are no longer open on the server; timers still
			// open but missing locally are added below.
			lock (CurrentActiveTimers)
			{
				var keysToRemove = new DictionaryEntry[CurrentActiveTimers.Count];
				CurrentActiveTimers.CopyTo(keysToRemove, 0);
				foreach (DictionaryEntry dictionaryEntry in keysToRemove)
				{
					var activeTimer = (ActiveTimerClass)dictionaryEntry.Value;
					DataRow timerRow = dataSet.Tables[TimerEntity._TableName].Rows.Find(activeTimer.TimerKey);
					if (timerRow == null)
					{
						RemoveTimer(activeTimer.TimerKey, true, this);
					}
				}
			}

			foreach (DataRow sheetRow in dataSet.Tables[SheetEntryEntity._TableName].Rows)
			{
				if (!sheetRow.IsNull("timer_KEY"))
				{
					var key = (int)sheetRow["timer_KEY"];
					var sheetEntryKey = (int)sheetRow["sheet_entry_KEY"];
					lock (CurrentActiveTimers)
					{
						if (!CurrentActiveTimers.ContainsKey(key))
						{
							// AddTimer is given the current Windows user name, not the UserName
							// stored on the timer row.
							AddTimer(key, sheetEntryKey, true, this);
						}
					}
				}
			}
		}

		/* Clears the approval and posting fields when approval is not required, then writes the given values. */
		private static void ModifySheetEntry(DataRow sheetEntryRow, object[] sheetEntryValues)
		{
			if (!FirmSettings.Instance.RequireSheetApproval)
			{
				sheetEntryRow[SheetEntryEntity.ApprovedStaffKey] = DBNull.Value;
				sheetEntryRow[SheetEntryEntity.ApprovedDate] = DBNull.Value;
				sheetEntryRow[SheetEntryEntity.PostedStaffKey] = DBNull.Value;
				sheetEntryRow[SheetEntryEntity.PostedDate] = DBNull.Value;
			}
			/* Set the sheet entry values if any were sent. */
			if (sheetEntryValues != null && sheetEntryValues.Length > 0)
			{
				int rowCount = sheetEntryValues.Length / 2;
				for (int i = 0; i < rowCount; i++)
				{
					/* Even entries are column names.  Odd entries are data. */
					sheetEntryRow[(string)sheetEntryValues[(i * 2)]] = sheetEntryValues[(i * 2) + 1] ?? DBNull.Value;
				}
			}
		}

		/* Creates a new timer sheet entry row. */
		private static int AddNewSheetEntry(IDataService dataService, DataTable sheetEntryTable)
		{
			DateTime sheetDate = DateTime.Today;

			/* This allocates the sheet entry key early so we can fill in the timer's sheet entry key. */
			DataRow sheetEntryRow = sheetEntryTable.NewRow();
			sheetEntryRow[SheetEntryEntity.SheetEntryKey] = dataService.AllocateUniqueIdentifier(SheetEntryEntity.Instance);
			sheetEntryRow[SheetEntryEntity.StaffKey] = ServiceManager.CurrentAuthorization.StaffKey;
			sheetEntryRow[SheetEntryEntity.SheetEntryTypeKey] = (int)SheetEntryType.TimerEntry;
			sheetEntryRow[SheetEntryEntity.EntryDate] = sheetDate;

			if (UserPreferences.Instance.EntrySheetDate == UserPreferenceDefaultSheetDate.LastUsed)
			{
				// With PreviousUsedDate, the staff member's latest sheet date is used. When they
				// have none, it falls back to today.
				sheetEntryRow[SheetEntryEntity.SheetDate] = dataService.QueryScalar(
					Entities.SheetEntry.Restrict(
						Fields.StaffKey == dataService.Authorization.StaffKey
						& Fields.SheetDate.IsNotNull()
					).DropAllBut(Fields.SheetDate).SummarizeBy(new FieldReference("MaxSheetDate").DefinedAs(Expression.Max(Fields.SheetDate)))
				) as DateTime? ?? sheetDate;
			}
			else
			{
				sheetEntryRow[SheetEntryEntity.SheetDate] = sheetDate;
			}

			sheetEntryTable.Rows.Add(sheetEntryRow);
			return (int)sheetEntryRow[SheetEntryEntity.SheetEntryKey];
		}

		private static void AddNewTimerEntry(DataTable timerTable, int sheetEntryKey, string integrationApplicationName)
		{
			WindowsIdentity user = WindowsIdentity.GetCurrent();
			UserPreferences prefs = UserPreferences.Instance;
			IDataService dataService = ServiceManager.CurrentDataService;

			DataRow timerRow = timerTable.NewRow();
			timerRow[TimerEntity.TimerKey] = dataService.AllocateUniqueIdentifier(TimerEntity.Instance);
			timerRow[TimerEntity.SheetEntryKey] = sheetEntryKey;
			timerRow[TimerEntity.TimerStartUtc] = DateTime.UtcNow;
			timerRow[TimerEntity.UserName] = user != null ? user.Name : PresentationStrings.ActiveTimerManager_UnknownUserName;
			timerRow[TimerEntity.IntegrationApplicationName] = integrationApplicationName;
			// The rounding settings are copied onto the timer row at start time, so that later
			// preference changes do not alter how this timer is accumulated.
			timerRow[TimerEntity.RoundingMethodKey] = prefs.TimerRounding;
			timerRow[TimerEntity.RoundingIncrement] = prefs.RoundingIncrement;
			timerRow[TimerEntity.AccumulateTimeBeforeRounding] = prefs.EntryAccumulateTimeBeforeRounding;
			timerTable.Rows.Add(timerRow);
		}

		/* This common routine performs the core logic for filling in the elapsedseconds and units columns on the
		 * timer and sheet entry rows, respectively. */
		private static void CalculateTimerAndAdjustSheetEntry(IDataService dataService, DataRow timerRow, DataRow sheetEntryRow, DateTime stopTime)
		{
			// Rejects a stop time of unspecified kind because ToUniversalTime would treat it as
			// local and silently shift it. DateTime.UtcNow and DateTime.Now both pass; a value
			// read from a database column without SpecifyKind would not.
			if (stopTime.Kind == DateTimeKind.Unspecified)
			{
				throw new ArgumentException("stopTime.Kind must be specified", "stopTime");
			}
			stopTime = stopTime.ToUniversalTime();
			var timerStartUtc = DateTime.SpecifyKind((DateTime)timerRow[TimerEntity.TimerStartUtc], DateTimeKind.Utc);
			TimeSpan elapsedTime = stopTime - timerStartUtc;
			// Elapsed time is floored to one second, so a stop time at or before the start still
			// records 1 second rather than zero or a negative value. The cast truncates, so 90.9
			// seconds becomes 90.
			var elapsedSeconds = (int)(Math.Max(elapsedTime.TotalSeconds, 1.0));
			timerRow[TimerEntity.ElapsedSeconds] = elapsedSeconds;

			DataTable timers;
			decimal oldTimerUnits, timerUnits;
			/* Compute the units to add */
			oldTimerUnits = 0;
			// Accumulated rounding only applies when the user preference is on and a rounding
			// method is set; otherwise this stop's seconds are rounded on their own and added to
			// the existing units.
			if (UserPreferences.Instance.EntryAccumulateTimeBeforeRounding && UserPreferences.Instance.TimerRounding != RoundingMethod.NoRounding)
			{
				var sheetEntryKey = (int)sheetEntryRow[SheetEntryEntity.SheetEntryKey];
				timers = timerRow.Table.Clone();
				// The query results are merged into a clone of the timer table, so the rows share
				// its schema and sit in start order for TimerModel.GetTimerUnits.
				timers.Merge(dataService.QueryTable(TimerEntity._TableName, Entities.Timer.Restrict(Fields.SheetEntryKey == sheetEntryKey), new[] { Expression.Ascending(Fields.TimerStartUtc) }), true);
				var timerModels = new ModelList<TimerModel>();
				foreach (DataRow currentTimerRow in timers.Rows)
				{
					timerModels.Add(new TimerModel { DataSourceRow = currentTimerRow });
				}
				timerUnits = TimerModel.GetTimerUnits(timerModels);
				if (!sheetEntryRow.IsNull(SheetEntryEntity.Units))
				{
					oldTimerUnits = (decimal)sheetEntryRow[SheetEntryEntity.Units];
				}
				// If the stored units equal the rounded total of the timers already saved, those
				// units came from the earlier timers alone. The current timer is then added to the
				// list and the whole set is rounded again, replacing the stored units rather than
				// adding to them.
				if (oldTimerUnits == timerUnits)
				{
					oldTimerUnits = 0;
					timerModels.Add(new TimerModel { DataSourceRow = timerRow });
					timerUnits = TimerModel.GetTimerUnits(timerModels);
				}
				else
				{
					// When the stored units differ from the timers' total, they were presumably
					// edited by hand, so they are kept and only this timer's own rounded units are
					// added on top. The rounding method and increment come from the values stored
					// on the timer row, not from the current preferences.
					timerUnits = TimerModel.GetTimerUnits(elapsedSeconds, (RoundingMethod)timerRow[TimerEntity.RoundingMethodKey], (decimal)timerRow[TimerEntity.RoundingIncrement]);
				}
			}
			else
			{
				if (!sheetEntryRow.IsNull(SheetEntryEntity.Units))
				{
					oldTimerUnits = (decimal)sheetEntryRow[SheetEntryEntity.Units];
				}
				// Here the current preferences are used, not the rounding values stored on the
				// timer row when it started.
				timerUnits = TimerModel.GetTimerUnits(elapsedSeconds, UserPreferences.Instance.TimerRounding, UserPreferences.Instance.RoundingIncrement);
			}

			// The result is rounded to two decimals with midpoints away from zero. For example,
			// stored 1.25 plus 0.125 gives 1.375, which is saved as 1.38.
			sheetEntryRow[SheetEntryEntity.Units] = Math.Round(oldTimerUnits + timerUnits, 2, MidpointRounding.AwayFromZero);
			// Clearing the timer key marks the sheet entry as no longer timing. StopTimer and
			// StopSheetEntryTimer both rely on this column to decide whether a timer is running.
			sheetEntryRow[SheetEntryEntity.TimerKey] = DBNull.Value;

			// Only entries that are no longer of the Timer type are approved and posted
			// automatically, and only when the firm does not require approval.
			if ((SheetEntryType)sheetEntryRow[SheetEntryEntity.SheetEntryTypeKey] != SheetEntryType.TimerEntry)
			{
				if (!FirmSettings.Instance.RequireSheetApproval)
				{
					var currentDate = DateTime.Today;
					sheetEntryRow[SheetEntryEntity.ApprovedStaffKey] = dataService.Authorization.StaffKey;
					sheetEntryRow[SheetEntryEntity.ApprovedDate] = currentDate;
					sheetEntryRow[SheetEntryEntity.PostedStaffKey] = dataService.Authorization.StaffKey;
					sheetEntryRow[SheetEntryEntity.PostedDate] = currentDate;
					// This sets a flag on the table's ExtendedProperties holding the key of the
					// sheet entry being stopped.
					sheetEntryRow.Table.ExtendedProperties["IsStoppingTimerForKey"] = sheetEntryRow["sheet_entry_KEY"];
				}
			}
		}
	}
}
