/*
 * Carries a grid link-info object and three nullable values: a selected file-transfer key and two
 * boolean flags, each of which can stay null, distinct from false or zero.
 */
using System.ComponentModel;

namespace TelveTro.Practice.Presentation.Setup.ManageClients
{
    public class FileTransferLinkInfo
    {
        public FileTransferLinkInfo()
        {
            // Only the grid object is created here, so the three nullable properties start as
            // null.
            GridLinkInfo = new GridLinkInfo();
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GridLinkInfo GridLinkInfo { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int? SelectedFileTransferKey { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool? LastThirtyDaysOnly { get; set; }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool? OpenOnly { get; set; }
    }
}
