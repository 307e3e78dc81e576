/*
 * Defines a setup screen control that exchanges link info with its host and saves with an optional
 * confirmation prompt. It also refreshes its data and reports text and dirty-state changes through
 * events.
 */
using System.Drawing;

namespace TelveTro.Practice.Presentation.Setup
{
    public interface ISetupScreenControl
    {
        void GetLinkInfo(SetupLinkInfo setupLinkInfo);
        void SetLinkInfo(SetupLinkInfo setupLinkInfo);
        bool Save(bool showConfirmationPrompt);
        void RefreshData();

        string Text { get; set; }
        bool IsDirty { get; }

        event System.EventHandler TextChanged;
        event System.EventHandler IsDirtyChanged;

        Size GetPreferredSize(Size proposedSize);
        Size Size { get; set; }
    }
}
