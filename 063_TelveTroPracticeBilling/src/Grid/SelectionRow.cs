/*
 * Exposes the backing row's "selected" column as a bool, and maps only the Selected property to
 * that column.
 */
using TelveTro.Common.DataService;
using TelveTro.Common.Models;

namespace TelveTro.Practice.Billing.Grid
{
    public class SelectionRow : ModelBase
    {
        public bool Selected
        {
            get
            {
                return GetValue_Bool("selected");
            }
            set
            {
                SetValue_Bool("selected", value);
            }
        }

        public override string GetDataPropertyName(string propertyName)
        {
            // Any other property name maps to an empty string.
            return "Selected".Equals(propertyName) ? "selected" : string.Empty;
        }
    }
}
