/*
 * Entry points for the password generator window. GetGeneratorForm returns a form that is not yet
 * shown, where the user types the firm ID. RunGenerator checks a given firm ID and shows the form
 * modally with that ID fixed.
 */
using System.Windows.Forms;
using CyvaVio.Authenticator.Desktop.PasswordGenerator.Localizations;

namespace CyvaVio.Authenticator.Desktop.PasswordGenerator
{
    public static class Configure
    {
        public static Form GetGeneratorForm(string locale = "en-US")
        {
            GeneratorForm result = new GeneratorForm(locale: locale);
            return result;
        }
        
        public static void RunGenerator(string firmId, string locale = "en-US")
        {
            // A null or empty firm ID shows a localized error box and returns without creating a
            // form.
            if (string.IsNullOrEmpty(firmId))
            {
                MessageBox.Show(Localization.PasswordGenerator_ErrorMsg_EmptyFirmId, Localization.PasswordGenerator_ErrorMsg_Error,
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            GeneratorForm form = new GeneratorForm(firmId, locale);
            form.ShowDialog();
        }
    }
}
