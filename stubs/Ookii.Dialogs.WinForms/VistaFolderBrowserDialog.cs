// Stand-in for the outside library Ookii.Dialogs.WinForms (not served by any registry): written from this program's calls.
// Hands on to the Windows Forms folder browser.
using System.ComponentModel;
using System.Windows.Forms;

namespace Ookii.Dialogs.WinForms
{
    public class VistaFolderBrowserDialog : Component
    {
        public string Description { get; set; } = string.Empty;
        public bool UseDescriptionForTitle { get; set; }
        public string SelectedPath { get; set; } = string.Empty;
        public bool ShowNewFolderButton { get; set; } = true;

        public DialogResult ShowDialog() => ShowDialog(null);

        public DialogResult ShowDialog(IWin32Window owner)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                dialog.Description = Description;
                dialog.SelectedPath = SelectedPath;
                dialog.ShowNewFolderButton = ShowNewFolderButton;
                DialogResult result = owner == null ? dialog.ShowDialog() : dialog.ShowDialog(owner);
                if (result == DialogResult.OK)
                    SelectedPath = dialog.SelectedPath;
                return result;
            }
        }
    }
}
