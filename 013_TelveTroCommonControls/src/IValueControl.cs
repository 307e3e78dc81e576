/*
 * Common value and text contract for editor controls; IValueControlEx adds UserChangedValue
 * alongside ValueChanged, Leave and KeyUp.
 */
using System;
using System.Windows.Forms;

namespace TelveTro.Common.Controls {
    public interface IValueControl {
        event EventHandler ValueChanged;
        event EventHandler Leave;
        event KeyEventHandler KeyUp;

        /// <summary>
        /// Value is typed as object, so callers cast it.
        /// </summary>
        object Value { get; set; }
        string Text { get; set; }
        /// <summary>
        /// Returns a label-friendly text string
        /// </summary>
        string TextForLabel { get; }
    }

    public interface IValueControlEx : IValueControl {
        event EventHandler UserChangedValue;
    }
}
