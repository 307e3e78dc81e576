using System;

namespace TelveTro.Practice.Reports.ReportOutput
{
    delegate void ReportPreviewGeneratedEventHandler(object sender, EventArgs e);
}
