/*
 * Numeric editor that selects all of its content whenever it gains focus.
 */
using System;
using Infragistics.Win.UltraWinEditors;

namespace TelveTro.Practice.Controls
{
    public class NumericEditor : UltraNumericEditor
    {
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            SelectAll();
        }
    }
}
