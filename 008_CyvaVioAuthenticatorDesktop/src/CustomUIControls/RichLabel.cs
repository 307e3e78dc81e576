/*
 * Makes a RichTextBox behave like a label whose text can mix regular and bold runs appended in
 * sequence. The constructor makes it read-only, borderless, unfocusable by tab and unselectable.
 * WndProc drops right-button and set-cursor messages before the base control sees them, so right
 * clicks are ignored and the cursor set here is kept.
 */
using System.Drawing;
using System.Windows.Forms;

namespace CyvaVio.Authenticator.Desktop.CustomUIControls
{
public class RichLabel : RichTextBox
{
    public RichLabel()
    {

        this.ReadOnly = true;
        this.BorderStyle = BorderStyle.None;
        this.TabStop = false;

        this.SetStyle(ControlStyles.SupportsTransparentBackColor, true);
        this.SetStyle(ControlStyles.Selectable, false);
        this.SetStyle(ControlStyles.UserMouse, true);
        this.Cursor = Cursors.Default;
    }

    public const int WM_RBUTTONDOWN = 0x0204;
    public const int WM_RBUTTONUP = 0x0205;
    public const int WM_SETCURSOR = 0x0020;

    public void AppendRegularText(string text)
    {
        AppendTextWithSelectionFont(text, this.Font);
    }

    public void AppendBoldText(string text)
    {
        AppendTextWithSelectionFont(text, new Font(this.Font, FontStyle.Bold));
    }

    #region Private Methods
    private void AppendTextWithSelectionFont(string text, Font font)
    {
        // Moving the caret to the end before setting SelectionFont makes the font apply to the
        // text appended next instead of to text already present.
        int end = this.TextLength;

        this.SelectionStart = end;
        this.SelectionFont = font;

        this.AppendText(text);
    }
    #endregion

    protected override void WndProc(ref Message m)
    {
        if (m.Msg == WM_RBUTTONDOWN || m.Msg == WM_RBUTTONUP)
        {
            return;
        }
        if (m.Msg == WM_SETCURSOR)
        {
            //On mouse over set cursor to default cursor.
            return;  
        }
        base.WndProc(ref m);
    }
}
}
