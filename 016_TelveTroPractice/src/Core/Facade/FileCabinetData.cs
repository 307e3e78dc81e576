/*
 * Wraps the FileCabinet COM server. The constructor checks the license once and keeps one shared
 * server object. The instance members use that object to find saved documents, pair data-path
 * aliases with paths and check the server version. When read access is off, they return null, an
 * empty sequence or a message instead. The static members and LaunchFileCabinet create their own
 * server objects to add client folders, open a document or read the default data path. COM-type
 * failures are logged and swallowed or turned into messages, and any other exception is rethrown.
 */
namespace TelveTro.Practice.Core.Facade {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Xml;
    using System.Xml.Linq;

    using TelveTro.Common;
	using TelveTro.Common.License;
	using TelveTro.Common.Log;
	using TelveTro.PracticeSchema.Settings;

    using Galsatix;

    using JetBrains.Annotations;

    public sealed class FileCabinetData {
        /// <summary>
        /// Gate checked first by every member that uses _fileCabinet. It is false when the license
        /// denies read access or when setup hit a COM-type failure.
        /// </summary>
        private readonly bool _readAccessAvailable;
        /// <summary>
        /// Shared server object, created only when the license grants read access, so it is null
        /// whenever that is not granted.
        /// </summary>
        private readonly ServerApplicationClass _fileCabinet;

        public FileCabinetData() {
            try {
                _readAccessAvailable = TelveTro.Common.License.FileCabinet.ReadAccessAvailable;
                _fileCabinet = _readAccessAvailable ? new ServerApplicationClass() : null;
            }
            catch (Exception ex) {
                // A COM-type failure while reading the license or creating the server leaves the
                // flag false. The instance members then return their empty results instead of
                // touching a missing object.
                if (IsComException(ex)) {
                    _readAccessAvailable = false;
                    Logger.Warning(ex);
                }
                else {
                    throw;
                }
            }
        }

        /// <returns> The path to the document, or null if it could not be found. </returns>
        [CanBeNull]
        public string DocumentExists([NotNull] string dataLocationPath, [NotNull] string clientId, [NotNull] string anyId) {
            // The document is found by three steps: point the server at the data location, open
            // the client, then take the first path saved under anyId.
            if (!_readAccessAvailable) {
                return null;
            }

            _fileCabinet.setTemporaryDataDirectory(dataLocationPath);
            OLEClientClass OLEClient = new OLEClientClass();
            // The client counts as opened only when open returns 1; any other value means no
            // document can be reported.
            if (OLEClient.open(clientId) != 1) {
                return null;
            }

            object documentPtr = OLEClient.savedIDs(anyId);
            // savedIDs is expected to return an array of paths. A non-array, an empty array or a
            // non-string first element all give null.
            var documentPaths = documentPtr as object[];
            if (documentPaths != null && documentPaths.Length != 0) {
                return documentPaths[0] as string;
            }

            return null;
        }

        [NotNull]
        public IEnumerable<Tuple<string, string>> AliasesAndPaths {
            get {
                if (!_readAccessAvailable) {
                    return Enumerable.Empty<Tuple<string, string>>();
                }
                // The server returns aliases and paths as two tab-separated strings whose entries
                // line up by position.
                string aliases = _fileCabinet.getDatapathDescList();
                string paths = _fileCabinet.getDatapathList();
                if (string.IsNullOrEmpty(aliases) || string.IsNullOrEmpty(paths)) {
                    return Enumerable.Empty<Tuple<string, string>>();
                }

                // Remove the trailing tab if it exists
                if (aliases.EndsWith("\t", StringComparison.OrdinalIgnoreCase)) {
                    // Without this trim, Split would add an empty last entry. For example,
                    // "A\tB\t" becomes "A\tB" and splits to two aliases, not three.
                    aliases = aliases.Substring(0, aliases.Length - 1);
                }

                // Remove the trailing tab if it exists
                if (paths.EndsWith("\t", StringComparison.OrdinalIgnoreCase)) {
                    paths = paths.Substring(0, paths.Length - 1);
                }

                List<string> aliasList = aliases.Split('\t').ToList();
                List<string> pathList = paths.Split('\t').ToList();

                // Checking the counts here returns an empty result with a warning; the pairing
                // enumerator below would otherwise throw ArgumentException for unequal lengths.
                if (pathList.Count != aliasList.Count) {
                    Logger.Warning("Count not map FileCabinet aliases to FileCabinet data paths.");
                    return Enumerable.Empty<Tuple<string, string>>();
                }

                // Yields (alias, path) tuples in server order.
                return new MultipleEnumerableEnumerator<string, string>(aliasList, pathList);
            }
        }

