using System;
using System.Data.SqlTypes;
using System.Windows.Forms;
using Infragistics.Win;
using TelveTro.Common.Controls.SmartControls;
using Infragistics.Win.UltraWinEditors;
using Infragistics.Win.UltraWinGrid;
using Infragistics.Shared;
using TelveTro.PracticeSchema;

namespace TelveTro.Practice.TimeAndExpenseEntry.WorkItems.TimeAndExpenseEntry
{
    /// <summary>
    /// Data Filter to replace nulls in the Unit Price field with zero.
    /// </summary>
    public class NullToZeroDataFilter : IEditorDataFilter
    {
        #region IEditorDataFilter Members

        /// <summary>
        /// Interface for an EditorDataFilter.
        /// </summary>
        /// <param name="conversionArgs">Conversion arguments.</param>
        /// <returns>Converted value.</returns>
        public object Convert( EditorDataFilterConvertArgs conversionArgs )
        {
            // A null reference, DBNull or a value whose Equals(null) is true all count as empty;
            // checking null first keeps the Equals calls from throwing on a null Value.
            if ( conversionArgs.Value == null || conversionArgs.Value.Equals( null ) || conversionArgs.Value.Equals( DBNull.Value ) )
            {
                // Marking the conversion handled stops the editor from applying its own conversion
                // to the substituted zero.
                conversionArgs.Handled = true;
                return decimal.Zero;
            }
            else
            {
                // Non-empty values pass through unchanged and unhandled, so the editor's default
                // conversion still applies to them.
                return conversionArgs.Value;
            }
        }
        #endregion
    }
}
