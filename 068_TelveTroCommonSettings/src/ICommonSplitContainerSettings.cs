/*
 * Contract that saves a split container with its docking side and restores the values as
 * SplitterSettings.
 */
using System.Windows.Forms;
using TelveTro.Common.Settings.Client;

namespace TelveTro.Common.Settings
{
    public interface ICommonSplitContainerSettings
    {
        SplitterSettings Restore();

        void Save(SplitContainer splitter, DockStyle DockedPosition);
    }
}
