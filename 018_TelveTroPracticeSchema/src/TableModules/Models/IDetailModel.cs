/*
 * Contract for one detail line of a ledger entry application. It links to an optional
 * LedgerEntryApplicationModel parent and exposes amounts: original, balance, applied, collected,
 * and a proposed collection with its rounded value and rounding error. It also carries a sign and
 * descriptive ids for staff, client, activity and templates.
 */
using System;
using TelveTro.PracticeSchema.Enumerations;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.TableModules.Models {
    public interface IDetailModel {
        string ComponentColumnName { get; }
        /// <summary>
        /// Parent is marked CanBeNull, so callers must allow for a detail with no parent.
        /// </summary>
        [CanBeNull]
        LedgerEntryApplicationModel Parent { get; set; }

        int UniqueKey { get; }

        decimal AppliedAmount { get; set; }

        decimal OriginalAmount { get; }

        decimal Balance { get; }

        decimal Sign { get; }

        string InvoiceComponent { get; }

        decimal Collected { get; }

        string StaffId { get; }

        string ClientId { get; }

        string ActivityId { get; }

        string EngagementTemplateId { get; }

        DateTime EntryDate { get; }

        string ProjectTemplateId { get; }

        string EntryType { get; }

        string ActivityMethod { get;  }

        string TaxingAuthorityDescription { get; }

        decimal ProposedCollection { get; set; }

        decimal ProposedCollectionRoundingError { get; }

        decimal ProposedCollectionRounded { get; }

        bool TrySetProposedCollection( decimal value );

        TaxingAuthorityType TaxingAuthorityType { get; }

        bool AppliedAmountIsReadOnly { get; }

        void SafeAppliedAmountReset();
    }
}
