/*
 * Contract to save a named Splitter's state and restore that state onto a Splitter.
 */
using System.Windows.Forms;

namespace TelveTro.Common.Settings
{
    public interface ICommonSplitterSettings
    {
        void Restore(Splitter splitter);

        void Save(string name, Splitter splitter);
    }
}
