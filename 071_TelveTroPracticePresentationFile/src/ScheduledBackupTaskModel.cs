using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Windows.Forms;
using TelveTro.Common;
using TelveTro.Common.Models;
using TelveTro.Common.TaskScheduler;
using Log = TelveTro.Common.Log;
using TelveTro.Practice.Resources;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.Presentation.File
{
	/// <summary>
	/// This class encapsulates the windows task that executes a nightly clean-up batch file to 
	/// create a backup.  Additional properties are included so the view can interact with the 
	/// underlying tasks specifics in windows and smoothes the interaction with the system.
	/// </summary>
	public class ScheduledBackupTaskModel : ModelBase, IDataErrorInfo
	{
		private const string BackupFileName = "PCSBackup.cmd";

		/// <summary>
		/// Flag to indicate whether the model is already disposed.
		/// </summary>
		private bool _disposed;

		/// <summary>
		/// A microsoft windows program task.  This class is being customized only to house a 
		/// nightly clean-up batch that backs up the application and database.
		/// </summary>
		private Task _windowsTask;

		/// <summary>
		/// A general error message related to the validity of the windows task.
		/// </summary>
		private string _modelError;

		/// <summary>
		/// A collection of specific error messages related to individual fields.
		/// </summary>
		private StringDictionary _propertyErrors;

		/// <summary>
		/// A dictionary that translates field descriptions from XPath expressions to nice-to-read.
		/// descriptions intended for the view.
		/// </summary>
		private Dictionary<string, string> _propertyNameTranslator;

		/// <summary>
		/// A dictionary of microsoft windows days-of-week to the locally defined enumerations.
		/// </summary>
		private Dictionary<DaysOfTheWeek, ScheduledTaskTriggerType> _dictDaysOfWeekToEnum;

		private static int _failedLoginAttempts = 5;

		/// <summary>
		/// A flag indicating whether the password field should be included in the update.  Encountered 
		/// problems when the password field was included if it hadn't been changed.
		/// </summary>
		private bool _passwordRequired;

		/// <summary>
		/// This is not actually stored in the microsoft windows task, but is set by activating the 
		/// property that the view binds its text control to.
		/// </summary>
		private ProtectedString _protectedPassword;

		#region Instance Fields and Constructor

		/// <summary>
		/// Flag to indicate when the Enabled flag on the MS task changes -- used by the view to update 
		/// other controls when the task becomes active/inactive.
		/// </summary>
		public event EventHandler EnabledChanged;

		/// <summary>
		/// Flag to indicate when the trigger pattern changes on the MS task -- used by the view to 
		/// update other controls when the task becomes active/inactive.
		/// </summary>
		public event EventHandler FrequencyChanged;

		/// <summary>
		/// Flag to indicate when the trigger pattern changes on the MS task -- used by the view to 
		/// update other controls when the task becomes active/inactive.
		/// </summary>
		public event EventHandler RunDateChanged;

		/// <summary>
		/// Flag to indicate when the application location changes on the MS task -- used by the view 
		/// to update other controls when the task becomes active/inactive.
		/// </summary>
		public event EventHandler BackupPathChanged;

		/// <summary>
		/// Flag to indicate when the Username changes on the MS task (not really changed here 
		/// so this just exists for completeness).
		/// </summary>
		public event EventHandler UsernameChanged;

		/// <summary>
		/// Flag to indicate when the Password changes on the MS task (not really changed here so 
		/// this just exists for completeness).
		/// </summary>
		public event EventHandler PasswordChanged;

        /// <summary>
        /// Public constructor for our task.
        /// </summary>
        public ScheduledBackupTaskModel()
        {
            Init();
        }

		/// <summary>
		/// A static descriptor of the enabled property for the view to bind to.
		/// </summary>
		public static string EnabledDescriptor = FileStrings.ScheduledBackupTaskModel_Enabled;

		/// <summary>
		/// A static descriptor of the frequency property for the view to bind to.
		/// </summary>
		public static string FrequencyDescriptor = FileStrings.ScheduledBackupTaskModel_Frequency;

		/// <summary>
		/// A static descriptor of the time of day the windows task should execute to bind to.
		/// </summary>
		public static string RunDateDescriptor = FileStrings.ScheduledBackupTaskModel_RunDate;

		/// <summary>
		/// A static descriptor of the backup path property for the view to bind to.
		/// </summary>
		public static string BackupPathDescriptor = FileStrings.ScheduledBackupTaskModel_BackupPath;

		/// <summary>
		/// A static descriptor of the username property for the view to bind to.
		/// </summary>
		public static string UsernameDescriptor = FileStrings.ScheduledBackupTaskModel_Username;

		/// <summary>
		/// A static descriptor of the password property for the view to bind to.
		/// </summary>
		public static string PasswordDescriptor = FileStrings.ScheduledBackupTaskModel_Password;
		#endregion

		#region Instance Properties
		/// <summary>
		/// The active state of the windows task. Whether it is/not ready to execute.
		/// </summary>
		public bool Enabled
		{
			get
			{
				if ( _disposed )
				{
					throw new ObjectDisposedException( "ScheduledBackupTaskModel" );
				}

				return _windowsTask.Enabled;
			}
			set
			{
				if ( _disposed )
				{
					throw new ObjectDisposedException( "ScheduledBackupTaskModel" );
				}

				if ( Enabled != value )
				{
					_windowsTask.Enabled = value;
					OnEnabledChanged();
					OnModelChanged( EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// The enum value of the windows day-of-the week.
		/// </summary>
		public ScheduledTaskTriggerType Frequency
		{
			get
			{
				if ( _disposed )
				{
					throw new ObjectDisposedException( "ScheduledBackupTaskModel" );
				}

				StartableTrigger trigger = GetActiveTrigger();
				if ( trigger != null )
				{
					if ( trigger is DailyTrigger )
					{
						return ScheduledTaskTriggerType.Daily;
					}
					if ( trigger is WeeklyTrigger )
					{
						// A weekly trigger may carry several days as flags, but the model exposes
						// only one; the first matching day in enum order wins.
						return GetScheduledTaskTriggerTypeEnum( ( (WeeklyTrigger) trigger ).WeekDays );
					}
				}

				// Friday is the fallback when the task has no daily or weekly trigger, matching
				// the default trigger a new task is given in LoadTask.
				return ScheduledTaskTriggerType.Friday;
			}
			set
			{
				if ( _disposed )
				{
					throw new ObjectDisposedException( "ScheduledBackupTaskModel" );
				}

				StartableTrigger trigger;

				if ( value == ScheduledTaskTriggerType.Daily )
				{
					// The new trigger takes its time from the current trigger, so changing
					// frequency keeps the time of day; RunDate must be read before the trigger
					// list is cleared below.
					trigger = new DailyTrigger( RunDate );
				}
				else
				{
					trigger = new WeeklyTrigger( RunDate, GetDaysOfTheWeek( value ) );
				}

				// Clearing first leaves exactly one trigger, so GetActiveTrigger always finds the
				// one just added.
				_windowsTask.Triggers.Clear( );
				_windowsTask.Triggers.Add( trigger );
				OnFrequencyChanged();
				OnModelChanged( EventArgs.Empty );
			}
		}

		/// <summary>
		/// Time of day the task is scheduled to execute.
		/// </summary>
		public DateTime RunDate
		{
			get
			{
				if ( _disposed )
				{
					throw new ObjectDisposedException( "ScheduledBackupTaskModel" );
				}

				StartableTrigger trigger = GetActiveTrigger();
				// With no daily or weekly trigger this returns DateTime.MinValue rather than null,
				// so callers must handle that value.
				return trigger != null ? trigger.RunDate : DateTime.MinValue;
			}
			set
			{
				if ( _disposed )
				{
					throw new ObjectDisposedException( "ScheduledBackupTaskModel" );
				}

				StartableTrigger trigger = GetActiveTrigger();
				// Without a daily or weekly trigger the new time is dropped silently and no change
				// events are raised.
				if ( trigger != null )
				{
					trigger.RunDate = value;
					OnRunDateChanged();
					OnModelChanged( EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// Parent directory containing the utility toolset that we use for backups.
		/// </summary>
		public string BackupPath
		{
			get
			{
				if ( _disposed )
				{
					throw new ObjectDisposedException( "ScheduledBackupTaskModel" );
				}

				if ( _windowsTask != null && !string.IsNullOrEmpty( _windowsTask.ApplicationName ) )
				{
					// The folder is recovered by deleting the script name from the stored full
					// path, so "D:\Backups\PCSBackup.cmd" reads back as "D:\Backups\" with its
					// trailing separator kept; any other copy of the script name inside the folder
					// path is removed too.
					return _windowsTask.ApplicationName.Replace( BackupFileName, string.Empty );
				}

				return string.Empty;
			}
			set
			{
				if ( _disposed )
				{
					throw new ObjectDisposedException( "ScheduledBackupTaskModel" );
				}

				// The comparison is against the getter's result, which keeps the trailing
				// separator, so setting the same folder again normally still counts as a change
				// and raises the events.
				if ( value != null && Path.Combine( value.Trim(), BackupFileName ) != BackupPath && _windowsTask != null )
				{
					// A blank or whitespace-only folder clears the application name instead of
					// pointing at a bare script name; Validate then reports the path as a required
					// field.
					_windowsTask.ApplicationName = value.Trim() == string.Empty ? string.Empty :
						Path.Combine( value.Trim(), BackupFileName );
					OnBackupPathChanged();
					OnModelChanged( EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// Username that is associated with the execution of the task. Must be an administrator account 
		/// and by default we use the user that loads this view in practice.
		/// </summary>
		public string Username
		{
			get
			{
				if ( _disposed )
				{
					throw new ObjectDisposedException( "ScheduledBackupTaskModel" );
				}

				return GetValue_String( UsernameDescriptor );
			}
			set
			{
				if ( _disposed )
				{
					throw new ObjectDisposedException( "ScheduledBackupTaskModel" );
				}

				if ( value != Username )
				{
					SetValue_String( UsernameDescriptor, value );
					OnUsernameChanged();
					OnModelChanged( EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// Password that is associated with the execution of the task. Filled in by the user because 
		/// there is no facility within the application to hold login information.
		/// </summary>
		public string Password
		{
			get
			{
				if ( _disposed )
				{
					throw new ObjectDisposedException( "ScheduledBackupTaskModel" );
				}

				if ( _protectedPassword == null )
				{
					return "";
				}

				// The view only ever receives asterisks, one per character of the trimmed
				// password, so the real value is never bound back to a text control.
				return new string('*',_protectedPassword.ToUnprotectedString().Trim().Length);
			}
			set
			{
				if ( _disposed )
				{
					throw new ObjectDisposedException( "ScheduledBackupTaskModel" );
				}

				// The incoming text is compared with the real password, not the masked text;
				// binding the masked asterisks back in therefore counts as a change.
				var unProtectedString = _protectedPassword == null ? string.Empty :
					_protectedPassword.ToUnprotectedString();
				if ( value != unProtectedString )
				{
					// Only a non-empty value marks the password for saving; clearing it disposes
					// the protected copy but leaves the flag as it was.
					if ( !string.IsNullOrEmpty( value ) )
					{
						_passwordRequired = true;
					}
					if ( _protectedPassword != null )
					{
						// The old protected copy is disposed before being replaced so its contents
						// are not left waiting for collection.
						_protectedPassword.Dispose();
						_protectedPassword = null;
					}
					if ( !string.IsNullOrEmpty( value ) )
					{
						_protectedPassword = new ProtectedString( value );
					}

					OnPasswordChanged();
					OnModelChanged( EventArgs.Empty );
				}
			}
		}
		#endregion

		#region Public Method Implementations
		/// <summary>
		/// Used by the wrapper view if it needs to set the focus back on a bad field that the user 
		/// typed an incorrect value into.
		/// </summary>
		/// <returns>true if an error exists with the model.</returns>
		public override bool HasErrors()
		{
			if ( _disposed )
			{
				throw new ObjectDisposedException( "ScheduledBackupTaskModel" );
			}

			return _propertyErrors != null && _propertyErrors.Values.Count > 0 ||
				!string.IsNullOrEmpty( _modelError );
		}

		public bool TaskIsV1()
		{
			try
			{
				// Any failure, including a missing task or no access to the scheduler, is reported
				// as "not V1" rather than thrown.
				using ( var scheduledTasks = CreateScheduledTasks() )
				{
					var task = scheduledTasks.OpenTask( DBBackupUtility.ScheduledBackupTaskName );
					return (task.Compatibility == Common.Controls.TaskScheduler.TaskCompatibility.V1);
				}
			}
			catch ( Exception )
			{
				return false;
			}
		}

		/// <summary>
		/// This method must be called before any other properties are called.  It loads the windows task and,
		/// if the task doesn't exist, it prepares a new task for saving.
		/// </summary>
		/// <returns>false if the task cannot be loaded or created because of access problems.</returns>
		public bool LoadTask()
		{
			if ( _disposed )
			{
				throw new ObjectDisposedException( "ScheduledBackupTaskModel" );
			}

			try
			{
				using ( var scheduledTasks = CreateScheduledTasks() )
				{
					// Opening an existing task keeps its triggers, folder and account; only a task
					// that could not be opened is created with defaults.
					_windowsTask = scheduledTasks.OpenTask( DBBackupUtility.ScheduledBackupTaskName );
					if ( _windowsTask == null )
					{
						_windowsTask = scheduledTasks.CreateTask( DBBackupUtility.ScheduledBackupTaskName );
						// A new task starts as a disabled weekly backup on Friday at midnight of
						// today, so nothing runs until the user enables it and saves.
						_windowsTask.Triggers.Add( new WeeklyTrigger( DateTime.Today, DaysOfTheWeek.Friday ) );
						_windowsTask.Enabled = false;

						if ( _windowsTask == null )
						{
							_modelError = StringFormatter.Format( Strings.ScheduledBackupTaskModel_PermissionsErrorOnOpen,
								BrandManager.GetProductName( Formatter.CurrentUICulture ),
								DBBackupUtility.ScheduledBackupTaskName, DBBackupUtility.DatabaseServerName );
							return false;
						}

						Username = StringFormatter.Format( "{0}{1}",
							SystemInformation.UserDomainName != null ? SystemInformation.UserDomainName + @"\" : string.Empty,
							SystemInformation.UserName );
					}
					else
					{
						try
						{
							// Reading the account of an existing task can fail, for example
							// without rights to the task; the failure is only logged so the rest
							// of the load still succeeds.
							Username = _windowsTask.AccountName;
						}
						catch ( Exception e )
						{
							Log.Logger.Warning( e );
						}
					}

					// The script arguments are rebuilt on every load from the current data source
					// and catalog, so a saved task follows the database this session is connected
					// to.
					_windowsTask.Parameters = StringFormatter.Format( "{0} {1}", 
						DBBackupUtility.DataSourceServerName,
						ServiceManager.CurrentAuthorization.CatalogName );
				}
			}
			catch ( UnauthorizedAccessException ex )
			{
				_modelError = Strings.ScheduledBackupTaskModel_AccessDenied;
				Log.Logger.Warning( ex.StackTrace +
					"\r\nDBBackupUtility.DatabaseServerName = " + DBBackupUtility.DatabaseServerName +
					"\r\nDBBackupUtility.DataSourceServerName = " + DBBackupUtility.DataSourceServerName + "\r\n" );
				return false;
			}
			catch ( Exception ex )
			{
				_modelError = ex.Message;
				Log.Logger.Warning( ex.StackTrace +
					"\r\nDBBackupUtility.DatabaseServerName = " + DBBackupUtility.DatabaseServerName +
					"\r\nDBBackupUtility.DataSourceServerName = " + DBBackupUtility.DataSourceServerName + "\r\n" );
				return false;
			}
			// A freshly loaded task needs no password until a credential, folder, frequency or
			// time changes; setting Username above does not set this flag.
			_passwordRequired = false;

			return true;
		}

		private static ScheduledTasks CreateScheduledTasks()
		{
			ScheduledTasks scheduledTasks;
			// When the database runs on another machine, the task is created in that machine's
			// scheduler through a UNC server name such as "\\DBSERVER".
			if ( DBBackupUtility.LocalMachineIsDBServer )
			{
				scheduledTasks = new ScheduledTasks();
			}
			else
			{
				scheduledTasks = new ScheduledTasks( StringFormatter.Format( "\\\\{0}",
					DBBackupUtility.DatabaseServerName ) );
			}
			return scheduledTasks;
		}

		/// <summary>
		/// Save the task to the windows scheduler with whatever properties have been set through this 
		/// interface.
		/// </summary>
		public void SaveTask()
		{
			if ( _disposed )
			{
				throw new ObjectDisposedException( "ScheduledBackupTaskModel" );
			}

			// Validate fills the field errors, and the general error is cleared afterwards so an
			// earlier save or load failure does not block this attempt.
			Validate();
			_modelError = null;
			if ( !HasErrors() )
			{
				try
				{
					// The script is written to the UNC form of the folder so the same path works
					// from this machine and from the database server.
					var batchFileName = Path.Combine( DBBackupUtility.TranslatePathToUNC( BackupPath ), BackupFileName );
					// The script is rewritten from the embedded resource on every save, replacing
					// any existing copy in the folder.
					System.IO.File.WriteAllText( batchFileName, Properties.Resources.Schedule );
					// Everyone is granted read and execute on the script so the account the task
					// runs under can start it.
					AddFileSecurity( batchFileName, new SecurityIdentifier( WellKnownSidType.WorldSid, null ),
						FileSystemRights.ReadAndExecute, AccessControlType.Allow );

					if ( _passwordRequired )
					{
						// Account details are sent only when something marked the password as
						// needed; the scheduler otherwise keeps the stored credentials.
						_windowsTask.SetAccountInformation( Username, _protectedPassword.ToUnprotectedString() );
					}

					var productName = BrandManager.GetProductName( Formatter.CurrentUICulture );
					_windowsTask.Comment = StringFormatter.Format( Strings.ScheduledBackupTaskModel_TaskComment, 
						productName, DateTime.Now.ToString( Formatter.CurrentCulture ) );

					if ( ZenlelixEnvironment.DebugFilePresent && _failedLoginAttempts == 2 )
					{
						_modelError = StringFormatter.Format( 
							Strings.ScheduledBackupTaskModel_MaxLoginAttempts, productName );
					}
					// The task is saved even when the message above has been set; the message only
					// reaches the view through IDataErrorInfo.Error.
					_windowsTask.Save();
					_passwordRequired = false;
					// The counter is static, so failed attempts are counted across all instances
					// in this process and reset by any successful save.
					_failedLoginAttempts = 0;
				}
				catch ( COMException e )
				{
					// Access-denied gets its own message; every other COM failure shares the
					// general one, and only COM failures add to the attempt counter.
					if ( e.HResult == -2147023570 ) // Access Denied.
					{
						_modelError = Strings.ScheduledBackupTaskModel_BackupFailedAccessDenied;
					}
					else
					{
						_modelError = Strings.ScheduledBackupTaskModel_MiscError;
					}

					Log.Logger.Warning( e );
					_failedLoginAttempts++;
				}
				catch ( Exception e )
				{
					_modelError = Strings.ScheduledBackupTaskModel_MiscError;
					Log.Logger.Warning( e );
				}
			}
		}

		/// <summary>
		/// Test validity of the task -- used only for the generic Presentation pass through validation.
		/// </summary>
		public void Validate()
		{
			if ( _disposed )
			{
				throw new ObjectDisposedException( "ScheduledBackupTaskModel" );
			}

			// Field errors are rebuilt from scratch on each call so errors from corrected fields
			// do not linger.
			_propertyErrors.Clear();

			if ( ValidateRequiredStringProperty( BackupPathDescriptor, BackupPath ) )
			{
				// The existence check runs only when a folder is entered, so an empty folder shows
				// the required-field error, not the missing-folder one.
				if ( !Directory.Exists( DBBackupUtility.TranslatePathToUNC( BackupPath ) ) )
				{
					ClearAndAddError( BackupPathDescriptor, StringFormatter.Format(
						Strings.ScheduledBackupTaskModel_DirectoryDoesNotExist, GetTranslatedColumnDescriptor( BackupPathDescriptor ) ) );
				}
			}

			// ***WORKAROUND The windows task object changes the password even if it is the same as the original, 
			// therefore we can only set it if it has truly been changed
			if ( _passwordRequired )
			{
				// Credentials are checked only when they will be sent; the masked Password is
				// non-empty exactly when a password is held.
				ValidateRequiredStringProperty( UsernameDescriptor, Username );
				ValidateRequiredStringProperty( PasswordDescriptor, Password );
			}
		}
		#endregion // Public Methods

		/// <summary>Releases unmanaged and - optionally - managed resources</summary>
		/// <param name="disposing">
		///  <c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.
		/// </param>
		protected override void Dispose( bool disposing )
		{
			// Repeated calls return at once, so resources are released at most once.
			if ( _disposed )
				return;

			if ( disposing )
			{
				if ( _windowsTask != null )
				{
					_windowsTask.Dispose();
				}

				// Protected strings must be disposed explicitly.
				if ( _protectedPassword != null )
				{
					_protectedPassword.Dispose();
					_protectedPassword = null;
				}
			}
			// Marking disposed before the base call means every property and method of this class
			// throws from here on.
			_disposed = true;

			// Call base class implementation.
			base.Dispose( disposing );
		}

		/// <summary>
		/// Takes the current value in the day-of-the-week enum from microsoft and translates it into our 
		/// local copy so that an exposed enum value can be categorized when the view saves it.
		/// </summary>
		/// <param name="d">enumeration value supplied by microsoft.</param>
		/// <returns>local enumeration of the day-of-the-week.</returns>
		private ScheduledTaskTriggerType GetScheduledTaskTriggerTypeEnum( DaysOfTheWeek d )
		{
			foreach ( DaysOfTheWeek i in Enum.GetValues( typeof( DaysOfTheWeek ) ) )
			{
				// A day matches when all of its flag bits are set in the task's days, so a mask
				// holding several days returns the first listed.
				var value = i & d;
				if ( value == i )
				{
					return _dictDaysOfWeekToEnum[i];
				}
			}

			// A mask with none of the listed days yields Friday, the same default as the Frequency
			// getter.
			return ScheduledTaskTriggerType.Friday;
		}

		/// <summary>
		/// Takes the incoming view selected value of the day-of-the-week and builds a microsoft specific 
		/// enum from our local definition so it can be saved to the windows task.
		/// </summary>
		/// <param name="enumVal">local enum value for day-of-the-week</param>
		/// <returns>an enum value in microsoft-land.</returns>
		private static DaysOfTheWeek GetDaysOfTheWeek( ScheduledTaskTriggerType enumVal )
		{
			switch ( enumVal )
			{
				case ScheduledTaskTriggerType.Monday:
					return DaysOfTheWeek.Monday;
				case ScheduledTaskTriggerType.Tuesday:
					return DaysOfTheWeek.Tuesday;
				case ScheduledTaskTriggerType.Wednesday:
					return DaysOfTheWeek.Wednesday;
				case ScheduledTaskTriggerType.Thursday:
					return DaysOfTheWeek.Thursday;
				case ScheduledTaskTriggerType.Friday:
					return DaysOfTheWeek.Friday;
				case ScheduledTaskTriggerType.Saturday:
					return DaysOfTheWeek.Saturday;
				case ScheduledTaskTriggerType.Sunday:
					return DaysOfTheWeek.Sunday;
				default:
					// Daily and any other non-day value map to Friday; the Frequency setter
					// handles Daily before calling this.
					return DaysOfTheWeek.Friday;
			}
		}

		/// <summary>
		/// For windows 7+, there is no way to change the access to the file containing the application, so we modify 
		/// the security locally. If this is not done, the execution when the windows task is triggered will fail.
		/// </summary>
		/// <param name="fileName">path to the bat file to change permissions on.</param>
		/// <param name="account">Identity to change permissions for.</param>
		/// <param name="rights">Access rights desired.</param>
		/// <param name="controlType">Allow or Deny.</param>
		private static void AddFileSecurity( string fileName, IdentityReference account, FileSystemRights rights,
			AccessControlType controlType )
		{
			// The existing access rules are read first and the new rule added to them, so current
			// permissions on the script are kept.
			var fileSecurity = System.IO.File.GetAccessControl( fileName );
			fileSecurity.AddAccessRule( new FileSystemAccessRule( account, rights, controlType ) );
			System.IO.File.SetAccessControl( fileName, fileSecurity );
		}

		#region Private Methods

		/// <summary>
		/// Initialize the internal storage for errors and validity checking.
		/// </summary>
		private void Init()
		{
			// The constructor runs this, so the error store and lookup tables exist before
			// LoadTask; Validate and ClearAndAddError depend on them.
			_propertyErrors = new StringDictionary();

			_dictDaysOfWeekToEnum = new Dictionary<DaysOfTheWeek, ScheduledTaskTriggerType>();
			_dictDaysOfWeekToEnum.Add( DaysOfTheWeek.Monday, ScheduledTaskTriggerType.Monday );
			_dictDaysOfWeekToEnum.Add( DaysOfTheWeek.Tuesday, ScheduledTaskTriggerType.Tuesday );
			_dictDaysOfWeekToEnum.Add( DaysOfTheWeek.Wednesday, ScheduledTaskTriggerType.Wednesday );
			_dictDaysOfWeekToEnum.Add( DaysOfTheWeek.Thursday, ScheduledTaskTriggerType.Thursday );
			_dictDaysOfWeekToEnum.Add( DaysOfTheWeek.Friday, ScheduledTaskTriggerType.Friday );
			_dictDaysOfWeekToEnum.Add( DaysOfTheWeek.Saturday, ScheduledTaskTriggerType.Saturday );
			_dictDaysOfWeekToEnum.Add( DaysOfTheWeek.Sunday, ScheduledTaskTriggerType.Sunday );

			_propertyNameTranslator = new Dictionary<string, string>();
			_propertyNameTranslator.Add( RunDateDescriptor, Strings.ScheduledBackupTaskModel_FieldDescriptors_RunDate );
			_propertyNameTranslator.Add( BackupPathDescriptor, Strings.ScheduledBackupTaskModel_FieldDescriptors_BackupPath );
			_propertyNameTranslator.Add( UsernameDescriptor, Strings.ScheduledBackupTaskModel_FieldDescriptors_UserName );
			_propertyNameTranslator.Add( PasswordDescriptor, Strings.ScheduledBackupTaskModel_FieldDescriptors_Password );
			_propertyNameTranslator.Add( FrequencyDescriptor, Strings.ScheduledBackupTaskModel_FieldDescriptors_TaskSchedule );
		}

		/// <summary>
		/// Looks for an active "Startable" trigger in the list of triggers supported by the windows 
		/// task and returns it, if one is found.
		/// </summary>
		/// <returns>a startable trigger from the list of windows triggers</returns>
		private StartableTrigger GetActiveTrigger()
		{
			// Only the first daily or weekly trigger is used; other trigger kinds on the task are
			// skipped and left in place.
			foreach ( var trigger in _windowsTask.Triggers )
			{
				if ( trigger is DailyTrigger || trigger is WeeklyTrigger )
				{
					return trigger;
				}
			}

			return null;
		}

		/// <summary>
		/// Tests the string for length showing an error if the field is empty.
		/// </summary>
		/// <param name="columnDescriptor">Internal descriptor of the property.</param>
		/// <param name="value">value to examine.</param>
		/// <returns>true if the value is present.</returns>
		private bool ValidateRequiredStringProperty( string columnDescriptor, string value )
		{
			// Null, empty and whitespace-only values all count as missing.
			if ( value == null || string.IsNullOrEmpty( value ) || string.IsNullOrEmpty( value.Trim() ) )
			{
				SetRequiredError( columnDescriptor );
				return false;
			}

			return true;
		}

		/// <summary>
		/// Sets an error message in the internal dictionary indicating a field is empty.
		/// </summary>
		/// <param name="columnDescriptor">internal column descriptor for the property in error.</param>
		private void SetRequiredError( string columnDescriptor )
		{
			ClearAndAddError( columnDescriptor, StringFormatter.Format(
				Strings.ScheduledBackupTaskModel_RequiredField,
				GetTranslatedColumnDescriptor( columnDescriptor ) ) );
		}

		/// <summary>
		/// Replaces an internal error message with a more recent one in the dictionary.
		/// </summary>
		/// <param name="columnDescriptor">internal column descriptor for the property in error.</param>
		/// <param name="value">the message to display if the property is in error.</param>
		private void ClearAndAddError( string columnDescriptor, string value )
		{
			// StringDictionary.Add throws on an existing key, so the old message is removed first
			// to keep one message per field.
			if ( _propertyErrors.ContainsKey( columnDescriptor ) )
			{
				_propertyErrors.Remove( columnDescriptor );
			}

			_propertyErrors.Add( columnDescriptor, value );
		}

		/// <summary>
		/// Converts an interal message to one that we are willing to share with the view.
		/// </summary>
		/// <param name="columnDescriptor">internal column descriptor for the property in error.</param>
		/// <returns>a descriptor the user can understand.</returns>
		private string GetTranslatedColumnDescriptor( string columnDescriptor )
		{
			string description;
			// A descriptor with no translation gives null, which is then formatted into the
			// message.
			_propertyNameTranslator.TryGetValue( columnDescriptor, out description );
			return description;
		}

		/// <summary>
		/// if the caller has subscribed to the event it gets fired when the username is changed.
		/// </summary>
		private void OnUsernameChanged()
		{
			if ( UsernameChanged != null )
			{
				UsernameChanged( this, EventArgs.Empty );
			}
		}

		/// <summary>
		/// if the caller has subscribed to the event it gets fired when the password is changed.
		/// </summary>
		private void OnPasswordChanged()
		{
			if ( PasswordChanged != null )
			{
				PasswordChanged( this, EventArgs.Empty );
			}
		}

		/// <summary>
		/// if the caller has subscribed to the event it gets fired when the active state of the task is changed.
		/// </summary>
		private void OnEnabledChanged()
		{
			if ( EnabledChanged != null )
			{
				EnabledChanged( this, EventArgs.Empty );
			}
		}

		/// <summary>
		/// if the caller has subscribed to the event it gets fired when the frequency of the task is changed.
		/// </summary>
		private void OnFrequencyChanged()
		{
			if ( FrequencyChanged != null )
			{
				FrequencyChanged( this, EventArgs.Empty );
				// The changed schedule must be saved with the account details, so the password
				// becomes required.
				_passwordRequired = true;
			}
		}

		/// <summary>
		/// if the caller has subscribed to the event it gets fired when the time value is changed.
		/// </summary>
		private void OnRunDateChanged()
		{
			if ( RunDateChanged != null )
			{
				RunDateChanged( this, EventArgs.Empty );
				// Changing the run time also forces the account details to be sent on the next
				// save.
				_passwordRequired = true;
			}
		}

		/// <summary>
		/// if the caller has subscribed to the event it gets fired when the task's parent folder is changed.
		/// </summary>
		private void OnBackupPathChanged()
		{
			if ( BackupPathChanged != null )
			{
				BackupPathChanged( this, EventArgs.Empty );
				// Moving the script folder also forces the account details to be sent on the next
				// save.
				_passwordRequired = true;
			}
		}

		#endregion // Private Methods

		#region IDataErrorInfo Members

		/// <summary>
		/// Complete interface function is called by the view interface to get a displayed failure.
		/// </summary>
		string IDataErrorInfo.Error
		{
			// Holds load and save failures, which are separate from the per-field messages
			// returned by the indexer.
			get { return _modelError; }
		}

		/// <summary>
		/// When a failure is discovered in the view if the exact field failure is requested this 
		/// function returns it.
		/// </summary>
		/// <param name="columnName">The internal descriptor of one of the fields in the model</param>
		/// <returns>the message to display to the user.</returns>
		string IDataErrorInfo.this[string columnName]
		{
			get
			{
				// A field with no error returns an empty string, as IDataErrorInfo expects, rather
				// than null.
				var errors = _propertyErrors;
				if ( errors != null )
				{
					if ( errors.ContainsKey( columnName ) )
					{
						return errors[columnName];
					}
				}
				return string.Empty;
			}
		}
		#endregion
	}
}
