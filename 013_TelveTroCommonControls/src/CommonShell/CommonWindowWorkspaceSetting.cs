/*
 * Key names that CommonWindowWorkspace looks up in a CommonWindowSmartPartInfo's Keys to override
 * form settings.
 */
namespace TelveTro.Common.Controls.CommonShell
{
    public class CommonWindowWorkspaceSetting
    {
        public const string AcceptButton = "AcceptButton";
        public const string CancelButton = "CancelButton";
        public const string FormBorderStyle = "FormBorderStyle";
        public const string BackColor = "BackColor";
        public const string FormStartPosition = "FormStartPosition";
    }
}
