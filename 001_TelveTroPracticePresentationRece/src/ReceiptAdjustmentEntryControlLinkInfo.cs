/*
 * Carries the settings a receipt adjustment entry control opens with: staff key, control date,
 * selected tab and ledger entry key. The constructor reads the current authorization token. If the
 * user holds the self-entry privilege, it takes their staff key and presets the control date from
 * a user preference. Otherwise the staff key is -1 and no date is preset. Callers set the
 * remaining values afterward through properties.
 */
using System;
using TelveTro.Common.Security;
using TelveTro.Practice.Core.Facade;
using TelveTro.PracticeSchema;
using TelveTro.PracticeSchema.Enumerations;
using TelveTro.PracticeSchema.Settings;

namespace TelveTro.Practice.Presentation.ReceiptEntry
{
    public class ReceiptAdjustmentEntryControlLinkInfo
    {
        private int _staffKey;
        private DateTime? _controlDate;
        private int _selectedTabIndex;
        private int _ledgerEntryKey;

        public ReceiptAdjustmentEntryControlLinkInfo()
        {
            AuthorizationToken token = ServiceManager.TryGetCurrentAuthorization;
            if(token != null && token.Privileges.HasRole(Privileges.CSP_Data_TEEntry_EnterTE_ForSelf))
            {
                _staffKey = token.StaffKey;
            }
            else
            {
                // -1 means no staff key, and it also skips the date preset below.
                _staffKey = -1;
            }

            if(_staffKey != -1)
            {
                UserPreferenceDefaultSheetDate? value = UserPreferences.Instance.ReceiptEntryUserPreferenceDefaultSheetDate;
                // Any other preference value, including null, leaves ControlDate null.
                switch(value)
                {
                    case UserPreferenceDefaultSheetDate.MostRecent:
                        ControlDate = ReceiptEntryFacade.GetMostRecentControlDate();
                        break;
                    case UserPreferenceDefaultSheetDate.Today:
                        ControlDate = DateTime.Today;
                        break;
                }
            }
        }

        public int StaffKey
        {
            get { return _staffKey; }
        }

        public DateTime? ControlDate
        {
            get { return _controlDate; }
            set { _controlDate = value; }
        }

        public int LedgerEntryKey
        {
            get { return _ledgerEntryKey; }
            set { _ledgerEntryKey = value; }
        }

        public int SelectedTabIndex
        {
            get { return _selectedTabIndex; }
            set { _selectedTabIndex = value; }
        }
    }
}
