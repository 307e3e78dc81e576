/*
 * Fluent setters for toolbar tools. Each one sets a single property on the given tool and returns
 * that same tool, so calls can be chained, for example tool.Tag("x").Width(80).FirstInGroup().
 */
using Infragistics.Win;
using Infragistics.Win.UltraWinToolbars;

namespace TelveTro.Practice.Controls
{
    public static class ToolExtensions
    {
        public static ToolBase Tag(this ToolBase tool, string toolTag)
        {
            tool.Tag = toolTag;
            return tool;
        }

        /// <summary>
        /// Width and FirstInGroup change InstanceProps, which apply to this placement of the tool.
        /// DisplayStyle and Shortcut change SharedProps, which apply to every instance of the tool.
        /// </summary>
        public static ToolBase Width(this ToolBase tool, int toolWidth)
        {
            tool.InstanceProps.Width = toolWidth;
            return tool;
        }

        public static ToolBase DisplayStyle(this ToolBase tool, ToolDisplayStyle style)
        {
            tool.SharedProps.DisplayStyle = style;
            return tool;
        }

        public static ToolBase FirstInGroup(this ToolBase tool)
        {
            tool.InstanceProps.IsFirstInGroup = true;
            return tool;
        }

        public static ToolBase Shortcut(this ToolBase tool, System.Windows.Forms.Shortcut shortcutKey)
        {
            tool.SharedProps.Shortcut = shortcutKey;
            return tool;
        }

        /// <summary>
        /// A tool that is not a StateButtonTool passes through unchanged, so this call can sit in
        /// any chain without the caller checking the type.
        /// </summary>
        public static ToolBase SetStateButtonMenuDisplayStyle(this ToolBase tool, StateButtonMenuDisplayStyle style)
        {
            var tmp = tool as StateButtonTool;

            if (tmp != null)
            {
                tmp.MenuDisplayStyle = style;
            }

            return tool;
        }
    }
}
