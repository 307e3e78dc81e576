using System.Drawing.Printing;
using System.Windows.Forms;

namespace TelveTro.Practice.Reports.ReportOutput
{
    /// <summary>
    /// Shows the settings dialog of the chosen printer; the changes the user accepts are kept in
    /// the given printer settings.
    /// </summary>
    internal static class PrinterProperties
    {
        public static void ShowDialog(IWin32Window owner, PrinterSettings printerSettings)
        {
            using (var dialog = new PrintDialog { PrinterSettings = printerSettings, UseEXDialog = true, AllowPrintToFile = false })
            {
                dialog.ShowDialog(owner);
            }
        }
    }
}
