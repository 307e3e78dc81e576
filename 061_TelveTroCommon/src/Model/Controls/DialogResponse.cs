/*
 * Callback receiving a dialog result plus a delegate to continue with.
 */
using System;

namespace TelveTro.Common.Model.Controls
{
    public delegate void DialogResponse(CommonDialogResult response, Delegate actionToContinue);
}
