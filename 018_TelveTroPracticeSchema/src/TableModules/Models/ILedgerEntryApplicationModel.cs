/*
 * One ledger entry an amount is applied to, with its balance, date, number and auto-apply sort
 * order.
 */
using System;

namespace TelveTro.PracticeSchema.TableModules.Models {
    public interface ILedgerEntryApplicationModel {
        decimal AppliedAmount { get; set; }
        int AutoApplySort { get; }
        decimal Balance { get; }
        DateTime EntryDate { get; }
        int EntryNumber { get; }
    }
}
