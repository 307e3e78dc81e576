/*
 * Loads, holds and persists the client-wide settings tree, which groups logon settings, main-app
 * settings, per-staff settings and optional prompt choices. The Instance singleton is read from
 * SettingsFilePath on first use and falls back to defaults when the file is missing or is not
 * valid XML; only then is ScheduleSaveOperation subscribed to ClientSettingsChanged. Child objects
 * forward their change events into OnClientSettingsChanged. Each edit therefore stores a fresh XML
 * snapshot under _lock, and a background task waits 200 ms and then writes only the newest
 * snapshot to disk. File access runs through TryOperation, which retries I/O failures and reports
 * a final failure once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using TelveTro.Common;
using TelveTro.Common.DataService;
using TelveTro.Common.Log;
using TelveTro.Common.Security;
using TelveTro.Common.Settings;
using JetBrains.Annotations;

namespace TelveTro.Common.Settings.Client
{
	public class ClientSettings
	{
		private LogonSettings _logonSettings;

		/// <summary>
		/// A missing file returns defaults. XML that fails to parse, raised either as XmlException
		/// or as InvalidOperationException wrapping one, is copied beside the original with an
		/// "InvalidXml" prefix, logged, and replaced by defaults; any other exception propagates.
		/// Example: a broken ClientSettings.xml is kept as InvalidXmlClientSettings.xml in the same
		/// folder.
		/// </summary>
		[NotNull]
		public static ClientSettings BestEffortRead(string filePath)
		{
			if (!File.Exists(filePath))
				return new ClientSettings();

			try
			{
				using (var settingsFile = File.OpenRead(filePath))
					return Deserialize(settingsFile);
			}
			catch (XmlException) { }
			catch (InvalidOperationException e)
			{
				if (!(e.InnerException is XmlException))
					throw;
			}

			var filename = Path.GetFileName(filePath);
			var invalidFileName = "InvalidXml" + filename;
			var invalidFilePath = Path.Combine(Path.GetDirectoryName(filePath) ?? "", invalidFileName);
			try
			{
				// Overwrites any earlier copy. A failed copy is ignored so that the defaults are
				// still returned.
				File.Copy(filePath, invalidFilePath, overwrite: true);
			}
			catch (Exception)
			{ }

			Logger.Error(
				$"An attempt was made to open a {filename} that has invalid XML. " +
				$"The default client settings are being used. " +
				$"The invalid file may be found as {invalidFileName}.");

			return new ClientSettings();
		}

		#region asynchronous save support
		public static string SettingsFilePath { get; private set; } = Path.Combine(AppConfigFile.LocalUserAppDataPath, "ClientSettings.xml");

		// Avoid concurrency between our ScheduleSavOperation threads and DelayedSingleSave thread
		private static readonly object _lock = new object();

		/// <summary>
		/// Set once a message box has been queued, so later failures in this process stay silent.
		/// </summary>
		private static bool _ioErrorHasBeenShown;

		/// <summary>
		/// _pendingSaveData holds the newest serialized snapshot waiting to be written, and
		/// _pendingSave is the task that will write it. _lastModifyingThread is the managed thread
		/// id of the last change, where 0 means none yet. All three are read and written only under
		/// _lock.
		/// </summary>
		private static string _pendingSaveData;
		private static Task _pendingSave;
		private static int _lastModifyingThread;

		// singleton support
		private static ClientSettings _instance;
		public static ClientSettings Instance
		{
			get
			{
				lock (_lock)
				{
					if (_instance != null)
						return _instance;

					try
					{
						// If TryOperation still fails and no form is open, TellUser throws; the
						// catch below logs that error and the code falls back to defaults.
						TryOperation(() => { _instance = BestEffortRead(SettingsFilePath); }); // will log in case of invalid XML
					}
					catch (Exception e)
					{
						Logger.Error($"Could not open {SettingsFilePath}. The default client settings are being used. {e.Message}");
					}
					_instance = _instance ?? new ClientSettings();

					// Hooked only here, after loading, so reading the file never schedules a save.
					// The handler runs on whichever thread made the change.
					_instance.ClientSettingsChanged +=
					    (e, a) => ScheduleSaveOperation();
					
					return _instance;
				}
			}
		}

		private static void Save(string clientSettingsXml, string filePath)
		{

			var dir = Path.GetDirectoryName(filePath);
			if (dir != null && !Directory.Exists(dir))
			{
				Directory.CreateDirectory(dir);
			}

			// CreateText truncates an existing file, so each save replaces the whole document.
			var staffSettingsFile = File.CreateText(filePath);
			staffSettingsFile.Write(clientSettingsXml);
			staffSettingsFile.Close();
		}

		/// <summary>
		/// Schedule a task to save the singleton, or remember to re-save it after the previous or current save finishes
		/// </summary>
		private static void ScheduleSaveOperation()
		{
			lock (_lock)
			{
				// Only logs and carries on: changes made from different threads are still saved.
				if (_lastModifyingThread != 0 && _lastModifyingThread != Thread.CurrentThread.ManagedThreadId)
				{
					Logger.Error("Multiple threads are modifying ClientSettings.");
				}
				_lastModifyingThread = Thread.CurrentThread.ManagedThreadId;

				if (_instance == null)
					return;

				// Serializing here, under the lock, captures the settings as they are at this
				// change. Example: edits at 0, 50 and 150 ms start one task at the first edit, and
				// the later two only replace _pendingSaveData. At about 200 ms a single write
				// stores the 150 ms state.
				_pendingSaveData = Serialize(_instance);
				if (_pendingSave != null)
					return; // take no action. _pendingSaveData will contain the later data, and the existing task will save it

				_pendingSave = new Task(DelayedSingletonSave);
				_pendingSave.Start();
			}
		}

		private static void DelayedSingletonSave()
		{
			// Sleeps outside the lock, so further edits can still replace _pendingSaveData during
			// the wait.
			Thread.Sleep(TimeSpan.FromMilliseconds(200));

			lock (_lock)
			{
				if (_instance == null || _pendingSave == null || _pendingSaveData == null)
					return;

				TryOperation(() =>
				{
					Save(_pendingSaveData, SettingsFilePath);
				});

				// Both fields are cleared under the same lock, which lets the next change start a
				// new task. A change that arrives during the write blocks on the lock and then
				// finds _pendingSave null.
				_pendingSave = null;
				_pendingSaveData = null;
			}
		}

		public static void WaitForSaveCompletion()
		{
			Task pendingSave;
			lock (_lock)
			{
				if (_pendingSave == null)
					return;

				pendingSave = _pendingSave;
			}
			// Waits outside the lock, because the save task needs _lock to finish and could not
			// complete while this thread held it.
			pendingSave.Wait();
		}

		/// <summary>
		/// Runs the operation and retries an IOException up to five more times with 200 ms pauses,
		/// giving six attempts and about one second of waiting. After the last IOException, or at
		/// once for any other exception, it hands the error to TellUser.
		/// </summary>
		private static void TryOperation(Action operation)
		{
			var tries = 5;
			while (true)
			{
				try
				{
					operation();
				}
				catch (IOException e)
				{
					if (tries > 0)
					{
						tries--;
						Thread.Sleep(200);
						continue;
					}
					TellUser(e);
				}
				catch (Exception e)
				{
					TellUser(e);
				}
				return;
			}
		}

		/// <summary>
		/// Returns silently once an error has been shown. With no open form there is nothing to
		/// show a dialog on, so it throws a wrapper that carries the path in Data. Otherwise it
		/// marks the error as shown and queues a message box on the first open form's UI thread
		/// with BeginInvoke.
		/// </summary>
		private static void TellUser(Exception originalException)
		{
			if (_ioErrorHasBeenShown)
				return;

			var forms = Application.OpenForms;
			if (forms.Count <= 0)
			{
				// this had better be from a 'save' operation.
				var ex = new Exception($"Could not open {SettingsFilePath}", originalException);
				ex.Data["SettingsPathFile"] = SettingsFilePath;
				throw ex;
			}
			_ioErrorHasBeenShown = true;

			var mainForm = forms[0];
			var message = string.Format(
				Formatter.CurrentCulture,
				SettingsStrings.ClientSettings_OpenFileError,
				SettingsFilePath,
				originalException.Message,
				Environment.NewLine);

			mainForm.BeginInvoke((Action<string>)((path) =>
			{
				MessageBox.Show(
					mainForm,
					message,
					BrandManager.GetProductName(Formatter.CurrentUICulture),
					MessageBoxButtons.OK,
					MessageBoxIcon.Error);

			}), message);
		}
		#endregion 

		/// <summary>
		/// Hooks the new object's change event without raising ClientSettingsChanged, so assigning
		/// a child, as the constructor does, schedules no save. A null value throws when
		/// subscribing.
		/// </summary>
		public LogonSettings LogonSettings 
		{
			get { return _logonSettings; }
			set
			{
				if (value == _logonSettings)
					return;

				value.LogonSettingsChanged += OnClientSettingsChanged;
				_logonSettings = value;
			}
		}

		private MainAppSettings _mainAppSettings;
		public MainAppSettings MainAppSettings
		{
			get { return _mainAppSettings; }
			set
			{
				if (value == _mainAppSettings)
					return;

				value.MainAppSettingsChanged += OnClientSettingsChanged;
				_mainAppSettings = value;
			}
		}
		
		// allows all reading/writing of staff settings to be piped through the correct one
		public static Func<string> CurrentStaffID { get; set; }

		/// <summary>
		/// Note: with multiple simultaneous logons, this setting depends on the static variable, CurrentStaffID.
		/// </summary>
		[XmlIgnore]
		public StaffSettings CurrentStaffSettings
		{
			// Requires CurrentStaffID to be set. When no entry exists for the current id, a new
			// StaffSettings with that id is added and returned, so reading this property can add
			// an item. Because it is XmlIgnore, it is stored only through StaffSettingsCollection.
			get
			{
				var staffSettings = _staffSettingsCollection[CurrentStaffID()];
				if (staffSettings != null)
				{
					return staffSettings;
				}

				staffSettings = new StaffSettings()
				                {
					                StaffId = CurrentStaffID()
				                };
				_staffSettingsCollection.Add(staffSettings);
				return staffSettings;
			}
		}

		private StaffSettingsCollection _staffSettingsCollection;
		public StaffSettingsCollection StaffSettingsCollection
		{
			get { return _staffSettingsCollection; }
			set
			{
				if (value == _staffSettingsCollection)
					return;

				value.StaffSettingsCollectionChanged += OnClientSettingsChanged;
				_staffSettingsCollection = value;
			}
		}

		private string _lastOpenedVersion;
		[XmlAttribute]
		[DefaultValue("0.0.0")]
		public string LastOpenedVersion
		{
			get { return _lastOpenedVersion ?? "0.0.0"; }

			set
			{
				// Null is normalized before validation and comparison. Example: with nothing
				// stored, setting null stores "0.0.0" and raises the change event, because the
				// field was null; setting "0.0.0" again then changes nothing.
				if (value == null)
				{
					value = "0.0.0";
				}

				// will throw if format is invalid
				Version.Parse(value);
				if (value == _lastOpenedVersion)
					return;

				_lastOpenedVersion = value;
				OnClientSettingsChanged(null, null);
			}
		}

		private string _reportEditingWorkspaceSerializedXml = "";

		public string ReportEditingWorkspaceSerializedXML
		{
			get { return _reportEditingWorkspaceSerializedXml; }
			set
			{
				// Raises the change event on every assignment, even when the value is unchanged,
				// so each set schedules a save.
				_reportEditingWorkspaceSerializedXml = value;
				OnClientSettingsChanged(null, null);
			}
		}

		private string _reportEditorToolBarSerializedXml = "";

		public string ReportEditorToolBarSerializedXml
		{
			get { return _reportEditorToolBarSerializedXml; }
			set
			{
				_reportEditorToolBarSerializedXml = value;
				OnClientSettingsChanged();
			}
		}

		private List<NameValuePair> _optionalPromptSettings = new List<NameValuePair>();

		/// <summary>
		/// Replacing the list raises no change event; edits made through the Set and Clear methods
		/// do.
		/// </summary>
		public List<NameValuePair> OptionalPromptSettings
		{
			get { return _optionalPromptSettings; }
			set { _optionalPromptSettings = value; }
		}

		public ClientSettings()
		{
			LogonSettings = new LogonSettings(); // subscribes to settings modifications
			MainAppSettings = new MainAppSettings();
			StaffSettingsCollection = new StaffSettingsCollection();
		}

		public void GetLastFirmLogin(string firmName, out string userName, out LoginTicket ticket, out string userEmail)
		{
			userName = null;
			ticket = null;
			userEmail = null;

			if (string.IsNullOrEmpty(firmName))
				return;

			var logonSettings = LogonSettings.FirmLogonSettingsCollection[firmName];
			if (logonSettings == null)
				return;

			userName = logonSettings.LastUser;
			ticket = logonSettings.LoginTicket;
			userEmail = logonSettings.LastUserEmail;
		}

		public void GetLastLogin(out string firmName, out string userName, out LoginTicket ticket, out string userEmail)
		{
			firmName = LogonSettings.LastFirmName;
			GetLastFirmLogin(firmName, out userName, out ticket, out userEmail);
		}

		public void SaveLastLogin(string firmName, string userName, LoginTicket ticket = null, string userEmail = null)
		{
			LogonSettings.SaveLastLogin(firmName, userName, ticket, userEmail);
		}

		public void SaveLastFirmLogin(string firmName, string userName, LoginTicket ticket = null, string userEmail = null)
		{
			LogonSettings.SaveLastFirmLogin(firmName, userName, ticket, userEmail);
		}
		
		/// <summary>
		/// Returns the value of the first pair whose Name matches exactly, or null when none
		/// matches. A stored null value also comes back as null.
		/// </summary>
		public object GetOptionalPromptDialogSetting(string uniqueOptionalPromptIdentifier)
		{
			foreach (var nvp in _optionalPromptSettings)
				if (nvp.Name == uniqueOptionalPromptIdentifier)
					return nvp.Value;

			return null;
		}

		public void SetOptionalPromptDialogSetting(string uniqueOptionalPromptIdentifier, object option)
		{
			// Removes at most one existing pair and breaks at once, since continuing the foreach
			// after Remove would throw. The new pair is then appended, so an updated option moves
			// to the end of the list.
			foreach (var nvp in _optionalPromptSettings)
				if (nvp.Name == uniqueOptionalPromptIdentifier)
				{
					_optionalPromptSettings.Remove(nvp);
					break;
				}

			_optionalPromptSettings.Add(new NameValuePair(uniqueOptionalPromptIdentifier, option));
			OnClientSettingsChanged();
		}

		public void ClearOptionalPromptSettings()
		{
			_optionalPromptSettings.Clear();
			OnClientSettingsChanged();
		}

		/// <summary>
		/// Parse errors come out of Deserialize, usually wrapped in InvalidOperationException,
		/// which is the case BestEffortRead unwraps.
		/// </summary>
		public static ClientSettings Deserialize(Stream stream)
		{
			var xmlSerializer = new XmlSerializer(typeof(ClientSettings));
			using (var xmlReader = XmlReader.Create(stream, new XmlReaderSettings()))
			{
				return xmlSerializer.Deserialize(xmlReader) as ClientSettings;
			}
		}

		/// <summary>
		/// Round-trips through an XmlDocument to return the whole document as one string. The
		/// stream is rewound first because serializing leaves it at the end, and XmlResolver is
		/// null so loading fetches no external resources.
		/// </summary>
		public static string Serialize(ClientSettings clientSettings)
		{
			using (var memStream = new MemoryStream())
			{
				clientSettings.Serialize(memStream);
				memStream.Position = 0;

				var xmlDocument = new XmlDocument { XmlResolver = null};
				xmlDocument.Load(memStream);
				return xmlDocument.OuterXml;
			}
		}

		public void Serialize(Stream stream)
		{
			var xmlSerializer = new XmlSerializer(typeof(ClientSettings));
			xmlSerializer.Serialize(stream, this);
		}

		public event EventHandler ClientSettingsChanged;
		/// <summary>
		/// Child events arrive with the child as sender and are passed on unchanged; calls without
		/// arguments substitute this and EventArgs.Empty.
		/// </summary>
		private void OnClientSettingsChanged(object sender = null, EventArgs e = null)
		{
			if (ClientSettingsChanged != null)
			{
				ClientSettingsChanged(sender ?? this, e ?? EventArgs.Empty);
			}
		}
	}
}
