/*
 * A tab workspace that, before the base activation selects a smart part's tab, tells parts
 * implementing ISmartUserControlTransparentBackground to go transparent, then gives the part's tab
 * page a transparent, visual-style background.
 */
using System.Windows.Forms;

using Microsoft.Practices.CompositeUI.WinForms;
using TelveTro.Common.Controls.SmartControls;

namespace TelveTro.Common.Controls.CommonShell
{
	public class CommonTabWorkspace : TabWorkspace
	{
	    protected override void OnActivate(Control smartPart)
		{
            var smartUserControl = smartPart as ISmartUserControlTransparentBackground;
            if (smartUserControl != null)
            {
                smartUserControl.SetBackColorToTransparent();
            }
            
            //May be needed for color to appear right on some machines
			TabPages[Pages[smartPart].Name].BackColor = System.Drawing.Color.Transparent;
			TabPages[Pages[smartPart].Name].UseVisualStyleBackColor = true;
			
			base.OnActivate(smartPart);
		}
	}
}
