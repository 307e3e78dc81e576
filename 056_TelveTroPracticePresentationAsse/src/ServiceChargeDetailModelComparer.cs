using System.Collections;

using TelveTro.Practice.Core.Facade;
using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Practice.Presentation.AssessServiceCharges
{
    /// <summary>
    /// Sorts service charge detail models so that for <see cref="AssessServiceChargesScreen"/> all non-adjustment service charges will be sorted to the top and then by pastdue ledger entry key.
    /// </summary>
    public class ServiceChargeDetailModelComparer : IComparer
    {
        #region Public Methods

        /// <summary>
        /// Compares the specified x.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns></returns>
        public int Compare( object x, object y )
        {
            // Both arguments must be UltraGridCell whose row is bound to an
            // IServiceChargeDetailModel, or the casts throw.
            var model1 = (IServiceChargeDetailModel)( (UltraGridCell)x ).Row.ListObject;
            var model2 = (IServiceChargeDetailModel)( (UltraGridCell)y ).Row.ListObject;

            // An adjustment always sorts after a regular charge; two adjustments are ordered by
            // the past-due ledger entry key like regular charges.
            if ( model1.IsAdjustment && !model2.IsAdjustment )
            {
                return 1;
            }

            if ( model2.IsAdjustment && !model1.IsAdjustment )
            {
                return -1;
            }

            // Among regular charges, ordering follows the past-due ledger entry key ascending, for
            // example 12 before 40.
            return model1.PastDueLedgerEntryKey.CompareTo( model2.PastDueLedgerEntryKey );
        }

        #endregion Public Methods
    }
}
