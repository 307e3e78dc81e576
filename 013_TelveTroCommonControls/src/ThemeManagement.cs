/*
 * Walks a control tree depth-first and gives every descendant TabPage a background colour that
 * depends on whether the application's XP visual theme is active. The starting control itself is
 * never recoloured.
 */
using System.Windows.Forms;
using Infragistics.Win;

namespace TelveTro.Common.Controls
{
    public static class ThemeManagement
    {
        public static void ApplyThemeToControls(Control control)
        {
            if (control.HasChildren)
            {
                foreach (Control c in control.Controls)
                {
                    if (c is TabPage)
                    {
                        if (Infragistics.Win.XPThemes.IsAppThemeActive)
                            c.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.ControlLightLight);
                        else
                        {
                            c.BackColor = System.Drawing.Color.FromKnownColor(System.Drawing.KnownColor.Control);
                        }
                    }
                    
                    // A TabPage is recoloured and also descended into, so tab controls nested
                    // inside a page are handled too.
                    if (c.HasChildren)
                    {
                        ApplyThemeToControls(c);
                    }
                }
            }
        }
    }
}
