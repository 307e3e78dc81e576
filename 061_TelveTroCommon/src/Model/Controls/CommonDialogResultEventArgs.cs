/*
 * Event data carrying a dialog result to its handlers.
 */
using System;

namespace TelveTro.Common.Model.Controls
{
    public class CommonDialogResultEventArgs : EventArgs
    {
        public CommonDialogResult Result
        {
            get; 
            set;
        }
    }
}
