/*
 * Records and discovers logins shared between running instances of this program through a per-user
 * key-value store, where every field is keyed as "activelogin-<field>:<pid>". SaveLogin and
 * InheritLogin write the current process's entry with two PBKDF2 hashes: one binds ticks, machine
 * id, pid, username, email and jwt, and the other binds process name and start time to the first
 * hash. Each also registers a ProcessExit handler that deletes the entry. IsAlreadyAuthenticated
 * first lets EnvVar.Inherit copy fields a parent process left in an environment variable, then
 * deletes entries of dead processes and passes live ones to the static
 * AsyncProcessRespondingTester. It accepts the first responding process whose hashes verify and
 * whose timestamp is newer than any login this process recorded. EnvVarPersist writes this
 * process's fields back into that variable, with an expiry and a SHA-256 check, for child
 * processes.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Web.Script.Serialization;
using CyvaVio.Authenticator.Desktop.Utilities;

namespace CyvaVio.Authenticator.Desktop.SSO
{
	/// <summary>
	/// This looks in the user data and sees if there are 
	/// values stored from a previous login.
	/// </summary>
	internal class SingleSignOn
	{
		private static readonly Log log = new Log(typeof(SingleSignOn));
		private ConfigurationBundle Configure { get; }
		private UserData userData;
		/// <summary>
		/// Static, so it is shared by every instance in the process: it holds the newest login
		/// ticks this process saved or inherited, and starts at 0 so any positive stored tick count
		/// passes the time window until a login is recorded.
		/// </summary>
		private static Int64 greatestAuthenticationUtcTimeTicks = 0;

		public SingleSignOn(
			UserData userData,
			ConfigurationBundle configurationBundle)
		{
			if (configurationBundle == null)
			{
				throw new ArgumentNullException(nameof(configurationBundle));
			}

			this.userData = userData;
			Configure = configurationBundle;
		}

		/// <summary>
		/// Both clear the static tester, so a round of checks starts and ends with no candidates or
		/// results left from an earlier one.
		/// </summary>
		public static void AsyncProcessRespondingTesterInit()
		{
			AsyncProcessRespondingTester.Clear();
		}

		public static void AsyncProcessRespondingTesterShutdown()
		{
			AsyncProcessRespondingTester.Clear();
		}

		/// <summary>
		/// Determines if the external application has already been 
		/// logged in to CLEAR or we are already authenticated.
		/// </summary>
		public bool IsAlreadyAuthenticated(
			out string username,
			out string email,
			out string jwt)
		{
			// Defaults so the skip-configured path hands back empty strings rather than unassigned
			// values.
			username = string.Empty;
			email = string.Empty;
			jwt = string.Empty;

			if (Configure.SkipSingleSignOn)
			{
				log.LogInfo("Configured to skip SSO check");
				return false;
			}

			try
			{
				//Inherit environment key-values, which may be SSO data (applying them in case data is then persisted)
				var inherited = EnvVar.Inherit(userData);

				// inherited is true only when fields were just copied from the environment under
				// this process's pid, which lets that pid's own entry count as a candidate. When
				// any candidate was registered, the tester is given 50 to report responses before
				// the responding set is read.
				if (FindCandidateSingleSignOnProcesses(inherited))
				{
					//speed-up for most cases -- dot there's still a double-hop that's required some times
					//if we know we're alone (candidate processes from recovering from inheritance) and response 
					//quickly then we can avoid going through looking at stale processes
					AsyncProcessRespondingTester.WaitForProcessUpdated(50);
				}

				if (FindActualSingleSignOnProcesses(out username, out email, out jwt))
				{
					return true;
				}
			}
			catch (Exception e)
			{
				// Any failure, including malformed environment data from EnvVar.Inherit, is logged
				// and treated as not authenticated.
				log.LogError("Exception " + e.Message + " occurred");
			}

			return false;
		}

		/// <summary>
		/// Walks every key starting with "activelogin-hash:" (case-insensitive) that ends in a
		/// number; "activelogin-hash:4120" gives pid 4120. This process's own entry is skipped
		/// unless it was just inherited, since an entry it saved itself says nothing about another
		/// login. Entries whose process is gone or no longer matches its recorded name and start
		/// time have all nine fields deleted. Live ones with non-empty username and email go to the
		/// tester with their aliveness flag. Returns true when at least one candidate was
		/// registered.
		/// </summary>
		private bool FindCandidateSingleSignOnProcesses(bool environmentInherited)
		{
			var foundCandidate = false;

			foreach (var key in userData.All().Keys)
			{
				if (key.StartsWith("activelogin-hash:", StringComparison.InvariantCultureIgnoreCase)
					&& ExtractPid(key, "activelogin-hash:", out var pid))
				{
					log.LogInfo("Checking single sign on key " + key);
					if (IsThisProcess(pid))
					{
						if (!environmentInherited)
						{
							log.LogInfo($"{key}:{pid} represents this process, but not from environment inherited data, skipping");

							continue;
						}

						log.LogInfo($"{key}:{pid} represents this process from environment inherited data");
					}

					// Verify if the recorded process is still alive
					if (!IsProcessRunning(pid))
					{
						log.LogInfo($"{pid} is not running, removing (IsProcessRunning)");
						RemoveOldSingleSignOnKey(pid);
					}
					else if (GetSingleSignOnData(pid, out var username, out var email, out var jwt, out var alivenessTest))
					{
						log.LogInfo($"Single sign on process Id {pid} is a potential match, passed to AsyncProcessRespondingTester");

						AsyncProcessRespondingTester.AddCandidateProcessId(pid, username, email, jwt, alivenessTest);

						foundCandidate = true;
					}
				}
			}

			return foundCandidate;
		}

		/// <summary>
		/// For each pid the tester reports as responding, takes the username, email and jwt from
		/// the tester and then re-checks the store in order: fields still present, hashes verify,
		/// same process still running, timestamp newer than greatestAuthenticationUtcTimeTicks. The
		/// first pid passing all four returns true with the tester's values in the outs. Hash or
		/// process-identity failures delete the entry and mark the pid unusable. A missing entry
		/// only drops the candidate. A stale time deletes the entry and drops the candidate.
		/// </summary>
		private bool FindActualSingleSignOnProcesses(out string username, out string email, out string jwt)
		{
			username = string.Empty;
			email = string.Empty;
			jwt = string.Empty;

			foreach (var pid in AsyncProcessRespondingTester.RespondingProcessIds())
			{
				log.LogInfo($"Single sign on process Id {pid} was found to be Responding");

				if (AsyncProcessRespondingTester.TryGetRespondingProcessData(pid, out username, out email, out jwt))
				{
					log.LogInfo($"Single sign on process Id {pid} successful");
					// Called only to confirm username and email are still stored; its out values
					// are discarded.
					if (!GetSingleSignOnData(pid, out var pidUsername, out var pidEmail, out var pidJwt, out var alivenessTest))
					{
						log.LogInfo($"{pid} is not in user data");
						AsyncProcessRespondingTester.RemoveCandidateProcessId(pid);
					}
					else if (!IsValidHash(pid))
					{
						log.LogInfo($"{pid} is unexpected, removing (IsValidHash)");
						RemoveOldSingleSignOnKey(pid);
						AsyncProcessRespondingTester.MarkProcessUnusable(pid);
					}
					else if (!IsProcessRunning(pid))
					{
						log.LogInfo($"{pid} is unexpected, removing (IsProcessRunning)");
						RemoveOldSingleSignOnKey(pid);
						AsyncProcessRespondingTester.MarkProcessUnusable(pid);
					}
					else if (!IsWithinAuthenticationTimeWindow(pid))
					{
						// Stale means the stored ticks are not strictly above the newest login
						// this process recorded, or cannot be parsed.
						log.LogInfo($"{pid} is outside of the authentication time window, removing");
						RemoveOldSingleSignOnKey(pid);
						AsyncProcessRespondingTester.RemoveCandidateProcessId(pid);
					}
					else
					{
						return true;
					}
				}
			}

			return false;
		}

		private bool IsThisProcess(int processId)
		{
			return (processId == ThisProcessId());
		}

		/// <summary>
		/// Deletes the same nine fields as RemoveOldSingleSignOnKey and the ProcessExit handlers; a
		/// new field added in SaveLogin must be added to every one of these lists.
		/// </summary>
		public void RemoveThisSingleSignOnKey()
		{
			var userKeySuffix = Process.GetCurrentProcess().Id.ToString(CultureInfo.InvariantCulture);

			userData.Remove("activelogin-username:" + userKeySuffix);
			userData.Remove("activelogin-email:" + userKeySuffix);
			userData.Remove("activelogin-jwt:" + userKeySuffix);
			userData.Remove("activelogin-utctimeticks:" + userKeySuffix);
			userData.Remove("activelogin-hash:" + userKeySuffix);
			userData.Remove("activelogin-processname:" + userKeySuffix);
			userData.Remove("activelogin-processstarttimeticks:" + userKeySuffix);
			userData.Remove("activelogin-v267hash:" + userKeySuffix);
			userData.Remove("activelogin-usealivenesstestmsg:" + userKeySuffix);
		}

		/// <summary>
		/// durationMilliseconds sets how long after this call a child process will still accept the
		/// data.
		/// </summary>
		public void EnvVarPersist(int durationMilliseconds)
		{
			EnvVar.Persist(userData, durationMilliseconds);
		}

		/// <summary>
		/// Rebuilds the HashKey input from the stored ticks, username, email and jwt plus the pid,
		/// and verifies it against the stored hash. Unparseable ticks or an empty username or email
		/// fail at once; an empty jwt is still hashed. Passing entries then go through the optional
		/// second-hash check.
		/// </summary>
		private bool IsValidHash(int processId)
		{
			log.LogInfo($"IsValidHash called for changes on {DateTime.Now}");
			var userKeySuffix = processId.ToString(CultureInfo.InvariantCulture);

			var utcTicksString = userData.Get("activelogin-utctimeticks:" + userKeySuffix);
			if (!Int64.TryParse(utcTicksString, out var utcTicks))
			{
				log.LogInfo($"IsValidHash::long.TryParse {utcTicksString} failed, return false");
				return false;
			}

			var username = userData.Get("activelogin-username:" + userKeySuffix);
			if (username.Length == 0)
			{
				log.LogInfo($"IsValidHash::username activelogin-username:{userKeySuffix} failed, return false");
				return false;
			}

			var email = userData.Get("activelogin-email:" + userKeySuffix);
			if (email.Length == 0)
			{
				log.LogInfo($"IsValidHash::email activelogin-email:{userKeySuffix} failed, return false");
				return false;
			}

			var jwt = userData.Get("activelogin-jwt:" + userKeySuffix);
			var hash = userData.Get("activelogin-hash:" + userKeySuffix);

			log.LogInfo($"IsValidHash::actualHash {hash}");

			// The input includes MachineGuid.Get() and the pid, so an entry moved under another
			// pid key produces a different input and fails verification.
			var hashKey = HashKey(utcTicks, username, email, jwt, processId);

			log.LogInfo("IsValidHash hashKey=(redacted for security, jwt is embedded)");

			if (!PBKDF2.Verify(hashKey, hash))
			{
				log.LogInfo($"IsValidHash::HashProcessEntry failed, return false");
				return false;
			}

			//V267hash is not mandatory
			return IsValidV267HashIfPresent(processId);
		}

		// V267 Hash bindings
		private bool IsValidV267HashIfPresent(int pid)
		{
			// Entries that have none of the process name, start ticks or second hash fields are
			// accepted as they are. Once any one of the three exists, all must be present and
			// valid, so deleting only the second hash still fails unless the other two are deleted
			// too.
			log.LogInfo($"IsValidV267HashIfPresent called for changes on {DateTime.Now}");
			var userKeySuffix = pid.ToString(CultureInfo.InvariantCulture);

			var processNameKey = "activelogin-processname:" + userKeySuffix;
			var processStartTicksKey = "activelogin-processstarttimeticks:" + userKeySuffix;
			var v267HashKey = "activelogin-v267hash:" + userKeySuffix;
			var hashKey = "activelogin-hash:" + userKeySuffix;

			// If not present, assume the authentication was done from an older client version.
			// Accept it for now. This version was present only from 2.6.7 on wards.
			var containsV267Hashes = userData.All().ContainsKey(processNameKey)
					 || userData.All().ContainsKey(processStartTicksKey)
					 || userData.All().ContainsKey(v267HashKey);

			if (!containsV267Hashes)
			{
				log.LogInfo($"IsValidV267HashIfPresent missing V267 keys, return true");
				return true;
			}

			// We have a V267Hash: verify it
			var v267ProcessName = userData.Get(processNameKey);
			if (string.IsNullOrEmpty(v267ProcessName))
			{
				log.LogInfo($"IsValidV267HashIfPresent::v267processName {processNameKey} failed, return false");
				return false;
			}

			var v267ProcessStartTicksString = userData.Get(processStartTicksKey);
			if (!long.TryParse(v267ProcessStartTicksString, out var v267ProcessStartTicks))
			{
				log.LogInfo($"IsValidV267HashIfPresent::long.TryParse {v267ProcessStartTicksString} failed, return false");
				return false;
			}

			var processEntryHash = userData.Get(hashKey);
			if (string.IsNullOrEmpty(processEntryHash))
			{
				log.LogInfo($"IsValidV267HashIfPresent::hashValue {hashKey} failed, return false");
				return false;
			}

			var v267Hash = userData.Get(v267HashKey);
			log.LogInfo($"IsValidV267HashIfPresent::actualV267Hash {v267Hash}");

			// The input embeds the first hash, so changing any field covered by the first hash
			// also breaks this one.
			var v267HashInput = HashV267Key(v267ProcessName, v267ProcessStartTicks, processEntryHash, pid);

			log.LogInfo($"IsValidV267HashIfPresent v267HashKey=(redacted for security, HashProcessEntry is embedded)");

			if (!PBKDF2.Verify(v267HashInput, v267Hash))
			{
				log.LogInfo($"IsValidV267HashIfPresent::HashProcessEntry failed, return false");
				return false;
			}

			return true;
		}

		/// <summary>
		/// Beyond the pid existing, compares the recorded process name and start ticks with the
		/// live process, so a pid reused by another program after the original exited is rejected.
		/// A missing name or unparseable start ticks skip that comparison. Any exception, such as
		/// GetProcessById finding no process or StartTime being unreadable, gives false.
		/// </summary>
		private bool IsProcessRunning(int processId)
		{
			try
			{
				var pidProcess = Process.GetProcessById(processId);

				if (pidProcess == null)
				{
					// No process with such id. Log out the user.
					return false;
				}
				//Check if the process name point to the same app
				var userKeySuffix = processId.ToString(CultureInfo.InvariantCulture);
				var pidProcessNameKey = "activelogin-processname:" + userKeySuffix;
				var pidProcessName = userData.Get(pidProcessNameKey);
				if (!string.IsNullOrEmpty(pidProcessName) && pidProcessName != pidProcess.ProcessName)
				{
					log.LogInfo($"IsProcessRunning: Process {processId} named {pidProcess?.ProcessName} does not match {pidProcessName}, returning false");
					return false;
				}

				//Check if the process start time matches the recorded one
				var processStartTimeTicksKey = "activelogin-processstarttimeticks:" + userKeySuffix;
				var processStartTicks = userData.Get(processStartTimeTicksKey);
				if (!string.IsNullOrEmpty(processStartTicks) && long.TryParse(processStartTicks, out var pidProcessStartTime))
				{
					if (pidProcessStartTime != pidProcess.StartTime.Ticks)
					{
						log.LogInfo($"IsProcessRunning: Process {processId} start {pidProcess?.StartTime.Ticks} does not match {pidProcessStartTime}, returning false");
						return false;
					}
				}

				return true;
			}
			catch
			{
				return false;
			}
		}

		private void RemoveOldSingleSignOnKey(int processId)
		{
			var userKeySuffix = processId.ToString(CultureInfo.InvariantCulture);
			userData.Remove("activelogin-username:" + userKeySuffix);
			userData.Remove("activelogin-email:" + userKeySuffix);
			userData.Remove("activelogin-jwt:" + userKeySuffix);
			userData.Remove("activelogin-utctimeticks:" + userKeySuffix);
			userData.Remove("activelogin-hash:" + userKeySuffix);
			userData.Remove("activelogin-processname:" + userKeySuffix);
			userData.Remove("activelogin-processstarttimeticks:" + userKeySuffix);
			userData.Remove("activelogin-v267hash:" + userKeySuffix);
			userData.Remove("activelogin-usealivenesstestmsg:" + userKeySuffix);
		}

		/// <summary>
		/// Strictly greater: with greatestAuthenticationUtcTimeTicks at 700, stored ticks of 700
		/// fail and 701 pass, so the entry this process wrote last, and any entry InheritLogin
		/// copied its ticks from, are never accepted by this process.
		/// </summary>
		private bool IsWithinAuthenticationTimeWindow(int processId)
		{
			var userKeySuffix = processId.ToString(CultureInfo.InvariantCulture);
			if (!Int64.TryParse(userData.Get("activelogin-utctimeticks:" + userKeySuffix), out var utcTicks)
				|| utcTicks <= greatestAuthenticationUtcTimeTicks)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Reads the three login fields and the aliveness flag; a missing or unparseable flag
		/// becomes false, which matches SaveLogin writing it only when enabled. Returns true only
		/// when username and email are non-empty; jwt may be empty.
		/// </summary>
		private bool GetSingleSignOnData(int processId, out string username, out string email, out string jwt, out bool alivenessTest)
		{
			var userKeySuffix = processId.ToString(CultureInfo.InvariantCulture);
			username = userData.Get("activelogin-username:" + userKeySuffix);
			email = userData.Get("activelogin-email:" + userKeySuffix);
			jwt = userData.Get("activelogin-jwt:" + userKeySuffix);

			var alivenessTestString = userData.Get("activelogin-usealivenesstestmsg:" + userKeySuffix);
			if (!bool.TryParse(alivenessTestString, out alivenessTest))
			{
				log.LogInfo("failed to parse alivenessTestString: " + alivenessTestString);
				alivenessTest = false;
			}

			return username.Length > 0 && email.Length > 0;
		}

		/// <summary>
		/// With prefix "activelogin-hash:" (17 characters), "activelogin-hash:4120" yields 4120. A
		/// key no longer than the prefix, or with a non-numeric suffix, returns false with pid 0.
		/// </summary>
		private bool ExtractPid(string userDataKey, string userDataKeyPrefix, out int pid)
		{
			pid = 0;
			if (userDataKey.Length <= userDataKeyPrefix.Length)
			{
				return false;
			}

			return Int32.TryParse(userDataKey.Substring(userDataKeyPrefix.Length), out pid);
		}

		/// <summary>
		/// Stores this process's login under its pid. The first hash must be computed after the
		/// fields it covers are known, and the second hash after the first, because the second hash
		/// embeds the first. Each call adds another ProcessExit handler for the same keys.
		/// </summary>
		public void SaveLogin(string username, string email, string jwt)
		{
			var userKeySuffix = ThisProcessId().ToString(CultureInfo.InvariantCulture);
			var utcTimeTicks = DateTime.Now.ToUniversalTime().Ticks;

			userData.Set("activelogin-username:" + userKeySuffix, username);
			userData.Set("activelogin-email:" + userKeySuffix, email);
			userData.Set("activelogin-jwt:" + userKeySuffix, jwt);
			userData.Set("activelogin-utctimeticks:" + userKeySuffix, utcTimeTicks.ToString(CultureInfo.InvariantCulture));
			// Raising the shared maximum makes this process ignore its own new entry and any older
			// entry in later checks.
			greatestAuthenticationUtcTimeTicks = Math.Max(greatestAuthenticationUtcTimeTicks, utcTimeTicks);

			var processEntryHash = HashProcessEntry(utcTimeTicks, username, email, jwt, ThisProcessId());
			userData.Set("activelogin-hash:" + userKeySuffix, processEntryHash);

			var processName = ThisProcessName();
			var processStartTimeTicks = ThisProcessStartTimeTicks();
			userData.Set("activelogin-processname:" + userKeySuffix, processName);
			userData.Set("activelogin-processstarttimeticks:" + userKeySuffix, processStartTimeTicks.ToString(CultureInfo.InvariantCulture));

			userData.Set("activelogin-v267hash:" + userKeySuffix, HashV267ProcessEntry(processName, processStartTimeTicks, processEntryHash, ThisProcessId()));

			// The flag is written only when enabled; readers treat its absence as false.
			if (Configure.UseAlivenessTestMessage)
			{
				userData.Set("activelogin-usealivenesstestmsg:" + userKeySuffix, Configure.UseAlivenessTestMessage.ToString(CultureInfo.InvariantCulture));
			}

			// Removes the entry when the process exits normally, so other processes stop finding
			// it through the store.
			AppDomain.CurrentDomain.ProcessExit += (o, e) =>
			{
				// Remove the authenticated Data
				userData.Remove("activelogin-username:" + userKeySuffix);
				userData.Remove("activelogin-email:" + userKeySuffix);
				userData.Remove("activelogin-jwt:" + userKeySuffix);
				userData.Remove("activelogin-utctimeticks:" + userKeySuffix);
				userData.Remove("activelogin-hash:" + userKeySuffix);
				userData.Remove("activelogin-processname:" + userKeySuffix);
				userData.Remove("activelogin-processstarttimeticks:" + userKeySuffix);
				userData.Remove("activelogin-v267hash:" + userKeySuffix);
				userData.Remove("activelogin-usealivenesstestmsg:" + userKeySuffix);
			};
		}

		/// <summary>
		/// Looks for the newest valid entry of a running process with the same username and email,
		/// and writes an entry for this process that reuses that timestamp instead of the current
		/// time. For example, matches at ticks 500 and 700 give a new entry at 700, and
		/// greatestAuthenticationUtcTimeTicks becomes at least 700. With no match nothing is
		/// written and no exit handler is added.
		/// </summary>
		public void InheritLogin(string username, string email, string jwt)
		{
			// Search overall settings for existing authentication with latest timestamp from the same username+email
			var userKeySuffix = "";
			Int64 inheritUtcTimeTicks = 0;
			foreach (var key in userData.All().Keys)
			{
				if (key.StartsWith("activelogin-hash:", StringComparison.InvariantCultureIgnoreCase)
					&& ExtractPid(key, "activelogin-hash:", out var pid)
					&& IsValidHash(pid) && IsProcessRunning(pid))
				{
					userKeySuffix = pid.ToString(CultureInfo.InvariantCulture);
					if (username == userData.Get("activelogin-username:" + userKeySuffix)
						&& email == userData.Get("activelogin-email:" + userKeySuffix)
						&& Int64.TryParse(userData.Get("activelogin-utctimeticks:" + userKeySuffix), out var utctimeticks))
					{
						inheritUtcTimeTicks = Math.Max(utctimeticks, inheritUtcTimeTicks);
					}
				}
			}

			// If we have found an authentication from the same username+email
			if (inheritUtcTimeTicks != 0)
			{
				// userKeySuffix was reused as a scratch value in the loop; it is reset to this pid
				// here, and the exit handler below captures this final value.
				userKeySuffix = Process.GetCurrentProcess().Id.ToString(CultureInfo.InvariantCulture);
				userData.Set("activelogin-username:" + userKeySuffix, username);
				userData.Set("activelogin-email:" + userKeySuffix, email);
				userData.Set("activelogin-jwt:" + userKeySuffix, jwt);
				userData.Set("activelogin-utctimeticks:" + userKeySuffix, inheritUtcTimeTicks.ToString(CultureInfo.InvariantCulture));

				greatestAuthenticationUtcTimeTicks = Math.Max(greatestAuthenticationUtcTimeTicks, inheritUtcTimeTicks);

				var processEntryHash = HashProcessEntry(inheritUtcTimeTicks, username, email, jwt, ThisProcessId());
				userData.Set("activelogin-hash:" + userKeySuffix, processEntryHash);

				var processName = ThisProcessName();
				var processStartTimeTicks = ThisProcessStartTimeTicks();
				userData.Set("activelogin-processname:" + userKeySuffix, processName);
				userData.Set("activelogin-processstarttimeticks:" + userKeySuffix, processStartTimeTicks.ToString(CultureInfo.InvariantCulture));

				userData.Set("activelogin-v267hash:" + userKeySuffix, HashV267ProcessEntry(processName, processStartTimeTicks, processEntryHash, ThisProcessId()));

				if (Configure.UseAlivenessTestMessage)
				{
					userData.Set("activelogin-usealivenesstestmsg:" + userKeySuffix, Configure.UseAlivenessTestMessage.ToString(CultureInfo.InvariantCulture));
				}

				AppDomain.CurrentDomain.ProcessExit += (o, e) =>
				{
					// Remove the authenticated data
					userData.Remove("activelogin-username:" + userKeySuffix);
					userData.Remove("activelogin-email:" + userKeySuffix);
					userData.Remove("activelogin-jwt:" + userKeySuffix);
					userData.Remove("activelogin-utctimeticks:" + userKeySuffix);
					userData.Remove("activelogin-hash:" + userKeySuffix);
					userData.Remove("activelogin-processname:" + userKeySuffix);
					userData.Remove("activelogin-processstarttimeticks:" + userKeySuffix);
					userData.Remove("activelogin-v267hash:" + userKeySuffix);
					userData.Remove("activelogin-usealivenesstestmsg:" + userKeySuffix);
				};
			}
		}

		#region Hashing
		/// <summary>
		/// Entity relationship set used to identify a SSO process and who wants SSO
		/// It doesn't contain the actual login data, just the process Id
		/// Each part of the relationship will alter the hash
		/// </summary>
		private static string HashKey(Int64 utcTicks, string username, string email, string jwt, int pid)
		{
			// Pipe-joined in a fixed order; hashing and verifying both build the input here, so
			// any change in order or fields invalidates every stored hash.
			return $"{utcTicks}|{MachineGuid.Get()}|{pid}|{username}|{email}|{jwt}";
		}

		/// <summary>
		/// Returns an empty string when the ticks are missing or unparseable, or when username,
		/// email or jwt is empty. EnvVar.Inherit then stores that empty value as the hash.
		/// </summary>
		internal static string HashProcessEntry(UserData userData, int pid)
		{
			var pidString = pid.ToString(CultureInfo.InvariantCulture);
			var utcTicksString = userData.Get("activelogin-utctimeticks:" + pidString);
			var username = userData.Get("activelogin-username:" + pidString);
			var email = userData.Get("activelogin-email:" + pidString);
			var jwt = userData.Get("activelogin-jwt:" + pidString);

			if (String.IsNullOrEmpty(utcTicksString) || !Int64.TryParse(utcTicksString, out var utcTicks)
				|| String.IsNullOrEmpty(username) || String.IsNullOrEmpty(email)
				|| String.IsNullOrEmpty(jwt))
			{
				log.LogInfo($"HashProcessEntry: missing keys, returning string.Empty");
				return string.Empty;
			}

			return HashProcessEntry(utcTicks, username, email, jwt, pid);
		}

		internal static string HashProcessEntry(Int64 utcTicks, string username, string email, string jwt, int pid)
		{
			return PBKDF2.HashValue(HashKey(utcTicks, username, email, jwt, pid));
		}

		/// <summary>
		/// Entity relationship set used to identify a SSO process and who wants SSO, 
		/// including all data from 2.6.6- and a check that the
		/// process Name stays the same (killing the other process is not
		/// enough to be able to impersonate
		/// </summary>
		private static string HashV267Key(string processName, Int64 processStartTimeTicks, string hashProcessEntry, int pid)
		{
			// Ties the process name and start time to the machine, the pid and the first hash, in
			// this fixed order.
			return $"{processName}|{MachineGuid.Get()}|{pid}|{processStartTimeTicks}|{hashProcessEntry}";
		}

		/// <summary>
		/// Returns an empty string when the name, start ticks or first hash is missing, or when the
		/// ticks are unparseable.
		/// </summary>
		internal static string HashV267ProcessEntry(UserData userData, int pid)
		{
			var pidString = pid.ToString(CultureInfo.InvariantCulture);
			var processName = userData.Get("activelogin-processname:" + pidString);
			var processStartTimeTicksString = userData.Get("activelogin-processstarttimeticks:" + pidString);
			var hashValue = userData.Get("activelogin-hash:" + pidString);

			if (String.IsNullOrEmpty(processName)
				|| String.IsNullOrEmpty(processStartTimeTicksString) || !Int64.TryParse(processStartTimeTicksString, out var processStartTimeTicks)
				|| String.IsNullOrEmpty(hashValue))
			{
				log.LogInfo($"HashV267ProcessEntry: missing keys, returning string.Empty");
				return string.Empty;
			}

			return HashV267ProcessEntry(processName, processStartTimeTicks, hashValue, pid);
		}

		internal static string HashV267ProcessEntry(string processName, Int64 processStartTimeTicks, string hashProcessEntry, int pid)
		{
			return PBKDF2.HashValue(HashV267Key(processName, processStartTimeTicks, hashProcessEntry, pid));
		}

		internal static int ThisProcessId()
		{
			return Process.GetCurrentProcess().Id;
		}

		internal static string ThisProcessName()
		{
			return Process.GetCurrentProcess()?.ProcessName ?? string.Empty;
		}

		internal static Int64 ThisProcessStartTimeTicks()
		{
			return Process.GetCurrentProcess().StartTime.Ticks;
		}

		#endregion Hashing

		/// <summary>
		/// Carries this process's fields to child processes through a process environment variable,
		/// which a child receives at launch. The value is Base64-encoded JSON of a string
		/// dictionary in which the pid suffix of each key is replaced by "*".
		/// </summary>
		private static class EnvVar
		{
			private const string SingleSignOnEnvironmentVariable = "CyvaVio.Authenticator.Desktop:SingleSignOn:Persisted";
			/// <summary>
			/// These two entries do not start with "activelogin-", so Inherit never copies them
			/// into the store.
			/// </summary>
			private const string hashKey = "sso.envvar-hash";
			private const string eolUtcTicksKey = "sso.envvar-eolUtcTicks";

			/// <summary>
			/// Read environment data (SSO data and any other key-values stored during this process) and inherit if required
			/// </summary>
			public static bool Inherit(UserData userData)
			{
				var envVarSingleSignOnPersisted = Environment.GetEnvironmentVariable(SingleSignOnEnvironmentVariable);

				// Make sure we only consume one set of environment variable persisted data and never against as a parent
				Environment.SetEnvironmentVariable(SingleSignOnEnvironmentVariable, string.Empty);

				if (string.IsNullOrEmpty(envVarSingleSignOnPersisted))
				{
					return false;
				}

				log.LogInfo("Checking inheritance on SSO environment variable (value redacted, it embeds the login data)");

				// Invalid Base64 or JSON throws here and ends up in the catch of
				// IsAlreadyAuthenticated.
				var serializedData = Deserialize(envVarSingleSignOnPersisted);

				// The hash is recomputed over every other entry plus the current user name and
				// machine id, so data created under another account or with altered entries is
				// refused.
				if (!serializedData.TryGetValue(hashKey, out var hash) || string.IsNullOrEmpty(hash)
					|| Hash(serializedData) != hash)
				{
					log.LogInfo("Unexpected data");
					return false;
				}

				if (!serializedData.TryGetValue(eolUtcTicksKey, out var serializedEndOfLife) ||
					!long.TryParse(serializedEndOfLife, out var eolUtcTicks))
				{
					log.LogInfo("No lifetime");
					return false;
				}

				var endOfLife = new DateTime(eolUtcTicks, DateTimeKind.Utc);
				// A child started after the end-of-life time set by Persist gets nothing.
				if (DateTime.UtcNow > endOfLife)
				{
					log.LogInfo($"Data past end of life {endOfLife}");
					return false;
				}

				var userKeySuffix = ThisProcessId().ToString(CultureInfo.InvariantCulture);

				// Inherit if not already there
				bool inherited = false;
				foreach (var kvp in serializedData)
				{
					if (kvp.Key.StartsWith("activelogin-") && kvp.Key.EndsWith(":*"))
					{
						// Removes the two characters ":*" and appends this pid, so
						// "activelogin-email:*" becomes "activelogin-email:4120".
						var userDataKey = kvp.Key.Substring(0, kvp.Key.Length - ":".Length - "*".Length) + ":" + userKeySuffix;
						// Both hashes are skipped because they bind the parent's pid and are
						// recomputed below. The start ticks are replaced with this process's own,
						// so IsProcessRunning and the second hash match this process.
						var value = kvp.Value;

						// Special case
						if (kvp.Key.StartsWith("activelogin-hash:")
							|| kvp.Key.StartsWith("activelogin-v267hash:"))
						{
							// Skipping, it will be re-calculated
							continue;
						}
						else if (kvp.Key.StartsWith("activelogin-processstarttimeticks:"))
						{
							// Replaced by this process's start time
							value = ThisProcessStartTimeTicks().ToString(CultureInfo.InvariantCulture);
						}

						log.LogInfo($"Inheriting '{userDataKey}' from environment");
						userData.Set(userDataKey, value);
						inherited = true;
					}
				}

				// Hashes are regenerated only after all fields are copied; the second hash depends
				// on the first being stored first.
				if (inherited)
				{
					// Finally regenerate/inherit the hashes
					userData.Set("activelogin-hash:" + userKeySuffix, HashProcessEntry(userData, ThisProcessId()));
					userData.Set("activelogin-v267hash:" + userKeySuffix, HashV267ProcessEntry(userData, ThisProcessId()));
				}

				return inherited;
			}

			/// <summary>
			/// Write all environment data -including SSO data and any other key-values which may have been stored during this process-
			/// for possible inheritance by child process
			/// </summary>
			public static void Persist(UserData userData, int durationMilliseconds)
			{
				// Collects only keys ending in ":" plus this pid, so "activelogin-jwt:4120" is
				// kept as "activelogin-jwt:*" and other processes' entries are left out.
				log.LogInfo($"Writing SSO data to environment for inheritance within {durationMilliseconds} milliseconds");
				var data = new Dictionary<string, string>();

				var userKeySuffix = ThisProcessId().ToString(CultureInfo.InvariantCulture);
				foreach (var kvp in userData.All())
				{
					if (kvp.Key.StartsWith("activelogin-") && kvp.Key.EndsWith(":" + userKeySuffix))
					{
						var userDataKey = kvp.Key.Substring(0, kvp.Key.Length - ":".Length - userKeySuffix.Length) + ":*";
						log.LogInfo("Capturing " + userDataKey);
						data.Add(userDataKey, kvp.Value);
					}
				}

				// With nothing to persist, no expiry or hash is added and Serialize yields an
				// empty string, which Inherit treats as no data.
				if (data.Count != 0)
				{
					// Milliseconds become 100-nanosecond ticks: 5000 ms adds 50,000,000 ticks.
					var eolUtcTicks = (DateTime.UtcNow.Ticks + (long)durationMilliseconds * 10000L).ToString(CultureInfo.InvariantCulture);
					data.Add(eolUtcTicksKey, eolUtcTicks);
					log.LogInfo("End of life is " + eolUtcTicks + " ticks");

					// Added last; Hash skips this key anyway, so the value Inherit recomputes
					// matches.
					data.Add(hashKey, Hash(data));
				}

				var value = Serialize(data);

				try
				{
					log.LogInfo("Setting environment variable (value redacted, it embeds the login data)");
					Environment.SetEnvironmentVariable(SingleSignOnEnvironmentVariable, value);
				}
				catch (Exception e)
				{
					// Clearing keeps a child from inheriting an older value left in the variable.
					log.LogError("Setting environment variable failed, clearing. Message=" + e.Message);
					// Prepare next child for failure by clearing the data
					try
					{
						Environment.SetEnvironmentVariable(SingleSignOnEnvironmentVariable, string.Empty);
					}
					catch (Exception e2)
					{
						log.LogError("Clearing environment variable failed. Message=" + e2.Message);
					}
				}
			}

			private static IDictionary<string, string> Deserialize(string envVarSingleSignOnPersisted)
			{
				if (string.IsNullOrEmpty(envVarSingleSignOnPersisted))
				{
					return new Dictionary<string, string>();
				}

				// Reverses Serialize: Base64 to UTF-8 JSON to a string dictionary.
				var serializedToJson = Encoding.UTF8.GetString(Convert.FromBase64String(envVarSingleSignOnPersisted));

				var serializer = new JavaScriptSerializer();
				return serializer.Deserialize<Dictionary<string, string>>(serializedToJson);
			}

			private static string Serialize(IDictionary<string, string> data)
			{
				if (data.Count == 0)
				{
					return string.Empty;
				}
				var serializer = new JavaScriptSerializer();
				var result = serializer.Serialize(data);
				return Convert.ToBase64String(Encoding.UTF8.GetBytes(result));
			}

			// The intent with the hash is to avoid simple copy attacks, and perhaps inadvertent tampering by automated cleaners
			// It is not intended to block bad intent by a single user on the machine
			private static string Hash(IDictionary<string, string> data)
			{
				// Input is a fixed string, the user name, the machine id, then each key and value
				// in key order without separators, so dictionary order does not change the result.
				// The digest is returned as 64 lowercase hex characters.
				var hashInput = Encoding.UTF8.GetBytes("SSO_ENVVAR_HASH_SALT_PLACEHOLDER").ToArray();
				hashInput = hashInput.Concat(Encoding.UTF8.GetBytes(Environment.UserName)).ToArray();
				hashInput = hashInput.Concat(Encoding.UTF8.GetBytes(MachineGuid.Get().ToString())).ToArray();

				foreach (var kv in data.OrderBy(kv => kv.Key))
				{
					if (kv.Key != hashKey)
					{
						hashInput = hashInput.Concat(Encoding.UTF8.GetBytes(kv.Key)).ToArray();
						hashInput = hashInput.Concat(Encoding.UTF8.GetBytes(kv.Value)).ToArray();
					}
				}

				var sha256 = System.Security.Cryptography.SHA256.Create();
				var sb = new StringBuilder();
				foreach (var b in sha256.ComputeHash(hashInput))
				{
					sb.Append(b.ToString("x2"));
				}
				return sb.ToString();
			}
		}
	}
}
