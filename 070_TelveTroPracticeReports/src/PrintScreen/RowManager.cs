/*
 * Shows or hides one row of a TableLayoutPanel together with its controls, by setting the row's
 * absolute height to zero or restoring it. The constructor requires the row to exist as a 24-pixel
 * absolute row. The panel needs at least five columns and no fewer columns than controls. Only
 * then are the controls placed through ReportOptionsControl.AddCustomControls.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using JetBrains.Annotations;

namespace TelveTro.Practice.Reports.PrintScreen
{
    // NOTE - This class requires the panel for a section pass its RowStyle for the corresponding row containing the controls.
    internal class RowManager
    {
        private readonly RowStyle _rowStyle;
        private readonly float _originalHeight;
        private readonly List<Control> _controls;

        internal RowManager([NotNull] TableLayoutPanel panel, int rowIndex, [NotNull] List<Control> controls)
        {
            _rowStyle =
                0 <= rowIndex && rowIndex < panel.RowCount
                ? panel.RowStyles[rowIndex]
                : null;

            // Any failed check throws before a control is added.
            if (_rowStyle == null
                || _rowStyle.SizeType != SizeType.Absolute
                || !_rowStyle.Height.Equals(24f)
                || panel.ColumnCount < 5
                || panel.ColumnCount < controls.Count) throw new InvalidOperationException();

            _originalHeight = _rowStyle.Height;
            _controls = controls;
            ReportOptionsControl.AddCustomControls(panel, rowIndex, controls);
        }

        internal void Enable(bool enable)
        {
            foreach (var control in _controls)
                control.Visible = enable;

            _rowStyle.Height = enable
                               ? _originalHeight
                               : 0;
        }

        internal bool IsVisible
        {
            // Hidden means a height of exactly zero, as Enable(false) sets.
            get { return !_rowStyle.Height.Equals(0.0f); }
        }
    }
}
