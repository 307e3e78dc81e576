/*
 * Cancelable save args adding a treat-as-cancel flag and restart callback.
 */
namespace TelveTro.Common.SetupView;

using System;
using System.ComponentModel;

public class SavingEventArgs : CancelEventArgs
{
    public bool TreatSaveAsCancel { get; set; }

    public Action RestartSave { get; set; }
}
