/*
 * Passes each message given to SetError through the glossary's Translate before the base error
 * provider shows it, so callers can hand over untranslated text.
 */
using System.ComponentModel;
using System.Windows.Forms;
using TelveTro.Common.Controls;
using TelveTro.Common.Glossary;

namespace TelveTro.Practice.Controls
{
    [ProvideProperty("Error", typeof(Control))]
    [ProvideProperty("IconAlignment", typeof(Control))]
    [ProvideProperty("IconPadding", typeof(Control))]
    public class PracticeErrorProvider : CustomErrorProvider
    {
        public override void SetError(Control control, string value)
        {
            base.SetError(control, GlossaryTerms.Instance.Translate(value));
        }
    }
}
