/*
 * Installs a BlockingExecutor that shows a modal busy indicator over an open form while a task
 * runs. It does so only in an interactive process that has no executor set yet.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using JetBrains.Annotations;

#nullable enable

namespace TelveTro.PracticeSchema.Server
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public static class BlockingExecutorRegistration
    {
        public static void Register()
        {
            if (BlockingExecutor.Current == null && Environment.UserInteractive)
                BlockingExecutor.Current =
                    (task, cancellationTokenSource) =>
                    {
                        // Picks a visible form owned by the calling thread; with none, returns
                        // false so the caller knows no indicator was shown.
                        var parentForm = Application.OpenForms.Cast<Form>()
                                                    .FirstOrDefault(f => f.Visible
                                                                         && !f.InvokeRequired);
                        if (parentForm == null)
                            return false;

                        ThreadTools.CallWithModalBusyIndicator(task, cancellationTokenSource.Cancel, parentForm);

                        return true;
                    };
        }
    }
}
