namespace TelveTro.Common.SetupView;

using System;

/// <summary>
/// Args passed to EvaluateCanAddEditDeleteEvent in setup view.
/// </summary>
public class EvaluateCanAddEditDeleteEventArgs : EventArgs
{
    /// <summary>
    /// Once set, the flag can never be cleared; it can only go from false to true.
    /// </summary>
    private bool _disable;

    /// <summary>
    /// Specify whether the operation is disabled.  True to disable; false to maintain
    /// the existing state (which is meant to only support a disabled state).
    /// </summary>
    public bool Disable
    {
        get => _disable; 
        set
        {
            // Setting false is rejected so one handler cannot undo another handler's disable.
            if (!value)
            {
                throw new ArgumentOutOfRangeException("value", "This should only be used to Disable, not for enable.");    
            }
            _disable = true;
        }
    }
}
