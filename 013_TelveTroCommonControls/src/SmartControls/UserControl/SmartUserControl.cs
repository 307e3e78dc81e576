/*
 * Fixes the generic smart user control base to use a plain SmartPanel as its filling panel.
 */
namespace TelveTro.Common.Controls.SmartControls.UserControl {
    public class SmartUserControl : SmartUserControlBase<Panel.SmartPanel> {
    }
}
