using System;

namespace TelveTro.Common.Shell
{
    /// <summary>
    /// Event arguments for UI element security.
    /// </summary>
    public class UIElementSecurityEventArgs : EventArgs
    {
        #region Fields
        /// <summary>
        /// Command to determine availability status for.
        /// </summary>
        private string _commandName;

        /// <summary>
        /// State of UI element, such as enabled or disabled.
        /// </summary>
        private UIElementState _uiElementState;
        #endregion

        /// <summary>
        /// Constructor: creates a new instance of UIElementSecurityEventArgs.
        /// </summary>
        /// <param name="commandName">
        /// Command name whose status is being evaluated.
        /// </param>
        public UIElementSecurityEventArgs(string commandName)
        {
            _commandName = commandName;
        }

        /// <summary>
        /// Name of command being determined.
        /// </summary>
        public string CommandName
        {
            get
            {
                return _commandName;
            }
            set
            {
                _commandName = value;
            }
        }

        /// <summary>
        /// UI element state object.
        /// </summary>
        public UIElementState UIElementState
        {
            get
            {
                return _uiElementState;
            }
            set
            {
                // The state only ever moves to a more restrictive value,
                // so the most restrictive value set by any subscriber wins.
                if (_uiElementState < value)
                {
                    _uiElementState = value;
                }
            }
        }
    }
}
