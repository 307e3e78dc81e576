namespace TelveTro.Practice.Controls.VariableText
{
    /// <summary>
    /// One &lt;&lt;name&gt;&gt; placeholder of a <see cref="TextWithPrompts"/> template and the text the
    /// user typed for it.
    /// </summary>
    public class TextPrompt
    {
        public string Name { get; set; }

        /// <summary>The replacement text; empty until the user fills it in.</summary>
        public string Text { get; set; } = string.Empty;

        /// <summary>The placeholder as written in the template, e.g. "Year" gives "&lt;&lt;Year&gt;&gt;".</summary>
        public static string FormatAsPrompt(string name)
        {
            return "<<" + name + ">>";
        }

        public override string ToString()
        {
            return FormatAsPrompt(Name);
        }
    }
}
