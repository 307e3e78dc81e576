/*
 * Shows a WinForms MessageBox for platform-neutral MessageBoxEventArgs. The common button, icon
 * and default-button enums are mapped to WinForms values, and the WinForms result is mapped back.
 * The text is translated through GlossaryTerms, and the caption is the brand product name for the
 * current UI culture. The result is stored on the args and passed to the optional DialogResponse
 * callback before ShowPrompt returns it.
 */
using System.Windows.Forms;
using TelveTro.Common.Glossary;
using TelveTro.Common.Model.Controls;

namespace TelveTro.Common.Controls.Windows
{
    public static class MessageBoxHelpers
    {
        public static CommonDialogResult ShowPrompt (MessageBoxEventArgs e)
        {
            // Get UI info compatible for ShowPrompt
            var buttons = GetWinButtonsEnum(e.Buttons);
            // Icon mapping is lossy. For example, Stop, Hand and Error all become Hand.
            var icon = GetWinIconEnum(e.Icon);
            var defButton = GetWinDefaultButtonEnum(e.DefaultButton);
            // The translation is applied to the whole text, so e.Text should hold the untranslated
            // message.
            var text = GlossaryTerms.Instance.Translate(e.Text);
            var caption = BrandManager.GetProductName(Formatter.CurrentUICulture);

            // Show message box based on call parameters and save returned results
            var result = System.Windows.Forms.MessageBox.Show(text, caption, buttons, icon, defButton);

            // The result is stored on the args before the callback runs, so the callback and the
            // caller both see the same value on e.
            e.DialogResult = GetGenericDialogResult(result);

            // The callback is optional and runs synchronously on the calling thread. It gets the
            // result together with e.ActionToContinue, so the calling code can continue based on
            // the answer.
            if (e.DialogResponse != null)
            {
                e.DialogResponse(e.DialogResult, e.ActionToContinue);
            }

            // Return generic result
            return e.DialogResult;
        }

        /// <summary>
        /// Gets generic result enum from windows forms dialogresult in a manner independent of platform layer dialog.
        /// </summary>
        /// <param name="winResult"> </param>
        /// <returns></returns>
        public static CommonDialogResult GetGenericDialogResult (DialogResult winResult)
        {
            // Any WinForms result not listed maps to None. For example, DialogResult.None gives
            // CommonDialogResult.None.
            switch (winResult)
            {
                case DialogResult.Abort:
                    return CommonDialogResult.Abort;

                case DialogResult.Cancel:
                    return CommonDialogResult.Cancel;

                case DialogResult.Ignore:
                    return CommonDialogResult.Ignore;

                case DialogResult.No:
                    return CommonDialogResult.No;

                case DialogResult.OK:
                    return CommonDialogResult.Ok;

                case DialogResult.Retry:
                    return CommonDialogResult.Retry;

                case DialogResult.Yes:
                    return CommonDialogResult.Yes;

                default:
                    return CommonDialogResult.None;
            }
        }

        /// <summary>
        /// Only Button2 and Button3 are mapped explicitly. Button1 and any other value fall back to
        /// Button1.
        /// </summary>
        public static MessageBoxDefaultButton GetWinDefaultButtonEnum (CommonMessageBoxDefaultButton defaultButtonPosition)
        {
            switch (defaultButtonPosition)
            {
                case CommonMessageBoxDefaultButton.Button2:
                    return MessageBoxDefaultButton.Button2;

                case CommonMessageBoxDefaultButton.Button3:
                    return MessageBoxDefaultButton.Button3;

                default:
                    return MessageBoxDefaultButton.Button1;
            }
        }

        /// <summary>
        /// Several common values collapse into one WinForms icon. Warning and Exclamation become
        /// Exclamation, Information and Asterisk become Asterisk, and Stop, Hand and Error become
        /// Hand. Unknown values show no icon.
        /// </summary>
        public static MessageBoxIcon GetWinIconEnum (CommonMessageBoxIcon icon)
        {
            switch (icon)
            {
                case CommonMessageBoxIcon.Exclamation:
                    return MessageBoxIcon.Exclamation;

                case CommonMessageBoxIcon.Stop:
                    return MessageBoxIcon.Hand;

                case CommonMessageBoxIcon.Information:
                    return MessageBoxIcon.Asterisk;

                case CommonMessageBoxIcon.Hand:
                    return MessageBoxIcon.Hand;

                case CommonMessageBoxIcon.Warning:
                    return MessageBoxIcon.Exclamation;

                case CommonMessageBoxIcon.Question:
                    return MessageBoxIcon.Question;

                case CommonMessageBoxIcon.Error:
                    return MessageBoxIcon.Hand;

                case CommonMessageBoxIcon.Asterisk:
                    return MessageBoxIcon.Asterisk;

                default:
                    return MessageBoxIcon.None;
            }
        }

        /// <summary>
        /// Ok is handled by the default branch, so it and any unlisted value give the plain OK
        /// button.
        /// </summary>
        public static MessageBoxButtons GetWinButtonsEnum (CommonMessageBoxButtons buttons)
        {
            switch (buttons)
            {
                case CommonMessageBoxButtons.OkCancel:
                    return MessageBoxButtons.OKCancel;

                case CommonMessageBoxButtons.YesNo:
                    return MessageBoxButtons.YesNo;

                case CommonMessageBoxButtons.YesNoCancel:
                    return MessageBoxButtons.YesNoCancel;

                case CommonMessageBoxButtons.AbortRetryIgnore:
                    return MessageBoxButtons.AbortRetryIgnore;

                case CommonMessageBoxButtons.RetryCancel:
                    return MessageBoxButtons.RetryCancel;

                default:
                    return MessageBoxButtons.OK;
            }
        }
    }
}
