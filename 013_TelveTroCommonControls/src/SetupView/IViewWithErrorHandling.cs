/*
 * Requires two members: ClearErrors, and SetFocusToFirstControlWithError, which returns a Boolean.
 */
using System;

namespace TelveTro.Common.Controls.SetupView
{
    public interface IViewWithErrorHandling
    {
        void ClearErrors();
        Boolean SetFocusToFirstControlWithError();
    }
}
