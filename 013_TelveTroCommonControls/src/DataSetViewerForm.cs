// Missing from the tree: written from this program's calls (DataSetViewer.Show).
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace TelveTro.Common.Controls
{
    /// <summary>Shows every table of a data set, with navigation along its relations (a diagnostic view).</summary>
    public class DataSetViewerForm : Form
    {
        public DataSetViewerForm(DataSet data)
        {
            Text = data.DataSetName;
            ClientSize = new Size(800, 500);
            StartPosition = FormStartPosition.CenterScreen;
            Controls.Add(new DataGrid { Dock = DockStyle.Fill, DataSource = data, ReadOnly = true });
        }
    }
}
