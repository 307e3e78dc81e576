using System;
using System.ComponentModel;

using Infragistics.Win.UltraWinGrid;

namespace TelveTro.Common.Controls.Setup {
    /// <summary>
    /// Provides a way to get access to the sequencer list used for common operations.
    /// </summary>
    public interface ISequencerList {
        /// <summary>
        /// Indicates that the current selection within the sequencer list changed.
        /// </summary>
        event EventHandler CurrentChanged;

        /// <summary>
        /// Provides an instance to an object that represents the currently selected item 
        /// within the sequencer list.
        /// </summary>
        object Current { get; }

        /// <summary>
        /// Determines if the sequencer list contains any items.
        /// </summary>
        bool HasItems { get; }

        /// <summary>
        /// Adds a new item to the sequencer list.
        /// </summary>
        void AddNew();
        /// <summary>
        /// Cancels the current edit action on the item.
        /// </summary>
        void CancelCurrentEdit();
        /// <summary>
        /// Ends the current edit action on the item.
        /// </summary>
        void EndCurrentEdit();

        /// <summary>
        /// Event that is fired when the selected item within the list has changed.
        /// </summary>
        event CancelEventHandler CurrentChanging;
        /// <summary>
        /// Event that is fired when a row within the list is double clicked.
        /// </summary>
        event DoubleClickRowEventHandler DoubleClickRow;
    }

    /// <summary>
    /// Pairs the sequencer list with the EditSequencer. The list is read-only here, and the
    /// sequencer can be replaced.
    /// </summary>
    public interface ISequencerDetail {
        /// <summary>
        /// The list raises CurrentChanging as a CancelEventHandler, so handlers can set Cancel to
        /// ask that the selection stay.
        /// </summary>
        ISequencerList SequencerList { get; }

        EditSequencer EditSequencer {
            get;
            set;
        }
    }
}
