/*
 * Declares maintenance commands on clients keyed by ID and an optional fiscal year end, plus
 * encryption begin, per-client convert and end calls.
 */
namespace TelveTro.Common.Datasharing
{
    using System;

    public interface IWcisCommands
    {
        bool IsInitialized { get; }
        void LaunchDebugDlg();
        void HelpRepairDeleteTinList();
        void DeleteClient(string clientID, DateTime? fiscalYearEnd);
        void RenameClient(string oldClientID, string newClientID, DateTime? fiscalYearEnd);
        bool EncryptionBegin();
        void EncryptionConvertClient(string clientId, DateTime? fiscalYearEnd);
        void EncryptionEnd();
    }
}
