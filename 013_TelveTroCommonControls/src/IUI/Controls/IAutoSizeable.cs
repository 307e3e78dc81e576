using System;
using System.Windows.Forms;

namespace TelveTro.Common.Controls.IUI.Controls {
    /// <summary>
    /// Provides access to AutoSize behavior within an IUI control.
    /// </summary>
    /// <remarks>This is different from the controls own built in AutoSize behavior as it allows control over the 
    /// AutoSizeMode, AutoSizeRatio and AutoSizeMin characteristics.</remarks>
    public interface IAutoSizeable {
        /// <summary>
        /// Indicates when the AutoSize property of the IAutoSizeable control is changed.
        /// </summary>
        event EventHandler AutoSizePropertyChanged;

        /// <summary>
        /// Gets a flag for indicating whether the item should size to its content
        /// </summary>
        bool AutoSize {
            // This shares name and type with Control.AutoSize. Without an explicit implementation,
            // a Control satisfies it with the built-in property.
            get;
            set;
        }

        /// <summary>
        /// Indicates that the IAutoSizeable control has finished its initial initialize operation.
        /// </summary>
        event EventHandler DoneInitializing;

        /// <summary>
        /// Gets a percentage value used when AutoSizing to the content of the control.
        /// </summary>
        /// <remarks>An example is: 1.2 will set the final size based on the control's contents at 120%.</remarks>
        double AutoSizeRatio {
            // This is a ratio, not a percent. 1.2 turns a content width of 100 into 120, and 1.0
            // keeps the content size.
            get;
            set;
        }

        /// <summary>
        /// Indicates the minimum size when AutoSizing.
        /// </summary>
        int AutoSizeMin {
            // A lower bound on the result. With ratio 1.2, content of 40 gives 48, which is raised
            // to AutoSizeMin if that is larger.
            get;
            set;
        }

        /// <summary>
        /// Gets a flag that indicates if the control is in its initial initialize operation.
        /// </summary>
        bool Initializing {
            // Read-only. It reports the initial initialize that DoneInitializing marks as
            // finished.
            get;
        }        
    }
}
