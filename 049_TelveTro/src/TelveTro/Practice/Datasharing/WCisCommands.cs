/*
 * Creates and initializes a COM-side datasharing commands object once, in the constructor, and
 * forwards client rename, delete, encryption and help-repair calls to it. Creation goes through a
 * registered ProgID, then `init` against `DatasharingApplication.Instance`; any failed step logs a
 * warning and leaves the field null. Callers should test `IsInitialized` first, because every
 * forwarding method dereferences the field without a null check.
 */
using System;
using TelveTro.Common.Datasharing;
using TelveTro.Common.Log;
using JetBrains.Annotations;
using wcis;

namespace TelveTro.Practice.Datasharing
{
    internal class WCisCommands : IWcisCommands
    {
        public WCisCommands()
        {
            try
            {
                // If `HandleException` returns true the exception is swallowed and
                // `_commandsInstance` stays null; if it returns false the filter does not match
                // and the exception leaves the constructor.
                _commandsInstance = CreateAndInitCommands();
            }
            catch (Exception e) when (Utilities.HandleException(e))
            {
            }
        }

        public void LaunchDebugDlg()
        {
            _commandsInstance.launchDebugDlg(string.Empty, NumericConstants.NoFiscalYearEnd);
        }

        public void HelpRepairDeleteTinList()
        {
            _commandsInstance.helpRepairDeleteTINList();
        }

        public bool IsInitialized => _commandsInstance != null;

        public void DeleteClient(string clientID, DateTime? fiscalYearEnd)
        {
            // A null fiscal year end is replaced by `NoFiscalYearEnd`, because the COM signature
            // takes a non-nullable `DateTime`.
            _commandsInstance.deleteClient(clientID, fiscalYearEnd ?? NumericConstants.NoFiscalYearEnd);
        }

        public bool EncryptionBegin()
        {
            // Any nonzero COM result, -1 or 1, becomes true; only 0 gives false.
            return _commandsInstance.encryptionBegin() != 0;
        }

        public void EncryptionConvertClient(string clientID, DateTime? fiscalYearEnd)
        {
            _commandsInstance.encryptionConvertClient(clientID, fiscalYearEnd ?? NumericConstants.NoFiscalYearEnd);
        }

        public void EncryptionEnd()
        {
            _commandsInstance.encryptionEnd();
        }

        public void RenameClient(string oldClientID, string newClientID, DateTime? fiscalYearEnd)
        {
            _commandsInstance.renameClient(oldClientID, newClientID, fiscalYearEnd ?? NumericConstants.NoFiscalYearEnd);
        }

        [CanBeNull]
        private static ICISCommands CreateAndInitCommands()
        {
            var commandsInstance = CreateOleCommands();
            if (commandsInstance == null)
            {
                Logger.Warning($"Could not create {nameof(ICISCommands)} object.");
                return null;
            }

            // Checked after the COM object is created, so a missing application still costs one
            // COM activation.
            if (DatasharingApplication.Instance == null)
            {
                Logger.Warning("Could not create DataSharing.Application.");
                return null;
            }

            // The COM side reports success as -1; 0, 1 or any other value is treated as failure
            // and the instance is discarded.
            if (commandsInstance.init(DatasharingApplication.Instance) != -1)
            {
                Logger.Warning("Could not .init commands object.");
                return null;
            }

            return commandsInstance;
        }

        [CanBeNull]
        private static ICISCommands CreateOleCommands()
        {
            const string progId = "CSDataShare_Version8_PRACTICE_CS.OleCommands";
            // Returns null when the ProgID is not registered on this machine (Mono, which has no COM
            // activation, refuses every ProgID instead), so a missing COM install is logged rather than thrown.
            Type type;
            try { type = Type.GetTypeFromProgID(progId); }
            catch (NotImplementedException) { type = null; }
            if (type is null)
            {
                Logger.Warning($"Could not find Type information for: {progId}");
                return null;
            }

            var newInstance = Activator.CreateInstance(type);
            if (newInstance is null)
            {
                Logger.Warning($"Could not CreateInstance on Type: {progId}");
                return null;
            }

            // The pattern match both tests and casts, so an object that does not implement
            // `ICISCommands` gives null rather than throwing.
            if (!(newInstance is ICISCommands commands))
            {
                Logger.Warning($"Could not cast to {nameof(ICISCommands)}");
                return null;
            }

            return commands;
        }

        private readonly ICISCommands _commandsInstance;
    }
}
