using System.Data;
using System.Globalization;
using System.IO;
using System.Xml;

namespace TelveTro.Common.Controls
{
    /// <summary>
    /// Displays a dataset in the DataSetViewerForm.
    /// </summary>
    public static class DataSetViewer
    {
        /// <summary>
        /// Displays the specified dataset in the DataSetViewerForm.
        /// </summary>
        /// <param name="data">The data to display.</param>
        public static void Show(DataSet data)
        {
            // The data is round-tripped through XML into a new dataset, so the viewer gets its own
            // copy rather than the caller's instance.
            using (var stream = new MemoryStream())
            {
                using (var writer = XmlWriter.Create(stream))
                {
                    DumpDataSet.Dump(data, writer);
                    stream.Seek(0, SeekOrigin.Begin);
                    // The copy's locale is fixed to the invariant culture, so its comparisons do
                    // not follow the user's regional settings.
                    var ds = new DataSet
                    {
                        Locale = CultureInfo.InvariantCulture,
                    };
                    ds.ReadXml(stream);

                    using (var form = new DataSetViewerForm(ds))
                    {
                        // Modal: the method returns only after the form closes, and the form is
                        // disposed on return.
                        form.ShowDialog();
                    }
                }
            }
        }
    }
}
