/*
 * Wraps a toolbar tool as a startup-window option: the tool's key, its caption without accelerator
 * markers as the description, and its visibility as availability.
 */
using System;
using Infragistics.Win.UltraWinToolbars;
using TelveTro.PracticeSchema.Settings;

namespace TelveTro.Practice.Presentation.Main
{
    internal class AvailableStartupWindow : IAvailableStartupWindow
    {
        private readonly ToolBase tool;

        public AvailableStartupWindow(ToolBase tool)
        {
            this.tool = tool;
        }

        public string Key
        {
            get { return tool.Key; }
        }

        public string Description
        {
            get { return RemoveAccelerators(tool.SharedProps.Caption); }
        }

        public bool IsAvailable
        {
            get { return tool.SharedProps.Visible; }
        }

        public static string RemoveAccelerators(string text) {
            // A placeholder shields escaped ampersands so only single markers vanish: "Save &&
            // &Close" becomes "Save & Close".
            return text.Replace("&&", ";amp;").Replace("&", "").Replace(";amp;", "&");
        }
    }
}
