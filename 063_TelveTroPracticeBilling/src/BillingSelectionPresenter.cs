/*
 * Rounds billing amounts using the rounding method and increment read from UserPreferences on
 * every call, and declares a small holder pairing a WorkItem with a list of InvoiceInfo
 * selections.
 */
using System;
using System.Collections.Generic;
using Microsoft.Practices.CompositeUI;
using Common = TelveTro.Common;
using AppCommon = TelveTro.Practice.AppCommon;
using TelveTro.Practice.Billing.Models;
using TelveTro.Practice.Core.Facade;
using TelveTro.Common.Controls.Filters;
using TelveTro.Common.Controls;
using TelveTro.PracticeSchema.Settings;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Win.UltraWinToolbars;
using TelveTro.Practice.Presentation;
using TelveTro.Practice.Integration;
using TelveTro.PracticeSchema;
using System.Windows.Forms;

namespace TelveTro.Practice.Billing
{
    public static class BillingSelectionPresenter
    {
        #region Public Methods

        /// <summary>
        /// Returns null for null input; otherwise returns the amount adjusted by the current
        /// rounding method, and any unrecognised method leaves the amount unchanged.
        /// </summary>
        public static decimal? ApplyRoundingMethod(decimal? d)
        {
            if (d == null) return null;
            var amount = d.Value;

            switch (UserPreferences.Instance.BillingStandardRoundingMethod)
            {
                case TelveTro.PracticeSchema.Enumerations.RoundingMethod.NoRounding:
                    // do nothing.
                    break;
                case TelveTro.PracticeSchema.Enumerations.RoundingMethod.AlwaysRoundUp:
                    // we only round up

                    var value = TelveTro.Common.MathTools.RoundToInterval(amount, UserPreferences.Instance.BillingRoundingIncrement);
                    // A result at or above the amount is kept; a lower result gets one increment
                    // added and is rounded again. If RoundToInterval rounds to the nearest
                    // multiple, an increment of 0.25 turns 1.30 into 1.25, which is lower, so 1.55
                    // is rounded to 1.50.
                    if (value >= amount)
                    {
                        // do nothing since it's already rounded up properly
                        amount = value;
                    }
                    else
                    {
                        // round to the next largest increment.
                        amount += UserPreferences.Instance.BillingRoundingIncrement;
                        amount = TelveTro.Common.MathTools.RoundToInterval(amount, UserPreferences.Instance.BillingRoundingIncrement);
                    }
                    break;
                case TelveTro.PracticeSchema.Enumerations.RoundingMethod.StandardRounding:

                    // round to the nearest.
                    amount = TelveTro.Common.MathTools.RoundToInterval(amount, UserPreferences.Instance.BillingRoundingIncrement);
                    break;
                default:
                    break;
            }

            return amount;
        }



        #endregion
        public class OriginalBillingParameters
        {
            public WorkItem workItem;
            public List<TelveTro.Practice.Billing.Models.InvoiceInfo> selections;
        }


    }
}