        [CanBeNull]
        public string GetDataPathAlias([NotNull] string dataPath) {
            if (!_readAccessAvailable) {
                return null;
            }

            // Reads the lists from the server again on each call and matches the path ignoring
            // case. It returns the alias of the first match, or null when none matches.
            return AliasesAndPaths.Where(aliasAndPath => dataPath.Equals(aliasAndPath.Item2, StringComparison.OrdinalIgnoreCase)).Select(aliasAndPath => aliasAndPath.Item1).FirstOrDefault();
        }



        /// <summary>
        /// Returns an empty string when links can be used, otherwise the reason as a user-facing
        /// message.
        /// </summary>
        [NotNull]
        public string CanUseLinksFeature() {
            if (!_readAccessAvailable) {
                return StringFormatter.Format(FacadeStrings.FileCabinetData_AccessDeniedError, BrandManager.GetString("FileCabinet_CS", Formatter.CurrentUICulture));
            }

            string message = string.Empty;
            // The server version must be at least 9.1. A server reporting 9.0 gets the
            // incompatible-version message, while 9.1 or higher passes.
            Version minimumVersionRequired = new Version(9, 1);
            bool isCompatibleVersion;
            try {
                isCompatibleVersion = GetVersion() >= minimumVersionRequired;
            }
            catch (InvalidOperationException e) {
                // GetVersion turns COM-type failures into this exception, so its message is
                // already fit to show the user.
                return e.Message;
            }

            if (!isCompatibleVersion) {
                message = StringFormatter.Format(FacadeStrings.FileCabinetData_IncompatibleFileCabinetVersionError,
                                                         BrandManager.GetString("FileCabinet_CS", Formatter.CurrentUICulture), minimumVersionRequired.ToString());
            }

            return message;
        }

        /// <summary>
        /// Called only after CanUseLinksFeature has confirmed read access, so _fileCabinet is set
        /// here.
        /// </summary>
        private Version GetVersion() {
            int versionInt;
            try {
                versionInt = _fileCabinet.version();
            }
            catch (Exception exception) {
                if (IsComException(exception)) {
                    Logger.Warning(exception);
                    throw new InvalidOperationException(StringFormatter.Format(
                                FacadeStrings.FileCabinetData_FileCabinetComExceptionMessage,
                                BrandManager.GetString("FileCabinet_CS", Formatter.CurrentUICulture)));
                }

                throw;
            }

            // break the return value into major and minor version numbers
            int maj = (versionInt >> 16) & 0xFFFF;
            // The major version sits in the upper 16 bits and the minor in the lower 16. For
            // example, 589825 is (9 << 16) | 1, which gives 9.1.
            int min = versionInt & 0xFFFF;
            return new Version(maj, min);
        }

        /// <summary>
        /// The exception types treated as failures of the external server or its interop layer.
        /// Callers log and absorb these and rethrow everything else.
        /// </summary>
        public static bool IsComException([NotNull] Exception ex) {
            return ex is AccessViolationException || ex is COMException || ex is FileNotFoundException || ex is SEHException || ex is TargetInvocationException || ex is TypeInitializationException || ex is UnauthorizedAccessException || ex is Win32Exception;
        }

        /// <summary>
        /// Failures of the late-bound InvokeMember call, such as the method being absent on the
        /// server object.
        /// </summary>
        public static bool HandleReflectionException([NotNull] Exception ex) {
            return ex is MissingMethodException || ex is TargetException || ex is AmbiguousMatchException;
        }

