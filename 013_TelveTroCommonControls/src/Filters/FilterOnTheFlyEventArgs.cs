/*
 * Event data with a Handled flag that carries the helper for an on-the-fly drop-down action.
 */
using System.ComponentModel;

namespace TelveTro.Common.Controls.Filters {
    public class FilterOnTheFlyEventArgs : HandledEventArgs {
        #region Properties

        public FilterOnTheFlyHelper OnTheFlyHelper {
            get;
            set;
        }
        #endregion
    }
}
