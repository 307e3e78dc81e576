/*
 * Models for service charge posting: each summary holds one client's charge figures and a bindable
 * list of detail items, and each detail links back to its summary. Both raise PropertyChanged, so
 * bound views can refresh when amounts change.
 */
namespace TelveTro.Practice.Core.Facade
{
    /// <summary>
    /// Members carrying DisplayName take part in display metadata; CalculatedAmount,
    /// PostedStaffKey, IsOverridden, ServiceChargeDetails and DataRow carry none.
    /// </summary>
    public interface IServiceChargeSummaryModel : System.ComponentModel.INotifyPropertyChanged
    {
        [System.ComponentModel.DisplayName()]
        bool Selected { get; set; }

        [System.ComponentModel.DisplayName()]
        string ClientId { get; }

        [System.ComponentModel.DisplayName()]
        string GalsaVelscription { get; }

        [System.ComponentModel.DisplayName()]
        string ClientOfficeId { get; }

        [System.ComponentModel.DisplayName()]
        string ClientPartnerStaffId { get; }

        [System.ComponentModel.DisplayName()]
        string ClientManagerStaffId { get; }

        [System.ComponentModel.DisplayName()]
        decimal PostedOpenAmount { get; }

        [System.ComponentModel.DisplayName()]
        decimal Amount { get; set; }

        decimal CalculatedAmount { get; }

        [System.ComponentModel.DisplayName()]
        string PostedStaffId { get; }

        int? PostedStaffKey { get; set; }

        bool IsOverridden { get; }

        System.ComponentModel.BindingList<IServiceChargeDetailModel> ServiceChargeDetails { get; }

        System.Data.DataRow DataRow { get; }

        /// <summary>
        /// Called when a child detail's amount changes, so the summary can react.
        /// </summary>
        void ChildAppliedAmountChanged();
    }

    public interface IServiceChargeDetailModel : System.ComponentModel.INotifyPropertyChanged
    {
        [System.ComponentModel.DisplayName()]
        string Reference { get; }

        [System.ComponentModel.DisplayName()]
        string Description { get; }

        [System.ComponentModel.DisplayName()]
        System.DateTime EntryDate { get; }

        [System.ComponentModel.DisplayName()]
        System.DateTime DueDate { get; }

        [System.ComponentModel.DisplayName()]
        decimal PostedOpenAmount { get; }

        int PastDueLedgerEntryKey { get; }

        [System.ComponentModel.DisplayName()]
        decimal Amount { get; set; }

        decimal ProposedAmount { get; set; }

        decimal CalculatedAmount { get; }

        bool IsAdjustment { get; }

        bool IsOverridden { get; }

        System.Data.DataRow LedgerEntryServiceChargeRow { get; }
        /// <summary>
        /// Parent gives each detail access to its summary, the reverse of ServiceChargeDetails.
        /// </summary>
        IServiceChargeSummaryModel Parent { get; }
        int EntryNumber { get; }
        decimal AmountCore { get; set; }

        /// <summary>
        /// Receives a ledger entry key to be recorded for this detail.
        /// </summary>
        void UpdateLedgerEntryKey(int ledgerEntryKey);
    }
}
