/*
 * Declares per-client operations grouped into help-repair and full-update sets of init,
 * add-section and commit calls, with sections passed as untyped object.
 */
namespace TelveTro.Common.Datasharing
{
    using System;

    public interface IWcisClient
    {
        bool CreateNewClient();
        bool Init(string clientID, string clientName, DateTime? fiscalYearEnd);
        void HelpRepairInit();
        void FullUpdateInit();
        void HelpRepairCommit();
        bool FullUpdateCommit();
        void HelpRepairAddSection(object section);
        void FullUpdateAddSection(object section);
        void DataChanged(object section);
        void RemoveAll();
    }
}
