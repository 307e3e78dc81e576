/*
 * Static entry point that checks and forwards client datasharing operations to the shared
 * DatasharingLogicBase and DatasharingApplication instances. Most operations first check their
 * arguments and then check that sharing is possible, through WriteEnabled, Enabled or the
 * datasharing folder existing. Next they set DatasharingApplication.Instance.CurrentPathGroup, and
 * only then call WcisCommands or a WcisClient, so that current path group is shared state each
 * call leaves behind. Exceptions inside the try blocks go to Utilities.HandleException and are
 * rethrown only when it returns false; methods returning bool or object then fall back to false or
 * null. The enabled state is cached in one field, refreshed both on read and from the logic
 * object's change event, and EnabledChanged is raised when it flips.
 */
#region Usings

using System;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;

using TelveTro.Common.Log;

using JetBrains.Annotations;

#endregion

namespace TelveTro.Common.Datasharing
{
	/// <summary>
	/// Hidden from COM, unlike SectionData, which is exposed with AutoDispatch.
	/// </summary>
	[ComVisible(false)]
	public static class DatasharingService
	{
		/// <summary>
		/// Message for the ArgumentException that Import and Rebuild throw when IsValidTin rejects
		/// the TIN.
		/// </summary>
		private const string ValidTinText =
			"Only tins that are in the following format are valid for datasharing: ddd-dd-dddd or dd-ddddddd, where d is a a digit in the range [0,9].";

		/// <summary>
		/// Matches either 3-2-4 digits with dashes, as in 123-45-6789, or 2-7 digits, as in
		/// 12-3456789. The pattern has no ^ or $ anchors, so IsMatch succeeds when such a run
		/// appears anywhere in the text; for example a123-45-6789b matches.
		/// </summary>
		private static readonly Regex _validTinRegex
			= new Regex(@"([0-9]{3}-[0-9]{2}-[0-9]{4})|([0-9]{2}-[0-9]{7})", RegexOptions.CultureInvariant);

		#region Private Fields

		/// <summary>
		/// Last DatasharingEnabled value passed through the EnabledInternal setter; it is used only
		/// to tell whether the value changed before raising EnabledChanged.
		/// </summary>
		private static bool _enabledInternal;

		#endregion

		#region Constructors

