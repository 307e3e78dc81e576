/*
 * Splits an applied amount over a set of detail lines and separately fills applied amounts on
 * ledger entries. The public Distribute first divides the amount between tax and non-tax details
 * in proportion to their balances and rounds each share to cents. It then hands each share to the
 * private overload, which spreads it over that group's details and adjusts them a cent at a time
 * until the rounded total matches. Last, every detail in the input list, read-only ones included,
 * gets AppliedAmount set from its ProposedCollectionRounded. AutoApply works on its own: it
 * applies an amount to ledger entries, credits first and then debits, in date order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TelveTro.Common;
using TelveTro.Common.Log;
using JetBrains.Annotations;

namespace TelveTro.PracticeSchema.TableModules.Models
{
    public static class AppliedAmountDistributor
    {
        public static void Distribute(decimal appliedAmount, IList<IDetailModel> details, IFormatProvider formatProvider)
        {
            var nonTaxDetails = new List<IDetailModel>(details.Count);
            var taxDetails = new List<IDetailModel>(details.Count);
            decimal nonTaxSumOfUncollected = 0.00M;
            decimal taxSumOfUncollected = 0.00M;
            foreach (IDetailModel model in details)
            {
                // Read-only details join neither group, and their balances don't count toward
                // either share.
                if (model.AppliedAmountIsReadOnly)
                {
                    continue;
                }
                if (model is DetailTaxModel)
                {
                    taxDetails.Add(model);
                    taxSumOfUncollected += model.Balance;
                }
                else
                {
                    nonTaxDetails.Add(model);
                    nonTaxSumOfUncollected += model.Balance;
                }
            }

            decimal total = nonTaxSumOfUncollected + taxSumOfUncollected;

            // With no open balance the proportions below would divide by zero, so the method logs
            // and returns without touching any detail.
            if (total == 0.00M)
            {
                // This is just bad, and should only occur if there's a bug in our logic.                                                                          
                Logger.Error("COLLECTION DISTRIBUTION: A receipt is applied to an invoice that should not be able to have anything applied to it (there are no open billing decision records).");
                return;
            }

            // For both tax and non-tax, calculate the percentage of the total amount, and add or subtract that percentage of the entry.
            decimal amountToDistributeToNonTax = (nonTaxSumOfUncollected / total) * appliedAmount;
            // Example: non-tax balance 100, tax balance 50, applied 10 gives shares 6.666… and
            // 3.333….
            decimal amountToDistributeToTax = (taxSumOfUncollected / total) * appliedAmount;
            // Continuing the example, the shares round to 6.67 and 3.33, which already sum to
            // 10.00.
            decimal amountToDistributeToNonTaxRounded = Math.Round(amountToDistributeToNonTax, 2, MidpointRounding.AwayFromZero);
            decimal amountToDistributeToTaxRounded = Math.Round(amountToDistributeToTax, 2, MidpointRounding.AwayFromZero);
            decimal amountToDistributeToNonTaxError = amountToDistributeToNonTax - amountToDistributeToNonTaxRounded;
            // The raw rounding error is at most half a cent. It only rounds to a whole cent when
            // it is exactly half a cent: 1.005 rounds to 1.01, its error of -0.005 rounds to
            // -0.01, and the share falls back to 1.00.
            decimal amountToDistributeToNonTaxErrorRounded = Math.Round(amountToDistributeToNonTaxError, 2, MidpointRounding.AwayFromZero);
            amountToDistributeToNonTaxRounded += amountToDistributeToNonTaxErrorRounded;
            decimal amountToDistributeToTaxError = amountToDistributeToTax - amountToDistributeToTaxRounded;
            decimal amountToDistributeToTaxErrorRounded = Math.Round(amountToDistributeToTaxError, 2, MidpointRounding.AwayFromZero);
            amountToDistributeToTaxRounded += amountToDistributeToTaxErrorRounded;
            // Whatever is still missing from the applied amount goes to one side. Example: applied
            // 0.01 over equal balances gives 0.005 per side, each ends at 0.00 after the
            // correction above, and 0.01 is left over.
            decimal roundingError = appliedAmount - (amountToDistributeToNonTaxRounded + amountToDistributeToTaxRounded);
            if (roundingError != 0.00M)
            {
                amountToDistributeToNonTaxError += amountToDistributeToNonTaxErrorRounded;
                amountToDistributeToTaxError += amountToDistributeToTaxErrorRounded;
                // On equal errors the leftover goes to non-tax. In the 0.01 example both errors
                // are -0.015, so non-tax gets 0.01.
                if (amountToDistributeToNonTaxError == amountToDistributeToTaxError)
                {
                    amountToDistributeToNonTaxRounded += roundingError;
                }
                else if (roundingError > 0.00M)
                {
                    if (amountToDistributeToNonTaxError > amountToDistributeToTaxError)
                    {
                        amountToDistributeToNonTaxRounded += roundingError;
                    }
                    else
                    {
                        amountToDistributeToTaxRounded += roundingError;
                    }
                }
                else
                {
                    if (amountToDistributeToNonTaxError < amountToDistributeToTaxError)
                    {
                        amountToDistributeToNonTaxRounded += roundingError;
                    }
                    else
                    {
                        amountToDistributeToTaxRounded += roundingError;
                    }
                }
            }
            // Each group gets only its own rounded share and its own balance total, so an empty or
            // zero-balance group receives zero.
            Distribute(nonTaxSumOfUncollected, amountToDistributeToNonTaxRounded, nonTaxDetails, formatProvider);
            Distribute(taxSumOfUncollected, amountToDistributeToTaxRounded, taxDetails, formatProvider);

            // Now apply amounts to the applied amounts
            foreach (IDetailModel detail in details)
            {
                detail.AppliedAmount = detail.ProposedCollectionRounded;
            }
        }

        /// <summary>
        /// Gives each detail a proposed collection of its OriginalAmount minus Collected, divided
        /// by sumOfUncollected and multiplied by appliedAmount. If the rounded proposals don't add
        /// up to appliedAmount, it moves them one cent at a time.
        /// </summary>
        private static void Distribute(decimal sumOfUncollected, decimal appliedAmount, IList<IDetailModel> details, IFormatProvider formatProvider)
        {
            decimal remainingToApply = 0.00M;
            foreach (IDetailModel model in details)
            {
                decimal amountUncollected = model.OriginalAmount - model.Collected;
                // A zero balance sum proposes nothing to every detail.
                decimal amountToCollect = sumOfUncollected == 0.00M ? 0.00M : ((amountUncollected / sumOfUncollected) * appliedAmount);
                // When the detail refuses the proportional value and that value has the same sign
                // as the detail's uncollected amount, the proposal falls back to the full
                // uncollected amount. Otherwise the proposal is left as it was.
                if (!model.TrySetProposedCollection(amountToCollect))
                {
                    int actualCollectionSign = Math.Sign(amountToCollect);
                    var remainingUncollectedSign = Math.Sign(amountUncollected);
                    if (actualCollectionSign == remainingUncollectedSign)
                    {
                        model.ProposedCollection = amountUncollected;
                    }
                }
                remainingToApply += model.ProposedCollectionRounded;
            }

            if (remainingToApply != appliedAmount)
            {
                decimal roundingAdjustment;
                IEnumerable<IDetailModel> appliedEnumerable;
                // On overshoot, cents come off details with the lowest rounding error first. On
                // shortfall, cents go to the highest first. Ties go to the larger UniqueKey.
                if (remainingToApply > appliedAmount)
                {
                    roundingAdjustment = -0.01M;
                    appliedEnumerable = details.OrderBy(dm => dm.ProposedCollectionRoundingError)
                                               .ThenByDescending(dm => dm.UniqueKey);
                }
                else
                {
                    roundingAdjustment = 0.01M;
                    appliedEnumerable = details.OrderByDescending(dm => dm.ProposedCollectionRoundingError)
                                               .ThenByDescending(dm => dm.UniqueKey);
                }
                // Not perfectly optimal for 0 applications, but the loop is designed to accomodate that;
                // and the number of details with 0 application should generally be relatively low.
                int loops = (int)Math.Min(int.MaxValue, decimal.Truncate(Math.Abs(remainingToApply - appliedAmount) * 100));
                // The limit is the gap in cents, for example 0.03 gives 3. Because of the
                // post-decrement, loops+1 full passes run before the exception, which leaves room
                // for passes where details refuse a change.
                while (remainingToApply != appliedAmount)
                {
                    unchecked
                    {
                        if (loops-- < 0)
                        {
                            throw new InvalidOperationException(
                                StringFormatter.Format(@"Failed to resolve rounding issues when attempting to distribute {0} collection; collection was not distributed.", new[] { Formatter.FormatCurrency(appliedAmount, formatProvider, null) }));
                        }
                    }
                    // appliedEnumerable is a deferred LINQ query, so each pass re-sorts the
                    // details by their updated rounding errors.
                    foreach (IDetailModel model in appliedEnumerable)
                    {
                        // A detail that rejects the one-cent step is skipped, and the running
                        // total moves only by the steps that were accepted.
                        bool changed = model.TrySetProposedCollection(model.ProposedCollectionRounded + roundingAdjustment);
                        if (!changed)
                        {
                            continue;
                        }
                        remainingToApply += roundingAdjustment;
                        if (remainingToApply == appliedAmount)
                        {
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// A null list applies nothing. Credit entries (negative balance) are handled before debit
        /// entries (positive balance), each group ordered by EntryDate, then AutoApplySort, then
        /// EntryNumber. Zero-balance entries are never touched.
        /// </summary>
        public static void AutoApply([CanBeNull] IEnumerable<ILedgerEntryApplicationModel> applicationModels, decimal amount)
        {
            if (applicationModels == null)
            {
                return;
            }
            Func<ILedgerEntryApplicationModel, bool> credit = ledgerEntryApplicationModel => ledgerEntryApplicationModel.Balance < 0.00M;
            Func<ILedgerEntryApplicationModel, bool> debit = ledgerEntryApplicationModel => ledgerEntryApplicationModel.Balance > 0.00M;
            Func<ILedgerEntryApplicationModel, bool>[] funcs = { credit, debit };
            decimal remaining = amount;
            int iteration = 0;
            foreach (Func<ILedgerEntryApplicationModel, bool> f in funcs)
            {
                foreach (ILedgerEntryApplicationModel ledgerEntryApplicationModel in applicationModels
                    .Where(f)
                    .OrderBy(x => x.EntryDate)
                    .ThenBy(x => x.AutoApplySort)
                    .ThenBy(x => x.EntryNumber))
                {
                    // The iteration check lets the very first entry be applied even when amount is
                    // zero or negative. After that, running out ends the current group, and in the
                    // debit group it stops at the first entry.
                    if (iteration > 0 && remaining <= 0.00M)
                    {
                        break;
                    }
                    decimal previousApplyAmount = ledgerEntryApplicationModel.AppliedAmount;
                    decimal modificationAmountAvailable = ledgerEntryApplicationModel.Balance - previousApplyAmount;
                    // Example: with remaining 100, a credit with balance -20 and nothing applied
                    // takes -20, so remaining grows to 120. A debit with balance 50 and 10 already
                    // applied then takes 40, leaving 80.
                    decimal applyAmount = Math.Min(remaining, modificationAmountAvailable);
                    ledgerEntryApplicationModel.AppliedAmount += applyAmount;
                    remaining -= applyAmount;
                    ++iteration;
                }
            }
        }
    }
}
