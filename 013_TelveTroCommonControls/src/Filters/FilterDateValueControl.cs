// Missing from the tree: written from this program's calls (FilterSingleLine treats it like the dynamic date controls).
using System.Windows.Forms;

namespace TelveTro.Common.Controls.Filters {
    /// <summary>The plain date picker of a filter line: its value carries no range type.</summary>
    public class FilterDateValueControl : DateTimePicker {
    }
}
