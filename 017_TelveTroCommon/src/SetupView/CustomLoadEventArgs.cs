/*
 * Handled-flag event args carrying an optional integer key.
 */
namespace TelveTro.Common.SetupView;

using System.ComponentModel;

public class CustomLoadEventArgs : HandledEventArgs
{
    public int? Key { get; set; }
}
