/*
 * Adapts the natural-order string comparer, built with Formatter.CurrentCulture, to grid sorting.
 * It compares the display text of UltraGridCell values, or plain strings.
 */
using System;
using Infragistics.Win.UltraWinGrid;
using TelveTro.Common;

namespace TelveTro.Common.Controls.Grid  {

    /// <summary>
    ///  Compares <see cref="UltraGridCell"/> texts in natural order.
    /// </summary>
    public class NaturalOrderGridComparer : TelveTro.Common.NaturalOrderComparer {

        #region Constructors

        public NaturalOrderGridComparer()
            : base(TelveTro.Common.Formatter.CurrentCulture) {

        }


        #endregion

        #region Methods

        public  int Compare(UltraGridCell x, UltraGridCell y) {
            return base.Compare(x.Text, y.Text);
        }

        #endregion

        #region Public Overrides


        public  override int Compare(object x, object y) {
            return base.Compare(FindString(x, "x"), FindString(y, "y"));
        }

        private string FindString(object value, string parameterName) {
            // Matches on the exact runtime type, so only string and UltraGridCell pass. Any other
            // type raises ArgumentException naming x or y, and a null value throws
            // NullReferenceException from GetType.
            Type type = value.GetType();
            if (type == typeof(string)) {
                return (string)value;
            }
            if (type == typeof(UltraGridCell)) {
                return ((UltraGridCell)value).Text;
            }

            throw new ArgumentException("Incorrect parameter type.", parameterName);
        }

        #endregion
    }
}
