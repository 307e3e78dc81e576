using System;
using System.Data;
using TelveTro.PracticeSchema.Enumerations;

namespace TelveTro.Practice.Billing.Selection
{
    /// <summary>
    /// State class for Selection operations
    /// </summary>
    internal class SelectionViewState : IDisposable
    {
        /// <summary>
        /// Set once the first Dispose call runs, so repeated calls (or the finalizer after an
        /// explicit Dispose) do nothing further.
        /// </summary>
        private bool _disposed;

        /// <summary>
        /// Gets the billing method.
        /// </summary>
        /// <value>The billing method.</value>
        internal BillingMethod BillingMethod { get; set; }

        /// <summary>
        /// Gets the right grid data set.
        /// </summary>
        /// <value>The right grid data set.</value>
        internal DataSet RightGridDataSet { get; set; }

        /// <summary>
        /// Gets the first key in the left grid data set.
        /// </summary>
        /// <value>The first key in the left grid data set.</value>
        internal object LeftFirstKey { get; set; }

        /// <summary>
        /// Gets the first key in the right grid data set.
        /// </summary>
        /// <value>The first key in the right grid data set.</value>
        internal object RightFirstKey { get; set; }
        internal int ResultLimit { get; set; }

        public void Dispose()
        {
            Dispose(true);
            // The finalizer would only reach Dispose(false), which releases nothing, so it is
            // skipped once disposal has happened.
            GC.SuppressFinalize(this);
        }

        ~SelectionViewState()
        {
            Dispose(false);
        }

        /// <summary>
        /// Dispose of data items.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                // Only on an explicit Dispose is the data set touched; from the finalizer it may
                // already have been finalized itself.
                if (disposing)
                {
                    if (RightGridDataSet != null)
                    {
                        RightGridDataSet.Dispose();
                    }
                }
                _disposed = true;
            }
        }

        /// <summary>
        /// Takes an untyped state object; anything that is not a SelectionViewState is ignored.
        /// </summary>
        public static void ClearRightGridDataSet(object state)
        {
            var selectionnState = state as SelectionViewState;

            if (selectionnState != null)
            {
                if (selectionnState.RightGridDataSet != null)
                {
                    selectionnState.RightGridDataSet.Dispose();
                    // Set to null so a later Dispose does not dispose the same data set a second
                    // time.
                    selectionnState.RightGridDataSet = null;
                }
            }
        }
    }
}