        public Tuple<bool, string> LaunchFileCabinet([NotNull] string dataLocationPath, [NotNull] string itemId) {
            // Access and version are checked first, and any non-empty message is returned with
            // false.
            string message = CanUseLinksFeature();
            if (!string.IsNullOrEmpty(message)) {
                return Tuple.Create(false, message);
            }

            try {
                // Uses a new server object, not the shared one, and points it at the given data
                // location.
                ServerApplicationClass fileCabinet = new ServerApplicationClass();
                fileCabinet.setTemporaryDataDirectory(dataLocationPath);
                // viewClientData is called late-bound through reflection, so a missing or
                // mismatched member fails at run time and is handled below.
                fileCabinet.GetType().InvokeMember("viewClientData", BindingFlags.InvokeMethod, null, fileCabinet, new object[] { itemId }, CultureInfo.InvariantCulture);
            }
            catch (Exception ex) {
                if (IsComException(ex) || HandleReflectionException(ex)) {
                    Logger.Warning(ex);
                    return Tuple.Create(false, StringFormatter.Format(FacadeStrings.FileCabinetData_FailedOpeningFileCabinetDocumentError,
                                                                               BrandManager.GetString("FileCabinet_CS", Formatter.CurrentUICulture)));
                }

                throw;
            }

            return Tuple.Create(true, string.Empty);
        }

        /// <summary>
        /// Each step that returns 0 is logged and the next step still runs. A null dataLocationPath
        /// skips setting the temporary directory but is still passed to the later calls.
        /// </summary>
        public static void CreateFolder([CanBeNull] string dataLocationPath, [NotNull] string clientId, [NotNull] string galsaVelscription, [CanBeNull] string clientTin, [CanBeNull] string clientEmailAddress) {
            try {
                ServerApplicationClass fileCabinet = new ServerApplicationClass();
                if (dataLocationPath != null && fileCabinet.setTemporaryDataDirectory(dataLocationPath) == 0) {
                    Logger.Warning("FileCabinet setTemporaryDataDirectory failed.");
                }

                // Short-circuiting means addClient runs only when hasClientData returns 0, so an
                // existing client is not added again.
                if (fileCabinet.hasClientData(clientId) == 0 && fileCabinet.addClient(clientId, galsaVelscription) == 0) {
                    Logger.Warning("FileCabinet addClient failed.");
                }

                if (!string.IsNullOrEmpty(clientTin) && fileCabinet.setClientTIN(clientId, clientTin, dataLocationPath) == 0) {
                    Logger.Warning("FileCabinet setClientTIN failed.");
                }

                if (!string.IsNullOrEmpty(clientEmailAddress) && fileCabinet.setClientEmail(clientId, clientEmailAddress, dataLocationPath) == 0) {
                    Logger.Warning("FileCabinet setClientEmail failed.");
                }

                if (fileCabinet.addClientApp(clientId, galsaVelscription, ProductIdentifier, FirmSettings.Instance.YearEndDate, dataLocationPath) == 0) {
                    Logger.Warning("FileCabinet addClientApp failed.");
                }
            }
            catch (Exception ex) {
                if (IsComException(ex)) {
                    Logger.Warning(ex);
                }
                else {
                    throw;
                }
            }
        }

        public static string ProductIdentifier {
            get {
                // Maps the brand id to the product name passed to addClientApp; any unlisted brand
                // gets the default.
                switch (BrandManager.BrandId) {
                    case "DT":
                        return "DTP";
                    case "DPM":
                        return "DPM";
                    default:
                        return "Practice CS";
                }
            }
        }

        [CanBeNull]
        public static string GetDataPath([CanBeNull] string xml) {
            if (string.IsNullOrEmpty(xml)) {
                return null;
            }

            try {
                // XDocument.Elements() yields only the root element, so the root's local name must
                // be DataLocation, and its Path attribute is returned.
                return XDocument.Parse(xml).Elements().Where(element => element.Name.LocalName == "DataLocation").Select(element => element.Attribute("Path").Value).First();
            }
            catch (XmlException) {
                //// It probably was not valid XML
                return null;
            }
        }

        [CanBeNull]
        public static string TryGetDefaultDataPath() {
            try {
                var fileCabinet = new ServerApplicationClass();
                return fileCabinet.getDataDirectory();
            }
            catch (Exception exception) {
                if (IsComException(exception)) {
                    Logger.Warning(exception);
                }
                else {
                    throw;
                }
            }

            // Reached only after a COM-type failure has been logged.
            return null;
        }
    }
}
