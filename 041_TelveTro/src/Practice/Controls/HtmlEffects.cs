namespace TelveTro.Practice.Controls
{
    /// <summary>
    /// Markup for the formatted (HTML-like) text of tool tips and prompts: bold runs and line breaks.
    /// </summary>
    public static class HtmlEffects
    {
        /// <summary>The text in bold, e.g. "<b>ABC</b>"; the caller encodes it first where needed.</summary>
        public static string Bold(this string text)
        {
            return "<b>" + text + "</b>";
        }

        /// <summary>A line break inside formatted text.</summary>
        public static string NewLine()
        {
            return "<br/>";
        }
    }
}
