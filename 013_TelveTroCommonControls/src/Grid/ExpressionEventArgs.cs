/*
 * Event data holding a single settable Expression value.
 */
using TelveTro.Common.DataService;

namespace TelveTro.Common.Controls.Grid {
    public class ExpressionEventArgs :System.EventArgs {
        public Expression Expression { get; set; }
    }
}
