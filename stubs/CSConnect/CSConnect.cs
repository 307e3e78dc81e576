// Stand-in for the native update and licence layer that 038 (TelveTro.Common.CSConnectMui) wraps (outside code,
// not in this tree): written from this program's calls. The update and licence service can't be reached from
// these machines, so every call refuses: no licence is ever granted and no update is ever found or downloaded.
// The application information arrives as 038's IApplicationInformation, typed object here (038 builds on this).
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace TelveTro.Common.CSConnectMui
{
    /// <summary>The connection settings of the update service on this machine.</summary>
    public static class LocalCSConnect
    {
        /// <summary>The text shown where the connection method is named: there is none here.</summary>
        public const string NoConnectionMethod = "None (the update service cannot be reached)";

        public static string ProductName { get; private set; }
        public static string CSConnectName { get; private set; }

        public static void OverrideProductName(string productName) { ProductName = productName; }

        public static void SetCSConnectName(string name) { CSConnectName = name; }

        public static string GetCurrentConnectionMethod(object applicationInformation, string language)
        {
            return NoConnectionMethod;
        }

        /// <summary>There is no connection to set up: nothing is changed.</summary>
        public static void CommunicationSetupDialog(object applicationInformation, string firmId, string productName, string language)
        {
            Refuse("communication setup");
        }

        internal static void Refuse(string what)
        {
            Trace.TraceWarning("{0}: {1} refused, the update and licence service cannot be reached.", CSConnectName ?? "CS Connect", what);
        }
    }

    /// <summary>The call out to the update and licence service.</summary>
    public static class OutboundCSConnect
    {
        public static bool IsInitialized { get; private set; }

        public static void InitializeConnect(object applicationInformation, string language)
        {
            IsInitialized = true;
        }

        /// <summary>Refused: nothing is downloaded, so no update archive or licence reaches the updates folder.</summary>
        public static void Call(object applicationInformation, string firmId, bool updates, bool licenses, List<string> productCodeVersions,
            string currentPaidVersion, bool suppressPinDialog, string language)
        {
            LocalCSConnect.Refuse(licenses ? "licence and update download" : "update download");
        }
    }

    /// <summary>Retrieval of a firm's first licences.</summary>
    public static class InitialLicenseRetrieval
    {
        /// <summary>Refused: no firm can be looked up, so false (the caller stops).</summary>
        public static bool ChooseFirmForInitialLicenses(object applicationInformation, string firmId, string firmZip,
            StringBuilder firmData, StringBuilder zipData, string language)
        {
            LocalCSConnect.Refuse("firm look-up");
            return false;
        }

        /// <summary>Refused: no licence is granted, so false and nothing is written.</summary>
        public static bool GetInitialLicenses(object applicationInformation, string firmId, string firmZip, string firmData,
            string zipData, List<string> productCodeVersions, string language)
        {
            LocalCSConnect.Refuse("initial licence download");
            return false;
        }
    }
}

namespace TelveTro.Common.CSConnectMui.CommonCSConnect
{
    /// <summary>The numbers that name each calling product to the service (distinct values).</summary>
    public static class Worlds
    {
        public static int GetPracticeCSWorld() { return 1; }
        public static int GetFinancialAnalysisCSWorld() { return 2; }
        public static int GetToolboxCSWorld() { return 3; }
        public static int GetAccountingCSWorld() { return 4; }
    }
}
