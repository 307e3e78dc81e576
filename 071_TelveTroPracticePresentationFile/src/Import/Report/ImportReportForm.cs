/*
 * A dialog that hosts an ImportReportView. Translation sets the window title and then passes the
 * call to the view, so the grid's menu items and headers are translated together with the form.
 */
using TelveTro.Common.Controls;
using TelveTro.Common.Security;
using TelveTro.Practice.Resources;

namespace TelveTro.Practice.Presentation.File.Import.Report
{
    [RememberSizeAndLocation]
    public partial class ImportReportForm : JalsaLiaForm
    {
        public ImportReportForm()
        {
            InitializeComponent ();
        }

        public override void PerformTranslation()
        {
            base.PerformTranslation ();
            Text = Strings.ImportReportForm_Title;
            _view.PerformTranslation();
        }

        protected override void Dispose (bool disposing)
        {
            base.Dispose (disposing);
        }
    }
}
