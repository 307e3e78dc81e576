using System;

namespace TelveTro.Common.Controls.IUI {
    /// <summary>
    /// Interface for a form acting as the main form.
    /// </summary>
    public interface IMainForm {
        /// <summary>
        /// Lets code wait until the main form has finished initializing.
        /// </summary>
        event EventHandler DoneInitializing;
    }

    /// <summary>
    /// Implemented by controls and forms that need a reference to the main form
    /// </summary>
    public interface INeedsMainForm {
        /// <summary>
        /// The main form for an IUI application
        /// </summary>
        MainForm MainForm {
            // Settable, so the main form is handed in from outside.
            get;
            set;
        }
    }
}
