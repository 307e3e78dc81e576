using System;

namespace TelveTro.Common.Controls.SetupView {
    /// <summary>
    /// Gives access to the two big ones, ShowOnTheMenu and CanWrite.
    /// </summary>
    public interface IControlWithPrivileges {
        bool CanBeShown {
            get;
            set;
        }

        /// <summary>
        /// CanBeEdited is a Func, so editability is evaluated at each call rather than stored.
        /// CanBeShown is a plain flag.
        /// </summary>
        Func<bool> CanBeEdited {
            get;
            set;
        }
    }
}