		/// <summary>
		/// Subscribes once per process to the logic object's change event, so the cached state and
		/// EnabledChanged follow it even when nobody reads Enabled. If the subscription throws and
		/// HandleException returns false, the exception leaves the type initializer as a
		/// TypeInitializationException and later uses of the class fail.
		/// </summary>
		static DatasharingService()
		{
			try
			{
				DatasharingLogicBase.Instance.DatasharingEnabledChanged += ApplicationDatasharingEnabledChanged;
			}
			catch (Exception ex)
			{
				if (!Utilities.HandleException(ex))
				{
					throw;
				}
			}
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// True only when both the runtime switch and the write conditions hold. EnabledInternal is
		/// evaluated first, so every read refreshes the cached state and may raise EnabledChanged
		/// even when WriteEnabled turns out false.
		/// </summary>
		public static bool Enabled
		{
			get { return EnabledInternal && WriteEnabled; }
		}

		/// <summary>Are we allowed to write Datasharing files?</summary>
		public static bool WriteEnabled
		{
			// The checks short-circuit in order: WcisCommands is touched only when the application
			// instance exists, and the folder is looked up only when commands are initialized. A
			// null or empty DatasharingPath gives false through PathExists.
			get
			{
				return DatasharingApplication.Instance != null
						&& DatasharingLogicBase.Instance.WcisCommands.IsInitialized
						&& PathExists(DatasharingLogicBase.Instance.DatasharingPath);
			}
		}

		#endregion

		#region Public Events

		/// <summary>
		/// Raised from the EnabledInternal setter with a null sender and EventArgs.Empty each time
		/// the cached value flips.
		/// </summary>
		public static event EventHandler EnabledChanged;

		#endregion

		#region Public Methods

		/// <summary>
		/// Null returns false without running the regex; see _validTinRegex for what counts as a
		/// match.
		/// </summary>
		public static bool IsValidTin([CanBeNull] string tin)
		{
			return tin != null && _validTinRegex.IsMatch(tin);
		}

		/// <summary>Call this method if we detect a datasharing error (tin and client id mismatch).</summary>
		/// <param name="applicationDataPath">
		/// Path to the common data folder.
		/// This method does nothing if the folder isn't there.</param>
		public static void DeleteTinList([NotNull] string applicationDataPath)
		{
			// Null and empty both throw ArgumentException here, not ArgumentNullException.
			if (string.IsNullOrEmpty(applicationDataPath)) throw new ArgumentException(@"Path must be specified.", "applicationDataPath");

			// Only the given folder is checked for existence; the path group used for the repair
			// comes from DatasharingLogicBase, not from this argument.
			if (!Directory.Exists(applicationDataPath))
			{
				return;
			}

			try
			{
				DatasharingApplication.Instance.CurrentPathGroup = DatasharingLogicBase.Instance.DatasharingPathGroup;

				DatasharingLogicBase.Instance.WcisCommands.HelpRepairDeleteTinList();
			}
			catch (Exception ex)
			{
				if (!Utilities.HandleException(ex))
				{
					throw;
				}
			}
		}

		[CanBeNull]
		public static void Import(
			[NotNull] IPathGroup paths,
			[NotNull] string clientId,
			[NotNull] string clientName,
			[NotNull] string clientTin,
			[CanBeNull] DateTime? fiscalYearEnd,
			[NotNull] object clientSection,
			[CanBeNull] object spouseSection)
		{
			if (paths == null) throw new ArgumentNullException("paths");
			if (clientId == null) throw new ArgumentNullException("clientId");
			if (clientId.Length == 0) throw new ArgumentException(@"clientId must not be empty.", "clientId");
			if (clientName == null) throw new ArgumentNullException("clientName");
			if (clientTin == null) throw new ArgumentNullException("clientTin");
			// The TIN format is checked here, but clientTin is not passed on to
			// InitAddSectionCommit.
			if (!IsValidTin(clientTin)) throw new ArgumentException(ValidTinText);
			if (clientSection == null) throw new ArgumentNullException("clientSection");
			// Rebuild and Export check only WriteEnabled, but Import also requires the runtime
			// switch; when either is off it returns silently once the argument checks pass.
			if (!Enabled) return;

			// Uses the caller's path group, whereas most other operations use
			// DatasharingLogicBase's DatasharingPathGroup. It is set outside the try, so a failure
			// here is not passed to HandleException.
			DatasharingApplication.Instance.CurrentPathGroup = paths;
			try
			{
				// Runs the full-update sequence; its bool result is discarded.
				InitAddSectionCommit(false, clientId, clientName, fiscalYearEnd, clientSection, spouseSection);
			}
			catch (Exception ex)
			{
				if (!Utilities.HandleException(ex))
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Returns the result of the help-repair sequence, or false when writing is disabled or an
		/// exception was handled. Unlike Import, it does not reject an empty clientId.
		/// </summary>
		public static bool Rebuild(
			[NotNull] string clientId,
			[NotNull] string clientName,
			[NotNull] string clientTin,
			[CanBeNull] DateTime? fiscalYearEnd,
			[NotNull] object clientSection,
			[CanBeNull] object spouseSection)
		{
			if (clientId == null)
			{
				throw new ArgumentNullException("clientId", @"Arguments must not be null.");
			}
			if (clientName == null)
			{
				throw new ArgumentNullException("clientName", @"Arguments must not be null.");
			}
			if (clientTin == null)
			{
				throw new ArgumentNullException("clientTin", @"Arguments must not be null.");
			}
			if (!IsValidTin(clientTin))
			{
				throw new ArgumentException(Datasharing.DatasharingService.ValidTinText);
			}
			if (clientSection == null)
			{
				throw new ArgumentNullException("clientSection", @"Arguments must not be null.");
			}
			if (!WriteEnabled) return false;

			try
			{
				DatasharingApplication.Instance.CurrentPathGroup = DatasharingLogicBase.Instance.DatasharingPathGroup;

				return InitAddSectionCommit(true, clientId, clientName, fiscalYearEnd, clientSection, spouseSection);
			}
			catch (Exception ex)
			{
				if (!Utilities.HandleException(ex))
				{
					throw;
				}
			}

			// Reached only when HandleException swallowed an exception.
			return false;
		}

		/// <summary>
		/// Exports a Client that's not part of Datasharing to Datasharing.
		/// </summary>
		/// <param name="clientId">The client's selected ID.</param>
		/// <param name="clientName">The client name.</param>
		/// <param name="fiscalYearEnd">When the client's fiscal year ends, if we know.</param>
		/// <param name="clientSection">Client's section object.</param>
		/// <param name="spouseSection">Spouse's section object.  Can be null.</param>
		/// <returns>true for success, false for failure.</returns>
		public static bool Export([NotNull] string clientId, [NotNull] string clientName,
			[CanBeNull] DateTime? fiscalYearEnd, [NotNull] object clientSection, [CanBeNull] object spouseSection)
		{
			if (clientId == null) throw new ArgumentNullException("clientId");
			if (clientId.Length == 0) throw new ArgumentException("clientId must not be empty.", "clientId");
			if (clientName == null) throw new ArgumentNullException("clientName");
			if (clientName.Length == 0) throw new ArgumentException("clientName must not be empty.", "clientName");
			if (clientSection == null) throw new ArgumentNullException("clientSection", @"Arguments must not be null.");
			if (!WriteEnabled) return false;
			// These two checks repeat parts of WriteEnabled, which would already have returned
			// false in these cases.
			if (DatasharingApplication.Instance == null) return false;
			if (!DatasharingLogicBase.Instance.WcisCommands.IsInitialized) return false;

			try
			{
				DatasharingApplication.Instance.CurrentPathGroup = DatasharingLogicBase.Instance.DatasharingPathGroup;

				// Init is tried only after CreateNewClient succeeds, and sections are sent only
				// after Init succeeds; either failure logs a warning and returns false.
				var client = DatasharingLogicBase.Instance.WcisClient;
				if (client == null || !client.CreateNewClient())
				{
					Logger.Warning(string.Format(CultureInfo.CurrentCulture, "DatasharingService.Export failed on {0}, {1}:", clientId,
						clientName));
					return false;
				}

				if (!client.Init(clientId, clientName, fiscalYearEnd))
				{
					Logger.Warning(string.Format(CultureInfo.CurrentCulture, "DatasharingService.Export failed on {0}, {1}:", clientId,
						clientName));
					return false;
				}

				// DataChanged results are not checked, so once Init succeeds the method reports
				// success. The spouse section is sent only when given.
				client.DataChanged(clientSection);
				if (spouseSection != null)
				{
					client.DataChanged(spouseSection);
				}

				return true;
			}
			catch (Exception ex)
			{
				if (!Utilities.HandleException(ex))
				{
					throw;
				}
			}

			return false;
		}

		/// <summary>
		/// Should be called before attempting to show a client note control that includes client/individual demographic data.
		/// </summary>
		[CanBeNull]
		public static object CreateHandleForClientNoteControl([NotNull] IPathGroup pathGroup,
															[NotNull] string clientId, [NotNull] string clientName,
															[CanBeNull] DateTime? fiscalYearEnd)
		{
			// Returns the logic object's WcisClient, initialized for this client, typed as object.
			// It returns null when writing is disabled, creation or Init fails, or an exception is
			// handled. clientName is not checked and goes to Init and the warning text as given.
			if (pathGroup == null) throw new ArgumentNullException("pathGroup");
			if (clientId == null) throw new ArgumentNullException("clientId");
			if (clientId.Length == 0) throw new ArgumentException("clientId must not be empty.", "clientId");
			if (!WriteEnabled) return null;
			if (DatasharingApplication.Instance == null) return null;
			if (!DatasharingLogicBase.Instance.WcisCommands.IsInitialized) return null;

			try
			{
				// The caller's path group becomes current and stays set after the method returns.
				DatasharingApplication.Instance.CurrentPathGroup = pathGroup;

				var client = DatasharingLogicBase.Instance.WcisClient;
				if (client == null || !client.CreateNewClient())
				{
					Logger.Warning(StringFormatter.Format(@"DatasharingService.CreateHandleForClientNoteControl failed to CreateOleClient for {0}, {1}:",
						new[] { clientId, clientName }));
					return null;
				}

				if (!client.Init(clientId, clientName, fiscalYearEnd))
				{
					Logger.Warning(StringFormatter.Format(@"DatasharingService.CreateHandleForClientNoteControl failed to .init() client {0}, {1}:",
						new[] { clientId, clientName }));
					return null;
				}

				return client;
			}
			catch (Exception ex)
			{
				if (!Utilities.HandleException(ex))
				{
					throw;
				}
			}

			return null;
		}

		/// <summary>
		/// No Enabled or WriteEnabled check is made; the only gate is the datasharing folder
		/// existing, and a missing folder returns silently.
		/// </summary>
		public static void RenameClient([NotNull] string oldClientId, [NotNull] string newClientId, DateTime? fiscalYearEnd)
		{
			if (oldClientId == null) throw new ArgumentNullException("oldClientId");
			if (string.IsNullOrEmpty(oldClientId)) throw new ArgumentException(@"Parameter must be specified.", "oldClientId");
			if (newClientId == null) throw new ArgumentNullException("newClientId");
			if (string.IsNullOrEmpty(newClientId)) throw new ArgumentException(@"Parameter must be specified.", "newClientId");

			try
			{
				// Read inside the try, so a failure reaching DatasharingLogicBase.Instance goes to
				// HandleException instead of propagating directly.
				string dataSharingPath = DatasharingLogicBase.Instance.DatasharingPath;
				IPathGroup pathGroup = DatasharingLogicBase.Instance.DatasharingPathGroup;

				if (!Directory.Exists(dataSharingPath))
				{
					return;
				}

				DatasharingApplication.Instance.CurrentPathGroup = pathGroup;

				DatasharingLogicBase.Instance.WcisCommands.RenameClient(oldClientId, newClientId, fiscalYearEnd);
			}
			catch (Exception ex)
			{
				if (!Utilities.HandleException(ex))
				{
					throw;
				}
			}
		}

		public static void DeleteClient([NotNull] string clientId, DateTime? fiscalYearEnd)
		{
			if (clientId == null) throw new ArgumentNullException("clientId");
			if (string.IsNullOrEmpty(clientId)) throw new ArgumentException(@"Parameter must be specified.", "clientId");

			try
			{
				string dataSharingPath = DatasharingLogicBase.Instance.DatasharingPath;
				IPathGroup pathGroup = DatasharingLogicBase.Instance.DatasharingPathGroup;

				if (!Directory.Exists(dataSharingPath))
				{
					return;
				}

				DatasharingApplication.Instance.CurrentPathGroup = pathGroup;
				// The handle is opened with an empty name, and the call sets the same path group
				// again. When it returns null, for example because writing is disabled, RemoveAll
				// is skipped but the DeleteClient command below still runs. The as cast also
				// yields null for a handle that is not an IWcisClient.
				var wcisClient = CreateHandleForClientNoteControl(pathGroup, clientId, string.Empty, fiscalYearEnd) as IWcisClient;

				if (wcisClient != null)
				{
					wcisClient.RemoveAll();
				}

				DatasharingLogicBase.Instance.WcisCommands.DeleteClient(clientId, fiscalYearEnd);
			}
			catch (Exception ex)
			{
				if (!Utilities.HandleException(ex))
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Returns the command's result, or false when the datasharing folder is missing or an
		/// exception was handled.
		/// </summary>
		public static bool EncryptionBegin()
		{
			try
			{
				string dataSharingPath = DatasharingLogicBase.Instance.DatasharingPath;
				IPathGroup pathGroup = DatasharingLogicBase.Instance.DatasharingPathGroup;

				if (!Directory.Exists(dataSharingPath))
				{
					return false;
				}

				DatasharingApplication.Instance.CurrentPathGroup = pathGroup;

				return DatasharingLogicBase.Instance.WcisCommands.EncryptionBegin();
			}
			catch (Exception ex)
			{
				if (!Utilities.HandleException(ex))
				{
					throw;
				}
			}
			return false;
		}

		/// <summary>
		/// Same folder gate and path-group step as RenameClient, for one client at a time.
		/// </summary>
		public static void EncryptionConvertClient([NotNull] string clientId, DateTime? fiscalYearEnd)
		{
			if (clientId == null) throw new ArgumentNullException("clientId");
			if (string.IsNullOrEmpty(clientId)) throw new ArgumentException(@"Parameter must be specified.", "clientId");

			try
			{
				string dataSharingPath = DatasharingLogicBase.Instance.DatasharingPath;
				IPathGroup pathGroup = DatasharingLogicBase.Instance.DatasharingPathGroup;

				if (!Directory.Exists(dataSharingPath))
				{
					return;
				}

				DatasharingApplication.Instance.CurrentPathGroup = pathGroup;

				DatasharingLogicBase.Instance.WcisCommands.EncryptionConvertClient(clientId, fiscalYearEnd);
			}
			catch (Exception ex)
			{
				if (!Utilities.HandleException(ex))
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Unlike EncryptionBegin and EncryptionConvertClient, this checks no folder and sets no
		/// path group, so it runs against whichever group the last call left current.
		/// </summary>
		public static void EncryptionEnd()
		{
			try
			{
				DatasharingLogicBase.Instance.WcisCommands.EncryptionEnd();
			}
			catch (Exception ex)
			{
				if (!Utilities.HandleException(ex))
				{
					throw;
				}
			}
		}

		/// <summary>
		/// A null pathGroup leaves the current group unchanged, so the dialog works on whatever
		/// group was set last.
		/// </summary>
		public static void ShowDebugDialog([CanBeNull] IPathGroup pathGroup)
		{
			if (!WriteEnabled) return;

			try
			{
				if (pathGroup != null)
				{
					DatasharingApplication.Instance.CurrentPathGroup = pathGroup;
				}

				DatasharingLogicBase.Instance.WcisCommands.LaunchDebugDlg();
			}
			catch (Exception ex)
			{
				if (!Utilities.HandleException(ex))
				{
					throw;
				}
			}
		}

		/// <summary>
		/// Two conditions must both hold: the datasharing folder exists, and at least one
		/// registered path group has at least one existing product folder. The loop stops at the
		/// first such group; an empty Paths list returns false. PracticePath is not among the
		/// folders checked.
		/// </summary>
		public static bool DataPathsValid()
		{
			if (!PathExists(DatasharingLogicBase.Instance.DatasharingPath))
				return false;

			foreach (IPathGroup pathGroup in DatasharingLogicBase.Instance.Paths)
			{
				if (PathExists(pathGroup.AccountingPath) ||
					PathExists(pathGroup.AcsPath) ||
					PathExists(pathGroup.SbprPath) ||
					PathExists(pathGroup.FileCabinetPath) ||
					PathExists(pathGroup.FixedAssetsPath) ||
					PathExists(pathGroup.SolbenorPath) ||
					PathExists(pathGroup.UltraTaxPath))
				{
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Null or empty returns false before Directory.Exists is called.
		/// </summary>
		public static bool PathExists(string path)
		{
			if (string.IsNullOrEmpty(path) || !Directory.Exists(path))
			{
				return false;
			}

			return true;
		}

		#endregion

		#region Private Properties

		/// <summary>
		/// Reading this property also writes it: the getter copies DatasharingEnabled through the
		/// setter, which may raise EnabledChanged, and then also requires DatasharingTurnedOff to
		/// be false. So the returned value can be false while the cached field and the last event
		/// say true.
		/// </summary>
		private static bool EnabledInternal
		{
			get
			{
				// can change at runtime
				EnabledInternal = DatasharingLogicBase.Instance.DatasharingEnabled;

				return _enabledInternal && !DatasharingLogicBase.Instance.DatasharingTurnedOff;
			}
			set
			{
				// Only a real change raises the event; copying the handler to a local keeps the
				// null check and the call on the same delegate.
				if (value != _enabledInternal)
				{
					_enabledInternal = value;
					var handler = EnabledChanged;
					if (handler != null)
					{
						handler(null, EventArgs.Empty);
					}
				}
			}
		}

		#endregion

		#region Private Methods

		/// <summary>Used by Import() and Rebuild().</summary>
		/// <param name="rebuilding">
		/// When true, we initialize a rebuild call.  <see cref="Import"/> is used to initialize
		/// regular (not help repair) sends.</param>
		/// <returns>False if we detected something wrong, true otherwise.  Is actually
		/// ignored by the Import method, but returned by the Rebuild.</returns>
		[CanBeNull]
		private static bool InitAddSectionCommit(bool rebuilding, [NotNull] string clientId,
			[NotNull] string clientName, [CanBeNull] DateTime? fiscalYearEnd,
			[NotNull] object clientSection, [CanBeNull] object spouseSection)
		{
			// Steps run in a fixed order: create, Init, mode init, client section, optional spouse
			// section, commit. rebuilding selects the HelpRepair calls, and false selects the
			// FullUpdate calls. Returns false only when creation or Init fails.
			var client = DatasharingLogicBase.Instance.WcisClient;
			if (client == null || !client.CreateNewClient())
			{
				Logger.Warning("DatasharingService.InitAddSectionCommit can not instantiate a wcis.ICISClient.");
				return false;
			}

			if (!client.Init(clientId, clientName, fiscalYearEnd))
			{
				Logger.Warning(StringFormatter.Format(@"DatasharingService.InitAddSectionCommit failed for {0}, {1}:", new[] { clientId, clientName }));
				return false;
			}

			if (rebuilding)
			{
				client.HelpRepairInit();
			}
			else
			{
				client.FullUpdateInit();
			}

			if (rebuilding)
			{
				client.HelpRepairAddSection(clientSection);
			}
			else
			{
				client.FullUpdateAddSection(clientSection);
			}

			if (spouseSection != null)
			{
				if (rebuilding)
				{
					client.HelpRepairAddSection(spouseSection);
				}
				else
				{
					client.FullUpdateAddSection(spouseSection);
				}
			}

			if (rebuilding)
			{
				client.HelpRepairCommit();
			}
			else
			{
				// The commit result is only logged and the method returns true either way;
				// HelpRepairCommit's result is not used at all.
				bool commitSuccessful = client.FullUpdateCommit();
				Logger.Info("InitAddSectionCommit returned: " + commitSuccessful.ToString());
			}

			return true;
		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Going through the setter raises EnabledChanged only when the reported value differs from
		/// the cached one.
		/// </summary>
		private static void ApplicationDatasharingEnabledChanged(object sender, EventArgs e)
		{
			EnabledInternal = DatasharingLogicBase.Instance.DatasharingEnabled;
		}

		#endregion
	}
}
