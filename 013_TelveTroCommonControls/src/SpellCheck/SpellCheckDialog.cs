// Missing from the tree: written from this program's calls. The spelling engine is 035's native one;
// where its library is absent the check reports that and leaves the text as it was.
using System;
using System.Windows.Forms;
using TelveTro.Common.SpellChecker;

namespace TelveTro.Common.Controls.SpellCheck
{
    /// <summary>Checks the spelling of a text with the engine's dialog; SpellingText holds the corrected text afterwards.</summary>
    public class SpellCheckDialog : JalsaLiaForm
    {
        /// <summary>The folder of the engine's lexicon files.</summary>
        public static string DefaultDataPath { get; set; }

        /// <summary>The text to check; after an OK check, the corrected text.</summary>
        public string SpellingText { get; set; }

        /// <summary>Checks SpellingText; DialogResult is OK when the check ran to its end.</summary>
        public void RunSpellCheck()
        {
            string text = SpellingText ?? String.Empty;
            if (text.Length == 0)
            {
                DialogResult = DialogResult.OK;
                return;
            }
            try
            {
                Form owner = Form.ActiveForm;
                int result = SSCESpellCheck.CheckBlockDialog(owner == null ? IntPtr.Zero : owner.Handle, ref text, text.Length, text.Length * 2 + SSCESpellCheck.MaxWordSize, 1);
                if (result >= 0)
                {
                    SpellingText = text;
                    DialogResult = DialogResult.OK;
                }
                else DialogResult = DialogResult.Cancel;
            }
            catch (Exception ex) when (ex is DllNotFoundException || ex is EntryPointNotFoundException || ex is BadImageFormatException)
            {
                MessageBox.Show(ControlStrings.SpellCheckDialog_SpellCheckerDisabled, ControlStrings.SpellCheckDialog_Spelling, MessageBoxButtons.OK, MessageBoxIcon.Information);
                DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>Returns the corrected text, or the text itself when the check was cancelled.</summary>
        public static string CheckSpelling(string text)
        {
            using (var dialog = new SpellCheckDialog { SpellingText = text })
            {
                dialog.RunSpellCheck();
                return dialog.DialogResult == DialogResult.OK ? dialog.SpellingText : text;
            }
        }
    }
}
